/*
 * Lazily loads the task table from the shared config buffer and supports lookups by id and by
 * chapter. FillBinary indexes row ids and offsets, and ReadRow decodes one row's column sequence
 * on first access. Most values are read at once, but maps and playaction are stored as
 * string-section offsets that their getters resolve later. GetByChapter forces every row to be
 * decoded before filtering, so its first call pays for the whole table.
 */
using System.Collections.Generic;
using Database;
namespace Database
{
	public class Cfgtask
	{
		public const string fileName = "task";
		static Cfgtask[] arrData;

		static int _rowCount = 0;
		 
		static bool hasKeyColumn = false;	//此文件是否保存了key
		static int[] arrID;	//行索引
		static int[] arrRowDataPosition;

		int m_id;
		int[] m_auto_next;
		int m_auto_submit;
		int m_auto_pathfind;
		int m_type;
		int m_groupid;
		string m_name;
		int m_chapter;
		int m_task_star;
		string m_desc;
		string m_maps;
		/// <summary>
		/// Offset of maps in the string section: -1 means empty string, and -2 means the string is
		/// already stored in m_maps.
		/// </summary>
		int m_maps_ba_pos;
		int m_sub_type;
		int[] m_target_conf;
		int[] m_target_conf_params;
		int m_receive_task_npc;
		int m_submit_task_npc;
		string m_processDesc;
		int[][] m_story;
		int[] m_add_obj;
		int[] m_animation;
		string m_playaction;
		/// <summary>
		/// Uses the same -1 and -2 convention as m_maps_ba_pos.
		/// </summary>
		int m_playaction_ba_pos;
		int m_isFly;
		int m_level_limit;
		int m_give_buff;
		int m_del_buff;
		int m_reward_exp;
		int[][] m_reward_coins;
		int[][] m_reward_item;
		int[][] m_reward_equips;
		int[][] m_reward_spcials;

		public int id{get{return m_id;}}
		public int[] auto_next{get{return m_auto_next;}}
		public int auto_submit{get{return m_auto_submit;}}
		public int auto_pathfind{get{return m_auto_pathfind;}}
		public int type{get{return m_type;}}
		public int groupid{get{return m_groupid;}}
		public string name{get{return m_name;}}
		public int chapter{get{return m_chapter;}}
		public int task_star{get{return m_task_star;}}
		public string desc{get{return m_desc;}}
		/// <summary>
		/// Resolves on first read from stringDataOffset plus the stored offset, then caches the
		/// result; for example, offset 40 with stringDataOffset 500 reads at 540. As a side effect
		/// it moves the shared buffer's position.
		/// </summary>
		public string maps{
			get{
				if (m_maps_ba_pos != -2) {
					if (m_maps_ba_pos == -1) {
						m_maps = "";
					} else {
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_maps_ba_pos;
						m_maps = ba.Read_string ();
					}
					m_maps_ba_pos = -2;
				} 
				return m_maps;
			}
		}
		public int sub_type{get{return m_sub_type;}}
		public int[] target_conf{get{return m_target_conf;}}
		public int[] target_conf_params{get{return m_target_conf_params;}}
		public int receive_task_npc{get{return m_receive_task_npc;}}
		public int submit_task_npc{get{return m_submit_task_npc;}}
		public string processDesc{get{return m_processDesc;}}
		public int[][] story{get{return m_story;}}
		public int[] add_obj{get{return m_add_obj;}}
		public int[] animation{get{return m_animation;}}
		public string playaction{
			get{
				if (m_playaction_ba_pos != -2) {
					if (m_playaction_ba_pos == -1) {
						m_playaction = "";
					} else {
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_playaction_ba_pos;
						m_playaction = ba.Read_string ();
					}
					m_playaction_ba_pos = -2;
				} 
				return m_playaction;
			}
		}
		public int isFly{get{return m_isFly;}}
		public int level_limit{get{return m_level_limit;}}
		public int give_buff{get{return m_give_buff;}}
		public int del_buff{get{return m_del_buff;}}
		public int reward_exp{get{return m_reward_exp;}}
		public int[][] reward_coins{get{return m_reward_coins;}}
		public int[][] reward_item{get{return m_reward_item;}}
		public int[][] reward_equips{get{return m_reward_equips;}}
		public int[][] reward_spcials{get{return m_reward_spcials;}}
		/// <summary>
		/// Compares the argument against stored ids and returns the first matching row, decoding it
		/// if needed, or null when none matches.
		/// </summary>
		public static Cfgtask Get(int rowIndex)
		{
			for (int i = 0; i < _rowCount; i++) {
				if (arrID[i] == rowIndex) {
					if (arrData[i] == null) {
						ReadRow (arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData [i];
				}
			}
			return null;
		}

		public static Cfgtask[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount{get { return _rowCount; }}

		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;
			for (int i = 0; i < _rowCount; i++) {
				if (arrData [i] == null)
					ReadRow (arrID [i], i, arrRowDataPosition [i]);
			}
			return true;
		}

		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}

		/// <summary>
		/// Header order is: row count, string length, string bytes (skipped), key flag, key type,
		/// id/offset pairs, then the row section (skipped), leaving the position at the next table.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();	//读取表的总行数

			int stringDataDataLength = ba.Read_int();	//strData区的长度
			stringDataOffset = ba.position;	//strData区的起始位置
			ba.position += stringDataDataLength;

			int tempHasKeyColumn = ba.Read_int();	//此表是否存放了key
			hasKeyColumn = (tempHasKeyColumn == 1);
			int tempIsKeyColumnInt = ba.Read_int();	//keyColumn是int还是string

			arrID = new int[_rowCount];

			arrRowDataPosition = new int[_rowCount];

			arrData = new Cfgtask[_rowCount];
			for (int i = 0; i < _rowCount; i++) {
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}

			int tableDataLength = ba.Read_int();	//table区的长度
			tableDataOffset = ba.position;	//table区的起始位置
			ba.position += tableDataLength;
		}

