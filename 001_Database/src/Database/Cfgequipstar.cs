/*
 * Provides rows of one binary configuration table, keyed by level, decoded on first use from the
 * shared ConfigManager.baAll buffer. FillBinary records the row count, each row's key id and byte
 * offset, and where the row data starts. ReadRow reads one row's columns in order and then calls
 * ParseEx, which turns the starProps and allbonus arrays into TProperty arrays. GetStarByLvAndPart
 * decodes every row through CacheAll, then searches them by level and type together. Get looks a
 * row up only by its key id.
 */
namespace Database
{
	public class Cfgequipstar
	{
	    public const string fileName = "equipstar";
	    private static Cfgequipstar[] arrData;
	    private static int _rowCount;
	    private static bool hasKeyColumn;
	    private static int[] arrID;
	    private static int[] arrRowDataPosition;
	    private int m_level;
	    private int m_type;
	    private string m_desc;
	    private int m_limit_level;
	    private float m_odd;
	    private float m_fail_odd;
	    private int m_fail_min;
	    private int m_cost_item;
	    private int m_cost_num;
	    private int m_transform_item;
	    private int m_transform_num;
	    private int m_isup;
	    private int m_cost_coin;
	    private int[][] m_allbonus;
	    private float[][] m_starProps;
	    private float m_ratio;
	    private int m_progress;
	    /// <summary>
	    /// Built by ParseEx from starProps and from allbonus, not read from the binary data.
	    /// </summary>
	    private TProperty[] m_improInfo;
		private TProperty[] m_allImproInfo;
	    
	    private static int readedRowCount = 0;
	    private static int tableDataOffset = -1;
	    private static int stringDataOffset = -1;

	    public int level
	    {
	        get
	        {
	            return m_level;
	        }
	    }
	    
	    public int type
	    {
	        get
	        {
	            return m_type;
	        }
	    }
	    
	    public string desc
	    {
	        get
	        {
	            return m_desc;
	        }
	    }
	    
	    public int limit_level
	    {
	        get
	        {
	            return m_limit_level;
	        }
	    }
	    
	    public float odd
	    {
	        get
	        {
	            return m_odd;
	        }
	    }
	    
	    public float fail_odd
	    {
	        get
	        {
	            return m_fail_odd;
	        }
	    }
	    
	    public int fail_min
	    {
	        get
	        {
	            return m_fail_min;
	        }
	    }
	    
	    public int cost_item
	    {
	        get
	        {
	            return m_cost_item;
	        }
	    }
	    
	    public int cost_num
	    {
	        get
	        {
	            return m_cost_num;
	        }
	    }
	    
	    public int transform_item
	    {
	        get
	        {
	            return m_transform_item;
	        }
	    }
	    
	    public int transform_num
	    {
	        get
	        {
	            return m_transform_num;
	        }
	    }
	    
	    public int isup
	    {
	        get
	        {
	            return m_isup;
	        }
	    }
	    
	    public int cost_coin
	    {
	        get
	        {
	            return m_cost_coin;
	        }
	    }
	    
	    public int[][] allbonus
	    {
	        get
	        {
	            return m_allbonus;
	        }
	    }
	    
	    public float[][] starProps
	    {
	        get
	        {
	            return m_starProps;
	        }
	    }
	    
	    public float ratio
	    {
	        get
	        {
	            return m_ratio;
	        }
	    }
	    
	    public int progress
	    {
	        get
	        {
	            return m_progress;
	        }
	    }
	    
	    /// <summary>
	    /// Builds improInfo with one slot per starProps entry and allImproInfo with one slot per
	    /// allbonus entry, so both keep the source order and length.
	    /// </summary>
	    private static void ParseEx(Cfgequipstar data)
		{
			data.m_improInfo = new TProperty[data.starProps.Length];
			for (int i = 0; i < data.starProps.Length; i++)
			{
				// Entries with fewer than 3 values leave their improInfo slot null. For example,
				// {5, 1.5, 20} gives id 5, value1 1.5, value 20.
				if (data.starProps[i].Length >= 3)
				{
					data.m_improInfo[i] = new TProperty();
					// The cast truncates toward zero, so a stored 5.9 becomes id 5.
					data.m_improInfo[i].id = (int) data.starProps[i][0];
					data.m_improInfo[i].value1 = data.starProps[i][1];
					data.m_improInfo[i].value = data.starProps[i][2];
				}
			}
			
			data.m_allImproInfo = new TProperty[data.allbonus.Length];
			for (int i = 0; i < data.allbonus.Length; i++)
			{
				// Unlike improInfo, every slot gets an object, so short entries yield a TProperty
				// with default fields.
				data.m_allImproInfo[i] = new TProperty();
				if (data.allbonus[i].Length > 2)
				{
					data.m_allImproInfo[i].id = data.allbonus[i][0];
					data.m_allImproInfo[i].value = data.allbonus[i][1];
					// Any nonzero third value sets calcType. For example, {3, 100, 1} gives id 3,
					// value 100, calcType true.
					data.m_allImproInfo[i].calcType = data.allbonus[i][2] != 0;
				}
			}
		}

	    /// <summary>
	    /// Linear scan on the key id; decodes and caches the matching row on first request, or
	    /// returns null when no id matches.
	    /// </summary>
	    public static Cfgequipstar Get(int v)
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

	    public static Cfgequipstar[] GetAll()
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
	    /// Skips the loop once readedRowCount reaches the row count; otherwise decodes only the
	    /// null slots. Always returns true.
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
	    /// Reads the header in fixed order: count, string block size and block, key flag, one
	    /// ignored int, id/offset pairs, then the row data size used to skip the data block.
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
	        arrData = new Cfgequipstar[_rowCount];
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
	    /// Returns without a row if no table is loaded. desc is read through Read_localize, and the
	    /// two jagged arrays are read as int and float respectively, matching the stored column
	    /// order.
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
	        Cfgequipstar data = new Cfgequipstar();
	        arrData[rowIndex] = data;
	        data.m_level = id;
	        data.m_type = ba.Read_int();
	        data.m_desc = ba.Read_localize();
	        data.m_limit_level = ba.Read_int();
	        data.m_odd = ba.Read_float();
	        data.m_fail_odd = ba.Read_float();
	        data.m_fail_min = ba.Read_int();
	        data.m_cost_item = ba.Read_int();
	        data.m_cost_num = ba.Read_int();
	        data.m_transform_item = ba.Read_int();
	        data.m_transform_num = ba.Read_int();
	        data.m_isup = ba.Read_int();
	        data.m_cost_coin = ba.Read_int();
	        data.m_allbonus = ba.Read_int_array_2d();
	        data.m_starProps = ba.Read_float_array_2d();
	        data.m_ratio = ba.Read_float();
	        data.m_progress = ba.Read_int();
	        // Must come after allbonus and starProps are read, because ParseEx derives both
	        // TProperty arrays from them.
	        ParseEx(data);
	    }

	    public TProperty[] improInfo
		{
			get
			{
				return m_improInfo;
			}
		}

		public TProperty[] allImproInfo
		{
			get
			{
				return m_allImproInfo;
			}
		}

	    /// <summary>
	    /// Finds the first row whose level equals lv and whose type equals part, or returns null.
	    /// CacheAll runs first so that no slot in arrData is still null during the scan.
	    /// </summary>
	    public static Cfgequipstar GetStarByLvAndPart(int lv, int part)
		{
			CacheAll();
			Cfgequipstar data = null;
			for (int i = 0; i < _rowCount; i++)
			{
				data = arrData[i];
				if (data.level == lv && data.type == part)
				{
					return data;
				}
			}
			return null;
		}
	}
}
