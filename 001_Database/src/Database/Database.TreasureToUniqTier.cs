/*
 * Holds lazily decoded rows for several game configuration tables, one class per table, all built
 * on the same pattern. FillBinary parses a table's header from a ByteArray. It records where the
 * string block and the row block begin, stores each row's key and row offset, and skips past both
 * blocks. Get and CacheAll later decode single rows on demand from ConfigManager.baAll by seeking
 * to the row block position plus that row's offset, and each decoded instance is cached in a
 * static array. FillBinary must run before any lookup, and Clear drops the cache, so FillBinary is
 * needed again afterwards.
 */
using UnityEngine;

namespace Database
{
    /// <summary>
    /// Row type for the treasuremap table. Static members index and cache every row, while each
    /// instance holds one decoded row: its key, two jagged int columns and one int column.
    /// </summary>
    public class Cfgtreasuremap		
	{
		// static
		public const string fileName = "treasuremap";		
		/// <summary>
		/// Decoded rows, one slot per index in arrID; a null slot means that row has not been
		/// decoded yet.
		/// </summary>
		static Cfgtreasuremap[] arrData;
		static int _rowCount;
		/// <summary>
		/// Counts ReadRow calls that got past the no-data check; CacheAll compares it with
		/// _rowCount to skip its scan once every row has been decoded.
		/// </summary>
		static int readedRowCount = 0;
        /// <summary>
        /// Absolute buffer position of the row block, set by FillBinary. It is -1 until then, which
        /// makes ReadRow return without decoding anything.
        /// </summary>
        static int tableDataOffset = -1;
		/// <summary>
		/// Absolute buffer position of the string block; this table has no offset-based string
		/// columns, so here only FillBinary touches it.
		/// </summary>
		static int stringDataOffset = -1;
		static bool hasKeyColumn;
		/// <summary>
		/// Row keys in file order; a key's index here is also its index in arrData and
		/// arrRowDataPosition.
		/// </summary>
		static int[] arrID;
		/// <summary>
		/// Offset of each row relative to tableDataOffset, as read from the key index.
		/// </summary>
		static int[] arrRowDataPosition;
		
		// data
		
		int m_id;
		int[][] m_pos;
		int m_range;
		int[][] m_event_;
		
        public int id
        {
		    get { return m_id;}
		}
		
		public int[][] pos
        {
		    get { return m_pos;}
		}
		
		public int range
        {
		    get { return m_range;}
		}
		
		public int[][] event_
        {
		    get { return m_event_;}
		}
		

        /// <summary>
        /// Finds a row by key with a linear scan and decodes it on first access. For arrID {3, 7,
        /// 9}, Get(7) matches at index 1, decodes that row if its slot is null, and returns the
        /// cached instance. If a key appears twice, only the first match is ever returned, and an
        /// unknown key gives null.
        /// </summary>
        public static Cfgtreasuremap Get(int v)
        {
            for (int rowIdx = 0; rowIdx < _rowCount; rowIdx++)
            {
                if (arrID[rowIdx] == v)
                {
                    if (arrData[rowIdx] == null)
                		ReadRow(arrID[rowIdx], rowIdx, arrRowDataPosition[rowIdx]);
                    return arrData[rowIdx];
                }
            }

            return null;
        }
		/// <summary>
		/// Decodes every remaining row, then returns the static cache array itself, so changes to
		/// its elements are seen by every later Get.
		/// </summary>
		public static Cfgtreasuremap[] GetAll()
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
		/// Returns true on every path. The early exit relies on readedRowCount, so with zero rows,
		/// or once all rows are decoded, it does no work; otherwise it decodes only the slots that
		/// are still null.
		/// </summary>
		public static bool CacheAll()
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
        
