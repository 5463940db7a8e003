/*
 * Serves the achievecollection table from the shared config buffer, keyed by an ID that ReadRow
 * stores into map. Rows decode lazily through Get or CacheAll. pic is the one column whose text
 * stays in the string block until first read, using the stringDataOffset saved by FillBinary.
 * GetItems and GetTotalItemsCount build on items, and GetTotalItemsCount first lets GetAll decode
 * every row.
 */
using System.Collections.Generic;
namespace Database{
public class Cfgachievecollection
{
	public const string fileName = "achievecollection";

	static Cfgachievecollection[] arrData;
	static int _rowCount;
	static bool hasKeyColumn;
	static int[] arrID;
	static int[] arrRowDataPosition;
	
	static int readedRowCount = 0;
	static int tableDataOffset = -1; 
	static int stringDataOffset = -1;
	
	int m_map;
	string m_describe;
	string m_title;
	int m_rank;
	string m_pic;
		/// <summary>
		/// This is the offset of pic inside the string block, where -1 means an empty string and -2
		/// means pic has already been read into m_pic.
		/// </summary>
		int m_pic_ba_pos;
	int[] m_items;
	int m_newflag;
	int m_drop;
	int m_achieveid;

	public int map
	{
		get
		{
			return m_map;
		}
	}
	
	public string describe
	{
		get
		{
			return m_describe;
		}
	}
	
	public string title
	{
		get
		{
			return m_title;
		}
	}
	
	public int rank
	{
		get
		{
			return m_rank;
		}
	}
	
	public string pic
	{
		get
		{
			// This runs on first access only. Example: m_pic_ba_pos 16 with stringDataOffset 200
			// reads the string at 216 of ConfigManager.baAll, which also moves that buffer's
			// cursor, and later calls return the cached value.
			if (m_pic_ba_pos != -2) {
				if (m_pic_ba_pos == -1) {
					m_pic = "";
				}
				else {
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_pic_ba_pos;
					m_pic = ba.Read_string();
				}
				m_pic_ba_pos = -2;
			}
			return m_pic;
		}
	}
	
	public int[] items
	{
		get
		{
			return m_items;
		}
	}
	
	public int newflag
	{
		get
		{
			return m_newflag;
		}
	}
	
	public int drop
	{
		get
		{
			return m_drop;
		}
	}
	
	public int achieveid
	{
		get
		{
			return m_achieveid;
		}
	}


	public static Cfgachievecollection Get(int v)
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
	
	public static Cfgachievecollection[] GetAll()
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
		arrData = new Cfgachievecollection[_rowCount];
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
		ba.position = tableDataOffset + dataPosition;
		Cfgachievecollection data = new Cfgachievecollection();
		arrData[rowIndex] = data;
		// The row key is stored in map.
		data.m_map = id;
		data.m_describe = ba.Read_localize();
		data.m_title = ba.Read_localize();
		data.m_rank = ba.Read_int();
		// Only the string position is read here, and pic resolves it later.
		data.m_pic_ba_pos = ba.Read_int();
		data.m_items = ba.Read_int_array();
		data.m_newflag = ba.Read_int();
		data.m_drop = ba.Read_int();
		data.m_achieveid = ba.Read_int();
	}
	/// <summary>
	/// Returns null rather than an empty list when items is empty, and otherwise a new list copied
	/// from items.
	/// </summary>
	public List<int> GetItems()
	{
		int len = items.Length;
		List<int> ret = null;
		if( len > 0)
		{
			ret = new List<int>();
			for(int i = 0; i < len; ++i)
			{
				ret.Add(items[i]);
			}
		}
		return ret;
	}
	/// <summary>
	/// The badge items of every row, as the owned count (AchievementManager) counts them.
	/// </summary>
	public static int GetTotalItemsCount()
	{
		// Example: three rows with 2, 0 and 5 items give 7.
		int count = 0;
		foreach (Cfgachievecollection row in GetAll())
			count += row.items.Length;
		return count;
	}

}
}
