/*
 * Loads one configuration table whose rows hold only an id and a two-level int array. FillBinary
 * keeps the id index and copies the row block. Get, GetAll or CacheAll then build each row on
 * first need, and the row block is released after the last row is built.
 */
using UnityEngine;

namespace Database
{
	public class CfgneedForSpeedRandomItem
	{
		public const string fileName = "needForSpeedRandomItem";

		static CfgneedForSpeedRandomItem[]	arrData;
		static int readedRowCount = 0;

		static int			_rowCount;
		static bool			hasKeyColumn;
		static int[]		arrID;
		static int[]		arrRowDataPosition;
		/// <summary>
		/// Row offsets in arrRowDataPosition are positions in this copy. It is null after every row
		/// is built.
		/// </summary>
		static ByteArray	baTableData;
		static ByteArray	baStringData;

		private int m_id;
		public int id{ get{ return m_id; } }
		private int[][] m_item_weight_list;
		public int[][] item_weight_list{ get{ return m_item_weight_list; } }

		/// <summary>
		/// Linear search by id. It returns null if no index entry matches, and the first match if
		/// ids repeat.
		/// </summary>
		public static CfgneedForSpeedRandomItem Get( int v )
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

		public static CfgneedForSpeedRandomItem[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount { get { return _rowCount; } }
		public static bool CacheAll()
		{
			// Returns true without work when the built count has reached the row count.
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
			arrData = new CfgneedForSpeedRandomItem[_rowCount];
			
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
			CfgneedForSpeedRandomItem data = new CfgneedForSpeedRandomItem();

			arrData[rowIndex] = data;

			data.m_id = id;
			// The array is returned as stored, with no check on inner lengths.
			data.m_item_weight_list = baTableData.Read_int_array_2d();

			// Releasing the row bytes here is why ReadRow guards against a null buffer.
			if(readedRowCount >= _rowCount)
			{
				baTableData = null;
			}
		}
	}
}
