/*
 * Holds the equipment crafting table and parses its rows lazily from a shared binary buffer.
 * FillBinary runs first: it records the row count, each row's id and offset, and where the string
 * and table areas begin, but parses no row. Get, CacheAll and the grouping queries then call
 * ReadRow. ReadRow seeks ConfigManager.baAll to a row's offset, reads its columns in a fixed order
 * and builds NeedItem from the payItem pairs. All state is static and shared, and Clear drops the
 * parsed rows, so the table must be filled again before use.
 */
using System.Collections.Generic;

namespace Database
{
    /// <summary>
    /// 装备打造
    /// </summary>
    public class CfgItemTinker
    {
        //文件名
        public const string fileName = "ItemTinker";

        public class MaterialUIJumpInfo
        {
            /// <summary>
            /// itemId
            /// </summary>
            public int itemId;
            /// <summary>
            /// relation_UI
            /// </summary>
            public int relation_UI;
            /// <summary>
            /// relation_UI_Son
            /// </summary>
            public int relation_UI_Son;
        }

        //所有数据数组
        static CfgItemTinker[] arrData;

        //数据项数
        static int _rowCount = 0;

        //是否有主键
        static bool hasKeyColumn = false;

        //读取的数据项计数
        static int readedRowCount = 0;

        //所有原始ID数组
        static int[] arrID;

        //所有数据在表格数据区中的偏移量
        static int[] arrRowDataPosition;

        //表数据区初始位置
        static int tableDataOffset = -1;

        //字符串数据区初始位置
        static int stringDataOffset = -1;

    #region 数据成员

		/// <summary>
		///唯一ID
		/// </summary>
		private int m_id;

		/// <summary>
		///装备组ID（关联同种物品 为了获取物品路径）
		/// </summary>
		private int m_groupid;

		/// <summary>
		///装备来源类型
		/// </summary>
		private int m_sourceType;

		/// <summary>
		///物品名字
		/// </summary>
		private string m_name;

		/// <summary>
		///物品组名字
		/// </summary>
		private string m_groupname;

		/// <summary>
		///物品ID
		/// </summary>
		private int m_itemid;

		/// <summary>
		///显示顺序
		/// </summary>
		private int m_ordernum;

		/// <summary>
		///等级要求
		/// </summary>
		private int m_openlv;

		/// <summary>
		///转换等级
		/// </summary>
		private int m_level;

		/// <summary>
		///每日最大转化数量
		/// </summary>
		private int m_maxchange_day;

		/// <summary>
		///消耗物品
		/// </summary>
		private int[][] m_payItem;

		/// <summary>
		///总最大转化量
		/// </summary>
		private int m_maxchange;

		/// <summary>
		///物品品质
		/// </summary>
		private int m_Quality;

		/// <summary>
		/// Read as an int array right after Quality; its length comes from the binary row.
		/// </summary>
		private int[] m_Occupation;

		/// <summary>
		///分组ID
		/// </summary>
		private int m_subgroup;

		/// <summary>
		///分组名字
		/// </summary>
		private string m_subgroupname;

		/// <summary>
		///小组名字
		/// </summary>
		private string m_Sub_Groupname;

		/// <summary>
		///小组ID
		/// </summary>
		private int m_Sub_Groupid;

		/// <summary>
		///lJumpUI
		/// </summary>
		private int m_material_ui;

		/// <summary>
		/// Last column read for each row, right after material_ui.
		/// </summary>
		private int m_type;


    public int id {
			get { return m_id; }
		}

    public int groupid {
			get { return m_groupid; }
		}

    public int sourceType {
			get { return m_sourceType; }
		}

    public string name {
			get { return m_name; }
		}

    public string groupname {
			get { return m_groupname; }
		}

    public int itemid {
			get { return m_itemid; }
		}

    public int ordernum {
			get { return m_ordernum; }
		}

    public int openlv {
			get { return m_openlv; }
		}

    public int level {
			get { return m_level; }
		}

    public int maxchange_day {
			get { return m_maxchange_day; }
		}

    public int[][] payItem {
			get { return m_payItem; }
		}

    public int maxchange {
			get { return m_maxchange; }
		}

    public int Quality {
			get { return m_Quality; }
		}

    public int[] Occupation {
			get { return m_Occupation; }
		}

    public int subgroup {
			get { return m_subgroup; }
		}

    public string subgroupname {
			get { return m_subgroupname; }
		}

    public string Sub_Groupname {
			get { return m_Sub_Groupname; }
		}

    public int Sub_Groupid {
			get { return m_Sub_Groupid; }
		}

    public int material_ui {
			get { return m_material_ui; }
		}

    public int type {
			get { return m_type; }
		}

	#endregion
    /// <summary>
    /// Built by _PayItem from payItem: slot i holds the id and needNum from payItem[i], or stays
    /// null when that inner array has fewer than two values.
    /// </summary>
    public Materialcost[] NeedItem {
			get { return m_needMaterial; }
		}


