/*
 * Holds the home_zoo table, whose row key is stored as zoo_level. FillBinary indexes keys and
 * offsets, and rows are parsed from ConfigManager.baAll when Get, CacheAll or GetAll first needs
 * them.
 */
using UnityEngine;

namespace Database
{
	/// <summary>表格配置：家园模块动物园配置</summary>
	public class Cfghome_zoo
	{

		#region 表格天生就有的
		public const string fileName = "home_zoo";
		static private Cfghome_zoo[] arrData;
		static private int _rowCount;
		static private bool hasKeyColumn;
		static private int[] arrID;
		static private int[] arrRowDataPosition;

		/// <summary>
		/// Filled from the row key in arrID rather than from the row bytes, so Get(v) looks rows up
		/// by zoo level.
		/// </summary>
		private int m_zoo_level;
		private int m_pet_num;
		private int[] m_exp_get;
		private int m_food_times;
		public int zoo_level { get { return m_zoo_level; } }
		public int pet_num { get { return m_pet_num; } }
		public int[] exp_get { get { return m_exp_get; } }
		public int food_times { get { return m_food_times; } }

		/// <summary>
		/// Matches v against the stored keys, i.e. zoo levels, and parses the row on first access.
		/// It returns null for an unknown level.
		/// </summary>
		static public Cfghome_zoo Get(int v)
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

		static public Cfghome_zoo[] GetAll()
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
		/// Stops early once readedRowCount reaches the row count, and otherwise parses the rows
		/// still missing.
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

		static internal void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}

		/// <summary>
		/// Keeps the start of the string block and of the row block, then moves past both so the
		/// buffer is positioned after this table.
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
			arrData = new Cfghome_zoo[_rowCount];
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
		/// Seeks to the row's offset and reads pet_num, exp_get and food_times in stored order.
		/// </summary>
		static private void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;//如果文件夹里没有这个文件，则无法读取

			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			var instance = new Cfghome_zoo();
			arrData[rowIndex] = instance;
		    // The key passed in becomes the zoo level; no id field is kept.
		    instance.m_zoo_level = id;
			instance.m_pet_num = ba.Read_int();
			instance.m_exp_get = ba.Read_int_array();
			instance.m_food_times = ba.Read_int();
		}
		#endregion

		#region 表格自带的拓展
		/// <summary>
		/// Both offsets stay -1 until FillBinary runs; ReadRow checks tableDataOffset before
		/// parsing.
		/// </summary>
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		#endregion
	}
}
