/*
 * Loads a config table of rows that pair id1 with id2 and carry two localized text fields, decoded
 * lazily like the other tables. The ID column holds id1, which may repeat across rows. Besides the
 * per-key Get, GetById returns every row sharing an id1, GetKeys returns the distinct id1 values,
 * and GetByProvinceAndCityID finds an exact id1 and id2 pair. Those three call CacheAll first
 * because they read fields from every arrData slot.
 */
using System;
using System.Collections.Generic;

namespace Database
{
    public class Cfgidentity_area
    {
        public const string fileName = "identity_area"; 

        static Cfgidentity_area[] arrData = null;
        static int _rowCount;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;
        int m_id1;
        public int id1
        {
            get { return m_id1; }
        }

        int m_id2;
        public int id2
        {
            get { return m_id2; }
        }

        string m_area1;
        public string area1
        {
            get { return m_area1; }
        }

        string m_area2;
        public string area2
        {
            get { return m_area2; }
        }

        /// <summary>
        /// Matches on id1, so when several rows share it this returns the first one. Use
        /// GetByProvinceAndCityID to pick a specific id2.
        /// </summary>
        public static Cfgidentity_area Get(int v)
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

        public static Cfgidentity_area[] GetAll()
        { 
            CacheAll();
            return arrData;
        }

		#region binary

		public static int rowCount
		{
			get { return _rowCount; }
		}
		static int readedRowCount = 0;

		static int tableDataOffset = -1;
		
		static int stringDataOffset = -1;
		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}

		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
			ids.Clear();
		}
		
		internal static void FillBinary(ByteArray ba)
		{
			// 自动创建的代码，禁止修改
			_rowCount = ba.Read_int();
			int stringDataByteLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataByteLen;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgidentity_area[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataByteLen = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataByteLen;
		}

        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
			// 自动创建的代码，禁止修改
			// 自动创建的代码，禁止修改
			if (tableDataOffset == -1)
				return;
			++readedRowCount;
			ByteArray baData = ConfigManager.baAll;
			baData.position = tableDataOffset + dataPosition;
			Cfgidentity_area rowData = new Cfgidentity_area();
			arrData[rowIndex] = rowData;
			// id1 comes from the ID table, and id2 is the first stored column.
			rowData.m_id1 = id;
			rowData.m_id2 = baData.Read_int();
            rowData.m_area1 = baData.Read_localize();
            rowData.m_area2 = baData.Read_localize();
        }

        /// <summary>
        /// Returns null for id 0, an empty array when nothing matches, and otherwise the matching
        /// rows in table order. Example: for rows (1,1), (1,2), (2,1), id 1 gives the first two.
        /// </summary>
        public static Cfgidentity_area[] GetById(int id)
        {
            if (id == 0)
                return null;
            CacheAll();
            List<Cfgidentity_area> res = new List<Cfgidentity_area>();
            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i].id1 == id)
                    res.Add(arrData[i]);
            }
            return res.ToArray();
        }

        /// <summary>
        /// Filled once, on the first call that finds it empty. Later calls return the same list
        /// instance, so changes made by callers persist. Clear empties it, so it is rebuilt after a
        /// reload.
        /// </summary>
        private static List<int> ids = new List<int>();
        /// <summary>
        /// Collects distinct id1 values in row order. Contains is a linear scan, so building the
        /// list grows quadratically with row count. An empty table leaves the list empty, so every
        /// call rescans.
        /// </summary>
        public static List<int> GetKeys()
        {
            if (ids.Count == 0)
            {
                CacheAll();
                for (int i = 0; i < _rowCount; i++)
                {
                    if (!ids.Contains(arrData[i].id1))
                    {
                        ids.Add(arrData[i].id1);
                    }
                }
            }
            return ids;
        }

        /// <summary>
        /// Returns the first row that matches both values, or null when none does.
        /// </summary>
        public static Cfgidentity_area GetByProvinceAndCityID(int provinceID, int cityID)
        {
            CacheAll();
            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i].id1 == provinceID && arrData[i].id2 == cityID)
                {
                    return arrData[i];
                }
            }
            return null;
        }
		#endregion binary
	}
}
