/*
 * Gives access to one binary configuration table of eight int columns per row, keyed by the
 * equipLevel value, with rows decoded lazily. FillBinary reads the header once, recording row
 * count, the key and byte offset of each row, and the start of the row data, then moves past the
 * table. Get, GetAll and CacheAll all decode through ReadRow, which seeks in ConfigManager.baAll.
 * The recorded positions therefore only fit if that buffer holds the data FillBinary read. Clear
 * resets decoded rows and the counter.
 */
namespace Database
{
	public class CfgequipWash
	{
	    public const string fileName = "equipWash";
	    private static CfgequipWash[] arrData;
	    private static int _rowCount;
	    private static bool hasKeyColumn;
	    private static int[] arrID;
	    private static int[] arrRowDataPosition;
	    /// <summary>
	    /// Holds the key from the index entry, so each equipLevel value is unique only as far as
	    /// the index ids are.
	    /// </summary>
	    private int m_equipLevel;
	    private int m_equipQuality;
	    private int m_valueKind;
	    private int m_valueMin;
	    private int m_valueMax;
	    private int m_valueDown;
	    private int m_valueUp;
	    private int m_breakUpPara;
	    
	    private static int readedRowCount = 0;
	    private static int tableDataOffset = -1;
	    private static int stringDataOffset = -1;

	    public int equipLevel
	    {
	        get
	        {
	            return m_equipLevel;
	        }
	    }
	    
	    public int equipQuality
	    {
	        get
	        {
	            return m_equipQuality;
	        }
	    }
	    
	    public int valueKind
	    {
	        get
	        {
	            return m_valueKind;
	        }
	    }
	    
	    public int valueMin
	    {
	        get
	        {
	            return m_valueMin;
	        }
	    }
	    
	    public int valueMax
	    {
	        get
	        {
	            return m_valueMax;
	        }
	    }
	    
	    public int valueDown
	    {
	        get
	        {
	            return m_valueDown;
	        }
	    }
	    
	    public int valueUp
	    {
	        get
	        {
	            return m_valueUp;
	        }
	    }
	    
	    public int breakUpPara
	    {
	        get
	        {
	            return m_breakUpPara;
	        }
	    }

	    /// <summary>
	    /// Returns the row with the first index id equal to v, decoding it on first use, or null if
	    /// none matches. The scan is linear in the row count.
	    /// </summary>
	    public static CfgequipWash Get(int v)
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

	    public static CfgequipWash[] GetAll()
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
	    /// Once readedRowCount is at least the row count, every row is taken as decoded and the
	    /// loop is skipped. Otherwise only null slots are read. Always returns true.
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
	    /// Reads count, string block size, string block, key flag and one ignored int. It then
	    /// fills arrID and arrRowDataPosition pair by pair and records where the row data begins
	    /// before skipping over it.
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
	        arrData = new CfgequipWash[_rowCount];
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
	    /// Returns early when no table has been loaded. The row object is stored before its fields
	    /// are filled. Seven ints follow in fixed order, and reading them out of order would assign
	    /// each value to the wrong field.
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
	        CfgequipWash data = new CfgequipWash();
	        arrData[rowIndex] = data;
	        data.m_equipLevel = id;
	        data.m_equipQuality = ba.Read_int();
	        data.m_valueKind = ba.Read_int();
	        data.m_valueMin = ba.Read_int();
	        data.m_valueMax = ba.Read_int();
	        data.m_valueDown = ba.Read_int();
	        data.m_valueUp = ba.Read_int();
	        data.m_breakUpPara = ba.Read_int();
	    }
	}
}
