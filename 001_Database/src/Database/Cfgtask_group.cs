/*
 * Lazily loads task groups and turns each group's two reward strings into typed lists. ReadRow
 * decodes a row's localized texts and the two string offsets, then ParseEx immediately reads those
 * strings through their getters. It converts them with DataConvert.Convert_int_array and splits
 * the numbers into pairs. Because ParseEx runs inside ReadRow, the reward strings are resolved as
 * soon as a row is decoded rather than on first property access. RewardItem and RewardEquip are
 * plain holders for those pairs.
 */
using System.Collections.Generic;
using Database;
namespace Database
{
	public class Cfgtask_group
	{
		public const string fileName = "task_group";
		static Cfgtask_group[] arrData;

		static int _rowCount = 0;
		 
		static bool hasKeyColumn = false;	//此文件是否保存了key
		static int[] arrID;	//行索引
		static int[] arrRowDataPosition;

		int m_id;
		string m_groupname;
		string m_groupmap;
		string m_groupcontent;
		string m_group_reward_item;
		int m_group_reward_item_ba_pos;
		string m_group_reward_equip;
		int m_group_reward_equip_ba_pos;

		/// <summary>
		/// Walks each int array two values at a time: RewardItem takes (index, num) and RewardEquip
		/// takes (index, career). With an odd length the trailing value is ignored because the loop
		/// stops before Length - 1, and arrays shorter than two add nothing; for example, [5, 3, 8,
		/// 1] gives pairs (5, 3) and (8, 1).
		/// </summary>
		static void ParseEx(Cfgtask_group data)
		{
			int[] reward_item = DataConvert.Convert_int_array(data.group_reward_item, fileName, -1);
			if (reward_item.Length >= 2)
			{
				for (int i = 0; i < reward_item.Length - 1; i += 2)
				{
					if (reward_item[0] != 0)
					{
						RewardItem rewardItem = new RewardItem();
						rewardItem.m_index = reward_item[i];
						rewardItem.m_num = reward_item[i + 1];
						data.lstRewardItem.Add(rewardItem);
					}
				}
			}
			
			int[] reward_pet = DataConvert.Convert_int_array(data.group_reward_equip, fileName, -1);
			if (reward_pet.Length >= 2)
			{
				for (int i = 0; i < reward_pet.Length - 1; i += 2)
				{
					if (reward_pet[0] != 0)
					{
						RewardEquip rewardEquip = new RewardEquip();
						rewardEquip.m_index = reward_pet[i];
						rewardEquip.m_career = reward_pet[i + 1];
						data.lstRewardEquip.Add(rewardEquip);
					}
				}
			}
		}

		public int id{get{return m_id;}}
		public string groupname{get{return m_groupname;}}
		public string groupmap{get{return m_groupmap;}}
		public string groupcontent{get{return m_groupcontent;}}
		/// <summary>
		/// Resolves the string at stringDataOffset plus the stored offset on first use, caches it
		/// and marks the offset -2; an offset of -1 yields an empty string instead.
		/// </summary>
		public string group_reward_item{
			get{
				if (m_group_reward_item_ba_pos != -2) {
					if (m_group_reward_item_ba_pos == -1) {
						m_group_reward_item = "";
					} else {
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_group_reward_item_ba_pos;
						m_group_reward_item = ba.Read_string ();
					}
					m_group_reward_item_ba_pos = -2;
				} 
				return m_group_reward_item;
			}
		}
		public string group_reward_equip{
			get{
				if (m_group_reward_equip_ba_pos != -2) {
					if (m_group_reward_equip_ba_pos == -1) {
						m_group_reward_equip = "";
					} else {
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_group_reward_equip_ba_pos;
						m_group_reward_equip = ba.Read_string ();
					}
					m_group_reward_equip_ba_pos = -2;
				} 
				return m_group_reward_equip;
			}
		}
		public static Cfgtask_group Get(int rowIndex)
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

		public static Cfgtask_group[] GetAll()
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

			arrData = new Cfgtask_group[_rowCount];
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
		/// Skips decoding when FillBinary has not set tableDataOffset, so the slot stays null.
		/// </summary>
		static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			// Field initializers create the two reward lists during this construction, before
			// ParseEx adds to them.
			Cfgtask_group temp = new Cfgtask_group();
			arrData[rowIndex] = temp;

			temp.m_id = id;
			temp.m_groupname = ba.Read_localize();
			temp.m_groupmap = ba.Read_localize();
			temp.m_groupcontent = ba.Read_localize();
			temp.m_group_reward_item_ba_pos = ba.Read_int();
			temp.m_group_reward_equip_ba_pos = ba.Read_int();
			// Must come after both reward offsets are set, since ParseEx reads the strings through
			// the getters that use them.
			ParseEx(temp);
		}

		static int stringDataOffset = -1;

		/// <summary>
		/// Filled once by ParseEx when the row is decoded; the public getters return these same
		/// list instances rather than copies.
		/// </summary>
		private List<RewardItem> lstRewardItem = new List<RewardItem>();
		private List<RewardEquip> lstRewardEquip = new List<RewardEquip>();
		public List<RewardItem> LstRewardItem
		{
			get { return lstRewardItem; }
		}

		public List<RewardEquip> LstRewardEquip
		{
			get { return lstRewardEquip; }
		}
		
		static bool hasSort = false;
		public static List<Cfgtask_group> GetOrderedTaskGroupById()
		{
			return null;
		}
	}
	
	/// <summary>
	/// One reward pair taken from group_reward_item: m_index is the first number of the pair and
	/// m_num the second.
	/// </summary>
	public class RewardItem
	{
		public int m_index;
		public int m_num;
	}
	
	/// <summary>
	/// One pair taken from group_reward_equip: the first number goes to m_index and the second to
	/// m_career.
	/// </summary>
	public class RewardEquip
	{
		public int m_index;
		public int m_career;
	}
}