		/// <summary>
		/// 通过唯一id查找数据
		/// </summary>
		public static CfgItemTinker Get(int v)
		{
			// Linear scan over the ids recorded by FillBinary, so lookup cost grows with the row
			// count; if ids repeat, the first row wins.
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrID[i] == v)
				{
					//该项数据还未读取时，读取数据
					if (arrData[i] == null)
					{
						// Parses the row on first access only; later calls return the same cached
						// instance.
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			// An id that is not in the table yields null rather than an exception.
			return null;
		}

        public static CfgItemTinker[] GetAll()
        {
            // Forces every row to be parsed so the returned array has no unread null slots.
            CacheAll();
            return arrData;
        }

		/// <summary>
		/// 获取数据项数目
		/// </summary>
		public static int rowCount
		{
			get {
				return _rowCount;
			}
		}

		/// <summary>
		/// 关联有本类的其他已加载类调用
		/// </summary>
		public static bool CacheAll()
		{
			// readedRowCount grows by one for each ReadRow call, so once it reaches the row count
			// every slot has been parsed. Example: 12 rows and 12 reads means the loop is skipped.
			if(readedRowCount >= _rowCount)
				return true;
			for(int i = 0; i < _rowCount; i++)
			{
				if (arrData[i] == null)
				{
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
			}
			return true;
		}

		///以下函数勿动
		
		/// <summary>
		/// 当退回主界面（配置第二次加载时）进行配置类初始化
		/// </summary>
        internal static void Clear()
        {
            // Only the parsed rows and the read counter are reset; ids, offsets and area starts
            // stay. arrData is null afterwards, so FillBinary must run again before any lookup.
            arrData = null;
            readedRowCount = 0;
        }

		/// <summary>
		/// 通过解析二进制数据把数据填充到内存结构中
		/// </summary>
		/// <param name="ba">二进制数据对象</param>
		internal static void FillBinary(ByteArray ba)
		{
			// Header layout, read in this order: row count, string area length and bytes, key
			// flag, one skipped int, an id and row offset per row, then the table length and
			// bytes.
			_rowCount = ba.Read_int();
			int length = ba.Read_int();
			stringDataOffset = ba.position;
			// The string area is skipped here; only its start position is kept.
			ba.position += length;
			hasKeyColumn = ba.Read_int() == 1;
			// Read only to advance the position; the value is discarded.
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgItemTinker[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableTotalLength = ba.Read_int();
			tableDataOffset = ba.position;
			// Skips the row data so ba ends just past this table; rows are parsed later from their
			// recorded offsets.
			ba.position += tableTotalLength;
		}

		/// <summary>
		/// 根据数据项序号读取数据项
		/// </summary>
		/// <param name="rowIndex">数据项序号</param>
		private static void ReadRow(int rowIndex)
		{
			// Overload that looks up the id and offset for a row index and forwards them.
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		/// <summary>
		/// 解析二进制数据并赋值属性
		/// </summary>
		/// <param name="id">主键</param>
		/// <param name="rowIndex">数据项序号</param>
		/// <param name="dataPosition">数据位置</param>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// Before FillBinary has run there is no table area, so nothing is read and the slot
			// stays null.
			if(tableDataOffset == -1)
				return;
            // Counted before parsing; CacheAll's early return relies on this count.
            readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// Row offsets are relative to the table area, so the absolute position is
			// tableDataOffset plus the stored offset.
			ba.position = tableDataOffset + dataPosition;
			CfgItemTinker data = new CfgItemTinker();
			arrData[rowIndex] = data;

			// The key comes from the id table, not from the row bytes. Each read below advances
			// the shared position, so the reads must follow the column order of the binary row
			// exactly.
			data.m_id = id;
			data.m_groupid = ba.Read_int();
			data.m_sourceType = ba.Read_int();
			data.m_name = ba.Read_localize();
			data.m_groupname = ba.Read_localize();
			data.m_itemid = ba.Read_int();
			data.m_ordernum = ba.Read_int();
			data.m_openlv = ba.Read_int();
			data.m_level = ba.Read_int();
			data.m_maxchange_day = ba.Read_int();
			data.m_payItem = ba.Read_int_array_2d();
			data.m_maxchange = ba.Read_int();
			data.m_Quality = ba.Read_int();
			data.m_Occupation = ba.Read_int_array();
			data.m_subgroup = ba.Read_int();
			data.m_subgroupname = ba.Read_localize();
			data.m_Sub_Groupname = ba.Read_localize();
			data.m_Sub_Groupid = ba.Read_int();
			data.m_material_ui = ba.Read_int();
			data.m_type = ba.Read_int();
			// Derived fields are built only after all columns have been read.
			ParseEx(data);
		}

		private static void ParseEx(CfgItemTinker data)
		{
			//添加自定义解析属性方法调用示例： _propertyName(data);
			_PayItem(data);
		}

		#region property function example

			
		//添加自定义解析属性方法：规则 function _属性原名称(data);
		
		#endregion property function example
		private Materialcost[] m_needMaterial;
        internal static void _PayItem(CfgItemTinker data)
	    {
		    if ( data != null)
		    {

                // Each inner array is taken as [itemId, count], and values past the second are
                // ignored. Example: payItem [[2001,3],[2002,1]] gives two entries, id 2001 with
                // needNum 3 and id 2002 with needNum 1.
                int length = data.m_payItem.Length;
                data.m_needMaterial = new Materialcost[length];
                for (int i = 0; i < length; i++)
                {
                    if (data.m_payItem[i].Length >= 2)
                    {
                        data.m_needMaterial[i] = new Materialcost();
                        data.m_needMaterial[i].id = data.m_payItem[i][0];
                        data.m_needMaterial[i].needNum = data.m_payItem[i][1];
                    }
                }
		    }
   		}

        /// <summary>
        /// Collects the ids of rows with the given sourceType, keyed by subgroup, in table order.
        /// Example: rows (id 1, subgroup 5), (id 2, subgroup 5) and (id 3, subgroup 7) give {5: [1,
        /// 2], 7: [3]}. The out dictionary is always new and is empty when no row matches.
        /// </summary>
        public static void GetDataIndexByType(int sourceType, out Dictionary<int, List<int>> outData)
        {
            CacheAll();
            outData = new Dictionary<int, List<int>>();
            CfgItemTinker temp = null;
            for (int i = 0; i < _rowCount; i++)
            {
                temp = arrData[i];
                if (temp.m_sourceType == sourceType)
                {
                    if (outData.ContainsKey(temp.m_subgroup))
                    {
                        outData[temp.m_subgroup].Add(temp.m_id);
                    }
                    else
                    {
                        List<int> list = new List<int>();
                        list.Add(temp.m_id);
                        outData.Add(temp.m_subgroup, list);
                    }
                }
            }
        }

        /// <summary>
        /// Group of rows sharing one Sub_Groupid. m_index holds that id, and m_soureName holds the
        /// Sub_Groupname of the first row that created the group.
        /// </summary>
        public class MakeEquimentInfo
        {
            public int m_index;
            public string m_soureName;
            public List<CfgItemTinker> m_equimentList = new List<CfgItemTinker> ();
        }
        /// <summary>
        /// Groups rows with the given sourceType in two levels: first by subgroup, then within each
        /// subgroup by Sub_Groupid. Groups keep the order in which they first appear. Example: rows
        /// (subgroup 1, Sub_Groupid 10), (1, 10) and (1, 20) give {1: [group 10 with two rows,
        /// group 20 with one row]}.
        /// </summary>
        public static void GetMakeEquimentList(int sourceType, out Dictionary<int, List<MakeEquimentInfo>> outData)
        {
            CacheAll();
            outData = new Dictionary<int, List<MakeEquimentInfo>>();
            List<MakeEquimentInfo> tempList = new List<MakeEquimentInfo>();
            CfgItemTinker temp = null;
            for (int i = 0; i < _rowCount; i++)
            {
                temp = arrData[i];
                if (temp.m_sourceType == sourceType)
                {
                    if (outData.ContainsKey(temp.m_subgroup))
                    {
                        tempList = outData[temp.m_subgroup];

                        bool isHasSameSubID = false;
                        // Looks for an existing group with the same Sub_Groupid in this subgroup;
                        // when one is found, the row joins it instead of starting a new group.
                        for (int j = 0; j < tempList.Count; j++)
                        {
                            if (temp.Sub_Groupid == tempList[j].m_index)
                            {
                                tempList[j].m_equimentList.Add(temp);
                                isHasSameSubID = true;
                            }
                        }

                        if (!isHasSameSubID)
                        {
                            MakeEquimentInfo info = new MakeEquimentInfo();
                            info.m_index = temp.Sub_Groupid;
                            info.m_soureName = temp.Sub_Groupname;
                            info.m_equimentList.Add(temp);
                            outData[temp.m_subgroup].Add(info);
                        }
                    }
                    else
                    {
                        MakeEquimentInfo info = new MakeEquimentInfo();
                        info.m_index = temp.Sub_Groupid;
                        info.m_soureName = temp.Sub_Groupname;
                        info.m_equimentList.Add(temp);
                        List<MakeEquimentInfo> list = new List<MakeEquimentInfo>();
                        list.Add(info);
                        outData.Add(temp.m_subgroup, list);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first row, in table order, whose Sub_Groupid equals Index and whose
        /// sourceType is 1, or null if none matches.
        /// </summary>
        public static CfgItemTinker GetForIndex(int Index)
        {
            CacheAll();
            CfgItemTinker temp = null;
            for (int i = 0; i < _rowCount; i++)
            {
                temp = arrData[i];
                if (temp.Sub_Groupid == Index && temp.m_sourceType == 1)
                    return temp;
            }
            return null;
        }

        /// <summary>
        /// Same filter as GetForIndex, but gathers every matching row into a new list, which is
        /// empty when none match.
        /// </summary>
        public static List<CfgItemTinker> GetSuitList(int Index)
        {
            CacheAll();
            List<CfgItemTinker> list = new List<CfgItemTinker>();
            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i].Sub_Groupid == Index && arrData[i].m_sourceType == 1)
                {
                    list.Add(arrData[i]);
                }
            }
            return list;
        }
    }
}
