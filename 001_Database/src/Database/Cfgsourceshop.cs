/*
 * Serves the item source and shop table from a shared binary buffer. FillBinary records keys and
 * row offsets, and ReadRow parses rows from ConfigManager.baAll on first need. Query helpers call
 * CacheAll and then filter the whole row set. They search by sub-group, by item id, by
 * pet-exchange pay item, or by career and level for equipment groups. GetCareerEquip uses
 * CheckCareer and IsExsitGroup to build one entry per sub-group and to pick the sub-group closest
 * to the player's level.
 */
using System.Collections.Generic;

namespace Database
{
	///<summary>
	/// [sourceshop] 获取道具地点表
	///</summary>
	public class Cfgsourceshop
	{
		public const string fileName = @"sourceshop";

		/// <summary> 动作id </summary>
		public int id
		{
			get
			{
				return m_id;
			}
		}
		private int m_id;
		
		/// <summary> 在商店中的大组 </summary>
		public int groupid
		{
			get
			{
				return m_groupid;
			}
		}
		private int m_groupid;
		
		/// <summary> 类型 </summary>
		public int type
		{
			get
			{
				return m_type;
			}
		}
		private int m_type;
		
		/// <summary> 子分组 </summary>
		public int Sub_Groupid
		{
			get
			{
				return m_Sub_Groupid;
			}
		}
		private int m_Sub_Groupid;
		
		/// <summary> 商品名称 </summary>
		public string name
		{
			get
			{
				return m_name;
			}
		}
		private string m_name;
		
		/// <summary> 子分组中文本名字 </summary>
		public string groupname
		{
			get
			{
				return m_groupname;
			}
		}
		private string m_groupname;
		
		/// <summary> 物品id </summary>
		public int itemid
		{
			get
			{
				return m_itemid;
			}
		}
		private int m_itemid;
		
		/// <summary> 物品数量 </summary>
		public int itemNumber
		{
			get
			{
				return m_itemNumber;
			}
		}
		private int m_itemNumber;
		
		/// <summary> 商品排序 </summary>
		public int ordernum
		{
			get
			{
				return m_ordernum;
			}
		}
		private int m_ordernum;
		
		/// <summary> 开放等级 </summary>
		public int openlv
		{
			get
			{
				return m_openlv;
			}
		}
		private int m_openlv;
		
		/// <summary> 需要等级 </summary>
		public int level
		{
			get
			{
				return m_level;
			}
		}
		private int m_level;
		
		/// <summary> 每日兑换上限 </summary>
		public int maxchange_day
		{
			get
			{
				return m_maxchange_day;
			}
		}
		private int m_maxchange_day;
		
		/// <summary> 需要道具 </summary>
		public int[][] payItem
		{
			get
			{
				return m_payItem;
			}
		}
		private int[][] m_payItem;
		
		/// <summary> 兑换上限 </summary>
		public int maxchange
		{
			get
			{
				return m_maxchange;
			}
		}
		private int m_maxchange;
		
		/// <summary> 品质 </summary>
		public int Quality
		{
			get
			{
				return m_Quality;
			}
		}
		private int m_Quality;
		
		/// <summary> 职业 </summary>
		public int[] Occupation
		{
			get
			{
				return m_Occupation;
			}
		}
		private int[] m_Occupation;
		
		public int[][] material_ui
		{
			get
			{
				return m_material_ui;
			}
		}
		private int[][] m_material_ui;

		/// <summary>
		/// Linear key search that parses the matching row on first use; a miss returns null.
		/// </summary>
		public static Cfgsourceshop Get( int v )
		{
			for(int i=0;i<_rowCount;i++)
			{
				if( arrID[i]==v )
				{
					if( arrData[i]==null )
					{
						ReadRow( arrID[i], i, arrRowDataPosition[i] );
					}
					return arrData[i];
				}
			}
			return null;
		}

		public static Cfgsourceshop[] GetAll()
		{
			// Parses everything, then returns the internal array, shared with all callers.
			CacheAll();
			return arrData;
		}
		
		public static int rowCount
		{
			get
			{
				return _rowCount;
			}
		}
		
