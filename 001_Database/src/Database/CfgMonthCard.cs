/*
 * Builds month card rows on demand from a shared binary config buffer and turns each row's nested
 * integer lists into Reward objects. FillBinary must run first. It reads the header and the index
 * of row ids and data offsets, and records where the string and table blocks start. Get and
 * CacheAll then call ReadRow for rows that are still empty. ReadRow moves ConfigManager.baAll to
 * the row, reads the columns and runs ParseEx. GetReward picks one of the three parsed reward
 * arrays by day number.
 */
namespace Database
{
public class CfgMonthCard
{
	public const string fileName = "MonthCard";
	/// <summary>
	/// Row cache that runs parallel to arrID and arrRowDataPosition: index i holds the row for
	/// arrID[i], and stays null until ReadRow builds it.
	/// </summary>
	private static CfgMonthCard[] arrData;
    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    /// <summary>
    /// Byte offset of each row, measured from tableDataOffset rather than from the start of the
    /// buffer.
    /// </summary>
    private static int[] arrRowDataPosition;
    private int m_id;
    private int m_level;
    private int[][] m_firstday;
    private int[][] m_stage1;
    private int[][] m_stage2;
    private Reward[] m_rewardFirstDay;
    private Reward[] m_rewardStage1;
    private Reward[] m_rewardStage2;
    /// <summary>
    /// One parsed reward taken from an inner array of firstday, stage1 or stage2. Value 0 becomes
    /// id, 1 becomes param, 2 becomes carrer, and 3 sets effect.
    /// </summary>
    public class Reward
    {
        public int id;
        public int param;
        public int carrer;
        public bool effect;
    }
    /// <summary>
    /// Each reward array gets the same length as its source list. An inner array that is too short
    /// leaves a null slot at its index. First-day entries need three values, and effect stays false
    /// when no fourth value is given. Stage entries need four values.
    /// </summary>
    private static void ParseEx(CfgMonthCard data)
    {
        data.m_rewardFirstDay = new Reward[data.firstday.Length];
        for (int i = 0; i < data.firstday.Length; i++)
        {
            if (data.firstday[i].Length >= 3)
            {
                data.m_rewardFirstDay[i] = new Reward();
                int[] tmp = data.firstday[i];
                data.m_rewardFirstDay[i].id = tmp[0];
                data.m_rewardFirstDay[i].param = tmp[1];
                data.m_rewardFirstDay[i].carrer = tmp[2];
                if (tmp.Length > 3)
                {
                    // A nonzero fourth value gives true. For example, [1001,5,0,1] gives an effect
                    // of true.
                    data.m_rewardFirstDay[i].effect = tmp[3] != 0 ? true : false;
                }
            }
        }

        data.m_rewardStage1 = new Reward[data.stage1.Length];
        for (int i = 0; i < data.stage1.Length; i++)
        {
            if (data.stage1[i].Length >= 4)
            {
                data.m_rewardStage1[i] = new Reward();
                int[] tmp = data.stage1[i];
                data.m_rewardStage1[i].id = tmp[0];
                data.m_rewardStage1[i].param = tmp[1];
                data.m_rewardStage1[i].carrer = tmp[2];
                if (tmp.GetValue(3) != null)
                {
                    // In stage1 the test is reversed: effect is false only when the fourth value
                    // is 1. Zero or any other value gives true, so [2001,3,0,0] gives an effect of
                    // true.
                    data.m_rewardStage1[i].effect = tmp[3] == 1 ? false : true;
                }
            }
        }

        data.m_rewardStage2 = new Reward[data.stage2.Length];
        for (int i = 0; i < data.stage2.Length; i++)
        {
            if (data.stage2[i].Length >= 4)
            {
                data.m_rewardStage2[i] = new Reward();
                int[] tmp = data.stage2[i];
                data.m_rewardStage2[i].id = tmp[0];
                data.m_rewardStage2[i].param = tmp[1];
                data.m_rewardStage2[i].carrer = tmp[2];
                if (tmp.GetValue(3) != null)
                {
                    data.m_rewardStage2[i].effect = tmp[3] != 0 ? true : false;
                }
            }
        }
    }
    public int id
	{
		get { return this.m_id; }
	}
	public int level
	{
		get { return this.m_level; }
	}
	public int[][] firstday
	{
		get { return this.m_firstday; }
	}
	public int[][] stage1
	{
		get { return this.m_stage1; }
	}
	public int[][] stage2
	{
		get { return this.m_stage2; }
	}
	/// <summary>
	/// Scans arrID from the start, so a duplicate id always resolves to its first row. Builds the
	/// row on first access and returns null when no id matches.
	/// </summary>
	public static CfgMonthCard Get(int v)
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
	public static CfgMonthCard[] GetAll()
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
    /// readedRowCount counts the rows built since the last Clear. Once it reaches rowCount the loop
    /// is skipped. The method returns true on every path.
    /// </summary>
    public static bool CacheAll()
    {
        if (readedRowCount >= _rowCount)
        {
            return true;
        }
        for (int i = 0; i < _rowCount; i++)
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
    /// Reads the header in this order: row count, string block size and string block (skipped, but
    /// its start is kept), key flag, one ignored int, then rowCount pairs of (id, row offset), then
    /// the table block size and the table block (skipped, but its start is kept).
    /// </summary>
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        int iStringDataSize = ba.Read_int();
        stringDataOffset = ba.position;
        ba.position += iStringDataSize;
        hasKeyColumn = ba.Read_int() == 1;
        // This value is read only to move the cursor past it, so the index pairs that follow stay
        // aligned.
        ba.Read_int();

        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new CfgMonthCard[_rowCount];
        for (int i = 0; i < _rowCount; i++)
        {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }
        int tmpTableDataSize = ba.Read_int();
        tableDataOffset = ba.position;
        ba.position += tmpTableDataSize;
    }
    private static void ReadRow(int rowIndex)
    {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }
    /// <summary>
    /// Does nothing until FillBinary has set tableDataOffset. The row id comes from the index, so
    /// the row data starts at level, followed by the three 2D arrays in column order. ParseEx must
    /// run last because it reads all three.
    /// </summary>
    private static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (tableDataOffset == -1)
        {
            return;
        }
        readedRowCount++;
        ByteArray baAll = ConfigManager.baAll;
        baAll.position = tableDataOffset + dataPosition;
        CfgMonthCard data = new CfgMonthCard();
        arrData[rowIndex] = data;
        data.m_id = id;
        data.m_level = baAll.Read_int();
        data.m_firstday = baAll.Read_int_array_2d();
        data.m_stage1 = baAll.Read_int_array_2d();
        data.m_stage2 = baAll.Read_int_array_2d();
        ParseEx(data);
    }
    /// <summary>
    /// Day 0 or 1 returns the first-day rewards, days 2 to 15 return stage1, and anything above 15
    /// returns stage2. Negative days also land on stage1, because only day &lt;= 15 is tested. For
    /// example, day 16 returns stage2. The returned array may hold null slots.
    /// </summary>
    public Reward[] GetReward(int day)
    {
        if (day == 0 || day == 1)
        {
            return m_rewardFirstDay;
        }
        if (day <= 15)
        {
            return m_rewardStage1;
        }
        return m_rewardStage2;
    }
    private static int readedRowCount = 0;
    private static int tableDataOffset = -1;
    private static int stringDataOffset = -1;
}
}
