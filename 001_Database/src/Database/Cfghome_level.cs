/*
 * Holds the home_level table. FillBinary reads the row count, ids and offsets, and each level row
 * is parsed from ConfigManager.baAll when Get, CacheAll or GetAll first touches it. Cost columns
 * are jagged arrays as stored in the binary row.
 */
using UnityEngine;

namespace Database
{
	/// <summary>表格配置：家园等级表</summary>
	public class Cfghome_level
	{

		#region 表格天生就有的
		public const string fileName = "home_level";
		static private Cfghome_level[] arrData;
		static private int _rowCount;
		static private bool hasKeyColumn;
		static private int[] arrID;
		static private int[] arrRowDataPosition;

		private int m_id;
		private string m_name;
		private int m_stylish;
		private int m_comfort;
		private int[][] m_cost_coin;
		private int[][] m_cost_item1;
		private int m_build_cd;
		private int[] m_area;
		private int m_stylish_limit;
		public int id { get { return m_id; } }
		public string name { get { return m_name; } }
		public int stylish { get { return m_stylish; } }
		public int comfort { get { return m_comfort; } }
		public int[][] cost_coin { get { return m_cost_coin; } }
		public int[][] cost_item1 { get { return m_cost_item1; } }
		public int build_cd { get { return m_build_cd; } }
		public int[] area { get { return m_area; } }
		public int stylish_limit { get { return m_stylish_limit; } }

		/// <summary>
		/// Returns the first row whose id equals v, parsing it on demand, or null if none does.
		/// </summary>
		static public Cfghome_level Get(int v)
		{
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrID[i] == v)
				{
					if (arrData[i] == null)
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			return null;
		}

		static public Cfghome_level[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		static public int rowCount
		{
			get
			{
				return _rowCount;
			}
		}

		/// <summary>
		/// Returns early once every row has been parsed, judged by readedRowCount, and otherwise
		/// fills the remaining null entries.
		/// </summary>
		static public bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;//如果已经全部加载过一次，就退出

			for (int i = 0; i < _rowCount; i++)
			{
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}

			return true;
		}

		/// <summary>
		/// Only nulls the parsed rows and the counter; the id and offset arrays stay as FillBinary
		/// left them.
		/// </summary>
		static internal void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}

		/// <summary>
		/// Records where the string block and the row block start inside the buffer and skips over
		/// both, leaving the position after this table.
		/// </summary>
		static internal void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int length = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += length;
			hasKeyColumn = ba.Read_int() == 1;
			int IDType = ba.Read_int();

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfghome_level[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int length2 = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += length2;
		}

		static private void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		/// <summary>
		/// Seeks to the row's own offset, so rows can be parsed in any order. The row id comes from
		/// the index rather than the row bytes.
		/// </summary>
		static private void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;//如果文件夹里没有这个文件，则无法读取

			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			var instance = new Cfghome_level();
			arrData[rowIndex] = instance;
			instance.m_id = id;
			instance.m_name = ba.Read_localize();
			instance.m_stylish = ba.Read_int();
			instance.m_comfort = ba.Read_int();
			instance.m_cost_coin = ba.Read_int_array_2d();
			instance.m_cost_item1 = ba.Read_int_array_2d();
			instance.m_build_cd = ba.Read_int();
			instance.m_area = ba.Read_int_array();
			instance.m_stylish_limit = ba.Read_int();
		}
		#endregion

		#region 表格自带的拓展
		/// <summary>
		/// -1 marks that FillBinary has not run, which makes ReadRow return without parsing.
		/// </summary>
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		#endregion
	}
}
