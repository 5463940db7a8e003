/*
 * Decodes one table from the shared binary config buffer on demand and serves its rows by ID.
 * FillBinary must run first. It records the row count, each row's ID and relative data position,
 * and the absolute offsets of the string and row blocks, then moves the buffer past the table. Get
 * and CacheAll then decode rows into arrData through ReadRow, which seeks ConfigManager.baAll to
 * tableDataOffset plus the row's position. ParseEx then derives the two ex values from
 * Relation_UI.
 */
namespace Database{
public class CfgAccessresources
{
	public const string fileName = "Accessresources";

	static CfgAccessresources[] arrData;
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
	int m_Type_id;
	string m_Description_1;
	string m_Description_2;
	int[] m_Relation_UI;
	int m_Number_display;
	int m_new_rule;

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
	
	public int Type_id
	{
		get
		{
			return m_Type_id;
		}
	}
	
	public string Description_1
	{
		get
		{
			return m_Description_1;
		}
	}
	
	public string Description_2
	{
		get
		{
			return m_Description_2;
		}
	}
	
	public int[] Relation_UI
	{
		get
		{
			return m_Relation_UI;
		}
	}
	
	public int Number_display
	{
		get
		{
			return m_Number_display;
		}
	}
	
	public int new_rule
	{
		get
		{
			return m_new_rule;
		}
	}
	
	/// <summary>
	/// These stay 0 unless Relation_UI has at least two entries, and only ParseEx sets them.
	/// </summary>
	int m_ex_relation_UI=0;
	int m_ex_relation_UI_Son=0;
	
	/// <summary>
	/// Example: Relation_UI {12, 3} gives exRelation_UI 12 and exRelation_UI_Son 3, while a
	/// one-element array leaves both at 0.
	/// </summary>
	static void ParseEx(CfgAccessresources data)
	{
		if (data.Relation_UI.Length>1) 
		{
			data.m_ex_relation_UI=data.Relation_UI[0];
			data.m_ex_relation_UI_Son=data.Relation_UI[1];
		}
	}


	/// <summary>
	/// This is a linear scan over arrID, so the first matching ID wins and its row is decoded on
	/// first request. It returns null when no ID matches, which includes any call before
	/// FillBinary, while the row count is still 0.
	/// </summary>
	public static CfgAccessresources Get(int v)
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
	
	public static CfgAccessresources[] GetAll()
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
	/// It always returns true and decodes only the slots that are still null, so a second call
	/// after all rows are read exits at once.
	/// </summary>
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
		arrData = new CfgAccessresources[_rowCount];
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
		// -1 means FillBinary never ran, so the row is left null and not counted.
		if (tableDataOffset == -1)
			return;
		readedRowCount++;
	
		ByteArray ba = ConfigManager.baAll;
		ba.position = tableDataOffset + dataPosition;
		CfgAccessresources data = new CfgAccessresources();
		// The fields below are read in the exact column order of the binary row, so reordering or
		// skipping one shifts every later read.
		arrData[rowIndex] = data;
		data.m_ID = id;
		data.m_name = ba.Read_localize();
		data.m_Type = ba.Read_int();
		data.m_Type_id = ba.Read_int();
		data.m_Description_1 = ba.Read_localize();
		data.m_Description_2 = ba.Read_localize();
		data.m_Relation_UI = ba.Read_int_array();
		data.m_Number_display = ba.Read_int();
		data.m_new_rule = ba.Read_int();
		ParseEx(data);
	}
	
	public int exRelation_UI
	{
		get
		{
			return m_ex_relation_UI;
		}
	}
	
	public int exRelation_UI_Son
	{
		get
		{
			return m_ex_relation_UI_Son;
		}
	}
}
}
