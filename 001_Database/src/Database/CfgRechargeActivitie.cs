namespace Database
{
	public class CfgRechargeActivitie
	{
		public const string fileName = "RechargeActivitie";

		private static CfgRechargeActivitie[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;

		private int m_id;
		public int id { get { return m_id; } }

		private int m_sort;
		public int sort { get { return m_sort; } }

		private string m_name;
		public string name { get { return m_name; } }

		private int m_delete;
		public int delete { get { return m_delete; } }


		public static CfgRechargeActivitie Get(int v)
		{
			// A linear scan over arrID. It returns the first row with a matching id, reading that
			// row on first use, or null if no row matches.
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrID[i] == v)
				{
					if (arrData[i] == null)
						ReadRow(arrID[i], i, arrRowDataPosition[i]);

					return arrData[i];
				}
			}

			return null;
		}


		public static CfgRechargeActivitie[] GetAll()
		{
			CacheAll();
			return arrData;
		}


		public static int rowCount { get { return _rowCount; } }


		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;

			for (int i = 0; i < _rowCount; i++)
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			return true;
		}


		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}


		internal static void FillBinary(ByteArray ba)
		{
			// The header is laid out in this order: row count, string block length, string block,
			// key flag, one int that is skipped, then an id and a data offset for each row, the
			// data length, and the row data.
			_rowCount = ba.Read_int();
			int stringDataLength = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLength;
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgRechargeActivitie[_rowCount];

			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}

			int dataLength = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += dataLength;
		}


		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// A tableDataOffset of -1 means FillBinary has not run. In that case the row stays
			// null and the counter is not incremented.
			if (tableDataOffset == -1)
				return;

			readedRowCount++;

			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			CfgRechargeActivitie data = new CfgRechargeActivitie();
			arrData[rowIndex] = data;

			data.m_id = id;
			data.m_sort = ba.Read_int();
			// These reads must follow the column order of the binary row exactly. Reordering them
			// shifts every later field.
			data.m_name = ba.Read_localize();
			data.m_delete = ba.Read_int();
		}
	}
}
