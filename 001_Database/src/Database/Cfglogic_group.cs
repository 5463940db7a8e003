/*
 * Holds the rows of a config table that map each key to one int array, decoded lazily. FillBinary
 * indexes the keys and row offsets. Get, GetAll and CacheAll trigger ReadRow, which reads the
 * array from ConfigManager.baAll and caches the row object in arrData.
 */
namespace Database
{
	public class Cfglogic_group
	{
		public const string fileName = "logic_group";  //file name
		private static Cfglogic_group[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private int m_id;
		private int[] m_logicIdList;

		public int id {get{return m_id;}}
		public int[] logicIdList {get{return m_logicIdList;}}

		public static Cfglogic_group Get(int v)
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
		/// The returned array is the one the class caches, so replacing its entries changes what
		/// Get returns later.
		/// </summary>
		public static Cfglogic_group[] GetAll()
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
		/// <summary>
		/// Resets the decoded cache; FillBinary allocates a new arrData.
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

			// The key type value is read only to move past it.
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int(); //keyColumnDataType
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfglogic_group[_rowCount];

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
			// Leaves the slot null when FillBinary has not yet set tableDataOffset.
			if(tableDataOffset == -1){
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// Example: a row offset of 0 is the first row and starts exactly at tableDataOffset.
			ba.position = tableDataOffset + dataPosition;
			Cfglogic_group _bean = new Cfglogic_group();
			arrData[rowIndex] = _bean;

			_bean.m_id = id;
			_bean.m_logicIdList = ba.Read_int_array();
		}
    }
}
