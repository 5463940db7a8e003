/*
 * Holds the monthly sign-in reward rows, read on demand from the shared config buffer, and adds
 * lookups by month and by day. The key column is stored as type and used as the month, and total
 * is compared with the day. Each row carries five reward slots of item, num and tpye. GetByMonth
 * and GetByMOnthAndDay call CacheAll first, so every row is built before they scan arrData in file
 * order.
 */
using System.Collections.Generic;

namespace Database
{
public class Cfgmonthly_signinaward
{
	public const string fileName = "monthly_signinaward";
	private static Cfgmonthly_signinaward[] arrData;
    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    /// <summary>
    /// Key column taken from the index. The lookups below treat it as the month number.
    /// </summary>
    private int m_type;
    private int m_total;
    private int m_item1;
    private int m_num1;
    private int m_tpye1;
    private int m_item2;
    private int m_num2;
    private int m_tpye2;
    private int m_item3;
    private int m_num3;
    private int m_tpye3;
    private int m_item4;
    private int m_num4;
    private int m_tpye4;
    private int m_item5;
    private int m_num5;
    private int m_tpye5;
    public int type
	{
		get { return this.m_type; }
	}
	public int total
	{
		get { return this.m_total; }
	}
	public int item1
	{
		get { return this.m_item1; }
	}
	public int num1
	{
		get { return this.m_num1; }
	}
	public int tpye1
	{
		get { return this.m_tpye1; }
	}
	public int item2
	{
		get { return this.m_item2; }
	}
	public int num2
	{
		get { return this.m_num2; }
	}
	public int tpye2
	{
		get { return this.m_tpye2; }
	}
	public int item3
	{
		get { return this.m_item3; }
	}
	public int num3
	{
		get { return this.m_num3; }
	}
	public int tpye3
	{
		get { return this.m_tpye3; }
	}
	public int item4
	{
		get { return this.m_item4; }
	}
	public int num4
	{
		get { return this.m_num4; }
	}
	public int tpye4
	{
		get { return this.m_tpye4; }
	}
	public int item5
	{
		get { return this.m_item5; }
	}
	public int num5
	{
		get { return this.m_num5; }
	}
	public int tpye5
	{
		get { return this.m_tpye5; }
	}
	/// <summary>
	/// Returns only the first row whose key equals v. To reach every row for a month, use
	/// GetByMonth.
	/// </summary>
	public static Cfgmonthly_signinaward Get(int v)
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
	public static Cfgmonthly_signinaward[] GetAll()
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
    /// Reads every unread row unless the counter shows all are built. The month and day lookups
    /// depend on this running before they touch arrData.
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
    /// Same header layout as the other tables: count, skipped string block, key flag, ignored int,
    /// (id, offset) pairs, skipped table block.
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
        arrData = new Cfgmonthly_signinaward[_rowCount];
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
    /// type comes from the index. total is read next, then the five item, num, tpye triples in slot
    /// order.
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
        Cfgmonthly_signinaward data = new Cfgmonthly_signinaward();
        arrData[rowIndex] = data;
        data.m_type = id;
        data.m_total = baAll.Read_int();
        data.m_item1 = baAll.Read_int();
        data.m_num1 = baAll.Read_int();
        data.m_tpye1 = baAll.Read_int();
        data.m_item2 = baAll.Read_int();
        data.m_num2 = baAll.Read_int();
        data.m_tpye2 = baAll.Read_int();
        data.m_item3 = baAll.Read_int();
        data.m_num3 = baAll.Read_int();
        data.m_tpye3 = baAll.Read_int();
        data.m_item4 = baAll.Read_int();
        data.m_num4 = baAll.Read_int();
        data.m_tpye4 = baAll.Read_int();
        data.m_item5 = baAll.Read_int();
        data.m_num5 = baAll.Read_int();
        data.m_tpye5 = baAll.Read_int();
    }
    /// <summary>
    /// Returns every row whose type equals month, in file order, or an empty list when none match.
    /// For example, month 3 collects all rows keyed 3.
    /// </summary>
    public static List<Cfgmonthly_signinaward> GetByMonth(int month)
    {
        if (!CacheAll())
            return null;

        List<Cfgmonthly_signinaward> l = new List<Cfgmonthly_signinaward>();

        for (int i = 0; i < _rowCount; i++)
        {
            // The scan reads arrData directly, which relies on CacheAll having filled every slot.
            if (arrData[i].m_type == month)
            {
                l.Add(arrData[i]);
            }
        }

        return l;
    }
    /// <summary>
    /// Returns the first row whose type is month and whose total equals day, or null when no row
    /// matches. For example, (3, 5) picks the month-3 row with total 5.
    /// </summary>
    public static Cfgmonthly_signinaward GetByMOnthAndDay(int month, int day)
    {
        if (!CacheAll())
            return null;

        for (int i = 0; i < _rowCount; i++)
        {
            if (arrData[i].m_type == month && arrData[i].total == day)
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
