/*
 * Builds mount skin rows on demand from the shared binary config buffer, with the same header and
 * index layout and lazy ReadRow path as the other config tables. After a row's columns are read,
 * ParseEx joins the slot and animation numbers onto fixed prefixes, giving owner and passenger
 * slot names and idle animation names. The Des text is not read with the row. It is resolved from
 * the string block on the first access to Des and then kept. Des and ReadRow both move the shared
 * ConfigManager.baAll cursor, which only works because each of them sets the position before
 * reading.
 */
namespace Database
{
public class CfgMountSkin
{
	public const string fileName = "MountSkin";
	private static CfgMountSkin[] arrData;
    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    private int m_ID;
    private string m_Name;
    private int m_Icon;
    private string m_Des;
    /// <summary>
    /// Offset of Des inside the string block. -1 means an empty string, and -2 means the text has
    /// already been resolved into m_Des.
    /// </summary>
    private int m_Des_ba_pos;
    private int m_animation_1;
    private int m_Slot_1;
    private int m_animation_2;
    private int m_Slot_2;
    private int m_showout;
    private string m_mount_getdesc;
    private int m_show_number;
    private float m_model_scale;
    private int m_camera_up;
    private float m_playspeed;
    private int m_show_type;
    private int m_weapon_hiden;
    public string m_ownerSlot;
    public string m_ownerMountAnim;
    public string m_passengerSlot;
    public string m_passengerMountAnim;
    /// <summary>
    /// Prefixes that ParseEx joins with slot and animation numbers. For example, a slot of 3 gives
    /// "slot_p_3" and an animation of 2 gives "mountidle2".
    /// </summary>
    private static string m_baseSlot = "slot_p_";
    private static string m_baseMountMove = "mountidle";


    private static void ParseEx(CfgMountSkin data)
    {
        if (data != null)
        {
             // The owner slot is built from Slot_1, the passenger slot from Slot_2.
             data.m_ownerSlot = m_baseSlot + data.m_Slot_1;
             // The animation columns work the same way: animation_1 gives the owner's idle
             // animation and animation_2 the passenger's.
             data.m_ownerMountAnim = m_baseMountMove + data.m_animation_1;
             data.m_passengerSlot = m_baseSlot + data.m_Slot_2;
             data.m_passengerMountAnim = m_baseMountMove + data.m_animation_2;
        }
    }
    public int ID
	{
		get { return this.m_ID; }
	}
	public string Name
	{
		get { return this.m_Name; }
	}
	public int Icon
	{
		get { return this.m_Icon; }
	}
	/// <summary>
	/// Reads the text lazily on the first call and then sets the marker to -2, so later calls
	/// return the cached string without touching the buffer. For example, an offset of 40 reads at
	/// stringDataOffset + 40.
	/// </summary>
	public string Des
	{
		get
		{
			if (this.m_Des_ba_pos != -2)
			{
				if (this.m_Des_ba_pos == -1)
				{
					this.m_Des = "";
				}
				else
				{
					ByteArray baAll = ConfigManager.baAll;
					// Offsets stored in Des are relative to the string block, whose start
					// FillBinary recorded.
					baAll.position = stringDataOffset + this.m_Des_ba_pos;
					this.m_Des = baAll.Read_string();
				}
				this.m_Des_ba_pos = -2;
			}
			return this.m_Des;
		}
	}
	public int animation_1
	{
		get { return this.m_animation_1; }
	}
	public int Slot_1
	{
		get { return this.m_Slot_1; }
	}
	public int animation_2
	{
		get { return this.m_animation_2; }
	}
	public int Slot_2
	{
		get { return this.m_Slot_2; }
	}
	public int showout
	{
		get { return this.m_showout; }
	}
	public string mount_getdesc
	{
		get { return this.m_mount_getdesc; }
	}
	public int show_number
	{
		get { return this.m_show_number; }
	}
	public float model_scale
	{
		get { return this.m_model_scale; }
	}
	public int camera_up
	{
		get { return this.m_camera_up; }
	}
	public float playspeed
	{
		get { return this.m_playspeed; }
	}
	public int show_type
	{
		get { return this.m_show_type; }
	}
	public int weapon_hiden
	{
		get { return this.m_weapon_hiden; }
	}

	/// <summary>
	/// Linear scan in which the first matching ID wins. The row is built on first access, and null
	/// is returned when the ID is absent.
	/// </summary>
	public static CfgMountSkin Get(int v)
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
	public static CfgMountSkin[] GetAll()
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
    /// Builds every row not yet read and skips all work once readedRowCount reaches rowCount.
    /// Always returns true.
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
    /// Same header layout as the other tables. Recording stringDataOffset here is what lets the Des
    /// getter find its text later.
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
        arrData = new CfgMountSkin[_rowCount];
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
    /// Skips everything when FillBinary has not run. The ID comes from the index, and the remaining
    /// reads must follow the binary column order exactly, because each read advances the cursor.
    /// Des reads only an offset here.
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
        CfgMountSkin data = new CfgMountSkin();
        arrData[rowIndex] = data;
        data.m_ID = id;
        data.m_Name = baAll.Read_localize();
        data.m_Icon = baAll.Read_int();
        data.m_Des_ba_pos = baAll.Read_int();
        data.m_animation_1 = baAll.Read_int();
        data.m_Slot_1 = baAll.Read_int();
        data.m_animation_2 = baAll.Read_int();
        data.m_Slot_2 = baAll.Read_int();
        data.m_showout = baAll.Read_int();
        data.m_mount_getdesc = baAll.Read_localize();
        data.m_show_number = baAll.Read_int();
        data.m_model_scale = baAll.Read_float();
        data.m_camera_up = baAll.Read_int();
        data.m_playspeed = baAll.Read_float();
        data.m_show_type = baAll.Read_int();
        data.m_weapon_hiden = baAll.Read_int();
        // ParseEx needs both slot columns and the animation columns, so it must run after every
        // field is read.
        ParseEx(data);
    }
    /// <summary>
    /// These four getters return the strings ParseEx built. They are null for a row that has not
    /// been read yet.
    /// </summary>
    public string ownerSlot
    {
        get { return m_ownerSlot; }
    }
    public string ownerMountAnim
    {
        get { return m_ownerMountAnim; }
    }
    public string passengerSlot
    {
        get { return m_passengerSlot; }
    }
    public string passengerMountAnim
    {
        get { return m_passengerMountAnim; }
    }
    private static int readedRowCount = 0;
    private static int tableDataOffset = -1;
    private static int stringDataOffset = -1;
}
}
