/// <summary>
/// 公会物资源表
/// </summary>
using UnityEngine;

namespace Database
{
	public class Cfgguildsupplies
	{
	public const string fileName = "guildsupplies";
	
	/// <summary>
	/// Counts rows created by ReadRow. When it matches _rowCount, CacheAll has nothing left to read
	/// and returns at once.
	/// </summary>
	private static int readedRowCount = 0;
	
	// RowData
	// id		公会物资源ID
	private int m_id;
	public int id { get { return m_id; } }
	
	// sourcematerial		物品ID
	private int m_sourcematerial;
	public int sourcematerial { get { return m_sourcematerial; } }
	
	// param		展示模型ID
	private int m_param;
	public int param { get { return m_param; } }
	
	// quantity		需求数量
	private int m_quantity;
	public int quantity { get { return m_quantity; } }
	
	/// <summary>
	/// Scans the index for a matching id and builds the row on first request. It returns null when
	/// no entry matches.
	/// </summary>
	public static Cfgguildsupplies Get(int v)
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
	/// Reads every remaining row before returning arrData. The returned array is the cache itself,
	/// not a copy.
	/// </summary>
	public static Cfgguildsupplies[] GetAll()
	{
		CacheAll();
		return arrData;
	}
	private static Cfgguildsupplies[] arrData;
	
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
	
	/// <summary>
	/// Builds only the slots that are still null, so rows already fetched through Get are not read
	/// twice.
	/// </summary>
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
	/// Forgets every built row and resets the counter. FillBinary has to run again before lookups,
	/// because they index arrData.
	/// </summary>
	internal static void Clear()
	{
		arrData = null;
		readedRowCount = 0;
	}
	
	/// <summary>
	/// Stores the start of the string and row blocks and loads one (id, offset) pair per row. It
	/// then advances ba past the row block so the following table can be read.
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
		
		arrData = new Cfgguildsupplies[_rowCount];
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
	/// After the id is taken from the index, three ints are read in column order: sourcematerial,
	/// param and quantity.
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
		Cfgguildsupplies r = new Cfgguildsupplies();
		arrData[rowIndex] = r;
		r.m_id = id;
		r.m_sourcematerial = ba.Read_int();
		r.m_param = ba.Read_int();
		r.m_quantity = ba.Read_int();
	}
	}
}
