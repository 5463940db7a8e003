/*
 * Keeps one binary configuration table of five int columns, keyed by equipLevel, and builds each
 * row object only on first access. FillBinary must run before any lookup. It reads the row count,
 * an index of key ids and byte offsets, and the start of row data, and leaves the cursor after the
 * table. ReadRow decodes a row by seeking to data start plus the row offset in
 * ConfigManager.baAll. Get, GetAll and CacheAll share the arrData cache and the readedRowCount
 * counter.
 */
namespace Database
{
	public class CfgequipWashEco
	{
	    public const string fileName = "equipWashEco";
	    private static CfgequipWashEco[] arrData;
	    private static int _rowCount;
	    private static bool hasKeyColumn;
	    private static int[] arrID;
	    private static int[] arrRowDataPosition;
	    /// <summary>
	    /// Taken from the index key id; the row bytes begin with equipQuality.
	    /// </summary>
	    private int m_equipLevel;
	    private int m_equipQuality;
	    private int m_equipPart;
	    private int m_item;
	    private int m_itemNum;
	    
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
	    
	    public int equipPart
	    {
	        get
	        {
	            return m_equipPart;
	        }
	    }
	    
	    public int item
	    {
	        get
	        {
	            return m_item;
	        }
	    }
	    
	    public int itemNum
	    {
	        get
	        {
	            return m_itemNum;
	        }
	    }

	    /// <summary>
	    /// Linear lookup by key id that decodes on first hit and caches the result; returns null
	    /// for an unknown id.
	    /// </summary>
	    public static CfgequipWashEco Get(int v)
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

	    public static CfgequipWashEco[] GetAll()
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
	    /// Decodes the rows still missing unless readedRowCount already equals the row count. The
	    /// result is always true.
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
	    /// Header layout: row count, string block length and block, key flag, one int read and
	    /// ignored, an id and offset per row, then the data block length and the block itself.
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
	        arrData = new CfgequipWashEco[_rowCount];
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
	    /// Does nothing if tableDataOffset is still -1. Otherwise the four int fields are read in
	    /// the stored column order.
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
	        CfgequipWashEco data = new CfgequipWashEco();
	        arrData[rowIndex] = data;
	        data.m_equipLevel = id;
	        data.m_equipQuality = ba.Read_int();
	        data.m_equipPart = ba.Read_int();
	        data.m_item = ba.Read_int();
	        data.m_itemNum = ba.Read_int();
	    }
	}
}
