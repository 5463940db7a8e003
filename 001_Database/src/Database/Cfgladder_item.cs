/*
 * Loads the ladder_item table lazily from the shared binary config buffer. FillBinary indexes keys
 * and row offsets, Get or CacheAll decode rows through ReadRow, and ParseEx then turns each row's
 * 2D item array into a list of ItemInfo. The rank text is not read with the row: only its offset
 * into the string block is kept, and the getter resolves it on first access.
 */
using System.Collections.Generic;

namespace Database
{
	public class Cfgladder_item
	{
		public const string fileName = "ladder_item";
		static Cfgladder_item[] arrData;
		static int readedRowCount = 0;
		static int tableDataOffset = -1;
		static int stringDataOffset = -1;
		static int _rowCount;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		int m_id;
		string m_rank;
		/// <summary>
		/// Offset of rank inside the string block. -1 means an empty string, and -2 means rank has
		/// already been resolved and cached.
		/// </summary>
		int m_rank_ba_pos;
		int[][] m_item;
		#region special fields
		public List<ItemInfo> m_ladderItemInfo = new List<ItemInfo>();
		static void ParseEx(Cfgladder_item data)
		{
		 	_Item(data);
		}
		#endregion
		public int id { get { return m_id; } }
		public string rank {
			get{
				// Resolved once: after reading, the offset is set to -2 so later calls return the
				// cached string. This moves the shared ConfigManager.baAll position, but ReadRow
				// always sets the position absolutely before reading.
				if(m_rank_ba_pos != -2)
				{
					if(m_rank_ba_pos == -1)
						m_rank = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_rank_ba_pos;
						m_rank = ba.Read_string();
					}
					m_rank_ba_pos = -2;
				}
				return m_rank;
			}
		}
		public int[][] item { get { return m_item; } }
		
		/// <summary>
		/// Returns the first row whose key equals v, decoding it on demand, or null when no key
		/// matches.
		/// </summary>
		public static Cfgladder_item Get(int v)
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
		
		public static Cfgladder_item[] GetAll()
		{
			CacheAll();
            return arrData;
		}
		
		#region IConfig implemented props and functions
        
        public static int rowCount{get{return _rowCount;}}
        
        public static bool CacheAll()
        {
            // Returns at once when every row has been decoded; otherwise it decodes only the rows
            // that are still null.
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
			// Same header layout as the other tables: row count, string block, key flag, column
			// count, (key, offset) pairs, then the row data block. The two blocks are skipped, and
			// only their start positions are kept.
			_rowCount = ba.Read_int();
			int strDataLen = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += strDataLen; 
			
            hasKeyColumn = ba.Read_int() == 1;
			int columnCount = ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgladder_item[_rowCount];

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
			
            ++readedRowCount;	
			ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
			
            Cfgladder_item obj = new Cfgladder_item();
            arrData[rowIndex] = obj;

			obj.m_id = id;
			// Stores only the string's offset; the rank getter reads the text later.
			obj.m_rank_ba_pos = ba.Read_int();
			obj.m_item = ba.Read_int_array_2d();
            #region EX CODE
            ParseEx(obj);
            #endregion
		}
        #endregion
		
		#region User defined functions
		/// <summary>
		/// Rebuilds m_ladderItemInfo from m_item, clearing it first so a repeat call does not add
		/// duplicates. Each inner array needs at least three values: [0] is the item id, [1] is the
		/// count, and [2] shows the effect when it equals 1. Shorter entries are skipped. For
		/// example, {1001, 5, 1} gives item 1001, count 5 and showEffect true, while {1001, 5} adds
		/// nothing.
		/// </summary>
		public static void _Item(Cfgladder_item data)
		 {
		 	if (data != null) {
				if(data.m_ladderItemInfo != null)
					data.m_ladderItemInfo.Clear();
				if (data.m_ladderItemInfo != null) {
	        		for (int i = 0, length = data.m_item.Length; i < length; ++i) {
	        			if (data.m_item [i].Length >= 3) {
				        	ItemInfo itemInfo = new ItemInfo ();
					        itemInfo.m_itemID = data.m_item [i] [0];
					        itemInfo.m_itemCount = data.m_item [i] [1];
					        int colorPercent = 0;
				            colorPercent = data.m_item [i] [2];
					        itemInfo.m_showEffect = (colorPercent == 1);
				            data.m_ladderItemInfo.Add (itemInfo);
	        			}
				    }
	        	}
		 	}
		 }
		
		public class ItemInfo
		{
			public int m_itemID;
			public int m_itemCount;
			public bool m_showEffect;
		}
		#endregion
	}
}
