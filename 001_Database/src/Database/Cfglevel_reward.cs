/*
 * Loads the level_reward table lazily from the shared binary config buffer, where each row holds
 * five reward slots of item, number and tpye values. FillBinary records the keys and row offsets.
 * Get or CacheAll decode a row through ReadRow the first time it is needed and keep it in arrData
 * for later calls. The table has no string columns and no derived fields.
 */
namespace Database
{
	public class Cfglevel_reward
	{
		public const string fileName = "level_reward";
		static Cfglevel_reward[] arrData;
		/// <summary>
		/// Rows decoded so far; CacheAll uses it to skip the loop once every row is cached.
		/// </summary>
		static int readedRowCount = 0;
		static int tableDataOffset = -1;
		static int stringDataOffset = -1;
		static int _rowCount;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		int m_id;
		int m_item1;
		int m_num1;
		int m_tpye1;
		int m_item2;
		int m_num2;
		int m_tpye2;
		int m_item3;
		int m_num3;
		int m_tpye3;
		int m_item4;
		int m_num4;
		int m_tpye4;
		int m_item5;
		int m_num5;
		int m_tpye5;
		#region special fields
		#endregion
		public int id { get { return m_id; } }
		public int item1 { get { return m_item1; } }
		public int num1 { get { return m_num1; } }
		public int tpye1 { get { return m_tpye1; } }
		public int item2 { get { return m_item2; } }
		public int num2 { get { return m_num2; } }
		public int tpye2 { get { return m_tpye2; } }
		public int item3 { get { return m_item3; } }
		public int num3 { get { return m_num3; } }
		public int tpye3 { get { return m_tpye3; } }
		public int item4 { get { return m_item4; } }
		public int num4 { get { return m_num4; } }
		public int tpye4 { get { return m_tpye4; } }
		public int item5 { get { return m_item5; } }
		public int num5 { get { return m_num5; } }
		public int tpye5 { get { return m_tpye5; } }
		
		/// <summary>
		/// Scans the keys in order, so with duplicate keys only the first row is reachable. Returns
		/// null for an unknown key.
		/// </summary>
		public static Cfglevel_reward Get(int v)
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
		
		/// <summary>
		/// Hands out the shared cache array itself, so changes to its entries are seen by Get.
		/// </summary>
		public static Cfglevel_reward[] GetAll()
		{
			CacheAll();
            return arrData;
		}
		
		#region IConfig implemented props and functions
        
        public static int rowCount{get{return _rowCount;}}
        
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
			// Reads the row count, then records where the string block starts and skips it. This
			// table never reads from the string block.
			_rowCount = ba.Read_int();
			int strDataLen = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += strDataLen; 
			
            hasKeyColumn = ba.Read_int() == 1;
			int columnCount = ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfglevel_reward[_rowCount];

			// arrID and arrRowDataPosition stay parallel: index i gives row i's key and its offset
			// from tableDataOffset.
			for(int i = 0; i < _rowCount; ++i)
			{
			    arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
			}
			
            int tableDataLength = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataLength;
        }
        
        private static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }
        
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            // Prevents decoding before FillBinary has set the table offset.
            if(tableDataOffset == -1)
                return;
			
            ++readedRowCount;	
			ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
			
            Cfglevel_reward obj = new Cfglevel_reward();
            arrData[rowIndex] = obj;

			// The key column doubles as id. The 15 remaining ints are read in column order, three
			// per slot, so any change to the table's columns needs the same change here.
			obj.m_id = id;
			obj.m_item1 = ba.Read_int();
			obj.m_num1 = ba.Read_int();
			obj.m_tpye1 = ba.Read_int();
			obj.m_item2 = ba.Read_int();
			obj.m_num2 = ba.Read_int();
			obj.m_tpye2 = ba.Read_int();
			obj.m_item3 = ba.Read_int();
			obj.m_num3 = ba.Read_int();
			obj.m_tpye3 = ba.Read_int();
			obj.m_item4 = ba.Read_int();
			obj.m_num4 = ba.Read_int();
			obj.m_tpye4 = ba.Read_int();
			obj.m_item5 = ba.Read_int();
			obj.m_num5 = ba.Read_int();
			obj.m_tpye5 = ba.Read_int();
            #region EX CODE
            #endregion
		}
        #endregion
	}
}
