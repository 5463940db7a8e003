/*
 * Loads one configuration table whose rows describe a four-corner area and an isEndLine flag. Rows
 * are built lazily by Get, GetAll or CacheAll from a row block copied in FillBinary. After the raw
 * corners are read, ParseEx turns them into an axis-aligned bounding box in the x and z plane,
 * exposed through MinX, MaxX, MinZ and MaxZ. The row bytes are released after the last row is
 * built.
 */
using UnityEngine;

namespace Database
{
	using System.Linq;

	/////////////////////Entity/////////////////////
	public class CfgneedForSpeedScoreLine
	{
		public const string fileName = "needForSpeedScoreLine";
		static CfgneedForSpeedScoreLine[]	arrData;
		static int readedRowCount = 0;

		static int			_rowCount;
		static bool			hasKeyColumn;
		static int[]		arrID;
		static int[]		arrRowDataPosition;
		static ByteArray	baTableData;
		static ByteArray	baStringData;

		private int m_id;
		public int id{ get{ return m_id; } }
		private int[] m_check_area_left_top;
		public int[] check_area_left_top{ get{ return m_check_area_left_top; } }
		private int[] m_check_area_right_top;
		public int[] check_area_right_top{ get{ return m_check_area_right_top; } }
		private int[] m_check_area_right_bottom;
		public int[] check_area_right_bottom{ get{ return m_check_area_right_bottom; } }
		private int[] m_check_area_left_bottom;
		public int[] check_area_left_bottom{ get{ return m_check_area_left_bottom; } }
		private int m_isEndLine;
		public int isEndLine{ get{ return m_isEndLine; } }

		/// <summary>
		/// Linear search by id. It returns null when the id is not in the index.
		/// </summary>
		public static CfgneedForSpeedScoreLine Get( int v )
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

		public static CfgneedForSpeedScoreLine[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount { get { return _rowCount; } }
		public static bool CacheAll()
		{
			// Skips the loop when every row exists or there are no rows.
			if (readedRowCount >= _rowCount) { return true; }
			for (int j = 0; j < _rowCount; j++)
			{
				if (arrData[j] == null)
				{
					ReadRow(arrID[j], j, arrRowDataPosition[j]);
				}
			}
			return true;
		}

		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}

		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			baStringData = ba.ReadByteArray();
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgneedForSpeedScoreLine[_rowCount];
			
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			baTableData = ba.ReadByteArray();
		}

		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (baTableData == null) { return; }
			readedRowCount++;
			baTableData.position = dataPosition;
			CfgneedForSpeedScoreLine data = new CfgneedForSpeedScoreLine();

			arrData[rowIndex] = data;

			data.m_id = id;
			// The four corners are read in the order left top, right top, right bottom, left
			// bottom. Each is an int array.
			data.m_check_area_left_top = baTableData.Read_int_array();
			data.m_check_area_right_top = baTableData.Read_int_array();
			data.m_check_area_right_bottom = baTableData.Read_int_array();
			data.m_check_area_left_bottom = baTableData.Read_int_array();
			data.m_isEndLine = baTableData.Read_int();
			// The corner arrays must be set first, because ParseEx reads them.
			ParseEx (data);

			if(readedRowCount >= _rowCount)
			{
				baTableData = null;
			}
		}

		/// <summary>
		/// Uses element 0 of each corner as x and element 1 as z, so each corner array needs at
		/// least two ints. With corners (0,10), (5,10), (5,0) and (0,0), the box is minX 0, maxX 5,
		/// minZ 0, maxZ 10. Because only min and max are taken, the order of the corners in arrX
		/// and arrZ does not change the result.
		/// </summary>
		private static void ParseEx(CfgneedForSpeedScoreLine data)
		{
			float x_left_top = data.check_area_left_top [0];
			float z_left_top = data.check_area_left_top [1];

			float x_left_bottom = data.check_area_left_bottom [0];
			float z_left_bottom = data.check_area_left_bottom [1];

			float x_right_top = data.check_area_right_top [0];
			float z_right_top = data.check_area_right_top [1];

			float x_right_bottom = data.check_area_right_bottom [0];
			float z_right_bottom = data.check_area_right_bottom [1];

			float[] arrX = new float[4] {x_left_top, x_left_bottom, x_right_top, x_right_bottom};
			float[] arrZ = new float[4] {z_left_top, z_left_bottom, z_right_top, z_right_bottom};

			data.minX = arrX.Min ();
			data.maxX = arrX.Max ();
			data.minZ = arrZ.Min ();
			data.maxZ = arrZ.Max ();
		}






		//	额外增加一个属性
		float minX;
		/// <summary>
		/// The bounding box computed once per row by ParseEx. It stays 0 until that row is built.
		/// </summary>
		float maxX;
		float minZ;
		float maxZ;

		//	额外添加一个属性的get方法
		public float MinX
		{
			get
			{
				return minX;
			}
		}
		public float MaxX
		{
			get
			{
				return maxX;
			}
		}
		public float MinZ
		{
			get
			{
				return minZ;
			}
		}
		public float MaxZ
		{
			get
			{
				return maxZ;
			}
		}
	}
}
