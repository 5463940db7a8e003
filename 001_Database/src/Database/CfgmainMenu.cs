/*
 * Lazily reads the main menu table from ConfigManager.baAll. FillBinary indexes each row's id and
 * byte offset, Get(int) and CacheAll decode rows into arrData on first use, and PanelType resolves
 * its text from the string block only when first read. Get(string) builds on these by caching
 * every row and then matching on PanelType. Reads move the shared buffer's position, but each read
 * sets it explicitly first, so the position left by earlier calls does not matter.
 */
namespace Database
{
	public class CfgmainMenu
	{
		public const string fileName = "mainMenu";
		private static int readedRowCount = 0;
			
		#region field variable
			private static int tableDataOffset = -1;
			private static int stringDataOffset = -1;
			private static CfgmainMenu[] arrData;
			private static int _rowCount;
			private static bool hasKeyColumn;
			private static int[] arrID;

#region cols
			private static int[] arrRowDataPosition;
			private int m_id;
			public int id{get{return m_id;}}
			
			private int m_effect;
			public int effect{get{return m_effect;}}
			
			private string m_Name;
			public string Name{get{return m_Name;}}
			
			private int m_sort;
			public int sort{get{return m_sort;}}
			
			private int m_icon;
			public int icon{get{return m_icon;}}
			
			private int m_type;
			public int type{get{return m_type;}}
			
			private int m_Parameters;
			public int Parameters{get{return m_Parameters;}}
			
			private string m_PanelType;
			/// <summary>
			/// Holds the string-block offset of PanelType until it is resolved; -1 yields an empty
			/// string, and -2 marks the cached value as ready.
			/// </summary>
			private int m_PanelType_ba_pos;
			public string PanelType{
				get{
					if(m_PanelType_ba_pos != -2)
					{
						if(m_PanelType_ba_pos == -1)
						{
							m_PanelType = "";
						}
						else
						{
							ByteArray ba = ConfigManager.baAll;
							// An offset of 30 with the string block at byte 100 reads PanelType
							// from byte 130.
							ba.position = stringDataOffset + m_PanelType_ba_pos;
							m_PanelType = ba.Read_string();
						}
						m_PanelType_ba_pos = -2;
					}
					return m_PanelType;
			}}
			
			private int m_Cross_Shielding;
			public int Cross_Shielding{get{return m_Cross_Shielding;}}
			
#endregion
#endregion

			public static CfgmainMenu Get( int v )
			{
			   for( int i = 0; i < _rowCount; i++ )
			   {
			      if( arrID[i] == v )
			      {
						// A null slot means the row has not been decoded yet; ReadRow fills it in
						// place.
						if(arrData[i] == null)
							 ReadRow(arrID[i], i, arrRowDataPosition[i]);
			         return arrData[i];
			      }
			   }
			   return null;
			}
			
			public static CfgmainMenu[] GetAll()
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
					  stringDataOffset = ba.position;
					  ba.position += stringLen;
					  
					  hasKeyColumn = ba.Read_int( ) == 1;
					  int iPosCountForOneRecord = ba.Read_int();
					  arrID = new int[_rowCount];
					  arrRowDataPosition = new int[_rowCount];
					  arrData = new CfgmainMenu[_rowCount];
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
						// Without FillBinary, tableDataOffset is -1 and no row is built, so the
						// slot stays null.
						if(tableDataOffset == -1)return;
						
						readedRowCount ++;
						ByteArray ba = ConfigManager.baAll;
						ba.position = tableDataOffset + dataPosition;
						CfgmainMenu temp;
						arrData[rowIndex] = temp = new CfgmainMenu();
						
						temp.m_id = id;
						temp.m_effect = ba.Read_int();//1
						// Name goes through Read_localize, while PanelType stores only an int
						// offset, so the two string columns are read differently.
						temp.m_Name = ba.Read_localize();//2
						temp.m_sort = ba.Read_int();//4
						temp.m_icon = ba.Read_int();//5
						temp.m_type = ba.Read_int();//6
						temp.m_Parameters = ba.Read_int();//7
						temp.m_PanelType_ba_pos = ba.Read_int();//8
						temp.m_Cross_Shielding = ba.Read_int();//9
				 }

		public static CfgmainMenu Get(string name)
		{
			// CacheAll decodes every row first so the PanelType comparison below sees all rows;
			// the first match in row order is returned, and no match gives null.
			if(!CacheAll()) return null;
			for( int i = 0; i < _rowCount; i++ )
			{
				CfgmainMenu elem;
				if(arrData[i] != null)
				   if( (elem = arrData[i]).PanelType == name ){
								return elem;
				}
			}
			return null;
		}

				public enum TType
				{
					Main                    =           1	,
					Top                     =           2	,
					Social                  =           4	,
					FlexibleNoHide          =           20	,
					FlexibleHide            =           21	,
					MainSonType             =           30	,
				};
	}

}
