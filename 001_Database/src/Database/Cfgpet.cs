/*
 * Holds the pet configuration table, which is parsed lazily from a shared binary buffer.
 * FillBinary has to run first. It records where the string section and the row data begin, stores
 * each row's id and data position, and then moves the buffer past the table without parsing any
 * row. Get, CacheAll, GetAll and the two pet lookups build a row only when it is first needed,
 * through ReadRow, which reads the columns in a fixed order from ConfigManager.baAll. Six text
 * columns are stored as string-section offsets and decoded only when their property is first read.
 * All table state is static and shared by every row, and Clear discards the parsed rows.
 */
using System.Collections.Generic;

namespace Database
{
using DataRow = Cfgpet;

/// <summary>
/// ReadRow creates one instance per table row. The static fields below form the table-wide index
/// that every row shares.
/// </summary>
public class Cfgpet
{
	public const string fileName = "pet";
	
	/// <summary>
	/// Parsed rows, by row index. An entry stays null until ReadRow fills it, so null means "not
	/// parsed yet", not "missing".
	/// </summary>
	private static DataRow[] arrData;
	/// <summary>
	/// Row count from the table header. It bounds every loop over arrID, arrRowDataPosition and
	/// arrData.
	/// </summary>
	private static int _rowCount;
	private static bool hasKeyColumn;
	/// <summary>
	/// Counts the ReadRow calls since the last Clear. CacheAll treats the table as fully parsed
	/// once this count reaches _rowCount.
	/// </summary>
	private static int readedRowCount = 0;
	/// <summary>
	/// Absolute position of the row data in the buffer. It stays -1 until FillBinary runs, and
	/// ReadRow does nothing while it is -1.
	/// </summary>
	private static int tableDataOffset = -1;
	/// <summary>
	/// Absolute position of the string section. Each *_ba_pos offset is added to it to find a
	/// string.
	/// </summary>
	private static int stringDataOffset = -1;
	/// <summary>
	/// Row ids in file order. This array lines up by index with arrRowDataPosition and arrData, and
	/// Get scans it.
	/// </summary>
	private static int[] arrID;
	/// <summary>
	/// Each row's start, measured from tableDataOffset rather than from the start of the buffer.
	/// </summary>
	private static int[] arrRowDataPosition;
	private int m_PetID;// 宠物id
	private string m_PetName;// 宠物名称
	private int m_PetModelID;// 宠物模型表现
	private float m_PetModelScale;// 宠物模型大小
	private int m_MountModelID;// 坐骑模型表现
	private int m_MonsterID;
	private int m_PetHeadIco;// 头像
	private float m_UIModelScale;// 造型比例
	private int m_petpanelDisplay;// 宠物模型展示在宠物面板
	private int m_showmodel;// 展示界面模型调节
	private int m_PetType;// 类型int
	private int m_DoubleType;// 副类型
	private int m_prosType;// 攻防倾向型
	private int m_MountSpeed;// 坐骑可以使用(2)---无值(1)
	private float m_AnimSpeedScale;// 动画播放速率改变不能和其他技能的同步
	private int m_MainProp;// 主属性
	private int m_AtkDelay;
	private float m_Tough;// 韧劲
	private int[] m_BaseSkill;// 固定技能
	private int[] m_AddSkill;// 解锁技能
	private int m_TalentSkill;// 天赋技能
	private int[] m_TalentSkill2;// 宠物不穿戴神器天赋技能
	private int[] m_RandomSkill;// 随机技能
	private int[][] m_SkillOpen;// 开启技能条件
	private int[] m_PetBorn;// 契约宠物碎片表现
	private float[] m_reborn_scale;// 代替时显示的人物模型，一二级不同未对应全局值
	private string m_reborn_effect;// 代替时脚下光效
	/// <summary>
	/// Offset of reborn_effect inside the string section. -1 means empty, and -2 means the text has
	/// already been read into m_reborn_effect.
	/// </summary>
	private int m_reborn_effect_ba_pos;
	private int m_reborn_effect_bone;// 代替时脚下光效挂点(模型挂点配置对应值)
	private float m_reborn_effect_scale;// 代替是脚下光效大小调节
	private int m_Petquality;// 宠物品质
	private int m_EnhCost;// 契约消耗碎片
	private int[][] m_avatar;// 宠物形象
	private int[] m_stronger;// 壮大形象
	private float m_strongervalue;// 壮大阶数数值
	private string m_PetApperEffect;// 宠物出现时脚下特效
	/// <summary>
	/// Uses the same -1/-2 convention as m_reborn_effect_ba_pos, as do the other *_ba_pos fields
	/// below.
	/// </summary>
	private int m_PetApperEffect_ba_pos;
	private string m_ApperSfxSlots;// 宠物出现时脚下特效绑定挂点路径（天赋属性显示用）
	private int m_ApperSfxSlots_ba_pos;
	private string m_PetDeathEffect;// 阵亡时脚下特效，没有就填0
	private int m_PetDeathEffect_ba_pos;
	private string m_DeathSfxSlots;// 阵亡时脚下特效绑定挂点路径
	private int m_DeathSfxSlots_ba_pos;
	private string m_PetInfo;// 宠物描述
	private int m_PetInfo_ba_pos;
	private string m_PutoutInfo;// 获得方式描述
	private int m_PveSpeed;// pve出战动作速度
	private int m_PveNormalAtk;// pve出战攻击的普通攻击
	private float m_petwarModelScale;// 打斗表现比例修正，所有宠物都需要填写
	private int m_time;// 宠物飞机场出战时间（单位：分钟）
	private float m_Combatcoefficient;// 宠物打斗输出时乘的系数
	private int m_score;// 积分
	private int[] m_need_fragment;// 合成所需碎片数量
	private float m_base_Multi;// 宠物品质固有附加属性 = (宠物基础付费属性 + 总付费属性) * base_Multi
	private float m_quality_Multi;// 宠物品质附加属性 = ( 宠物品质附加属性-基础附加属性)* quality_Multi
	private float m_MaxHP_Multi;
	private float m_PhysicalAttack_Multi;
	private float m_MagicAttack_Multi;
	private float m_PhysicalDefence_Multi;
	private float m_MagicDefence_Multi;
	private float m_CriticalLevel_Multi;
	private float m_CriticalResistLevel_Multi;
	private float m_CriticalDamageLevel_Multi;
	private float m_TenaciousLevel_Multi;
	private float m_HitLevel_Multi;
	private float m_DodgeLevel_Multi;
	private float m_ArmorPenetrationLevel_Multi;
	private int m_HPRecover_Multi;
	private int m_MPRecover_Multi;
	private float m_Mankmodescale;// 打坐状态下模型缩放
	private int[][] m_rarePro;// 【稀有度，概率，详情】,稀有度:1——普通;2——精良;3——稀有;4——史诗;5——传说
	private int m_RunSpeed;// 奔跑速度
	private float m_MasterAdd;
	private float m_PetToMaster;
	private float m_IdlePetToMaster;
	private int m_Ifaddbattle;
	private float m_HpMulti;
	private int m_PhycDefMulti;
	private float m_HolyDefMulti;
	private int m_ShadDefMulti;
	private float m_EleDefMulti;
	private float m_PhycDamMulti;
	private float m_HolyDamMulti;
	private float m_ShadDamMulti;
	private float m_EleDamMulti;
	private float m_PriProp_SkillMinusCDFactor;
	private int m_showpanel;
	/// <summary>
	/// Built by ParseEx from SkillOpen after each row is read. It is not stored in the binary data.
	/// </summary>
	private Dictionary<int,int> m_SkillOpenDict;// 技能条件表
	/// <summary>
	/// Maps each SkillOpen entry's second value to its first. For example, {{3,1001},{5,1002}}
	/// gives {1001:3, 1002:5}. Entries with fewer than two values are skipped, and a later entry
	/// with the same second value overwrites the earlier one.
	/// </summary>
	static void ParseEx(DataRow data)
	{
		// 技能条件表
		data.m_SkillOpenDict = new Dictionary<int, int>();
		// Reads through the SkillOpen property, so m_SkillOpen must already be filled by ReadRow
		// before this runs.
		int temp_num = data.SkillOpen.Length;
		for (int i = 0; i < temp_num; i++)
		{
			int[] tempArray = data.SkillOpen[i];
			if (tempArray.Length > 1)
			{
				data.m_SkillOpenDict[tempArray[1]] = tempArray[0];
			}
		}
	}

