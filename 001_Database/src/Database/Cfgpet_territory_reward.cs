/*
 * Serves the pet_territory_reward table, mapping an id to a jagged int array of rewards.
 * FillBinary parses the header from a ByteArray into an id table and per-row offsets. Get decodes
 * one row on first request, and CacheAll or GetAll decode the rest, from the shared
 * ConfigManager.baAll buffer.
 */
namespace Database
{
	public class Cfgpet_territory_reward
	{
		public const string fileName = "pet_territory_reward";

		private static Cfgpet_territory_reward[] arrData;

		private static int _rowCount;

		private static bool hasKeyColumn;

		private static int[] arrID;

		private static int[] arrRowDataPosition;

		private int m_id;

		/// <summary>
		/// Jagged array: each inner array may have its own length, as produced by
		/// Read_int_array_2d.
		/// </summary>
		private int[][] m_reward;

		public int id
		{
			get
			{
				return this.m_id;
			}
		}

		public int[][] reward
		{
			get
			{
				return this.m_reward;
			}
		}

		/// <summary>
		/// Returns the first row whose id equals v, reading it from the buffer only the first time;
		/// returns null for an id not in the table.
		/// </summary>
		public static Cfgpet_territory_reward Get(int v)
		{
			for (int i = 0; i < Cfgpet_territory_reward._rowCount; i++)
			{
				if (Cfgpet_territory_reward.arrID[i] == v)
				{
					if (Cfgpet_territory_reward.arrData[i] == null)
					{
						Cfgpet_territory_reward.ReadRow(Cfgpet_territory_reward.arrID[i], i, Cfgpet_territory_reward.arrRowDataPosition[i]);
					}
					return Cfgpet_territory_reward.arrData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Every row is decoded before the static array is handed back, so no entry is left null by
		/// lazy loading unless decoding was skipped.
		/// </summary>
		public static Cfgpet_territory_reward[] GetAll()
		{
			Cfgpet_territory_reward.CacheAll();
			return Cfgpet_territory_reward.arrData;
		}

		public static int rowCount
		{
			get
			{
				return Cfgpet_territory_reward._rowCount;
			}
		}

		/// <summary>
		/// The readedRowCount check avoids scanning once all rows are decoded; otherwise only null
		/// entries are read.
		/// </summary>
		public static bool CacheAll()
		{
			if (Cfgpet_territory_reward.readedRowCount >= Cfgpet_territory_reward._rowCount)
			{
				return true;
			}
			for (int i = 0; i < Cfgpet_territory_reward._rowCount; i++)
			{
				if (Cfgpet_territory_reward.arrData[i] == null)
				{
					Cfgpet_territory_reward.ReadRow(Cfgpet_territory_reward.arrID[i], i, Cfgpet_territory_reward.arrRowDataPosition[i]);
				}
			}
			return true;
		}

		/// <summary>
		/// Clears cached rows and the counter together so later counts match the array.
		/// </summary>
		internal static void Clear()
		{
			Cfgpet_territory_reward.arrData = null;
			Cfgpet_territory_reward.readedRowCount = 0;
		}

		/// <summary>
		/// Row count, string block size and block, key-column flag, a discarded int, then an id and
		/// offset pair per row, and finally the row block size.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			Cfgpet_territory_reward._rowCount = ba.Read_int();
			int stringDataSize = ba.Read_int();
			Cfgpet_territory_reward.stringDataOffset = ba.position;
			ba.position += stringDataSize;
			Cfgpet_territory_reward.hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			Cfgpet_territory_reward.arrID = new int[Cfgpet_territory_reward._rowCount];
			Cfgpet_territory_reward.arrRowDataPosition = new int[Cfgpet_territory_reward._rowCount];
			Cfgpet_territory_reward.arrData = new Cfgpet_territory_reward[Cfgpet_territory_reward._rowCount];
			for (int i = 0; i < Cfgpet_territory_reward._rowCount; i++)
			{
				Cfgpet_territory_reward.arrID[i] = ba.Read_int();
				Cfgpet_territory_reward.arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataSize = ba.Read_int();
			// Keeps where the row block begins; each arrRowDataPosition entry is added to it in
			// ReadRow.
			Cfgpet_territory_reward.tableDataOffset = ba.position;
			ba.position += tableDataSize;
		}

		private static void ReadRow(int rowIndex)
		{
			Cfgpet_territory_reward.ReadRow(Cfgpet_territory_reward.arrID[rowIndex], rowIndex, Cfgpet_territory_reward.arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// While tableDataOffset is -1, FillBinary has not run, so the row stays null.
			if (Cfgpet_territory_reward.tableDataOffset == -1)
			{
				return;
			}
			// Incremented once for each row object created, which is what CacheAll's early return
			// relies on.
			Cfgpet_territory_reward.readedRowCount++;
			ByteArray baAll = ConfigManager.baAll;
			baAll.position = Cfgpet_territory_reward.tableDataOffset + dataPosition;
			Cfgpet_territory_reward cfgpet_territory_reward = new Cfgpet_territory_reward();
			Cfgpet_territory_reward.arrData[rowIndex] = cfgpet_territory_reward;
			// The id column is taken from arrID; the stored row bytes begin with the reward array.
			cfgpet_territory_reward.m_id = id;
			cfgpet_territory_reward.m_reward = baAll.Read_int_array_2d();
		}

		private static int readedRowCount = 0;

		private static int tableDataOffset = -1;

		private static int stringDataOffset = -1;
	}
}
