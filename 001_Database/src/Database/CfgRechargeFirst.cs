namespace Database
{
	public class CfgRechargeFirst
	{
		public const string fileName = "RechargeFirst";

		private static CfgRechargeFirst[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;

		private int m_id;
		public int id { get { return m_id; } }

		private int m_diamond;
		public int diamond { get { return m_diamond; } }

		private int[][] m_item_1;
		public int[][] item_1 { get { return m_item_1; } }

		private Reward[] m_reward;

		/// <summary>
		/// Built from one item_1 entry. Its four fields come from that entry's first four ints, in
		/// order.
		/// </summary>
		public class Reward
		{
			public int id;
			public int param;
			public int carrer;
			public bool effect;
		}

		private static void ParseEx(CfgRechargeFirst data)
		{
			// Each item_1 entry maps to the slot with the same index. An entry with fewer than
			// four ints leaves its slot null, and ints after the fourth are ignored. For example,
			// [7, 3, 2, 0] gives effect false because only a nonzero fourth value sets it.
			data.m_reward = new Reward[data.item_1.Length];
			for(int i = 0; i < data.item_1.Length; ++i)
			{
				if(data.item_1[i].Length >= 4)
				{
					data.m_reward[i] = new Reward();
					int[] arr = data.item_1[i];
					data.m_reward[i].id = arr[0];
					data.m_reward[i].param = arr[1];
					data.m_reward[i].carrer = arr[2];
					data.m_reward[i].effect = arr[3] != 0;
				}
			}
		}

		public static CfgRechargeFirst Get(int v)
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


		public static CfgRechargeFirst[] GetAll()
		{
			CacheAll();
			return arrData;
		}


		public static int rowCount { get { return _rowCount; } }


		public static bool CacheAll()
		{
			// Fast path for when the number of ReadRow calls has reached the row count. Otherwise
			// every row still null is read, and rows already built are kept.
			if (readedRowCount >= _rowCount)
				return true;

			for (int i = 0; i < _rowCount; i++)
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			return true;
		}


		internal static void Clear()
		{
			// Drops the cached rows but leaves the row index in place. Because Get indexes
			// arrData, FillBinary has to run again before any lookup.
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
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgRechargeFirst[_rowCount];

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

			CfgRechargeFirst data = new CfgRechargeFirst();
			arrData[rowIndex] = data;

			data.m_id = id;
			data.m_diamond = ba.Read_int();
			data.m_item_1 = ba.Read_int_array_2d();
			// ParseEx has to come after item_1 is read, because it builds reward from that array.
			ParseEx(data);
		}
		
		public Reward[] reward{get{return m_reward;}}
	}
}
