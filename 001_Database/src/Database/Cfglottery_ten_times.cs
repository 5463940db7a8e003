/*
 * Reads a table of two integer columns from the shared buffer ConfigManager.baAll lazily.
 * FillBinary records each row's id and byte offset, and Get, GetAll or CacheAll decode a row into
 * arrData the first time it is needed. No column here reads the string block, so FillBinary only
 * skips past it.
 */
namespace Database
{
	public class Cfglottery_ten_times
	{
		public const string fileName = "lottery_ten_times";
		/// <summary>
		/// Rows decoded so far; once it reaches _rowCount, CacheAll returns without scanning.
		/// </summary>
		private static int readedRowCount = 0;
			
		#region field variable
			private static int tableDataOffset = -1;
			private static int stringDataOffset = -1;
			private static Cfglottery_ten_times[] arrData;
			private static int _rowCount;
			private static bool hasKeyColumn;
			private static int[] arrID;

#region cols
			private static int[] arrRowDataPosition;
			private int m_id;
			public int id{get{return m_id;}}
			
			private int m_goblin_ten_times;
			public int goblin_ten_times{get{return m_goblin_ten_times;}}
			
			private int m_treasure_ten_times;
			public int treasure_ten_times{get{return m_treasure_ten_times;}}
			
#endregion
#endregion

			public static Cfglottery_ten_times Get( int v )
			{
			   for( int i = 0; i < _rowCount; i++ )
			   {
			      if( arrID[i] == v )
			      {
						// Rows are decoded on first access only, so repeated Get calls for one id
						// return the same instance.
						if(arrData[i] == null)
							 ReadRow(arrID[i], i, arrRowDataPosition[i]);
			         return arrData[i];
			      }
			   }
			   return null;
			}
			
			public static Cfglottery_ten_times[] GetAll()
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
				// The count check avoids a scan once every row is cached; otherwise only slots
				// that are still null are read.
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
					  arrData = new Cfglottery_ten_times[_rowCount];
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
						if(tableDataOffset == -1)return;
						
						readedRowCount ++;
						ByteArray ba = ConfigManager.baAll;
						// Each row sits at its offset relative to the table block; for example, a
						// table start of 200 and a row offset of 8 put the reader at byte 208
						// before the two ints are read.
						ba.position = tableDataOffset + dataPosition;
						Cfglottery_ten_times temp;
						arrData[rowIndex] = temp = new Cfglottery_ten_times();
						
						temp.m_id = id;
						temp.m_goblin_ten_times = ba.Read_int();//1
						temp.m_treasure_ten_times = ba.Read_int();//2
				 }
	}

}
