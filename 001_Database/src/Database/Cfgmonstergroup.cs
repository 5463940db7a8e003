/*
 * Holds the monster group table rows, read on demand from the shared config buffer through the
 * same FillBinary index, Get and ReadRow path as the other tables. Each row is a group id from the
 * index plus six integer columns read in order.
 */
namespace Database
{
public class Cfgmonstergroup
{
	public const string fileName = "monstergroup";
	private static Cfgmonstergroup[] arrData;
    private static int _rowCount;
    private static bool hasKeyColumn;
    /// <summary>
    /// Group ids in file order. Get searches this array, so a repeated id reaches only its first
    /// row.
    /// </summary>
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    private int m_groupid;
    private int m_monsterid;
    private int m_weight;
    private int m_min;
    private int m_max;
    private int m_need_broadcast;
    private int m_callType;
    public int groupid
	{
		get { return this.m_groupid; }
	}
	public int monsterid
	{
		get { return this.m_monsterid; }
	}
	public int weight
	{
		get { return this.m_weight; }
	}
	public int min
	{
		get { return this.m_min; }
	}
	public int max
	{
		get { return this.m_max; }
	}
	public int need_broadcast
	{
		get { return this.m_need_broadcast; }
	}
	public int callType
	{
		get { return this.m_callType; }
	}
	/// <summary>
	/// Linear search over arrID. It reads the row on first use and returns null when groupid v is
	/// not present.
	/// </summary>
	public static Cfgmonstergroup Get(int v)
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
	public static Cfgmonstergroup[] GetAll()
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
    /// Builds any rows still null. Once readedRowCount reaches rowCount it returns immediately, and
    /// it always returns true.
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
    /// Reads the count, skips the string block while keeping its start, reads the key flag and an
    /// ignored int, fills the (id, offset) index, then skips the table block while keeping its
    /// start.
    /// </summary>
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        int iStringDataSize = ba.Read_int();
        stringDataOffset = ba.position;
        ba.position += iStringDataSize;
        hasKeyColumn = ba.Read_int() == 1;
        ba.Read_int();

        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgmonstergroup[_rowCount];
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
    /// groupid is taken from the index entry. The other six columns are read in turn from the row
    /// offset, each four-byte read advancing the cursor.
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
        Cfgmonstergroup data = new Cfgmonstergroup();
        arrData[rowIndex] = data;
        data.m_groupid = id;
        data.m_monsterid = baAll.Read_int();
        data.m_weight = baAll.Read_int();
        data.m_min = baAll.Read_int();
        data.m_max = baAll.Read_int();
        data.m_need_broadcast = baAll.Read_int();
        data.m_callType = baAll.Read_int();
    }
    private static int readedRowCount = 0;
    private static int tableDataOffset = -1;
    private static int stringDataOffset = -1;
}
}