        /// <summary>
        /// Drops the decoded rows and the read counter but keeps arrID, the offsets and the row
        /// count. arrData is null afterwards, so FillBinary must run again before Get, GetAll or
        /// CacheAll.
        /// </summary>
        internal static void Clear()
        {
        	arrData = null;
        	readedRowCount = 0;
		}
		/// <summary>
		/// Parses the header in this order: row count, string block size, the string block
		/// (skipped, with its start remembered), a key flag, a key index size, one key and row
		/// offset pair per row, then the row block size and the row block (also skipped). With a
		/// row count of 2 the loop reads four ints: key0, offset0, key1, offset1. The buffer is
		/// left just past the row block.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            // Remembered before skipping, so string getters can later seek to stringDataOffset
            // plus a stored offset.
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = (ba.Read_int() == 1);
            int keyIndexSize = ba.Read_int();

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
		    // Every slot starts null; a row is decoded only when something asks for it.
		    arrData = new Cfgtreasuremap[_rowCount];
			int i;

            for (i = 0; i < _rowCount; i++)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataSize = ba.Read_int();
            // Offsets in arrRowDataPosition are relative to this position. It is a position in the
            // buffer passed here, while ReadRow reads from ConfigManager.baAll, so both must be
            // the same buffer.
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }
        
        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        /// <summary>
        /// Decodes one row into arrData[rowIndex]. The key is not stored in the row bytes; it comes
        /// from arrID and is assigned directly. The remaining reads must follow the column order
        /// written in the binary, since each read continues where the last one stopped.
        /// </summary>
        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
			if (tableDataOffset == -1)
				return; // no data				
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            // This is an absolute seek, so it does not matter where earlier reads left the shared
            // buffer. For example, tableDataOffset 1000 and dataPosition 24 give position 1024.
            ba.position = tableDataOffset + dataPosition;
            Cfgtreasuremap data = new Cfgtreasuremap();
            arrData[rowIndex] = data;
			
