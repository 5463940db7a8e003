/*
 * Provides read-only rows of the DailyActive table, decoded lazily from a shared binary config
 * buffer. FillBinary runs first and only indexes the data: it records the row count, each row's id
 * and relative data position, and where the string and table blocks start. Get and CacheAll then
 * call ReadRow, which seeks ConfigManager.baAll to the table block plus the row's position and
 * fills a new instance. ParseEx then derives the jump ids from Relation_UI. Decoded rows stay
 * cached in arrData and are counted in readedRowCount, so each row is decoded at most once until
 * Clear.
 */
namespace Database
{
    public class CfgDailyActive
    {
        public const string fileName = "DailyActive";
        private static CfgDailyActive[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;
        /// <summary>
        /// Counts rows decoded since the last Clear; CacheAll compares it with _rowCount so it can
        /// skip its scan once every row has been decoded.
        /// </summary>
        private static int readedRowCount = 0;
        /// <summary>
        /// Stays -1 until FillBinary finds the table block, and while it is -1 ReadRow creates no
        /// row.
        /// </summary>
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;

        private int m_ID;
        private int m_sort;
        private string m_name;
        private int m_type;
        private int m_SubType;
        private int m_ActiveDegree;
        private int m_Limit;
        private int[] m_Relation_UI;
        private int m_CompleteCondition;
        private int m_Itemshow;
        private int m_ActiveReward;
        private int m_jumpId;
        private int m_jumpSonId;

		/// <summary>
		/// Sets the jump ids only when Relation_UI has exactly two entries. For example, {12, 3}
		/// gives JumpId 12 and JumpSonId 3, while {12} or an empty array leaves both at their
		/// default 0.
		/// </summary>
		static void ParseEx(CfgDailyActive data)
		{			
			if(data.Relation_UI.Length != 0 && data.Relation_UI.Length == 2)
            {
                data.m_jumpId = data.Relation_UI[0];
                data.m_jumpSonId = data.Relation_UI[1];
            }
		}

        public int ID
        {
            get { return m_ID; }
        }

        public int sort
        {
            get { return m_sort; }
        }

        public string name
        {
            get { return m_name; }
        }

        public int type
        {
            get { return m_type; }
        }

        public int SubType
        {
            get { return m_SubType; }
        }

        public int ActiveDegree
        {
            get { return m_ActiveDegree; }
        }

        public int Limit
        {
            get { return m_Limit; }
        }

        public int[] Relation_UI
        {
            get { return m_Relation_UI; }
        }

        public int CompleteCondition
        {
            get { return m_CompleteCondition; }
        }

        public int Itemshow
        {
            get { return m_Itemshow; }
        }

        public int ActiveReward
        {
            get { return m_ActiveReward; }
        }

        /// <summary>
        /// Scans arrID in order and decodes the matching row the first time it is asked for. For
        /// example, with arrID {5, 9}, Get(9) matches at i = 1 and returns that cached row; an id
        /// that is not present returns null.
        /// </summary>
        public static CfgDailyActive Get(int v)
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

        public static CfgDailyActive[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount
        {
            get { return _rowCount; }
        }

        /// <summary>
        /// Fills only the slots that are still null, so instances already handed out by Get stay
        /// the same objects. It returns true in both paths.
        /// </summary>
        public static bool CacheAll( )
        {
            if( readedRowCount >= _rowCount )
                return true;
            for( int i = 0; i < _rowCount; i++ )
            {
                if( arrData[i] == null )
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
            return true;
        }

        /// <summary>
        /// FillBinary has to run again after this before any lookup, because Get and CacheAll index
        /// arrData.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Expects this order: row count, string block length, string block (skipped, start kept),
        /// key-column flag, column count (discarded), one id and data position per row, table block
        /// length, then the table block (skipped, start kept). It leaves ba.position just past the
        /// table block.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataLen = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataLen;
            hasKeyColumn = (ba.Read_int() == 1);
            /*totalColumn*/ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new CfgDailyActive[_rowCount];
            for( int i = 0; i < _rowCount; i++ )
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
            ReadRow( arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        /// <summary>
        /// Row positions are relative, so with tableDataOffset 1000 and dataPosition 24 the row is
        /// read from 1024. The reads below must follow the column order of the binary row, because
        /// moving one shifts every later field.
        /// </summary>
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
                return;

            readedRowCount++;

            var ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;

            var data = new CfgDailyActive();
            arrData[rowIndex] = data;

            // The id comes from the index that FillBinary built, so the row data starts with sort.
            data.m_ID = id;
            data.m_sort = ba.Read_int();
            data.m_name = ba.Read_localize();
            data.m_type = ba.Read_int();
            data.m_SubType = ba.Read_int();
            data.m_ActiveDegree = ba.Read_int();
            data.m_Limit = ba.Read_int();
            data.m_Relation_UI = ba.Read_int_array();
            data.m_CompleteCondition = ba.Read_int();
            data.m_Itemshow = ba.Read_int();
            data.m_ActiveReward = ba.Read_int();

			// Must come after Relation_UI is read, since ParseEx takes the jump ids from it.
			ParseEx(data);
        }
		
		#region 额外属性
		
		public int JumpId
        {
            get {return m_jumpId;}
        }
        public int JumpSonId
        {
            get {return m_jumpSonId;}
        }
		
		#endregion
		
    }
}
