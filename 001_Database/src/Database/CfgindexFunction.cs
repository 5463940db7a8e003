
/*
 * Loads a per-level config table keyed by Level. Each row carries a long list of numeric tuning
 * values, a localized map name and two int arrays. FillBinary only indexes each row's ID and
 * offset, and ReadRow decodes a full row into arrData on first use by Get, GetAll or CacheAll.
 * Rows are read field by field from ConfigManager.baAll, so the order and type of every read in
 * ReadRow defines the row layout.
 */
namespace Database
{
    public class CfgindexFunction
    {
        public const string fileName = "indexFunction"; 

        static CfgindexFunction[] arrData = null;
        static int _rowCount;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;
        int m_Level;
        public int Level
        {
            get { return m_Level; }
        }

        int m_Exp;
        public int Exp
        {
            get { return m_Exp; }
        }

        float m_DemonDamLv;
        public float DemonDamLv
        {
            get { return m_DemonDamLv; }
        }

        float m_DemonResLv;
        public float DemonResLv
        {
            get { return m_DemonResLv; }
        }

        float m_DemonHPLv;
        public float DemonHPLv
        {
            get { return m_DemonHPLv; }
        }

        float m_DemonDamWave;
        public float DemonDamWave
        {
            get { return m_DemonDamWave; }
        }

        float m_DemonResWave;
        public float DemonResWave
        {
            get { return m_DemonResWave; }
        }

        float m_DemonHPWave;
        public float DemonHPWave
        {
            get { return m_DemonHPWave; }
        }

        float m_RiftDamLv;
        public float RiftDamLv
        {
            get { return m_RiftDamLv; }
        }

        /// <summary>
        /// Stored as an int while the neighbouring columns are floats; ReadRow reads it with
        /// Read_int to match.
        /// </summary>
        int m_RiftResLv;
        public int RiftResLv
        {
            get { return m_RiftResLv; }
        }

        float m_RiftHPLv;
        public float RiftHPLv
        {
            get { return m_RiftHPLv; }
        }

        float m_HeroDgDamLv;
        public float HeroDgDamLv
        {
            get { return m_HeroDgDamLv; }
        }

        float m_HeroDgHPLv;
        public float HeroDgHPLv
        {
            get { return m_HeroDgHPLv; }
        }

        float m_HeroDgDropLv;
        public float HeroDgDropLv
        {
            get { return m_HeroDgDropLv; }
        }

        int m_HPRecover;
        public int HPRecover
        {
            get { return m_HPRecover; }
        }

        int m_OffLineExpFree;
        public int OffLineExpFree
        {
            get { return m_OffLineExpFree; }
        }

        int m_OffLineExpFreeAll;
        public int OffLineExpFreeAll
        {
            get { return m_OffLineExpFreeAll; }
        }

        float m_OffLineExpGold;
        public float OffLineExpGold
        {
            get { return m_OffLineExpGold; }
        }

        float m_OffLineGoldCost;
        public float OffLineGoldCost
        {
            get { return m_OffLineGoldCost; }
        }

        int m_OffLineExpDiamond;
        public int OffLineExpDiamond
        {
            get { return m_OffLineExpDiamond; }
        }

        float m_OffLineDiamondCost;
        public float OffLineDiamondCost
        {
            get { return m_OffLineDiamondCost; }
        }

        int m_question_exp;
        public int question_exp
        {
            get { return m_question_exp; }
        }

        int m_question_money;
        public int question_money
        {
            get { return m_question_money; }
        }

        int m_coinAddition;
        public int coinAddition
        {
            get { return m_coinAddition; }
        }

        float m_coinHand_box;
        public float coinHand_box
        {
            get { return m_coinHand_box; }
        }

        int[] m_squaredance_exp;
        public int[] squaredance_exp
        {
            get { return m_squaredance_exp; }
        }

        int m_field_exp_up;
        public int field_exp_up
        {
            get { return m_field_exp_up; }
        }

        string m_map_name;
		public string map_name
		{
			get {
                return m_map_name;
			}
		}

        int[] m_monster_id;
        public int[] monster_id
        {
            get { return m_monster_id; }
        }

