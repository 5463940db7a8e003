/*
 * Loads a table of equipment enhancement bonuses, one row per ID, from the shared config buffer.
 * FillBinary indexes the rows, and ReadRow decodes one row into eight two-dimensional float
 * arrays, one per equipment slot. ParseEx then turns each slot's arrays into ImproInfo entries,
 * keyed by slot numbers 0 to 7. GetEquipImproInfoByCareerType looks up a row by ID and returns the
 * entries for one slot.
 */
using System;
using System.Collections.Generic;
namespace Database
{
	public class CfgequipNewInten
	{
		public const string fileName = "equipNewInten";
		public int ID{get{ return m_ID;}}
		public float[][] MainHandBonus{get{ return m_MainHandBonus;}}
		public float[][] HelmBonus{get{ return m_HelmBonus;}}
		public float[][] OffHandBonus{get{ return m_OffHandBonus;}}
		public float[][] ChestBonus{get{ return m_ChestBonus;}}
		public float[][] AmuletBonus{get{ return m_AmuletBonus;}}
		public float[][] PantBonus{get{ return m_PantBonus;}}
		public float[][] RingBonus{get{ return m_RingBonus;}}
		public float[][] BootBonus{get{ return m_BootBonus;}}
		
		int m_ID;
		float[][] m_MainHandBonus;
		float[][] m_HelmBonus;
		float[][] m_OffHandBonus;
		float[][] m_ChestBonus;
		float[][] m_AmuletBonus;
		float[][] m_PantBonus;
		float[][] m_RingBonus;
		float[][] m_BootBonus;
		static int readedRowCount = 0;
		static int tableDataOffset = -1;
		static int stringDataOffset = -1;
		/// <summary>
		/// One bonus entry, built from a float triple: key is the first value cast to int, and the
		/// other two values are copied as they are.
		/// </summary>
		public class ImproInfo
		{
			public int key;
			public float valueOne;
			public float valueTwo;
		} 
		/// <summary>
		/// Maps slot numbers to entries: 0 main hand, 1 helm, 2 off hand, 3 chest, 4 amulet, 5
		/// pants, 6 ring and 7 boots. ParseEx fills it once for each row that is decoded.
		/// </summary>
		Dictionary<int, ImproInfo[]> m_improInfo;
		
		static void ParseEx(CfgequipNewInten data)
		{
			data.m_improInfo = new Dictionary<int, ImproInfo[]>();
			data.m_improInfo.Add(0, GetArrImproInfo(data.MainHandBonus));
			data.m_improInfo.Add(1, GetArrImproInfo(data.HelmBonus));
			data.m_improInfo.Add(2, GetArrImproInfo(data.OffHandBonus));
			data.m_improInfo.Add(3, GetArrImproInfo(data.ChestBonus));
			data.m_improInfo.Add(4, GetArrImproInfo(data.AmuletBonus));
			data.m_improInfo.Add(5, GetArrImproInfo(data.PantBonus));
			data.m_improInfo.Add(6, GetArrImproInfo(data.RingBonus));
			data.m_improInfo.Add(7, GetArrImproInfo(data.BootBonus));
		}

		static CfgequipNewInten[] arrData;
		static int _rowCount;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		/// <summary>
		/// A linear search by ID that decodes the row on first access, which also builds its
		/// improInfo. An unknown ID returns null.
		/// </summary>
		public static CfgequipNewInten Get(int v)
		{
			for(int i =0; i < _rowCount; ++i)
			{
				if(arrID[i] == v)
				{
					if(arrData[i]== null)
					{
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null;
		}
		public static CfgequipNewInten[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		public static int rowCount
		{
			get{return _rowCount;}
		}
		public static bool CacheAll()
		{
			if(readedRowCount >= _rowCount)
			{
				return true;
			}
			for(int i =0; i < _rowCount; ++i)
			{
				if(arrData[i]== null)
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
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int stringDataLength = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLength;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgequipNewInten[_rowCount];
			for(int i=0; i<_rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataLength = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataLength;
		}
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if(tableDataOffset == -1)
			{
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			CfgequipNewInten data = new CfgequipNewInten();
			arrData[rowIndex] = data;
			data.m_ID = id;
			data.m_MainHandBonus = ba.Read_float_array_2d();
			data.m_HelmBonus = ba.Read_float_array_2d();
			data.m_OffHandBonus = ba.Read_float_array_2d();
			data.m_ChestBonus = ba.Read_float_array_2d();
			data.m_AmuletBonus = ba.Read_float_array_2d();
			data.m_PantBonus = ba.Read_float_array_2d();
			data.m_RingBonus = ba.Read_float_array_2d();
			data.m_BootBonus = ba.Read_float_array_2d();
			// This must follow the eight reads above, because ParseEx works on the arrays they
			// produce.
			ParseEx(data);
		}

		public Dictionary<int, ImproInfo[]> improInfo
		{
			get { return m_improInfo; }
		}

		/// <summary>
		/// 根据职业类型，装备类型获取对应的强化属性详情
		/// </summary>
		/// <param name="career">Career.</param>
		/// <param name="type">Type.</param>
		public static ImproInfo[] GetEquipImproInfoByCareerType(int career, int type)
		{
			// The row is found by using career as the row ID. The result is null if no such row
			// exists or if type is not one of the slot numbers 0 to 7.
			ImproInfo[] infos = null;
			CfgequipNewInten equipNewInfo = Get(career);
			if(equipNewInfo != null && equipNewInfo.improInfo != null)
			{
				equipNewInfo.improInfo.TryGetValue(type, out infos);
			}

			return infos;
		}

		/// <summary>
		/// The output array has one slot for each input row. A row with fewer than three values
		/// leaves its slot null, so callers must skip null entries. For example, the input {2.9,
		/// 0.5, 1.2} gives key 2, valueOne 0.5 and valueTwo 1.2, because the cast to int truncates.
		/// </summary>
		static ImproInfo[] GetArrImproInfo(float[][] arr)
		{
			ImproInfo[] infos = new ImproInfo[arr.Length];
			for (int i = 0; i < arr.Length;i++ )
			{
				if(arr[i].Length >= 3)
				{
					infos[i] = new ImproInfo();
					infos[i].key = (int)arr[i][0];
					infos[i].valueOne = arr[i][1];
					infos[i].valueTwo = arr[i][2];
				}
			}
			return infos;
		}
	}
}
