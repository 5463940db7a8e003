/*
 * Provides lazily decoded rows of one binary configuration table: a key, an int group, a float
 * array, an int array and an int weight per row. FillBinary parses the header once into a row
 * count, a per-row key id and byte offset, and the start of the row data, leaving the buffer
 * cursor after the table. Get decodes one row on demand. GetAll first calls CacheAll so every slot
 * is filled. ReadRow does the decoding against ConfigManager.baAll.
 */
namespace Database
{
	public class CfgequipRecastRand
	{
	    public const string fileName = "equipRecastRand";
	    private static CfgequipRecastRand[] arrData;
	    private static int _rowCount;
	    private static bool hasKeyColumn;
	    private static int[] arrID;
	    private static int[] arrRowDataPosition;
	    /// <summary>
	    /// Set from the key id stored in the index; the row bytes do not contain it.
	    /// </summary>
	    private int m_id;
	    private int m_Group;
	    private float[] m_Values;
	    private int[] m_Enchant_add;
	    private int m_Weight;
	    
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
	    
	    public int Group
	    {
	        get
	        {
	            return m_Group;
	        }
	    }
	    
	    public float[] Values
	    {
	        get
	        {
	            return m_Values;
	        }
	    }
	    
	    public int[] Enchant_add
	    {
	        get
	        {
	            return m_Enchant_add;
	        }
	    }
	    
	    public int Weight
	    {
	        get
	        {
	            return m_Weight;
	        }
	    }

	    /// <summary>
	    /// Linear scan by key; a matching row is decoded on first call and reused afterwards, and
	    /// null means v is not in the table.
	    /// </summary>
	    public static CfgequipRecastRand Get(int v)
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

	    public static CfgequipRecastRand[] GetAll()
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
	    /// readedRowCount rises by one per decoded row. With 5 rows and 2 already decoded it is 2,
	    /// so the loop runs and decodes the 3 still missing.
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
	    /// The header holds the row count and a string block that is skipped, then a key flag and
	    /// one unused int. Each row then has an id and an offset into the row data, followed by the
	    /// data block length used to skip the block.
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
	        arrData = new CfgequipRecastRand[_rowCount];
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
	    /// Fields are read in the stored column order after seeking to data start plus the row's
	    /// offset. Values is a float array and Enchant_add an int array.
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
	        CfgequipRecastRand data = new CfgequipRecastRand();
	        arrData[rowIndex] = data;
	        data.m_id = id;
	        data.m_Group = ba.Read_int();
	        data.m_Values = ba.Read_float_array();
	        data.m_Enchant_add = ba.Read_int_array();
	        data.m_Weight = ba.Read_int();
	    }
	}
}
