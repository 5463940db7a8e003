/// <summary>
/// 家园表
/// </summary>
using UnityEngine;

namespace Database
{
	public class Cfghome
	{
	public const string fileName = "home";
	
	/// <summary>
	/// Rows built so far. Once it equals _rowCount, CacheAll skips its loop.
	/// </summary>
	private static int readedRowCount = 0;
	
	// RowData
	// id		id
	private int m_id;
	public int id { get { return m_id; } }
	
	// adminID		管理ID
	private int m_adminID;
	public int adminID { get { return m_adminID; } }
	
	// name		公会中文名
	private string m_name;
	public string name { get { return m_name; } }
	
	// mapIDs		公会家园地图，战力小于公会boss战力时随机加载地图
	private int[] m_mapIDs;
	public int[] mapIDs { get { return m_mapIDs; } }
	
	// courtyardMapIDs		公会活动院皮系场景展示
	private int[] m_courtyardMapIDs;
	public int[] courtyardMapIDs { get { return m_courtyardMapIDs; } }
	
	/// <summary>
	/// Sequential search of arrID. A matching entry is decoded on first use and cached for later
	/// calls, and an id that is not in the index returns null.
	/// </summary>
	public static Cfghome Get(int v)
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
	/// Ensures every row has been decoded and returns the cache array, which is shared with Get.
	/// </summary>
	public static Cfghome[] GetAll()
	{
		CacheAll();
		return arrData;
	}
	private static Cfghome[] arrData;
	
	private static bool hasKeyColumn;
	private static int[] arrID;
	private static int[] arrRowDataPosition;
	
	private static int _rowCount;
	private static int tableDataOffset = -1;
	
	// StringData
	private static int stringDataOffset = -1;
	
	public static int rowCount
	{
		get
		{
			return _rowCount;
		}
	}
	
	public static bool CacheAll()
	{
		if (readedRowCount >= _rowCount)
		{
			return true;
		}
		
		for ( int j = 0; j < _rowCount; j++)
		{
			if (arrData[j] == null)
			{
				ReadRow(arrID[j], j, arrRowDataPosition[j]);
			}
		}
		return true;
	}

	/// <summary>
	/// Clears the row cache and counter but leaves the index arrays and block offsets in place.
	/// </summary>
	internal static void Clear()
	{
		arrData = null;
		readedRowCount = 0;
	}
	
	/// <summary>
	/// Reads the row count, skips the string block after noting its start, reads the key-column
	/// flag, and skips one int. It then loads the (id, offset) index and skips the row block after
	/// recording where it begins.
	/// </summary>
	internal static void FillBinary(ByteArray ba)
	{
		_rowCount = ba.Read_int();
		int stringDataSize = ba.Read_int();
		stringDataOffset = ba.position;
		ba.position += stringDataSize;
		
		// Check if we have Key Column
		hasKeyColumn = (ba.Read_int() == 1);
				
		// Skip the displayRow Column
		ba.Read_int();
		
		// Read all index information
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		
		arrData = new Cfghome[_rowCount];
		for (int i = 0; i < _rowCount; i++)
		{
			arrID[i] = ba.Read_int();
			arrRowDataPosition[i] = ba.Read_int();
		}
		
		int tableDataSize = ba.Read_int();
		tableDataOffset = ba.position;
		ba.position += tableDataSize;
	}
	
	// Row reader
	private static void ReadRow(int rowIndex)
	{
		ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
	}
	/// <summary>
	/// Positions the shared buffer at tableDataOffset plus this row's offset, and reads the columns
	/// in their stored order after taking id from the index.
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
		Cfghome r = new Cfghome();
		arrData[rowIndex] = r;
		r.m_id = id;
		r.m_adminID = ba.Read_int();
		// name is read at once through Read_localize. mapIDs and courtyardMapIDs are int arrays
		// read in that order.
		r.m_name = ba.Read_localize();
		r.m_mapIDs = ba.Read_int_array();
		r.m_courtyardMapIDs = ba.Read_int_array();
	}
	}
}
