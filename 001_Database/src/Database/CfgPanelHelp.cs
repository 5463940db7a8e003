/*
 * Loads the PanelHelp table from a shared binary buffer and builds its row objects only when they
 * are first asked for. FillBinary must run first. It records the row count, each row's integer id
 * and data offset, and where the string and table blocks start, then skips past both blocks. Get,
 * GetAll and CacheAll decode a row on demand through ReadRow, which seeks in ConfigManager.baAll.
 * The id and help strings are decoded on first access, so the buffer passed to FillBinary and
 * ConfigManager.baAll must hold the same data for the stored offsets to line up.
 */
namespace Database
{
    public class CfgPanelHelp
    {
        public const string fileName = "PanelHelp";
        private static CfgPanelHelp[] arrData;
        private static int readedRowCount = 0;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;
        private string m_id;
        /// <summary>
        /// Offset of the id text inside the string block. -1 means an empty string, and -2 means
        /// the text has already been decoded into m_id.
        /// </summary>
        private int m_id_ba_pos;
        private string m_help;
        private int m_help_ba_pos;
        private string m_tesk;

        public string id
        {
            get
            {
                if (this.m_id_ba_pos != -2)
                {
                    if (this.m_id_ba_pos == -1)
                    {
                        this.m_id = "";
                    }
                    else
                    {
                        ByteArray baAll = ConfigManager.baAll;
                        // Example: with stringDataOffset 100 and m_id_ba_pos 12, the string is
                        // read from position 112.
                        baAll.position = stringDataOffset + this.m_id_ba_pos;
                        this.m_id = baAll.Read_string();
                    }
                    // Setting -2 stops later reads from seeking the shared buffer again.
                    this.m_id_ba_pos = -2;
                }
                return this.m_id;
            }
        }

        public string help
        {
            get
            {
                if (this.m_help_ba_pos != -2)
                {
                    if (this.m_help_ba_pos == -1)
                    {
                        this.m_help = "";
                    }
                    else
                    {
                        ByteArray baAll = ConfigManager.baAll;
                        baAll.position = stringDataOffset + this.m_help_ba_pos;
                        this.m_help = baAll.Read_string();
                    }
                    this.m_help_ba_pos = -2;
                }
                return this.m_help;
            }
        }

        public string tesk
        {
            get
            {
                return this.m_tesk;
            }
        }

        /// <summary>
        /// Scans the integer ids recorded by FillBinary in order. The first match is decoded once
        /// and cached in arrData, and null is returned when no id matches.
        /// </summary>
        public static CfgPanelHelp Get(int v)
        {
            for (int i = 0; i < _rowCount; i++)
            {
                if (arrID[i] == v)
                {
                    if (arrData[i] == null)
                    {
                        ReadRow(arrID[i], i, arrRowDataPosition[i]);
                    }

                    
                    return arrData[i];
                }
            }
            return null;
        }

        public static CfgPanelHelp[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount { get { return _rowCount; } }

        public static bool CacheAll()
        {
            // readedRowCount counts the rows decoded since the last Clear. For example, with 4
            // rows all read, 4 >= 4 returns at once.
            if (readedRowCount >= _rowCount) return true;
			
            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i] == null)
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
            // Reads in this order: row count, string block size and bytes, key flag, an int kept
            // in rowPositionMul, an id and data offset for each row, then the table block size and
            // bytes.
            _rowCount = ba.Read_int();

            int stringByteCount = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringByteCount;

            hasKeyColumn = ba.Read_int() == 1;
            int rowPositionMul = ba.Read_int();

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new CfgPanelHelp[_rowCount];

            for (int i = 0; i < _rowCount; ++i)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int TableByteCount = ba.Read_int();
            tableDataOffset = ba.position;

            // Skipping the table bytes leaves ba just past this table's data.
            ba.position += TableByteCount;
        }

        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            // Until FillBinary sets the table offset, rows stay null and are not counted.
            if (tableDataOffset == -1) return;
            readedRowCount++;

            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            CfgPanelHelp data = new CfgPanelHelp();
            arrData[rowIndex] = data;

            // Here the id column is stored as a string, so the id argument is not used. Both
            // strings keep only their string-block offsets until they are read.
            data.m_id_ba_pos = ba.Read_int();
            data.m_help_ba_pos = ba.Read_int();
            // tesk is decoded right away with Read_localize, unlike the lazily read strings.
            data.m_tesk = ba.Read_localize();
        }

        /// <summary>
        /// Decodes every row first so each arrData slot is filled, then compares the lazily decoded
        /// id text. Returns the first match, or null if none matches.
        /// </summary>
        public static CfgPanelHelp Get(string id)
        {
            if (!CacheAll())
                return null;

            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i].id == id)
                    return arrData[i];
            }

            return null;
        }
    }
}