        /// <summary>
        /// Looks up by Level with a linear scan of arrID. Example: for IDs {1,2,3} and v = 2, row 1
        /// is decoded if needed and returned; v = 4 returns null.
        /// </summary>
        public static CfgindexFunction Get(int v)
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

        public static CfgindexFunction[] GetAll()
        { 
            CacheAll();
            return arrData;
        }

		#region binary

		public static int rowCount
		{
			get { return _rowCount; }
		}
		static int readedRowCount = 0;

		static int tableDataOffset = -1;
		
		static int stringDataOffset = -1;
		public static bool CacheAll()
		{
			// Skips the scan once all rows are decoded. ReadRow only runs for null slots, so
			// readedRowCount equals the number of filled slots.
			if (readedRowCount >= _rowCount)
				return true;
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}

		/// <summary>
		/// Sets arrData to null but leaves _rowCount, arrID and tableDataOffset as they were.
		/// </summary>
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// Walks the header in a fixed order: row count, string block length, key flag, one more
		/// int, then each row's ID and its offset within the row block, and finally the row block
		/// length. Both blocks are skipped and only their starts are kept, so no row is decoded
		/// here. Example: with 3 rows, 6 ints follow the header for the ID table.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			// 自动创建的代码，禁止修改
			_rowCount = ba.Read_int();
			int stringDataByteLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataByteLen;
			hasKeyColumn = ba.Read_int() == 1;
			// Consumed without being kept, which keeps the ID table reads aligned.
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgindexFunction[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataByteLen = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataByteLen;
		}

        /// <summary>
        /// Overload that takes only the row index; the ID and offset come from the arrays
        /// FillBinary filled.
        /// </summary>
        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
			// 自动创建的代码，禁止修改
			// 自动创建的代码，禁止修改
			if (tableDataOffset == -1)
				return;
			++readedRowCount;
			ByteArray baData = ConfigManager.baAll;
			// tableDataOffset is absolute and dataPosition is relative to it. Example: 500 + 40
			// starts the row at 540.
			baData.position = tableDataOffset + dataPosition;
			CfgindexFunction rowData = new CfgindexFunction();
			arrData[rowIndex] = rowData;
			// Level is taken from the ID table; the stored data starts with Exp.
			rowData.m_Level = id;
			rowData.m_Exp = baData.Read_int();
			rowData.m_DemonDamLv = baData.Read_float();
			rowData.m_DemonResLv = baData.Read_float();
			rowData.m_DemonHPLv = baData.Read_float();
			rowData.m_DemonDamWave = baData.Read_float();
			rowData.m_DemonResWave = baData.Read_float();
			rowData.m_DemonHPWave = baData.Read_float();
			rowData.m_RiftDamLv = baData.Read_float();
			// Read_int matches this int column; a float read here would shift every later column.
			rowData.m_RiftResLv = baData.Read_int();
			rowData.m_RiftHPLv = baData.Read_float();
			rowData.m_HeroDgDamLv = baData.Read_float();
			rowData.m_HeroDgHPLv = baData.Read_float();
			rowData.m_HeroDgDropLv = baData.Read_float();
			rowData.m_HPRecover = baData.Read_int();
			rowData.m_OffLineExpFree = baData.Read_int();
			rowData.m_OffLineExpFreeAll = baData.Read_int();
			rowData.m_OffLineExpGold = baData.Read_float();
			rowData.m_OffLineGoldCost = baData.Read_float();
			rowData.m_OffLineExpDiamond = baData.Read_int();
			rowData.m_OffLineDiamondCost = baData.Read_float();
			rowData.m_question_exp = baData.Read_int();
			rowData.m_question_money = baData.Read_int();
			rowData.m_coinAddition = baData.Read_int();
			rowData.m_coinHand_box = baData.Read_float();
			// Int arrays vary in length, so every field after squaredance_exp depends on its
			// stored length being read correctly.
			rowData.m_squaredance_exp = baData.Read_int_array();
			rowData.m_field_exp_up = baData.Read_int();
            // map_name is decoded at once through Read_localize, not kept as an offset for later
            // reading.
            rowData.m_map_name = baData.Read_localize();
			rowData.m_monster_id = baData.Read_int_array();
		}
		#endregion binary
	}
}
