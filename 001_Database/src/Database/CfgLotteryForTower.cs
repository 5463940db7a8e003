/*
 * Holds the rows of a config table whose key column fills Pool_id and decodes each row lazily.
 * FillBinary indexes the keys and row offsets in the buffer. Get or CacheAll then passes a row's
 * slot to ReadRow, which seeks ConfigManager.baAll and reads the remaining twelve int columns in a
 * fixed order.
 */
namespace Database
{
	public class CfgLotteryForTower
	{
		public const string fileName = "LotteryForTower";  //file name
		private static CfgLotteryForTower[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private int m_Pool_id;
		private int m_Id;
		private int m_Pool_times_perday;
		private int m_Item_id;
		private int m_Item_number;
		private int m_Item_weight;
		private int m_Need_brodcast;
		private int m_Is_binded;
		private int m_Is_record;
		private int m_Is_win;
		private int m_for_1;
		private int m_for_10;
		private int m_for_50;

		public int Pool_id {get{return m_Pool_id;}}
		public int Id {get{return m_Id;}}
		public int Pool_times_perday {get{return m_Pool_times_perday;}}
		public int Item_id {get{return m_Item_id;}}
		public int Item_number {get{return m_Item_number;}}
		public int Item_weight {get{return m_Item_weight;}}
		public int Need_brodcast {get{return m_Need_brodcast;}}
		public int Is_binded {get{return m_Is_binded;}}
		public int Is_record {get{return m_Is_record;}}
		public int Is_win {get{return m_Is_win;}}
		public int for_1 {get{return m_for_1;}}
		public int for_10 {get{return m_for_10;}}
		public int for_50 {get{return m_for_50;}}

		/// <summary>
		/// Matches v against the key column, which this table stores as Pool_id rather than Id.
		/// Get(3) returns the first row whose Pool_id is 3, so when several keys are equal only the
		/// first matching row is returned.
		/// </summary>
		public static CfgLotteryForTower Get(int v)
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

		public static CfgLotteryForTower[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount{get{return _rowCount;}}

		private static int readedRowCount = 0;

		private static int tableDataOffset = -1;

		private static int stringDataOffset = -1;

		/// <summary>
		/// Skips the loop once every row has been decoded. Otherwise it fills only the slots that
		/// are still null, so rows already returned by Get stay the same objects.
		/// </summary>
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
		/// <summary>
		/// Drops the decoded rows and resets the counter but keeps arrID, arrRowDataPosition and
		/// _rowCount.
		/// </summary>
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
			arrData = new CfgLotteryForTower[_rowCount];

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
			// Before FillBinary there is no row block offset, so nothing is decoded and the slot
			// stays null.
			if(tableDataOffset == -1){
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			CfgLotteryForTower _bean = new CfgLotteryForTower();
			arrData[rowIndex] = _bean;

			// The indexed key becomes Pool_id, and Id is the first value stored in the row bytes.
			_bean.m_Pool_id = id;
			// Each Read_int advances ba.position, so these lines must follow the order the columns
			// were written in. Swapping two reads shifts every later field.
			_bean.m_Id = ba.Read_int();
			_bean.m_Pool_times_perday = ba.Read_int();
			_bean.m_Item_id = ba.Read_int();
			_bean.m_Item_number = ba.Read_int();
			_bean.m_Item_weight = ba.Read_int();
			_bean.m_Need_brodcast = ba.Read_int();
			_bean.m_Is_binded = ba.Read_int();
			_bean.m_Is_record = ba.Read_int();
			_bean.m_Is_win = ba.Read_int();
			_bean.m_for_1 = ba.Read_int();
			_bean.m_for_10 = ba.Read_int();
			_bean.m_for_50 = ba.Read_int();
		}
    }
}