		/// <summary>
		/// 联络表格数据，将所有行信息缓存起来。如果不这么做的话，当一项功能要读表中绝大部分的行时，
		/// 会进行N次的查找。这个方法要使用的话，请在所有ConfigManager.InitModule()调用之后，避免读取到未初始化模块中表格的数据
		/// </summary>
		public static bool CacheAll()
		{
			// Once every row is parsed, further calls do nothing.
			if( readedRowCount>=_rowCount )
			{
				return true;
			}

			for(int i=0;i<_rowCount;i++)
			{
				if( arrData[i]==null )
				{
					ReadRow( arrID[i], i, arrRowDataPosition[i] );
				}
			}
			return true;
		}


		internal static void Clear()
		{
			arrData = null;

			readedRowCount = 0;
		}

		internal static void FillBinary( ByteArray ba )
		{
			// Header order: row count, string block, key flag, key size, (id, offset) pairs, row
			// block length.
			_rowCount = ba.Read_int();

			int strLength = ba.Read_int();
			// 跳过字符串数据
			stringDataOffset = ba.position;
			ba.position += strLength;

			hasKeyColumn = (ba.Read_int()==1);

			int rowIDSize = ba.Read_int();

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgsourceshop[_rowCount];
	
			// id的每个int后面紧挨着在数据体中的位置
			for(int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
	
			
			int tableDataLength = ba.Read_int();
			tableDataOffset = ba.position;
			// Leaves ba after this table's rows without parsing any of them.
			ba.position += tableDataLength;
		}
		
		private static void ReadRow( int rowIndex )
		{
			ReadRow( arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex] );
		}
		
