/*
 * Holds one binary configuration table and hands out its rows as read-only objects that are
 * decoded only when first asked for. FillBinary walks the table header once. It records the row
 * count, an index of key ids with their byte offsets, and where the row data begins, then moves
 * the cursor past the whole table. Get, GetAll and CacheAll turn index entries into objects
 * through ReadRow. ReadRow seeks in the shared ConfigManager.baAll buffer, so the recorded offsets
 * only hold if that buffer is the one FillBinary parsed.
 */
namespace Database
{
	public class Cfgeq_charge
	{
	    public const string fileName = "eq_charge";
	    private static Cfgeq_charge[] arrData;
	    private static int _rowCount;
	    private static bool hasKeyColumn;
	    private static int[] arrID;
	    private static int[] arrRowDataPosition;
	    private int m_id;
	    private int m_source1;
	    private int m_eq_charge;
	    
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
	    
	    public int source1
	    {
	        get
	        {
	            return m_source1;
	        }
	    }
	    
	    public int eq_charge
	    {
	        get
	        {
	            return m_eq_charge;
	        }
	    }

	    /// <summary>
	    /// Scans the key index linearly and returns the first row whose id equals v, decoding it on
	    /// first request. Later calls return the same cached object, and null comes back when no id
	    /// matches.
	    /// </summary>
	    public static Cfgeq_charge Get(int v)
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

	    public static Cfgeq_charge[] GetAll()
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
	    /// readedRowCount counts decoded rows, so once it reaches the row count the loop is
	    /// skipped. For example, with 3 rows and 1 already read through Get, the loop decodes the
	    /// other 2. Always returns true.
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
	    /// Header order: row count, string block length, string block, key-column flag, one int
	    /// that is read and dropped, an id and row offset per row, then the table data length and
	    /// the data block itself. The offsets stored here are absolute positions in ba.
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
	        arrData = new Cfgeq_charge[_rowCount];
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
	    /// Returns without creating anything if no table has been loaded. The row is stored in
	    /// arrData before its fields are read. The key id comes from the index, not the row bytes,
	    /// so row data starts at the second column.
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
	        Cfgeq_charge data = new Cfgeq_charge();
	        arrData[rowIndex] = data;
	        data.m_id = id;
	        data.m_source1 = ba.Read_int();
	        data.m_eq_charge = ba.Read_int();
	    }
	}
}
