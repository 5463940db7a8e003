/*
 * Decodes the shop deal table from a shared binary buffer on demand. FillBinary must run first: it
 * reads the header, records where the row-data block starts and builds an ID-to-position index
 * without decoding any row. Get and CacheAll then decode rows lazily through ReadRow, which seeks
 * ConfigManager.baAll, so offsets taken from ba assume both address the same bytes.
 */
namespace Database
{
	public class Cfgshop_deal
	{
		public const string fileName = "shop_deal";
		private static Cfgshop_deal[] arrData = null;
		private static int _rowCount = 0;
		private static bool hasKeyColumn = false;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		private int m_id = 0;
		private int m_shop_item = 0;
		private int m_deal_item = 0;
		private int m_deal_number = 0;
		private int m_daily = 0;
		public int id
		{
			get
			{
				return m_id;
			}
		}
		public int shop_item
		{
			get
			{
				return m_shop_item;
			}
		}
		public int deal_item
		{
			get
			{
				return m_deal_item;
			}
		}
		public int deal_number
		{
			get
			{
				return m_deal_number;
			}
		}
		public int daily
		{
			get
			{
				return m_daily;
			}
		}
		public static Cfgshop_deal Get(int v)
		{
			// Linear scan in file order; for arrID {5, 9}, Get(9) stops at i = 1 and decodes that
			// row only if its cache slot is still null.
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
		public static Cfgshop_deal[] GetAll()
		{
			CacheAll();
			return Cfgshop_deal.arrData;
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
			if (Cfgshop_deal.readedRowCount >= _rowCount)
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
			Cfgshop_deal.readedRowCount = 0;
		}
		internal static void FillBinary(ByteArray ba)
		{
			// Layout: row count, string block size and block, key flag, one ignored int, an id and
			// data position per row, then the size-prefixed row-data block.
			_rowCount = ba.Read_int();
			int stringDataSize = ba.Read_int();
			Cfgshop_deal.stringDataOffset = ba.position;
			ba.position += stringDataSize;
			Cfgshop_deal.hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			Cfgshop_deal.arrID = new int[_rowCount];
			Cfgshop_deal.arrRowDataPosition = new int[_rowCount];
			Cfgshop_deal.arrData = new Cfgshop_deal[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				Cfgshop_deal.arrID[i] = ba.Read_int();
				Cfgshop_deal.arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataSize = ba.Read_int();
			Cfgshop_deal.tableDataOffset = ba.position;
			ba.position += tableDataSize;
		}
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// Without FillBinary there is no data offset, so no row is created and the cache slot
			// stays null.
			if (tableDataOffset == -1)
			{
				return;
			}
			Cfgshop_deal.readedRowCount++;
			ByteArray baAll = ConfigManager.baAll;
			baAll.position = tableDataOffset + dataPosition;
			Cfgshop_deal cfgshop_deal = (arrData[rowIndex] = new Cfgshop_deal());
			cfgshop_deal.m_id = id;
			// Read back to back; this order has to match the column order in the row-data block.
			cfgshop_deal.m_shop_item = baAll.Read_int();
			cfgshop_deal.m_deal_item = baAll.Read_int();
			cfgshop_deal.m_deal_number = baAll.Read_int();
			cfgshop_deal.m_daily = baAll.Read_int();
		}
	}
}
