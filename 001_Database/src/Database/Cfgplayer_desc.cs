/*
 * Keeps player career rows from a binary blob: FillBinary indexes the rows, and Get, CacheAll and
 * the static career helpers decode them lazily from ConfigManager.baAll. ReadRow reads every
 * column in a fixed order. For some string columns it keeps only an offset, and their getters
 * resolve that offset into the shared string block on first access and cache the result. After
 * each row is read, ParseEx derives helper fields: base model and weapon name pairs, a four-slot
 * description array, and display and camera positions and rotations as Vector3 pairs. Career IDs
 * are treated as three-digit numbers: the hundreds digit is the main career, the tens digit the
 * stage or branch, and the units digit the level within it.
 */
using System.Collections.Generic;

using Common;
using UnityEngine;

namespace Database
{
    public class Cfgplayer_desc
    {
        public const string fileName = "player_desc";
		private static Cfgplayer_desc[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;		
		private static int stringDataOffset = -1;
		private int m_id;
		private string m_name;
		private string m_desc_human;
		private string m_desc_spirit;
		private float[] m_show_para;
		private int m_weapon;
		private int m_zhanli_limit;
		private int m_level_limit;
		private int m_task_need;
		/// <summary>
		/// Each *_ba_pos field holds an offset into the string block, or -1 for an empty string, or
		/// 0xfffffffe once the matching getter has resolved and cached the string.
		/// </summary>
		private string m_career_card; private int m_career_card_ba_pos;
		private int[][] m_item_cost;
		private int[][] m_gift;
		private int m_WingLevel;
		private int[] m_showEquips;
		private int[] m_showRace;
		private int m_showHead;
		private int[][] m_DIYBody;
		private int[][] m_DIYWeapon;
		private string m_base_weapon; private int m_base_weapon_ba_pos;
		private string m_base_offhand; private int m_base_offhand_ba_pos;
		private string[] m_base_body;
		private int m_base_head;
		private string m_vfx_1; private int m_vfx_1_ba_pos;
		private string m_vfx_2; private int m_vfx_2_ba_pos;
		private string m_vfx_3; private int m_vfx_3_ba_pos;
		private float m_MoveSpeed;
		private int m_stamina;
		private int[] m_Equip;
		private int m_comboSkillID;
		private string m_BaseSkill; private int m_BaseSkill_ba_pos;
		private int[] m_BornSkill;
		private string m_player_switch; private int m_player_switch_ba_pos;
		private int m_prime_attribute;
		private int m_prime_energy;
		private int m_prime_energy_restore;
		private float[][] m_position1;
		private float[][] m_position2;
		private float[][] m_c_position1;
		private float[][] m_c_position2;
		private string m_transfer_music; private int m_transfer_music_ba_pos;

		        /// <summary>
		        /// Format string shared by the three model-path helpers; the argument fills the {0}
		        /// slot.
		        /// </summary>
		        private const string ModelPathPattern = "Prefab/role/{0}";

        /// <summary>
        /// Filled by ParseEx. These are the index 0/1 pairs read by GetBaseModelName and
        /// GetBaseWeaponName.
        /// </summary>
        private string[] m_baseModels;
        private string[] m_baseWeapons;

        /// <summary>
        /// Built by InitShowModelInfo from position1/position2 (models) and c_position1/c_position2
        /// (camera). They are left null when position1 is not two triples.
        /// </summary>
        private UnityEngine.Vector3[] m_showModelPos;
        private UnityEngine.Vector3[] m_showModelRotation;
        private UnityEngine.Vector3[] m_cameraPos;
        private UnityEngine.Vector3[] m_cameraRotation;
        public string[] m_describles;
        /// <summary>
        /// Called at the end of ReadRow, after all columns are read, because base_weapon and
        /// base_offhand move the shared ConfigManager.baAll position while resolving their strings.
        /// </summary>
        private static void ParseEx(Cfgplayer_desc data)
        {
            if (data != null)
            {
                if (data.m_baseModels == null)
                {
                    data.m_baseModels = new string[2];
                    // m_baseModels ends up as the same array as m_base_body, so its length is
                    // whatever the base_body column held.
                    data.m_baseModels = data.m_base_body;
                    data.m_baseWeapons = new string[2];
                    // Slot 0 gets the main-hand string and slot 1 the off-hand string. Reading
                    // them here resolves and caches both lazy strings.
                    data.m_baseWeapons[0] = data.base_weapon;
                    data.m_baseWeapons[1] = data.base_offhand;
                }
                SetDescribles(data);
                InitShowModelInfo(data);
            }
        }
		public int id
		{
			get { return m_id; }
		}
		public string name
		{
			get { return m_name; }
		}
		public string desc_human
		{
			get { return m_desc_human; }
		}
		public string desc_spirit
		{
			get { return m_desc_spirit; }
		}
		public float[] show_para
		{
			get { return m_show_para; }
		}
		public int weapon
		{
			get { return m_weapon; }
		}
		public int zhanli_limit
		{
			get { return m_zhanli_limit; }
		}
		public int level_limit
		{
			get { return m_level_limit; }
		}
		public int task_need
		{
			get { return m_task_need; }
		}
		/// <summary>
		/// Lazy string getter. The first call either sets an empty string (offset -1) or reads from
		/// the string block at stringDataOffset plus the stored offset. It then marks the offset
		/// resolved, so later calls return the cached value without touching the buffer. The other
		/// *_ba_pos getters below work the same way.
		/// </summary>
		public string career_card
		{ get {
			if (m_career_card_ba_pos != unchecked((int)0xfffffffe))
			{
				if (m_career_card_ba_pos == -1)
					m_career_card = "";
				else
				{
					var ba = ConfigManager.baAll;
					// This moves the shared ConfigManager.baAll position, so it must not run in
					// the middle of a sequential read from that buffer.
					ba.position = stringDataOffset + m_career_card_ba_pos;
					m_career_card = ba.Read_string();
				}
				m_career_card_ba_pos = unchecked((int)0xfffffffe);
			}
			return m_career_card;
		}}

		public int[][] item_cost
		{
			get { return m_item_cost; }
		}
		public int[][] gift
		{
			get { return m_gift; }
		}
		public int WingLevel
		{
			get { return m_WingLevel; }
		}
		public int[] showEquips
		{
			get { return m_showEquips; }
		}
		public int[] showRace
		{
			get { return m_showRace; }
		}
		public int showHead
		{
			get { return m_showHead; }
		}
		public int[][] DIYBody
		{
			get { return m_DIYBody; }
		}
		public int[][] DIYWeapon
		{
			get { return m_DIYWeapon; }
		}
		public string base_weapon
		{ get {
			if (m_base_weapon_ba_pos != unchecked((int)0xfffffffe))
			{
				if (m_base_weapon_ba_pos == -1)
					m_base_weapon = "";
				else
				{
					var ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_base_weapon_ba_pos;
					m_base_weapon = ba.Read_string();
				}
				m_base_weapon_ba_pos = unchecked((int)0xfffffffe);
			}
			return m_base_weapon;
		}}

		public string base_offhand
		{ get {
			if (m_base_offhand_ba_pos != unchecked((int)0xfffffffe))
			{
				if (m_base_offhand_ba_pos == -1)
					m_base_offhand = "";
				else
				{
					var ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_base_offhand_ba_pos;
					m_base_offhand = ba.Read_string();
				}
				m_base_offhand_ba_pos = unchecked((int)0xfffffffe);
			}
			return m_base_offhand;
		}}

		public string[] base_body
		{
			get { return m_base_body; }
		}
		public int base_head
		{
			get { return m_base_head; }
		}
		public string vfx_1
		{ get {
			if (m_vfx_1_ba_pos != unchecked((int)0xfffffffe))
			{
				if (m_vfx_1_ba_pos == -1)
					m_vfx_1 = "";
				else
				{
					var ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_vfx_1_ba_pos;
					m_vfx_1 = ba.Read_string();
				}
				m_vfx_1_ba_pos = unchecked((int)0xfffffffe);
			}
			return m_vfx_1;
		}}

		public string vfx_2
		{ get {
			if (m_vfx_2_ba_pos != unchecked((int)0xfffffffe))
			{
				if (m_vfx_2_ba_pos == -1)
					m_vfx_2 = "";
				else
				{
					var ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_vfx_2_ba_pos;
					m_vfx_2 = ba.Read_string();
				}
				m_vfx_2_ba_pos = unchecked((int)0xfffffffe);
			}
			return m_vfx_2;
		}}

		public string vfx_3
		{ get {
			if (m_vfx_3_ba_pos != unchecked((int)0xfffffffe))
			{
				if (m_vfx_3_ba_pos == -1)
					m_vfx_3 = "";
				else
				{
					var ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_vfx_3_ba_pos;
					m_vfx_3 = ba.Read_string();
				}
				m_vfx_3_ba_pos = unchecked((int)0xfffffffe);
			}
			return m_vfx_3;
		}}

		public float MoveSpeed
		{
			get { return m_MoveSpeed; }
		}
		public int stamina
		{
			get { return m_stamina; }
		}
		public int[] Equip
		{
			get { return m_Equip; }
		}
		public int comboSkillID
		{
			get { return m_comboSkillID; }
		}
		public string BaseSkill
		{ get {
			if (m_BaseSkill_ba_pos != unchecked((int)0xfffffffe))
			{
				if (m_BaseSkill_ba_pos == -1)
					m_BaseSkill = "";
				else
				{
					var ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_BaseSkill_ba_pos;
					m_BaseSkill = ba.Read_string();
				}
				m_BaseSkill_ba_pos = unchecked((int)0xfffffffe);
			}
			return m_BaseSkill;
		}}

		public int[] BornSkill
		{
			get { return m_BornSkill; }
		}
		public string player_switch
		{ get {
			if (m_player_switch_ba_pos != unchecked((int)0xfffffffe))
			{
				if (m_player_switch_ba_pos == -1)
					m_player_switch = "";
				else
				{
					var ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_player_switch_ba_pos;
					m_player_switch = ba.Read_string();
				}
				m_player_switch_ba_pos = unchecked((int)0xfffffffe);
			}
			return m_player_switch;
		}}

		public int prime_attribute
		{
			get { return m_prime_attribute; }
		}
		public int prime_energy
		{
			get { return m_prime_energy; }
		}
		public int prime_energy_restore
		{
			get { return m_prime_energy_restore; }
		}
		public float[][] position1
		{
			get{return m_position1;}
		}
		public float[][] position2
		{
			get{return m_position2;}
		}
		public float[][] c_position1
		{
			get{return m_c_position1;}
		}
		public float[][] c_position2
		{
			get{return m_c_position2;}
		}
		public string transfer_music
		{ get {
			if (m_transfer_music_ba_pos != unchecked((int)0xfffffffe))
			{
				if (m_transfer_music_ba_pos == -1)
					m_transfer_music = "";
				else
				{
					var ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_transfer_music_ba_pos;
					m_transfer_music = ba.Read_string();
				}
				m_transfer_music_ba_pos = unchecked((int)0xfffffffe);
			}
			return m_transfer_music;
		}}



		/// <summary>
		/// Linear scan of the key index. The first row with that ID is decoded on first request and
		/// cached in arrData, and an unknown ID gives null.
		/// </summary>
		public static Cfgplayer_desc Get(int v)
		{ 
			for(int i = 0; i < _rowCount; ++i)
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
		public static Cfgplayer_desc[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		public static int rowCount
		{
			get { return _rowCount; }
		}
		/// <summary>
		/// 无条件地读取所有数据，以提高效率
		/// </summary>
		public static bool CacheAll()
		{
			// readedRowCount goes up once per ReadRow call, so reaching the row count means every
			// row exists and the scan can be skipped.
			if (readedRowCount >= _rowCount)
				return true;

			for (int i = 0; i < _rowCount; ++i)
			{
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}

		/// <summary>
		/// 清空数据
		/// </summary>
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;

		}
		/// <summary>
		/// 将binary装入内存，注意装入后position不可变
		/// </summary>
		/// <param name="ba"></param>
		internal static void FillBinary(ByteArray ba)
		{
			// Reads the row count and string-block size, then skips the string block after
			// recording its start. Next come the key-column flag, the index size and one (id, row
			// offset) pair per row. Finally it skips the table block after recording its start,
			// leaving ba just past this table.
			_rowCount = ba.Read_int();
			int nStringDataSize = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += nStringDataSize;

			hasKeyColumn = ba.Read_int() == 1;
			// The index size is read only to advance past it.
			ba.Read_int();

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgplayer_desc[_rowCount];

			for (int i = 0; i < _rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}

			int nTableDataSize = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += nTableDataSize;

		}
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
			{
				return;
			}
			readedRowCount++;

			var ba = ConfigManager.baAll;
			// Row offsets are relative to the table block start recorded in FillBinary. Each Read_
			// call below advances the position, so the calls must follow the table's column order
			// exactly.
			ba.position = tableDataOffset + dataPosition;

			var data = new Cfgplayer_desc();
			// The slot in arrData is filled before decoding, and ParseEx then works on this same
			// instance.
			arrData[rowIndex] = data;

			data.m_id = id;
			data.m_name = ba.Read_localize();
			data.m_desc_human = ba.Read_localize();
			data.m_desc_spirit = ba.Read_localize();
			data.m_show_para = ba.Read_float_array();
			data.m_weapon = ba.Read_int();
			data.m_zhanli_limit = ba.Read_int();
			data.m_level_limit = ba.Read_int();
			data.m_task_need = ba.Read_int();
			// Only the string-block offset is read for this column; the career_card getter fetches
			// the text on demand.
			data.m_career_card_ba_pos = ba.Read_int();
			data.m_item_cost = ba.Read_int_array_2d();
			data.m_gift = ba.Read_int_array_2d();
			data.m_WingLevel = ba.Read_int();
			data.m_showEquips = ba.Read_int_array();
			data.m_showRace = ba.Read_int_array();
			data.m_showHead = ba.Read_int();
			data.m_DIYBody = ba.Read_int_array_2d();
			data.m_DIYWeapon = ba.Read_int_array_2d();
			data.m_base_weapon_ba_pos = ba.Read_int();
			data.m_base_offhand_ba_pos = ba.Read_int();
			data.m_base_body = ba.Read_string_array();
			data.m_base_head = ba.Read_int();
			data.m_vfx_1_ba_pos = ba.Read_int();
			data.m_vfx_2_ba_pos = ba.Read_int();
			data.m_vfx_3_ba_pos = ba.Read_int();
			data.m_MoveSpeed = ba.Read_float();
			data.m_stamina = ba.Read_int();
			data.m_Equip = ba.Read_int_array();
			data.m_comboSkillID = ba.Read_int();
			data.m_BaseSkill_ba_pos = ba.Read_int();
			data.m_BornSkill = ba.Read_int_array();
			data.m_player_switch_ba_pos = ba.Read_int();
			data.m_prime_attribute = ba.Read_int();
			data.m_prime_energy = ba.Read_int();
			data.m_prime_energy_restore = ba.Read_int();
			data.m_position1 = ba.Read_float_array_2d();
			data.m_position2 = ba.Read_float_array_2d();
			data.m_c_position1 = ba.Read_float_array_2d();
			data.m_c_position2 = ba.Read_float_array_2d();
			data.m_transfer_music_ba_pos = ba.Read_int();
			// The derived fields depend on base_body, base_weapon, base_offhand, the two
			// description columns and the four position arrays read above.
			ParseEx(data);
		}
        public string[] describles
        {
            get { return m_describles; }
        }

        public UnityEngine.Vector3[] showModelPos
        {
            get { return m_showModelPos; }
        }

        public UnityEngine.Vector3[] showModelRotation
        {
            get { return m_showModelRotation; }
        }

        public UnityEngine.Vector3[] cameraPos
        {
            get { return m_cameraPos; }
        }

        public UnityEngine.Vector3[] cameraRotation
        {
            get { return m_cameraRotation; }
        }

        /// <summary>
        /// 获得模型路径
        /// </summary>
        /// <param name="model">模型名</param>
        /// <returns></returns>
        public static string GetModelPath(string model)
        {
            // For example, model "knight" gives "Prefab/role/knight".
            string str = StringUtils.newStringBuilder.AppendFormat(ModelPathPattern, model).ToString();
            return str;
        }

        /// <summary>
        /// Uses the same pattern and gives the same result format as GetModelPath; only the
        /// parameter name differs.
        /// </summary>
        public static string GetHighModelPath(string highmodel)
        {
            string str = StringUtils.newStringBuilder.AppendFormat(ModelPathPattern, highmodel).ToString();
            return str;
        }

        public static string GetChangeHighModelPath(string changehighmodel)
        {
            string str = StringUtils.newStringBuilder.AppendFormat(ModelPathPattern, changehighmodel).ToString();
            return str;
        }

        /// <summary>
        /// 根据职业 性别 得到模型名称
        /// </summary>
        /// <param name="career"></param>
        /// <param name="sex">0: 男 1：女</param>
        /// <returns></returns>
        public static string GetBaseModelName(int career, int sex)
        {
            // Decodes every row first, so the scan below sees no null entries in arrData.
            CacheAll();
            for (int i = 0; i < _rowCount; i++)
            {
                // The first row whose ID equals career wins. sex indexes m_baseModels, which is
                // the base_body array. An unmatched career gives an empty string.
                if ((career == arrData[i].m_id) && (arrData[i].m_baseModels != null))
                {
                    return arrData[i].m_baseModels[sex];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 这里设计上没办法区分双持武器
        /// </summary>
        /// <param name="career"></param>
        /// <param name="isRight">是否右手</param>
        /// <returns></returns>
        public static string GetBaseWeaponName(int career, bool isRight)
        {
            CacheAll();
            for (int i = 0; i < _rowCount; i++)
            {
                if ((career == arrData[i].m_id) && (arrData[i].m_baseWeapons != null))
                {
                    // For the two double-weapon types, the right hand reads slot 1 (the off-hand
                    // string). Otherwise the right hand reads slot 0 (the main-hand string). For
                    // example, a double-blade career with isRight true returns base_offhand.
                    if ((arrData[i].m_weapon == (int)Item.EquipType.EPTYPE_DOUBLE_BLADE)
                        || (arrData[i].m_weapon == (int)Item.EquipType.EPTYPE_DOUBLE_GUN))
                        return arrData[i].m_baseWeapons[isRight ? 1 : 0];
                    else
                        return arrData[i].m_baseWeapons[isRight ? 0 : 1];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 根据字段的信息补充 其他要用的字段
        /// </summary>
        /// <param name="data"></param>
        private static void SetDescribles(Cfgplayer_desc data)
        {
            if (data != null)
            {
                // The indexes match the race values GetCareerDesc uses: slot 1 is the human
                // description and slot 2 the spirit one. Slots 0 and 3 are empty strings.
                data.m_describles = new string[4]; //暂时先填4个
                data.m_describles[0] = "";
                data.m_describles[1] = data.desc_human;
                data.m_describles[2] = data.desc_spirit;
                data.m_describles[3] = "";
            }
        }

        private static void InitShowModelInfo(Cfgplayer_desc data)
        {
            // This requires position1 to be exactly two arrays of three floats; otherwise all four
            // Vector3 arrays stay null. In each position array, row 0 is read as a position and
            // row 1 as a rotation.
            if (data.position1 == null || data.position1.Length != 2 || data.position1[0].Length != 3 || data.position1[1].Length != 3)
                return;

            // Element 0 comes from position1 and element 1 from position2. The camera arrays use
            // the same split with c_position1 and c_position2.
            data.m_showModelPos = new UnityEngine.Vector3[2]
            {
                new UnityEngine.Vector3(data.m_position1[0][0], data.position1[0][1], data.position1[0][2]),
                new UnityEngine.Vector3(data.m_position2[0][0], data.position2[0][1], data.position2[0][2])
            };
            data.m_showModelRotation = new UnityEngine.Vector3[2]
            {
                new UnityEngine.Vector3(data.m_position1[1][0], data.position1[1][1], data.position1[1][2]),
                new UnityEngine.Vector3(data.m_position2[1][0], data.position2[1][1], data.position2[1][2])
            };

            data.m_cameraPos = new UnityEngine.Vector3[2]
             {
                new UnityEngine.Vector3(data.m_c_position1[0][0], data.m_c_position1[0][1], data.m_c_position1[0][2]),
                new UnityEngine.Vector3(data.m_c_position2[0][0], data.m_c_position2[0][1], data.m_c_position2[0][2])
             };
            data.m_cameraRotation = new UnityEngine.Vector3[2]
             {
                new UnityEngine.Vector3(data.m_c_position1[1][0], data.m_c_position1[1][1], data.m_c_position1[1][2]),
                new UnityEngine.Vector3(data.m_c_position2[1][0], data.m_c_position2[1][1], data.m_c_position2[1][2])
             };
        }

        /// <summary>
        /// 获得职业所有的分支 这个肯定是 3X3的
        /// </summary>
        /// <returns></returns>
        /// 
        public static int[][] GetAllCareerBranch(int career)
        {
            if (career < 100 && career > 999)
                return null;

            // The result is 3 rows by 4 columns. The row is the tens digit (branch 0–2) and the
            // column is the units digit (level 0–3). Cells with no matching career stay 0.
            int[][] careerBranch = new int[3][];
            for (int i = 0; i < 3; i++)
            {
                careerBranch[i] = new int[4];
            }

            // Example: career 213 gives main 2. Row ID 212 lands in careerBranch[1][2] and row 201
            // in careerBranch[0][1].
            int mainBranch = career / 100;
            CacheAll();

            for (int i = 0; i < _rowCount; i++)
            {
                if ((arrData[i].m_id / 100) == mainBranch)
                {
                    int cCareer = arrData[i].m_id;
                    int branch = (cCareer % 100) / 10;
                    int level = cCareer % 10;

                    careerBranch[branch][level] = cCareer;
                }
            }

            return careerBranch;
        }
        /// <summary>
        /// 获得职业的基础职业
        /// </summary>
        /// <param name="career"></param>
        /// <returns></returns>
        /// 
        public static int GetBaseCareer(int career)
        {
            // Keeps the hundreds digit and sets the rest to 01, so 213 becomes 201.
            return ((career / 100) * 100) + 1;
        }
        /// <summary>
        /// 获得所有的下一阶转职业
        /// </summary>
        /// <param name="career"></param>
        /// <returns></returns>
        /// 
        public static List<int> GetNextStageCareers(int career)
        {
            // Collects every row ID with the same hundreds digit and a tens digit one higher, in
            // table order. For example, from 201 (main 2, stage 0) it returns IDs such as 211 and
            // 221.
            List<int> ret = new List<int>();
            CacheAll();

            int _firstCareer = CalculateFirstCareer(career);
            int _cStage = CalculateCareerStage(career);

            int _nCareer = 0;
            for (int i = 0; i < _rowCount; i++)
            {
                _nCareer = arrData[i].m_id;
                if (CalculateFirstCareer(_nCareer) == _firstCareer &&
                    CalculateCareerStage(_nCareer) == _cStage + 1)
                {
                    ret.Add(_nCareer);
                }


            }
            return ret;
        }

        /// <summary>
        /// Same selection as GetNextStageCareers, but it returns the row objects instead of their
        /// IDs.
        /// </summary>
        public static List<Cfgplayer_desc> GetNextStageCareersInfo(int career)
        {
            List<Cfgplayer_desc> ret = new List<Cfgplayer_desc>();
            CacheAll();

            int _firstCareer = CalculateFirstCareer(career);
            int _cStage = CalculateCareerStage(career);

            int _nCareer = 0;
            for (int i = 0; i < _rowCount; i++)
            {
                _nCareer = arrData[i].m_id;
                if (CalculateFirstCareer(_nCareer) == _firstCareer &&
                    CalculateCareerStage(_nCareer) == _cStage + 1)
                {
                    ret.Add(arrData[i]);
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns a stage number, not a career ID. If any row of the same main career has the next
        /// stage, the result is the current stage plus one; otherwise it is the current stage. For
        /// 213, a row 221 makes the result 2.
        /// </summary>
        public static int GetNextStageByCareer(int career)
        {
            int firstCareer = CalculateFirstCareer(career);
            int curentStage = CalculateCareerStage(career);
            CacheAll();

            int _nCareer = 0;

            for (int i = 0; i < _rowCount; i++)
            {
                _nCareer = arrData[i].m_id;
                if (CalculateFirstCareer(_nCareer) == firstCareer &&
                    CalculateCareerStage(_nCareer) == curentStage + 1)
                {
                    return curentStage + 1;
                }


            }
            return curentStage;
        }


        /// <summary>
        /// Hundreds digit: 213 gives 2.
        /// </summary>
        public static int CalculateFirstCareer(int career)
        {
            return career / 100;
        }

        /// <summary>
        /// Tens digit: 213 gives 1.
        /// </summary>
        public static int CalculateCareerStage(int career)
        {
            return (career % 100) / 10;
        }
        /// <summary>
        /// Race 1 gives the human text, race 2 the spirit text, and any other value an empty
        /// string.
        /// </summary>
        public string GetCareerDesc(int race)
        {
            if (race == 1)
                return m_desc_human;
            else if (race == 2)
                return m_desc_spirit;

            return "";
        }
    }
}
