/*
 * Serves the ride table from a binary buffer, decoding rows lazily by key through Get or all at
 * once through CacheAll. FillBinary must index the table before any lookup. Besides lookup by key,
 * GetCfgride, GetCfgrideByAdiminNPCID and IsSetNpcNotDisappear decode every row and then search
 * the npcId or ride_npc columns. Cfgride_system also uses Get from this class.
 */
namespace Database
{
    public class Cfgride
    {
        private static int _rowCount;
        private static int[] arrID;
        private static Cfgride[] arrData;
        private static int[] arrRowDataPosition;
        public const string fileName = "ride";
        private static bool hasKeyColumn;
        private int m_id;
        private int m_type;
        private int m_npcId;
        private int m_maxTimes;
        private int m_open;
        private int m_costType;
        private int m_costValue;
        private int m_playerMax;
        private int m_rewardBuff;
        private float m_rewardCost;
        private int m_rideTime;
        private int m_weapon_hiden;
        private float m_playspeed;
        private int m_animation_1;
        private float m_char_scale;
        private int m_ride_distance;
        private int m_ride_npc;
        private static int readedRowCount = 0;
        private static int stringDataOffset = -1;
        private static int tableDataOffset = -1;

        public int animation_1
        {
            get
            {
                return this.m_animation_1;
            }
        }

        public float char_scale
        {
            get
            {
                return this.m_char_scale;
            }
        }

        public int costType
        {
            get
            {
                return this.m_costType;
            }
        }

        public int costValue
        {
            get
            {
                return this.m_costValue;
            }
        }

        /// <summary>
        /// Decodes all rows, then returns the first row whose npcId column equals npcID, or null.
        /// Unlike Get, it matches npcId and not the row key.
        /// </summary>
        public static Cfgride GetCfgride(int npcID)
        {
            if (!CacheAll())
            {
                return null;
            }
            Cfgride ride = null;
            for (int index = 0; index < _rowCount; index++)
            {
                ride = arrData[index];
                if (npcID == ride.npcId)
                {
                    return ride;
                }
            }
            return null;
        }

        /// <summary>
        /// Works like GetCfgride but compares against the ride_npc column. The first matching row
        /// wins and null means no match.
        /// </summary>
        public static Cfgride GetCfgrideByAdiminNPCID(int npcID)
        {
            if (!CacheAll())
            {
                return null;
            }
            Cfgride ride = null;
            for (int index = 0; index < _rowCount; index++)
            {
                ride = arrData[index];
                if (npcID == ride.ride_npc)
                {
                    return ride;
                }
            }
            return null;
        }

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        /// <summary>
        /// Finds the row by key with a linear scan and decodes it on first access. Returns null
        /// when the key is absent.
        /// </summary>
        public static Cfgride Get(int v)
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
        /// Returns the shared row array after every row is decoded, so edits made through it are
        /// visible to all callers.
        /// </summary>
        public static Cfgride[] GetAll()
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
        /// Decodes every null slot unless readedRowCount already covers all rows. The row searches
        /// below depend on it leaving no null slot once FillBinary has run.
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
        /// Discards the decoded rows and the counter. Keys and offsets stay.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Reads the header in this order: row count, string block size, key flag, one unused int,
        /// id/offset pairs, then the row block size. Both blocks are skipped and their starts are
        /// recorded.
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
            arrData = new Cfgride[_rowCount - 1 + 1];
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
        /// Reads sixteen fields in fixed order. rewardCost, playspeed and char_scale are floats and
        /// the rest are ints. Reading one field with the wrong type or order would shift every
        /// field after it.
        /// </summary>
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset != -1)
            {
                readedRowCount++;
                ByteArray baAll = ConfigManager.baAll;
                baAll.position = tableDataOffset + dataPosition;
                Cfgride ride = new Cfgride();
                arrData[rowIndex] = ride;
                ride.m_id = id;
                ride.m_type = baAll.Read_int();
                ride.m_npcId = baAll.Read_int();
                ride.m_maxTimes = baAll.Read_int();
                ride.m_open = baAll.Read_int();
                ride.m_costType = baAll.Read_int();
                ride.m_costValue = baAll.Read_int();
                ride.m_playerMax = baAll.Read_int();
                ride.m_rewardBuff = baAll.Read_int();
                ride.m_rewardCost = baAll.Read_float();
                ride.m_rideTime = baAll.Read_int();
                ride.m_weapon_hiden = baAll.Read_int();
                ride.m_playspeed = baAll.Read_float();
                ride.m_animation_1 = baAll.Read_int();
                ride.m_char_scale = baAll.Read_float();
                ride.m_ride_distance = baAll.Read_int();
                ride.m_ride_npc = baAll.Read_int();
            }
        }

        /// <summary>
        /// Returns true if any row with this npcId also has ride_npc above zero. Unlike GetCfgride,
        /// it keeps scanning past a row that matches npcId alone. Example: rows (npcId 7, ride_npc
        /// 0) and (npcId 7, ride_npc 12) give true from the second row. ride_npc 0 or below never
        /// counts.
        /// </summary>
        public static bool IsSetNpcNotDisappear(int npcID)
        {
            if (!CacheAll())
            {
                return false;
            }
            Cfgride ride = null;
            for (int index = 0; index < _rowCount; index++)
            {
                ride = arrData[index];
                if ((npcID == ride.npcId) && (ride.ride_npc > 0))
                {
                    return true;
                }
            }
            return false;
        }

        public int maxTimes
        {
            get
            {
                return this.m_maxTimes;
            }
        }

        public int npcId
        {
            get
            {
                return this.m_npcId;
            }
        }

        public int open
        {
            get
            {
                return this.m_open;
            }
        }

        public int playerMax
        {
            get
            {
                return this.m_playerMax;
            }
        }

        public float playspeed
        {
            get
            {
                return this.m_playspeed;
            }
        }

        public int rewardBuff
        {
            get
            {
                return this.m_rewardBuff;
            }
        }

        public float rewardCost
        {
            get
            {
                return this.m_rewardCost;
            }
        }

        public int ride_distance
        {
            get
            {
                return this.m_ride_distance;
            }
        }

        public int ride_npc
        {
            get
            {
                return this.m_ride_npc;
            }
        }

        public int rideTime
        {
            get
            {
                return this.m_rideTime;
            }
        }

        public int type
        {
            get
            {
                return this.m_type;
            }
        }

        public int weapon_hiden
        {
            get
            {
                return this.m_weapon_hiden;
            }
        }
    }
}
