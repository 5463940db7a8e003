namespace Database
{
	public class Cfgrace_waypoint
	{
		public const string fileName = "race_waypoint";

		private static Cfgrace_waypoint[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;

		private int m_id;
		public int id { get { return m_id; } }

		private int[] m_waypoint;
		public int[] waypoint { get { return m_waypoint; } }


		public static Cfgrace_waypoint Get(int v)
		{
			// Linear scan that returns the first row with this id, or null. A row is read from the
			// buffer only the first time it is requested.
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


		public static Cfgrace_waypoint[] GetAll()
		{
			CacheAll();
			return arrData;
		}


		public static int rowCount { get { return _rowCount; } }


		public static bool CacheAll()
		{
			// Skips the loop when every row has already been counted as read. Otherwise each null
			// slot is filled in index order.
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
			_rowCount = ba.Read_int();
			int stringDataLength = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLength;
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgrace_waypoint[_rowCount];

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
			// If FillBinary has not run, tableDataOffset is still -1, and the slot stays null.
			if (tableDataOffset == -1)
				return;

			readedRowCount++;

			ByteArray ba = ConfigManager.baAll;
			// The row offset is added to the start of the table data. This changes the shared
			// ConfigManager.baAll position.
			ba.position = tableDataOffset + dataPosition;

			Cfgrace_waypoint data = new Cfgrace_waypoint();
			arrData[rowIndex] = data;

			data.m_id = id;
			data.m_waypoint = ba.Read_int_array();
		}
	}
}
