/*
 * Generated reader for the thirty_day_login_gift table in ConfigManager.baAll, using the same lazy
 * scheme as the other tables. FillBinary indexes the ids and row offsets, Get and CacheAll decode
 * rows on demand, and name, title and text are read from the string block only on first access.
 * Rewards, extra rewards and models are jagged int arrays, and tabIcon is a flat int array.
 */
using UnityEngine;
using Common;

namespace Database
{
public class Cfgthirty_day_login_gift
{
    public const string fileName = "thirty_day_login_gift";

    // Accessors
    public int id { get { return m_id; } }
    /// <summary>
    /// -1 means an empty cell and -2 means already decoded. Any other value is added to
    /// stringDataOffset to find the text, which is then cached.
    /// </summary>
    public string name
    {
        get
        {
            if (m_name_ba_pos != -2)
            {
                if (m_name_ba_pos == -1) m_name = "";
                else
                {
                    ByteArray baStr = ConfigManager.baAll;
                    baStr.position = stringDataOffset + m_name_ba_pos;
                    m_name = baStr.Read_string();
                }
                m_name_ba_pos = -2;
            }
            return m_name;
        }
    }
    public int type { get { return m_type; } }
    public int value { get { return m_value; } }
    /// <summary>
    /// Decoded lazily in the same way as name, with its own stored offset.
    /// </summary>
    public string title
    {
        get
        {
            if (m_title_ba_pos != -2)
            {
                if (m_title_ba_pos == -1) m_title = "";
                else
                {
                    ByteArray baStr = ConfigManager.baAll;
                    baStr.position = stringDataOffset + m_title_ba_pos;
                    m_title = baStr.Read_string();
                }
                m_title_ba_pos = -2;
            }
            return m_title;
        }
    }
    /// <summary>
    /// Decoded lazily in the same way as name, with its own stored offset.
    /// </summary>
    public string text
    {
        get
        {
            if (m_text_ba_pos != -2)
            {
                if (m_text_ba_pos == -1) m_text = "";
                else
                {
                    ByteArray baStr = ConfigManager.baAll;
                    baStr.position = stringDataOffset + m_text_ba_pos;
                    m_text = baStr.Read_string();
                }
                m_text_ba_pos = -2;
            }
            return m_text;
        }
    }
    public int rewardstype { get { return m_rewardstype; } }
    /// <summary>
    /// Jagged array, so each inner array has its own length.
    /// </summary>
    public int[][] rewards { get { return m_rewards; } }
    public int[][] extra_rewards { get { return m_extra_rewards; } }
    public int modelType { get { return m_modelType; } }
    public int display { get { return m_display; } }
    public int[] tabIcon { get { return m_tabIcon; } }
    public int[][] model { get { return m_model; } }

    // Members
    private static Cfgthirty_day_login_gift[] arrData;
    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    private static int tableDataOffset = -1;
    /// <summary>
    /// Base for the offsets stored in m_name_ba_pos, m_title_ba_pos and m_text_ba_pos. FillBinary
    /// sets it.
    /// </summary>
    private static int stringDataOffset = -1;

    private int m_id;
    private string m_name;
    private int m_name_ba_pos;
    private int m_type;
    private int m_value;
    private string m_title;
    private int m_title_ba_pos;
    private string m_text;
    private int m_text_ba_pos;
    private int m_rewardstype;
    private int[][] m_rewards;
    private int[][] m_extra_rewards;
    private int m_modelType;
    private int m_display;
    private int[] m_tabIcon;
    private int[][] m_model;

    #region SearchAPI

    /// <summary>
    /// Find item which matchs the keycolumn to v.
    /// It will return null if no data matches v.
    /// </summary>
    public static Cfgthirty_day_login_gift Get(int v)
    {
        // Linear scan of arrID. The matched row is decoded on first use and cached; no match
        // returns null.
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

    /// <summary>
    /// Get all data. It will read all the row.
    /// </summary>
    public static Cfgthirty_day_login_gift[] GetAll()
    {
        CacheAll();

        return arrData;
    }



    /// <summary>
    /// Get total row count of the file.
    /// </summary>
    public static int rowCount
    {
        get { return _rowCount; }
    }



    /// <summary>
    /// Cache all data which were saved in cfg file.
    /// </summary>
    public static bool CacheAll()
    {
        // Returns early once readedRowCount reaches the row count. Otherwise every null slot is
        // decoded.
        if (readedRowCount >= _rowCount) return true;
        for (int i = 0; i < _rowCount; i++)
        {
            if (arrData[i] == null)
            {
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
        }
        return true;
    }



    private static int readedRowCount = 0;

    #endregion//SearchAPI

    #region Internal
    //==================================Internal==================================
    internal static void Clear()
    {
        arrData = null;
        readedRowCount = 0;

    }

    /// <summary>
    /// Reads the row count and string block size, keeps the string block's start, then reads the
    /// key flag, the version, the id/offset pairs and the row block size. ba ends just past this
    /// table.
    /// </summary>
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        int stringDataByteCount = ba.Read_int();
        stringDataOffset = ba.position;
        ba.position += stringDataByteCount;

        hasKeyColumn = ba.Read_int() == 1;
        ba.Read_int();//fileVersion

        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgthirty_day_login_gift[_rowCount];

        for (int i = 0; i < _rowCount; i++)
        {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }

        int tableDataByteCount = ba.Read_int();
        tableDataOffset = ba.position;
        ba.position += tableDataByteCount;
    }

    private static void ReadRow(int rowIndex)
    {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }


    /// <summary>
    /// Columns are read in file order, and the key becomes m_id. Only offsets are stored for the
    /// three text columns. The three 2D arrays come from Read_int_array_2d, in the order rewards,
    /// extra_rewards, model.
    /// </summary>
    private static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (tableDataOffset == -1) return;
        readedRowCount++;
        ByteArray ba = ConfigManager.baAll;
        ba.position = tableDataOffset + dataPosition;
        Cfgthirty_day_login_gift data = new Cfgthirty_day_login_gift();
        arrData[rowIndex] = data;
        data.m_id = id;
        data.m_name_ba_pos = ba.Read_int();
        data.m_type = ba.Read_int();
        data.m_value = ba.Read_int();
        data.m_title_ba_pos = ba.Read_int();
        data.m_text_ba_pos = ba.Read_int();
        data.m_rewardstype = ba.Read_int();
        data.m_rewards = ba.Read_int_array_2d();
        data.m_extra_rewards = ba.Read_int_array_2d();
        data.m_modelType = ba.Read_int();
        data.m_display = ba.Read_int();
        data.m_tabIcon = ba.Read_int_array();
        data.m_model = ba.Read_int_array_2d();
    }
    //==================================Internal==================================
    #endregion
}

}