		static int readedRowCount = 0;

		static int tableDataOffset = -1;

		static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		/// <summary>
		/// Column reads must keep exactly this order and type (int, int array, 2D int array,
		/// localized string), because a mismatch misaligns every later column of the row. maps and
		/// playaction only read their offsets here.
		/// </summary>
		static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
			// Counted before the fields are read, so CacheAll's early exit tracks how many slots
			// have been filled.
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfgtask temp = new Cfgtask();
			arrData[rowIndex] = temp;

			temp.m_id = id;
			temp.m_auto_next = ba.Read_int_array();
			temp.m_auto_submit = ba.Read_int();
			temp.m_auto_pathfind = ba.Read_int();
			temp.m_type = ba.Read_int();
			temp.m_groupid = ba.Read_int();
			temp.m_name = ba.Read_localize();
			temp.m_chapter = ba.Read_int();
			temp.m_task_star = ba.Read_int();
			temp.m_desc = ba.Read_localize();
			temp.m_maps_ba_pos = ba.Read_int();
			temp.m_sub_type = ba.Read_int();
			temp.m_target_conf = ba.Read_int_array();
			temp.m_target_conf_params = ba.Read_int_array();
			temp.m_receive_task_npc = ba.Read_int();
			temp.m_submit_task_npc = ba.Read_int();
			temp.m_processDesc = ba.Read_localize();
			temp.m_story = ba.Read_int_array_2d();
			temp.m_add_obj = ba.Read_int_array();
			temp.m_animation = ba.Read_int_array();
			temp.m_playaction_ba_pos = ba.Read_int();
			temp.m_isFly = ba.Read_int();
			temp.m_level_limit = ba.Read_int();
			temp.m_give_buff = ba.Read_int();
			temp.m_del_buff = ba.Read_int();
			temp.m_reward_exp = ba.Read_int();
			temp.m_reward_coins = ba.Read_int_array_2d();
			temp.m_reward_item = ba.Read_int_array_2d();
			temp.m_reward_equips = ba.Read_int_array_2d();
			temp.m_reward_spcials = ba.Read_int_array_2d();
		}

		static int stringDataOffset = -1;

		/// <summary>
		/// Calls CacheAll first so every slot in arrData is filled before chapter is read from it.
		/// It returns a new list in table order, which is empty when no task has that chapter; for
		/// example, chapters {1, 2, 1} with chapter 1 give rows 0 and 2.
		/// </summary>
		public static List<Cfgtask> GetByChapter(int chapter)
		{
			CacheAll();
			List<Cfgtask> ret = new List<Cfgtask>();
			for (int i = 0; i < rowCount; i++) {
				if(arrData[i].chapter == chapter)
				{
					ret.Add(arrData[i]);
				}
			}
			return ret;
		}
	}
}
