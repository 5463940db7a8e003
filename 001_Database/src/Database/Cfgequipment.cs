/*
 * Loads the main equipment table from the shared config buffer and decodes each row on demand.
 * ReadRow reads the columns in order and then calls ParseEx. ParseEx derives three things for the
 * row: a two-column item jump grid, a pair of property counts, and a two-slot model list. It also
 * registers the row in dictCfg by ID. The off-hand model string is stored only as an offset into
 * the string block and is read when it is first accessed. GetFromDict decodes every row before its
 * lookup. Clear empties both the row cache and the dictionary.
 */
using System;
using System.Collections.Generic;
namespace Database
{
	public class Cfgequipment
	{
		public const string fileName = "equipment";
		public int ID{get{ return m_ID;}}
		public string Name{get{ return m_Name;}}
		public int QualityType{get{ return m_QualityType;}}
		public int Type{get{ return m_Type;}}
		public int SubType{get{ return m_SubType;}}
		public int LevelGroup{get{ return m_LevelGroup;}}
		public int EquipLevel{get{ return m_EquipLevel;}}
		public int ItemLevel{get{ return m_ItemLevel;}}
		public int Class{get{ return m_Class;}}
		public int PropType1{get{ return m_PropType1;}}
		public int Min1{get{ return m_Min1;}}
		public int Max1{get{ return m_Max1;}}
		public int PropType2{get{ return m_PropType2;}}
		public int Min2{get{ return m_Min2;}}
		public int Max2{get{ return m_Max2;}}
		public int PropType3{get{ return m_PropType3;}}
		public int Min3{get{ return m_Min3;}}
		public int Max3{get{ return m_Max3;}}
		public int PropType4{get{ return m_PropType4;}}
		public int Min4{get{ return m_Min4;}}
		public int Max4{get{ return m_Max4;}}
		public int PropType5{get{ return m_PropType5;}}
		public int Min5{get{ return m_Min5;}}
		public int Max5{get{ return m_Max5;}}
		public int[] ExUniqAffix{get{ return m_ExUniqAffix;}}
		public int UniqTierID{get{ return m_UniqTierID;}}
		public int TierBonusID{get{ return m_TierBonusID;}}
		public int normal_comboSkill{get{ return m_normal_comboSkill;}}
		public int[][] Race{get{ return m_Race;}}
		public int Icon{get{ return m_Icon;}}
		public string[] Model{get{ return m_Model;}}
		/// <summary>
		/// Resolves the off-hand model string lazily. The offset that ReadRow stored is replaced by
		/// -2 once the string has been read, so later calls return the cached value.
		/// </summary>
		public string Offhand_Model
		{
			get {
				if(m_Offhand_Model_ba_pos != -2)
				{
					// The value -1 marks a row with no off-hand model, and that row gets an empty
					// string.
					if (m_Offhand_Model_ba_pos == -1)
						m_Offhand_Model = "";
					else
			        {
				        ByteArray ba = ConfigManager.baAll;
				        // The offset is relative to the string block that FillBinary skipped. This
				        // read moves the shared buffer's position.
				        ba.position = stringDataOffset + m_Offhand_Model_ba_pos;
				        m_Offhand_Model = ba.Read_string();
			        }
			        m_Offhand_Model_ba_pos = -2;
				}
				return m_Offhand_Model;
			}
		}
		public int[] Randomprop{get{ return m_Randomprop;}}
		public int Skill1{get{ return m_Skill1;}}
		public int MinLevel1{get{ return m_MinLevel1;}}
		public int MaxLevel1{get{ return m_MaxLevel1;}}
		public int Skill2{get{ return m_Skill2;}}
		public int MinLevel2{get{ return m_MinLevel2;}}
		public int MaxLevel2{get{ return m_MaxLevel2;}}
		public int[] enchantitem1{get{ return m_enchantitem1;}}
		public int[] enchantitem2{get{ return m_enchantitem2;}}
		public int weight{get{ return m_weight;}}
		public int baozhu{get{ return m_baozhu;}}
		public int usefulLife{get{ return m_usefulLife;}}
		public string Description{get{ return m_Description;}}
		public string Explain{get{ return m_Explain;}}
		public int[][] material_ui{get{ return m_material_ui;}}
		public int[] iconclass{get{ return m_iconclass;}}
		public int gain{get{ return m_gain;}}
		public float battlepower_add{get{ return m_battlepower_add;}}
		public float AtkDelay{get{ return m_AtkDelay;}}
		public int ItemDifficult{get{ return m_ItemDifficult;}}
		public int VfxBase{get{ return m_VfxBase;}}
		public int need_equipit{get{ return m_need_equipit;}}
		public int[] intensifyitem1{get{ return m_intensifyitem1;}}
		public int[] intensifyitem2{get{ return m_intensifyitem2;}}
		public int MaxEnhLevel{get{ return m_MaxEnhLevel;}}
		public int showpanel{get{ return m_showpanel;}}
		public const int equipStart = 30000;
		
