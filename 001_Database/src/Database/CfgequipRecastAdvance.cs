/*
 * Exposes one binary configuration table whose rows carry a key, two ints, and three groups, each
 * made of properties, a display mode and a jagged cost array. FillBinary reads the header once,
 * keeping the row count, each row's key id and byte offset, and the start of the row data, and
 * leaves the cursor after the table. Get, GetAll and CacheAll decode rows lazily through ReadRow,
 * which seeks in ConfigManager.baAll using those offsets. Clear discards decoded rows and resets
 * the read counter but keeps the index, so rows can be decoded again afterwards only if arrData is
 * rebuilt.
 */
namespace Database
{
	public class CfgequipRecastAdvance
	{
	    public const string fileName = "equipRecastAdvance";
	    private static CfgequipRecastAdvance[] arrData;
	    private static int _rowCount;
	    private static bool hasKeyColumn;
	    private static int[] arrID;
	    private static int[] arrRowDataPosition;
	    /// <summary>
	    /// Holds the key id taken from the index; ReadRow never reads it from the row bytes.
	    /// </summary>
	    private int m_Slot;
	    private int m_Career;
	    private int m_Level;
	    private int[] m_Props_1;
	    private int m_displaymode_1;
	    private int[][] m_Cost_1;
	    private int[] m_Props_2;
	    private int m_displaymode_2;
	    private int[][] m_Cost_2;
	    private float[] m_Props_3;
	    private int m_displaymode_3;
	    private int[][] m_Cost_3;
	    
	    private static int readedRowCount = 0;
	    private static int tableDataOffset = -1;
	    private static int stringDataOffset = -1;

	    public int Slot
	    {
	        get
	        {
	            return m_Slot;
	        }
	    }
	    
	    public int Career
	    {
	        get
	        {
	            return m_Career;
	        }
	    }
	    
	    public int Level
	    {
	        get
	        {
	            return m_Level;
	        }
	    }
	    
	    public int[] Props_1
	    {
	        get
	        {
	            return m_Props_1;
	        }
	    }
	    
	    public int displaymode_1
	    {
	        get
	        {
	            return m_displaymode_1;
	        }
	    }
	    
	    public int[][] Cost_1
	    {
	        get
	        {
	            return m_Cost_1;
	        }
	    }
	    
	    public int[] Props_2
	    {
	        get
	        {
	            return m_Props_2;
	        }
	    }
	    
	    public int displaymode_2
	    {
	        get
	        {
	            return m_displaymode_2;
	        }
	    }
	    
	    public int[][] Cost_2
	    {
	        get
	        {
	            return m_Cost_2;
	        }
	    }
	    
	    public float[] Props_3
	    {
	        get
	        {
	            return m_Props_3;
	        }
	    }
	    
	    public int displaymode_3
	    {
	        get
	        {
	            return m_displaymode_3;
	        }
	    }
	    
	    public int[][] Cost_3
	    {
	        get
	        {
	            return m_Cost_3;
	        }
	    }

	    /// <summary>
	    /// Finds the first index entry equal to v by a linear scan and decodes that row on first
	    /// access. Returns null when v is not a key.
	    /// </summary>
	    public static CfgequipRecastAdvance Get(int v)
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

	    public static CfgequipRecastAdvance[] GetAll()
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
	    /// Does nothing once readedRowCount reaches the row count. Otherwise it fills only the
	    /// empty slots, so rows already decoded by Get keep their objects. Always returns true.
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
	    /// Each index entry is an id followed by that row's offset into the data block. The string
	    /// block length and table data length let the cursor jump over both blocks without reading
	    /// them.
	    /// </summary>
	    internal static void FillBinary(ByteArray ba)
	    {
	        _rowCount = ba.Read_int();
	        int stringDataLength = ba.Read_int();
	        stringDataOffset = ba.position;
	        ba.position += stringDataLength;
	        hasKeyColumn = ba.Read_int() == 1;
	        ba.Read_int();
	        arrID = new int[_rowCount];
	        arrRowDataPosition = new int[_rowCount];
	        arrData = new CfgequipRecastAdvance[_rowCount];
	        for (int i = 0; i < _rowCount; i++)
	        {
	            arrID[i] = ba.Read_int();
	            arrRowDataPosition[i] = ba.Read_int();
	        }
	        int tableDataLength = ba.Read_int();
	        tableDataOffset = ba.position;
	        ba.position += tableDataLength;
	    }

	    private static void ReadRow(int rowIndex)
	    {
	        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
	    }
	    
	    /// <summary>
	    /// Each read consumes the bytes of one field, so the calls must follow the stored column
	    /// order exactly. A reordered or dropped read shifts every later field.
	    /// </summary>
	    private static void ReadRow(int id, int rowIndex, int dataPosition)
	    {
	        if (tableDataOffset == -1)
	        {
	            return;
	        }
	        readedRowCount++;
	        ByteArray ba = ConfigManager.baAll;
	        ba.position = tableDataOffset + dataPosition;
	        CfgequipRecastAdvance data = new CfgequipRecastAdvance();
	        arrData[rowIndex] = data;
	        data.m_Slot = id;
	        data.m_Career = ba.Read_int();
	        data.m_Level = ba.Read_int();
	        data.m_Props_1 = ba.Read_int_array();
	        data.m_displaymode_1 = ba.Read_int();
	        data.m_Cost_1 = ba.Read_int_array_2d();
	        data.m_Props_2 = ba.Read_int_array();
	        data.m_displaymode_2 = ba.Read_int();
	        data.m_Cost_2 = ba.Read_int_array_2d();
	        // The third property group is read as a float array, while the first two groups are
	        // int arrays.
	        data.m_Props_3 = ba.Read_float_array();
	        data.m_displaymode_3 = ba.Read_int();
	        data.m_Cost_3 = ba.Read_int_array_2d();
	    }
	}
}
