/*
 * Holds the condition table, where each row has a module name and a method name, plus an argument
 * array and two trigger arrays. FillBinary indexes the rows. ReadRow builds a row on first use and
 * keeps the two names only as offsets into the string block. Each name's getter reads its text
 * from ConfigManager.baAll the first time it is asked for and keeps it afterwards.
 */
using UnityEngine;

namespace Database
{
    public class Cfgcondition
    {
        public const string fileName = "condition";
        private static Cfgcondition[] arrData;
        private static int readedRowCount = 0;
        private static int _rowCount;
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;
        private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

        private int m_id;
        private string m_module;
        /// <summary>
        /// String block offset for module. -1 stands for an empty string, and -2 marks that
        /// m_module already holds the text.
        /// </summary>
        private int m_module_ba_pos;
        private string m_method;
        /// <summary>
        /// Same markers as for module, applied to the method name.
        /// </summary>
        private int m_method_ba_pos;
        private int[] m_argu;
        private int[] m_toTriggleValueKey;
        private int[] m_toTriggleValue;

        public int id
        {
            get
            {
                return m_id;
            }
        }
        public string module
        {
            get
            {
                // For example, with offset 30 and stringDataOffset 1000, the text is read at 1030
                // and the marker becomes -2, so the buffer is read only once per row.
                if(m_module_ba_pos != -2)
                {
                    if(m_module_ba_pos == -1)
                        m_module = "";
                    else
                    {
                        ByteArray ba = ConfigManager.baAll;
                        ba.position = stringDataOffset + m_module_ba_pos;
                        m_module = ba.Read_string();
                    }
                    m_module_ba_pos = -2;
                }

                return m_module;
            }
        }
        public string method
        {
            get
            {
                // Resolved in the same way as module. Each getter moves the shared buffer's
                // position when it reads.
                if(m_method_ba_pos != -2)
                {
                    if(m_method_ba_pos == -1)
                        m_method = "";
                    else
                    {
                        ByteArray ba = ConfigManager.baAll;
                        ba.position = stringDataOffset + m_method_ba_pos;
                        m_method = ba.Read_string();
                    }
                    m_method_ba_pos = -2;
                }

                return m_method;
            }
        }
        public int[] argu
        {
            get
            {
                return m_argu;
            }
        }
        public int[] toTriggleValueKey
        {
            get
            {
                return m_toTriggleValueKey;
            }
        }
        public int[] toTriggleValue
        {
            get
            {
                return m_toTriggleValue;
            }
        }

        /// <summary>
        /// Returns the first row whose id equals v, reading it if its slot is empty, or null if
        /// none matches.
        /// </summary>
        public static Cfgcondition Get(int v)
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

        public static Cfgcondition[] GetAll()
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
        /// Returns true in every case, including when nothing was left to read.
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

        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Records where the string block and the row data block start, and keeps only the ids and
        /// offsets in memory.
        /// </summary>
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
            arrData = new Cfgcondition[_rowCount];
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
            // Without FillBinary's data offset, no row is built and the slot stays null.
            if(tableDataOffset==-1)return;
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgcondition r = new Cfgcondition();
            arrData[rowIndex] = r;
            r.m_id = id;
            // The two string offsets are read before the three arrays. This order mirrors the row
            // layout, and the strings themselves are fetched later by the getters.
            r.m_module_ba_pos = ba.Read_int();
            r.m_method_ba_pos = ba.Read_int();
            r.m_argu = ba.Read_int_array();
            r.m_toTriggleValueKey = ba.Read_int_array();
            r.m_toTriggleValue = ba.Read_int_array();
        }
    }
}
