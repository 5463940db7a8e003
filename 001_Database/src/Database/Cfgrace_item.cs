namespace Database
{
	public class Cfgrace_item
	{
		public const string fileName = "race_item";

		private static Cfgrace_item[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;

		private int m_id;
		public int id { get { return m_id; } }

		private int m_type;
		public int type { get { return m_type; } }

		private int[] m_param1;
		public int[] param1 { get { return m_param1; } }

		private int[] m_param2;
		public int[] param2 { get { return m_param2; } }

		private int m_rand;
		public int rand { get { return m_rand; } }

		private string m_name;
		public string name { get { return m_name; } }

		private int m_icon;
		public int icon { get { return m_icon; } }

		private string m_text;
		public string text { get { return m_text; } }

		private string[] m_cast_vfx;
		public string[] cast_vfx { get { return m_cast_vfx; } }


		public static Cfgrace_item Get(int v)
		{
			// Walks arrID in order, so a repeated id resolves to its earliest row. An id that is
			// absent returns null.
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


		public static Cfgrace_item[] GetAll()
		{
			CacheAll();
			return arrData;
		}


		public static int rowCount { get { return _rowCount; } }


		public static bool CacheAll()
		{
			// readedRowCount goes up once for each ReadRow call, so reaching _rowCount means there
			// are no null slots left to fill.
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
			// The key-column flag is stored here. The int that follows is read only to advance the
			// buffer.
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgrace_item[_rowCount];

			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}

			int dataLength = ba.Read_int();
			// The row offsets read above are relative to this point. ReadRow adds each offset to
			// tableDataOffset.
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

			Cfgrace_item data = new Cfgrace_item();
			arrData[rowIndex] = data;

			data.m_id = id;
			// Array and localized reads take a variable number of bytes, so each field's position
			// depends on every field before it. The read order must match the binary layout.
			data.m_type = ba.Read_int();
			data.m_param1 = ba.Read_int_array();
			data.m_param2 = ba.Read_int_array();
			data.m_rand = ba.Read_int();
			data.m_name = ba.Read_localize();
			data.m_icon = ba.Read_int();
			data.m_text = ba.Read_localize();
			data.m_cast_vfx = ba.Read_string_array();
		}
	}
}
