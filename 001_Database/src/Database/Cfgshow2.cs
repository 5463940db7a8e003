/*
 * Decodes the show2 table from a shared binary buffer, one row at a time as rows are requested.
 * FillBinary reads the header into an ID index, per-row data positions and the string and row-data
 * block offsets; Get, CacheAll and GetShowTwoByGroupId use these to decode rows through ReadRow
 * and keep them in arrData. After decoding, animation and expression hold only string-block
 * offsets. They read their text from ConfigManager.baAll on first access and cache it in the row.
 */
using System;
using System.Collections.Generic;
namespace Database
{
	public class Cfgshow2
	{
		public const string fileName = "show2";
		private static Cfgshow2[] arrData = null;
		private static int _rowCount = 0;
		private static bool hasKeyColumn = false;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		private int m_id = 0;
		private int m_groupid = 0;
		private string m_taskname = null;
		private int m_npcid = 0;
		private int m_emotion = 0;
		private string m_animation = null;
		/// <summary>
		/// Both lazy strings use the same marker scheme: -2 means resolved, -1 means empty, and any
		/// other value is an offset added to stringDataOffset.
		/// </summary>
		private int m_animation_ba_pos = -2;
		private string m_expression = null;
		private int m_expression_ba_pos = -2;
		private string m_name = null;
		private int m_side = 0;
		private string m_content = null;
		public int id
		{
			get
			{
				return m_id;
			}
		}
		public int groupid
		{
			get
			{
				return m_groupid;
			}
		}
		public string taskname
		{
			get
			{
				return m_taskname;
			}
		}
		public int npcid
		{
			get
			{
				return m_npcid;
			}
		}
		public int emotion
		{
			get
			{
				return m_emotion;
			}
		}
		public string animation
		{
			get
			{
				// Resolves at most once per row; after the read the marker becomes -2, so repeat
				// calls return the cached string without touching the buffer.
				if (m_animation_ba_pos != -2)
				{
					if (m_animation_ba_pos == -1)
					{
						m_animation = "";
					}
					else
					{
						ByteArray baAll = ConfigManager.baAll;
						baAll.position = stringDataOffset + m_animation_ba_pos;
						m_animation = baAll.Read_string();
					}
					m_animation_ba_pos = -2;
				}
				return m_animation;
			}
		}
		public string expression
		{
			get
			{
				if (m_expression_ba_pos != -2)
				{
					if (m_expression_ba_pos == -1)
					{
						m_expression = "";
					}
					else
					{
						ByteArray baAll = ConfigManager.baAll;
						baAll.position = stringDataOffset + m_expression_ba_pos;
						m_expression = baAll.Read_string();
					}
					m_expression_ba_pos = -2;
				}
				return m_expression;
			}
		}
		public string name
		{
			get
			{
				return m_name;
			}
		}
		public int side
		{
			get
			{
				return m_side;
			}
		}
		public string content
		{
			get
			{
				return m_content;
			}
		}
		public static Cfgshow2 Get(int v)
		{
			// Returns null when no row has the ID; a matching row is decoded once and reused from
			// arrData afterwards.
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
		public static Cfgshow2[] GetAll()
		{
			CacheAll();
			return Cfgshow2.arrData;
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
			if (Cfgshow2.readedRowCount >= _rowCount)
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
			Cfgshow2.readedRowCount = 0;
		}
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			// The string block is skipped here; the lazy getters come back to it by offset.
			int stringDataLength = ba.Read_int();
			Cfgshow2.stringDataOffset = ba.position;
			ba.position += stringDataLength;
			Cfgshow2.hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			Cfgshow2.arrID = new int[_rowCount];
			Cfgshow2.arrRowDataPosition = new int[_rowCount];
			Cfgshow2.arrData = new Cfgshow2[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				Cfgshow2.arrID[i] = ba.Read_int();
				Cfgshow2.arrRowDataPosition[i] = ba.Read_int();
			}
			int num2 = ba.Read_int();
			Cfgshow2.tableDataOffset = ba.position;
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
			// Counted per decoded row; CacheAll stops reloading once this reaches _rowCount.
			Cfgshow2.readedRowCount++;
			ByteArray baAll = ConfigManager.baAll;
			// Each row sits at its recorded offset inside the row-data block, so rows can be
			// decoded in any order.
			baAll.position = tableDataOffset + dataPosition;
			Cfgshow2 cfgshow = (arrData[rowIndex] = new Cfgshow2());
			cfgshow.m_id = id;
			cfgshow.m_groupid = baAll.Read_int();
			cfgshow.m_taskname = baAll.Read_localize();
			cfgshow.m_npcid = baAll.Read_int();
			cfgshow.m_emotion = baAll.Read_int();
			// These two ints are string-block offsets, not text; name, taskname and content are
			// read in full here.
			cfgshow.m_animation_ba_pos = baAll.Read_int();
			cfgshow.m_expression_ba_pos = baAll.Read_int();
			cfgshow.m_name = baAll.Read_localize();
			cfgshow.m_side = baAll.Read_int();
			cfgshow.m_content = baAll.Read_localize();
		}
		public static List<Cfgshow2> GetShowTwoByGroupId(int groupId)
		{
			if (!CacheAll())
			{
				return null;
			}
			List<Cfgshow2> list = new List<Cfgshow2>();
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrData[i].groupid == groupId)
				{
					list.Add(arrData[i]);
				}
			}
			// Matching rows are sorted by id ascending, so for ids 20, 4, 9 in group 2 the result
			// is 4, 9, 20.
			list.Sort((Cfgshow2 A, Cfgshow2 B) => A.id.CompareTo(B.id));
			return list;
		}
	}
}