	public int PetID
	{
		get
		{
			return m_PetID;
		}
	}
	public string PetName
	{
		get
		{
			return m_PetName;
		}
	}
	public int PetModelID
	{
		get
		{
			return m_PetModelID;
		}
	}
	public float PetModelScale
	{
		get
		{
			return m_PetModelScale;
		}
	}
	public int MountModelID
	{
		get
		{
			return m_MountModelID;
		}
	}
	public int MonsterID
	{
		get
		{
			return m_MonsterID;
		}
	}
	public int PetHeadIco
	{
		get
		{
			return m_PetHeadIco;
		}
	}
	public float UIModelScale
	{
		get
		{
			return m_UIModelScale;
		}
	}
	public int petpanelDisplay
	{
		get
		{
			return m_petpanelDisplay;
		}
	}
	public int showmodel
	{
		get
		{
			return m_showmodel;
		}
	}
	public int PetType
	{
		get
		{
			return m_PetType;
		}
	}
	public int DoubleType
	{
		get
		{
			return m_DoubleType;
		}
	}
	public int prosType
	{
		get
		{
			return m_prosType;
		}
	}
	public int MountSpeed
	{
		get
		{
			return m_MountSpeed;
		}
	}
	public float AnimSpeedScale
	{
		get
		{
			return m_AnimSpeedScale;
		}
	}
	public int MainProp
	{
		get
		{
			return m_MainProp;
		}
	}
	public int AtkDelay
	{
		get
		{
			return m_AtkDelay;
		}
	}
	public float Tough
	{
		get
		{
			return m_Tough;
		}
	}
	/// <summary>
	/// Returns the cached array itself, so callers share it with the row. The same holds for the
	/// other array properties.
	/// </summary>
	public int[] BaseSkill
	{
		get
		{
			return m_BaseSkill;
		}
	}
	public int[] AddSkill
	{
		get
		{
			return m_AddSkill;
		}
	}
	public int TalentSkill
	{
		get
		{
			return m_TalentSkill;
		}
	}
	public int[] TalentSkill2
	{
		get
		{
			return m_TalentSkill2;
		}
	}
	public int[] RandomSkill
	{
		get
		{
			return m_RandomSkill;
		}
	}
	public int[][] SkillOpen
	{
		get
		{
			return m_SkillOpen;
		}
	}
	public int[] PetBorn
	{
		get
		{
			return m_PetBorn;
		}
	}
	public float[] reborn_scale
	{
		get
		{
			return m_reborn_scale;
		}
	}
	/// <summary>
	/// Decodes the text on first read. An offset of -1 gives an empty string. Otherwise the getter
	/// seeks the shared buffer and reads a string. Setting the offset to -2 afterwards makes later
	/// reads return the cached value.
	/// </summary>
	public string reborn_effect
	{
		get
		{
			if (m_reborn_effect_ba_pos != -2)
			{
				if (m_reborn_effect_ba_pos == -1)
				{
					m_reborn_effect = "";//offset is -1, meaning empty
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					// Example: with stringDataOffset 40 and an offset of 12, the string is read
					// from position 52. This moves ConfigManager.baAll.position as a side effect.
					ba.position = stringDataOffset + m_reborn_effect_ba_pos;
					m_reborn_effect = ba.Read_string();
				}
				m_reborn_effect_ba_pos = -2;
			}
			return m_reborn_effect;
		}
	}
	public int reborn_effect_bone
	{
		get
		{
			return m_reborn_effect_bone;
		}
	}
	public float reborn_effect_scale
	{
		get
		{
			return m_reborn_effect_scale;
		}
	}
	public int Petquality
	{
		get
		{
			return m_Petquality;
		}
	}
	public int EnhCost
	{
		get
		{
			return m_EnhCost;
		}
	}
	public int[][] avatar
	{
		get
		{
			return m_avatar;
		}
	}
	public int[] stronger
	{
		get
		{
			return m_stronger;
		}
	}
	public float strongervalue
	{
		get
		{
			return m_strongervalue;
		}
	}
	/// <summary>
	/// Decoded lazily from the string section in the same way as reborn_effect.
	/// </summary>
	public string PetApperEffect
	{
		get
		{
			if (m_PetApperEffect_ba_pos != -2)
			{
				if (m_PetApperEffect_ba_pos == -1)
				{
					m_PetApperEffect = "";//offset is -1, meaning empty
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_PetApperEffect_ba_pos;
					m_PetApperEffect = ba.Read_string();
				}
				m_PetApperEffect_ba_pos = -2;
			}
			return m_PetApperEffect;
		}
	}
	public string ApperSfxSlots
	{
		get
		{
			if (m_ApperSfxSlots_ba_pos != -2)
			{
				if (m_ApperSfxSlots_ba_pos == -1)
				{
					m_ApperSfxSlots = "";//offset is -1, meaning empty
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_ApperSfxSlots_ba_pos;
					m_ApperSfxSlots = ba.Read_string();
				}
				m_ApperSfxSlots_ba_pos = -2;
			}
			return m_ApperSfxSlots;
		}
	}
	public string PetDeathEffect
	{
		get
		{
			if (m_PetDeathEffect_ba_pos != -2)
			{
				if (m_PetDeathEffect_ba_pos == -1)
				{
					m_PetDeathEffect = "";//offset is -1, meaning empty
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_PetDeathEffect_ba_pos;
					m_PetDeathEffect = ba.Read_string();
				}
				m_PetDeathEffect_ba_pos = -2;
			}
			return m_PetDeathEffect;
		}
	}
	public string DeathSfxSlots
	{
		get
		{
			if (m_DeathSfxSlots_ba_pos != -2)
			{
				if (m_DeathSfxSlots_ba_pos == -1)
				{
					m_DeathSfxSlots = "";//offset is -1, meaning empty
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_DeathSfxSlots_ba_pos;
					m_DeathSfxSlots = ba.Read_string();
				}
				m_DeathSfxSlots_ba_pos = -2;
			}
			return m_DeathSfxSlots;
		}
	}
	public string PetInfo
	{
		get
		{
			if (m_PetInfo_ba_pos != -2)
			{
				if (m_PetInfo_ba_pos == -1)
				{
					m_PetInfo = "";//offset is -1, meaning empty
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_PetInfo_ba_pos;
					m_PetInfo = ba.Read_string();
				}
				m_PetInfo_ba_pos = -2;
			}
			return m_PetInfo;
		}
	}
	public string PutoutInfo
	{
		get
		{
			return m_PutoutInfo;
		}
	}
	public int PveSpeed
	{
		get
		{
			return m_PveSpeed;
		}
	}
	public int PveNormalAtk
	{
		get
		{
			return m_PveNormalAtk;
		}
	}
	public float petwarModelScale
	{
		get
		{
			return m_petwarModelScale;
		}
	}
	public int time
	{
		get
		{
			return m_time;
		}
	}
	public float Combatcoefficient
	{
		get
		{
			return m_Combatcoefficient;
		}
	}
	public int score
	{
		get
		{
			return m_score;
		}
	}
	public int[] need_fragment
	{
		get
		{
			return m_need_fragment;
		}
	}
	public float base_Multi
	{
		get
		{
			return m_base_Multi;
		}
	}
	public float quality_Multi
	{
		get
		{
			return m_quality_Multi;
		}
	}
	public float MaxHP_Multi
	{
		get
		{
			return m_MaxHP_Multi;
		}
	}
	public float PhysicalAttack_Multi
	{
		get
		{
			return m_PhysicalAttack_Multi;
		}
	}
	public float MagicAttack_Multi
	{
		get
		{
			return m_MagicAttack_Multi;
		}
	}
	public float PhysicalDefence_Multi
	{
		get
		{
			return m_PhysicalDefence_Multi;
		}
	}
	public float MagicDefence_Multi
	{
		get
		{
			return m_MagicDefence_Multi;
		}
	}
	public float CriticalLevel_Multi
	{
		get
		{
			return m_CriticalLevel_Multi;
		}
	}
	public float CriticalResistLevel_Multi
	{
		get
		{
			return m_CriticalResistLevel_Multi;
		}
	}
	public float CriticalDamageLevel_Multi
	{
		get
		{
			return m_CriticalDamageLevel_Multi;
		}
	}
	public float TenaciousLevel_Multi
	{
		get
		{
			return m_TenaciousLevel_Multi;
		}
	}
	public float HitLevel_Multi
	{
		get
		{
			return m_HitLevel_Multi;
		}
	}
	public float DodgeLevel_Multi
	{
		get
		{
			return m_DodgeLevel_Multi;
		}
	}
	public float ArmorPenetrationLevel_Multi
	{
		get
		{
			return m_ArmorPenetrationLevel_Multi;
		}
	}
	public int HPRecover_Multi
	{
		get
		{
			return m_HPRecover_Multi;
		}
	}
	public int MPRecover_Multi
	{
		get
		{
			return m_MPRecover_Multi;
		}
	}
	public float Mankmodescale
	{
		get
		{
			return m_Mankmodescale;
		}
	}
	public int[][] rarePro
	{
		get
		{
			return m_rarePro;
		}
	}
	public int RunSpeed
	{
		get
		{
			return m_RunSpeed;
		}
	}
	public float MasterAdd
	{
		get
		{
			return m_MasterAdd;
		}
	}
	public float PetToMaster
	{
		get
		{
			return m_PetToMaster;
		}
	}
	public float IdlePetToMaster
	{
		get
		{
			return m_IdlePetToMaster;
		}
	}
	public int Ifaddbattle
	{
		get
		{
			return m_Ifaddbattle;
		}
	}
	public float HpMulti
	{
		get
		{
			return m_HpMulti;
		}
	}
	public int PhycDefMulti
	{
		get
		{
			return m_PhycDefMulti;
		}
	}
	public float HolyDefMulti
	{
		get
		{
			return m_HolyDefMulti;
		}
	}
	public int ShadDefMulti
	{
		get
		{
			return m_ShadDefMulti;
		}
	}
	public float EleDefMulti
	{
		get
		{
			return m_EleDefMulti;
		}
	}
	public float PhycDamMulti
	{
		get
		{
			return m_PhycDamMulti;
		}
	}
	public float HolyDamMulti
	{
		get
		{
			return m_HolyDamMulti;
		}
	}
	public float ShadDamMulti
	{
		get
		{
			return m_ShadDamMulti;
		}
	}
	public float EleDamMulti
	{
		get
		{
			return m_EleDamMulti;
		}
	}
	public float PriProp_SkillMinusCDFactor
	{
		get
		{
			return m_PriProp_SkillMinusCDFactor;
		}
	}
	public int showpanel
	{
		get
		{
			return m_showpanel;
		}
	}

