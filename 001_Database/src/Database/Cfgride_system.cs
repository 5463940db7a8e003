/*
 * Serves the ride_system table of item, map and position values from a binary buffer, decoding
 * rows lazily through Get or CacheAll after FillBinary has indexed them. IsSystemNPCSet links this
 * table to Cfgride by using the same row key in both. Finding the NPC therefore needs both tables
 * loaded.
 */
using System.Runtime.CompilerServices;

namespace Database
{
    public class Cfgride_system
    {
        private static int _rowCount;
        private static int[] arrID;
        private static Cfgride_system[] arrData;
        private static int[] arrRowDataPosition;
        public const string fileName = "ride_system";
        private static bool hasKeyColumn;
        private int m_id;
        private int m_itemID;
        private int m_mapID;
        private float m_x;
        private float m_y;
        private float m_rotw;
        private static int readedRowCount = 0;
        private static int stringDataOffset = -1;
        private static int tableDataOffset = -1;

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        public int itemID
        {
            get
            {
                return this.m_itemID;
            }
        }

        public int mapID
        {
            get
            {
                return this.m_mapID;
            }
        }

        public float x
        {
            get
            {
                return this.m_x;
            }
        }

        public float y
        {
            get
            {
                return this.m_y;
            }
        }

        public float rotw
        {
            get
            {
                return this.m_rotw;
            }
        }

        /// <summary>
        /// Searches arrID for the first equal key, decodes that row on demand, and returns null if
        /// none matches.
        /// </summary>
        public static Cfgride_system Get(int v)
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
        /// Makes sure every row is decoded and returns the shared array itself.
        /// </summary>
        public static Cfgride_system[] GetAll()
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
        /// Reads only the rows not yet decoded and stops early once readedRowCount reaches the row
        /// count. Returns true in every case.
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
        /// Resets the decoded rows and counter but keeps the index built by FillBinary.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Reads the header in this order: row count, string block size, key flag, one unused int,
        /// id and offset for each row, then the row block size. It leaves ba after this table.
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
            arrData = new Cfgride_system[_rowCount - 1 + 1];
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
        /// Reads itemID and mapID as ints, then x, y and rotw as floats, starting at
        /// tableDataOffset plus the row's offset.
        /// </summary>
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset != -1)
            {
                readedRowCount++;
                ByteArray baAll = ConfigManager.baAll;
                baAll.position = tableDataOffset + dataPosition;
                Cfgride_system ride_system = new Cfgride_system();
                arrData[rowIndex] = ride_system;
                ride_system.m_id = id;
                ride_system.m_itemID = baAll.Read_int();
                ride_system.m_mapID = baAll.Read_int();
                ride_system.m_x = baAll.Read_float();
                ride_system.m_y = baAll.Read_float();
                ride_system.m_rotw = baAll.Read_float();
            }
        }

        /// <summary>
        /// Decodes all rows. For each row it looks up the Cfgride row with the same key and
        /// compares that row's npcId. Example: if row key 3 matches Cfgride row 3, whose npcId is
        /// 50, then npcID 50 returns true with cfg set to this row. Rows without a Cfgride partner
        /// are skipped. cfg stays null when the result is false.
        /// </summary>
        public static bool IsSystemNPCSet(int npcID, out Cfgride_system cfg)
        {
            cfg = null;
            if (!CacheAll())
            {
                return false;
            }
            Cfgride_system ride_system = null;
            Cfgride ride = null;
            for (int index = 0; index < _rowCount; index++)
            {
                ride_system = arrData[index];
                ride = Cfgride.Get(ride_system.id);
                if ((ride != null) && (ride.npcId == npcID))
                {
                    cfg = ride_system;
                    return true;
                }
            }
            return false;
        }
    }
}
