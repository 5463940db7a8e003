/*
 * Serves the collect_word table, whose rows hold only ints: a group, a collect count, five target
 * id/count pairs, three reward id/count pairs and a word limit. FillBinary indexes the rows by id
 * and data offset. ReadRow later seeks ConfigManager.baAll to a row's data, reads its columns in
 * sequence and caches the result in arrData. Get finds a row by id, GetAll and CacheAll fill every
 * empty slot, and Clear releases the cached rows.
 */
using UnityEngine;

namespace Database
{
    public class Cfgcollect_word
    {
        public const string fileName = "collect_word";
        /// <summary>
        /// Built rows by row index. A slot stays null until ReadRow fills it.
        /// </summary>
        private static Cfgcollect_word[] arrData;
        /// <summary>
        /// Grows by one per ReadRow call and is reset by Clear. CacheAll compares it with _rowCount
        /// to skip its scan.
        /// </summary>
        private static int readedRowCount = 0;
        private static int _rowCount;
        /// <summary>
        /// Start of the row data block in the buffer, or -1 while FillBinary has not run. Each
        /// entry in arrRowDataPosition is relative to this start.
        /// </summary>
        private static int tableDataOffset = -1;
        /// <summary>
        /// Start of the string block in the buffer, recorded by FillBinary.
        /// </summary>
        private static int stringDataOffset = -1;
        private static bool hasKeyColumn;
		/// <summary>
		/// Row ids in file order. Index i here, in arrRowDataPosition and in arrData all refer to
		/// the same row.
		/// </summary>
		private static int[] arrID;
		private static int[] arrRowDataPosition;

        private int m_id;
        private int m_group;
        private int m_collect_num;
        private int m_target1_id;
        private int m_target1_num;
        private int m_target2_id;
        private int m_target2_num;
        private int m_target3_id;
        private int m_target3_num;
        private int m_target4_id;
        private int m_target4_num;
        private int m_target5_id;
        private int m_target5_num;
        private int m_reward1_id;
        private int m_reward1_num;
        private int m_reward2_id;
        private int m_reward2_num;
        private int m_reward3_id;
        private int m_reward3_num;
        private int m_word_limit;

        public int id
        {
            get
            {
                return m_id;
            }
        }
        public int group
        {
            get
            {
                return m_group;
            }
        }
        public int collect_num
        {
            get
            {
                return m_collect_num;
            }
        }
        public int target1_id
        {
            get
            {
                return m_target1_id;
            }
        }
        public int target1_num
        {
            get
            {
                return m_target1_num;
            }
        }
        public int target2_id
        {
            get
            {
                return m_target2_id;
            }
        }
        public int target2_num
        {
            get
            {
                return m_target2_num;
            }
        }
        public int target3_id
        {
            get
            {
                return m_target3_id;
            }
        }
        public int target3_num
        {
            get
            {
                return m_target3_num;
            }
        }
        public int target4_id
        {
            get
            {
                return m_target4_id;
            }
        }
        public int target4_num
        {
            get
            {
                return m_target4_num;
            }
        }
        public int target5_id
        {
            get
            {
                return m_target5_id;
            }
        }
        public int target5_num
        {
            get
            {
                return m_target5_num;
            }
        }
        public int reward1_id
        {
            get
            {
                return m_reward1_id;
            }
        }
        public int reward1_num
        {
            get
            {
                return m_reward1_num;
            }
        }
        public int reward2_id
        {
            get
            {
                return m_reward2_id;
            }
        }
        public int reward2_num
        {
            get
            {
                return m_reward2_num;
            }
        }
        public int reward3_id
        {
            get
            {
                return m_reward3_id;
            }
        }
        public int reward3_num
        {
            get
            {
                return m_reward3_num;
            }
        }
        public int word_limit
        {
            get
            {
                return m_word_limit;
            }
        }

        /// <summary>
        /// Linear search over arrID, so duplicate ids resolve to the first one and a missing id
        /// gives null. A found row is built from the buffer only if its slot is still empty.
        /// </summary>
        public static Cfgcollect_word Get(int v)
        {
            for(int i=0; i < _rowCount; i++)
            {
                if(arrID[i] == v)
                {
                    if(arrData[i]==null)
                        ReadRow(arrID[i], i, arrRowDataPosition[i]);
                    return arrData[i];
                }
            }
            return null;
        }

        public static Cfgcollect_word[] GetAll()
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
        /// Returns true on every path. Once readedRowCount has reached _rowCount it returns at
        /// once; otherwise it reads each slot that is still null.
        /// </summary>
        public static bool CacheAll()
        {
            if(readedRowCount >= _rowCount)
                return true;
            for(int i=0; i < _rowCount; i++)
            {
                if(arrData[i]==null)
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
            return true;
        }

        /// <summary>
        /// Releases the row cache and resets readedRowCount. The id index and offsets from
        /// FillBinary are left as they are.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            
            //strings
            int stringLength = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringLength;

            //key column
            hasKeyColumn = ba.Read_int() == 1;

            int tableColumnCount = ba.Read_int();

            arrID = new  int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgcollect_word[_rowCount];
            for(int i=0; i<_rowCount; i++)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataLength = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataLength;
        }

        /// <summary>
        /// Looks up the id and data offset for a row index and forwards them to the full ReadRow.
        /// </summary>
        private static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        /// <summary>
        /// Seeks the shared buffer to tableDataOffset plus the row's offset, for example 200 + 36 =
        /// 236, and reads the columns from there. This overwrites ConfigManager.baAll.position for
        /// any other code using that buffer.
        /// </summary>
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            // Until FillBinary has set the data offset, the slot stays null and the counter is
            // unchanged.
            if(tableDataOffset==-1)return;
            // Counted before the reads. Get and CacheAll call this only for null slots, so each
            // built row is counted once.
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgcollect_word r = new Cfgcollect_word();
            arrData[rowIndex] = r;
            // The id comes from the index table, not from the row data, so the row data begins
            // with group.
            r.m_id = id;
            // These reads must follow the stored column order exactly. Swapping two lines would
            // shift every later value into the wrong field.
            r.m_group = ba.Read_int();
            r.m_collect_num = ba.Read_int();
            r.m_target1_id = ba.Read_int();
            r.m_target1_num = ba.Read_int();
            r.m_target2_id = ba.Read_int();
            r.m_target2_num = ba.Read_int();
            r.m_target3_id = ba.Read_int();
            r.m_target3_num = ba.Read_int();
            r.m_target4_id = ba.Read_int();
            r.m_target4_num = ba.Read_int();
            r.m_target5_id = ba.Read_int();
            r.m_target5_num = ba.Read_int();
            r.m_reward1_id = ba.Read_int();
            r.m_reward1_num = ba.Read_int();
            r.m_reward2_id = ba.Read_int();
            r.m_reward2_num = ba.Read_int();
            r.m_reward3_id = ba.Read_int();
            r.m_reward3_num = ba.Read_int();
            r.m_word_limit = ba.Read_int();
        }
    }
}
