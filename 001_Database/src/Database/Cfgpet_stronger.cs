/*
 * Loads the pet_stronger table lazily from a shared config buffer. FillBinary reads the table
 * header from a ByteArray, keeps each row id and its byte offset, and skips over the string and
 * row blocks. Rows are decoded only when Get, CacheAll or GetAll asks for them, by seeking
 * ConfigManager.baAll to the stored offset. Decoded rows stay in a static array, and a counter of
 * decoded rows lets CacheAll return early once every row exists.
 */
namespace Database
{
	public class Cfgpet_stronger
	{
		public const string fileName = "pet_stronger";

		/// <summary>
		/// Decoded rows, indexed like arrID; an entry stays null until ReadRow fills it.
		/// </summary>
		private static Cfgpet_stronger[] arrData;

		private static int _rowCount;

		private static bool hasKeyColumn;

		private static int[] arrID;

		/// <summary>
		/// Byte offset of each row, relative to tableDataOffset, as read in FillBinary.
		/// </summary>
		private static int[] arrRowDataPosition;

		private int m_stronger_id;

		private int m_point_1;

		private float[] m_value_1;

		private float m_point_2;

		private float[] m_value_2;

		private float m_point_3;

		private float[] m_value_3;

		private float m_point_4;

		private float[] m_value_4;

		private float m_point_5;

		private float[] m_value_5;

		private string m_info;

		private float m_maxvalue;

		private int m_battlepower;

		public int stronger_id
		{
			get
			{
				return this.m_stronger_id;
			}
		}

		public int point_1
		{
			get
			{
				return this.m_point_1;
			}
		}

		public float[] value_1
		{
			get
			{
				return this.m_value_1;
			}
		}

		public float point_2
		{
			get
			{
				return this.m_point_2;
			}
		}

		public float[] value_2
		{
			get
			{
				return this.m_value_2;
			}
		}

		public float point_3
		{
			get
			{
				return this.m_point_3;
			}
		}

		public float[] value_3
		{
			get
			{
				return this.m_value_3;
			}
		}

		public float point_4
		{
			get
			{
				return this.m_point_4;
			}
		}

		public float[] value_4
		{
			get
			{
				return this.m_value_4;
			}
		}

		public float point_5
		{
			get
			{
				return this.m_point_5;
			}
		}

		public float[] value_5
		{
			get
			{
				return this.m_value_5;
			}
		}

		public string info
		{
			get
			{
				return this.m_info;
			}
		}

		public float maxvalue
		{
			get
			{
				return this.m_maxvalue;
			}
		}

		public int battlepower
		{
			get
			{
				return this.m_battlepower;
			}
		}

