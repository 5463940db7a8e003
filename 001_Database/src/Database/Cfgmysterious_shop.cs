/*
 * Holds the mysterious shop table rows, read on demand from the shared config buffer, and adds
 * lookups by level phase. The key column is lvl_phase, so a phase can have many rows, and Get
 * returns only the first of them. GetByLevel and GetByLevelAndId run CacheAll, then scan every
 * cached row in file order and compare lvl_phase, and also itemid in the second case.
 */
using System.Collections.Generic;

namespace Database
{
public class Cfgmysterious_shop
{
	public const string fileName = "mysterious_shop";
	private static Cfgmysterious_shop[] arrData;
    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    /// <summary>
    /// Key column taken from the index. Several rows can share one phase.
    /// </summary>
    private int m_lvl_phase;
    private int m_only_id;
    private int m_itemid;
    private int m_lvl_min;
    private int m_lvl_max;
    private int m_money_type;
    private int m_money;
    private int m_limit_number;
    private int m_weight1;
    private string m_Discount;
    private int m_mark;
    public int lvl_phase
	{
		get { return this.m_lvl_phase; }
	}
	public int only_id
	{
		get { return this.m_only_id; }
	}
	public int itemid
	{
		get { return this.m_itemid; }
	}
	public int lvl_min
	{
		get { return this.m_lvl_min; }
	}
	public int lvl_max
	{
		get { return this.m_lvl_max; }
	}
	public int money_type
	{
		get { return this.m_money_type; }
	}
	public int money
	{
		get { return this.m_money; }
	}
	public int limit_number
	{
		get { return this.m_limit_number; }
	}
	public int weight1
	{
		get { return this.m_weight1; }
	}
	public string Discount
	{
		get { return this.m_Discount; }
	}
	public int mark
	{
		get { return this.m_mark; }
	}
	/// <summary>
	/// Returns the first row whose lvl_phase equals v, reading it if needed, or null when the phase
	/// is not indexed.
	/// </summary>
	public static Cfgmysterious_shop Get(int v)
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
	public static Cfgmysterious_shop[] GetAll()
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
    /// Builds any unread rows. The level lookups need every slot of arrData filled before they scan
    /// it.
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
    /// ignored int, then the (id, offset) pairs, and skips the table block while keeping its start.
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
        arrData = new Cfgmysterious_shop[_rowCount];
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
    /// lvl_phase is taken from the index. The ten other columns follow in file order, and Discount
    /// is a localized string rather than a number.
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
        Cfgmysterious_shop data = new Cfgmysterious_shop();
        arrData[rowIndex] = data;
        data.m_lvl_phase = id;
        data.m_only_id = baAll.Read_int();
        data.m_itemid = baAll.Read_int();
        data.m_lvl_min = baAll.Read_int();
        data.m_lvl_max = baAll.Read_int();
        data.m_money_type = baAll.Read_int();
        data.m_money = baAll.Read_int();
        data.m_limit_number = baAll.Read_int();
        data.m_weight1 = baAll.Read_int();
        data.m_Discount = baAll.Read_localize();
        data.m_mark = baAll.Read_int();
    }
    /// <summary>
    /// An id of 0 returns null rather than an empty list. Any other id returns every row in that
    /// phase in file order, which can be an empty list.
    /// </summary>
    public static List<Cfgmysterious_shop> GetByLevel(int id)
    {
        if (!CacheAll())
            return null;

        if (id == 0)
            return null;

        List<Cfgmysterious_shop> l = new List<Cfgmysterious_shop>();

        for (int i = 0; i < _rowCount; i++)
        {
            if (arrData[i].lvl_phase == id)
            {
                l.Add(arrData[i]);
            }
        }

        return l;
    }
    /// <summary>
    /// Matches on itemid, not only_id, and returns the first row with both the phase and the item.
    /// An id of 0 returns null before any scan.
    /// </summary>
    public static Cfgmysterious_shop GetByLevelAndId(int level, int id)
    {
        if (!CacheAll())
            return null;

        if (id == 0)
            return null;

        for (int i = 0; i < _rowCount; i++)
        {
            if (arrData[i].lvl_phase == level && arrData[i].itemid == id)
            {
                return arrData[i];
            }
        }

        return null;
    }
    private static int readedRowCount = 0;
    private static int tableDataOffset = -1;
    private static int stringDataOffset = -1;
}
}
