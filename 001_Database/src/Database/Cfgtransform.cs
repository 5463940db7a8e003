/*
 * Holds the transform table of card rows keyed by CardID; each row has a level, a class, skill
 * lists, costs and property triples. FillBinary records keys and row offsets, and ReadRow decodes
 * a row from ConfigManager.baAll on first need. ParseEx then derives the needed-card pair from
 * Fragment and the TProperty entries from Property. The lookup helpers call CacheAll, except
 * Get(int), and scan arrData linearly, matching CardID together with Class, Level or stateMax.
 * GetCareerCard also uses per-card levels from WakeInfo messages.
 */
using System.Collections.Generic;

namespace Database 
{
	public class Cfgtransform
	{
		// 表名常量
		public const string fileName = "transform";
		
		// 表结构数组
		private static Cfgtransform[] arrData;
		private static int readedRowCount = 0;
		private static int _rowCount;
		private static int tableDataOffset = -1;       //整个表的符合数据中，数据从哪开始
		private static int stringDataOffset = -1;      //整个表的所有字符串，存储的偏移。用于做前缀索引的
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		// 字段数据列表
		
		/// <summary>
		/// 女神ID 
		/// </summary>
		private int m_CardID;
		
		/// <summary>
		/// 女神等级 
		/// </summary>
		private int m_Level;
		
		/// <summary>
		/// 升级解锁任务口 
		/// </summary>
		private int m_Task_open;
		
		/// <summary>
		/// 女神模型 
		/// </summary>
		private string[] m_Model;
		
		/// <summary>
		/// 职业 
		/// </summary>
		private int m_Class;
		
		/// <summary>
		/// 升级消耗的puzzle 
		/// </summary>
		private int[] m_Fragment;
		
		/// <summary>
		/// 记录开启的主动任务列表 
		/// </summary>
		private int[] m_activeTaskList;
		
		/// <summary>
		/// 记录混淆的技能列表 
		/// </summary>
		private int[] m_activeSkills;
		
		/// <summary>
		/// 记录混淆的技能列表 
		/// </summary>
		private int[] m_passiveSkills;
		
		/// <summary>
		/// 状态上限（显示tips写死1为）不一定是女神等级有的可能一个女神需要2个一样的进阶 
		/// </summary>
		private int m_stateMax;
		
		/// <summary>
		/// 升级消耗的代币 
		/// </summary>
		private int m_Money;
		
		/// <summary>
		/// 属性id值/加成类型(类型1万分比加成 类型2固定值) 
		/// </summary>
		private int[][] m_Property;
		
		/// <summary>
		/// 电脑的name字符用LOALCAL控制 手机的name字符需要走UI 对应UI改变string值 id电脑GameData.cs 表 手机LocalData.cs 
		/// </summary>
		private string m_Name;
		
		/// <summary>
		/// 图片没有直接赋值要进制前缀拼凑 前缀是一样提主干Textures/card/card（1） (1)=女神ID 
		/// </summary>
		private string m_Icon;
		/// <summary>
		/// Offset of Icon in the string area. -1 means an empty string, and -2 means the value is
		/// already resolved into m_Icon.
		/// </summary>
		private int m_Icon_ba_pos;
		
		/// <summary>
		/// 女神碎片服务器PKG接口兑换代币 
		/// </summary>
		private int m_CardPoint;
		
		/// <summary>
		/// 女行信息说明1 
		/// </summary>
		private string m_Des1;
		
		/// <summary>
		/// 女神信息说明2 
		/// </summary>
		private string m_Des2;
		
		/// <summary>
		/// 玩家play主干需+.ctx后缀 
		/// </summary>
		private string[] m_playerTX;
		
		/// <summary>
		/// Set by ParseEx from Fragment[0] and Fragment[1]. Both stay 0 when Fragment has fewer
		/// than two values.
		/// </summary>
		private int m_needCardId;
		private int m_needCardNum;
		/// <summary>
		/// ParseEx builds one entry per Property row. A row with fewer than three values leaves a
		/// null entry at its index.
		/// </summary>
		private TProperty[] m_AddAttribute;
		
		/// <summary>
		/// 女神ID 
		/// </summary>
		public int CardID
		{
			get
			{
				return m_CardID;
			}
		}
		
		/// <summary>
		/// 女神等级 
		/// </summary>
		public int Level
		{
			get
			{
				return m_Level;
			}
		}
		
