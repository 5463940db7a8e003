/*
 * Holds the monster box table, loaded lazily like the other config tables. FillBinary records each
 * row's ID and data offset, and rows are parsed from ConfigManager.baAll on first use. Each row
 * lists monster IDs, two trigger groups with odds and parameters, a time and six localized
 * strings. GetByMonsterId searches all rows for a monster ID, and ContainID checks a single row.
 */
using System.Collections.Generic;

namespace Database
{
    public class Cfgmonsterbox
    {
        public const string fileName = "monsterbox";
        /// <summary>
        /// Row slots in index order, each null until its row is parsed.
        /// </summary>
        static Cfgmonsterbox[] arrData;
        static int _rowCount;
        static int readedRowCount = 0;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;
        /// <summary>
        /// Stays -1 until FillBinary runs. Until then ReadRow returns early and rows stay null.
        /// </summary>
        static int tableDataOffset = -1;
        static int stringDataOffset = -1;
        int m_id;
        public int id
         {
            get { return m_id; }
        }
        int[] m_monsterid;
        public int[] monsterid
         {
            get { return m_monsterid; }
        }
        int[] m_trigger1;
        public int[] trigger1
         {
            get { return m_trigger1; }
        }
        int m_odds1;
        public int odds1
         {
            get { return m_odds1; }
        }
        /// <summary>
        /// p0 to p5 are read immediately through Read_localize when the row is parsed, not kept as
        /// offsets.
        /// </summary>
        string m_p0;
        public string p0
         {
            get { return m_p0; }
        }
        string m_p1;
        public string p1
         {
            get { return m_p1; }
        }
        string m_p2;
        public string p2
         {
            get { return m_p2; }
        }
        string m_p3;
        public string p3
         {
            get { return m_p3; }
        }
        string m_p4;
        public string p4
         {
            get { return m_p4; }
        }
        string m_p5;
        public string p5
         {
            get { return m_p5; }
        }
        int m_time;
        public int time
         {
            get { return m_time; }
        }
        int[] m_trigger2;
        public int[] trigger2
         {
            get { return m_trigger2; }
        }
        int m_odds2;
        public int odds2
         {
            get { return m_odds2; }
        }
        int[] m_param2;
        public int[] param2
         {
            get { return m_param2; }
        }
        /// <summary>
        /// Linear search over the row IDs for the first match, parsing that row on first use. It
        /// returns null when no row has the ID.
        /// </summary>
        public static Cfgmonsterbox Get(int v)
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

        public static Cfgmonsterbox[] GetAll()
        {
            CacheAll();

            return arrData;
        }

        public static int rowCount
        {
            get { return _rowCount; }
        }

        /// <summary>
        /// Parses every remaining row. It returns true immediately once the read counter covers all
        /// rows, and every path returns true.
        /// </summary>
        public static bool CacheAll()
        {
            if (readedRowCount >= _rowCount)
                return true;

            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i] == null)
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
            return true;
        }

        /// <summary>
        /// Drops the parsed rows. FillBinary must run again before any lookup indexes the array.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Reads the row count, skips the string section, then reads the key flag and column count.
        /// It stores each row's ID and data offset and skips the row data, leaving ba after this
        /// table.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int d = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += d;
            hasKeyColumn = ba.Read_int() == 1;
            int numColumn = ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgmonsterbox[_rowCount];

            for (int i = 0; i < _rowCount; i++)
            {
                int id = ba.Read_int();
                arrID[i] = id;
                int dataPosition = ba.Read_int();
                arrRowDataPosition[i] = dataPosition;
            }
            int d3 = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += d3;
        }

        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        /// <summary>
        /// Positions the shared buffer at this row's data and reads the columns in their binary
        /// order. Any change to the order shifts every later field.
        /// </summary>
        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
                return;
            readedRowCount++;
            var ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgmonsterbox data = new Cfgmonsterbox();
            arrData[rowIndex] = data;

            // The ID comes from the index read by FillBinary, not from the row data.
            data.m_id = id;
            data.m_monsterid = ba.Read_int_array();
            data.m_trigger1 = ba.Read_int_array();
            data.m_odds1 = ba.Read_int();
            data.m_p0 = ba.Read_localize();
            data.m_p1 = ba.Read_localize();
            data.m_p2 = ba.Read_localize();
            data.m_p3 = ba.Read_localize();
            data.m_p4 = ba.Read_localize();
            data.m_p5 = ba.Read_localize();
            data.m_time = ba.Read_int();
            data.m_trigger2 = ba.Read_int_array();
            data.m_odds2 = ba.Read_int();
            data.m_param2 = ba.Read_int_array();
        }

        /// <summary>
        /// Parses all rows, then returns each row whose monsterid list contains _monsterId, or an
        /// empty list when none does. A row is added once per matching entry, so a row listing the
        /// same ID twice appears twice in the result.
        /// </summary>
        public static List<Cfgmonsterbox> GetByMonsterId(int _monsterId)
        {
            CacheAll();

            List<Cfgmonsterbox> dataIDs = new List<Cfgmonsterbox>();

            for (int i = 0; i < rowCount; i++)
            {
                // Rows with a null or empty monsterid list are skipped.
                if (arrData[i].monsterid != null && arrData[i].monsterid.Length > 0)
                {
                    foreach (var item in arrData[i].monsterid)
                    {
                        if (item == _monsterId)
                            dataIDs.Add(arrData[i]);
                    }
                }
            }

            return dataIDs;
        }

        /// <summary>
        /// Membership test on this row only. It returns false when monsterid is null or empty and
        /// stops at the first match.
        /// </summary>
        public bool ContainID(int monsterID)
        {
            if (null != monsterid && 0 < monsterid.Length)
            {
                foreach (int id in monsterid)
                {
                    if (id == monsterID)
                        return true;
                }
            }

            return false;
        }
    }
}
