/*
 * Lazily decodes two configuration tables, map settings and map shadow colours, from one shared
 * binary buffer. FillBinary must run first: it records the row count, each row's id and data
 * offset, and where the string and row blocks start, then moves past them. Get, CacheAll and the
 * lookup helpers build row objects only on demand through ReadRow, which seeks ConfigManager.baAll
 * to the saved offset and reads fields in a fixed order. String columns keep only an offset until
 * first read. Cfgmapsetting also derives monster-element lists and schedule condition pairs per
 * row, splits its resource paths, and joins rows to CfgcopymapScheduleInit.
 */
using System;
using System.Collections.Generic;

namespace Database
{
	public class Cfgmapsetting
	{
		public const string fileName = "mapsetting";
		public int id { get { return m_id; } }
		public int type { get { return m_type; } }
		public int subtype { get { return m_subtype; } }
		/// <summary>
		/// All lazy string properties follow this pattern. The row stores an offset into the string
		/// block, where -1 means empty and -2 means already decoded. On first access an offset of,
		/// say, 40 seeks ConfigManager.baAll to stringDataOffset + 40, reads the string, caches it
		/// and sets -2, so later calls return the cached value. Because this moves the shared
		/// buffer position, it must not run while ReadRow is partway through a row.
		/// </summary>
		public string name { get { if (m_name_ba_pos != -2) { if (m_name_ba_pos == -1) { m_name = ""; } else { ByteArray ba = ConfigManager.baAll; ba.position = stringDataOffset + m_name_ba_pos; m_name = ba.Read_string(); } m_name_ba_pos = -2; } return m_name; } }
		public string desc { get { return m_desc; } }
		public string show_name { get { return m_show_name; } }
		public int Instance_group { get { return m_Instance_group; } }
		public int difficulty { get { return m_difficulty; } }
		public int rank { get { return m_rank; } }
		public string res1 { get { if (m_res1_ba_pos != -2) { if (m_res1_ba_pos == -1) { m_res1 = ""; } else { ByteArray ba = ConfigManager.baAll; ba.position = stringDataOffset + m_res1_ba_pos; m_res1 = ba.Read_string(); } m_res1_ba_pos = -2; } return m_res1; } }
		public string res2 { get { if (m_res2_ba_pos != -2) { if (m_res2_ba_pos == -1) { m_res2 = ""; } else { ByteArray ba = ConfigManager.baAll; ba.position = stringDataOffset + m_res2_ba_pos; m_res2 = ba.Read_string(); } m_res2_ba_pos = -2; } return m_res2; } }
		public string useminimap { get { if (m_useminimap_ba_pos != -2) { if (m_useminimap_ba_pos == -1) { m_useminimap = ""; } else { ByteArray ba = ConfigManager.baAll; ba.position = stringDataOffset + m_useminimap_ba_pos; m_useminimap = ba.Read_string(); } m_useminimap_ba_pos = -2; } return m_useminimap; } }
		public int cam_pitch { get { return m_cam_pitch; } }
		public int cam_yaw { get { return m_cam_yaw; } }
		public float role_direction { get { return m_role_direction; } }
		public int res3 { get { return m_res3; } }
		public int dropid { get { return m_dropid; } }
		public int equipdropid { get { return m_equipdropid; } }
		public int copyrand { get { return m_copyrand; } }
		public int playerEnter_MinLevel { get { return m_playerEnter_MinLevel; } }
		public int playerEnter_MaxLevel { get { return m_playerEnter_MaxLevel; } }
		public int pkflag { get { return m_pkflag; } }
		public int if_addkillvalue { get { return m_if_addkillvalue; } }
		public string music { get { if (m_music_ba_pos != -2) { if (m_music_ba_pos == -1) { m_music = ""; } else { ByteArray ba = ConfigManager.baAll; ba.position = stringDataOffset + m_music_ba_pos; m_music = ba.Read_string(); } m_music_ba_pos = -2; } return m_music; } }
		public string ambient { get { if (m_ambient_ba_pos != -2) { if (m_ambient_ba_pos == -1) { m_ambient = ""; } else { ByteArray ba = ConfigManager.baAll; ba.position = stringDataOffset + m_ambient_ba_pos; m_ambient = ba.Read_string(); } m_ambient_ba_pos = -2; } return m_ambient; } }
		public int WorldMapx { get { return m_WorldMapx; } }
		public int WorldMapy { get { return m_WorldMapy; } }
		public int maxnum { get { return m_maxnum; } }
		public int if_single { get { return m_if_single; } }
		public int daily_entercount { get { return m_daily_entercount; } }
		public int daily_entercount_group { get { return m_daily_entercount_group; } }
		public int daily_effectivecount { get { return m_daily_effectivecount; } }
		public int enter_Conditions { get { return m_enter_Conditions; } }
		public int enter_Conditions_Param { get { return m_enter_Conditions_Param; } }
		/// <summary>
		/// ParseEx copies each two-element row of this array into m_lstCopySubCondition. Rows of
		/// any other length stay only here.
		/// </summary>
		public int[][] scheduleConf { get { return m_scheduleConf; } }
		public int[][] parallelScheduleConf { get { return m_parallelScheduleConf; } }
		public int all_time { get { return m_all_time; } }
		public int finish_time { get { return m_finish_time; } }
		public int wait_time { get { return m_wait_time; } }
		/// <summary>
		/// GetBitPlanes compares this value with another row's id to collect the rows attached to
		/// that row.
		/// </summary>
		public int Belongto { get { return m_Belongto; } }
		public int need_view { get { return m_need_view; } }
		public int kill_thelastofus { get { return m_kill_thelastofus; } }
		public int matching { get { return m_matching; } }
		public int[][] monster_element { get { return m_monster_element; } }
		public int[][] drop_show { get { return m_drop_show; } }
		public int onevsone { get { return m_onevsone; } }
		public int Dropnum { get { return m_Dropnum; } }
		public int animation { get { return m_animation; } }
		public int daynight { get { return m_daynight; } }
		public int useVitality { get { return m_useVitality; } }
		public int attack { get { return m_attack; } }
		public int[] timestep { get { return m_timestep; } }
		public int[][] day { get { return m_day; } }
		public int[] night { get { return m_night; } }
		public int cam_yawmove { get { return m_cam_yawmove; } }
		public int map_type { get { return m_map_type; } }
		public string cutscene { get { if (m_cutscene_ba_pos != -2) { if (m_cutscene_ba_pos == -1) { m_cutscene = ""; } else { ByteArray ba = ConfigManager.baAll; ba.position = stringDataOffset + m_cutscene_ba_pos; m_cutscene = ba.Read_string(); } m_cutscene_ba_pos = -2; } return m_cutscene; } }
		public int buytime { get { return m_buytime; } }
		public int[][] buycost { get { return m_buycost; } }
		public int teamtype { get { return m_teamtype; } }
		public int fuhuo { get { return m_fuhuo; } }
		public int saferegionrange { get { return m_saferegionrange; } }
		public int checkpoint_information { get { return m_checkpoint_information; } }
		public int ImprovePower_open { get { return m_ImprovePower_open; } }
		public int distortion { get { return m_distortion; } }
		public int[][] monster_collect { get { return m_monster_collect; } }
		public int guidmonsterAndgroundPosition { get { return m_guidmonsterAndgroundPosition; } }
		public int[] worldMapHighlight { get { return m_worldMapHighlight; } }
		public int auto_battle { get { return m_auto_battle; } }
		public int resurrection_times { get { return m_resurrection_times; } }
		public int fuhuotype { get { return m_fuhuotype; } }
		public int[] fuhuo_CD { get { return m_fuhuo_CD; } }
		public int[] fuhuo_costreward { get { return m_fuhuo_costreward; } }
		public int[] fuhuo_cost { get { return m_fuhuo_cost; } }

