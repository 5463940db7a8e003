/*
 * Decodes the sixwar_monster table from a shared binary buffer on demand, keyed by map ID.
 * FillBinary indexes row IDs and their data positions, and Get and CacheAll decode rows through
 * ReadRow into the arrData cache. Besides its key, each row holds only a 2D int array and a
 * radius.
 */
namespace Database
{
	public class Cfgsixwar_monster
	{
		public const string fileName = "sixwar_monster";
		private static Cfgsixwar_monster[] arrData = null;
		private static int _rowCount = 0;
		private static bool hasKeyColumn = false;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		/// <summary>
		/// Not stored in the row data: ReadRow copies the row's index ID here, so Get(v) looks up
		/// by map ID.
		/// </summary>
		private int m_mapid = 0;
		private int[][] m_addmonster;
		private int m_radius = 0;
		public int mapid
		{
			get
			{
				return m_mapid;
			}
		}
		public int[][] addmonster
		{
			get
			{
				// Returns the cached jagged array, so changes to it or its inner arrays persist
				// for later callers.
				return m_addmonster;
			}
		}
		public int radius
		{
			get
			{
				return m_radius;
			}
		}
		public static Cfgsixwar_monster Get(int v)
		{
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrID[i] == v)
				{
					if (arrData[i] == null)
					{
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null;
		}
		public static Cfgsixwar_monster[] GetAll()
		{
			CacheAll();
			return Cfgsixwar_monster.arrData;
		}
		public static int rowCount
		{
			get
			{
				return _rowCount;
			}
		}
		public static bool CacheAll()
		{
			// Skips the scan once as many rows have been decoded as the table holds.
			if (Cfgsixwar_monster.readedRowCount >= _rowCount)
			{
				return true;
			}
			for (int i = 0; i < _rowCount; i++)
			{
				int rowIndex = i;
				if (arrData[rowIndex] == null)
				{
					ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
				}
			}
			return true;
		}
		internal static void Clear()
		{
			arrData = null;
			Cfgsixwar_monster.readedRowCount = 0;
		}
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int stringDataSize = ba.Read_int();
			Cfgsixwar_monster.stringDataOffset = ba.position;
			ba.position += stringDataSize;
			Cfgsixwar_monster.hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			Cfgsixwar_monster.arrID = new int[_rowCount];
			Cfgsixwar_monster.arrRowDataPosition = new int[_rowCount];
			Cfgsixwar_monster.arrData = new Cfgsixwar_monster[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				Cfgsixwar_monster.arrID[i] = ba.Read_int();
				Cfgsixwar_monster.arrRowDataPosition[i] = ba.Read_int();
			}
			// Size of the row-data block; tableDataOffset marks its start, and rows are located
			// relative to it.
			int num2 = ba.Read_int();
			Cfgsixwar_monster.tableDataOffset = ba.position;
			ba.position += num2;
		}
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
			{
				return;
			}
			Cfgsixwar_monster.readedRowCount++;
			ByteArray baAll = ConfigManager.baAll;
			baAll.position = tableDataOffset + dataPosition;
			Cfgsixwar_monster cfgsixwar_monster = (arrData[rowIndex] = new Cfgsixwar_monster());
			cfgsixwar_monster.m_mapid = id;
			// The 2D array is read before radius; swapping these reads would misplace both values.
			cfgsixwar_monster.m_addmonster = baAll.Read_int_array_2d();
			cfgsixwar_monster.m_radius = baAll.Read_int();
		}
	}
}
