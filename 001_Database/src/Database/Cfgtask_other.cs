/*
 * Generated reader for the task_other table, decoded lazily from ConfigManager.baAll like the
 * other tables. Its key column fills type, not id, so Get matches on type, and the row's id is an
 * ordinary column read from the row data. Each row also holds a level, a loop value and an int
 * array of task ids.
 */
using UnityEngine;
using Common;

namespace Database
{
public class Cfgtask_other
{
    public const string fileName = "task_other";

    // Accessors
    public int type { get { return m_type; } }
    public int id { get { return m_id; } }
    public int level { get { return m_level; } }
    public int loop { get { return m_loop; } }
    public int[] taskid { get { return m_taskid; } }

    // Members
    private static Cfgtask_other[] arrData;
    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    private static int tableDataOffset = -1;
    /// <summary>
    /// Set by FillBinary, although this table has no lazily read string column that uses it.
    /// </summary>
    private static int stringDataOffset = -1;

    private int m_type;
    private int m_id;
    private int m_level;
    private int m_loop;
    private int[] m_taskid;

    #region SearchAPI

    /// <summary>
    /// Find item which matchs the keycolumn to v.
    /// It will return null if no data matches v.
    /// </summary>
    public static Cfgtask_other Get(int v)
    {
        // Compares against the key column, which ReadRow stores in m_type. Get(3) therefore
        // returns the row whose type is 3, whatever its id is.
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
    public static Cfgtask_other[] GetAll()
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
        // Skips the scan once readedRowCount shows that every row has been decoded.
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
    /// Same header layout as the other tables: row count, string block, key flag, version,
    /// id/offset pairs, row block. Only the block starts are kept.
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
        arrData = new Cfgtask_other[_rowCount];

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


    private static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (tableDataOffset == -1) return;
        readedRowCount++;
        ByteArray ba = ConfigManager.baAll;
        ba.position = tableDataOffset + dataPosition;
        Cfgtask_other data = new Cfgtask_other();
        arrData[rowIndex] = data;
        // The key passed in becomes m_type. m_id is then read from the row bytes like any other
        // column.
        data.m_type = id;
        data.m_id = ba.Read_int();
        data.m_level = ba.Read_int();
        data.m_loop = ba.Read_int();
        // taskid is read as one whole int array, which carries its own length.
        data.m_taskid = ba.Read_int_array();
    }
    //==================================Internal==================================
    #endregion
}

}
