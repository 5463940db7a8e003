/*
 * Implements a key-value settings table. Each row pairs a settype name with a setpara text value,
 * both stored as offsets into the string block and read lazily. Rows load through the usual
 * FillBinary, ReadRow and CacheAll flow. Get(string) decodes every row and returns the first whose
 * settype matches. The typed getters convert that row's setpara with DataConvert, passing the
 * table's fileName. A missing name yields an empty string, 0 or null depending on the getter.
 */
namespace Database
{
    public class Cfgworldboss
    {
        public const string fileName = "worldboss";
        private static Cfgworldboss[] arrData = null;
        private static int _rowCount = 0;
        private static bool hasKeyColumn = false;
        private static int[] arrID = null;
        private static int[] arrRowDataPosition = null;
		private int m_id;
		private string m_settype;
		private int m_settype_ba_pos;
		private string m_setpara;
		private int m_setpara_ba_pos;
        public int id { get { return m_id; } }
        /// <summary>
        /// -2 marks the text as cached and -1 as empty; any other value makes the getter seek the
        /// shared reader into the string block.
        /// </summary>
        public string settype { get { if (m_settype_ba_pos != -2) { if (m_settype_ba_pos == -1) { m_settype = ""; } else { ByteArray dataReader = ConfigManager.baAll; dataReader.position = stringDataOffset + m_settype_ba_pos; m_settype = dataReader.Read_string(); } m_settype_ba_pos = -2; } return m_settype; } }
        public string setpara { get { if (m_setpara_ba_pos != -2) { if (m_setpara_ba_pos == -1) { m_setpara = ""; } else { ByteArray dataReader = ConfigManager.baAll; dataReader.position = stringDataOffset + m_setpara_ba_pos; m_setpara = dataReader.Read_string(); } m_setpara_ba_pos = -2; } return m_setpara; } }
        /// <summary>
        /// Lookup by numeric id with lazy decoding; Get(string) below looks up by settype instead.
        /// </summary>
        public static Cfgworldboss Get(int v)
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
        public static Cfgworldboss[] GetAll()
        {
            CacheAll();
            return arrData;
        }
        public static int rowCount { get { return _rowCount; } }
        static int readedRowCount = 0;
        static int tableDataOffset = -1;
        static int stringDataOffset = -1;
        /// <summary>
        /// Decodes any row still null; Get(string) relies on this so that every arrData entry can
        /// be dereferenced.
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
        /// Parses the header, recording block starts and (id, offset) pairs, and leaves ba after
        /// the table data.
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
            arrData = new Cfgworldboss[_rowCount];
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
		    Cfgworldboss data = new Cfgworldboss();
		    arrData[rowIndex] = data;
		    data.m_id = id;
		    // Only the two string offsets are stored here; the text is read when settype or
		    // setpara is first accessed.
		    data.m_settype_ba_pos = dataReader.Read_int();
		    data.m_setpara_ba_pos = dataReader.Read_int();
		}
        /// <summary>
        /// Compares with string.Equals, so matching is ordinal and case-sensitive. The first call
        /// reads every row's settype from the string block.
        /// </summary>
        public static Cfgworldboss Get(string name)
        {
            if (!CacheAll())
            {
                return null;
            }
            for (int i = 0; i < _rowCount; ++i)
            {
                if (arrData[i].settype.Equals(name))
                {
                    return arrData[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the raw setpara text, or string.Empty when no row matches.
        /// </summary>
        public static string GetString(string name)
        {
            Cfgworldboss data = Get(name);
            if (data == null)
            {
                return string.Empty;
            }
            return data.setpara;
        }
        /// <summary>
        /// Returns 0 for a missing name; parsing setpara, and what happens on unparsable text, is
        /// up to DataConvert.Convert_float.
        /// </summary>
        public static float GetFloat(string name)
        {
            Cfgworldboss data = Get(name);
            if (data == null)
            {
                return 0f;
            }
            return DataConvert.Convert_float(data.setpara, fileName, -1);
        }
        /// <summary>
        /// Returns 0 for a missing name; otherwise setpara is converted by DataConvert.Convert_int.
        /// </summary>
        public static int GetInt(string name)
        {
            Cfgworldboss data = Get(name);
            if (data == null)
            {
                return 0;
            }
            return DataConvert.Convert_int(data.setpara, fileName, -1);
        }
        /// <summary>
        /// Returns null for a missing name, so callers must check before indexing.
        /// </summary>
        public static int[] GetIntArray(string name)
        {
            Cfgworldboss data = Get(name);
            if (data == null)
            {
                return null;
            }
            return DataConvert.Convert_int_array(data.setpara, fileName, -1);
        }
        /// <summary>
        /// Same null-on-missing rule, converting setpara into a two-level int array.
        /// </summary>
        public static int[][] GetIntArray_2d(string name)
        {
            Cfgworldboss data = Get(name);
            if (data == null)
            {
                return null;
            }
            return DataConvert.Convert_int_array_2d(data.setpara, fileName, -1);
        }
        /// <summary>
        /// Same null-on-missing rule, converting setpara into a two-level float array.
        /// </summary>
        public static float[][] GetFloatArray_2d(string name)
        {
            Cfgworldboss data = Get(name);
            if (data == null)
            {
                return null;
            }
            return DataConvert.Convert_float_array_2d(data.setpara, fileName, -1);
        }
        /// <summary>
        /// Same null-on-missing rule, converting setpara into a flat float array.
        /// </summary>
        public static float[] GetFloatArray(string name)
        {
            Cfgworldboss data = Get(name);
            if (data == null)
            {
                return null;
            }
            return DataConvert.Convert_float_array(data.setpara, fileName, -1);
        }
    }
}
