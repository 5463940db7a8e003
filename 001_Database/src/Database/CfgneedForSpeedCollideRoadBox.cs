/*
 * Loads one configuration table. FillBinary copies the string block and the row block into their
 * own ByteArray objects and keeps the id index, and Get, GetAll or CacheAll build rows lazily from
 * the row copy. Each row has three ints, read in column order, plus the id from the index. When
 * the last row has been built, the row copy is released, and later ReadRow calls return without
 * doing anything.
 */
using UnityEngine;

namespace Database
{
	public class CfgneedForSpeedCollideRoadBox
	{
		public const string fileName = "needForSpeedCollideRoadBox";

		static CfgneedForSpeedCollideRoadBox[]	arrData;
		static int readedRowCount = 0;

		static int			_rowCount;
		static bool			hasKeyColumn;
		static int[]		arrID;
		static int[]		arrRowDataPosition;
		/// <summary>
		/// Row offsets from the index are positions inside this copy, not inside the outer buffer.
		/// </summary>
		static ByteArray	baTableData;
		static ByteArray	baStringData;

		private int m_id;
		public int id{ get{ return m_id; } }
		private int m_born_x;
		public int born_x{ get{ return m_born_x; } }
		private int m_born_z;
		public int born_z{ get{ return m_born_z; } }
		private int m_check_area_range;
		public int check_area_range{ get{ return m_check_area_range; } }

		/// <summary>
		/// Linear search by id. It returns null for an unknown id, and the first match when ids
		/// repeat.
		/// </summary>
		public static CfgneedForSpeedCollideRoadBox Get( int v )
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

		public static CfgneedForSpeedCollideRoadBox[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount { get { return _rowCount; } }
		public static bool CacheAll()
		{
			// Returns at once when every row is built or the table is empty.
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
			arrData = new CfgneedForSpeedCollideRoadBox[_rowCount];
			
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
			// Each read starts at the row's own offset, so rows can be built in any order.
			baTableData.position = dataPosition;
			CfgneedForSpeedCollideRoadBox data = new CfgneedForSpeedCollideRoadBox();

			arrData[rowIndex] = data;

			data.m_id = id;
			data.m_born_x = baTableData.Read_int();
			data.m_born_z = baTableData.Read_int();
			data.m_check_area_range = baTableData.Read_int();

			// Once the count reaches the row count, every row is in arrData, so the row bytes can
			// be released.
			if(readedRowCount >= _rowCount)
			{
				baTableData = null;
			}
		}
	}
}
