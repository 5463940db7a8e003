namespace Database
{
	public class Cfgrace_chaosmode
	{
		public const string fileName = "race_chaosmode";

		private static Cfgrace_chaosmode[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;

		private int m_id;
		public int id { get { return m_id; } }

		private int m_icon;
		public int icon { get { return m_icon; } }

		private string m_name;
		public string name { get { return m_name; } }

		private string m_text;
		public string text { get { return m_text; } }

		private string m_text2;
		public string text2 { get { return m_text2; } }


		public static Cfgrace_chaosmode Get(int v)
		{
			// Linear search over arrID, returning the first match. If no row matches, it returns
			// null and nothing is read.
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


		public static Cfgrace_chaosmode[] GetAll()
		{
			CacheAll();
			// Every row is loaded before the array is returned. The array is the shared cache, not
			// a copy.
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
			// Resets the cache. Because Get and CacheAll index arrData, FillBinary has to run
			// again before they are used.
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
			arrData = new Cfgrace_chaosmode[_rowCount];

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
			if (tableDataOffset == -1)
				return;

			readedRowCount++;

			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			// The row is stored in arrData before its fields are filled. Each column read advances
			// the shared buffer by that column's size.
			Cfgrace_chaosmode data = new Cfgrace_chaosmode();
			arrData[rowIndex] = data;

			data.m_id = id;
			data.m_icon = ba.Read_int();
			data.m_name = ba.Read_localize();
			data.m_text = ba.Read_localize();
			data.m_text2 = ba.Read_localize();
		}
	}
}
