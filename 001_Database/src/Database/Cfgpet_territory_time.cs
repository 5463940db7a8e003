/*
 * Gives lazy access to the pet_territory_time table, keyed by the time column. FillBinary reads
 * the header, records each key and row offset, and skips the data blocks. Get, CacheAll and GetAll
 * decode rows from ConfigManager.baAll as needed and keep them in a static array, counting decoded
 * rows so a full cache is not scanned again.
 */
namespace Database
{
	public class Cfgpet_territory_time
	{
		public const string fileName = "pet_territory_time";

		private static Cfgpet_territory_time[] arrData;

		private static int _rowCount;

		private static bool hasKeyColumn;

		private static int[] arrID;

		private static int[] arrRowDataPosition;

		private int m_time;

		private int m_level;

		private float m_rate;

		private string m_text;

		private int m_coinUseType;

		private int m_coinUseCount;

		public int time
		{
			get
			{
				return this.m_time;
			}
		}

		public int level
		{
			get
			{
				return this.m_level;
			}
		}

		public float rate
		{
			get
			{
				return this.m_rate;
			}
		}

		public string text
		{
			get
			{
				return this.m_text;
			}
		}

		public int coinUseType
		{
			get
			{
				return this.m_coinUseType;
			}
		}

		public int coinUseCount
		{
			get
			{
				return this.m_coinUseCount;
			}
		}

		/// <summary>
		/// v is compared with the key column (time), not with a row position; the first match is
		/// decoded on demand and returned, and no match gives null.
		/// </summary>
		public static Cfgpet_territory_time Get(int v)
		{
			for (int i = 0; i < Cfgpet_territory_time._rowCount; i++)
			{
				if (Cfgpet_territory_time.arrID[i] == v)
				{
					if (Cfgpet_territory_time.arrData[i] == null)
					{
						Cfgpet_territory_time.ReadRow(Cfgpet_territory_time.arrID[i], i, Cfgpet_territory_time.arrRowDataPosition[i]);
					}
					return Cfgpet_territory_time.arrData[i];
				}
			}
			return null;
		}

		public static Cfgpet_territory_time[] GetAll()
		{
			Cfgpet_territory_time.CacheAll();
			return Cfgpet_territory_time.arrData;
		}

		public static int rowCount
		{
			get
			{
				return Cfgpet_territory_time._rowCount;
			}
		}

		/// <summary>
		/// Example: with 5 rows and none fetched, readedRowCount is 0, so all five are decoded and
		/// the counter ends at 5; a second call returns at once.
		/// </summary>
		public static bool CacheAll()
		{
			if (Cfgpet_territory_time.readedRowCount >= Cfgpet_territory_time._rowCount)
			{
				return true;
			}
			for (int i = 0; i < Cfgpet_territory_time._rowCount; i++)
			{
				if (Cfgpet_territory_time.arrData[i] == null)
				{
					Cfgpet_territory_time.ReadRow(Cfgpet_territory_time.arrID[i], i, Cfgpet_territory_time.arrRowDataPosition[i]);
				}
			}
			return true;
		}

		/// <summary>
		/// Resets the cache and its counter at the same time.
		/// </summary>
		internal static void Clear()
		{
			Cfgpet_territory_time.arrData = null;
			Cfgpet_territory_time.readedRowCount = 0;
		}

		/// <summary>
		/// Header order: row count, string block length and block, key-column flag, one skipped
		/// int, id and offset pairs, then the row block length.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			Cfgpet_territory_time._rowCount = ba.Read_int();
			int stringDataLength = ba.Read_int();
			Cfgpet_territory_time.stringDataOffset = ba.position;
			ba.position += stringDataLength;
			Cfgpet_territory_time.hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			Cfgpet_territory_time.arrID = new int[Cfgpet_territory_time._rowCount];
			Cfgpet_territory_time.arrRowDataPosition = new int[Cfgpet_territory_time._rowCount];
			Cfgpet_territory_time.arrData = new Cfgpet_territory_time[Cfgpet_territory_time._rowCount];
			for (int i = 0; i < Cfgpet_territory_time._rowCount; i++)
			{
				Cfgpet_territory_time.arrID[i] = ba.Read_int();
				Cfgpet_territory_time.arrRowDataPosition[i] = ba.Read_int();
			}
			int num2 = ba.Read_int();
			// Keeps the row block start for ReadRow; ba moves on past the block.
			Cfgpet_territory_time.tableDataOffset = ba.position;
			ba.position += num2;
		}

		private static void ReadRow(int rowIndex)
		{
			Cfgpet_territory_time.ReadRow(Cfgpet_territory_time.arrID[rowIndex], rowIndex, Cfgpet_territory_time.arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// Before FillBinary the offset is -1 and no row object is made.
			if (Cfgpet_territory_time.tableDataOffset == -1)
			{
				return;
			}
			Cfgpet_territory_time.readedRowCount++;
			ByteArray baAll = ConfigManager.baAll;
			baAll.position = Cfgpet_territory_time.tableDataOffset + dataPosition;
			Cfgpet_territory_time cfgpet_territory_time = new Cfgpet_territory_time();
			Cfgpet_territory_time.arrData[rowIndex] = cfgpet_territory_time;
			// The key from arrID fills the time column, so the row bytes start at level.
			cfgpet_territory_time.m_time = id;
			// Stored column order: level int, rate float, localized text, coin type int, coin
			// count int.
			cfgpet_territory_time.m_level = baAll.Read_int();
			cfgpet_territory_time.m_rate = baAll.Read_float();
			cfgpet_territory_time.m_text = baAll.Read_localize();
			cfgpet_territory_time.m_coinUseType = baAll.Read_int();
			cfgpet_territory_time.m_coinUseCount = baAll.Read_int();
		}

		/// <summary>
		/// Rows decoded since the last Clear.
		/// </summary>
		private static int readedRowCount = 0;

		private static int tableDataOffset = -1;

		private static int stringDataOffset = -1;
	}
}
