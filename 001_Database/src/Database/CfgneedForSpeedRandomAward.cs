/*
 * Loads one configuration table whose rows hold a two-level int array of reward entries. Rows are
 * built lazily by Get, GetAll or CacheAll from a row block copied in FillBinary. After the raw
 * array is read, ParseEx turns each inner array into a NeedForSpeedRandomAward in the row's
 * AwardList. The row bytes are released once the last row is built.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Database
{
	/////////////////////Entity/////////////////////
	public class CfgneedForSpeedRandomAward
	{
		public const string fileName = "needForSpeedRandomAward";
		static CfgneedForSpeedRandomAward[]	arrData;
		static int readedRowCount = 0;

		static int			_rowCount;
		static bool			hasKeyColumn;
		static int[]		arrID;
		static int[]		arrRowDataPosition;
		static ByteArray	baTableData;
		static ByteArray	baStringData;

		private int m_id;
		public int id{ get{ return m_id; } }
		private int[][] m_reward;
		public int[][] reward{ get{ return m_reward; } }

		/// <summary>
		/// Linear search by id. It returns null when the id is absent.
		/// </summary>
		public static CfgneedForSpeedRandomAward Get( int v )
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

		public static CfgneedForSpeedRandomAward[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount { get { return _rowCount; } }
		public static bool CacheAll()
		{
			// Skips the loop when all rows are built or there are none.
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
			arrData = new CfgneedForSpeedRandomAward[_rowCount];
			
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
			CfgneedForSpeedRandomAward data = new CfgneedForSpeedRandomAward();

			arrData[rowIndex] = data;

			data.m_id = id;
			// The raw array must be set before ParseEx runs, because ParseEx reads it through
			// reward.
			data.m_reward = baTableData.Read_int_array_2d();
			ParseEx (data);

			if(readedRowCount >= _rowCount)
			{
				baTableData = null;
			}
		}

		/// <summary>
		/// Each inner array needs at least five ints. For example, {1, 10, 3, 5001, 0} gives minLV
		/// 1, maxLV 10, count 3, itemID 5001 and isBind true, since the fifth value is 0. Any other
		/// fifth value gives false.
		/// </summary>
		private static void ParseEx(CfgneedForSpeedRandomAward data)
		{
			int[][] intss = data.reward;

			for (int i = 0; i < intss.Length; i++)
			{
				NeedForSpeedRandomAward awardData = new NeedForSpeedRandomAward ();

				awardData.minLV = intss[i][0];
				awardData.maxLV = intss[i][1];
				awardData.count = intss[i][2];
				awardData.itemID = intss[i][3];
				awardData.isBind = intss[i][4] == 0;

				// The list is created with the object, so each row starts with an empty list and
				// gains one entry per inner array.
				data.awardList.Add (awardData);
			}
		}






		//	一个额外添加的属性
		private List<NeedForSpeedRandomAward> awardList = new List<NeedForSpeedRandomAward> ();

		//	获取该属性的方法
		public List<NeedForSpeedRandomAward> AwardList
		{
			get
			{
				return awardList;
			}
		}
	}

	/////////////////////EntityProperty/////////////////////
	public class NeedForSpeedRandomAward
	{
		/// <summary>
		/// One parsed reward entry. Its fields are filled by ParseEx from one inner array, in the
		/// order minLV, maxLV, count, itemID, isBind.
		/// </summary>
		public int minLV;
		public int maxLV;
		public int count;
		public int itemID;
		public bool isBind;
	}
}
