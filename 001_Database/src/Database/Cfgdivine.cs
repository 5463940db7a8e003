/*
 * Describes entries of weighted item pools: pool ID, entry ID, weights, per-day limits, the item
 * and its count, several integer flags, a jagged array of gold-open values and two count
 * thresholds, all decoded from a packed binary table on demand. FillBinary reads the header and
 * the index of IDs and row offsets and records where row data starts. ReadRow later decodes one
 * row from the shared ConfigManager.baAll buffer into the arrData cache. The index ID is the pool
 * ID, so several rows can share it: Get returns only the first row for an ID, GetById returns all
 * rows of a pool, and GetEx matches pool and entry together.
 */
using System.Collections.Generic;
using Database;

namespace Database
{
	public class Cfgdivine
	{
		public /*constant*/ const string fileName = "divine";
		/*fields*/
		private static Cfgdivine[] arrData; 
		// All Rows
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		/// <summary>
		/// Comes from the index ID; it is the value that Get, GetById and GetEx match on.
		/// </summary>
		private int m_Pool_id;
		/// <summary>
		/// Unlike Pool_id, this is read from the row body; together with Pool_id it identifies one
		/// row in GetEx.
		/// </summary>
		private int m_Id;
		private int m_Pool_weight;
		private int m_Pool_times_perday;
		private int m_Item_id;
		private int m_Item_number;
		private int m_Item_weight;
		private int m_Need_brodcast;
		private int m_Need_onboard;
		private int m_Is_binded;
		private int m_Is_flash;
		private int m_Is_record;
		/// <summary>
		/// Jagged array from Read_int_array_2d; the inner arrays may have different lengths.
		/// </summary>
		private int[][] m_gold_open;
		private int m_own_counts_open;
		private int m_sever_counts_open;
		// Properties
		/// <summary>
		/// 资源池ID
		/// </summary>
		public int Pool_id { get {return m_Pool_id;} }
		/// <summary>
		/// 商品ID
		/// </summary>
		public int Id { get {return m_Id;} }
		/// <summary>
		/// 池子中的权重
		/// </summary>
		public int Pool_weight { get {return m_Pool_weight;} }
		/// <summary>
		/// 每天出现次数
		/// </summary>
		public int Pool_times_perday { get {return m_Pool_times_perday;} }
		/// <summary>
		/// 物品模板ID
		/// </summary>
		public int Item_id { get {return m_Item_id;} }
		/// <summary>
		/// 物品数量
		/// </summary>
		public int Item_number { get {return m_Item_number;} }
		/// <summary>
		/// 物品当前中奖概率
		/// </summary>
		public int Item_weight { get {return m_Item_weight;} }
		/// <summary>
		/// 全服广播
		/// </summary>
		public int Need_brodcast { get {return m_Need_brodcast;} }
		/// <summary>
		/// 是否上墙 (仅对限时系列池子有效，走马灯...)
		/// </summary>
		public int Need_onboard { get {return m_Need_onboard;} }
		/// <summary>
		/// 是否绑定
		/// </summary>
		public int Is_binded { get {return m_Is_binded;} }
		/// <summary>
		/// 是否闪光
		/// </summary>
		public int Is_flash { get {return m_Is_flash;} }
		/// <summary>
		/// 是否记录
		/// </summary>
		public int Is_record { get {return m_Is_record;} }
		/// <summary>
		/// 权重开启的操作
		/// </summary>
		public int[][] gold_open { get {return m_gold_open;} }
		/// <summary>
		/// 含有物品等级开启
		/// </summary>
		public int own_counts_open { get {return m_own_counts_open;} }
		/// <summary>
		/// 含有物品等级开启
		/// </summary>
		public int sever_counts_open { get {return m_sever_counts_open;} }
		/*handwritten*/
		/// <summary>
		/// 根据指定数据ID取行数据内容(Cfgdivine).
		/// </summary>
		/// <param name="v">数据ID值.</param>
		/// <returns>返回的内容, 如果数据没找到将返回null.</returns>
		public static Cfgdivine Get(int v)
		{
			// Stops at the first row whose index ID equals v, so for a pool with several entries
			// only the earliest one is returned; GetById returns all of them.
			for (int i=0; i< _rowCount; i++) {
				if (arrID[i] == v) {
					if (arrData[i] == null)
                        Cfgdivine.ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// 取全部数据.
		/// </summary>
		/// <returns>返回的内容列表.</returns>
		public static Cfgdivine[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		/// <summary>
		/// 行数.
		/// </summary>
		/// <returns>行数.</returns>
		public static int rowCount
		{
			get{
				return _rowCount;
			}
		}
		/// <summary>
		/// 缓存所有行数据.
		/// </summary>
		/// <returns>强制触发数据文件完整性载入检测. 当所有数据已经缓存时,该操作保持原状. 如果返回false, 则数据异常,大概率是因为是数据文件不完整.</returns>
		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;
			for (int i=0; i< _rowCount; i++) {
				if (arrData[i] == null)
					Cfgdivine.ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}


		/// <summary>
		/// 释放内存. 由ConfigManager调用的行.
		/// </summary>
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}

		/// <summary>
		/// 从二进制流中读取索引. 由ConfigManager调用的行.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int strBytes = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += strBytes;
			hasKeyColumn = (ba.Read_int()==1);
			int indexScheme = ba.Read_int();
			
			/// 读取索引
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount]; 
			// Reallocating discards any rows decoded before, since the new array has only null
			// slots.
			arrData = new Cfgdivine[_rowCount];
			for (int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			/// 读表数据
			int tableDataSize = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataSize;
		}

		/// <summary>
		/// 读取指定行.
		/// </summary>
		private static void ReadRow(int rowIndex)
		{
            Cfgdivine.ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
        private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
            readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfgdivine ret = new Cfgdivine();
            arrData[rowIndex] = ret;
            // The pool ID is taken from the index entry, which is why it is not read from the row
            // body like every other field.
            ret.m_Pool_id = id;
			// The remaining fields follow storage order exactly; any reordering shifts every value
			// after it.
			ret.m_Id=ba.Read_int();
			ret.m_Pool_weight=ba.Read_int();
			ret.m_Pool_times_perday=ba.Read_int();
			ret.m_Item_id=ba.Read_int();
			ret.m_Item_number=ba.Read_int();
			ret.m_Item_weight=ba.Read_int();
			ret.m_Need_brodcast=ba.Read_int();
			ret.m_Need_onboard=ba.Read_int();
			ret.m_Is_binded=ba.Read_int();
			ret.m_Is_flash=ba.Read_int();
			ret.m_Is_record=ba.Read_int();
			ret.m_gold_open=ba.Read_int_array_2d();
			ret.m_own_counts_open=ba.Read_int();
			ret.m_sever_counts_open=ba.Read_int();
		}

        public static List<Cfgdivine> GetById(int id) {
            // Decode every row first, because the loop below reads fields from each arrData slot.
            if(!CacheAll()){
                return null;
            }
            // Rows are added in file order. For example, if rows 0, 3 and 5 have Pool_id 7,
            // GetById(7) returns those three in that order; an unknown pool yields an empty list,
            // not null.
            List<Cfgdivine> ls  = new List<Cfgdivine>();
            for (int i = 0; i < _rowCount; i++) {
                if(arrData[i].Pool_id == id){
                    ls.Add(arrData[i]);
                }
            }
            return ls;
        }
        public static Cfgdivine GetEx(int Pool_id,int Id){
            // This also needs all rows decoded, because it inspects both Pool_id and Id of each
            // slot.
            if(!CacheAll()){
                return null;
            }
            for (int i = 0; i < _rowCount; i++) {
                // Both keys must match; if several rows do, the first in file order is returned,
                // and null is returned if none does.
                if(arrData[i].Pool_id == Pool_id && arrData[i].Id == Id){
                    return arrData[i];
                }
            }
            return null;
        }
		/*static*/
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}
}
