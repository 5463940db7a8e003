/*
 * Holds the rows of a config table with a key and four int columns, decoded lazily. FillBinary
 * must read the table's section of the buffer first. Get and CacheAll then decode rows through
 * ReadRow, which seeks ConfigManager.baAll to the row's stored offset.
 */
namespace Database
{
	public class Cfglottery_once
	{
		public const string fileName = "lottery_once";  //file name
		private static Cfglottery_once[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private int m_id;
		private int m_goblin_free;
		private int m_goblin_pay_money;
		private int m_treasure_free;
		private int m_treasure_pay_money;

		public int id {get{return m_id;}}
		public int goblin_free {get{return m_goblin_free;}}
		public int goblin_pay_money {get{return m_goblin_pay_money;}}
		public int treasure_free {get{return m_treasure_free;}}
		public int treasure_pay_money {get{return m_treasure_pay_money;}}

		/// <summary>
		/// Example: with keys [5, 9] and v = 9, the second slot is decoded if null and then
		/// returned; v = 7 returns null.
		/// </summary>
		public static Cfglottery_once Get(int v)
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

		public static Cfglottery_once[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount{get{return _rowCount;}}

		private static int readedRowCount = 0;

		private static int tableDataOffset = -1;

		private static int stringDataOffset = -1;

		/// <summary>
		/// Once one call has decoded everything, later calls return at the first check without
		/// walking the slots.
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
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		/// <summary>
		/// The two block lengths let this method step over the string block and the row block
		/// without decoding them; it keeps only their start offsets.
		/// </summary>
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
			arrData = new Cfglottery_once[_rowCount];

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
			// A table offset of -1 means FillBinary has not run, and returning here leaves
			// readedRowCount unchanged.
			if(tableDataOffset == -1){
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfglottery_once _bean = new Cfglottery_once();
			arrData[rowIndex] = _bean;

			// The reads follow the stored column order, and each one advances ba.position.
			_bean.m_id = id;
			_bean.m_goblin_free = ba.Read_int();
			_bean.m_goblin_pay_money = ba.Read_int();
			_bean.m_treasure_free = ba.Read_int();
			_bean.m_treasure_pay_money = ba.Read_int();
		}
    }
}
