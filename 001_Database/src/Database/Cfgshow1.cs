/*
 * Decodes the show1 table from a shared binary buffer, building each row only when first asked
 * for. FillBinary indexes row IDs and data positions and records the string and row-data block
 * offsets; Get, CacheAll and GetShowOneByGroupId then decode rows through ReadRow into the static
 * arrData cache. Most columns are read with the row, but show_talk keeps only a string-block
 * offset and is read on first access to its getter.
 */
using System;
using System.Collections.Generic;
namespace Database
{
	public class Cfgshow1
	{
		public const string fileName = "show1";
		private static Cfgshow1[] arrData = null;
		private static int _rowCount = 0;
		private static bool hasKeyColumn = false;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		private int m_id = 0;
		private int m_showgroupid_1 = 0;
		private string m_showname_1 = null;
		private int m_emotion = 0;
		private int m_head = 0;
		private string m_content = null;
		private int m_show_wait = 0;
		private string m_show_talk = null;
		/// <summary>
		/// -2 means show_talk is already resolved, -1 means empty, and any other value is an offset
		/// into the string block.
		/// </summary>
		private int m_show_talk_ba_pos = -2;
		public int id
		{
			get
			{
				return m_id;
			}
		}
		public int showgroupid_1
		{
			get
			{
				return m_showgroupid_1;
			}
		}
		public string showname_1
		{
			get
			{
				return m_showname_1;
			}
		}
		public int emotion
		{
			get
			{
				return m_emotion;
			}
		}
		public int head
		{
			get
			{
				return m_head;
			}
		}
		public string content
		{
			get
			{
				return m_content;
			}
		}
		public int show_wait
		{
			get
			{
				return m_show_wait;
			}
		}
		public string show_talk
		{
			get
			{
				// Resolves once: for an offset of 40 and a stringDataOffset of 8 the string is
				// read at 48 and cached, and the marker is set back to -2 so later calls skip the
				// buffer.
				if (m_show_talk_ba_pos != -2)
				{
					if (m_show_talk_ba_pos == -1)
					{
						m_show_talk = "";
					}
					else
					{
						ByteArray baAll = ConfigManager.baAll;
						// The position is set before the read, so the result does not depend on
						// where earlier reads left the shared baAll cursor.
						baAll.position = stringDataOffset + m_show_talk_ba_pos;
						m_show_talk = baAll.Read_string();
					}
					m_show_talk_ba_pos = -2;
				}
				return m_show_talk;
			}
		}
		public static Cfgshow1 Get(int v)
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
		public static Cfgshow1[] GetAll()
		{
			CacheAll();
			return Cfgshow1.arrData;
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
			// Once every row has been decoded the loop is skipped; otherwise only still-null slots
			// are read.
			if (Cfgshow1.readedRowCount >= _rowCount)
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
			Cfgshow1.readedRowCount = 0;
		}
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int stringDataSize = ba.Read_int();
			Cfgshow1.stringDataOffset = ba.position;
			ba.position += stringDataSize;
			Cfgshow1.hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			Cfgshow1.arrID = new int[_rowCount];
			Cfgshow1.arrRowDataPosition = new int[_rowCount];
			Cfgshow1.arrData = new Cfgshow1[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				Cfgshow1.arrID[i] = ba.Read_int();
				Cfgshow1.arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataSize = ba.Read_int();
			Cfgshow1.tableDataOffset = ba.position;
			ba.position += tableDataSize;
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
			Cfgshow1.readedRowCount++;
			ByteArray baAll = ConfigManager.baAll;
			baAll.position = tableDataOffset + dataPosition;
			Cfgshow1 cfgshow = (arrData[rowIndex] = new Cfgshow1());
			cfgshow.m_id = id;
			cfgshow.m_showgroupid_1 = baAll.Read_int();
			cfgshow.m_showname_1 = baAll.Read_localize();
			cfgshow.m_emotion = baAll.Read_int();
			cfgshow.m_head = baAll.Read_int();
			cfgshow.m_content = baAll.Read_localize();
			cfgshow.m_show_wait = baAll.Read_int();
			// Only the offset is stored here; show_talk resolves it lazily.
			cfgshow.m_show_talk_ba_pos = baAll.Read_int();
		}
		public static List<Cfgshow1> GetShowOneByGroupId(int groupId)
		{
			if (!CacheAll())
			{
				return null;
			}
			List<Cfgshow1> list = new List<Cfgshow1>();
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrData[i].m_showgroupid_1 == groupId)
				{
					list.Add(arrData[i]);
				}
			}
			// Filtering runs in table order, then rows are sorted by id ascending; rows with group
			// 1 and ids 12, 3, 7 come back as 3, 7, 12.
			list.Sort((Cfgshow1 A, Cfgshow1 B) => A.id.CompareTo(B.id));
			return list;
		}
	}
}
