/*
 * Holds the pet_territory_search table, where each id has a coin type and a coin count. FillBinary
 * must run first: it reads the row count, the ids and each row's offset from the header, and notes
 * where the string and row blocks start. Rows are then built lazily by Get, or all at once by
 * CacheAll and GetAll, by seeking the shared ConfigManager.baAll buffer.
 */
namespace Database
{
	public class Cfgpet_territory_search
	{
		public const string fileName = "pet_territory_search";

		private static Cfgpet_territory_search[] arrData;

		private static int _rowCount;

		private static bool hasKeyColumn;

		private static int[] arrID;

		private static int[] arrRowDataPosition;

		private int m_id;

		private int m_coinUseType;

		private int m_coinUseCount;

		public int id
		{
			get
			{
				return this.m_id;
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
		/// Walks arrID from the start and stops at the first equal id, decoding that row if it has
		/// not been read; with no match the result is null.
		/// </summary>
		public static Cfgpet_territory_search Get(int v)
		{
			for (int i = 0; i < Cfgpet_territory_search._rowCount; i++)
			{
				if (Cfgpet_territory_search.arrID[i] == v)
				{
					if (Cfgpet_territory_search.arrData[i] == null)
					{
						Cfgpet_territory_search.ReadRow(Cfgpet_territory_search.arrID[i], i, Cfgpet_territory_search.arrRowDataPosition[i]);
					}
					return Cfgpet_territory_search.arrData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Forces every row to be decoded, then returns the shared static array.
		/// </summary>
		public static Cfgpet_territory_search[] GetAll()
		{
			Cfgpet_territory_search.CacheAll();
			return Cfgpet_territory_search.arrData;
		}

		public static int rowCount
		{
			get
			{
				return Cfgpet_territory_search._rowCount;
			}
		}

		/// <summary>
		/// Returns true in both paths. If readedRowCount already equals _rowCount there is nothing
		/// left to decode; otherwise each null entry is filled.
		/// </summary>
		public static bool CacheAll()
		{
			if (Cfgpet_territory_search.readedRowCount >= Cfgpet_territory_search._rowCount)
			{
				return true;
			}
			for (int i = 0; i < Cfgpet_territory_search._rowCount; i++)
			{
				if (Cfgpet_territory_search.arrData[i] == null)
				{
					Cfgpet_territory_search.ReadRow(Cfgpet_territory_search.arrID[i], i, Cfgpet_territory_search.arrRowDataPosition[i]);
				}
			}
			return true;
		}

		/// <summary>
		/// The counter must be reset here too, or CacheAll would treat a fresh array as fully
		/// decoded.
		/// </summary>
		internal static void Clear()
		{
			Cfgpet_territory_search.arrData = null;
			Cfgpet_territory_search.readedRowCount = 0;
		}

		/// <summary>
		/// The string block is skipped but its start is kept; the key-column flag and the following
		/// int are read before the id table.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			Cfgpet_territory_search._rowCount = ba.Read_int();
			int stringDataSize = ba.Read_int();
			Cfgpet_territory_search.stringDataOffset = ba.position;
			ba.position += stringDataSize;
			Cfgpet_territory_search.hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			Cfgpet_territory_search.arrID = new int[Cfgpet_territory_search._rowCount];
			Cfgpet_territory_search.arrRowDataPosition = new int[Cfgpet_territory_search._rowCount];
			Cfgpet_territory_search.arrData = new Cfgpet_territory_search[Cfgpet_territory_search._rowCount];
			for (int i = 0; i < Cfgpet_territory_search._rowCount; i++)
			{
				Cfgpet_territory_search.arrID[i] = ba.Read_int();
				Cfgpet_territory_search.arrRowDataPosition[i] = ba.Read_int();
			}
			// Size of the row block; ba is moved past it so the next table in the stream can be
			// read.
			int tableDataSize = ba.Read_int();
			Cfgpet_territory_search.tableDataOffset = ba.position;
			ba.position += tableDataSize;
		}

		private static void ReadRow(int rowIndex)
		{
			Cfgpet_territory_search.ReadRow(Cfgpet_territory_search.arrID[rowIndex], rowIndex, Cfgpet_territory_search.arrRowDataPosition[rowIndex]);
		}

		/// <summary>
		/// Does nothing until FillBinary has replaced the -1 table offset.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (Cfgpet_territory_search.tableDataOffset == -1)
			{
				return;
			}
			Cfgpet_territory_search.readedRowCount++;
			ByteArray baAll = ConfigManager.baAll;
			// The row's stored bytes start at tableDataOffset plus its own offset and hold only
			// the two coin columns.
			baAll.position = Cfgpet_territory_search.tableDataOffset + dataPosition;
			Cfgpet_territory_search cfgpet_territory_search = new Cfgpet_territory_search();
			Cfgpet_territory_search.arrData[rowIndex] = cfgpet_territory_search;
			cfgpet_territory_search.m_id = id;
			// Read order must match the stored column order: coin type first, then coin count.
			cfgpet_territory_search.m_coinUseType = baAll.Read_int();
			cfgpet_territory_search.m_coinUseCount = baAll.Read_int();
		}

		private static int readedRowCount = 0;

		private static int tableDataOffset = -1;

		private static int stringDataOffset = -1;
	}
}
