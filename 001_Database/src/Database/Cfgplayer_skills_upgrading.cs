/*
 * Keeps skill-upgrade cost rows from a binary blob: FillBinary indexes them and ReadRow decodes
 * each row on demand from ConfigManager.baAll. Rows are keyed in the index by skill ID, so several
 * rows (one per level) can share a key. ParseEx turns each row's currency and item pairs into Node
 * lists. GetById and the two GetByIdAndLevel overloads call CacheAll first, so every row is
 * decoded before they search arrData.
 */
using System.Collections.Generic;
namespace Database
{
	public class Cfgplayer_skills_upgrading
	{
		public const string fileName = "player_skills_upgrading";
		private static Cfgplayer_skills_upgrading[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;		
		private static int stringDataOffset = -1;
		private int m_skillID;
		private int m_level;
		private int m_player_level;
		private int[][] m_currency;
		private int m_skillcoin_cost;
		private int[][] m_item;
        private string m_describe;
		private int m_id;
        
        /// <summary>
        /// Runs at the end of ReadRow. Each inner array contributes one Node built from its first
        /// two entries, and shorter inner arrays are skipped. Example: currency {{1,500},{2}}
        /// yields one Node with ID 1 and count 500.
        /// </summary>
        private static void ParseEx(Cfgplayer_skills_upgrading data)
        {
            //currency
            int len = data.currency.Length;
            for (int i = 0; i < data.currency.Length; i++)
            {
                int[] cur = data.currency[i];
                if (cur != null && cur.Length >= 2)
                {
                    Cfgplayer_skills_upgrading.Node node = new Cfgplayer_skills_upgrading.Node();
                    node.ID = cur[0];
                    node.count = cur[1];
                    data.m_listCurrency.Add(node);
                }
            }

            //item
            if (data.item.Length != 0)
            {
                len = data.item.Length;
                for (int i = 0; i < len; ++i)
                {
                    int[] item = data.item[i];
                    if (item.Length >= 2)
                    {
                        Cfgplayer_skills_upgrading.Node node = new Cfgplayer_skills_upgrading.Node();
                        node.ID = item[0];
                        node.count = item[1];
                        data.m_listItem.Add(node);
                    }
                }
            }
        }
		public int skillID
		{
			get {return m_skillID;}
		}
		public int level
		{
			get {return m_level;}
		}
		public int player_level
		{
			get {return m_player_level;}
		}
		public int[][] currency
		{
			get {return m_currency;}
		}
		public int skillcoin_cost
		{
			get {return m_skillcoin_cost;}
		}
		public int[][] item
		{
			get {return m_item;}
		}
		public string describe
		{
			get {return m_describe;}
		}
		public int id
		{
			get {return m_id;}
		}

    
		
		/// <summary>
		/// Several rows can share a skill ID, so this returns only the first row in index order for
		/// that key, decoding it on first use.
		/// </summary>
		public static Cfgplayer_skills_upgrading Get(int v)
		{ 
			for(int i = 0; i < _rowCount; ++i)
			{
				if (arrID[i] == v) 
				{
					if (arrData[i] == null)
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			return null;
		}
		public static Cfgplayer_skills_upgrading[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		public static int rowCount
		{
			get { return _rowCount; }
		}
		/// <summary>
		/// 无条件地读取所有数据，以提高效率
		/// </summary>
		public static bool CacheAll()
		{
			// readedRowCount goes up once per ReadRow call, so reaching the row count means every
			// row is already decoded.
			if (readedRowCount >= _rowCount)
				return true;
				
			for(int i = 0; i < _rowCount; ++i)
			{
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}
		
		/// <summary>
		/// 清空数据
		/// </summary>
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
			
		}
		/// <summary>
		/// 将binary装入内存，注意装入后position不可变
		/// </summary>
		/// <param name="ba"></param>
		internal static void FillBinary(ByteArray ba)
		{
			// Reads the same header and index layout as the other tables: rows, string block, key
			// flag, index size, then id/offset pairs, then the table block. Both blocks are
			// skipped, with their start offsets recorded.
			_rowCount = ba.Read_int();
			int nStringDataSize = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += nStringDataSize;
			
			hasKeyColumn = ba.Read_int() == 1;
			int nIndexSize = ba.Read_int();
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgplayer_skills_upgrading[_rowCount];
			
			for(int i = 0; i < _rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			int nTableDataSize = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += nTableDataSize;
			
		}
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
			{
				return;
			}
			readedRowCount++;
			
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			
			var data = new Cfgplayer_skills_upgrading();
			arrData[rowIndex] = data;
			
			// The index key is stored as skillID. The table's own id column is the last one read.
			data.m_skillID = id;
			data.m_level = ba.Read_int();
			data.m_player_level = ba.Read_int();
			data.m_currency = ba.Read_int_array_2d();
			data.m_skillcoin_cost = ba.Read_int();
			data.m_item = ba.Read_int_array_2d();
			data.m_describe = ba.Read_localize();
			data.m_id = ba.Read_int();
			ParseEx(data);
		}

        /// <summary>
        /// The field initialisers create these lists when ReadRow constructs the row, so ParseEx
        /// can add to them directly.
        /// </summary>
        private List<Node> m_listCurrency = new List<Node>();
        private List<Node> m_listItem = new List<Node>();
        public List<Node> listCurrency
        {
            get { return m_listCurrency; }
        }
        public List<Node> listItem
        {
            get { return m_listItem; }
        }

        /// <summary>
        /// Looks up all rows for the skill and returns the one at the given level, setting nextInfo
        /// to the row at level + 1. Either result is null when no such row exists, and when a level
        /// repeats the last match wins. With id 0 both come back null.
        /// </summary>
        public static Cfgplayer_skills_upgrading GetByIdAndLevel(int id, int level, ref Cfgplayer_skills_upgrading nextInfo)
        {
            bool ret=CacheAll();
            if (ret == false)
                return null;
            Cfgplayer_skills_upgrading nSPUData = null;
            nextInfo = null;
            List<Cfgplayer_skills_upgrading> obj = GetById(id);
            ;
            if (obj != null)
            {
                for (int i = 0; i < obj.Count; i++)
                {
                    Cfgplayer_skills_upgrading skillUpgrading = obj[i];
                    if (skillUpgrading != null)
                    {
                        if (skillUpgrading.level == level)
                        {
                            nSPUData = skillUpgrading;
                        }
                        if (skillUpgrading.level == level + 1)
                        {
                            nextInfo = skillUpgrading;
                        }
                    }
                }
            }
            return nSPUData;
        }
        public class Node
        {
            public int ID;    //currency or item ID
            public int count; //cost count
        }

        /// <summary>
        /// use GetByIdAndLevel(int id, int level, ref Cfgplayer_skills_upgrading nextInfo)
        /// </summary>
        /// <param name="id"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public static Cfgplayer_skills_upgrading GetByIdAndLevel(int id,int level)
        {
            // Scans the rows in table order and returns the first with a matching skillID and
            // level, or null.
            bool ret = CacheAll();
            if (ret == false)
                return null;
            List<Cfgplayer_skills_upgrading> returnVal = new List<Cfgplayer_skills_upgrading>();
            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i].skillID == id && arrData[i].level == level)
                    return arrData[i];
            }
           
            return null;
        }
        public static List<Cfgplayer_skills_upgrading> GetById(int id)
        {
            bool ret = CacheAll();
            if (ret == false)
                return null;

            // ID 0 yields null rather than an empty list.
            if (id == 0)
                return null;

            List<Cfgplayer_skills_upgrading> returnVal = new List<Cfgplayer_skills_upgrading>();
            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i].skillID == id )
                    returnVal.Add(arrData[i]);
            }
            return returnVal;
        }



	}
}
