/*
 * Loads the ladder_1v1_reward table from a shared binary config buffer and builds each row object
 * only when it is first asked for. FillBinary indexes the table once, recording each row's key and
 * data offset. Get or CacheAll then call ReadRow, which decodes the row from ConfigManager.baAll
 * and runs ParseEx to fill the derived RewardLevelInfo. All state is static for the single table,
 * so lookups find nothing until FillBinary has run.
 */
namespace Database
{
	public class Cfgladder_1v1_reward
	{
		public const string fileName = "ladder_1v1_reward";
		static Cfgladder_1v1_reward[] arrData;
		/// <summary>
		/// Counts the rows decoded so far; CacheAll returns early once it reaches _rowCount.
		/// </summary>
		static int readedRowCount = 0;
		/// <summary>
		/// Stays -1 until FillBinary runs, and ReadRow does nothing while it is -1; afterwards it
		/// is the absolute buffer position where row data begins.
		/// </summary>
		static int tableDataOffset = -1;
		static int stringDataOffset = -1;
		static int _rowCount;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		int m_rank_start;
		int m_rank_end;
		int m_normal;
		int m_extra;
		int[] m_everydaycoin;
		int m_item;
		int[] m_coin;
		#region special fields
		RewardLevelInfo m_rewardLevelInfo;
		static void ParseEx(Cfgladder_1v1_reward data)
		{
		 	_RewardLevelInfo(data);
		}
		#endregion
		public int rank_start { get { return m_rank_start; } }
		public int rank_end { get { return m_rank_end; } }
		public int normal { get { return m_normal; } }
		public int extra { get { return m_extra; } }
		public int[] everydaycoin { get { return m_everydaycoin; } }
		public int item { get { return m_item; } }
		public int[] coin { get { return m_coin; } }
		
		/// <summary>
		/// Linear search over the keys, so the first row with key v wins and an unknown key returns
		/// null. A matching row is decoded on first use and cached in arrData.
		/// </summary>
		public static Cfgladder_1v1_reward Get(int v)
		{
			for(int i = 0; i < _rowCount; ++i)
            {
                if(arrID[i] == v)
                {
                    if(arrData[i] == null)
					{
                        ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
                    return arrData[i];
                }
            }
            return null;
		}
		
		/// <summary>
		/// Returns the cached array itself, not a copy, after decoding every row.
		/// </summary>
		public static Cfgladder_1v1_reward[] GetAll()
		{
			CacheAll();
            return arrData;
		}
		
		#region IConfig implemented props and functions
        
        public static int rowCount{get{return _rowCount;}}
        
        public static bool CacheAll()
        {
            if(readedRowCount >= _rowCount) return true;
            for(int i = 0; i < _rowCount; ++i)
            {
                if(arrData[i] == null)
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
		}
        
        internal static void FillBinary(ByteArray ba)
        {
			// Header layout: row count, string block length and bytes, key-column flag, column
			// count, one (key, offset) pair per row, then the row data block with its length. Both
			// blocks are skipped rather than read, which leaves ba positioned after this table.
			_rowCount = ba.Read_int();
			int strDataLen = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += strDataLen; 
			
            hasKeyColumn = ba.Read_int() == 1;
			int columnCount = ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgladder_1v1_reward[_rowCount];

			for(int i = 0; i < _rowCount; ++i)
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
                return;
			
            // Counted before decoding. Get and CacheAll call this only for a null slot, so the
            // count reaches _rowCount exactly when every row is cached.
            ++readedRowCount;	
			ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
			
            Cfgladder_1v1_reward obj = new Cfgladder_1v1_reward();
            arrData[rowIndex] = obj;

			// The first column is the key kept in arrID, so it is not stored in the row data.
			// Reading starts at the second column, and the reads must follow column order.
			obj.m_rank_start = id;
			obj.m_rank_end = ba.Read_int();
			obj.m_normal = ba.Read_int();
			obj.m_extra = ba.Read_int();
			obj.m_everydaycoin = ba.Read_int_array();
			obj.m_item = ba.Read_int();
			obj.m_coin = ba.Read_int_array();
            #region EX CODE
            // Runs after every column is read, because RewardLevelInfo copies values from the
            // finished object.
            ParseEx(obj);
            #endregion
		}
        #endregion
		
		public RewardLevelInfo rewardLevelInfo
		{
			get
			{
				return m_rewardLevelInfo;
			}
		}
		
		#region User defined functions
		/// <summary>
		/// Copies rank_start, rank_end, normal and extra into a fresh RewardLevelInfo;
		/// everydaycoin, item and coin stay only on the row itself.
		/// </summary>
		private static void _RewardLevelInfo(Cfgladder_1v1_reward data)
		 {
		 	if (data != null) {
		 		data.m_rewardLevelInfo = new RewardLevelInfo ();
		 		data.m_rewardLevelInfo.m_rank_start = data.m_rank_start;
		 		data.m_rewardLevelInfo.m_rank_end = data.m_rank_end;
		 		data.m_rewardLevelInfo.m_normalReward = data.m_normal;
		 		data.m_rewardLevelInfo.m_extraReward = data.m_extra;
		 	}
		 }
		
		public class RewardLevelInfo
		{
		 	public int m_rank_start;
		 	public int m_rank_end;
		 	public int m_normalReward;
		 	public int m_extraReward;
		}
		#endregion
	}
}
