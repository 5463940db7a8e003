namespace Database
{
	public class Cfgquestion
	{
		public const string fileName = "question";

		private static Cfgquestion[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		/// <summary>
		/// The start of the string block in the buffer. Every *_ba_pos value is an offset from this
		/// point.
		/// </summary>
		private static int stringDataOffset = -1;

		private int m_id;
		public int id { get { return m_id; } }

		private int m_type;
		public int type { get { return m_type; } }

		private string m_question;
		/// <summary>
		/// A value of -1 means the string is empty, and -2 means m_question has already been
		/// resolved. Any other value is an offset into the string block.
		/// </summary>
		private int m_question_ba_pos;
		public string question
		{
			get
			{
				if (m_question_ba_pos != -2)
				{
					if (m_question_ba_pos == -1)
						m_question = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						// For example, with stringDataOffset 1000 and an offset of 40, the text is
						// read at 1040. The position is then set to -2, so later calls return the
						// cached string without touching the buffer.
						ba.position = stringDataOffset + m_question_ba_pos;
						m_question = ba.Read_string();
					}
					m_question_ba_pos = -2;
				}
				return m_question;
			}
		}

		private string m_answer1;
		private int m_answer1_ba_pos;
		/// <summary>
		/// Uses the same lazy pattern as question: -1 gives an empty string, -2 means the value is
		/// cached, and any other value is an offset read once from the string block.
		/// </summary>
		public string answer1
		{
			get
			{
				if (m_answer1_ba_pos != -2)
				{
					if (m_answer1_ba_pos == -1)
						m_answer1 = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_answer1_ba_pos;
						m_answer1 = ba.Read_string();
					}
					m_answer1_ba_pos = -2;
				}
				return m_answer1;
			}
		}

		private string m_answer2;
		private int m_answer2_ba_pos;
		public string answer2
		{
			get
			{
				if (m_answer2_ba_pos != -2)
				{
					if (m_answer2_ba_pos == -1)
						m_answer2 = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_answer2_ba_pos;
						m_answer2 = ba.Read_string();
					}
					m_answer2_ba_pos = -2;
				}
				return m_answer2;
			}
		}

		private string m_answer3;
		private int m_answer3_ba_pos;
		public string answer3
		{
			get
			{
				if (m_answer3_ba_pos != -2)
				{
					if (m_answer3_ba_pos == -1)
						m_answer3 = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_answer3_ba_pos;
						m_answer3 = ba.Read_string();
					}
					m_answer3_ba_pos = -2;
				}
				return m_answer3;
			}
		}

		private string m_answer4;
		private int m_answer4_ba_pos;
		public string answer4
		{
			get
			{
				if (m_answer4_ba_pos != -2)
				{
					if (m_answer4_ba_pos == -1)
						m_answer4 = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_answer4_ba_pos;
						m_answer4 = ba.Read_string();
					}
					m_answer4_ba_pos = -2;
				}
				return m_answer4;
			}
		}


		/// <summary>
		/// Returns the first row whose id matches, building it on first access, or null if no row
		/// matches.
		/// </summary>
		public static Cfgquestion Get(int v)
		{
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


		public static Cfgquestion[] GetAll()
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
			_rowCount = ba.Read_int();
			int stringDataLength = ba.Read_int();
			// The string block is only skipped here. Its offset is kept so the string properties
			// can read from it later.
			stringDataOffset = ba.position;
			ba.position += stringDataLength;
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgquestion[_rowCount];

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

			// The counter goes up before the fields are read. CacheAll relies on it reaching
			// _rowCount to skip its loop.
			readedRowCount++;

			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			Cfgquestion data = new Cfgquestion();
			arrData[rowIndex] = data;

			data.m_id = id;
			data.m_type = ba.Read_int();
			// Only offsets are stored here, so building a row reads five ints and no text.
			data.m_question_ba_pos = ba.Read_int();
			data.m_answer1_ba_pos = ba.Read_int();
			data.m_answer2_ba_pos = ba.Read_int();
			data.m_answer3_ba_pos = ba.Read_int();
			data.m_answer4_ba_pos = ba.Read_int();
		}
	}
}
