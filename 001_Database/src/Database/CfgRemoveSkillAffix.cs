/*
 * Serves the RemoveSkillAffix table from a binary buffer and decodes rows on demand. FillBinary
 * records the row keys, the row offsets, and where the string and row blocks start. Get and
 * CacheAll call ReadRow, which reads class_ and three string offsets. The buff, carrier and pet
 * texts are read from the string block only the first time their getter runs, and the cached value
 * is returned after that.
 */
using System.Runtime.CompilerServices;

namespace Database
{
    public class CfgRemoveSkillAffix
    {
        private static int _rowCount;
        private static int[] arrID;
        private static CfgRemoveSkillAffix[] arrData;
        private static int[] arrRowDataPosition;
        public const string fileName = "RemoveSkillAffix";
        private static bool hasKeyColumn;
        private int m_class_;
        private int m_id;
        private string m_buff;
        /// <summary>
        /// Each of the three _ba_pos fields holds one of three values: an offset into the string
        /// block, -1 for an empty value, or -2 once the text has been copied into its string field.
        /// </summary>
        private int m_buff_ba_pos;
        private string m_carrier;
        private int m_carrier_ba_pos;
        private string m_pet;
        private int m_pet_ba_pos;
        private static int readedRowCount = 0;
        private static int stringDataOffset = -1;
        private static int tableDataOffset = -1;

        public int class_
        {
            get
            {
                return this.m_class_;
            }
        }

        /// <summary>
        /// The first call resolves the text. An offset of -1 gives an empty string. Any other
        /// offset is added to stringDataOffset and read, so offset 40 reads at stringDataOffset +
        /// 40. Setting the marker to -2 stops later calls from reading again. This moves
        /// baAll.position, but ReadRow sets the position itself before each row.
        /// </summary>
        public string buff
        {
            get
            {
                if (this.m_buff_ba_pos != -2)
                {
                    if (this.m_buff_ba_pos == -1)
                    {
                        this.m_buff = "";
                    }
                    else
                    {
                        ByteArray baAll = ConfigManager.baAll;
                        baAll.position = stringDataOffset + this.m_buff_ba_pos;
                        this.m_buff = baAll.Read_string();
                    }
                    this.m_buff_ba_pos = -2;
                }
                return this.m_buff;
            }
        }

        /// <summary>
        /// Uses the same one-time lookup as buff, with its own offset and marker.
        /// </summary>
        public string carrier
        {
            get
            {
                if (this.m_carrier_ba_pos != -2)
                {
                    if (this.m_carrier_ba_pos == -1)
                    {
                        this.m_carrier = "";
                    }
                    else
                    {
                        ByteArray baAll = ConfigManager.baAll;
                        baAll.position = stringDataOffset + this.m_carrier_ba_pos;
                        this.m_carrier = baAll.Read_string();
                    }
                    this.m_carrier_ba_pos = -2;
                }
                return this.m_carrier;
            }
        }

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        /// <summary>
        /// Uses the same one-time lookup as buff and carrier, with the pet offset.
        /// </summary>
        public string pet
        {
            get
            {
                if (this.m_pet_ba_pos != -2)
                {
                    if (this.m_pet_ba_pos == -1)
                    {
                        this.m_pet = "";
                    }
                    else
                    {
                        ByteArray baAll = ConfigManager.baAll;
                        baAll.position = stringDataOffset + this.m_pet_ba_pos;
                        this.m_pet = baAll.Read_string();
                    }
                    this.m_pet_ba_pos = -2;
                }
                return this.m_pet;
            }
        }

        /// <summary>
        /// Scans for the first matching key, decodes that row if it has not been read yet, and
        /// returns null when no key matches.
        /// </summary>
        public static CfgRemoveSkillAffix Get(int v)
        {
            int index = 0;
            while (index < _rowCount)
            {
                if (arrID[index] == v)
                {
                    if (arrData[index] == null)
                    {
                        ReadRow(arrID[index], index, arrRowDataPosition[index]);
                    }
                    return arrData[index];
                }
                index++;
            }
            return null;
        }

        public static CfgRemoveSkillAffix[] GetAll()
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
        /// Decodes every row still missing. It returns early once readedRowCount reaches the row
        /// count, and it returns true on every path.
        /// </summary>
        public static bool CacheAll()
        {
            if (readedRowCount >= _rowCount)
            {
                return true;
            }
            for (int index = 0; index < _rowCount; index++)
            {
                if (arrData[index] == null)
                {
                    ReadRow(arrID[index], index, arrRowDataPosition[index]);
                }
            }
            return true;
        }

        /// <summary>
        /// Forgets the decoded rows but keeps the keys and offsets. Rows that are already decoded
        /// still hold their own string markers.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Uses the same header layout as the other tables. The stringDataOffset recorded here is
        /// the base that the string getters add their offsets to.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = ba.Read_int() == 1;
            ba.Read_int();
            arrID = new int[(_rowCount - 1) + 1];
            arrRowDataPosition = new int[(_rowCount - 1) + 1];
            arrData = new CfgRemoveSkillAffix[_rowCount - 1 + 1];
            for (int index = 0; index < _rowCount; index++)
            {
                arrID[index] = ba.Read_int();
                arrRowDataPosition[index] = ba.Read_int();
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
        /// Reads class_ and then the buff, carrier and pet offsets, in that order. The texts are
        /// not read until their getters ask for them.
        /// </summary>
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset != -1)
            {
                readedRowCount++;
                ByteArray baAll = ConfigManager.baAll;
                baAll.position = tableDataOffset + dataPosition;
                CfgRemoveSkillAffix affix = new CfgRemoveSkillAffix();
                arrData[rowIndex] = affix;
                affix.m_id = id;
                affix.m_class_ = baAll.Read_int();
                affix.m_buff_ba_pos = baAll.Read_int();
                affix.m_carrier_ba_pos = baAll.Read_int();
                affix.m_pet_ba_pos = baAll.Read_int();
            }
        }
    }
}
