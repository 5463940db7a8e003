/*
 * Reads the mall table of integer columns from the shared buffer ConfigManager.baAll on demand.
 * FillBinary records each row's key and byte offset. Get, GetAll and CacheAll decode a row into
 * arrData the first time it is needed and keep it until Clear. The key read from the index is
 * stored as item_id, and the other seventeen columns follow in the row data.
 */
namespace Database
{
	public class Cfgmall
	{
		public const string fileName = "mall";
		/// <summary>
		/// Rows decoded so far, compared with _rowCount so CacheAll can return at once when all
		/// rows are cached.
		/// </summary>
		private static int readedRowCount = 0;
			
		#region field variable
			private static int tableDataOffset = -1;
			private static int stringDataOffset = -1;
			private static Cfgmall[] arrData;
			private static int _rowCount;
			private static bool hasKeyColumn;
			private static int[] arrID;

#region cols
			private static int[] arrRowDataPosition;
			/// <summary>
			/// Filled from the index id, not from the row data, so Get(v) finds the row whose
			/// item_id is v.
			/// </summary>
			private int m_item_id;
			public int item_id{get{return m_item_id;}}
			
			private int m_type;
			public int type{get{return m_type;}}
			
			private int m_sort;
			public int sort{get{return m_sort;}}
			
			private int m_type1;
			public int type1{get{return m_type1;}}
			
			private int m_gold;
			public int gold{get{return m_gold;}}
			
			private int m_bind_gold;
			public int bind_gold{get{return m_bind_gold;}}
			
			private int m_use_integral;
			public int use_integral{get{return m_use_integral;}}
			
			private int m_get_integral;
			public int get_integral{get{return m_get_integral;}}
			
			private int m_limit_buy;
			public int limit_buy{get{return m_limit_buy;}}
			
			private int m_limit_type;
			public int limit_type{get{return m_limit_type;}}
			
			private int m_limit_day;
			public int limit_day{get{return m_limit_day;}}
			
			private int m_buy_reset;
			public int buy_reset{get{return m_buy_reset;}}
			
			private int m_level;
			public int level{get{return m_level;}}
			
			private int m_level_max;
			public int level_max{get{return m_level_max;}}
			
			private int m_recharge;
			public int recharge{get{return m_recharge;}}
			
			private int m_ishide;
			public int ishide{get{return m_ishide;}}
			
			private int m_showtype;
			public int showtype{get{return m_showtype;}}

			private int m_present;
			public int present{get{return m_present;}}

			#endregion
#endregion

			public static Cfgmall Get( int v )
			{
			   for( int i = 0; i < _rowCount; i++ )
			   {
			      // Linear scan by key: cost grows with the row count, and an absent id returns
			      // null.
			      if( arrID[i] == v )
			      {
						if(arrData[i] == null)
							 ReadRow(arrID[i], i, arrRowDataPosition[i]);
			         return arrData[i];
			      }
			   }
			   return null;
			}
			
			public static Cfgmall[] GetAll()
			{
				CacheAll();
				// Returns the cached array itself, indexed in the order FillBinary read the ids.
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
					  // One slot per row, each null until decoded; a row count of zero leaves
					  // empty arrays, and Get then always returns null.
					  arrData = new Cfgmall[_rowCount];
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
						// An offset of -1 means FillBinary has not run, so no row is built and its
						// slot remains null.
						if(tableDataOffset == -1)return;
						
						readedRowCount ++;
						ByteArray ba = ConfigManager.baAll;
						// A table start of 500 plus a row offset of 72 puts the reader at byte
						// 572, where the seventeen ints are read in column order.
						ba.position = tableDataOffset + dataPosition;
						Cfgmall temp;
						arrData[rowIndex] = temp = new Cfgmall();
						
						temp.m_item_id = id;
						// These reads must stay in the stored column order, since each one
						// continues where the previous one ended.
						temp.m_type = ba.Read_int();//2
						temp.m_sort = ba.Read_int();//3
						temp.m_type1 = ba.Read_int();//4
						temp.m_gold = ba.Read_int();//5
						temp.m_bind_gold = ba.Read_int();//6
						temp.m_use_integral = ba.Read_int();//7
						temp.m_get_integral = ba.Read_int();//8
						temp.m_limit_buy = ba.Read_int();//9
						temp.m_limit_type = ba.Read_int();//10
						temp.m_limit_day = ba.Read_int();//11
						temp.m_buy_reset = ba.Read_int();//12
						temp.m_level = ba.Read_int();//13
						temp.m_level_max = ba.Read_int();//14
						temp.m_recharge = ba.Read_int();//15
						temp.m_ishide = ba.Read_int();//16
						temp.m_showtype = ba.Read_int();//17
						temp.m_present = ba.Read_int();//18
				 }
	}

}
