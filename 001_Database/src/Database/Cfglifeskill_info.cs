/*
 * Holds the rows of a config table with int, int-array, nested int-array and string columns,
 * decoded lazily. FillBinary indexes keys and offsets and records where the table's string block
 * starts. ReadRow decodes a row's numbers right away but keeps only the string offsets; the
 * skillname and name getters resolve those against ConfigManager.baAll on first access and then
 * cache the result. GetByItemId adds a lookup by item_id next to the key lookup in Get.
 */
namespace Database
{
	public class Cfglifeskill_info
	{
		public const string fileName = "lifeskill_info";  //file name
		private static Cfglifeskill_info[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private int m_poolid;
		private int m_item_id;
		private string m_skillname;
		/// <summary>
		/// Offset of the skill name in the string block: -1 means empty, and -2 means it has
		/// already been read into m_skillname.
		/// </summary>
		private int m_skillname_ba_pos;
		private string m_name;
		private int m_name_ba_pos;
		private int m_id;
		private int m_get_weight;
		private int m_energy_cost;
		private int[] m_get_way;
		private int[] m_get_num;
		private int m_get_exp; 
		private int[][] m_reward;
		private int[][] m_stuff;
		private int[] m_coin_cost;
		private int[] m_target;
		private int m_type;
		private int m_level;
		private int m_ifshow;

		public int poolid {get{return m_poolid;}}
		public int item_id {get{return m_item_id;}}
		public string skillname
		{
			get
			{
				// Example: stringDataOffset 120 and m_skillname_ba_pos 8 read the string at byte
				// 128. The position is then set to -2, so later calls return the cached value
				// without touching the buffer.
				if(m_skillname_ba_pos!=-2) //-2 stand for readed
				{
					if(m_skillname_ba_pos==-1)
                    {
						m_skillname = "";
                    }
					else
                    {
						ByteArray ba = ConfigManager.baAll;
						// Sets the shared buffer position itself, so the read does not depend on
						// where an earlier read left it.
						ba.position = stringDataOffset + m_skillname_ba_pos;
						m_skillname = ba.Read_string();
                    }

					m_skillname_ba_pos=-2;
				}
				return m_skillname;
			}
		}
		public string name
		{
			get
			{
				if(m_name_ba_pos!=-2) //-2 stand for readed
				{
					if(m_name_ba_pos==-1)
                    {
						m_name = "";
                    }
					else
                    {
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_name_ba_pos;
						m_name = ba.Read_string();
                    }

					m_name_ba_pos=-2;
				}
				return m_name;
			}
		}
		public int id {get{return m_id;}}
		public int get_weight {get{return m_get_weight;}}
		public int energy_cost {get{return m_energy_cost;}}
		public int[] get_way {get{return m_get_way;}}
		public int[] get_num {get{return m_get_num;}}
		public int get_exp {get{return m_get_exp;}}
		public int[][] reward {get{return m_reward;}}
		public int[][] stuff {get{return m_stuff;}}
		public int[] coin_cost {get{return m_coin_cost;}}
		public int[] target {get{return m_target;}}
		public int type {get{return m_type;}}
		public int level {get{return m_level;}}
		public int ifshow {get{return m_ifshow;}}

		/// <summary>
		/// Looks up by the key column, which ReadRow stores as poolid; the separate id column is
		/// not searched.
		/// </summary>
		public static Cfglifeskill_info Get(int v)
		{
			for(int i = 0; i < _rowCount; i++)
			{
				if(arrID[i]==v){

					if(arrData[i]==null){
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null;
		}

		public static Cfglifeskill_info[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount{get{return _rowCount;}}

		private static int readedRowCount = 0;

		private static int tableDataOffset = -1;

		private static int stringDataOffset = -1;

		public static bool CacheAll()
		{
			if(readedRowCount>=_rowCount){
				return true;
			}
			for(int i = 0; i< _rowCount; i++)
			{
				if(arrData[i]==null){
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
			}
			return true;
		}
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int stringDataByteCount = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataByteCount;

			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int(); //keyColumnDataType
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfglifeskill_info[_rowCount];

			for(int i = 0; i < _rowCount; i++){
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataByteCount = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataByteCount;
		}

		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if(tableDataOffset == -1){
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfglifeskill_info _bean = new Cfglifeskill_info();
			arrData[rowIndex] = _bean;

			// The key fills poolid, and item_id is the first value in the row bytes.
			_bean.m_poolid = id;
			_bean.m_item_id = ba.Read_int();
			// Only offsets are stored here; the property getters read the strings later.
			_bean.m_skillname_ba_pos = ba.Read_int();
			_bean.m_name_ba_pos = ba.Read_int();
			_bean.m_id = ba.Read_int();
			_bean.m_get_weight = ba.Read_int();
			_bean.m_energy_cost = ba.Read_int();
			_bean.m_get_way = ba.Read_int_array();
			_bean.m_get_num = ba.Read_int_array();
			_bean.m_get_exp = ba.Read_int();
			// Array columns take a varying number of bytes, so rows differ in size. The per-row
			// offset from FillBinary lets one row be found without decoding the rows before it.
			_bean.m_reward = ba.Read_int_array_2d();
			_bean.m_stuff = ba.Read_int_array_2d();
			_bean.m_coin_cost = ba.Read_int_array();
			_bean.m_target = ba.Read_int_array();
			_bean.m_type = ba.Read_int();
			_bean.m_level = ba.Read_int();
			_bean.m_ifshow = ba.Read_int();
		}

		/// <summary>
		/// Scans rows in index order, decodes each unread row along the way, and returns the first
		/// row whose item_id equals itemId, or null. A miss therefore decodes the whole table, as
		/// CacheAll does.
		/// </summary>
		public static Cfglifeskill_info GetByItemId(int itemId)
		{
			for(int i = 0; i < _rowCount; i++)
			{
				if(arrData[i]==null){
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
				if (arrData[i].m_item_id == itemId) 
				{
					return arrData[i];
				}
			}
			return null;
		}
    }
}