		/// <summary>
		/// 升级解锁任务口 
		/// </summary>
		public int Task_open
		{
			get
			{
				return m_Task_open;
			}
		}
		
		/// <summary>
		/// 女神模型 
		/// </summary>
		public string[] Model
		{
			get
			{
				return m_Model;
			}
		}
		
		/// <summary>
		/// 职业 
		/// </summary>
		public int Class
		{
			get
			{
				return m_Class;
			}
		}
		
		/// <summary>
		/// 升级消耗的puzzle 
		/// </summary>
		public int[] Fragment
		{
			get
			{
				return m_Fragment;
			}
		}
		
		/// <summary>
		/// 记录开启的主动任务列表 
		/// </summary>
		public int[] activeTaskList
		{
			get
			{
				return m_activeTaskList;
			}
		}
		
		/// <summary>
		/// 记录混淆的技能列表 
		/// </summary>
		public int[] activeSkills
		{
			get
			{
				return m_activeSkills;
			}
		}
		
		/// <summary>
		/// 记录混淆的技能列表 
		/// </summary>
		public int[] passiveSkills
		{
			get
			{
				return m_passiveSkills;
			}
		}
		
		/// <summary>
		/// 状态上限（显示tips写死1为）不一定是女神等级有的可能一个女神需要2个一样的进阶 
		/// </summary>
		public int stateMax
		{
			get
			{
				return m_stateMax;
			}
		}
		
		/// <summary>
		/// 升级消耗的代币 
		/// </summary>
		public int Money
		{
			get
			{
				return m_Money;
			}
		}
		
		/// <summary>
		/// 属性id值/加成类型(类型1万分比加成 类型2固定值) 
		/// </summary>
		public int[][] Property
		{
			get
			{
				return m_Property;
			}
		}
		
		/// <summary>
		/// 电脑的name字符用LOALCAL控制 手机的name字符需要走UI 对应UI改变string值 id电脑GameData.cs 表 手机LocalData.cs 
		/// </summary>
		public string Name
		{
			get
			{
				return m_Name;
			}
		}
		
		/// <summary>
		/// 图片没有直接赋值要进制前缀拼凑 前缀是一样提主干Textures/card/card（1） (1)=女神ID 
		/// </summary>
		public string Icon 
		{
			get {
				// Resolves the string once and caches it. Reading moves the position of the shared
				// ConfigManager.baAll buffer.
				if(m_Icon_ba_pos != -2)
				{
					if(m_Icon_ba_pos == -1)
					{
						m_Icon = "";
					}
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_Icon_ba_pos;
						m_Icon = ba.Read_string();
					}
					m_Icon_ba_pos = -2;
				}
				return m_Icon;
			}
		}
		
		/// <summary>
		/// 女神碎片服务器PKG接口兑换代币 
		/// </summary>
		public int CardPoint
		{
			get
			{
				return m_CardPoint;
			}
		}
		
		/// <summary>
		/// 女行信息说明1 
		/// </summary>
		public string Des1
		{
			get
			{
				return m_Des1;
			}
		}
		
		/// <summary>
		/// 女神信息说明2 
		/// </summary>
		public string Des2
		{
			get
			{
				return m_Des2;
			}
		}
		
		/// <summary>
		/// 玩家play主干需+.ctx后缀 
		/// </summary>
		public string[] playerTX
		{
			get
			{
				return m_playerTX;
			}
		}
		
