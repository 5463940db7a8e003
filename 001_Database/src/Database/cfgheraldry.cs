/// <summary>
/// 徽章等级属性表
/// </summary>
using UnityEngine;

namespace Database
{
	public class Cfgheraldry
	{
	public const string fileName = "heraldry";
	
	/// <summary>
	/// Number of rows decoded since the last FillBinary or Clear. CacheAll uses it to skip work
	/// once all rows exist.
	/// </summary>
	private static int readedRowCount = 0;
	
	// RowData
	// level		等级
	private int m_level;
	public int level { get { return m_level; } }
	
	// warrior		战士的属性
	private int[][] m_warrior;
	public int[][] warrior { get { return m_warrior; } }
	
	// Mage		魔法师的属性
	private int[][] m_Mage;
	public int[][] Mage { get { return m_Mage; } }
	
	// assassin		刺客的属性
	private int[][] m_assassin;
	public int[][] assassin { get { return m_assassin; } }
	
	/// <summary>
	/// Looks up by level, the index key, so Get(n) returns the row whose key is n, not the row at
	/// position n. It returns null when no key matches.
	/// </summary>
	public static Cfgheraldry Get(int v)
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
	/// Decodes all remaining rows and returns the shared cache array.
	/// </summary>
	public static Cfgheraldry[] GetAll()
	{
		CacheAll();
		return arrData;
	}
	private static Cfgheraldry[] arrData;
	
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
	/// Releases the cached rows. The next lookup needs FillBinary first, since arrData becomes
	/// null.
	/// </summary>
	internal static void Clear()
	{
		arrData = null;
		readedRowCount = 0;
	}
	
	/// <summary>
	/// Parses the index of (level, offset) pairs, notes the block start positions, and moves ba to
	/// the end of this table.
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
		
		arrData = new Cfgheraldry[_rowCount];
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
	private static void ReadRow(int id, int rowIndex, int dataPosition)
	{
		if (tableDataOffset == -1) 
		{
			return;
		}
		
		readedRowCount++;
		ByteArray ba = ConfigManager.baAll;
		ba.position = tableDataOffset + dataPosition;
		Cfgheraldry r = new Cfgheraldry();
		arrData[rowIndex] = r;
		// level is not stored in the row bytes; it comes from the index key passed in.
		r.m_level = id;
		// Reads three jagged int arrays, one per class column, in the order warrior, Mage,
		// assassin.
		r.m_warrior = ba.Read_int_array_2d();
		r.m_Mage = ba.Read_int_array_2d();
		r.m_assassin = ba.Read_int_array_2d();
	}
	}
}
