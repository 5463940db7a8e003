/*
 * Holds one row per monster from the monster_file table, loaded lazily from the shared config
 * buffer. FillBinary reads the header and the index of ids and row offsets. Get or CacheAll then
 * call ReadRow, which moves ConfigManager.baAll to the row and reads the remaining columns in file
 * order. Nothing is derived after reading: every property returns a stored column value.
 */
namespace Database
{
public class Cfgmonster_file
{
	public const string fileName = "monster_file";
	/// <summary>
	/// The row cache is indexed like arrID. A slot stays null until that row has been read.
	/// </summary>
	private static Cfgmonster_file[] arrData;
    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    private int m_monster_id;
    private string m_monster_name;
    private float m_size;
    private int m_area;
    private string m_area_name;
    private int m_rank;
    private int[] m_unlock_way;
    private int[] m_unlock_reward;
    private string m_monster_desc;
    private string m_monster_area;
    private int[] m_extra_bonus;
    private int m_extra_target;
    public int monster_id
	{
		get { return this.m_monster_id; }
	}
	public string monster_name
	{
		get { return this.m_monster_name; }
	}
	public float size
	{
		get { return this.m_size; }
	}
	public int area
	{
		get { return this.m_area; }
	}
	public string area_name
	{
		get { return this.m_area_name; }
	}
	public int rank
	{
		get { return this.m_rank; }
	}
	public int[] unlock_way
	{
		get { return this.m_unlock_way; }
	}
	public int[] unlock_reward
	{
		get { return this.m_unlock_reward; }
	}
	public string monster_desc
	{
		get { return this.m_monster_desc; }
	}
	public string monster_area
	{
		get { return this.m_monster_area; }
	}
	public int[] extra_bonus
	{
		get { return this.m_extra_bonus; }
	}
	public int extra_target
	{
		get { return this.m_extra_target; }
	}
	/// <summary>
	/// Returns the first row whose id equals v, reading it first if needed. Returns null when the
	/// id is not indexed.
	/// </summary>
	public static Cfgmonster_file Get(int v)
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
	public static Cfgmonster_file[] GetAll()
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
    /// The count check avoids a full scan once every row has been built. The return value is always
    /// true.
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
    /// <summary>
    /// Drops the row cache and the read counter but keeps the index and offsets.
    /// </summary>
    internal static void Clear()
    {
        arrData = null;
        readedRowCount = 0;
    }
    /// <summary>
    /// Layout: row count, string block (skipped, start kept), key flag, one ignored int, then the
    /// (id, offset) pairs, then the table block (skipped, start kept).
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
        arrData = new Cfgmonster_file[_rowCount];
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
    /// monster_id comes from the index, not from the row bytes. Localized strings, floats, ints and
    /// int arrays are read in exactly the file's column order. Reordering any read would shift
    /// every later field.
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
        Cfgmonster_file data = new Cfgmonster_file();
        arrData[rowIndex] = data;
        data.m_monster_id = id;
        data.m_monster_name = baAll.Read_localize();
        data.m_size = baAll.Read_float();
        data.m_area = baAll.Read_int();
        data.m_area_name = baAll.Read_localize();
        data.m_rank = baAll.Read_int();
        // Each array column is read with Read_int_array, which leaves the cursor at the next
        // column.
        data.m_unlock_way = baAll.Read_int_array();
        data.m_unlock_reward = baAll.Read_int_array();
        data.m_monster_desc = baAll.Read_localize();
        data.m_monster_area = baAll.Read_localize();
        data.m_extra_bonus = baAll.Read_int_array();
        data.m_extra_target = baAll.Read_int();
    }
    private static int readedRowCount = 0;
    private static int tableDataOffset = -1;
    private static int stringDataOffset = -1;
}
}