		int m_ID;
		string m_Name;
		int m_QualityType;
		int m_Type;
		int m_SubType;
		int m_LevelGroup;
		int m_EquipLevel;
		int m_ItemLevel;
		int m_Class;
		int m_PropType1;
		int m_Min1;
		int m_Max1;
		int m_PropType2;
		int m_Min2;
		int m_Max2;
		int m_PropType3;
		int m_Min3;
		int m_Max3;
		int m_PropType4;
		int m_Min4;
		int m_Max4;
		int m_PropType5;
		int m_Min5;
		int m_Max5;
		int[] m_ExUniqAffix;
		int m_UniqTierID;
		int m_TierBonusID;
		int m_normal_comboSkill;
		int[][] m_Race;
		int m_Icon;
		string[] m_Model;
		string m_Offhand_Model;
		/// <summary>
		/// Holds three kinds of value: an offset into the string block, -1 when there is no
		/// off-hand model, or -2 once m_Offhand_Model has been filled.
		/// </summary>
		int m_Offhand_Model_ba_pos;
		int[] m_Randomprop;
		int m_Skill1;
		int m_MinLevel1;
		int m_MaxLevel1;
		int m_Skill2;
		int m_MinLevel2;
		int m_MaxLevel2;
		int[] m_enchantitem1;
		int[] m_enchantitem2;
		int m_weight;
		int m_baozhu;
		int m_usefulLife;
		string m_Description;
		string m_Explain;
		int[][] m_material_ui;
		int[] m_iconclass;
		int m_gain;
		float m_battlepower_add;
		float m_AtkDelay;
		int m_ItemDifficult;
		int m_VfxBase;
		int m_need_equipit;
		int[] m_intensifyitem1;
		int[] m_intensifyitem2;
		int m_MaxEnhLevel;
		int m_showpanel;
		/// <summary>
		/// Set by ParseEx to one row per material_ui entry, holding that entry's first two values.
		/// </summary>
		int[,] m_itemJump;
		int[] m_propsCount;
		string[] m_models;
		/// <summary>
		/// Runs once per decoded row, after every column has been read. This order matters because
		/// the Offhand_Model access below moves the shared buffer's position.
		/// </summary>
		static void ParseEx(Cfgequipment data)
		{
			{
				int count = data.material_ui.Length;
				data.m_itemJump = new int[count, 2];
				for (int i = 0; i < count; ++i)
				{
					// An entry with fewer than two values leaves that row of the grid at 0, 0.
					if (data.material_ui[i].Length >= 2)
					{
						data.m_itemJump[i, 0] = data.material_ui[i][0];
						data.m_itemJump[i, 1] = data.material_ui[i][1];
					}
				}
			}
			int pcount = data.ExUniqAffix.Length;
			// propsCount is set only when ExUniqAffix has exactly two values. For any other length
			// it stays null.
			if (pcount == 2)
			{
				data.m_propsCount = new int[2];
				data.m_propsCount[0] = data.ExUniqAffix[0];
				data.m_propsCount[1] = data.ExUniqAffix[1];
			}
			data.m_models = new string[2];
			// With Type 0 and a single model, slot 0 holds that model and slot 1 holds the
			// off-hand model. With Type 3 and two models, the Model array itself is used. Any
			// other case leaves m_models null, and then GetBodyName and GetWeaponName return an
			// empty string.
			if(data.m_Type == 0 && data.Model.Length == 1)
			{
				data.m_models[0] = data.Model[0];
				data.m_models[1] = data.Offhand_Model;
			}
			else if(data.m_Type == 3 && data.Model.Length == 2)
			{
				data.m_models = data.Model;
			}
			else
			{
				data.m_models = null;
			}
			// Only the first row decoded for a given ID goes into dictCfg. A later duplicate stays
			// in arrData but cannot be reached through GetFromDict.
			if(!dictCfg.ContainsKey( data.m_ID))
			{
				dictCfg.Add(data.m_ID, data);
			}
		}
		public int[,] ItemJump
		{
			get { return m_itemJump; }
		}
		public int[] propsCount
		{
			get {
				return m_propsCount;
			}
		}
		/// <summary>
		/// Only sex values 0 and 1 index m_models. Any other value, or an empty or null entry,
		/// gives an empty string.
		/// </summary>
		public string GetBodyName(int sex)
		{
			if(m_models != null)
			{
				if (sex > 1 || sex < 0)
				{
					return string.Empty;
				}
				if (!string.IsNullOrEmpty(m_models[sex]))
				{
					return m_models[sex];
				}
			}
			return string.Empty;
		}
		public string GetWeaponName(bool isRight)
		{
			if(m_models != null)
			{
				// Subtypes 4 and 5 swap the slots. For them, isRight true reads m_models[1], while
				// for every other subtype isRight true reads m_models[0].
				if (m_SubType == 4 || m_SubType == 5)
				{
					return m_models[isRight ? 1 : 0];
				}
				return m_models[isRight ? 0 : 1];
			}
			return string.Empty;
		}
		
