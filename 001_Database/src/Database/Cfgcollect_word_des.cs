/*
 * Provides the collect_word_des table: for each group, a version, an image name, two localized
 * info texts, an int array and a time limit. ReadRow reads a row on first use, using the index
 * that FillBinary builds. The image name stays an offset into the string block until its getter
 * first runs. Both reads seek ConfigManager.baAll using offsets that FillBinary recorded.
 */
using UnityEngine;

namespace Database
{
    public class Cfgcollect_word_des
    {
        public const string fileName = "collect_word_des";
        private static Cfgcollect_word_des[] arrData;
        private static int readedRowCount = 0;
        private static int _rowCount;
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;
        private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

        private int m_group;
        private int m_ver;
        private string m_image;
        /// <summary>
        /// Offset of the image text within the string block. -1 means an empty name, and -2 means
        /// m_image already holds the resolved text.
        /// </summary>
        private int m_image_ba_pos;
        private string m_info_1;
        private string m_info_2;
        /// <summary>
        /// Read as one column with Read_int_array. The getter returns this array itself.
        /// </summary>
        private int[] m_open_y_m_d;
        private int m_limit_time;

        public int group
        {
            get
            {
                return m_group;
            }
        }
        public int ver
        {
            get
            {
                return m_ver;
            }
        }
        public string image
        {
            get
            {
                // Resolves the name only once. With offset 12 and stringDataOffset 500, it reads
                // at 512, stores the text and sets the marker to -2, so later calls return the
                // stored string without touching the buffer.
                if(m_image_ba_pos != -2)
                {
                    if(m_image_ba_pos == -1)
                        m_image = "";
                    else
                    {
                        ByteArray ba = ConfigManager.baAll;
                        // Moves the shared buffer's position, the same way ReadRow does.
                        ba.position = stringDataOffset + m_image_ba_pos;
                        m_image = ba.Read_string();
                    }
                    m_image_ba_pos = -2;
                }

                return m_image;
            }
        }
        public string info_1
        {
            get
            {
                return m_info_1;
            }
        }
        public string info_2
        {
            get
            {
                return m_info_2;
            }
        }
        public int[] open_y_m_d
        {
            get
            {
                return m_open_y_m_d;
            }
        }
        public int limit_time
        {
            get
            {
                return m_limit_time;
            }
        }

        /// <summary>
        /// Scans arrID in order and returns the first matching row, building it if needed. An
        /// unknown group returns null.
        /// </summary>
        public static Cfgcollect_word_des Get(int v)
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

        public static Cfgcollect_word_des[] GetAll()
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
            // Skips the scan once as many rows have been read as the table has.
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
            arrData = new Cfgcollect_word_des[_rowCount];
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
            Cfgcollect_word_des r = new Cfgcollect_word_des();
            arrData[rowIndex] = r;
            // The key from the index table fills group, so the row data starts at ver.
            r.m_group = id;
            r.m_ver = ba.Read_int();
            // Only the image's string offset is stored here. The image getter reads the text
            // later.
            r.m_image_ba_pos = ba.Read_int();
            // Both info texts are read right away through Read_localize, unlike the image name.
            r.m_info_1 = ba.Read_localize();
            r.m_info_2 = ba.Read_localize();
            r.m_open_y_m_d = ba.Read_int_array();
            // The column order here must match the stored row layout.
            r.m_limit_time = ba.Read_int();
        }
    }
}
