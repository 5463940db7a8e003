/*
 * Loads rows of a table from the shared buffer ConfigManager.baAll on demand. FillBinary indexes
 * the table by saving each row's id and byte offset. Get, GetAll and CacheAll decode a row only
 * the first time it is needed and keep it in a static array until Clear. String columns such as
 * icon keep just an offset into the string block and resolve it on first read. FillBinary must run
 * before any lookup, since it allocates the arrays the other methods index.
 */
namespace Database
{
	public class CfgMainmenu_FunctionOpen
	{
		public const string fileName = "Mainmenu_FunctionOpen";
		private static int readedRowCount = 0;
			
		#region field variable
			private static int tableDataOffset = -1;
			private static int stringDataOffset = -1;
			private static CfgMainmenu_FunctionOpen[] arrData;
			private static int _rowCount;
			private static bool hasKeyColumn;
			private static int[] arrID;

#region cols
			private static int[] arrRowDataPosition;
			private int m_id;
			public int id{get{return m_id;}}
			
			private int m_type;
			public int type{get{return m_type;}}
			
			private int m_param;
			public int param{get{return m_param;}}
			
			private string m_name;
			public string name{get{return m_name;}}
			
			private string m_namedescribe;
			public string namedescribe{get{return m_namedescribe;}}
			
			private string m_describe;
			public string describe{get{return m_describe;}}
			
			private string m_icon;
			/// <summary>
			/// Offset of the icon text in the string block; -1 means empty, and -2 means m_icon
			/// already holds the resolved text.
			/// </summary>
			private int m_icon_ba_pos;
			public string icon{
				get{
					if(m_icon_ba_pos != -2)
					{
						if(m_icon_ba_pos == -1)
						{
							m_icon = "";
						}
						else
						{
							ByteArray ba = ConfigManager.baAll;
							// With the string block at byte 100 and an offset of 12, the text is
							// read from byte 112.
							ba.position = stringDataOffset + m_icon_ba_pos;
							m_icon = ba.Read_string();
						}
						m_icon_ba_pos = -2;
					}
					return m_icon;
			}}
			
#endregion
#endregion

			public static CfgMainmenu_FunctionOpen Get( int v )
			{
			   // This is a linear scan, so the first row with id v wins; an unknown id returns
			   // null.
			   for( int i = 0; i < _rowCount; i++ )
			   {
			      if( arrID[i] == v )
			      {
						if(arrData[i] == null)
							 ReadRow(arrID[i], i, arrRowDataPosition[i]);
			         return arrData[i];
			      }
			   }
			   return null;
			}
			
			public static CfgMainmenu_FunctionOpen[] GetAll()
			{
				CacheAll();
				return arrData;
			}
			public static int rowCount
			{
				get{ return _rowCount;}
			}
			
			public static bool CacheAll()
			{
				if( readedRowCount >= _rowCount )
					return true;
				
				for(int i = 0; i < _rowCount; i++)
				{
					if(arrData[i] == null)
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}			
				return true;					
			}
			internal static void Clear()
			{   
				arrData = null;
				readedRowCount = 0;
			}
			
				 internal static void FillBinary( ByteArray ba )
				 {			
					  _rowCount = ba.Read_int( );
					  int stringLen = ba.Read_int();
					  // Strings are skipped here and read later by offset; for example, a 40-byte
					  // block starting at byte 8 leaves the reader at byte 48.
					  stringDataOffset = ba.position;
					  ba.position += stringLen;
					  
					  hasKeyColumn = ba.Read_int( ) == 1;
					  int iPosCountForOneRecord = ba.Read_int();
					  arrID = new int[_rowCount];
					  arrRowDataPosition = new int[_rowCount];
					  arrData = new CfgMainmenu_FunctionOpen[_rowCount];
					  for( int i = 0; i < _rowCount; i++ )
					  {
						   arrID[i] = ba.Read_int();
						   arrRowDataPosition[i] = ba.Read_int();
					  }
					  int tableLen = ba.Read_int();
					  tableDataOffset = ba.position;
					  ba.position += tableLen;
				 }
				 
				 private static void ReadRow(int rowIndex)
				 {
						ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
				 }

				 private static void ReadRow(int id, int rowIndex, int dataPosition)
				 {
						// tableDataOffset stays -1 until FillBinary runs; returning here leaves
						// the slot null, so Get returns null.
						if(tableDataOffset == -1)return;
						
						readedRowCount ++;
						ByteArray ba = ConfigManager.baAll;
						ba.position = tableDataOffset + dataPosition;
						CfgMainmenu_FunctionOpen temp;
						arrData[rowIndex] = temp = new CfgMainmenu_FunctionOpen();
						
						temp.m_id = id;
						temp.m_type = ba.Read_int();//1
						temp.m_param = ba.Read_int();//2
						temp.m_name = ba.Read_localize();//3
						temp.m_namedescribe = ba.Read_localize();//4
						temp.m_describe = ba.Read_localize();//5
						temp.m_icon_ba_pos = ba.Read_int();//6
				 }
	}

}
