/*
 * Provides read-only rows of the copymapScheduleSettle table, decoded lazily from the shared
 * config buffer. FillBinary indexes the buffer, recording ids, row positions and block starts. Get
 * or CacheAll later calls ReadRow to decode a row the first time it is needed. After each row's
 * columns are read, ParseEx turns the two-entry groups of collect into id and count pairs in
 * m_lstCopyScheduleCollection. GetShowType maps the play_show columns to a
 * Cfgtask_new.ShowTypeAndShowGroup and prefers play_show1.
 */
using System.Collections.Generic;

namespace Database
{
    public class CfgcopymapScheduleSettle
    {
        public const string fileName = "copymapScheduleSettle";
        private static CfgcopymapScheduleSettle[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;
        /// <summary>
        /// Counts rows decoded since the last Clear, which lets CacheAll skip its scan once all
        /// rows are in arrData.
        /// </summary>
        private static int readedRowCount = 0;
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;

        private int m_id;
        private string m_name;
        private int[][] m_killmonster;
        private int[][] m_collect;
        private int m_countdown;
        private int m_task;
        private int m_play_show1;
        private int m_play_show2;
        private int m_cd_show2;
        private int m_iskillall;
        private float[][] m_condition;
        private int[] m_event_;
        private int[] m_eventParam1;
        private int[] m_eventParam2;
        private int[] m_eventParam3;
        private int[][] m_defeatmonster;

		#region 额外属性
		
		/// <summary>
		/// 解析额外数据
		/// </summary>
		static void ParseEx(CfgcopymapScheduleSettle data)
		{
			// Keeps only inner arrays of exactly two entries and reads each as id then count. For
			// example, collect {{101,3},{102},{103,1}} adds (101,3) and (103,1) and skips {102}.
			for (int j = 0, count = data.collect.Length; j < count; ++j)
			{
				if (data.collect[j].Length == 2)
				{
					int id = data.collect[j][0];
					int num = data.collect[j][1];
					data.m_lstCopyScheduleCollection.Add(new KeyValuePair<int, int>(id, num));
				}
			}			
		}
		
        /// <summary>
        /// The field initializer runs when ReadRow constructs the instance, before ParseEx adds to
        /// it. Each row therefore starts with an empty list, and its pairs keep the order of
        /// collect.
        /// </summary>
        public List<KeyValuePair<int, int>> m_lstCopyScheduleCollection = new List<KeyValuePair<int, int>>();
		
		#endregion        

        public int id
        {
            get { return m_id; }
        }

        public string name
        {
            get { return m_name; }
        }

        public int[][] killmonster
        {
            get { return m_killmonster; }
        }

        public int[][] collect
        {
            get { return m_collect; }
        }

        public int countdown
        {
            get { return m_countdown; }
        }

        public int task
        {
            get { return m_task; }
        }

        public int play_show1
        {
            get { return m_play_show1; }
        }

        public int play_show2
        {
            get { return m_play_show2; }
        }

        public int cd_show2
        {
            get { return m_cd_show2; }
        }

        public int iskillall
        {
            get { return m_iskillall; }
        }

        public float[][] condition
        {
            get { return m_condition; }
        }

        public int[] event_
        {
            get { return m_event_; }
        }

        public int[] eventParam1
        {
            get { return m_eventParam1; }
        }

        public int[] eventParam2
        {
            get { return m_eventParam2; }
        }

        public int[] eventParam3
        {
            get { return m_eventParam3; }
        }

        public int[][] defeatmonster
        {
            get { return m_defeatmonster; }
        }

        /// <summary>
        /// Searches arrID in order, decodes the matching row if its slot is still null, and returns
        /// null for an id that is not present.
        /// </summary>
        public static CfgcopymapScheduleSettle Get(int v)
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

        public static CfgcopymapScheduleSettle[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount
        {
            get { return _rowCount; }
        }

        /// <summary>
        /// Returns at once when readedRowCount has reached _rowCount; otherwise it decodes only the
        /// null slots, so existing instances and their lists are kept.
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
        /// Drops every cached row; FillBinary must run again before lookups, because they index
        /// arrData.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Expects this order: row count, string block length and block, key-column flag, column
        /// count (discarded), an id and position for each row, then table block length and block.
        /// Both blocks are skipped here and only their starts are kept.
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
            arrData = new CfgcopymapScheduleSettle[_rowCount];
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
        /// Row positions are relative to the table block, so an offset of 1000 with a position of
        /// 24 reads from 1024. The reads follow the binary column order and must stay in it.
        /// </summary>
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
                return;

            readedRowCount++;

            var ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;

            var data = new CfgcopymapScheduleSettle();
            arrData[rowIndex] = data;

            // The id is taken from the index, so the row data begins with name.
            data.m_id = id;
            data.m_name = ba.Read_localize();
            data.m_killmonster = ba.Read_int_array_2d();
            data.m_collect = ba.Read_int_array_2d();
            data.m_countdown = ba.Read_int();
            data.m_task = ba.Read_int();
            data.m_play_show1 = ba.Read_int();
            data.m_play_show2 = ba.Read_int();
            data.m_cd_show2 = ba.Read_int();
            data.m_iskillall = ba.Read_int();
            data.m_condition = ba.Read_float_array_2d();
            data.m_event_ = ba.Read_int_array();
            data.m_eventParam1 = ba.Read_int_array();
            data.m_eventParam2 = ba.Read_int_array();
            data.m_eventParam3 = ba.Read_int_array();
            data.m_defeatmonster = ba.Read_int_array_2d();
			
			// Runs after all columns are read, since it walks data.collect.
			ParseEx(data);
        }

        /// <summary>
        /// play_show1 wins whenever it is nonzero. For example, 0 and 7 gives ShowType2 with group
        /// 7, and 0 and 0 returns null.
        /// </summary>
        public Cfgtask_new.ShowTypeAndShowGroup GetShowType()
        {
            if (play_show1 != 0)
            {
                return new Cfgtask_new.ShowTypeAndShowGroup(Cfgtask_new.ShowType.ShowType1, play_show1);
            }				
            if (play_show2 != 0)
            {
                return new Cfgtask_new.ShowTypeAndShowGroup(Cfgtask_new.ShowType.ShowType2, play_show2);
            }				
            return null;
        }
    }
}
