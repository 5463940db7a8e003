/*
 * Provides read-only rows of the copymapScheduleInit table, decoded lazily from the shared config
 * buffer. FillBinary indexes the buffer once, keeping each row's id and relative position plus the
 * start of the string and table blocks. Get and CacheAll later call ReadRow, which seeks
 * ConfigManager.baAll and decodes one row into a cached instance. Four string columns are not
 * decoded with the row: ReadRow stores only their positions in the string block, and each getter
 * resolves and caches its string on first access. GetShowType turns the two play_show columns into
 * a Cfgtask_new.ShowTypeAndShowGroup.
 */
namespace Database
{
    public class CfgcopymapScheduleInit
    {
        public const string fileName = "copymapScheduleInit";
        private static CfgcopymapScheduleInit[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;
        /// <summary>
        /// Counts rows decoded since the last Clear; once it reaches _rowCount, CacheAll returns
        /// without scanning.
        /// </summary>
        private static int readedRowCount = 0;
        /// <summary>
        /// Stays -1 until FillBinary locates the table block, and while it is -1 ReadRow creates no
        /// row.
        /// </summary>
        private static int tableDataOffset = -1;
        /// <summary>
        /// Start of the string block in the buffer. Every row's openthedoor1–3 and bone positions
        /// are relative to this value, so it must still describe the same buffer when a getter
        /// runs.
        /// </summary>
        private static int stringDataOffset = -1;

        private int m_id;
        private string m_name;
        private float[][] m_addmonster;
        private int[][] m_addcollect;
        private string m_openthedoor1;
        /// <summary>
        /// Holds the state of openthedoor1: -1 means an empty string, -2 means m_openthedoor1
        /// already holds the resolved text, and any other value is an offset into the string block.
        /// </summary>
        private int m_openthedoor1_ba_pos;
        private string m_openthedoor2;
        private int m_openthedoor2_ba_pos;
        private string m_openthedoor3;
        private int m_openthedoor3_ba_pos;
        private int m_openthedoor4;
        private int m_play_show1;
        private int m_play_show2;
        private int m_cd_show2;
        private int[] m_characters;
        private int[] m_progress;
        private int m_radius;
        private int[][] m_elite;
        private int m_elitenum;
        private int[][] m_monster;
        private int m_boss;
        private int[][] m_coordinate;
        private float[] m_pathfinding;
        private float[][] m_condition;
        private int[] m_event_;
        private int[][] m_eventParam1;
        private int[] m_eventParam2;
        private int[] m_eventParam3;
        private int m_animation;
        private int[][] m_inprocess_buff;
        private int m_fable_die;
        private int m_fable_preparetime;
        private int m_fable_challengetime;
        private int m_camera_boss;
        private int m_bossid;
        private string m_bone;
        private int m_bone_ba_pos;
        private int[] m_cam_target;
        private int m_movetime;
        private int[] m_cam_shake;
        private int[][] m_add_buff;

        public int id
        {
            get { return m_id; }
        }

        public string name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Array getters return the row's own array, so a caller that changes an element changes it
        /// for every later reader of this row.
        /// </summary>
        public float[][] addmonster
        {
            get { return m_addmonster; }
        }

        public int[][] addcollect
        {
            get { return m_addcollect; }
        }

        public string openthedoor1
        {
            get
            {
                // Resolves the text once. For example, with stringDataOffset 200 and a stored
                // position 16, it reads at 216, caches the result and sets the position to -2, so
                // later calls skip the buffer. The read moves ConfigManager.baAll.position, which
                // does not disturb row decoding because ReadRow always seeks to an absolute
                // position first.
                if (m_openthedoor1_ba_pos != -2)
                {
                    if (m_openthedoor1_ba_pos == -1)
                    {
                        // A stored -1 yields an empty string instead of a buffer read.
                        m_openthedoor1 = "";
                    }
                    else
                    {
                        var ba = ConfigManager.baAll;
                        ba.position = stringDataOffset + m_openthedoor1_ba_pos;
                        m_openthedoor1 = ba.Read_string();
                    }
                    m_openthedoor1_ba_pos = -2;
                }
                return m_openthedoor1;
            }
        }

        /// <summary>
        /// Works the same way as openthedoor1: position -1 gives "", -2 means cached, and anything
        /// else is read once from the string block.
        /// </summary>
        public string openthedoor2
        {
            get
            {
                if (m_openthedoor2_ba_pos != -2)
                {
                    if (m_openthedoor2_ba_pos == -1)
                    {
                        m_openthedoor2 = "";
                    }
                    else
                    {
                        var ba = ConfigManager.baAll;
                        ba.position = stringDataOffset + m_openthedoor2_ba_pos;
                        m_openthedoor2 = ba.Read_string();
                    }
                    m_openthedoor2_ba_pos = -2;
                }
                return m_openthedoor2;
            }
        }

        /// <summary>
        /// Uses the same lazy pattern with m_openthedoor3_ba_pos.
        /// </summary>
        public string openthedoor3
        {
            get
            {
                if (m_openthedoor3_ba_pos != -2)
                {
                    if (m_openthedoor3_ba_pos == -1)
                    {
                        m_openthedoor3 = "";
                    }
                    else
                    {
                        var ba = ConfigManager.baAll;
                        ba.position = stringDataOffset + m_openthedoor3_ba_pos;
                        m_openthedoor3 = ba.Read_string();
                    }
                    m_openthedoor3_ba_pos = -2;
                }
                return m_openthedoor3;
            }
        }

        public int openthedoor4
        {
            get { return m_openthedoor4; }
        }

        public int play_show1
        {
            get { return m_play_show1; }
        }

        public int play_show2
        {
            get { return m_play_show2; }
        }

        public int cd_show2
        {
            get { return m_cd_show2; }
        }

        public int[] characters
        {
            get { return m_characters; }
        }

        public int[] progress
        {
            get { return m_progress; }
        }

        public int radius
        {
            get { return m_radius; }
        }

        public int[][] elite
        {
            get { return m_elite; }
        }

        public int elitenum
        {
            get { return m_elitenum; }
        }

        public int[][] monster
        {
            get { return m_monster; }
        }

        public int boss
        {
            get { return m_boss; }
        }

        public int[][] coordinate
        {
            get { return m_coordinate; }
        }

        public float[] pathfinding
        {
            get { return m_pathfinding; }
        }

        public float[][] condition
        {
            get { return m_condition; }
        }

        public int[] event_
        {
            get { return m_event_; }
        }

        public int[][] eventParam1
        {
            get { return m_eventParam1; }
        }

        public int[] eventParam2
        {
            get { return m_eventParam2; }
        }

        public int[] eventParam3
        {
            get { return m_eventParam3; }
        }

        public int animation
        {
            get { return m_animation; }
        }

        public int[][] inprocess_buff
        {
            get { return m_inprocess_buff; }
        }

        public int fable_die
        {
            get { return m_fable_die; }
        }

        public int fable_preparetime
        {
            get { return m_fable_preparetime; }
        }

        public int fable_challengetime
        {
            get { return m_fable_challengetime; }
        }

        public int camera_boss
        {
            get { return m_camera_boss; }
        }

        public int bossid
        {
            get { return m_bossid; }
        }

        /// <summary>
        /// Uses the same lazy pattern with m_bone_ba_pos, and shares the side effect of moving the
        /// shared buffer position on the first read.
        /// </summary>
        public string bone
        {
            get
            {
                if (m_bone_ba_pos != -2)
                {
                    if (m_bone_ba_pos == -1)
                    {
                        m_bone = "";
                    }
                    else
                    {
                        var ba = ConfigManager.baAll;
                        ba.position = stringDataOffset + m_bone_ba_pos;
                        m_bone = ba.Read_string();
                    }
                    m_bone_ba_pos = -2;
                }
                return m_bone;
            }
        }

        public int[] cam_target
        {
            get { return m_cam_target; }
        }

        public int movetime
        {
            get { return m_movetime; }
        }

        public int[] cam_shake
        {
            get { return m_cam_shake; }
        }

        public int[][] add_buff
        {
            get { return m_add_buff; }
        }

        /// <summary>
        /// Searches arrID in order and decodes the row on first request. For example, with arrID
        /// {5, 9}, Get(9) matches at i = 1; an id that is not present returns null.
        /// </summary>
        public static CfgcopymapScheduleInit Get(int v)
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

        public static CfgcopymapScheduleInit[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount
        {
            get { return _rowCount; }
        }

        /// <summary>
        /// Decodes only slots that are still null, so instances already returned by Get are kept.
        /// It returns true in both paths.
        /// </summary>
        public static bool CacheAll( )
        {
            if( readedRowCount >= _rowCount )
                return true;
            for( int i = 0; i < _rowCount; i++ )
            {
                if( arrData[i] == null )
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
            return true;
        }

        /// <summary>
        /// FillBinary must run again before any lookup after this, because the lookups index
        /// arrData.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Expects this order: row count, string block length, string block (skipped, start kept in
        /// stringDataOffset), key-column flag, column count (discarded), an id and data position
        /// for each row, table block length, then the table block (skipped, start kept). It leaves
        /// ba.position just past the table block.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataLen = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataLen;
            hasKeyColumn = (ba.Read_int() == 1);
            /*totalColumn*/ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new CfgcopymapScheduleInit[_rowCount];
            for( int i = 0; i < _rowCount; i++ )
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }
            int tableDataLen = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataLen;
        }

        private static void ReadRow(int rowIndex)
        {
            ReadRow( arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        /// <summary>
        /// Seeks to tableDataOffset + dataPosition, so an offset of 1000 and a position of 24 reads
        /// from 1024. The calls below must keep the binary column order, because swapping two reads
        /// misassigns every field after them.
        /// </summary>
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
                return;

            readedRowCount++;

            var ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;

            var data = new CfgcopymapScheduleInit();
            arrData[rowIndex] = data;

            // The id comes from the index, so the row data begins with the name column.
            data.m_id = id;
            // The name is decoded with the row through Read_localize, unlike the string columns
            // below, which store only positions.
            data.m_name = ba.Read_localize();
            data.m_addmonster = ba.Read_float_array_2d();
            data.m_addcollect = ba.Read_int_array_2d();
            // These three values are positions in the string block, not text; the openthedoor
            // getters turn them into strings on first use.
            data.m_openthedoor1_ba_pos = ba.Read_int();
            data.m_openthedoor2_ba_pos = ba.Read_int();
            data.m_openthedoor3_ba_pos = ba.Read_int();
            data.m_openthedoor4 = ba.Read_int();
            data.m_play_show1 = ba.Read_int();
            data.m_play_show2 = ba.Read_int();
            data.m_cd_show2 = ba.Read_int();
            data.m_characters = ba.Read_int_array();
            data.m_progress = ba.Read_int_array();
            data.m_radius = ba.Read_int();
            data.m_elite = ba.Read_int_array_2d();
            data.m_elitenum = ba.Read_int();
            data.m_monster = ba.Read_int_array_2d();
            data.m_boss = ba.Read_int();
            data.m_coordinate = ba.Read_int_array_2d();
            data.m_pathfinding = ba.Read_float_array();
            data.m_condition = ba.Read_float_array_2d();
            data.m_event_ = ba.Read_int_array();
            data.m_eventParam1 = ba.Read_int_array_2d();
            data.m_eventParam2 = ba.Read_int_array();
            data.m_eventParam3 = ba.Read_int_array();
            data.m_animation = ba.Read_int();
            data.m_inprocess_buff = ba.Read_int_array_2d();
            data.m_fable_die = ba.Read_int();
            data.m_fable_preparetime = ba.Read_int();
            data.m_fable_challengetime = ba.Read_int();
            data.m_camera_boss = ba.Read_int();
            data.m_bossid = ba.Read_int();
            // This is also a string-block position, resolved later by the bone getter.
            data.m_bone_ba_pos = ba.Read_int();
            data.m_cam_target = ba.Read_int_array();
            data.m_movetime = ba.Read_int();
            data.m_cam_shake = ba.Read_int_array();
            data.m_add_buff = ba.Read_int_array_2d();
        }

        /// <summary>
        /// play_show1 takes precedence over play_show2. For example, play_show1 0 with play_show2 7
        /// gives ShowType2 with group 7, while 4 and 7 give ShowType1 with group 4. If both are 0,
        /// it returns null.
        /// </summary>
        public Cfgtask_new.ShowTypeAndShowGroup GetShowType()
        {
            if (play_show1 != 0)
            {
                return new Cfgtask_new.ShowTypeAndShowGroup(Cfgtask_new.ShowType.ShowType1, play_show1);
            }				
            if (play_show2 != 0)
            {
                return new Cfgtask_new.ShowTypeAndShowGroup(Cfgtask_new.ShowType.ShowType2, play_show2);
            }				
            return null;
        }
    }
}
