/*
 * Generated reader for the task_obj table in ConfigManager.baAll, using the same lazy scheme as
 * the task_new reader. FillBinary indexes the ids and row offsets once, Get and CacheAll decode
 * rows on first use, and name and maps are read from the string block only when first accessed.
 * Each row holds a type, a localized belong text, three float arrays for placement, and an attach
 * id with its offset array.
 */
using UnityEngine;
using Common;

namespace Database
{
public class Cfgtask_obj
{
    public const string fileName = "task_obj";

    // Accessors
    public int id { get { return m_id; } }
    public int type { get { return m_type; } }
    public string belong { get { return m_belong; } }
    /// <summary>
    /// -1 means empty and -2 means already decoded. Any other value is an offset added to
    /// stringDataOffset, and the decoded text is cached.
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
    public float[] location { get { return m_location; } }
    public float[] rotate { get { return m_rotate; } }
    public float[] scale { get { return m_scale; } }
    /// <summary>
    /// Here maps is a string column, unlike the int maps column of task_new. It is decoded lazily
    /// in the same way as name.
    /// </summary>
    public string maps
    {
        get
        {
            if (m_maps_ba_pos != -2)
            {
                if (m_maps_ba_pos == -1) m_maps = "";
                else
                {
                    ByteArray baStr = ConfigManager.baAll;
                    baStr.position = stringDataOffset + m_maps_ba_pos;
                    m_maps = baStr.Read_string();
                }
                m_maps_ba_pos = -2;
            }
            return m_maps;
        }
    }
    public int attach { get { return m_attach; } }
    public float[] attachOffset { get { return m_attachOffset; } }

    // Members
    private static Cfgtask_obj[] arrData;
    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    /// <summary>
    /// Stays -1 until FillBinary runs. While it is -1, ReadRow does nothing and the row slot stays
    /// null.
    /// </summary>
    private static int tableDataOffset = -1;
    private static int stringDataOffset = -1;

    private int m_id;
    private int m_type;
    private string m_belong;
    private string m_name;
    private int m_name_ba_pos;
    private float[] m_location;
    private float[] m_rotate;
    private float[] m_scale;
    private string m_maps;
    private int m_maps_ba_pos;
    private int m_attach;
    private float[] m_attachOffset;

    #region SearchAPI

    /// <summary>
    /// Find item which matchs the keycolumn to v.
    /// It will return null if no data matches v.
    /// </summary>
    public static Cfgtask_obj Get(int v)
    {
        // Linear scan of arrID. A matching row is decoded once and cached in arrData; no match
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
    public static Cfgtask_obj[] GetAll()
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
        // Skips the scan once every row has been decoded, which readedRowCount tracks.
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
    /// Reads the header, then the index: row count, string block size, key flag, version, id/offset
    /// pairs, and row block size. The string and row blocks are skipped, and only their start
    /// offsets are kept.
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
        arrData = new Cfgtask_obj[_rowCount];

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
    /// Reads the columns in file order. belong is localized right away, while name and maps keep
    /// only their offsets. The four float arrays are read one after another, so their order here
    /// must follow the file.
    /// </summary>
    private static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (tableDataOffset == -1) return;
        readedRowCount++;
        ByteArray ba = ConfigManager.baAll;
        ba.position = tableDataOffset + dataPosition;
        Cfgtask_obj data = new Cfgtask_obj();
        arrData[rowIndex] = data;
        data.m_id = id;
        data.m_type = ba.Read_int();
        data.m_belong = ba.Read_localize();
        data.m_name_ba_pos = ba.Read_int();
        data.m_location = ba.Read_float_array();
        data.m_rotate = ba.Read_float_array();
        data.m_scale = ba.Read_float_array();
        data.m_maps_ba_pos = ba.Read_int();
        data.m_attach = ba.Read_int();
        data.m_attachOffset = ba.Read_float_array();
    }
    //==================================Internal==================================
    #endregion
}

}
