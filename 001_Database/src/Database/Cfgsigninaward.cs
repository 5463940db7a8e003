/*
 * Decodes the sign-in award table from a shared binary buffer and answers lookups by ID, by sign
 * type, and by sign type plus item. FillBinary indexes the rows, and ReadRow decodes one row at
 * its recorded offset into the arrData cache. Each row is read as ints, two int arrays and a
 * float, while model stays a string-block offset resolved on first access. GetByType decodes every
 * row first through CacheAll and then filters; GetByTypeAndItemId builds on GetByType.
 */
using System.Collections.Generic;
namespace Database
{
	public class Cfgsigninaward
	{
		public const string fileName = "signinaward";
		private static Cfgsigninaward[] arrData = null;
		private static int _rowCount = 0;
		private static bool hasKeyColumn = false;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		private int m_id = 0;
		private int m_signtype = 0;
		private int m_itemid = 0;
		private int m_itemnum = 0;
		private string m_model = null;
		/// <summary>
		/// -2 marks model as resolved and -1 as empty; any other value is an offset from
		/// stringDataOffset.
		/// </summary>
		private int m_model_ba_pos = -2;
		private int[] m_Angle;
		private float m_Size = 0f;
		private int[] m_PosOffset;
		public int id
		{
			get
			{
				return m_id;
			}
		}
		public int signtype
		{
			get
			{
				return m_signtype;
			}
		}
		public int itemid
		{
			get
			{
				return m_itemid;
			}
		}
		public int itemnum
		{
			get
			{
				return m_itemnum;
			}
		}
		public string model
		{
			get
			{
				if (m_model_ba_pos != -2)
				{
					if (m_model_ba_pos == -1)
					{
						m_model = "";
					}
					else
					{
						ByteArray baAll = ConfigManager.baAll;
						baAll.position = stringDataOffset + m_model_ba_pos;
						m_model = baAll.Read_string();
					}
					m_model_ba_pos = -2;
				}
				return m_model;
			}
		}
		public int[] Angle
		{
			get
			{
				// Returns the stored array reference, so changes made by a caller show up in every
				// later lookup of this row.
				return m_Angle;
			}
		}
		public float Size
		{
			get
			{
				return m_Size;
			}
		}
		public int[] PosOffset
		{
			get
			{
				return m_PosOffset;
			}
		}
		public static Cfgsigninaward Get(int v)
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
		public static Cfgsigninaward[] GetAll()
		{
			CacheAll();
			return Cfgsigninaward.arrData;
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
			if (Cfgsigninaward.readedRowCount >= _rowCount)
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
			Cfgsigninaward.readedRowCount = 0;
		}
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int stringDataLength = ba.Read_int();
			Cfgsigninaward.stringDataOffset = ba.position;
			ba.position += stringDataLength;
			Cfgsigninaward.hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			Cfgsigninaward.arrID = new int[_rowCount];
			Cfgsigninaward.arrRowDataPosition = new int[_rowCount];
			Cfgsigninaward.arrData = new Cfgsigninaward[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				Cfgsigninaward.arrID[i] = ba.Read_int();
				Cfgsigninaward.arrRowDataPosition[i] = ba.Read_int();
			}
			int num2 = ba.Read_int();
			Cfgsigninaward.tableDataOffset = ba.position;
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
			Cfgsigninaward.readedRowCount++;
			ByteArray baAll = ConfigManager.baAll;
			baAll.position = tableDataOffset + dataPosition;
			Cfgsigninaward cfgsigninaward = (arrData[rowIndex] = new Cfgsigninaward());
			cfgsigninaward.m_id = id;
			cfgsigninaward.m_signtype = baAll.Read_int();
			cfgsigninaward.m_itemid = baAll.Read_int();
			cfgsigninaward.m_itemnum = baAll.Read_int();
			// Read in layout order; the array and float reads must stay in this sequence or every
			// later field shifts.
			cfgsigninaward.m_model_ba_pos = baAll.Read_int();
			cfgsigninaward.m_Angle = baAll.Read_int_array();
			cfgsigninaward.m_Size = baAll.Read_float();
			cfgsigninaward.m_PosOffset = baAll.Read_int_array();
		}
		public static List<Cfgsigninaward> GetByType(int type)
		{
			if (!CacheAll())
			{
				return null;
			}
			// Type 0 yields null rather than an empty list, so callers must handle both null and
			// empty results.
			if (type == 0)
			{
				return null;
			}
			List<Cfgsigninaward> list = new List<Cfgsigninaward>();
			for (int i = 0; i < _rowCount; i++)
			{
				// Matches keep table order and are not sorted; for signtype values 1, 2, 1 and
				// type 1 the result holds rows 0 and 2.
				if (arrData[i].signtype == type)
				{
					list.Add(arrData[i]);
				}
			}
			return list;
		}
		public static Cfgsigninaward GetByTypeAndItemId(int type, int itemId)
		{
			// Checked here too, before GetByType would decode the whole table.
			if (type == 0)
			{
				return null;
			}
			List<Cfgsigninaward> byType = GetByType(type);
			if (byType != null)
			{
				int i = 0;
				for (int count = byType.Count; i < count; i++)
				{
					// The first match in table order wins; if several rows of this type share the
					// item ID, later ones are never returned.
					if (byType[i] != null && byType[i].itemid == itemId)
					{
						return byType[i];
					}
				}
			}
			// Null when the type has no row with this item ID.
			return null;
		}
	}
}
