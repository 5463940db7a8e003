/*
 * Decodes the pet reborn table on demand; rows are keyed by a value stored as groupid. FillBinary
 * reads the header and per-row offsets. Get, GetAll and CacheAll decode rows through ReadRow from
 * ConfigManager.baAll, and decoded rows stay cached in arrData until Clear.
 */
using UnityEngine;

namespace Database
{
	public class Cfgpetreborn
	{
		public const string fileName = "petreborn";
		private static Cfgpetreborn[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private int m_groupid;
		public int groupid { get { return m_groupid;}}
		private int m_lv;
		public int lv { get { return m_lv;}}
		private int m_star_up;
		public int star_up { get { return m_star_up;}}
		private float m_reborn;
		public float reborn { get { return m_reborn;}}
		private float m_star;
		public float star { get { return m_star;}}
		private int[][] m_item_star;
		public int[][] item_star { get { return m_item_star;}}
		private float m_quanlity;
		public float quanlity { get { return m_quanlity;}}
		private int m_limit_star;
		public int limit_star { get { return m_limit_star;}}
		private int m_limit_reborn;
		public int limit_reborn { get { return m_limit_reborn;}}

		/// <summary>
		/// The argument is compared with the row key, which ReadRow stores as groupid, not with lv.
		/// A lookup by lv therefore finds nothing unless the two values coincide.
		/// </summary>
		public static Cfgpetreborn Get(int v)
		{
			for(int i=0; i<_rowCount; ++i)
			{
				if(arrID[i] == v)
				{
					if(arrData[i] == null)
					{
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null;
		}
		
		public static Cfgpetreborn[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		
		public static int rowCount
		{
			get
			{
				return _rowCount;
			}
		}
		
		/// <summary>
		/// Rows already decoded by Get are skipped, so mixing Get and CacheAll reads each row at
		/// most once.
		/// </summary>
		public static bool CacheAll()
		{
			if(readedRowCount >= _rowCount)
			{
				return true;
			}
			for(int i=0; i<_rowCount; ++i)
			{
				if(arrData[i] == null)
				{
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
			}
			return true;
		}
		
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// All header reads advance the buffer cursor in sequence, and the final skip places it at
		/// the end of this table.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int arrDataLength = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += arrDataLength;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgpetreborn[_rowCount];
			for(int i=0; i<_rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataSize = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataSize;
		}
		
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		
		/// <summary>
		/// The key goes to m_groupid and lv is read as the first stored column. After it come ints,
		/// floats, a jagged int array and two more ints, in this exact order.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if(tableDataOffset == -1)
			{
				return;
			}
			++readedRowCount;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfgpetreborn element = new Cfgpetreborn();
			arrData[rowIndex] = element;
			element.m_groupid = id;
			element.m_lv = ba.Read_int();
			element.m_star_up = ba.Read_int();
			element.m_reborn = ba.Read_float();
			element.m_star = ba.Read_float();
			element.m_item_star = ba.Read_int_array_2d();
			element.m_quanlity = ba.Read_float();
			element.m_limit_star = ba.Read_int();
			element.m_limit_reborn = ba.Read_int();
		}
		
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}
}
