/*
 * Holds the rows of a config table that pair a key with three int arrays, decoded lazily.
 * FillBinary records the key and offset of each row. Get and CacheAll pass a slot to ReadRow,
 * which seeks ConfigManager.baAll and reads the arrays in stored order.
 */
namespace Database
{
	public class Cfglogic
	{
		public const string fileName = "logic";  //file name
		private static Cfglogic[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private int m_id;
		private int[] m_conditionGropuId;
		private int[] m_targetIdList;
		private int[] m_triggerIdList;

		public int id {get{return m_id;}}
		public int[] conditionGropuId {get{return m_conditionGropuId;}}
		public int[] targetIdList {get{return m_targetIdList;}}
		public int[] triggerIdList {get{return m_triggerIdList;}}

		/// <summary>
		/// Returns null for an unknown key. A found row is decoded once, and later calls return the
		/// same object.
		/// </summary>
		public static Cfglogic Get(int v)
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

		public static Cfglogic[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount{get{return _rowCount;}}

		private static int readedRowCount = 0;

		private static int tableDataOffset = -1;

		private static int stringDataOffset = -1;

		/// <summary>
		/// The early return depends on readedRowCount reaching _rowCount, which happens only after
		/// every slot has been filled once.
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
		/// Saves offsets that are later applied to ConfigManager.baAll, so ba and that buffer must
		/// hold the same data for the offsets to match.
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
			arrData = new Cfglogic[_rowCount];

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
			ba.position = tableDataOffset + dataPosition;
			Cfglogic _bean = new Cfglogic();
			arrData[rowIndex] = _bean;

			// The three array reads consume variable-length data one after another, so their order
			// must match the row as it was written.
			_bean.m_id = id;
			_bean.m_conditionGropuId = ba.Read_int_array();
			_bean.m_targetIdList = ba.Read_int_array();
			_bean.m_triggerIdList = ba.Read_int_array();
		}
    }
}
