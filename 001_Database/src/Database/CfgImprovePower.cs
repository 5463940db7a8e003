namespace Database{
/// <summary>
/// Read-only table of the "become stronger" rows, keyed by ID. FillBinary indexes the blob once,
/// and each row is decoded from ConfigManager.baAll the first time Get or CacheAll touches it.
/// allParameter is [start, step, cap]: the targets are start, start + step, ... up to cap.
/// </summary>
public class CfgImprovePower
{
	public const string fileName = "ImprovePower";

	static CfgImprovePower[] arrData;
	static int _rowCount;
	static bool hasKeyColumn;
	static int[] arrID;
	static int[] arrRowDataPosition;
	
	static int readedRowCount = 0;
	static int tableDataOffset = -1; 
	static int stringDataOffset = -1;
	
	int m_ID;
	string m_name;
	int m_Type;
	int m_icon;
	string m_Description;
	int[] m_Relation_UI;
	int[] m_allParameter;

	public int ID
	{
		get
		{
			return m_ID;
		}
	}
	
	public string name
	{
		get
		{
			return m_name;
		}
	}
	
	public int Type
	{
		get
		{
			return m_Type;
		}
	}
	
	public int icon
	{
		get
		{
			return m_icon;
		}
	}
	
	public string Description
	{
		get
		{
			return m_Description;
		}
	}
	
	public int[] Relation_UI
	{
		get
		{
			return m_Relation_UI;
		}
	}
	
	public int[] allParameter
	{
		get
		{
			return m_allParameter;
		}
	}

	/// <summary>
	/// The first target; 0 without parameters.
	/// </summary>
	public int GetStartParameter()
	{
		return m_allParameter != null && m_allParameter.Length > 0 ? m_allParameter[0] : 0;
	}

	/// <summary>
	/// The next target above value (the cap once value reaches it); 0 without parameters.
	/// </summary>
	public int GetMinParameter(int value)
	{
		if (m_allParameter == null || m_allParameter.Length < 3)
			return 0;
		int start = m_allParameter[0];
		int step = m_allParameter[1];
		int cap = m_allParameter[2];
		if (value < start)
			return start;
		if (value >= cap || step <= 0)
			return cap;
		int next = start + ((value - start) / step + 1) * step;
		return next > cap ? cap : next;
	}

	/// <summary>
	/// The highest target reached at value (the cap at most); 0 below the first target or without
	/// parameters.
	/// </summary>
	public int GetMaxParameter(int value)
	{
		if (m_allParameter == null || m_allParameter.Length < 3)
			return 0;
		int start = m_allParameter[0];
		int step = m_allParameter[1];
		int cap = m_allParameter[2];
		if (value < start)
			return 0;
		if (value >= cap || step <= 0)
			return cap;
		return start + (value - start) / step * step;
	}

	/// <summary>
	/// Linear scan over the indexed IDs. A missing ID returns null.
	/// </summary>
	public static CfgImprovePower Get(int v)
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
	
	public static CfgImprovePower[] GetAll()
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
	
	public static bool CacheAll()
	{
		if (readedRowCount >= _rowCount) {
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
	/// Header layout, in this order: row count, string block size and string block, key type and
	/// key size, one (id, row offset) pair per row, then table block size and table block.
	/// </summary>
	internal static void FillBinary(ByteArray ba)
	{
		_rowCount = ba.Read_int();
		int stringDataSize = ba.Read_int();
		stringDataOffset = ba.position;
		ba.position += stringDataSize;
		hasKeyColumn = (ba.Read_int() == 1);// keyDataType
		ba.Read_int();// keyDataSize
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new CfgImprovePower[_rowCount];
		for (int j=0; j<_rowCount; j++) 
		{
			arrID[j] = ba.Read_int();
			arrRowDataPosition[j] = ba.Read_int();
		}
		int tableDataSize = ba.Read_int();
		tableDataOffset = ba.position;
		ba.position += tableDataSize;
	}
	
	/// <summary>
	/// The fields are read in the blob's column order: name, Type, icon, Description, Relation_UI,
	/// allParameter.
	/// </summary>
	static void ReadRow(int id, int rowIndex, int dataPosition)
	{
		if (tableDataOffset == -1)
			return;
		readedRowCount++;
	
		ByteArray ba = ConfigManager.baAll;
		ba.position = tableDataOffset + dataPosition;
		CfgImprovePower data = new CfgImprovePower();
		arrData[rowIndex] = data;
		data.m_ID = id;
		data.m_name = ba.Read_localize();
		data.m_Type = ba.Read_int();
		data.m_icon = ba.Read_int();
		data.m_Description = ba.Read_localize();
		data.m_Relation_UI = ba.Read_int_array();
		data.m_allParameter = ba.Read_int_array();
	}
}
}
