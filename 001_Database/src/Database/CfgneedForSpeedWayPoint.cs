/*
 * Loads one configuration table whose rows hold an id and one int array. FillBinary keeps the id
 * index and copies the row block, and Get, GetAll or CacheAll build each row the first time it is
 * needed. The row block is released once every row has been built.
 */
using UnityEngine;

namespace Database
{
	public class CfgneedForSpeedWayPoint
	{
		public const string fileName = "needForSpeedWayPoint";

		static CfgneedForSpeedWayPoint[]	arrData;
		static int readedRowCount = 0;

		static int			_rowCount;
		static bool			hasKeyColumn;
		static int[]		arrID;
		static int[]		arrRowDataPosition;
		/// <summary>
		/// Null after the last row is built, which makes later ReadRow calls return early.
		/// </summary>
		static ByteArray	baTableData;
		static ByteArray	baStringData;

		private int m_id;
		public int id{ get{ return m_id; } }
		private int[] m_waypoint;
		public int[] waypoint{ get{ return m_waypoint; } }

		/// <summary>
		/// Linear search by id. It returns null for an unknown id, and the first match when ids
		/// repeat.
		/// </summary>
		public static CfgneedForSpeedWayPoint Get( int v )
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

		public static CfgneedForSpeedWayPoint[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount { get { return _rowCount; } }
		public static bool CacheAll()
		{
			// Returns at once when all rows are built, or when the table has zero rows.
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
			arrData = new CfgneedForSpeedWayPoint[_rowCount];
			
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
			// Positions the copy at this row's offset, so rows can be built in any order.
			baTableData.position = dataPosition;
			CfgneedForSpeedWayPoint data = new CfgneedForSpeedWayPoint();

			arrData[rowIndex] = data;

			data.m_id = id;
			// The array is returned as stored, with no length check.
			data.m_waypoint = baTableData.Read_int_array();

			if(readedRowCount >= _rowCount)
			{
				baTableData = null;
			}
		}
	}
}
