/*
 * Loads the Accessresources_exp table. FillBinary indexes IDs and row positions in the shared
 * buffer, and Get, GetAll and CacheAll turn rows into instances only when first asked for. Each
 * decoded row is kept in arrData until Clear, and readedRowCount lets CacheAll skip its loop once
 * every row is decoded.
 */
namespace Database{
public class CfgAccessresources_exp
{
	public const string fileName = "Accessresources_exp";

	static CfgAccessresources_exp[] arrData;
	static int _rowCount;
	static bool hasKeyColumn;
	static int[] arrID;
	static int[] arrRowDataPosition;
	
	/// <summary>
	/// Counts decoded rows, and CacheAll compares it with _rowCount to return early.
	/// </summary>
	static int readedRowCount = 0;
	static int tableDataOffset = -1; 
	static int stringDataOffset = -1;
	
	int m_id;
	int m_icon;
	string m_name;
	string m_desc;
	int m_star;
	int[] m_ralation_ui;

	public int id
	{
		get
		{
			return m_id;
		}
	}
	
	public int icon
	{
		get
		{
			return m_icon;
		}
	}
	
	public string name
	{
		get
		{
			return m_name;
		}
	}
	
	public string desc
	{
		get
		{
			return m_desc;
		}
	}
	
	public int star
	{
		get
		{
			return m_star;
		}
	}
	
	public int[] ralation_ui
	{
		get
		{
			return m_ralation_ui;
		}
	}


	public static CfgAccessresources_exp Get(int v)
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
	
	/// <summary>
	/// Returns the cache array itself after decoding every row, so writes into it change what Get
	/// later returns.
	/// </summary>
	public static CfgAccessresources_exp[] GetAll()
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
	/// The offsets saved here are absolute positions in the buffer, and ReadRow reuses them on
	/// ConfigManager.baAll, so FillBinary must be given that same buffer.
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
		arrData = new CfgAccessresources_exp[_rowCount];
		for (int j=0; j<_rowCount; j++) 
		{
			arrID[j] = ba.Read_int();
			arrRowDataPosition[j] = ba.Read_int();
		}
		int tableDataSize = ba.Read_int();
		tableDataOffset = ba.position;
		ba.position += tableDataSize;
	}
	
	static void ReadRow(int rowIndex)
	{
		ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
	}
	
	static void ReadRow(int id, int rowIndex, int dataPosition)
	{
		if (tableDataOffset == -1)
			return;
		readedRowCount++;
	
		ByteArray ba = ConfigManager.baAll;
		// This moves the shared cursor of ConfigManager.baAll, so anything that reads that buffer
		// afterwards must seek its own position.
		ba.position = tableDataOffset + dataPosition;
		CfgAccessresources_exp data = new CfgAccessresources_exp();
		arrData[rowIndex] = data;
		data.m_id = id;
		data.m_icon = ba.Read_int();
		data.m_name = ba.Read_localize();
		data.m_desc = ba.Read_localize();
		data.m_star = ba.Read_int();
		data.m_ralation_ui = ba.Read_int_array();
	}	
}
}