	#region core

	/// <summary>
	/// Linear scan of arrID, so the cost of a lookup grows with the row count. With duplicate ids
	/// the first row in file order wins, and an unknown id returns null. A found row is parsed on
	/// first request and then kept in arrData.
	/// </summary>
	public static DataRow Get(int v)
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
	/// <summary>
	/// Parses every row first, then returns the internal array itself. Any change a caller makes to
	/// it is seen by all later callers.
	/// </summary>
	public static DataRow[] GetAll()
	{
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
	/// Returns true on every path. The counter check skips the loop once there have been as many
	/// reads as rows. For example, with 3 rows and 2 already read, the loop runs and parses only
	/// the one entry still null.
	/// </summary>
	public static bool CacheAll()
	{
		if (readedRowCount >= _rowCount)
		{
			return true;
		}

		for (int i = 0; i < _rowCount; i++)
		{
			if (arrData[i] == null)
			{
				ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
		}
		return true;
	}

	/// <summary>
	/// Drops the parsed rows and the read counter but keeps arrID, arrRowDataPosition and the
	/// offsets. Because arrData is null afterwards, FillBinary has to run again before Get or
	/// CacheAll index into it.
	/// </summary>
	internal static void Clear()
	{
		arrData=null;
		readedRowCount = 0;
	}
	/// <summary>
	/// Reads this table's header from ba and leaves ba just past the table, so the next table can
	/// be read from the same buffer. The order is: row count, string section size and bytes, a
	/// key-column flag, one int that is skipped, an id and data position for each row, then the row
	/// data size and bytes.
	/// </summary>
	internal static void FillBinary(ByteArray ba)
	{
		_rowCount = ba.Read_int();
		int stringDataSize = ba.Read_int();
		// Records where the strings start before skipping over them, because the string getters
		// seek back here later.
		stringDataOffset = ba.position;
		ba.position += stringDataSize;
		hasKeyColumn = ba.Read_int() == 1;
		ba.Read_int();

		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		// Rows start out null and are parsed on demand.
		arrData = new DataRow[_rowCount];
		for (int i = 0; i < _rowCount; i++)
		{
			arrID[i] = ba.Read_int();
			arrRowDataPosition[i] = ba.Read_int();
		}
		int tableDataSize = ba.Read_int();
		tableDataOffset = ba.position;

		ba.position += tableDataSize;
	}

	/// <summary>
	/// Looks up the id and data position for a row index and forwards them to the full overload.
	/// </summary>
	static void ReadRow(int rowIndex)
	{
		ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
	}
	/// <summary>
	/// Builds one row from ConfigManager.baAll rather than from the buffer given to FillBinary. The
	/// offsets recorded there are therefore treated as positions in baAll.
	/// </summary>
	static void ReadRow(int id, int rowIndex, int dataPosition)
	{
		if (tableDataOffset == -1)
		{
			return;
		}
		// The counter is incremented on every call, so reading the same index twice counts twice.
		// Get and CacheAll only call this for null entries.
		readedRowCount++;
		ByteArray ba = ConfigManager.baAll;
		// Example: with tableDataOffset 500 and a data position of 64, the row's columns start at
		// 564.
		ba.position = tableDataOffset + dataPosition;
		DataRow data = new DataRow();
		arrData[rowIndex] = data;
		// The id comes from the index built by FillBinary, so the row bytes begin with the next
		// column.
		data.m_PetID = id;
		// The reads below must follow the binary column order exactly. One wrong or missing read
		// shifts every later column.
		data.m_PetName = ba.Read_localize();
		data.m_PetModelID = ba.Read_int();
		data.m_PetModelScale = ba.Read_float();
		data.m_MountModelID = ba.Read_int();
		data.m_MonsterID = ba.Read_int();
		data.m_PetHeadIco = ba.Read_int();
		data.m_UIModelScale = ba.Read_float();
		data.m_petpanelDisplay = ba.Read_int();
		data.m_showmodel = ba.Read_int();
		data.m_PetType = ba.Read_int();
		data.m_DoubleType = ba.Read_int();
		data.m_prosType = ba.Read_int();
		data.m_MountSpeed = ba.Read_int();
		data.m_AnimSpeedScale = ba.Read_float();
		data.m_MainProp = ba.Read_int();
		data.m_AtkDelay = ba.Read_int();
		data.m_Tough = ba.Read_float();
		data.m_BaseSkill = ba.Read_int_array();
		data.m_AddSkill = ba.Read_int_array();
		data.m_TalentSkill = ba.Read_int();
		data.m_TalentSkill2 = ba.Read_int_array();
		data.m_RandomSkill = ba.Read_int_array();
		data.m_SkillOpen = ba.Read_int_array_2d();
		data.m_PetBorn = ba.Read_int_array();
		data.m_reborn_scale = ba.Read_float_array();
		// Columns stored as string-section offsets stay unresolved here, and their getters decode
		// them later.
		data.m_reborn_effect_ba_pos = ba.Read_int();
		data.m_reborn_effect_bone = ba.Read_int();
		data.m_reborn_effect_scale = ba.Read_float();
		data.m_Petquality = ba.Read_int();
		data.m_EnhCost = ba.Read_int();
		data.m_avatar = ba.Read_int_array_2d();
		data.m_stronger = ba.Read_int_array();
		data.m_strongervalue = ba.Read_float();
		data.m_PetApperEffect_ba_pos = ba.Read_int();
		data.m_ApperSfxSlots_ba_pos = ba.Read_int();
		data.m_PetDeathEffect_ba_pos = ba.Read_int();
		data.m_DeathSfxSlots_ba_pos = ba.Read_int();
		data.m_PetInfo_ba_pos = ba.Read_int();
		// Like PetName, this is read as a localized value immediately instead of as an offset.
		data.m_PutoutInfo = ba.Read_localize();
		data.m_PveSpeed = ba.Read_int();
		data.m_PveNormalAtk = ba.Read_int();
		data.m_petwarModelScale = ba.Read_float();
		data.m_time = ba.Read_int();
		data.m_Combatcoefficient = ba.Read_float();
		data.m_score = ba.Read_int();
		data.m_need_fragment = ba.Read_int_array();
		data.m_base_Multi = ba.Read_float();
		data.m_quality_Multi = ba.Read_float();
		data.m_MaxHP_Multi = ba.Read_float();
		data.m_PhysicalAttack_Multi = ba.Read_float();
		data.m_MagicAttack_Multi = ba.Read_float();
		data.m_PhysicalDefence_Multi = ba.Read_float();
		data.m_MagicDefence_Multi = ba.Read_float();
		data.m_CriticalLevel_Multi = ba.Read_float();
		data.m_CriticalResistLevel_Multi = ba.Read_float();
		data.m_CriticalDamageLevel_Multi = ba.Read_float();
		data.m_TenaciousLevel_Multi = ba.Read_float();
		data.m_HitLevel_Multi = ba.Read_float();
		data.m_DodgeLevel_Multi = ba.Read_float();
		data.m_ArmorPenetrationLevel_Multi = ba.Read_float();
		data.m_HPRecover_Multi = ba.Read_int();
		data.m_MPRecover_Multi = ba.Read_int();
		data.m_Mankmodescale = ba.Read_float();
		data.m_rarePro = ba.Read_int_array_2d();
		data.m_RunSpeed = ba.Read_int();
		data.m_MasterAdd = ba.Read_float();
		data.m_PetToMaster = ba.Read_float();
		data.m_IdlePetToMaster = ba.Read_float();
		data.m_Ifaddbattle = ba.Read_int();
		data.m_HpMulti = ba.Read_float();
		data.m_PhycDefMulti = ba.Read_int();
		data.m_HolyDefMulti = ba.Read_float();
		data.m_ShadDefMulti = ba.Read_int();
		data.m_EleDefMulti = ba.Read_float();
		data.m_PhycDamMulti = ba.Read_float();
		data.m_HolyDamMulti = ba.Read_float();
		data.m_ShadDamMulti = ba.Read_float();
		data.m_EleDamMulti = ba.Read_float();
		data.m_PriProp_SkillMinusCDFactor = ba.Read_float();
		data.m_showpanel = ba.Read_int();
		// Runs last, once m_SkillOpen has been set.
		ParseEx(data);
	}
	#endregion

	// 技能条件表
	public Dictionary<int,int> SkillOpenDict {get {return m_SkillOpenDict;}}
	public string modelPath{
		get{
			// Passes the fixed prefab prefix and PetModelID as decimal text to
			// StringUtils.CombineString. The result is rebuilt on every read, not cached.
			return Common.StringUtils.CombineString("Prefab/role/monster/m_",PetModelID.ToString());
		}
	}
	public string mountModelPath{
		get{
			// Same as modelPath, but built from MountModelID.
			return Common.StringUtils.CombineString("Prefab/role/monster/m_",MountModelID.ToString());			
		}
	}
	//获得宠物。
	public static Database.Cfgpet GetPet(int itemid)
	{
		if (!CacheAll())
		{
            return null;
		}
		
		// Every row is parsed first. The lookup then returns the first pet in row order that
		// matches, or null if none does.
		Database.Cfgpet[] pets = Cfgpet.GetAll();
		foreach(Database.Cfgpet pet in pets)
		{
            // Compares only the first fragment entry. The length check skips pets whose
            // need_fragment is empty.
            if (pet.need_fragment.Length > 0 && pet.need_fragment[0] == itemid)
            {
				return pet;
			}
		}
		return null;
	}
		//获得宠物。
	public static Database.Cfgpet GetPetByMonsterID(int id)
	{
		if (!CacheAll())
		{
            return null;
		}
		
		// Parses every row, then returns the first pet in row order whose MonsterID equals id, or
		// null.
		Database.Cfgpet[] pets = Cfgpet.GetAll();
		foreach(Database.Cfgpet pet in pets)
		{
            if (pet.MonsterID == id)
            {
				return pet;
			}
		}
		return null;
	}
}
}
