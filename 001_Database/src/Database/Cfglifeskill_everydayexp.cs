/*
 * Loads the lifeskill_everydayexp table, which pairs a level_sum key with an everydayexp_up value,
 * from the shared binary config buffer. FillBinary indexes the keys and row offsets. Get and
 * CacheAll decode rows through ReadRow on first use and keep them in arrData.
 */
namespace Database
{
	public class Cfglifeskill_everydayexp
	{
		public const string fileName = "lifeskill_everydayexp";
		static Cfglifeskill_everydayexp[] arrData;
		static int readedRowCount = 0;
		static int tableDataOffset = -1;
		static int stringDataOffset = -1;
		static int _rowCount;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		int m_level_sum;
		int m_everydayexp_up;
		#region special fields
		#endregion
		public int level_sum { get { return m_level_sum; } }
		public int everydayexp_up { get { return m_everydayexp_up; } }
		
		/// <summary>
		/// Exact match on level_sum only, with no search for the nearest lower level. Returns null
		/// when no row has that key.
		/// </summary>
		public static Cfglifeskill_everydayexp Get(int v)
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
		/// Decodes every row, then returns the shared cache array itself.
		/// </summary>
		public static Cfglifeskill_everydayexp[] GetAll()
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
			// Header: row count, then the string block length, whose bytes are skipped, then the
			// key flag, the column count and the (key, offset) pairs.
			_rowCount = ba.Read_int();
			int strDataLen = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += strDataLen; 
			
            hasKeyColumn = ba.Read_int() == 1;
			int columnCount = ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfglifeskill_everydayexp[_rowCount];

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
            if(tableDataOffset == -1)
                return;
			
            // Counted per decoded row, since Get and CacheAll call ReadRow only for a null slot;
            // CacheAll's early return depends on this.
            ++readedRowCount;	
			ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
			
            Cfglifeskill_everydayexp obj = new Cfglifeskill_everydayexp();
            arrData[rowIndex] = obj;

			// The key column is level_sum, and the row data holds a single int after it.
			obj.m_level_sum = id;
			obj.m_everydayexp_up = ba.Read_int();
            #region EX CODE
            #endregion
		}
        #endregion
	}
}
