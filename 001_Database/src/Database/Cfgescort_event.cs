/*
 * Serves rows of one binary configuration table, each a key, a float array, a name read through
 * Read_localize, and an int count. FillBinary parses the header once into a row count, an index of
 * key ids and row offsets, and the start of the row data, then moves past the table. ReadRow
 * decodes a row lazily by seeking in ConfigManager.baAll, and Get, GetAll and CacheAll share its
 * cache. Clear drops decoded rows and resets the counter that CacheAll checks.
 */
namespace Database
{
	public class Cfgescort_event
	{
	    public const string fileName = "escort_event";
	    private static Cfgescort_event[] arrData;
	    private static int _rowCount;
	    private static bool hasKeyColumn;
	    private static int[] arrID;
	    private static int[] arrRowDataPosition;
	    /// <summary>
	    /// Holds the index key id; it is not stored among the row bytes.
	    /// </summary>
	    private int m_id;
	    private float[] m_event_;
	    private string m_event_name;
	    private int m_event_num;
	    
	    private static int readedRowCount = 0;
	    private static int tableDataOffset = -1;
	    private static int stringDataOffset = -1;

	    public int id
	    {
	        get
	        {
	            return m_id;
	        }
	    }
	    
	    public float[] event_
	    {
	        get
	        {
	            return m_event_;
	        }
	    }
	    
	    public string event_name
	    {
	        get
	        {
	            return m_event_name;
	        }
	    }
	    
	    public int event_num
	    {
	        get
	        {
	            return m_event_num;
	        }
	    }

	    /// <summary>
	    /// Returns the first row whose key equals v, decoding it on the first request, or null for
	    /// a key not in the index.
	    /// </summary>
	    public static Cfgescort_event Get(int v)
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

	    public static Cfgescort_event[] GetAll()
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
	    /// readedRowCount grows by one per decoded row. When it reaches the row count, nothing more
	    /// is read. Always returns true.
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
	    /// Reads row count, string block length and block, key flag and one ignored int. Then comes
	    /// an id and offset for each row, and the data length used to skip the row block.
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
	        arrData = new Cfgescort_event[_rowCount];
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
	    /// Returns early if no table is loaded. Otherwise it reads event_, event_name and event_num
	    /// in that stored order after seeking to the row.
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
	        Cfgescort_event data = new Cfgescort_event();
	        arrData[rowIndex] = data;
	        data.m_id = id;
	        data.m_event_ = ba.Read_float_array();
	        data.m_event_name = ba.Read_localize();
	        data.m_event_num = ba.Read_int();
	    }
	}
}