		/// <summary>
		/// Scans the ids linearly and returns the first row whose id equals v, decoding it on first
		/// access; returns null when no id matches.
		/// </summary>
		public static Cfgpet_stronger Get(int v)
		{
			for (int i = 0; i < Cfgpet_stronger._rowCount; i++)
			{
				if (Cfgpet_stronger.arrID[i] == v)
				{
					if (Cfgpet_stronger.arrData[i] == null)
					{
						Cfgpet_stronger.ReadRow(Cfgpet_stronger.arrID[i], i, Cfgpet_stronger.arrRowDataPosition[i]);
					}
					return Cfgpet_stronger.arrData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Decodes every missing row first, then returns the static array itself rather than a
		/// copy.
		/// </summary>
		public static Cfgpet_stronger[] GetAll()
		{
			Cfgpet_stronger.CacheAll();
			return Cfgpet_stronger.arrData;
		}

		public static int rowCount
		{
			get
			{
				return Cfgpet_stronger._rowCount;
			}
		}

		/// <summary>
		/// The counter check skips the scan. For example, with 3 rows of which Get already decoded
		/// one, the counter is 1, so the loop decodes the other two and leaves it at 3.
		/// </summary>
		public static bool CacheAll()
		{
			if (Cfgpet_stronger.readedRowCount >= Cfgpet_stronger._rowCount)
			{
				return true;
			}
			for (int i = 0; i < Cfgpet_stronger._rowCount; i++)
			{
				if (Cfgpet_stronger.arrData[i] == null)
				{
					Cfgpet_stronger.ReadRow(Cfgpet_stronger.arrID[i], i, Cfgpet_stronger.arrRowDataPosition[i]);
				}
			}
			return true;
		}

		/// <summary>
		/// Drops the decoded rows and resets the counter together, so CacheAll's shortcut counts
		/// only rows held in the current array.
		/// </summary>
		internal static void Clear()
		{
			Cfgpet_stronger.arrData = null;
			Cfgpet_stronger.readedRowCount = 0;
		}

		/// <summary>
		/// Header order: row count, string block length, the string block (its start kept in
		/// stringDataOffset, then skipped), key-column flag, one int that is read and discarded, an
		/// id and offset pair per row, and the row block length.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			Cfgpet_stronger._rowCount = ba.Read_int();
			int stringDataLength = ba.Read_int();
			Cfgpet_stronger.stringDataOffset = ba.position;
			ba.position += stringDataLength;
			Cfgpet_stronger.hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			Cfgpet_stronger.arrID = new int[Cfgpet_stronger._rowCount];
			Cfgpet_stronger.arrRowDataPosition = new int[Cfgpet_stronger._rowCount];
			Cfgpet_stronger.arrData = new Cfgpet_stronger[Cfgpet_stronger._rowCount];
			for (int i = 0; i < Cfgpet_stronger._rowCount; i++)
			{
				Cfgpet_stronger.arrID[i] = ba.Read_int();
				Cfgpet_stronger.arrRowDataPosition[i] = ba.Read_int();
			}
			int num2 = ba.Read_int();
			// Only the start of the row block is kept for ReadRow to seek into later, and ba is
			// left just past the whole table.
			Cfgpet_stronger.tableDataOffset = ba.position;
			ba.position += num2;
		}

		private static void ReadRow(int rowIndex)
		{
			Cfgpet_stronger.ReadRow(Cfgpet_stronger.arrID[rowIndex], rowIndex, Cfgpet_stronger.arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// Before FillBinary sets the offset it is still -1, and no row is created.
			if (Cfgpet_stronger.tableDataOffset == -1)
			{
				return;
			}
			Cfgpet_stronger.readedRowCount++;
			ByteArray baAll = ConfigManager.baAll;
			baAll.position = Cfgpet_stronger.tableDataOffset + dataPosition;
			Cfgpet_stronger cfgpet_stronger = new Cfgpet_stronger();
			Cfgpet_stronger.arrData[rowIndex] = cfgpet_stronger;
			// The key comes from the id table, not from the row bytes, so the row data starts with
			// point_1.
			cfgpet_stronger.m_stronger_id = id;
			// Columns must be read in stored order and type: point_1 as an int, points 2 to 5 as
			// floats, and each point followed by a float array.
			cfgpet_stronger.m_point_1 = baAll.Read_int();
			cfgpet_stronger.m_value_1 = baAll.Read_float_array();
			cfgpet_stronger.m_point_2 = baAll.Read_float();
			cfgpet_stronger.m_value_2 = baAll.Read_float_array();
			cfgpet_stronger.m_point_3 = baAll.Read_float();
			cfgpet_stronger.m_value_3 = baAll.Read_float_array();
			cfgpet_stronger.m_point_4 = baAll.Read_float();
			cfgpet_stronger.m_value_4 = baAll.Read_float_array();
			cfgpet_stronger.m_point_5 = baAll.Read_float();
			cfgpet_stronger.m_value_5 = baAll.Read_float_array();
			cfgpet_stronger.m_info = baAll.Read_localize();
			cfgpet_stronger.m_maxvalue = baAll.Read_float();
			cfgpet_stronger.m_battlepower = baAll.Read_int();
		}

		/// <summary>
		/// Rows decoded since the last Clear, which CacheAll compares with _rowCount.
		/// </summary>
		private static int readedRowCount = 0;

		private static int tableDataOffset = -1;

		private static int stringDataOffset = -1;
	}
}