		/// <summary>
		/// This is a linear scan of the id column, so cost grows with row count, and the first row
		/// with a matching id wins. The row is decoded on first request and cached in arrData. An
		/// unknown id returns null, as does any id before FillBinary has run, since _rowCount is
		/// then 0.
		/// </summary>
		public static Cfgmapsetting Get(int v)
		{
			for (int rowIndex = 0; rowIndex < _rowCount; rowIndex++)
			{
				if (arrID[rowIndex] == v)
				{
					if (arrData[rowIndex] == null) ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
					return arrData[rowIndex];
				}
			}
			return null;
		}

		/// <summary>
		/// Forces every row to be decoded, then returns the internal cache array itself rather than
		/// a copy, so a caller writing into its slots changes what later lookups see.
		/// </summary>
		public static Cfgmapsetting[] GetAll() { CacheAll(); return arrData; }

		public static int rowCount { get { return _rowCount; } }

		/// <summary>
		/// readedRowCount counts decoded rows, and once it reaches _rowCount the scan is skipped.
		/// Otherwise only slots that are still null are decoded, so rows already fetched through
		/// Get are not read twice.
		/// </summary>
		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount) return true;

			for (int rowIndex = 0; rowIndex < _rowCount; rowIndex++)
			{
				if (arrData[rowIndex] == null) ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
			}
			return true;
		}

		/// <summary>
		/// Drops the decoded rows and resets the decode count, but keeps _rowCount, arrID and the
		/// offsets. FillBinary therefore has to run again before Get or CacheAll touch arrData.
		/// </summary>
		internal static void Clear() { arrData = null; readedRowCount = 0; }

		/// <summary>
		/// Reads the header in this order: row count, string block length, and the string block
		/// itself, whose start is kept in stringDataOffset before it is skipped. Next come a
		/// key-column flag, one more int whose value is not kept, one id and row-offset pair per
		/// row, and the row block length, with the block start kept in tableDataOffset. No row is
		/// decoded here, and the position ends just past this table's data.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int strLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += strLen;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgmapsetting[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataLen = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataLen;
		}

		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		/// <summary>
		/// Decodes one row starting at tableDataOffset + dataPosition. Every Read_ call advances
		/// the shared position, so the reads below must follow the row layout exactly; adding,
		/// removing or reordering one shifts every later field. While tableDataOffset is still -1
		/// it returns without creating anything, leaving the slot null. ParseEx runs last because
		/// it needs monster_element and scheduleConf already read.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1) return;
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfgmapsetting data = new Cfgmapsetting();
			arrData[rowIndex] = data;
			// The id is not stored in the row data; it comes from the header's id column.
			data.m_id = id;
			data.m_type = ba.Read_int();
			data.m_subtype = ba.Read_int();
			// String columns store only their string-block offset here, and the property resolves
			// it on first use.
			data.m_name_ba_pos = ba.Read_int();
			// The two localized columns are decoded right away with Read_localize, unlike the
			// offset-based string columns.
			data.m_desc = ba.Read_localize();
			data.m_show_name = ba.Read_localize();
			data.m_Instance_group = ba.Read_int();
			data.m_difficulty = ba.Read_int();
			data.m_rank = ba.Read_int();
			data.m_res1_ba_pos = ba.Read_int();
			data.m_res2_ba_pos = ba.Read_int();
			data.m_useminimap_ba_pos = ba.Read_int();
			data.m_cam_pitch = ba.Read_int();
			data.m_cam_yaw = ba.Read_int();
			data.m_role_direction = ba.Read_float();
			data.m_res3 = ba.Read_int();
			data.m_dropid = ba.Read_int();
			data.m_equipdropid = ba.Read_int();
			data.m_copyrand = ba.Read_int();
			data.m_playerEnter_MinLevel = ba.Read_int();
			data.m_playerEnter_MaxLevel = ba.Read_int();
			data.m_pkflag = ba.Read_int();
			data.m_if_addkillvalue = ba.Read_int();
			data.m_music_ba_pos = ba.Read_int();
			data.m_ambient_ba_pos = ba.Read_int();
			data.m_WorldMapx = ba.Read_int();
			data.m_WorldMapy = ba.Read_int();
			data.m_maxnum = ba.Read_int();
			data.m_if_single = ba.Read_int();
			data.m_daily_entercount = ba.Read_int();
			data.m_daily_entercount_group = ba.Read_int();
			data.m_daily_effectivecount = ba.Read_int();
			data.m_enter_Conditions = ba.Read_int();
			data.m_enter_Conditions_Param = ba.Read_int();

			data.m_scheduleConf = ba.Read_int_array_2d();
			data.m_parallelScheduleConf = ba.Read_int_array_2d();
			data.m_all_time = ba.Read_int();
			data.m_finish_time = ba.Read_int();
			data.m_wait_time = ba.Read_int();
			data.m_Belongto = ba.Read_int();
			data.m_need_view = ba.Read_int();
			data.m_kill_thelastofus = ba.Read_int();
			data.m_matching = ba.Read_int();
			data.m_monster_element = ba.Read_int_array_2d();
			data.m_drop_show = ba.Read_int_array_2d();
			data.m_onevsone = ba.Read_int();
			data.m_Dropnum = ba.Read_int();
			data.m_animation = ba.Read_int();
			data.m_daynight = ba.Read_int();
			data.m_useVitality = ba.Read_int();
			data.m_attack = ba.Read_int();
			data.m_timestep = ba.Read_int_array();
			data.m_day = ba.Read_int_array_2d();
			data.m_night = ba.Read_int_array();
			data.m_cam_yawmove = ba.Read_int();
			data.m_map_type = ba.Read_int();
			data.m_cutscene_ba_pos = ba.Read_int();
			data.m_buytime = ba.Read_int();
			data.m_buycost = ba.Read_int_array_2d();
			data.m_teamtype = ba.Read_int();
			data.m_fuhuo = ba.Read_int();
			data.m_saferegionrange = ba.Read_int();
			data.m_checkpoint_information = ba.Read_int();
			data.m_ImprovePower_open = ba.Read_int();
			data.m_distortion = ba.Read_int();
			data.m_monster_collect = ba.Read_int_array_2d();
			data.m_guidmonsterAndgroundPosition = ba.Read_int();
			data.m_worldMapHighlight = ba.Read_int_array();
			data.m_auto_battle = ba.Read_int();
			data.m_resurrection_times = ba.Read_int();
			data.m_fuhuotype = ba.Read_int();
			data.m_fuhuo_CD = ba.Read_int_array();
			data.m_fuhuo_costreward = ba.Read_int_array();
			data.m_fuhuo_cost = ba.Read_int_array();
			ParseEx(data);
		}
		
		static int readedRowCount = 0;
		/// <summary>
		/// Stays -1 until FillBinary runs; ReadRow treats -1 as no table loaded.
		/// </summary>
		static int tableDataOffset = -1;
		/// <summary>
		/// Absolute buffer position of the string block, added to each row's string offset.
		/// </summary>
		static int stringDataOffset = -1;
		/// <summary>
		/// Row cache indexed like arrID; a null slot is a row not yet decoded.
		/// </summary>
		static Cfgmapsetting[] arrData;
		static int _rowCount;
		static bool hasKeyColumn;
		static int[] arrID;
		/// <summary>
		/// Per-row start offsets relative to tableDataOffset, taken from the header.
		/// </summary>
		static int[] arrRowDataPosition;
		
		/// <summary>
		/// Returns the row's own dictionary built by ParseEx, so a caller's edits persist on the
		/// cached row.
		/// </summary>
		public Dictionary<TMonsterElement, List<int>> monsterElement
		{
			get { return m_mstElement; }
		}

		/// <summary>
		/// Row r of monster_element becomes a list stored under key (TMonsterElement)r, so row 0
		/// maps to Attack and row 1 to Defens. A third row would go under the unnamed value 2. Each
		/// scheduleConf row of exactly two ints then becomes a (key, value) pair: for {{101, 1},
		/// {7}} only (101, 1) is added and {7} is skipped.
		/// </summary>
		private static void ParseEx(Cfgmapsetting data)
		{
			for (int row = 0; row < data.monster_element.Length; row++)
			{
				List<int> lstTmp = new List<int>(2);
				for (int col = 0; col < data.monster_element[row].Length; col++)
				{
					lstTmp.Add(data.monster_element[row][col]);
				}
				data.m_mstElement.Add((TMonsterElement)row, lstTmp);
			}
			int _len = data.scheduleConf.Length;
			if(_len > 0)
			{
				for (int row = 0; row < _len; row++)
				{
					if(data.scheduleConf[row].Length == 2)
					{
						int key = data.scheduleConf[row][0];
						int val = data.scheduleConf[row][1];
						data.m_lstCopySubCondition.Add(new KeyValuePair<int, int>(key, val));
					}
				}
			}
		}

		public enum TMonsterElement
		{
			Attack = 0,
			Defens = 1,
		}

		Dictionary<TMonsterElement, List<int>> m_mstElement = new Dictionary<TMonsterElement, List<int>>(2);
		string m_name;
		int m_name_ba_pos;
		string m_desc;
		string m_show_name;
		string m_res1;
		int m_res1_ba_pos;
		string m_res2;
		int m_res2_ba_pos;
		string m_useminimap;
		int m_useminimap_ba_pos;
		string m_music;
		int m_music_ba_pos;
		string m_ambient;
		int m_ambient_ba_pos;
		string m_cutscene;
		int m_cutscene_ba_pos;
		int[] m_timestep;
		int[] m_night;
		int[][] m_monster_collect;
		int[][] m_scheduleConf;
		int[][] m_parallelScheduleConf;
		int[][] m_monster_element;
		int[][] m_drop_show;
		int[][] m_day;
		int[][] m_buycost;
		int[] m_worldMapHighlight;
		int[] m_fuhuo_CD;
		int[] m_fuhuo_costreward;
		int[] m_fuhuo_cost;
		int m_id;
		int m_type;
		int m_subtype;
		int m_Instance_group;
		int m_difficulty;
		int m_rank;
		int m_cam_pitch;
		int m_cam_yaw;
		float m_role_direction;
		int m_res3;
		int m_dropid;
		int m_equipdropid;
		int m_copyrand;
		int m_playerEnter_MinLevel;
		int m_playerEnter_MaxLevel;
		int m_pkflag;
		int m_if_addkillvalue;
		int m_WorldMapx;
		int m_WorldMapy;
		int m_maxnum;
		int m_if_single;
		int m_daily_entercount;
		int m_daily_entercount_group;
		int m_daily_effectivecount;
		int m_enter_Conditions;
		int m_enter_Conditions_Param;
		int m_all_time;
		int m_finish_time;
		int m_wait_time;
		int m_Belongto;
		int m_need_view;
		int m_kill_thelastofus;
		int m_matching;
		int m_onevsone;
		int m_Dropnum;
		int m_animation;
		int m_daynight;
		int m_useVitality;
		int m_attack;
		int m_cam_yawmove;
		int m_map_type;
		int m_buytime;
		int m_teamtype;
		int m_fuhuo;
		int m_saferegionrange;
		int m_checkpoint_information;
		int m_ImprovePower_open;
		int m_distortion;
		int m_guidmonsterAndgroundPosition;
		int m_auto_battle;
		int m_resurrection_times;
		int m_fuhuotype;
		//复制副本条件信息
		public List<KeyValuePair<int, int>> m_lstCopySubCondition = new List<KeyValuePair<int, int>>();

		public string GetPathGridFile()
		{
			return res1;
		}

		public string GetMapInfoFile()
		{
			return res2;
		}

		/// <summary>
		/// Casts the raw type column with no range check, so a number without a named TMapType
		/// member comes back as that number.
		/// </summary>
		public TMapType GetMapType()
		{
			return (TMapType)m_type;
		}

		/// <summary>
		/// Decodes every row first, then compares names in table order; the first equal name wins,
		/// and null means no match. Every row compared has its name resolved and cached along the
		/// way.
		/// </summary>
		public static Cfgmapsetting Get(string name)
		{
			if (!CacheAll())
			{
				return null;
			}

			for (int i = 0; i < _rowCount; i++)
			{
				if (arrData[i].name == name)
				{
					return arrData[i];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Splits res1 on '/', '_' and '\\' and returns the second piece. For example,
		/// "scene/forest_a" gives [scene, forest, a] and so "forest". A string with no separator
		/// gives a single piece and therefore an empty result.
		/// </summary>
		public string GetLevelName()
		{
			string[] arr = res1.Split(new char[] { '/','_','\\'});
			return arr.Length < 2 ? string.Empty : arr[1];
		}

		/// <summary>
		/// 获取地图数据文件夹路径
		/// </summary>
		/// <returns>地图数据文件夹相对路径</returns>
		public string GetMapDataPath()
		{
			// The level name comes from res1 but the suffix from res2. With res1 "scene/town_grid"
			// and res2 "scene/town_2_info" the result is "town" plus "_2", that is "town_2". With
			// no suffix, the level name is returned alone.
			string path = GetLevelName();
			string suffix = GetMapInfoSuffix();
			if (!string.IsNullOrEmpty(suffix))
			{
				path += "_" + suffix;
			}
			return path;
		}

		/// <summary>
		/// PathGrid的后缀
		/// </summary>
		public string GetPathGridSuffix()
		{
			// Only a res1 that splits into exactly four pieces has a suffix, namely the third
			// piece: "a/b_c_d" gives "c". Three or five pieces give an empty string.
			string[] arr = res1.Split(new char[] { '/', '_', '\\' });
			return arr.Length == 4 ? arr[2] : string.Empty;
		}
		/// <summary>
		/// 获取MapInfo文件的后缀
		/// </summary>
		public string GetMapInfoSuffix()
		{
			// Applies the same four-piece rule to res2; GetMapDataPath appends this result.
			string[] arr = res2.Split(new char[] { '/', '_', '\\' });
			return arr.Length == 4 ? arr[2] : string.Empty;
		}

		/// <summary>
		/// 获取本地图所有附加的条件id
		/// </summary>
		public List<int> GetAllConditionId()
		{
			// Keeps the order of m_lstCopySubCondition, including repeated keys, and drops the
			// paired values.
			List<int> lstConditionId = new List<int>(m_lstCopySubCondition.Count);
			for (int i = 0, count = m_lstCopySubCondition.Count; i < count; i++)
			{
				lstConditionId.Add(m_lstCopySubCondition[i].Key);
			}
			return lstConditionId;
		}

		/// <summary>
		/// 获取副本一开始刷新的所有怪物Id
		/// </summary>
		public List<int> GetAdditionalMonsterIds()
		{
			// For each condition key, looks up the CfgcopymapScheduleInit row and takes the first
			// number of every addmonster entry. Unknown keys, null arrays and empty entries are
			// skipped, and duplicate ids are kept.
			List<int> conditionIds = GetAllConditionId();
			List<int> monsterIds = new List<int>();
			for (int i = 0, count = conditionIds.Count; i < count; i++)
			{
				CfgcopymapScheduleInit scheduleInit = CfgcopymapScheduleInit.Get(conditionIds[i]);
				if (scheduleInit != null && scheduleInit.addmonster != null)
				{
					for (int j = 0, jcount = scheduleInit.addmonster.Length; j < jcount; j++)
					{
						float[] _monsters = scheduleInit.addmonster[j];
						if(_monsters != null && _monsters.Length != 0)
						{
							// addmonster holds floats, so the cast truncates toward zero: 1001.0
							// becomes 1001, and 12.7 would become 12.
							monsterIds.Add((int)_monsters[0]);
						}
					}
				}
			}
			return monsterIds;
		}

		/// <summary>
		/// 获取副本一开始刷新的所有采集物Id
		/// </summary>
		public List<int> GetAdditionalObjIds()
		{
			// Walks addcollect in the same way as GetAdditionalMonsterIds; its entries are ints
			// and are added without conversion.
			List<int> conditionIds = GetAllConditionId();
			List<int> collectIds = new List<int>();
			for (int i = 0, count = conditionIds.Count; i < count; i++)
			{
				CfgcopymapScheduleInit scheduleInit = CfgcopymapScheduleInit.Get(conditionIds[i]);
				if (scheduleInit != null && scheduleInit.addcollect.Length != 0)
				{
					for (int j = 0, jcount = scheduleInit.addcollect.Length; j < jcount; j++)
					{
						int[] _monsters = scheduleInit.addcollect[j];
						if (_monsters != null && _monsters.Length != 0)
						{
							collectIds.Add(_monsters[0]);
						}
					}
				}
			}
			return collectIds;
		}

		/// <summary>
		/// 获取位面类型的副本
		/// </summary>
		public List<Cfgmapsetting> GetBitPlanes()
		{
			// Only a row of type 0 can own other rows; any other type gets null. The method
			// decodes the whole table, then collects every other row whose Belongto equals this
			// row's id, in table order. When none match it also returns null rather than an empty
			// list, so callers must test for null.
			if (m_type != 0)
				return null;

			Cfgmapsetting[] arrDatas = GetAll();
			List<Cfgmapsetting> ret = null;
			for (int i = 0; i < _rowCount; i++)
			{
				// Skips the row itself, so a row whose Belongto holds its own id is not listed.
				if (arrDatas[i].id == id)
					continue;
				Cfgmapsetting CsPlanes = arrDatas[i];
				if (CsPlanes.Belongto == id)
				{
					if (ret == null)
						ret = new List<Cfgmapsetting>();
					ret.Add(CsPlanes);
				}
			}
			return ret;
		}
		/// <summary>
		/// Decodes the whole table, then returns the first row in table order whose type and
		/// subtype both match, or null.
		/// </summary>
		public static Cfgmapsetting GetByTypeAndSubType(int type, int subType)
		{
			if (!CacheAll())
				return null;

			for (int i = 0; i < _rowCount; i++)
			{
				if (arrData[i].type == type && arrData[i].subtype == subType)
				{
					return arrData[i];
				}
			}
			return null;
		}
		/// <summary>
		/// 获取除位面外的所有类型的副本
		/// </summary>
		public static List<Cfgmapsetting> GetAllExceptPlanes()
		{
			// Returns a new list of every row whose type is not 2, in table order. Unlike
			// GetBitPlanes, the result is an empty list, not null, when nothing matches.
			if (!CacheAll())
				return null;

			List<Cfgmapsetting> ret = new List<Cfgmapsetting>();
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrData[i].type != 2)
				{
					ret.Add(arrData[i]);
				}
			}
			return ret;
		}

		}
		
	/// <summary>
	/// Follows the same lazy table pattern as Cfgmapsetting, with its own static header and cache.
	/// A row is a lazily decoded mapname plus day and night r, g and b integers.
	/// </summary>
	public class Cfgmapshadow
	{
		public const string fileName = "mapshadow";
		public string mapname { get { if (m_mapname_ba_pos != -2) { if (m_mapname_ba_pos == -1) { m_mapname = ""; } else { ByteArray ba = ConfigManager.baAll; ba.position = stringDataOffset + m_mapname_ba_pos; m_mapname = ba.Read_string(); } m_mapname_ba_pos = -2; } return m_mapname; } }
		public int day_r { get { return m_day_r; } }
		public int day_g { get { return m_day_g; } }
		public int day_b { get { return m_day_b; } }
		public int night_r { get { return m_night_r; } }
		public int night_g { get { return m_night_g; } }
		public int night_b { get { return m_night_b; } }

		/// <summary>
		/// Looks rows up by header id. The row stores no id field, so a returned object cannot
		/// report which id it came from.
		/// </summary>
		public static Cfgmapshadow Get(int v)
		{
			for (int rowIndex = 0; rowIndex < _rowCount; rowIndex++)
			{
				if (arrID[rowIndex] == v)
				{
					if (arrData[rowIndex] == null) ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
					return arrData[rowIndex];
				}
			}
			return null;
		}

		public static Cfgmapshadow[] GetAll() { CacheAll(); return arrData; }

		public static int rowCount { get { return _rowCount; } }

		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount) return true;

			for (int rowIndex = 0; rowIndex < _rowCount; rowIndex++)
			{
				if (arrData[rowIndex] == null) ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
			}
			return true;
		}

		internal static void Clear() { arrData = null; readedRowCount = 0; }

		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int strLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += strLen;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgmapshadow[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataLen = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataLen;
		}

		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		/// <summary>
		/// Reads seven columns in order: the mapname string offset, then six ints. Reordering them
		/// would misplace every later value.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1) return;
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfgmapshadow data = new Cfgmapshadow();
			arrData[rowIndex] = data;
			data.m_mapname_ba_pos = ba.Read_int();
			data.m_day_r = ba.Read_int();
			data.m_day_g = ba.Read_int();
			data.m_day_b = ba.Read_int();
			data.m_night_r = ba.Read_int();
			data.m_night_g = ba.Read_int();
			data.m_night_b = ba.Read_int();
		}
		
		static int readedRowCount = 0;
		static int tableDataOffset = -1;
		static int stringDataOffset = -1;
		static Cfgmapshadow[] arrData;
		static int _rowCount;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		string m_mapname;
		int m_mapname_ba_pos;
		int m_day_r;
		int m_day_g;
		int m_day_b;
		int m_night_r;
		int m_night_g;
		int m_night_b;
	}
}
