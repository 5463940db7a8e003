/*
 * Reads a table of five integer columns lazily from ConfigManager.baAll. FillBinary stores each
 * row's Id and byte offset, and Get, GetAll or CacheAll decode a row into arrData the first time
 * it is needed. Clear drops the decoded rows and resets the count.
 */
namespace Database
{
	public class CfgmapConvey
	{
		public const string fileName = "mapConvey";
		private static int readedRowCount = 0;
			
		#region field variable
			private static int tableDataOffset = -1;
			private static int stringDataOffset = -1;
			private static CfgmapConvey[] arrData;
			private static int _rowCount;
			private static bool hasKeyColumn;
			private static int[] arrID;

#region cols
			private static int[] arrRowDataPosition;
			private int m_Id;
			public int Id{get{return m_Id;}}
			
			private int m_MapId;
			public int MapId{get{return m_MapId;}}
			
			private int m_IsConvey;
			public int IsConvey{get{return m_IsConvey;}}
			
			private int m_Opencondition;
			public int Opencondition{get{return m_Opencondition;}}
			
			private int m_Sparameter;
			public int Sparameter{get{return m_Sparameter;}}
			
#endregion
#endregion

			public static CfgmapConvey Get( int v )
			{
			   for( int i = 0; i < _rowCount; i++ )
			   {
			      // The first matching Id wins; rows that are never looked up are never decoded,
			      // and an unknown Id returns null.
			      if( arrID[i] == v )
			      {
						if(arrData[i] == null)
							 ReadRow(arrID[i], i, arrRowDataPosition[i]);
			         return arrData[i];
			      }
			   }
			   return null;
			}
			
			public static CfgmapConvey[] GetAll()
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
				// After Clear, FillBinary must run again before lookups, since it is what
				// allocates arrData.
				arrData = null;
				readedRowCount = 0;
			}
			
				 internal static void FillBinary( ByteArray ba )
				 {			
					  // Reads the header in stored order: row count, string block length, key
					  // flag, a per-record count, the id and offset pairs, then the row data
					  // length.
					  _rowCount = ba.Read_int( );
					  int stringLen = ba.Read_int();
					  stringDataOffset = ba.position;
					  ba.position += stringLen;
					  
					  hasKeyColumn = ba.Read_int( ) == 1;
					  int iPosCountForOneRecord = ba.Read_int();
					  arrID = new int[_rowCount];
					  arrRowDataPosition = new int[_rowCount];
					  arrData = new CfgmapConvey[_rowCount];
					  for( int i = 0; i < _rowCount; i++ )
					  {
						   arrID[i] = ba.Read_int();
						   arrRowDataPosition[i] = ba.Read_int();
					  }
					  int tableLen = ba.Read_int();
					  tableDataOffset = ba.position;
					  // Skipping the row data leaves the buffer positioned after this table; for
					  // example, a tableLen of 80 from byte 120 ends at byte 200.
					  ba.position += tableLen;
				 }
				 
				 private static void ReadRow(int rowIndex)
				 {
						ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
				 }

				 private static void ReadRow(int id, int rowIndex, int dataPosition)
				 {
						if(tableDataOffset == -1)return;
						
						readedRowCount ++;
						ByteArray ba = ConfigManager.baAll;
						// Rows are located by offset rather than read in sequence, so any row can
						// be decoded on its own.
						ba.position = tableDataOffset + dataPosition;
						CfgmapConvey temp;
						arrData[rowIndex] = temp = new CfgmapConvey();
						
						temp.m_Id = id;
						temp.m_MapId = ba.Read_int();//1
						temp.m_IsConvey = ba.Read_int();//2
						temp.m_Opencondition = ba.Read_int();//3
						temp.m_Sparameter = ba.Read_int();//4
				 }
	}

}