		// 结构体方法
		/// <summary>
		/// 获取某行数据(根据ID)
		/// </summary>
		public static Cfgtransform Get(int v)
		{
			// The first row whose key equals v wins. Returns null when nothing matches or when the
			// row cannot be decoded because FillBinary has not run.
			for (int i=0; i<_rowCount; i++) {
				if (arrID[i] == v) {
					if(arrData[i] == null){
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			
			return null;
		}	
		
		/// <summary>
		///  Not Arg
		/// </summary>
		public static Cfgtransform[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		
		public static int rowCount
		{
			get{
				return _rowCount;
			}
		}
		
		public static bool CacheAll()
		{
			if(readedRowCount >= _rowCount)
			{
				return true;
			}
			
			for (int i=0; i<_rowCount; i++) {
				if(arrData[i] == null){
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
			}
			
			return true;
		}
		
		internal static void Clear()
		{
			readedRowCount = 0;
			arrData = null;
		}
		
		/// <summary>
		/// Same layout as the other tables: counts and the skipped key area, then key/offset pairs,
		/// then the data area whose start becomes tableDataOffset.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();

			//索引区
			int keyDataSize = ba.Read_int();//索引区数据长度
			stringDataOffset = ba.position;
			ba.position += keyDataSize;				 //因为上面已经把它们全部读出来了，所以直接定位，可以节省时间
			
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			
			//id区
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgtransform[_rowCount];
			
			for (int i=0; i<_rowCount; i++) {
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			//----
			int tableDataSize = ba.Read_int();      //整个表数据区长度
			tableDataOffset = ba.position;
			ba.position += tableDataSize;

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
			
			readedRowCount ++;
			// The row offset saved by FillBinary is relative to the data area start, so the two
			// are added.
			ByteArray ba = ConfigManager.baAll;
			//field read
			ba.position = tableDataOffset + dataPosition;
			
			Cfgtransform data = new Cfgtransform();
			arrData[rowIndex] = data;
			data.m_CardID = id;
			data.m_Level = ba.Read_int();
			data.m_Task_open = ba.Read_int();
			data.m_Model = ba.Read_string_array();
			data.m_Class = ba.Read_int();
			data.m_Fragment = ba.Read_int_array();
			data.m_activeTaskList = ba.Read_int_array();
			data.m_activeSkills = ba.Read_int_array();
			data.m_passiveSkills = ba.Read_int_array();
			data.m_stateMax = ba.Read_int();
			data.m_Money = ba.Read_int();
			data.m_Property = ba.Read_int_array_2d();
			data.m_Name = ba.Read_localize();
			data.m_Icon_ba_pos = ba.Read_int();
			data.m_CardPoint = ba.Read_int();
			data.m_Des1 = ba.Read_localize();
			data.m_Des2 = ba.Read_localize();
			data.m_playerTX = ba.Read_string_array();
			// Runs after every column is read. It only uses fields already set and never touches
			// the buffer.
			ParseEx(data);

		}
		
		private static void ParseEx(Cfgtransform data)
        {
            // Fragment is read as [card id, count]. For example, {12, 3} gives NeedCardID 12 and
            // NeedCardNum 3.
            if (data.Fragment.Length >= 2)
            {
                data.m_needCardId = data.Fragment[0];
                data.m_needCardNum = data.Fragment[1];
            }

            data.m_AddAttribute = new TProperty[data.Property.Length];

            for(int i = 0; i < data.Property.Length; ++i)
            {
                // Each Property row is read as [id, value, calc type]. For example, {5, 300, 1}
                // gives id 5, value 300 and calcType true, while {5, 300, 2} gives calcType false.
                if (data.Property[i].Length >= 3)
                {
                    data.m_AddAttribute[i] = new TProperty();

                    data.m_AddAttribute[i].id = data.Property[i][0];
                    data.m_AddAttribute[i].value = data.Property[i][1];
                    data.m_AddAttribute[i].calcType = data.Property[i][2] == 1;
                }
            }
        }
		
		public int NeedCardID
		{
			get
			{
				return m_needCardId;
			}
		}

		public int NeedCardNum
		{
			get
			{
				return m_needCardNum;
			}
		}

		public TProperty[] AddAttribute
		{
			get
			{
				return m_AddAttribute;
			}
		}


		private const string cardPath = "Textures/card/card";
		
             
        /// <summary>
        /// Returns the first row matching class, card and level together, after all rows are
        /// decoded. Returns null when none matches.
        /// </summary>
        public static Cfgtransform Get(int career, int id, int level) 
        {
            if(!CacheAll())
            {
                return null;
            }

            for (int i=0; i<_rowCount; i++) {
				if(arrData[i].Class == career && arrData[i].CardID == id && arrData[i].Level == level) 
                {
					return arrData[i];
				}
			}
            return null;
        }


         /// <summary>
		///  根据状态表查询 
		/// </summary>
		public static Cfgtransform Get(int id, int state)
		{
            if (!CacheAll())
            {
                return null;
            }

			for (int i = 0; i < _rowCount; i++)
			{

                // Matches on stateMax rather than Level, so it finds the row of this card whose
                // state cap equals state.
                if (arrData[i].CardID == id && 
                    arrData[i].stateMax == state)
                {
                    return arrData[i];
                }
            }

            return null;
        }

        /// <summary>
        ///  根据职业ID返回女神列表
        /// </summary>
        public static List<Cfgtransform> GetCareerCard(int career, List<Network.Messages.WakeInfo> listWakeInfo)
        {
            if (!CacheAll())
            {
                return null;
            }

            // For each card of the given class, keeps only the rows at the level that card
            // currently has in listWakeInfo.
            List<Cfgtransform> listTransform = new List<Cfgtransform>();
            int curCardId = 0;
            int curLevel = 0;

            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i].Class == career)
                {
                    // The level lookup is redone only when the card differs from the previous
                    // matching row, so adjacent rows of one card share one lookup. Example: if
                    // card 7 is at level 2 in listWakeInfo, only card 7's Level 2 row is added. A
                    // card absent from the list counts as level 0.
                    if (curCardId != arrData[i].CardID)
                    {
                        curCardId = arrData[i].CardID;

                        curLevel = GetCardLevel(curCardId, listWakeInfo);
                    }

                    if (arrData[i].Level == curLevel) 
                    {
                        listTransform.Add(arrData[i]);
                    }
                }
            }

            return listTransform;
        }

        /// <summary>
        /// Returns m_level of the first WakeInfo whose m_cardID matches. A null list or no match
        /// gives 0.
        /// </summary>
        public static int GetCardLevel(int cardId, List<Network.Messages.WakeInfo> listWakeInfo)
        {
            if (listWakeInfo == null) 
            {
                return 0;
            }

            for (int i = 0; i < listWakeInfo.Count; i++)
            {
                if (listWakeInfo[i].m_cardID == cardId)
                {
                    return listWakeInfo[i].m_level;
                }
            }

            return 0;
        }

        /// <summary>
        /// 通过对比ID判断是否已是最高级
        /// </summary>
        public static  bool IsMaxLevel(int cardId, int curLevel)
        {
            // Returns true when no row of the card has a Level above curLevel, including when the
            // card has no rows. Example: with levels 0, 1 and 2, curLevel 2 gives true and
            // curLevel 1 gives false.
            CacheAll();

            List<Cfgtransform> cfgList = new List<Cfgtransform>(); 

            foreach (var cardCfg in arrData)
            {
                if (cardCfg.CardID == cardId)
                {
                    cfgList.Add(cardCfg);
                }
            }

            foreach (var cfg in cfgList)
            {
                if (cfg.Level > curLevel)
                {
                    return false;
                }
            }

            return true;
        }
	
	    /// <summary>
	    /// 获取女神碎片下一种技能对应的女神信息
	    /// </summary>
        /// <param name="curGoddessCfg">女神对象</param>
        /// <param name="isActive">技能是否是主动技能</param>
        /// <param name="passiveSlot">被动技能的槽ID</param>
        public static Cfgtransform GetNextLevelGoddessCfg(Cfgtransform curGoddessCfg, bool isActive = true,
                                                          int passiveSlot = -1)
        {
            Cfgtransform nextGoddessCfg = null;

            CacheAll();

            // Collects the rows of the same card in table order. The scans below take the first
            // qualifying row in that order.
            var cfgList = new List<Cfgtransform>();

            foreach (var card in arrData)
            {
                if (card.CardID == curGoddessCfg.CardID)
                {
                    cfgList.Add(card);
                }
            }

            if (isActive)
            {
                for( int i = 0; i < cfgList.Count; ++i )
                {
                    // Rows below the current level are skipped. Rows at the same level, including
                    // the current row itself, are checked but are picked only if their skill
                    // differs.
                    if( cfgList[i].Level < curGoddessCfg.Level )
                    {
                        continue;
                    }

                    // Active mode compares the first active skill, so every row examined needs a
                    // non-empty activeSkills array.
                    if ((cfgList[i].activeSkills[0] != curGoddessCfg.activeSkills[0]))
                    {
                        nextGoddessCfg = cfgList[i];
                        break;
                    }
                }
            }
            else
            {
                for( int i = 0; i < cfgList.Count; ++i )
                {
                    if( cfgList[i].Level < curGoddessCfg.Level )
                    {
                        continue;
                    }

                    // passiveSlot is one-based here: slot 1 compares passiveSkills[0], slot 2
                    // compares passiveSkills[1].
                    if( cfgList[i].passiveSkills[passiveSlot - 1] != curGoddessCfg.passiveSkills[passiveSlot - 1] )
                    {
                        nextGoddessCfg = cfgList[i];
                        break;
                    }
                }
            }   
            // Returns null when no row at or above the current level changes the compared skill.
            return nextGoddessCfg;
        }
		

	}
}
