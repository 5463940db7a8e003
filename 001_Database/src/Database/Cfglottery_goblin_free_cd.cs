/*
 * Holds the rows of a two-column config table, the indexed key and one int, decoded lazily.
 * FillBinary reads the header and index, and ReadRow decodes a row from ConfigManager.baAll the
 * first time Get or CacheAll asks for it.
 */
namespace Database
{
	public class Cfglottery_goblin_free_cd
	{
		public const string fileName = "lottery_goblin_free_cd";  //file name
		private static Cfglottery_goblin_free_cd[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private int m_id;
		private int m_cd;

		public int id {get{return m_id;}}
		public int cd {get{return m_cd;}}

		/// <summary>
		/// Each call scans arrID from the start, so lookup time grows with the row count. The
		/// decoded row is cached after the first hit.
		/// </summary>
		public static Cfglottery_goblin_free_cd Get(int v)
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

		public static Cfglottery_goblin_free_cd[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount{get{return _rowCount;}}

		private static int readedRowCount = 0;

		private static int tableDataOffset = -1;

		private static int stringDataOffset = -1;

		/// <summary>
		/// Returns true on every path, so the value carries no status.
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
			arrData = new Cfglottery_goblin_free_cd[_rowCount];

			// Each index entry is two ints: the row's key, then its offset in the row block.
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
			// Counted before decoding so that CacheAll can tell when all rows are loaded.
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfglottery_goblin_free_cd _bean = new Cfglottery_goblin_free_cd();
			arrData[rowIndex] = _bean;

			// The key is taken from the index, so each row's bytes hold only the cd value.
			_bean.m_id = id;
			_bean.m_cd = ba.Read_int();
		}
    }
}
