/*
 * Generated reader for the task_new table, which sits inside the shared config buffer
 * ConfigManager.baAll. FillBinary reads the header once and records each row's id and byte
 * position, plus where the string block and row block start. Rows are decoded only when Get or
 * CacheAll first needs them, and several string columns are decoded only when their property is
 * first read. Every read moves the shared buffer's position, so each reader sets the position
 * explicitly before reading. Clear drops the decoded rows and the read count.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;

namespace Database
{
public partial class Cfgtask_new
{
    public const string fileName = "task_new";

    // Accessors
    public int id { get { return m_id; } }
    public int tasktype { get { return m_tasktype; } }
    public int maps { get { return m_maps; } }
    public int groupid { get { return m_groupid; } }
    public int epic_task_groupid { get { return m_epic_task_groupid; } }
    public int target_type { get { return m_target_type; } }
    public int task_after { get { return m_task_after; } }
    public int task_before { get { return m_task_before; } }
    public string task_name { get { return m_task_name; } }
    public string task_content { get { return m_task_content; } }
    public string task_epic_content { get { return m_task_epic_content; } }
    /// <summary>
    /// Lazy string column. The stored int is -1 for an empty cell and -2 once the text is resolved;
    /// any other value is a byte offset into the string block, so an offset of 40 reads from
    /// stringDataOffset + 40. The text is then cached and the buffer is not touched again.
    /// </summary>
    public string task_reward_copy
    {
        get
        {
            if (m_task_reward_copy_ba_pos != -2)
            {
                if (m_task_reward_copy_ba_pos == -1) m_task_reward_copy = "";
                else
                {
                    ByteArray baStr = ConfigManager.baAll;
                    baStr.position = stringDataOffset + m_task_reward_copy_ba_pos;
                    m_task_reward_copy = baStr.Read_string();
                }
                m_task_reward_copy_ba_pos = -2;
            }
            return m_task_reward_copy;
        }
    }
    public int show_type1 { get { return m_show_type1; } }
    public int show_type2 { get { return m_show_type2; } }
    /// <summary>
    /// Uses the same lazy scheme as task_reward_copy. GetShowType parses this column as a number.
    /// </summary>
    public string show_type3
    {
        get
        {
            if (m_show_type3_ba_pos != -2)
            {
                if (m_show_type3_ba_pos == -1) m_show_type3 = "";
                else
                {
                    ByteArray baStr = ConfigManager.baAll;
                    baStr.position = stringDataOffset + m_show_type3_ba_pos;
                    m_show_type3 = baStr.Read_string();
                }
                m_show_type3_ba_pos = -2;
            }
            return m_show_type3;
        }
    }
    public string runscript
    {
        get
        {
            if (m_runscript_ba_pos != -2)
            {
                if (m_runscript_ba_pos == -1) m_runscript = "";
                else
                {
                    ByteArray baStr = ConfigManager.baAll;
                    baStr.position = stringDataOffset + m_runscript_ba_pos;
                    m_runscript = baStr.Read_string();
                }
                m_runscript_ba_pos = -2;
            }
            return m_runscript;
        }
    }
    public string open
    {
        get
        {
            if (m_open_ba_pos != -2)
            {
                if (m_open_ba_pos == -1) m_open = "";
                else
                {
                    ByteArray baStr = ConfigManager.baAll;
                    baStr.position = stringDataOffset + m_open_ba_pos;
                    m_open = baStr.Read_string();
                }
                m_open_ba_pos = -2;
            }
            return m_open;
        }
    }
    /// <summary>
    /// Read by CacheAllIdByGroupId and split by SplitEpicInfo into an epic group id and a first
    /// task id.
    /// </summary>
    public string open_epic_group
    {
        get
        {
            if (m_open_epic_group_ba_pos != -2)
            {
                if (m_open_epic_group_ba_pos == -1) m_open_epic_group = "";
                else
                {
                    ByteArray baStr = ConfigManager.baAll;
                    baStr.position = stringDataOffset + m_open_epic_group_ba_pos;
                    m_open_epic_group = baStr.Read_string();
                }
                m_open_epic_group_ba_pos = -2;
            }
            return m_open_epic_group;
        }
    }
    public int is_pathfinding { get { return m_is_pathfinding; } }
    public string cutscene
    {
        get
        {
            if (m_cutscene_ba_pos != -2)
            {
                if (m_cutscene_ba_pos == -1) m_cutscene = "";
                else
                {
                    ByteArray baStr = ConfigManager.baAll;
                    baStr.position = stringDataOffset + m_cutscene_ba_pos;
                    m_cutscene = baStr.Read_string();
                }
                m_cutscene_ba_pos = -2;
            }
            return m_cutscene;
        }
    }
    public int branch_is_pathfinding { get { return m_branch_is_pathfinding; } }

    // Members
    private static Cfgtask_new[] arrData;
    /// <summary>
    /// Row count from the file header. Get, CacheAll and the row arrays all use it as their bound.
    /// </summary>
    private static int _rowCount;
    private static bool hasKeyColumn;
    /// <summary>
    /// Row ids in file order. The index is shared with arrRowDataPosition and arrData.
    /// </summary>
    private static int[] arrID;
    /// <summary>
    /// Byte offset of each row, counted from tableDataOffset.
    /// </summary>
    private static int[] arrRowDataPosition;
    /// <summary>
    /// Stays -1 until FillBinary runs. While it is -1, ReadRow returns without building a row, so
    /// Get returns null for that slot.
    /// </summary>
    private static int tableDataOffset = -1;
    /// <summary>
    /// Start of the string block in baAll. The lazy string properties add their stored offset to
    /// this value.
    /// </summary>
    private static int stringDataOffset = -1;

    private int m_id;
    private int m_tasktype;
    private int m_maps;
    private int m_groupid;
    private int m_epic_task_groupid;
    private int m_target_type;
    /// <summary>
    /// Public list created empty for each row. ReadRow does not fill it.
    /// </summary>
    public List<string> m_lstTargetPara = new List<string>(); 
    private int m_task_after;
    private int m_task_before;
    private string m_task_name;
    private string m_task_content;
    private string m_task_epic_content;
    /// <summary>
    /// Public list created empty for each row. ReadRow does not fill it.
    /// </summary>
    public List<int> m_lstRewardNum = new List<int>(); 
    private string m_task_reward_copy;
    private int m_task_reward_copy_ba_pos;
    private int m_show_type1;
    private int m_show_type2;
    private string m_show_type3;
    private int m_show_type3_ba_pos;
    private string m_runscript;
    private int m_runscript_ba_pos;
    private string m_open;
    private int m_open_ba_pos;
    private string m_open_epic_group;
    private int m_open_epic_group_ba_pos;
    private int m_is_pathfinding;
    private string m_cutscene;
    private int m_cutscene_ba_pos;
    private int m_branch_is_pathfinding;
    private List<RewardEquip> m_lstRewardEquip = new List<RewardEquip>();
    public List<RewardEquip> LstRewardEquip
    {
        get { return m_lstRewardEquip; } 
    }
    private List<RewardItem> m_lstRewardITem = new List<RewardItem>();
    public List<RewardItem> LstRewardItem
    {
        get { return m_lstRewardITem; }  
    }
    public int m_task_type;

    /// <summary>
    /// First task of the main chain that CacheAllIdByGroupId walks.
    /// </summary>
    public static int beginMissId = 1;

    private static void ParseEx(Cfgtask_new data)
    {
        string[] arrStrPara;
        if (dicTargetType.TryGetValue(data.m_target_type, out arrStrPara))
        {
        }
    }
    #region SearchAPI

    /// <summary>
    /// Linear scan over arrID, so each lookup costs up to rowCount comparisons. A matching row is
    /// decoded on first use and cached in arrData. Returns null when no id matches.
    /// </summary>
    public static Cfgtask_new Get(int v)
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

    public static Cfgtask_new[] GetAll()
    {
        CacheAll();
        return arrData;
    }

    public static int rowCount
    {
        get { return _rowCount; }
    }

    /// <summary>
    /// readedRowCount counts decoded rows, so once it reaches _rowCount the scan is skipped.
    /// Otherwise every slot that is still null is decoded.
    /// </summary>
    public static bool CacheAll()
    {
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
        // arrID and the row positions are kept. arrData stays null until FillBinary allocates it
        // again.
        arrData = null;
        readedRowCount = 0;

    }

    /// <summary>
    /// Reads in this order: row count, string block size (only the block's start is kept, then the
    /// block is skipped), key-column flag, file version, one id and one row offset per row, and
    /// finally the row block size. With 3 rows, it reads 3 id/offset pairs. On return, ba.position
    /// is just past this table's data.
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
        arrData = new Cfgtask_new[_rowCount];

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
    /// Columns are read in a fixed order that must match the file layout column for column. String
    /// columns keep only their offset here, while the name and content columns are decoded now
    /// through Read_localize.
    /// </summary>
    private static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (tableDataOffset == -1) return;
        // Counted before decoding. This count is what lets CacheAll skip its scan later.
        readedRowCount++;
        ByteArray ba = ConfigManager.baAll;
        ba.position = tableDataOffset + dataPosition;
        Cfgtask_new data = new Cfgtask_new();
        arrData[rowIndex] = data;
        data.m_id  = id;
        
        data.m_tasktype  = ba.Read_int();
        data.m_maps  = ba.Read_int();
        data.m_groupid  = ba.Read_int();
        data.m_epic_task_groupid  = ba.Read_int();
        data.m_target_type  = ba.Read_int();
        data.m_task_after  = ba.Read_int();
        data.m_task_before  = ba.Read_int();
        data.m_task_name  = ba.Read_localize();
        data.m_task_content  = ba.Read_localize();
        data.m_task_epic_content  = ba.Read_localize();
        data.m_task_reward_copy_ba_pos = ba.Read_int();
        data.m_show_type1  = ba.Read_int();
        data.m_show_type2  = ba.Read_int();
        data.m_show_type3_ba_pos = ba.Read_int();
        data.m_runscript_ba_pos = ba.Read_int();
        data.m_open_ba_pos = ba.Read_int();
        data.m_open_epic_group_ba_pos = ba.Read_int();
        data.m_is_pathfinding  = ba.Read_int();
        data.m_cutscene_ba_pos = ba.Read_int();
        data.m_branch_is_pathfinding = ba.Read_int();
        ParseEx(data);

    }

    //==================================Internal==================================
    #endregion
}

}
