/*
 * Loads the lifeskill_fish table lazily, holding its string block and row data block as separate
 * ByteArray objects returned by ReadByteArray. FillBinary fills the key/offset index and both
 * buffers, and Get or CacheAll decode rows from baTableData through ReadRow. After the last row is
 * decoded, baTableData is dropped, while baStringData stays for the lazily read fish_name.
 */
namespace Database
{
	public class Cfglifeskill_fish
	{
		public const string fileName = "lifeskill_fish";
		static Cfglifeskill_fish[] arrData;
		static int readedRowCount = 0;
		static int _rowCount;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		static ByteArray baTableData;
		static ByteArray baStringData;
		
		int m_item_id;
		string m_fish_name;
		/// <summary>
		/// -1 means an empty name, -2 means it has already been read, and any other value is an
		/// offset into baStringData.
		/// </summary>
		int m_fish_name_ba_pos;
		int m_fish_id;
		int m_level;
		int m_get_weight;
		int[] m_get_num;
		int m_get_exp;
		int[][] m_reward;
		public int item_id { get { return m_item_id; } }
		public string fish_name {
			get{
				if(m_fish_name_ba_pos != -2)
				{
					baStringData.position = m_fish_name_ba_pos;
					if(m_fish_name_ba_pos == -1)
						m_fish_name = "";
					else
						m_fish_name = baStringData.Read_string();
					m_fish_name_ba_pos = -2;
				}
				return m_fish_name;
			}
		}
		public int fish_id { get { return m_fish_id; } }
		public int level { get { return m_level; } }
		public int get_weight { get { return m_get_weight; } }
		public int[] get_num { get { return m_get_num; } }
		public int get_exp { get { return m_get_exp; } }
		public int[][] reward { get { return m_reward; } }
		
		/// <summary>
		/// Returns the first row with key v, decoding it on demand, or null when no key matches.
		/// </summary>
		public static Cfglifeskill_fish Get(int v)
		{
			for(int i = 0; i < _rowCount; ++i)
            {
                if(arrID[i] == v)
                {
                    if(arrData[i] == null)
					{
                        ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
                    return arrData[i];
                }
            }
            return null;
		}
		
		public static Cfglifeskill_fish[] GetAll()
		{
			CacheAll();
            return arrData;
		}
		
		#region IConfig implemented props and functions
        
        public static int rowCount{get{return _rowCount;}}
        
        /// <summary>
        /// Skips the loop when every row is already decoded, which is also the state in which
        /// baTableData has been released.
        /// </summary>
        public static bool CacheAll()
        {
            if(readedRowCount >= _rowCount) return true;
            for(int i = 0; i < _rowCount; ++i)
            {
                if(arrData[i] == null)
				{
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
			// The string block is held as its own buffer, so fish_name offsets are relative to its
			// start.
			baStringData = ba.ReadByteArray();
			
            hasKeyColumn = ba.Read_int() == 1;
			int columnCount = ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfglifeskill_fish[_rowCount];

			for(int i = 0; i < _rowCount; ++i)
			{
			    arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
			}
			
            baTableData = ba.ReadByteArray();
        }
        
        private static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }
        
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            // Returns before FillBinary has run and after the buffer is dropped. At that point
            // every row is already cached, so Get and CacheAll never reach here.
            if(baTableData == null)
                return;
			
            ++readedRowCount;	
            baTableData.position = dataPosition;
			
            Cfglifeskill_fish obj = new Cfglifeskill_fish();
            arrData[rowIndex] = obj;

			// item_id is the key column; the remaining columns follow in order, ending with the 2D
			// reward array.
			obj.m_item_id = id;
			obj.m_fish_name_ba_pos = baTableData.Read_int();
			obj.m_fish_id = baTableData.Read_int();
			obj.m_level = baTableData.Read_int();
			obj.m_get_weight = baTableData.Read_int();
			obj.m_get_num = baTableData.Read_int_array();
			obj.m_get_exp = baTableData.Read_int();
			obj.m_reward = baTableData.Read_int_array_2d();
			
            // Drops the row buffer after the last row is decoded; fish_name still reads from
            // baStringData, which is kept.
            if(readedRowCount >= _rowCount)
                baTableData = null;
        }
        #endregion
	}
}
