/*
 * Decodes the pet fairy level table, keyed by level, on demand. FillBinary indexes the rows. Get,
 * GetAll and CacheAll call ReadRow, which decodes a row from ConfigManager.baAll into arrData.
 * Each row mixes ints, one float, a one-dimensional int array and two jagged int arrays.
 */
using UnityEngine;

namespace Database
{
	public class Cfgpetfairy_level
	{
		public const string fileName = "petfairy_level";
		private static Cfgpetfairy_level[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private int m_Lv;
		public int Lv { get { return m_Lv;}}
		private int m_point;
		public int point { get { return m_point;}}
		private int m_Model_G;
		public int Model_G { get { return m_Model_G;}}
		private float m_effects_G;
		public float effects_G { get { return m_effects_G;}}
		private int m_modelY;
		public int modelY { get { return m_modelY;}}
		private int[][] m_Bouns;
		public int[][] Bouns { get { return m_Bouns;}}
		private int[] m_skill;
		public int[] skill { get { return m_skill;}}
		private int[][] m_skill1;
		public int[][] skill1 { get { return m_skill1;}}

		/// <summary>
		/// Returns null when no row has this level. Otherwise it returns the cached instance,
		/// decoding it first if it has not been read yet.
		/// </summary>
		public static Cfgpetfairy_level Get(int v)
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
		
		public static Cfgpetfairy_level[] GetAll()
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
		/// Decodes every row not yet in arrData. Skips all work once readedRowCount reaches
		/// _rowCount, which includes an empty table.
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
		/// The header fixes _rowCount and the three per-row arrays. Rows added or removed later are
		/// only seen after FillBinary runs again.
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
			arrData = new Cfgpetfairy_level[_rowCount];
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
		/// Reads follow the column order exactly, and the types must match. For example, effects_G
		/// is a float between two ints, so reading it as an int would shift every later field.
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
			Cfgpetfairy_level element = new Cfgpetfairy_level();
			arrData[rowIndex] = element;
			element.m_Lv = id;
			element.m_point = ba.Read_int();
			element.m_Model_G = ba.Read_int();
			element.m_effects_G = ba.Read_float();
			element.m_modelY = ba.Read_int();
			element.m_Bouns = ba.Read_int_array_2d();
			element.m_skill = ba.Read_int_array();
			element.m_skill1 = ba.Read_int_array_2d();
		}
		
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}
}
