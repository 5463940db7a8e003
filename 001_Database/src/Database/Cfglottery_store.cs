/*
 * Holds the rows of a store config table, decoded lazily, plus a query that picks the rows on
 * offer for a set of store ids on the current weekday. FillBinary indexes the table in the buffer,
 * and ReadRow decodes rows from ConfigManager.baAll. GetCfgByStoreId first decodes every row
 * through CacheAll, then filters the rows and removes duplicates by item id.
 */
using System;
using System.Collections.Generic;

namespace Database
{
	public class Cfglottery_store
	{
		public const string fileName = "lottery_store";  //file name
		private static Cfglottery_store[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private int m_id;
		private int m_storeID;
		private int[] m_startTime;
		private int[] m_endTime;
		private int m_week;
		private int m_itemID;
		private int m_itemNumber;
		private int m_isBind;
		private int m_weight;
		private int m_minLevel;
		private int m_maxLevel;
		private int m_specialty;

		public int id {get{return m_id;}}
		public int storeID {get{return m_storeID;}}
		public int[] startTime {get{return m_startTime;}}
		public int[] endTime {get{return m_endTime;}}
		public int week {get{return m_week;}}
		public int itemID {get{return m_itemID;}}
		public int itemNumber {get{return m_itemNumber;}}
		public int isBind {get{return m_isBind;}}
		public int weight {get{return m_weight;}}
		public int minLevel {get{return m_minLevel;}}
		public int maxLevel {get{return m_maxLevel;}}
		public int specialty {get{return m_specialty;}}

		public static Cfglottery_store Get(int v)
		{
			for(int i = 0; i < _rowCount; i++)
			{
				if(arrID[i]==v){

					if(arrData[i]==null){
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null;
		}

		public static Cfglottery_store[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount{get{return _rowCount;}}

		private static int readedRowCount = 0;

		private static int tableDataOffset = -1;

		private static int stringDataOffset = -1;

		public static bool CacheAll()
		{
			if(readedRowCount>=_rowCount){
				return true;
			}
			for(int i = 0; i< _rowCount; i++)
			{
				if(arrData[i]==null){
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
			int stringDataByteCount = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataByteCount;

			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int(); //keyColumnDataType
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfglottery_store[_rowCount];

			for(int i = 0; i < _rowCount; i++){
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataByteCount = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataByteCount;
		}

		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if(tableDataOffset == -1){
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfglottery_store _bean = new Cfglottery_store();
			arrData[rowIndex] = _bean;

			// id comes from the index, and storeID is the first value in the row bytes.
			_bean.m_id = id;
			_bean.m_storeID = ba.Read_int();
			_bean.m_startTime = ba.Read_int_array();
			_bean.m_endTime = ba.Read_int_array();
			_bean.m_week = ba.Read_int();
			_bean.m_itemID = ba.Read_int();
			_bean.m_itemNumber = ba.Read_int();
			_bean.m_isBind = ba.Read_int();
			_bean.m_weight = ba.Read_int();
			_bean.m_minLevel = ba.Read_int();
			_bean.m_maxLevel = ba.Read_int();
			_bean.m_specialty = ba.Read_int();
		}

        /// <summary>
        /// Keeps rows whose storeID is in idlist, whose specialty is 0, whose weight is nonzero and
        /// whose week is 0 or today's day number. Rows are taken in table order, and a row is
        /// skipped when an earlier row with the same itemID was already added. The start and end
        /// time arrays are not checked here.
        /// </summary>
        public static List<Cfglottery_store> GetCfgByStoreId(List<int> idlist)
        {
            // Every slot must be decoded before the loop reads arrData[i] directly.
            CacheAll();
            List<Cfglottery_store> list = new List<Cfglottery_store>();
            // 判断当天是否在 week字段配置的范围内
            var day = DateTime.Now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)DateTime.Now.DayOfWeek;
            // day maps DayOfWeek to 1 for Monday through 7 for Sunday, because the enum gives
            // Sunday 0. On a Sunday, only rows with week 7 or 0 pass.
            for (int i = 0; i < _rowCount; i++)
            {
                // 去重不保存 itemId相同的
                bool isSave = false;
                // Checks only rows already added, so the first qualifying row per itemID wins.
                // Example: rows A and B both have itemID 300; if A passes the filters, B is
                // skipped, but if A fails, B can still be added.
                foreach (var item in list)
                {
                    if (item.itemID == arrData[i].itemID)
                    {
                        isSave = true;
                    }
                }
                if (isSave) continue;
                var itemCfg = arrData[i];
                if (idlist.Contains(itemCfg.storeID) && itemCfg.specialty == 0 && itemCfg.weight != 0)
                {
                    // week 0 matches every day; any other value matches only that day number.
                    if (itemCfg.week == 0 || itemCfg.week == day)
                    {
                        list.Add(itemCfg);
                    }
                }
            }
            // An empty idlist, or no matching rows, returns an empty list, never null.
            return list;
        }
    }
}
