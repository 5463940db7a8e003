namespace Database
{
	public class Cfgrank
	{
		public const string fileName = "rank";

		private static Cfgrank[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;

		private int m_id;
		public int id { get { return m_id; } }

		private string m_show_name;
		public string show_name { get { return m_show_name; } }

		private string m_dec;
		public string dec { get { return m_dec; } }

		private int m_show_id;
		public int show_id { get { return m_show_id; } }

		private int m_show_client;
		public int show_client { get { return m_show_client; } }

		private int m_fresh_cycle;
		public int fresh_cycle { get { return m_fresh_cycle; } }

		private string m_fresh_time;
		/// <summary>
		/// A value of -1 means fresh_time is empty, and -2 means it has already been read. Any
		/// other value is an offset from stringDataOffset.
		/// </summary>
		private int m_fresh_time_ba_pos;
		public string fresh_time
		{
			get
			{
				if (m_fresh_time_ba_pos != -2)
				{
					if (m_fresh_time_ba_pos == -1)
						m_fresh_time = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_fresh_time_ba_pos;
						// This is read once. For example, with a string block at 500 and an offset
						// of 12, the text is read at 512 and then cached.
						m_fresh_time = ba.Read_string();
					}
					m_fresh_time_ba_pos = -2;
				}
				return m_fresh_time;
			}
		}

		private int m_player_number;
		public int player_number { get { return m_player_number; } }

		private int[][] m_rank_reward;
		public int[][] rank_reward { get { return m_rank_reward; } }

		private int m_rewardType;
		public int rewardType { get { return m_rewardType; } }
		
		/// <summary>
		/// A bracket covers ranks from from through to, with both ends included, and awards num
		/// units of itemID.
		/// </summary>
		public class Reward
		{
			public int from;
			public int to;
			public int itemID;
			public int num;
		}
		
		private Cfgrank.Reward[] m_reward;
		private static void ParseEx(Cfgrank data)
		{
			// Each rank_reward entry is read as [from, to, itemID, num]. Entries with fewer than
			// four ints leave a null slot. For example, [1, 3, 2001, 50] covers ranks 1, 2 and 3.
			data.m_reward = new Cfgrank.Reward[data.rank_reward.Length];
			for(int i = 0; i < data.rank_reward.Length; ++i)
			{
				if(data.rank_reward[i].Length >= 4)
				{
					data.m_reward[i] = new Cfgrank.Reward();
					data.m_reward[i].from = data.rank_reward[i][0];
					data.m_reward[i].to = data.rank_reward[i][1];
					data.m_reward[i].itemID = data.rank_reward[i][2];
					data.m_reward[i].num = data.rank_reward[i][3];
				}
			}
		}

		/// <summary>
		/// Returns the first row with a matching id, reading it lazily, or null if no row matches.
		/// </summary>
		public static Cfgrank Get(int v)
		{
			for (int i = 0; i < _rowCount; i++)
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


		public static Cfgrank[] GetAll()
		{
			CacheAll();
			return arrData;
		}


		public static int rowCount { get { return _rowCount; } }


		public static bool CacheAll()
		{
			// Once the number of ReadRow calls reaches _rowCount, the loop is skipped.
			if (readedRowCount >= _rowCount)
				return true;

			for (int i = 0; i < _rowCount; i++)
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			return true;
		}


		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}


		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int stringDataLength = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLength;
			hasKeyColumn = (ba.Read_int() == 1);
			// The key-column flag is kept. The next int is read only to move past it.
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgrank[_rowCount];

			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}

			int dataLength = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += dataLength;
		}


		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;

			readedRowCount++;

			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			Cfgrank data = new Cfgrank();
			arrData[rowIndex] = data;

			data.m_id = id;
			data.m_show_name = ba.Read_localize();
			data.m_dec = ba.Read_localize();
			data.m_show_id = ba.Read_int();
			data.m_show_client = ba.Read_int();
			data.m_fresh_cycle = ba.Read_int();
			// Only the string offset is read here. The text is loaded by the fresh_time getter on
			// first use.
			data.m_fresh_time_ba_pos = ba.Read_int();
			data.m_player_number = ba.Read_int();
			data.m_rank_reward = ba.Read_int_array_2d();
			data.m_rewardType = ba.Read_int();
			// This must run after rank_reward is read, because the brackets are built from it.
			ParseEx(data);
		}
		
		/// <summary>
		/// Scans the brackets in order, skips null slots, and returns the first bracket whose range
		/// contains rank. Overlapping ranges resolve to the earlier entry. For example, with
		/// brackets 1–3 and 4–10, rank 5 returns the second bracket and rank 11 returns null.
		/// </summary>
		public Cfgrank.Reward GetReward(int rank)
		{
			if(m_reward != null)
			{
				for(int i = 0; i < m_reward.Length; ++i)
				{
					if(m_reward[i] != null
						&& rank >= m_reward[i].from
						&& rank <= m_reward[i].to)
					{
						return m_reward[i];
					}
				}
			}
			
			return null;
		}
	}
}
