/*
 * Serves the rows of one config table from a shared binary buffer and builds each row object only
 * when it is first asked for. FillBinary must run first: it stores the row count, each row's key
 * and byte offset, and where the blocks start. Get, GetAll and CacheAll then call ReadRow, which
 * seeks ConfigManager.baAll to the row, decodes its columns in stored order and caches the result
 * in arrData.
 */
namespace Database
{
	public class CfgLottery
	{
		public const string fileName = "Lottery";  //file name
		private static CfgLottery[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		/// <summary>
		/// Parallel to arrID: entry i is row i's byte offset, counted from tableDataOffset.
		/// </summary>
		private static int[] arrRowDataPosition;

		private int m_Id;
		private int m_Item_id;
		private int m_Item_weight1;
		private int m_Item_weight2;
		private int m_Item_numberMix;
		private int m_Item_numberMax;
		private int m_Is_binded;
		private int m_Pool_times_perday;
		private int m_Need_broadcast;
		private int m_Is_show;

		public int Id {get{return m_Id;}}
		public int Item_id {get{return m_Item_id;}}
		public int Item_weight1 {get{return m_Item_weight1;}}
		public int Item_weight2 {get{return m_Item_weight2;}}
		public int Item_numberMix {get{return m_Item_numberMix;}}
		public int Item_numberMax {get{return m_Item_numberMax;}}
		public int Is_binded {get{return m_Is_binded;}}
		public int Pool_times_perday {get{return m_Pool_times_perday;}}
		public int Need_broadcast {get{return m_Need_broadcast;}}
		public int Is_show {get{return m_Is_show;}}

		/// <summary>
		/// Scans the keys linearly, decodes the first matching row on demand and reuses it after
		/// that. Returns null when no key matches, and also before FillBinary, because _rowCount is
		/// still 0.
		/// </summary>
		public static CfgLottery Get(int v)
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

		/// <summary>
		/// Returns the cached array itself, not a copy, after every row has been decoded.
		/// </summary>
		public static CfgLottery[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount{get{return _rowCount;}}

		private static int readedRowCount = 0;

		private static int tableDataOffset = -1;

		private static int stringDataOffset = -1;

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
		/// Reads this table's header and index from ba and leaves ba.position past the row block.
		/// The layout is: row count, string block length, string block, key flag, key type, one
		/// (id, offset) pair per row, row block length, row block.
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
			arrData = new CfgLottery[_rowCount];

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
			if(tableDataOffset == -1){
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// Example: tableDataOffset 500 and dataPosition 36 put the cursor at byte 536, where
			// this row's columns start.
			ba.position = tableDataOffset + dataPosition;
			CfgLottery _bean = new CfgLottery();
			arrData[rowIndex] = _bean;

			// The key comes from arrID, not from the row bytes, so the stored columns begin with
			// Item_id.
			_bean.m_Id = id;
			_bean.m_Item_id = ba.Read_int();
			_bean.m_Item_weight1 = ba.Read_int();
			_bean.m_Item_weight2 = ba.Read_int();
			_bean.m_Item_numberMix = ba.Read_int();
			_bean.m_Item_numberMax = ba.Read_int();
			_bean.m_Is_binded = ba.Read_int();
			_bean.m_Pool_times_perday = ba.Read_int();
			_bean.m_Need_broadcast = ba.Read_int();
			_bean.m_Is_show = ba.Read_int();
		}
    }
}
