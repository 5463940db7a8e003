/*
 * Serves rows of one binary configuration table, each with a key, two ints, three jagged int
 * arrays and two flat int arrays, decoding a row only when it is first needed. FillBinary must run
 * first. It stores the row count, an index pairing each key id with a byte offset, and the start
 * of the data block, then skips past the table. Lookups go through ReadRow, which sets the
 * position of ConfigManager.baAll to data start plus row offset and reads the columns in order.
 * Clear throws away decoded rows and the read counter.
 */
namespace Database
{
	public class CfgequipRecastInit
	{
	    public const string fileName = "equipRecastInit";
	    private static CfgequipRecastInit[] arrData;
	    private static int _rowCount;
	    private static bool hasKeyColumn;
	    private static int[] arrID;
	    private static int[] arrRowDataPosition;
	    /// <summary>
	    /// Filled from the index key id rather than from the row's own bytes.
	    /// </summary>
	    private int m_Slot;
	    private int m_Career;
	    private int m_Level;
	    private int[][] m_Props;
	    private int[] m_ReCastValue;
	    private int[][] m_Group;
	    private int[][] m_cost;
	    private int[] m_LockCastVal;
	    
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
	    
	    public int[][] Props
	    {
	        get
	        {
	            return m_Props;
	        }
	    }
	    
	    public int[] ReCastValue
	    {
	        get
	        {
	            return m_ReCastValue;
	        }
	    }
	    
	    public int[][] Group
	    {
	        get
	        {
	            return m_Group;
	        }
	    }
	    
	    public int[][] cost
	    {
	        get
	        {
	            return m_cost;
	        }
	    }
	    
	    public int[] LockCastVal
	    {
	        get
	        {
	            return m_LockCastVal;
	        }
	    }

	    /// <summary>
	    /// Linear search over arrID; the first match wins if an id appears twice. A match is
	    /// decoded once and cached in arrData, and a miss returns null.
	    /// </summary>
	    public static CfgequipRecastInit Get(int v)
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

	    public static CfgequipRecastInit[] GetAll()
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
	    /// Compares the number of rows decoded so far with the row count to skip redundant work.
	    /// Otherwise it decodes only the slots still null. The result is always true.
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
	    /// Reads the header in a fixed order: count, string block size, string block, key flag, one
	    /// discarded int, the id/offset pairs, then the size of the row data block. The data block
	    /// is skipped here and read later by ReadRow.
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
	        arrData = new CfgequipRecastInit[_rowCount];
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
	    /// No-op when no table was loaded, since tableDataOffset stays -1. Otherwise it repositions
	    /// the shared buffer and reads fields in column order; any change to that order misaligns
	    /// the fields after it.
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
	        CfgequipRecastInit data = new CfgequipRecastInit();
	        arrData[rowIndex] = data;
	        data.m_Slot = id;
	        data.m_Career = ba.Read_int();
	        data.m_Level = ba.Read_int();
	        // Props, Group and cost are jagged int arrays, while ReCastValue and LockCastVal are
	        // flat int arrays.
	        data.m_Props = ba.Read_int_array_2d();
	        data.m_ReCastValue = ba.Read_int_array();
	        data.m_Group = ba.Read_int_array_2d();
	        data.m_cost = ba.Read_int_array_2d();
	        data.m_LockCastVal = ba.Read_int_array();
	    }
	}
}
