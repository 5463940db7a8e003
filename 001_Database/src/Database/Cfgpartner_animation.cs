/*
 * Loads the partner_animation table from a shared binary buffer and builds its rows lazily. Each
 * row holds an id, a profession, an animation string, a number and a total. FillBinary must run
 * first to record the ids, row offsets and block positions. ReadRow then decodes rows on demand
 * from ConfigManager.baAll for Get, GetAll and CacheAll. CareerDefaultAniId and CareerNextAniId
 * use GetAll, which decodes every row, to choose the lowest animation id for a profession and to
 * step through animation ids in table order.
 */
namespace Database
{
    public class Cfgpartner_animation
    {
        public const string fileName = "partner_animation";
        private static Cfgpartner_animation[] arrData;
        private static int readedRowCount = 0;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;
        private int m_id;
        private int m_profession;
        private string m_anima;
        /// <summary>
        /// String-block offset for anima. -1 means empty, and -2 means the text has already been
        /// decoded.
        /// </summary>
        private int m_anima_ba_pos;
        private int m_number;
        private int m_all;

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        public int profession
        {
            get
            {
                return this.m_profession;
            }
        }

        public string anima
        {
            get
            {
                // Decoded only on the first read. The result is cached and the offset is marked
                // -2.
                if (this.m_anima_ba_pos != -2)
                {
                    if (this.m_anima_ba_pos == -1)
                    {
                        this.m_anima = "";
                    }
                    else
                    {
                        ByteArray baAll = ConfigManager.baAll;
                        baAll.position = stringDataOffset + this.m_anima_ba_pos;
                        this.m_anima = baAll.Read_string();
                    }
                    this.m_anima_ba_pos = -2;
                }
                return this.m_anima;
            }
        }

        public int number
        {
            get
            {
                return this.m_number;
            }
        }

        public int all
        {
            get
            {
                return this.m_all;
            }
        }

        /// <summary>
        /// Linear search over the ids read by FillBinary. Returns null if v is absent, otherwise
        /// the row, which is decoded once.
        /// </summary>
        public static Cfgpartner_animation Get(int v)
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

        public static Cfgpartner_animation[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount { get { return _rowCount; } }

        public static bool CacheAll()
        {
            // Returns early once as many rows have been decoded as the table holds.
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
            // Reads the row count, string block, key flag and multiplier, then an id and data
            // offset pair for each row, then skips the table block.
            _rowCount = ba.Read_int();

            int stringByteCount = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringByteCount;

            hasKeyColumn = ba.Read_int() == 1;
            int rowPositionMul = ba.Read_int();

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgpartner_animation[_rowCount];

            for (int i = 0; i < _rowCount; ++i)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int TableByteCount = ba.Read_int();
            tableDataOffset = ba.position;

            ba.position += TableByteCount;
        }

        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            // Without a recorded table offset there is nothing to seek to, so the slot stays null.
            if (tableDataOffset == -1) return;
            readedRowCount++;

            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgpartner_animation data = new Cfgpartner_animation();
            arrData[rowIndex] = data;

            // The id comes from FillBinary's index. The row bytes hold profession, anima offset,
            // number and all, in that order.
            data.m_id = id;
            data.m_profession = ba.Read_int();
            data.m_anima_ba_pos = ba.Read_int();
            data.m_number = ba.Read_int();
            data.m_all = ba.Read_int();
        }

        /// <summary>
        /// Returns the smallest id whose profession equals career, or int.MaxValue if none matches.
        /// Example: rows 3 (profession 1), 5 (profession 2) and 7 (profession 1) give 3 for career
        /// 1.
        /// </summary>
        public static int CareerDefaultAniId(int career)
        {
            int ret = int.MaxValue;
            Cfgpartner_animation[] anis = Cfgpartner_animation.GetAll();
            if (anis != null)
            {
                for (int i = 0; i < anis.Length; ++i)
                {
                    Cfgpartner_animation ani = anis[i];
                    if (ani != null && ani.profession == career)
                    {
                        if (ani.id < ret)
                        {
                            ret = ani.id;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Finds the first row in array order whose id is greater than preId. If its profession
        /// matches career, that row is returned; otherwise the career's default row is returned.
        /// Example: with rows 3 (profession 1), 5 (profession 2) and 7 (profession 1), career 1 and
        /// preId 3 reach id 5, whose profession differs, so row 3 is returned.
        /// </summary>
        public static Cfgpartner_animation CareerNextAniId(int career, int preId)
        {
            Cfgpartner_animation ret = null;
            Cfgpartner_animation[] anis = Cfgpartner_animation.GetAll();
            if (anis != null)
            {
                // When preId is the last row's id, no later id exists in array order, so the
                // default row is selected up front. With the rows above, preId 7 yields row 3.
                if (preId == anis[anis.Length - 1].id)
                {
                    ret = Cfgpartner_animation.Get(CareerDefaultAniId(career));
                }

                for (int i = 0; i < anis.Length; ++i)
                {
                    int id = anis[i].id;
                    if (id > preId)
                    {
                        Cfgpartner_animation cur = Cfgpartner_animation.Get(id);
                        if (cur != null && cur.profession == career)
                        {
                            ret = cur;
                        }
                        else
                        {
                            ret = Cfgpartner_animation.Get(CareerDefaultAniId(career));
                        }
                        // Only the first id greater than preId is examined.
                        break;
                    }
                }
            }
            return ret;
        }
    }
}