		private static void ReadRow( int id, int rowIndex, int dataPosition )
		{
			// Rows cannot be located before FillBinary, so the slot is left null.
			if( tableDataOffset == -1 )
			{
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			Cfgsourceshop data = new Cfgsourceshop();
			arrData[rowIndex] = data;
			data.m_id = id;
			data.m_groupid = ba.Read_int();
			data.m_type = ba.Read_int();
			data.m_Sub_Groupid = ba.Read_int();
			// The two text columns use Read_localize, unlike the numeric columns around them.
			data.m_name = ba.Read_localize();	// i18n %
			data.m_groupname = ba.Read_localize();	// i18n %
			data.m_itemid = ba.Read_int();
			data.m_itemNumber = ba.Read_int();
			data.m_ordernum = ba.Read_int();
			data.m_openlv = ba.Read_int();
			data.m_level = ba.Read_int();
			data.m_maxchange_day = ba.Read_int();
			// Each entry of payItem, Occupation and material_ui is a variable-length int array,
			// and they are read in column order.
			data.m_payItem = ba.Read_int_array_2d();
			data.m_maxchange = ba.Read_int();
			data.m_Quality = ba.Read_int();
			data.m_Occupation = ba.Read_int_array();
			data.m_material_ui = ba.Read_int_array_2d();
		}

		private static Cfgsourceshop[] arrData;
		private static int readedRowCount = 0;
		private static int _rowCount;
		private static bool hasKeyColumn;	
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		
		/// <summary>
		/// The values 0 to 9, in declaration order, are compared directly with groupid in the query
		/// methods, so moving a member changes which rows match.
		/// </summary>
		public enum EBigGroup
		{
			E_BIGGROUPID_ADVANCE, //0提升武技
            E_BIGGROUPID_SHOP,    //1商城
            E_BIGGROUPID_COPY,    //2副本
            E_BIGGROUPID_EQUIP,   //3装备
            E_BIGGROUPID_METRIAL, //4材料
            E_BIGGROUPID_GEM,     //5宝石
            E_BIGGROUPID_TASK,    //6任务
            E_BIGGROUPID_PET,      //7宠物兑换
            E_BIGGROUPID_JEWEL,      //8珠宝
			E_BIGGROUPID_STRONG,   //9强化
		}
		
		/// <summary>
		/// Returns every row with this sub-group, in row order; an unknown sub-group gives an empty
		/// list.
		/// </summary>
		public static List<Cfgsourceshop> GetGroupEquip(int subGroupId)
        {
            if (!CacheAll())
            {
                return null;
            }
			
			List<Cfgsourceshop> shops = new List<Cfgsourceshop>();
            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i].Sub_Groupid == subGroupId)
                {
                    shops.Add(arrData[i]);
                }
            }
			return shops;
        }
		
		public static Cfgsourceshop GetPetExchangeSourceshop(int itemid)
        {
            if (!CacheAll())
            {
                return null;
            }
			
            for (int i = 0; i < _rowCount; i++)
            {
                // Only rows in the pet-exchange group are considered, and the first entry of their
                // pay list is checked.
                if (arrData[i].groupid == (int)EBigGroup.E_BIGGROUPID_PET)
                {
                	// The first number of the first pay entry is taken as the item paid.
                	if (arrData[i].payItem[0][0] == itemid)
                	{
                    	return arrData[i];
                	}
                }
            }
			return null;
        }
		
		public static Cfgsourceshop GetSourceshopForItemID(int itemId)
		{
			if (!CacheAll())
            {
                return null;
            }
			
            // The first row, in row order, whose item id matches is returned.
            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i].itemid == itemId)
                {
                	return arrData[i];
                }
            }
			return null;
		}
		
		//根据玩家职业及等级获取推荐的部分
		public static List<Cfgsourceshop> GetCareerEquip(int career, int level, out int mostCloseGroup)
		{
			// Set before the cache check so the out parameter has a value on every return path.
			mostCloseGroup = 0;
			
			if (!CacheAll())
            {
                return null;
            }
			
			List<Cfgsourceshop> shops = new List<Cfgsourceshop>();
			// minDis tracks the smallest non-negative gap (player level minus required level), and
			// minLevel tracks the lowest required level among the kept rows.
			int minDis = int.MaxValue;
			int minLevel = int.MaxValue;
			for (int i = 0; i < _rowCount; i++)
			{
				Cfgsourceshop data = arrData[i];
				
				// Rows for another career are dropped before any other test.
				if (!data.CheckCareer(career))
				{
					continue;
				}
				
				//过滤出上级是装备部分的
				if (data.groupid != (int)EBigGroup.E_BIGGROUPID_EQUIP)
				{
					continue;
				}
				
				//过滤部分
				if (IsExsitGroup(shops, data.Sub_Groupid))
				{
					// Only the first row of each sub-group is kept. Later rows with the same
					// sub-group are skipped before they can affect minLevel or the closest-group
					// choice.
					continue;
				}
				
				//计算距离
				if (minLevel > data.level)
				{
					minLevel = data.level;
				}
				
				// Picks the kept row with the smallest non-negative gap, and ties go to the
				// earlier row. For example, at player level 35 with required levels 20, 30 and 40
				// in sub-groups 1, 2 and 3, the gaps are 15, 5 and -5, so sub-group 2 is chosen.
				int dis = level - data.level;
				if (dis >= 0 && dis < minDis)
				{
					minDis = dis;
					mostCloseGroup = data.Sub_Groupid;
				}
				
				shops.Add(data);
			}
			
			// When the player is below every kept row's required level, no gap was non-negative.
			// For example, at level 10 with the rows above, the first kept row's sub-group (1) is
			// used.
			if (level < minLevel)
			{
				if (shops.Count > 0)
				{
					mostCloseGroup = shops[0].Sub_Groupid;
				}
			}
			return shops;
		}
		
		/// <summary>
		/// An empty occupation list, or any 0 in it, matches every career. Otherwise the career
		/// must appear in the list.
		/// </summary>
		public bool CheckCareer(int career)
		{
			if (m_Occupation.Length == 0)
			{
				return true;
			}
			
			for (int i = 0; i < m_Occupation.Length; i++)
			{
				if (m_Occupation[i] == 0)
				{
					return true;
				}
				
				if (m_Occupation[i] == career)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Reports whether any entry in the list already has this sub-group; a null list counts as
		/// no match.
		/// </summary>
		private static bool IsExsitGroup(List<Cfgsourceshop> list, int subGroudId)
		{
			bool isExsit = false;
			if (list != null)
			{
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].Sub_Groupid == subGroudId)
					{
						isExsit = true;
						break;
					}
				}
			}
			return isExsit;
		}
}
}
