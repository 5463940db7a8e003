/*
 * Gives lazy, id-keyed access to the pet_territory_force table, where each row holds one float
 * rate. FillBinary runs first and records the row ids and their offsets from the header. Get, or
 * CacheAll through GetAll, then decodes rows on demand from ConfigManager.baAll and keeps them in
 * a static array.
 */
namespace Database
{
	public class Cfgpet_territory_force
	{
		public const string fileName = "pet_territory_force";

		private static Cfgpet_territory_force[] arrData;

		private static int _rowCount;

		private static bool hasKeyColumn;

		private static int[] arrID;

		private static int[] arrRowDataPosition;

		private int m_id;

		private float m_rate;

		public int id
		{
			get
			{
				return this.m_id;
			}
		}

		public float rate
		{
			get
			{
				return this.m_rate;
			}
		}

		/// <summary>
		/// Linear search over arrID. The first matching row is decoded if still null and then
		/// returned; an unknown id gives null.
		/// </summary>
		public static Cfgpet_territory_force Get(int v)
		{
			for (int i = 0; i < Cfgpet_territory_force._rowCount; i++)
			{
				if (Cfgpet_territory_force.arrID[i] == v)
				{
					if (Cfgpet_territory_force.arrData[i] == null)
					{
						Cfgpet_territory_force.ReadRow(Cfgpet_territory_force.arrID[i], i, Cfgpet_territory_force.arrRowDataPosition[i]);
					}
					return Cfgpet_territory_force.arrData[i];
				}
			}
			return null;
		}

		public static Cfgpet_territory_force[] GetAll()
		{
			Cfgpet_territory_force.CacheAll();
			return Cfgpet_territory_force.arrData;
		}

		public static int rowCount
		{
			get
			{
				return Cfgpet_territory_force._rowCount;
			}
		}

		/// <summary>
		/// With 4 rows of which 2 were fetched by Get, readedRowCount is 2, so the loop decodes the
		/// remaining two; once the counter reaches the row count, later calls return at once.
		/// </summary>
		public static bool CacheAll()
		{
			if (Cfgpet_territory_force.readedRowCount >= Cfgpet_territory_force._rowCount)
			{
				return true;
			}
			for (int i = 0; i < Cfgpet_territory_force._rowCount; i++)
			{
				if (Cfgpet_territory_force.arrData[i] == null)
				{
					Cfgpet_territory_force.ReadRow(Cfgpet_territory_force.arrID[i], i, Cfgpet_territory_force.arrRowDataPosition[i]);
				}
			}
			return true;
		}

		/// <summary>
		/// Resets the counter along with the array so the CacheAll shortcut stays consistent with
		/// what is held.
		/// </summary>
		internal static void Clear()
		{
			Cfgpet_territory_force.arrData = null;
			Cfgpet_territory_force.readedRowCount = 0;
		}

		/// <summary>
		/// Reads the header in a fixed order and keeps the string and row block starts, skipping
		/// both blocks so ba ends after this table.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			Cfgpet_territory_force._rowCount = ba.Read_int();
			int stringDataSize = ba.Read_int();
			Cfgpet_territory_force.stringDataOffset = ba.position;
			ba.position += stringDataSize;
			Cfgpet_territory_force.hasKeyColumn = (ba.Read_int() == 1);
			// This header int is read only to advance past it.
			ba.Read_int();
			Cfgpet_territory_force.arrID = new int[Cfgpet_territory_force._rowCount];
			Cfgpet_territory_force.arrRowDataPosition = new int[Cfgpet_territory_force._rowCount];
			Cfgpet_territory_force.arrData = new Cfgpet_territory_force[Cfgpet_territory_force._rowCount];
			for (int i = 0; i < Cfgpet_territory_force._rowCount; i++)
			{
				Cfgpet_territory_force.arrID[i] = ba.Read_int();
				Cfgpet_territory_force.arrRowDataPosition[i] = ba.Read_int();
			}
			int num2 = ba.Read_int();
			Cfgpet_territory_force.tableDataOffset = ba.position;
			ba.position += num2;
		}

		private static void ReadRow(int rowIndex)
		{
			Cfgpet_territory_force.ReadRow(Cfgpet_territory_force.arrID[rowIndex], rowIndex, Cfgpet_territory_force.arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// -1 means FillBinary has not yet set the row block start, so nothing is decoded.
			if (Cfgpet_territory_force.tableDataOffset == -1)
			{
				return;
			}
			Cfgpet_territory_force.readedRowCount++;
			ByteArray baAll = ConfigManager.baAll;
			// Seeks the shared buffer; the row's bytes hold only the rate, because the id comes
			// from arrID.
			baAll.position = Cfgpet_territory_force.tableDataOffset + dataPosition;
			Cfgpet_territory_force cfgpet_territory_force = new Cfgpet_territory_force();
			Cfgpet_territory_force.arrData[rowIndex] = cfgpet_territory_force;
			cfgpet_territory_force.m_id = id;
			cfgpet_territory_force.m_rate = baAll.Read_float();
		}

		/// <summary>
		/// Rows decoded since the last Clear.
		/// </summary>
		private static int readedRowCount = 0;

		private static int tableDataOffset = -1;

		private static int stringDataOffset = -1;
	}
}
