/*
 * Gives lazily decoded access to a table that maps an id to one float exp value. It uses the
 * shared FillBinary, Get, CacheAll and ReadRow flow. FillBinary records where each row lives.
 * ReadRow later reads the row's single float from ConfigManager.baAll when Get or CacheAll first
 * needs it.
 */
namespace Database
{
    public class Cfgworldlevel_exp
    {
        public const string fileName = "worldlevel_exp";
        private static Cfgworldlevel_exp[] arrData = null;
        private static int _rowCount = 0;
        private static bool hasKeyColumn = false;
        private static int[] arrID = null;
        private static int[] arrRowDataPosition = null;
		private int m_id;
		/// <summary>
		/// Read with Read_float, so the row bytes hold just this one value after the
		/// header-supplied id.
		/// </summary>
		private float m_exp;
        public int id { get { return m_id; } }
        public float exp { get { return m_exp; } }
        /// <summary>
        /// Returns null for an unknown id; the first matching row is decoded once and then cached.
        /// </summary>
        public static Cfgworldlevel_exp Get(int v)
        {
            for (int i = 0; i < _rowCount; ++i)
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
        public static Cfgworldlevel_exp[] GetAll()
        {
            CacheAll();
            return arrData;
        }
        public static int rowCount { get { return _rowCount; } }
        static int readedRowCount = 0;
        static int tableDataOffset = -1;
        static int stringDataOffset = -1;
        /// <summary>
        /// Decodes every still-null row; afterward readedRowCount equals rowCount and later calls
        /// return at once.
        /// </summary>
        public static bool CacheAll()
        {
            if (readedRowCount >= _rowCount)
            {
                return true;
            }
            for (int i = 0; i < _rowCount; ++i)
            {
                if (arrData[i] == null)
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
        /// <summary>
        /// Records the row count, block offsets and one (id, offset) pair per row, then leaves ba
        /// after the table data.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = ba.Read_int() == 1;
            ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgworldlevel_exp[_rowCount];
            for (int i = 0; i < _rowCount; ++i)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }
            int tableDataSize = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }
		private static void ReadRow(int rowIndex)
		{
		    ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		/// <summary>
		/// Returns early, leaving the slot null, if FillBinary has not set tableDataOffset.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
            if (tableDataOffset == -1)
            {
                return;
            }
            readedRowCount++;
		    ByteArray dataReader = ConfigManager.baAll;
		    dataReader.position = tableDataOffset + dataPosition;
		    Cfgworldlevel_exp data = new Cfgworldlevel_exp();
		    arrData[rowIndex] = data;
		    data.m_id = id;
		    data.m_exp = dataReader.Read_float();
		}
    }
}
