/*
 * Loads the lifeskill_cook table lazily. Unlike tables that keep offsets into ConfigManager.baAll,
 * it holds its string block and row data block as separate ByteArray objects returned by
 * ReadByteArray. FillBinary fills the key/offset index and both buffers, and ReadRow decodes a row
 * from baTableData. Once every row has been read, baTableData is dropped and only baStringData
 * remains, for the lazily read name.
 */
namespace Database
{
	public class Cfglifeskill_cook
	{
		public const string fileName = "lifeskill_cook";
		static Cfglifeskill_cook[] arrData;
		static int readedRowCount = 0;
		static int _rowCount;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		/// <summary>
		/// Row data block; the positions in arrRowDataPosition are relative to its start. It is set
		/// to null after the last row is decoded.
		/// </summary>
		static ByteArray baTableData;
		static ByteArray baStringData;
		
		int m_item_id;
		string m_name;
		int m_name_ba_pos;
		int m_level;
		int[] m_get_num;
		int m_exp;
		int[] m_stuff1;
		int[] m_stuff2;
		int[] m_stuff3;
		int[] m_stuff4;
		int[] m_stuff5;
		public int item_id { get { return m_item_id; } }
		public string name {
			get{
				// -2 marks the name as resolved and -1 yields an empty string. Any other value is
				// an offset into baStringData, which is still held after baTableData is released.
				if(m_name_ba_pos != -2)
				{
					baStringData.position = m_name_ba_pos;
					if(m_name_ba_pos == -1)
						m_name = "";
					else
						m_name = baStringData.Read_string();
					m_name_ba_pos = -2;
				}
				return m_name;
			}
		}
		public int level { get { return m_level; } }
		public int[] get_num { get { return m_get_num; } }
		public int exp { get { return m_exp; } }
		public int[] stuff1 { get { return m_stuff1; } }
		public int[] stuff2 { get { return m_stuff2; } }
		public int[] stuff3 { get { return m_stuff3; } }
		public int[] stuff4 { get { return m_stuff4; } }
		public int[] stuff5 { get { return m_stuff5; } }
		
		/// <summary>
		/// Returns the first row with key v, decoding it on demand, or null when no key matches.
		/// </summary>
		public static Cfglifeskill_cook Get(int v)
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
		
		public static Cfglifeskill_cook[] GetAll()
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
			_rowCount = ba.Read_int();
			// The string block is held as its own buffer, so name offsets need no base offset
			// added.
			baStringData = ba.ReadByteArray();
			
            hasKeyColumn = ba.Read_int() == 1;
			int columnCount = ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfglifeskill_cook[_rowCount];

			for(int i = 0; i < _rowCount; ++i)
			{
			    arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
			}
			
            // The row data is held as its own buffer, and ba is left positioned after this table.
            baTableData = ba.ReadByteArray();
        }
        
        private static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }
        
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            // Returns without decoding before FillBinary has run and after baTableData has been
            // released.
            if(baTableData == null)
                return;
			
            ++readedRowCount;	
            baTableData.position = dataPosition;
			
            Cfglifeskill_cook obj = new Cfglifeskill_cook();
            arrData[rowIndex] = obj;

			obj.m_item_id = id;
			obj.m_name_ba_pos = baTableData.Read_int();
			obj.m_level = baTableData.Read_int();
			obj.m_get_num = baTableData.Read_int_array();
			obj.m_exp = baTableData.Read_int();
			obj.m_stuff1 = baTableData.Read_int_array();
			obj.m_stuff2 = baTableData.Read_int_array();
			obj.m_stuff3 = baTableData.Read_int_array();
			obj.m_stuff4 = baTableData.Read_int_array();
			obj.m_stuff5 = baTableData.Read_int_array();
			
            // Once the count reaches _rowCount every row is cached, so the row buffer is dropped.
            // For example, with 3 rows the third ReadRow makes readedRowCount 3 and sets
            // baTableData to null.
            if(readedRowCount >= _rowCount)
                baTableData = null;
        }
        #endregion
	}
}
