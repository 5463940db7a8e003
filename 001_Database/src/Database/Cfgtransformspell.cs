/*
 * Holds the transformspell table keyed by Lv, with career, experience, skill ids and weapon
 * columns. ReadRow decodes a row on first use, and ParseEx turns it into a DataInfo stored in
 * m_careersSkillInfo by career and then by level. ParseEx also builds the weapon prefab paths and
 * a scale/position adjustment from weapon_location. That index only holds rows already decoded, so
 * GetDatasByCareer, GetDataByCareerAndLevel and GetLastLevlInfoByCareer call CacheAll first. Clear
 * drops both the decoded rows and the index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Database 
{
	public class Cfgtransformspell
	{
		// 表名常量
		public const string fileName = "transformspell";
		
		// 表结构数组
		private static Cfgtransformspell[] arrData;
		private static int readedRowCount = 0;
		private static int _rowCount;
		private static int tableDataOffset = -1;       //整个表的符合数据中，数据从哪开始
		private static int stringDataOffset = -1;      //整个表的所有字符串，存储的偏移。用于做前缀索引的
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		// 字段数据列表
		
		/// <summary>
		/// id 
		/// </summary>
		private int m_Lv;
		
		/// <summary>
		/// 职业 
		/// </summary>
		private int m_career;
		
		/// <summary>
		/// 女神碎片服务器PKG接口兑换女神碎片 
		/// </summary>
		private int m_CardPoint;
		
		/// <summary>
		/// 升级需要的经验值 
		/// </summary>
		private int m_exp;
		
		/// <summary>
		/// 变身技能ID  
		/// </summary>
		private int[] m_skill;
		
		/// <summary>
		/// 变身伪技能ID 
		/// </summary>
		private int[] m_fakeskill;
		
		/// <summary>
		/// 角色初始化时候处于的等级 
		/// </summary>
		private int m_start_level;
		private string m_weapon;
		/// <summary>
		/// weapon, weapon_ex and weapon_vfx are stored as offsets into the string area. -1 means an
		/// empty string, and -2 means the value is already read into its string field.
		/// </summary>
		private int m_weapon_ba_pos;
		private string m_weapon_ex;
		private int m_weapon_ex_ba_pos;
		
		/// <summary>
		/// 0Scale x , y , z 1Position x , y， z 注意：编辑器里面输入的Rotation需要取其欧拉角 
		/// </summary>
		private float[] m_weapon_location;
		private string m_weapon_vfx;
		private int m_weapon_vfx_ba_pos;

		/// <summary>
		/// Called from ReadRow only after every column is read, because the lazy string getters
		/// used here move the shared buffer's position.
		/// </summary>
		private static void ParseEx(Cfgtransformspell data)
		{
			if (m_careersSkillInfo == null)
			{
				m_careersSkillInfo = new Dictionary<int, Dictionary<int, DataInfo>>();
			}

			var info = new DataInfo();
			info.curCareer = data.m_career;
			info.curLevel = data.m_Lv;
			// The skill array is read as [transform id, get id]. For example, {301} gives 301 and
			// 0, and an empty array gives 0 and 0.
			info.transformId = (data.m_skill.Length == 0 ? 0 : data.m_skill[0]);
			info.transformGetId = (data.m_skill.Length > 1 ? data.m_skill[1] : 0);

			// 武器
			info.leftWeapon = data.GetWeaponName(true);
			info.rightWeapon = data.GetWeaponName(false);
			// Unlike the left and right names, this path gets the prefix even when weapon is
			// empty, which leaves just the prefix.
			info.mainWeapon = "Prefab/role/" + data.weapon;

			info.startLevel = data.m_start_level;
			info.exp = data.m_exp;
			info.vfx = data.weapon_vfx;

			// 特效施放
			var wma = new WeaponModleAdjustSP();
			// weapon_location needs at least six floats: indices 0 to 2 are the scale, and 3 to 5
			// are the position.
			wma.s = new Vector3(data.m_weapon_location[0], data.m_weapon_location[1], data.m_weapon_location[2]);
			wma.p = new Vector3(data.m_weapon_location[3], data.m_weapon_location[4], data.m_weapon_location[5]);
			info.ASP = wma;

			if (!m_careersSkillInfo.ContainsKey(data.career))
			{
				var dataList = new Dictionary<int, DataInfo>();
				m_careersSkillInfo[data.career] = dataList;
			}

			// A later row with the same career and level replaces the earlier entry.
			m_careersSkillInfo[info.curCareer][info.curLevel] = info;
		}

		/// <summary>
		/// id 
		/// </summary>
		public int Lv
		{
			get
			{
				return m_Lv;
			}
		}
		
		/// <summary>
		/// 职业 
		/// </summary>
		public int career
		{
			get
			{
				return m_career;
			}
		}

		/// <summary>
		/// 女神碎片服务器PKG接口兑换女神碎片 
		/// </summary>
		public int CardPoint
		{
			get
			{
				return m_CardPoint;
			}
		}
		
		/// <summary>
		/// 升级需要的经验值 
		/// </summary>
		public int exp
		{
			get
			{
				return m_exp;
			}
		}
		
		/// <summary>
		/// 变身技能ID  
		/// </summary>
		public int[] skill
		{
			get
			{
				return m_skill;
			}
		}
		
		/// <summary>
		/// 变身伪技能ID 
		/// </summary>
		public int[] fakeskill
		{
			get
			{
				return m_fakeskill;
			}
		}
		
		/// <summary>
		/// 角色初始化时候处于的等级 
		/// </summary>
		public int start_level
		{
			get
			{
				return m_start_level;
			}
		}
		public string weapon 
		{
			get {
				// Resolves the string once and caches it; the -2 marker then short-circuits later
				// reads of the shared buffer.
				if(m_weapon_ba_pos != -2)
				{
					if(m_weapon_ba_pos == -1)
					{
						m_weapon = "";
					}
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_weapon_ba_pos;
						m_weapon = ba.Read_string();
					}
					m_weapon_ba_pos = -2;
				}
				return m_weapon;
			}
		}
		public string weapon_ex 
		{
			get {
				if(m_weapon_ex_ba_pos != -2)
				{
					if(m_weapon_ex_ba_pos == -1)
					{
						m_weapon_ex = "";
					}
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_weapon_ex_ba_pos;
						m_weapon_ex = ba.Read_string();
					}
					m_weapon_ex_ba_pos = -2;
				}
				return m_weapon_ex;
			}
		}
		
		/// <summary>
		/// 0Scale x , y , z 1Position x , y， z 注意：编辑器里面输入的Rotation需要取其欧拉角 
		/// </summary>
		public float[] weapon_location
		{
			get
			{
				return m_weapon_location;
			}
		}
		public string weapon_vfx 
		{
			get {
				if(m_weapon_vfx_ba_pos != -2)
				{
					if(m_weapon_vfx_ba_pos == -1)
					{
						m_weapon_vfx = "";
					}
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_weapon_vfx_ba_pos;
						m_weapon_vfx = ba.Read_string();
					}
					m_weapon_vfx_ba_pos = -2;
				}
				return m_weapon_vfx;
			}
		}
		
		/// <summary>
		/// 获取某行数据(根据ID)
		/// </summary>
		public static Cfgtransformspell Get(int v)
		{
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
		public static Cfgtransformspell[] GetAll()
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
			// ParseEx only adds to the index, so it is dropped here together with the decoded
			// rows.
			m_careersSkillInfo = null;
		}
		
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
			arrData = new Cfgtransformspell[_rowCount];
			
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
			
			// Counts decoded rows so that CacheAll can skip its scan once all of them are read.
			readedRowCount ++;
			ByteArray ba = ConfigManager.baAll;
			//field read
			ba.position = tableDataOffset + dataPosition;
			
			Cfgtransformspell data = new Cfgtransformspell();
			arrData[rowIndex] = data;
			data.m_Lv = id;
			data.m_career = ba.Read_int();
			data.m_CardPoint = ba.Read_int();
			data.m_exp = ba.Read_int();
			data.m_skill = ba.Read_int_array();
			data.m_fakeskill = ba.Read_int_array();
			data.m_start_level = ba.Read_int();
			data.m_weapon_ba_pos = ba.Read_int();
			data.m_weapon_ex_ba_pos = ba.Read_int();
			data.m_weapon_location = ba.Read_float_array();
			data.m_weapon_vfx_ba_pos = ba.Read_int();
			ParseEx(data);
		}
		
		/// <summary>
		/// 武器信息
		/// </summary>
		private string GetWeaponName(bool isLeft)
		{
			// When the career's player_desc row has weapon 4 or 5, weapon is the left name and
			// weapon_ex the right. Otherwise the two are swapped, and a missing player_desc row
			// counts as the second case.
			var cfg = Cfgplayer_desc.Get(career);
			var weaponName = "";
			// 双手持剑、双持
			if (cfg != null && (cfg.weapon == 4 || cfg.weapon == 5))
			{
				weaponName = (isLeft ? weapon : weapon_ex);
			}
			else
			{
				weaponName = (isLeft ? weapon_ex : weapon);
			}

			// An empty name returns an empty string, not the bare prefix.
			if (string.IsNullOrEmpty(weaponName))
			{
				return "";
			}

			return "Prefab/role/" + weaponName;
		}

        #region 自定義內容
		/// <summary>
		/// 信息类
		/// </summary>
		public class DataInfo
		{
			// 当前类别
			public int curCareer;
			public int curLevel;

			// 变身
			public int transformId;
			public int transformGetId;

			// 武器
			public string mainWeapon = "";
			public string leftWeapon = "";
			public string rightWeapon = "";

			//特效施放
			public WeaponModleAdjustSP ASP;

			// 开始等级
			public int startLevel;

			// 当前等级经验值
			public int exp;

			//技能使用特效
			public string vfx = string.Empty;
		}

		/// <summary>
		/// 武器特效调整信息
		/// </summary>
		public class WeaponModleAdjustSP
		{
			/// <summary>
			/// ParseEx overwrites both vectors for every entry it builds.
			/// </summary>
			public Vector3 s = Vector3.one;
			public Vector3 p = Vector3.one;
		}

		/// <summary>
		/// Built as a side effect of ReadRow. Clear resets it, so after a reload it holds only the
		/// rows read again.
		/// </summary>
		private static Dictionary<int, Dictionary<int, DataInfo>> m_careersSkillInfo = null;

		/// <summary>
		/// 根据职业获取可以变身的列表
		/// </summary>
		public static Dictionary<int, DataInfo> GetDatasByCareer(int career)
		{
            // Decodes the remaining rows so the index covers the whole table before it is read.
            CacheAll();

			if (m_careersSkillInfo == null)
			{
				return null;
			}

			if (!m_careersSkillInfo.ContainsKey(career))
			{
				return null;
			}

			// Returns the shared inner dictionary keyed by level, so changes made by the caller
			// alter the index.
			return m_careersSkillInfo[career];
		}

		/// <summary>
		/// 获取像个变身相关数据
		/// </summary>
		public static DataInfo GetDataByCareerAndLevel(int career, int level)
		{
            CacheAll();

			if (m_careersSkillInfo == null)
			{
				return null;
			}

			if (!m_careersSkillInfo.ContainsKey(career))
			{
				return null;
			}

			if (!m_careersSkillInfo[career].ContainsKey(level))
			{
				return null;
			}

			// Returns null for an unknown career, or for a level that career does not have.
			return m_careersSkillInfo[career][level];
		}

		public static DataInfo GetLastLevlInfoByCareer(int career)
		{
			CacheAll();

			if (m_careersSkillInfo == null)
			{
				return null;
			}

			if (!m_careersSkillInfo.ContainsKey(career))
			{
				return null;
			}

			// Returns the entry whose level key is the highest for this career.
			DataInfo last = null;
			// Each key equals its entry's curLevel, as ParseEx stores them. Example: keys 1, 3 and
			// 2 return the level 3 entry.
			foreach (var kv in m_careersSkillInfo[career])
			{
				if (last == null || kv.Key > last.curLevel)
				{
					last = kv.Value;
				}
			}
			return last;
		}
        #endregion

	}
}