		static void ClearEx()
		{
			dictCfg.Clear();
		}
		static int readedRowCount = 0;
		static int tableDataOffset = -1;
		static int stringDataOffset = -1;
		/// <summary>
		/// Filled by ParseEx as rows are decoded, so it is complete only after CacheAll. ClearEx
		/// empties it.
		/// </summary>
		private static Dictionary<int, Cfgequipment> dictCfg = new Dictionary<int, Cfgequipment>();
		public static Cfgequipment GetFromDict(int id)
		{
			// CacheAll decodes any rows not yet read, so every ID in the table is in dictCfg
			// before the lookup. Rows already decoded through Get were registered when they were
			// first read.
			if(!CacheAll())
			{
				return null;
			}
			if (dictCfg.ContainsKey(id))
			{
				return dictCfg[id];
			}
			return null;
		}

		static Cfgequipment[] arrData;
		static int _rowCount;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		public static Cfgequipment Get(int v)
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
		public static Cfgequipment[] GetAll()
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
			// The dictionary is cleared together with the row cache so that it holds no instances
			// from an earlier load.
			ClearEx();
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
			arrData = new Cfgequipment[_rowCount];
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
			Cfgequipment data = new Cfgequipment();
			arrData[rowIndex] = data;
			data.m_ID = id;
			data.m_Name = ba.Read_localize();
			data.m_QualityType = ba.Read_int();
			data.m_Type = ba.Read_int();
			data.m_SubType = ba.Read_int();
			data.m_LevelGroup = ba.Read_int();
			data.m_EquipLevel = ba.Read_int();
			data.m_ItemLevel = ba.Read_int();
			data.m_Class = ba.Read_int();
			data.m_PropType1 = ba.Read_int();
			data.m_Min1 = ba.Read_int();
			data.m_Max1 = ba.Read_int();
			data.m_PropType2 = ba.Read_int();
			data.m_Min2 = ba.Read_int();
			data.m_Max2 = ba.Read_int();
			data.m_PropType3 = ba.Read_int();
			data.m_Min3 = ba.Read_int();
			data.m_Max3 = ba.Read_int();
			data.m_PropType4 = ba.Read_int();
			data.m_Min4 = ba.Read_int();
			data.m_Max4 = ba.Read_int();
			data.m_PropType5 = ba.Read_int();
			data.m_Min5 = ba.Read_int();
			data.m_Max5 = ba.Read_int();
			data.m_ExUniqAffix = ba.Read_int_array();
			data.m_UniqTierID = ba.Read_int();
			data.m_TierBonusID = ba.Read_int();
			data.m_normal_comboSkill = ba.Read_int();
			data.m_Race = ba.Read_int_array_2d();
			data.m_Icon = ba.Read_int();
			data.m_Model = ba.Read_string_array();
			// Only the string offset is read here. The text itself is read later by the
			// Offhand_Model getter.
			data.m_Offhand_Model_ba_pos = ba.Read_int();
			data.m_Randomprop = ba.Read_int_array();
			data.m_Skill1 = ba.Read_int();
			data.m_MinLevel1 = ba.Read_int();
			data.m_MaxLevel1 = ba.Read_int();
			data.m_Skill2 = ba.Read_int();
			data.m_MinLevel2 = ba.Read_int();
			data.m_MaxLevel2 = ba.Read_int();
			data.m_enchantitem1 = ba.Read_int_array();
			data.m_enchantitem2 = ba.Read_int_array();
			data.m_weight = ba.Read_int();
			data.m_baozhu = ba.Read_int();
			data.m_usefulLife = ba.Read_int();
			data.m_Description = ba.Read_localize();
			data.m_Explain = ba.Read_localize();
			data.m_material_ui = ba.Read_int_array_2d();
			data.m_iconclass = ba.Read_int_array();
			data.m_gain = ba.Read_int();
			data.m_battlepower_add = ba.Read_float();
			data.m_AtkDelay = ba.Read_float();
			data.m_ItemDifficult = ba.Read_int();
			data.m_VfxBase = ba.Read_int();
			data.m_need_equipit = ba.Read_int();
			data.m_intensifyitem1 = ba.Read_int_array();
			data.m_intensifyitem2 = ba.Read_int_array();
			data.m_MaxEnhLevel = ba.Read_int();
			data.m_showpanel = ba.Read_int();
			// Runs after the last column has been read, so that ParseEx's own reads on the shared
			// buffer do not disturb the column reads above.
			ParseEx(data);
		}

	}
}
