/*
 * Holds pet skill upgrade rows: for a skill id and a level, it stores item and coin cost arrays,
 * star, rebirth and level limits, and a localized description. Rows are indexed by skill id and
 * decoded lazily into a static cache. GetPetSkillGradeByIDAndLv decodes everything, then picks the
 * row for a given skill and level.
 */
namespace Database
{
	/// <summary>
	/// 宠物技能升级表
	/// skill_id:技能ID
	/// level:技能等级
	/// item_cost:消耗物品,1003030 XXX数量
	/// coin_cost：需要消耗金币
	/// star_limit:宠物星级限制,1表示无限制
	/// reborn_limit:突破限制,1表示无限制
	/// level_limit:提升宠物的基础等级,0表示无
	/// des:技能描述
	/// </summary>
	public class Cfgpet_skills_upgrading
	{
		public const string fileName = "pet_skills_upgrading";

		private static Cfgpet_skills_upgrading[] arrData = null;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static  int stringDataOffset = -1;
		private static int _rowCount = 0;
		private static bool hasKeyColumn = false;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		/// <summary>
		/// Comes from the index key, which repeats across the levels of one skill.
		/// </summary>
		private int m_skill_id;
		private int m_level;
		private int[] m_item_cost;
		private int[] m_coin_cost;
		private int m_star_limit;
		private int m_reborn_limit;
		private int m_level_limit;
		private string m_des;

		private static void ParseEx(Cfgpet_skills_upgrading data)
		{
		}

		public  int skill_id
		{
			get
			{
				return m_skill_id;
			}
		}

		public  int level
		{
			get
			{
				return m_level;
			}
		}

		public  int[] item_cost
		{
			get
			{
				return m_item_cost;
			}
		}

		public  int[] coin_cost
		{
			get
			{
				return m_coin_cost;
			}
		}

		public  int star_limit
		{
			get
			{
				return m_star_limit;
			}
		}

		public  int reborn_limit
		{
			get
			{
				return m_reborn_limit;
			}
		}

		public  int level_limit
		{
			get
			{
				return m_level_limit;
			}
		}

		public  string des
		{
			get
			{
				return m_des;
			}
		}

		/// <summary>
		/// Because the key is the skill id, this returns the first row listed for that skill,
		/// whatever its level; for a specific level use GetPetSkillGradeByIDAndLv.
		/// </summary>
		public static Cfgpet_skills_upgrading Get(int v)
		{
			int rowIndex;
			
			for (rowIndex = 0; rowIndex < _rowCount; rowIndex++)
			{
				if (arrID[rowIndex] == v)
				{
					if (arrData[rowIndex] == null)
						ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
					return arrData[rowIndex];
				}
			}

			return null;
		}

		public static Cfgpet_skills_upgrading[] GetAll()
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
		/// After this returns, every arrData slot that ReadRow could fill is populated; the result
		/// is always true.
		/// </summary>
		public static  bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;
			
			for (int rowIndex = 0; rowIndex < _rowCount; rowIndex++)
			{
				if (arrData[rowIndex] == null)
					ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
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
			int blockSize;
			int dataOffset;
			
			// Reads the row count, skips the string block, then builds the id and offset index
			// before skipping the row data block.
			_rowCount = ba.Read_int();

			blockSize = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += blockSize;

			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();

			

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgpet_skills_upgrading[_rowCount];

			for (int rowIndex = 0; rowIndex < _rowCount; rowIndex++)
			{
				arrID[rowIndex] = ba.Read_int();
				arrRowDataPosition[rowIndex] = ba.Read_int();
			}

			dataOffset = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += dataOffset;
			

		}

		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// Without a data block offset from FillBinary, the row stays undecoded.
			if (tableDataOffset == -1)
				return;

			readedRowCount++;

			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			Cfgpet_skills_upgrading data = new Cfgpet_skills_upgrading();
			arrData[rowIndex] = data;
			
			data.m_skill_id = id;
			// Level, two cost arrays, three limit ints and the description follow in this binary
			// order, and each read advances the buffer.
			data.m_level = ba.Read_int();
			data.m_item_cost = ba.Read_int_array();
			data.m_coin_cost = ba.Read_int_array();
			data.m_star_limit = ba.Read_int();
			data.m_reborn_limit = ba.Read_int();
			data.m_level_limit = ba.Read_int();
			// The description is read last, after the three limit ints.
			data.m_des = ba.Read_localize();

			ParseEx(data);
		}
		/// <summary>
		/// 根据
		/// 宠物技能 ID  和等级 索引
		///  得到一条宠物技能数据
		/// </summary>
		/// <returns>宠物技能升级数据</returns>
		/// <param name="id">宠物技能ID.</param>
		/// <param name="lv">Lv.</param>
		public  static Cfgpet_skills_upgrading GetPetSkillGradeByIDAndLv ( int id,int lv )
		{
			// Decodes all rows first because the scan below reads every slot.
			CacheAll();
			
			Cfgpet_skills_upgrading data = null;
			
			// Compares through the skill_id and level getters; for example, id 5 with lv 3 returns
			// the first row for skill 5 at level 3, or null if that level is not listed.
			for (int i = 0; i < _rowCount ; i++)
			{
				data = arrData[i];
				if(data.skill_id == id && data.level == lv)
				{
					return data;
				}
			}
			
			return null;
		}
	}
}
