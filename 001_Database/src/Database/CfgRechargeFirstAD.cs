/*
 * Serves rows of the RechargeFirstAD table from a binary buffer and decodes each row only when it
 * is first asked for. FillBinary must run first: it stores each row's key and byte offset and
 * where the string and row blocks start. Get and CacheAll then call ReadRow, which reads the row
 * from ConfigManager.baAll at those offsets. After the raw fields are read, ParseEx turns each
 * inner array of item_1 into a Reward object.
 */
using System.Runtime.CompilerServices;

namespace Database
{
    public class CfgRechargeFirstAD
    {
        private static int _rowCount;
        private static int[] arrID;
        private static CfgRechargeFirstAD[] arrData;
        private static int[] arrRowDataPosition;
        public const string fileName = "RechargeFirstAD";
        private static bool hasKeyColumn;
        private int m_effect;
        private int m_id;
        private int[][] m_item_1;
        private CfgRechargeFirstAD.Reward[] m_reward;
        private int m_showequipment;
        private static int readedRowCount = 0;
        private static int stringDataOffset = -1;
        private static int tableDataOffset = -1;

        /// <summary>
        /// One reward entry built by ParseEx from the first four ints of an item_1 inner array.
        /// effect is true for any nonzero fourth int.
        /// </summary>
        public class Reward
        {
            public int carrer;
            public bool effect;
            public int id;
            public int param;
        }

        /// <summary>
        /// Gives m_reward one slot for each item_1 entry. An entry with fewer than four ints leaves
        /// its slot null, so users of reward must check for null. Example: {101, 5, 2, 0} gives id
        /// 101, param 5, carrer 2 and effect false. Any ints after the fourth are ignored.
        /// </summary>
        private static void ParseEx(CfgRechargeFirstAD data)
        {
            data.m_reward = new CfgRechargeFirstAD.Reward[data.item_1.Length];
            for (int index = 0; index < data.item_1.Length; index++)
            {
                if (data.item_1[index].Length >= 4)
                {
                    data.m_reward[index] = new CfgRechargeFirstAD.Reward();
                    int[] numArray = data.item_1[index];
                    data.m_reward[index].id = numArray[0];
                    data.m_reward[index].param = numArray[1];
                    data.m_reward[index].carrer = numArray[2];
                    data.m_reward[index].effect = numArray[3] != 0;
                }
            }
        }

        public int effect
        {
            get
            {
                return this.m_effect;
            }
        }

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        public int[][] item_1
        {
            get
            {
                return this.m_item_1;
            }
        }

        public CfgRechargeFirstAD.Reward[] reward
        {
            get
            {
                return this.m_reward;
            }
        }

        public int showequipment
        {
            get
            {
                return this.m_showequipment;
            }
        }

        /// <summary>
        /// Scans arrID in order, so with duplicate keys the first one wins. The matched row is
        /// decoded on first access and cached in arrData. Returns null when no key matches.
        /// </summary>
        public static CfgRechargeFirstAD Get(int v)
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

        /// <summary>
        /// Returns the shared row array itself after every row has been decoded, so changes made
        /// through it affect later calls.
        /// </summary>
        public static CfgRechargeFirstAD[] GetAll()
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
        /// Decodes only the slots that are still null. The early exit works because readedRowCount
        /// goes up once per decoded row. Every path returns true.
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
        /// Drops the decoded rows and resets the counter. The keys, offsets and row count from
        /// FillBinary are kept.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Reads the header in this order: row count, size of the string block (skipped),
        /// key-column flag, one unused int, an id and row offset for each row, then the size of the
        /// row block (skipped). Leaves ba just past this table.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = ba.Read_int() == 1;
            ba.Read_int();
            // The length comes to _rowCount; a count of zero gives empty arrays.
            arrID = new int[(_rowCount - 1) + 1];
            arrRowDataPosition = new int[(_rowCount - 1) + 1];
            arrData = new CfgRechargeFirstAD[_rowCount - 1 + 1];
            for (int index = 0; index < _rowCount; index++)
            {
                arrID[index] = ba.Read_int();
                arrRowDataPosition[index] = ba.Read_int();
            }
            int num3 = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += num3;
        }

        private static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        /// <summary>
        /// Does nothing until FillBinary has set tableDataOffset. Fields must be read in the order
        /// they were written: item_1, effect, showequipment. ParseEx comes last because it needs
        /// item_1.
        /// </summary>
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset != -1)
            {
                readedRowCount++;
                ByteArray baAll = ConfigManager.baAll;
                baAll.position = tableDataOffset + dataPosition;
                CfgRechargeFirstAD cad = new CfgRechargeFirstAD();
                arrData[rowIndex] = cad;
                cad.m_id = id;
                cad.m_item_1 = baAll.Read_int_array_2d();
                cad.m_effect = baAll.Read_int();
                cad.m_showequipment = baAll.Read_int();
                ParseEx(cad);
            }
        }
    }
}
