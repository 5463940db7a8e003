/*
 * Holds the ChatCommon table in memory as rows that each pair an id with a localized sentence,
 * read from a shared binary config buffer only when needed. FillBinary parses just the header and
 * an index of row ids and data offsets. Get, GetAll and CacheAll then call ReadRow the first time
 * a row is needed, and keep the result in arrData. All state is static, so FillBinary has to run
 * before any lookup, and Clear releases the built rows.
 */
using UnityEngine;

namespace Database
{
    public class CfgChatCommon
    {
        public const string fileName = "ChatCommon";
        /// <summary>
        /// Row cache that shares its indices with arrID. A null slot means that row has not been
        /// read yet.
        /// </summary>
        private static CfgChatCommon[] arrData;
        /// <summary>
        /// Counts ReadRow calls since the last Clear. CacheAll treats reaching _rowCount as every
        /// row being built.
        /// </summary>
        private static int readedRowCount = 0;
        private static int _rowCount;
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;
        private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

        private int m_id;
        private string m_sentence;

        public int id
        {
            get
            {
                return m_id;
            }
        }
        public string sentence
        {
            get
            {
                return m_sentence;
            }
        }

        /// <summary>
        /// Scans arrID in order, so the first row with a matching id wins and an unknown id returns
        /// null. A row is read from the buffer the first time it is asked for.
        /// </summary>
        public static CfgChatCommon Get(int v)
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

        public static CfgChatCommon[] GetAll()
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
            if(readedRowCount >= _rowCount)
                return true;
            for(int i=0; i < _rowCount; i++)
            {
                if(arrData[i]==null)
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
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
            
            //strings
            int stringLength = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringLength;

            //key column
            hasKeyColumn = ba.Read_int() == 1;

            int tableColumnCount = ba.Read_int();

            arrID = new  int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new CfgChatCommon[_rowCount];
            for(int i=0; i<_rowCount; i++)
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
            if(tableDataOffset==-1)return;
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            CfgChatCommon r = new CfgChatCommon();
            // The row is stored in its slot before its columns are read.
            arrData[rowIndex] = r;
            r.m_id = id;
            // The sentence is the only column after the id, and Read_localize reads it at the
            // row's offset.
            r.m_sentence = ba.Read_localize();
        }
    }
}
