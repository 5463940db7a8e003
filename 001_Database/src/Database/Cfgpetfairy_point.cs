/*
 * Decodes the pet fairy point table, keyed by id, on demand from a binary buffer. FillBinary
 * records the row count, keys and offsets. Get, GetAll and CacheAll then decode rows through
 * ReadRow from ConfigManager.baAll and cache them in arrData. Clear discards the cached rows.
 */
using UnityEngine;

namespace Database
{
	public class Cfgpetfairy_point
	{
		public const string fileName = "petfairy_point";
		private static Cfgpetfairy_point[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private int m_id;
		public int id { get { return m_id;}}
		private int m_order;
		public int order { get { return m_order;}}
		private int m_brkthrough;
		public int brkthrough { get { return m_brkthrough;}}
		private int[] m_enhan_point;
		public int[] enhan_point { get { return m_enhan_point;}}
		private int[] m_reborn_point;
		public int[] reborn_point { get { return m_reborn_point;}}
		private int[][] m_enhance_material;
		public int[][] enhance_material { get { return m_enhance_material;}}
		private int[][] m_reborn_material;
		public int[][] reborn_material { get { return m_reborn_material;}}

		/// <summary>
		/// Linear search over arrID. The row found is decoded on first request and returned again
		/// from arrData afterwards.
		/// </summary>
		public static Cfgpetfairy_point Get(int v)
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
		
		/// <summary>
		/// Returns the shared cached array itself after decoding every row. Before FillBinary this
		/// is null, because CacheAll returns early when _rowCount is 0.
		/// </summary>
		public static Cfgpetfairy_point[] GetAll()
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
		/// The order of the reads defines the header format. The key-column flag counts as true
		/// only when it equals 1, and the int after it is read only to move past it.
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
			arrData = new Cfgpetfairy_point[_rowCount];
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
		/// Sets the buffer cursor to tableDataOffset plus this row's offset. Two int fields are
		/// read first, then two int arrays and two jagged arrays. The key itself comes from arrID.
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
			Cfgpetfairy_point element = new Cfgpetfairy_point();
			arrData[rowIndex] = element;
			element.m_id = id;
			element.m_order = ba.Read_int();
			element.m_brkthrough = ba.Read_int();
			element.m_enhan_point = ba.Read_int_array();
			element.m_reborn_point = ba.Read_int_array();
			element.m_enhance_material = ba.Read_int_array_2d();
			element.m_reborn_material = ba.Read_int_array_2d();
		}
		
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}
}