			data.m_id = id;
			data.m_pos = ba.Read_int_array_2d();
			data.m_range = ba.Read_int();
			data.m_event_ = ba.Read_int_array_2d();
			
		}
    }
    /// <summary>
    /// Row type for the Treasure_event table, built the same way as Cfgtreasuremap; each row holds
    /// its key and a single jagged int column.
    /// </summary>
    public class CfgTreasure_event		
	{
		// static
		public const string fileName = "Treasure_event";		
		static CfgTreasure_event[] arrData;
		static int _rowCount;
		static int readedRowCount = 0;
        static int tableDataOffset = -1;
		static int stringDataOffset = -1;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		// data
		
		int m_id;
		int[][] m_event_;
		
        public int id
        {
		    get { return m_id;}
		}
		
		public int[][] event_
        {
		    get { return m_event_;}
		}
		

        /// <summary>
        /// Same first-match linear scan and lazy decode as the other tables, so the cost of each
        /// call grows with the row count.
        /// </summary>
        public static CfgTreasure_event Get(int v)
        {
            for (int rowIdx = 0; rowIdx < _rowCount; rowIdx++)
            {
                if (arrID[rowIdx] == v)
                {
                    if (arrData[rowIdx] == null)
                		ReadRow(arrID[rowIdx], rowIdx, arrRowDataPosition[rowIdx]);
                    return arrData[rowIdx];
                }
            }

            return null;
        }
		public static CfgTreasure_event[] GetAll()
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
		/// Called by GetAll; it decodes only the rows that Get has not already cached.
		/// </summary>
		public static bool CacheAll()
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
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = (ba.Read_int() == 1);
            int keyIndexSize = ba.Read_int();

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
		    arrData = new CfgTreasure_event[_rowCount];
			int i;

            for (i = 0; i < _rowCount; i++)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataSize = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }
        
        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
			// When FillBinary has not set the row block position, nothing is counted or stored,
			// and the slot stays null.
			if (tableDataOffset == -1)
				return; // no data				
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            CfgTreasure_event data = new CfgTreasure_event();
            arrData[rowIndex] = data;
			
			data.m_id = id;
			data.m_event_ = ba.Read_int_array_2d();
			
		}
    }
    /// <summary>
    /// Row type for the Treasure_map table: a key, one int column and one jagged int column, read
    /// in that order.
    /// </summary>
    public class CfgTreasure_map		
	{
		// static
		public const string fileName = "Treasure_map";		
		static CfgTreasure_map[] arrData;
		static int _rowCount;
		static int readedRowCount = 0;
        static int tableDataOffset = -1;
		static int stringDataOffset = -1;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		// data
		
		int m_id;
		int m_map;
		int[][] m_coordinate;
		
        public int id
        {
		    get { return m_id;}
		}
		
		public int map
        {
		    get { return m_map;}
		}
		
		public int[][] coordinate
        {
		    get { return m_coordinate;}
		}
		

        /// <summary>
        /// Lookup by key; returns null when no row carries that key, so callers must check before
        /// using map or coordinate.
        /// </summary>
        public static CfgTreasure_map Get(int v)
        {
            for (int rowIdx = 0; rowIdx < _rowCount; rowIdx++)
            {
                if (arrID[rowIdx] == v)
                {
                    if (arrData[rowIdx] == null)
                		ReadRow(arrID[rowIdx], rowIdx, arrRowDataPosition[rowIdx]);
                    return arrData[rowIdx];
                }
            }

            return null;
        }
		public static CfgTreasure_map[] GetAll()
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
		
		public static bool CacheAll()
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
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = (ba.Read_int() == 1);
            int keyIndexSize = ba.Read_int();

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
		    arrData = new CfgTreasure_map[_rowCount];
			int i;

            for (i = 0; i < _rowCount; i++)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataSize = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }
        
        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
			if (tableDataOffset == -1)
				return; // no data				
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            CfgTreasure_map data = new CfgTreasure_map();
            arrData[rowIndex] = data;
			
			data.m_id = id;
			// The int column comes before the jagged array in the row bytes; swapping these reads
			// would misread both.
			data.m_map = ba.Read_int();
			data.m_coordinate = ba.Read_int_array_2d();
			
		}
    }
    /// <summary>
    /// Row type for the trigger table. Its three string columns are stored as offsets into the
    /// string block and are decoded only when their properties are read.
    /// </summary>
    public class Cfgtrigger		
	{
		// static
		public const string fileName = "trigger";		
		static Cfgtrigger[] arrData;
		static int _rowCount;
		static int readedRowCount = 0;
        static int tableDataOffset = -1;
		/// <summary>
		/// Needed here because the module, method and argu getters seek relative to it.
		/// </summary>
		static int stringDataOffset = -1;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		// data
		
		int m_id;
		string m_module;
		/// <summary>
		/// The code treats this value as a state marker: -1 means an empty string, -2 means
		/// m_module already holds the decoded value, and any other value is an offset from
		/// stringDataOffset.
		/// </summary>
		int m_module_ba_pos; // >0 if the data hasn't been read
		
		string m_method;
		int m_method_ba_pos; // >0 if the data hasn't been read
		
		string m_argu;
		int m_argu_ba_pos; // >0 if the data hasn't been read
		
		
        public int id
        {
		    get { return m_id;}
		}
		
        public string module
        {
		    get { 
			// Decodes at most once per instance; after the first call the marker becomes -2, and
			// later calls return the stored string. With stringDataOffset 500 and a stored offset
			// of 40, the first call reads the string at position 540.
			if (m_module_ba_pos != -2)
			{
				if (m_module_ba_pos == -1)
				{
					m_module = "";
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_module_ba_pos;
					m_module = ba.Read_string();
				}
				// Set in the empty case as well, so neither branch runs again.
				m_module_ba_pos = -2;
			}
			return m_module;
		}}
		
        /// <summary>
        /// Follows the same -1, -2 and offset rule as module, using its own marker field.
        /// </summary>
        public string method
        {
		    get { 
			if (m_method_ba_pos != -2)
			{
				if (m_method_ba_pos == -1)
				{
					m_method = "";
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_method_ba_pos;
					m_method = ba.Read_string();
				}
				m_method_ba_pos = -2;
			}
			return m_method;
		}}
		
        /// <summary>
        /// Follows the same lazy rule; the getter moves the shared buffer position, which is
        /// harmless for ReadRow because it always seeks absolutely.
        /// </summary>
        public string argu
        {
		    get { 
			if (m_argu_ba_pos != -2)
			{
				if (m_argu_ba_pos == -1)
				{
					m_argu = "";
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_argu_ba_pos;
					m_argu = ba.Read_string();
				}
				m_argu_ba_pos = -2;
			}
			return m_argu;
		}}
		

        public static Cfgtrigger Get(int v)
        {
            for (int rowIdx = 0; rowIdx < _rowCount; rowIdx++)
            {
                if (arrID[rowIdx] == v)
                {
                    if (arrData[rowIdx] == null)
                		ReadRow(arrID[rowIdx], rowIdx, arrRowDataPosition[rowIdx]);
                    return arrData[rowIdx];
                }
            }

            return null;
        }
		public static Cfgtrigger[] GetAll()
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
		
		public static bool CacheAll()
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
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = (ba.Read_int() == 1);
            int keyIndexSize = ba.Read_int();

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
		    arrData = new Cfgtrigger[_rowCount];
			int i;

            for (i = 0; i < _rowCount; i++)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataSize = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }
        
        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
			if (tableDataOffset == -1)
				return; // no data				
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgtrigger data = new Cfgtrigger();
            arrData[rowIndex] = data;
			
			data.m_id = id;
			// Only the string offsets are read here, and the getters read the strings later. The
			// three ints must appear in module, method, argu order.
			data.m_module_ba_pos = ba.Read_int();
			data.m_method_ba_pos = ba.Read_int();
			data.m_argu_ba_pos = ba.Read_int();
			
		}
    }
    /// <summary>
    /// Row type for the turn_plate_box table, keyed by box type rather than an id column; each row
    /// adds two int columns.
    /// </summary>
    public class Cfgturn_plate_box		
	{
		// static
		public const string fileName = "turn_plate_box";		
		static Cfgturn_plate_box[] arrData;
		static int _rowCount;
		static int readedRowCount = 0;
        static int tableDataOffset = -1;
		static int stringDataOffset = -1;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		// data
		
		int m_boxType;
		int m_reclaimTurnNum;
		int m_rewardItem;
		
        public int boxType
        {
		    get { return m_boxType;}
		}
		
		public int reclaimTurnNum
        {
		    get { return m_reclaimTurnNum;}
		}
		
		public int rewardItem
        {
		    get { return m_rewardItem;}
		}
		

        public static Cfgturn_plate_box Get(int v)
        {
            for (int rowIdx = 0; rowIdx < _rowCount; rowIdx++)
            {
                if (arrID[rowIdx] == v)
                {
                    if (arrData[rowIdx] == null)
                		ReadRow(arrID[rowIdx], rowIdx, arrRowDataPosition[rowIdx]);
                    return arrData[rowIdx];
                }
            }

            return null;
        }
		public static Cfgturn_plate_box[] GetAll()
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
		
		public static bool CacheAll()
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
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = (ba.Read_int() == 1);
            int keyIndexSize = ba.Read_int();

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
		    arrData = new Cfgturn_plate_box[_rowCount];
			int i;

            for (i = 0; i < _rowCount; i++)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataSize = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }
        
        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
			if (tableDataOffset == -1)
				return; // no data				
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgturn_plate_box data = new Cfgturn_plate_box();
            arrData[rowIndex] = data;
			
			// The key from arrID becomes boxType, so Get looks rows up by box type.
			data.m_boxType = id;
			data.m_reclaimTurnNum = ba.Read_int();
			data.m_rewardItem = ba.Read_int();
			
		}
    }
    /// <summary>
    /// Row type for the turn_plate_lucky_cost table: a key, a localized text column, and eight int
    /// columns read in declaration order.
    /// </summary>
    public class Cfgturn_plate_lucky_cost		
	{
		// static
		public const string fileName = "turn_plate_lucky_cost";		
		static Cfgturn_plate_lucky_cost[] arrData;
		static int _rowCount;
		static int readedRowCount = 0;
        static int tableDataOffset = -1;
		static int stringDataOffset = -1;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		// data
		
		int m_id;
		/// <summary>
		/// Filled in ReadRow through Read_localize, unlike the offset-based string columns in other
		/// tables, so it needs no marker field.
		/// </summary>
		string m_des;
		
		int m_turnType;
		int m_turnNum;
		int m_coin;
		int m_coinNum;
		int m_luckyValue;
		int m_para_a;
		int m_para_b;
		int m_para_x;
		
        public int id
        {
		    get { return m_id;}
		}
		
        public string des
        {
		    get { return m_des;}
		}
		
		public int turnType
        {
		    get { return m_turnType;}
		}
		
		public int turnNum
        {
		    get { return m_turnNum;}
		}
		
		public int coin
        {
		    get { return m_coin;}
		}
		
		public int coinNum
        {
		    get { return m_coinNum;}
		}
		
		public int luckyValue
        {
		    get { return m_luckyValue;}
		}
		
		public int para_a
        {
		    get { return m_para_a;}
		}
		
		public int para_b
        {
		    get { return m_para_b;}
		}
		
		public int para_x
        {
		    get { return m_para_x;}
		}
		

        /// <summary>
        /// Returns null for a missing key; reading any column from that result would throw, so
        /// callers must check when a key may be absent.
        /// </summary>
        public static Cfgturn_plate_lucky_cost Get(int v)
        {
            for (int rowIdx = 0; rowIdx < _rowCount; rowIdx++)
            {
                if (arrID[rowIdx] == v)
                {
                    if (arrData[rowIdx] == null)
                		ReadRow(arrID[rowIdx], rowIdx, arrRowDataPosition[rowIdx]);
                    return arrData[rowIdx];
                }
            }

            return null;
        }
		public static Cfgturn_plate_lucky_cost[] GetAll()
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
		
		public static bool CacheAll()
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
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = (ba.Read_int() == 1);
            int keyIndexSize = ba.Read_int();

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
		    arrData = new Cfgturn_plate_lucky_cost[_rowCount];
			int i;

            for (i = 0; i < _rowCount; i++)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataSize = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }
        
        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
			if (tableDataOffset == -1)
				return; // no data				
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgturn_plate_lucky_cost data = new Cfgturn_plate_lucky_cost();
            arrData[rowIndex] = data;
			
			data.m_id = id;
			// The text column comes first in the row bytes, so it must be read before the eight
			// ints; reading in another order shifts every later value.
			data.m_des = ba.Read_localize();
			
			data.m_turnType = ba.Read_int();
			data.m_turnNum = ba.Read_int();
			data.m_coin = ba.Read_int();
			data.m_coinNum = ba.Read_int();
			data.m_luckyValue = ba.Read_int();
			data.m_para_a = ba.Read_int();
			data.m_para_b = ba.Read_int();
			data.m_para_x = ba.Read_int();
			
		}
    }
    /// <summary>
    /// Row type for the turn_plate_rule_reward table, keyed by turn type; each row adds pane, pro,
    /// item id and item count ints.
    /// </summary>
    public class Cfgturn_plate_rule_reward		
	{
		// static
		public const string fileName = "turn_plate_rule_reward";		
		static Cfgturn_plate_rule_reward[] arrData;
		static int _rowCount;
		static int readedRowCount = 0;
        static int tableDataOffset = -1;
		static int stringDataOffset = -1;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		// data
		
		int m_turnType;
		int m_paneId;
		int m_pro;
		int m_itemId;
		int m_itemNum;
		
        public int turnType
        {
		    get { return m_turnType;}
		}
		
		public int paneId
        {
		    get { return m_paneId;}
		}
		
		public int pro
        {
		    get { return m_pro;}
		}
		
		public int itemId
        {
		    get { return m_itemId;}
		}
		
		public int itemNum
        {
		    get { return m_itemNum;}
		}
		

        /// <summary>
        /// Because the key is the turn type, if several rows share a turn type, Get returns only
        /// the first of them; the others can be reached only through GetAll.
        /// </summary>
        public static Cfgturn_plate_rule_reward Get(int v)
        {
            for (int rowIdx = 0; rowIdx < _rowCount; rowIdx++)
            {
                if (arrID[rowIdx] == v)
                {
                    if (arrData[rowIdx] == null)
                		ReadRow(arrID[rowIdx], rowIdx, arrRowDataPosition[rowIdx]);
                    return arrData[rowIdx];
                }
            }

            return null;
        }
		public static Cfgturn_plate_rule_reward[] GetAll()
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
		
		public static bool CacheAll()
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
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = (ba.Read_int() == 1);
            int keyIndexSize = ba.Read_int();

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
		    arrData = new Cfgturn_plate_rule_reward[_rowCount];
			int i;

            for (i = 0; i < _rowCount; i++)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataSize = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }
        
        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
			if (tableDataOffset == -1)
				return; // no data				
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgturn_plate_rule_reward data = new Cfgturn_plate_rule_reward();
            arrData[rowIndex] = data;
			
			// The key is stored as turnType; paneId and the rest come from the row bytes in column
			// order.
			data.m_turnType = id;
			data.m_paneId = ba.Read_int();
			data.m_pro = ba.Read_int();
			data.m_itemId = ba.Read_int();
			data.m_itemNum = ba.Read_int();
			
		}
    }
    /// <summary>
    /// Row type for the UiSoundCfg table, with three lazily decoded string columns that follow the
    /// same offset-marker rule as Cfgtrigger.
    /// </summary>
    public class CfgUiSoundCfg		
	{
		// static
		public const string fileName = "UiSoundCfg";		
		static CfgUiSoundCfg[] arrData;
		static int _rowCount;
		static int readedRowCount = 0;
        static int tableDataOffset = -1;
		/// <summary>
		/// Base position for the sound, uiType and desc offsets; the getters add the stored offset
		/// to it.
		/// </summary>
		static int stringDataOffset = -1;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		// data
		
		int m_id;
		string m_sound;
		int m_sound_ba_pos; // >0 if the data hasn't been read
		
		string m_uiType;
		int m_uiType_ba_pos; // >0 if the data hasn't been read
		
		string m_desc;
		int m_desc_ba_pos; // >0 if the data hasn't been read
		
		
        public int id
        {
		    get { return m_id;}
		}
		
        public string sound
        {
		    get { 
			// First access reads from the shared buffer at stringDataOffset plus the offset and
			// then sets the marker to -2; an offset of -1 yields an empty string without touching
			// the buffer.
			if (m_sound_ba_pos != -2)
			{
				if (m_sound_ba_pos == -1)
				{
					m_sound = "";
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_sound_ba_pos;
					m_sound = ba.Read_string();
				}
				m_sound_ba_pos = -2;
			}
			return m_sound;
		}}
		
        public string uiType
        {
		    get { 
			// Same one-time decode as sound; each string column caches on its own, so reading one
			// does not resolve the others.
			if (m_uiType_ba_pos != -2)
			{
				if (m_uiType_ba_pos == -1)
				{
					m_uiType = "";
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_uiType_ba_pos;
					m_uiType = ba.Read_string();
				}
				m_uiType_ba_pos = -2;
			}
			return m_uiType;
		}}
		
        public string desc
        {
		    get { 
			if (m_desc_ba_pos != -2)
			{
				if (m_desc_ba_pos == -1)
				{
					m_desc = "";
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_desc_ba_pos;
					m_desc = ba.Read_string();
				}
				m_desc_ba_pos = -2;
			}
			return m_desc;
		}}
		

        public static CfgUiSoundCfg Get(int v)
        {
            for (int rowIdx = 0; rowIdx < _rowCount; rowIdx++)
            {
                if (arrID[rowIdx] == v)
                {
                    if (arrData[rowIdx] == null)
                		ReadRow(arrID[rowIdx], rowIdx, arrRowDataPosition[rowIdx]);
                    return arrData[rowIdx];
                }
            }

            return null;
        }
		public static CfgUiSoundCfg[] GetAll()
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
		
		public static bool CacheAll()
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
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = (ba.Read_int() == 1);
            int keyIndexSize = ba.Read_int();

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
		    arrData = new CfgUiSoundCfg[_rowCount];
			int i;

            for (i = 0; i < _rowCount; i++)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataSize = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }
        
        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
			if (tableDataOffset == -1)
				return; // no data				
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            CfgUiSoundCfg data = new CfgUiSoundCfg();
            arrData[rowIndex] = data;
			
			data.m_id = id;
			// These three ints are string block offsets or -1, and the sound, uiType and desc
			// getters use them later.
			data.m_sound_ba_pos = ba.Read_int();
			data.m_uiType_ba_pos = ba.Read_int();
			data.m_desc_ba_pos = ba.Read_int();
			
		}
    }
    // 特性等阶属性表
    public class CfgUniqTierProperty		
	{
		// static
		public const string fileName = "UniqTierProperty";		
		/// <summary>
		/// Cache for the UniqTierProperty table, whose rows carry a localized name, a jagged affix
		/// column and a derived array of first affix values.
		/// </summary>
		static CfgUniqTierProperty[] arrData;
		static int _rowCount;
		static int readedRowCount = 0;
        static int tableDataOffset = -1;
		static int stringDataOffset = -1;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		// data
		
		int m_ID;
		string m_Name;
		
		int[][] m_UniqAffix;
		/// <summary>
		/// Derived by ParseEx from UniqAffix; it holds the first element of each inner array, in
		/// the same order.
		/// </summary>
		int[] m_arr_uniqAffixs;
		
        /// <summary>
        /// Builds m_arr_uniqAffixs from the UniqAffix already read, so it must run after
        /// m_UniqAffix is set. For UniqAffix {{101, 5}, {102, 3}} it produces {101, 102}. Each
        /// inner array needs at least one element, since element 0 is read unconditionally.
        /// </summary>
        static void ParseEx(CfgUniqTierProperty data)
        {			
			data.m_arr_uniqAffixs = new int[data.UniqAffix.Length];
            for (int i = 0; i < data.UniqAffix.Length; ++i)
            {
                data.m_arr_uniqAffixs[i] = data.UniqAffix[i][0];
            }
        }

        public int ID
        {
		    get { return m_ID;}
		}
		
        public string Name
        {
		    get { return m_Name;}
		}
		
		public int[][] UniqAffix
        {
		    get { return m_UniqAffix;}
		}
		

        /// <summary>
        /// Linear first-match lookup; the returned row already has arrUniqAffixs filled, because
        /// ParseEx runs inside ReadRow.
        /// </summary>
        public static CfgUniqTierProperty Get(int v)
        {
            for (int rowIdx = 0; rowIdx < _rowCount; rowIdx++)
            {
                if (arrID[rowIdx] == v)
                {
                    if (arrData[rowIdx] == null)
                		ReadRow(arrID[rowIdx], rowIdx, arrRowDataPosition[rowIdx]);
                    return arrData[rowIdx];
                }
            }

            return null;
        }
		public static CfgUniqTierProperty[] GetAll()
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
		
		public static bool CacheAll()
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
        
        /// <summary>
        /// After Clear, the decoded rows and their derived affix arrays are gone, and the next
        /// FillBinary allocates a fresh cache in which every slot is null.
        /// </summary>
        internal static void Clear()
        {
        	arrData = null;
        	readedRowCount = 0;
		}
		internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = (ba.Read_int() == 1);
            int keyIndexSize = ba.Read_int();

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
		    arrData = new CfgUniqTierProperty[_rowCount];
			int i;

            for (i = 0; i < _rowCount; i++)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataSize = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }
        
        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
			if (tableDataOffset == -1)
				return; // no data				
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            CfgUniqTierProperty data = new CfgUniqTierProperty();
            arrData[rowIndex] = data;
			
			data.m_ID = id;
			// The localized name is read inline before the affix array, matching the byte order of
			// the row.
			data.m_Name = ba.Read_localize();
			
			data.m_UniqAffix = ba.Read_int_array_2d();
			// Runs once per decoded row, so arrUniqAffixs is ready as soon as Get or GetAll
			// returns the row.
			ParseEx(data);
			
		}
		
		/// <summary>
		/// Returns the array built by ParseEx, not a copy, so edits to it change the cached row.
		/// </summary>
		public int[] arrUniqAffixs { get{ return m_arr_uniqAffixs; }}
	}
}
