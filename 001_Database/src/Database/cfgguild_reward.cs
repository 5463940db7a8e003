/// <summary>
/// 公会奖励表
/// </summary>
using UnityEngine;

namespace Database
{
	public class Cfgguild_reward
	{
	public const string fileName = "guild_reward";
	
	/// <summary>
	/// Number of rows materialized since FillBinary or Clear. Once it equals _rowCount, CacheAll
	/// returns without scanning.
	/// </summary>
	private static int readedRowCount = 0;
	
	// RowData
	// rank		排名
	private int m_rank;
	public int rank { get { return m_rank; } }
	
	// level		成就值范围
	private int[][] m_level;
	public int[][] level { get { return m_level; } }
	
	// gift1		奖励内容1
	private int[] m_gift1;
	public int[] gift1 { get { return m_gift1; } }
	
	// gift2		奖励内容2
	private int[] m_gift2;
	public int[] gift2 { get { return m_gift2; } }
	
	// gift3		奖励内容3
	private int[] m_gift3;
	public int[] gift3 { get { return m_gift3; } }
	
	/// <summary>
	/// Looks up a row by rank, the key stored in the index, by scanning arrID from front to back. A
	/// rank that is missing from the index returns null.
	/// </summary>
	public static Cfgguild_reward Get(int v)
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
	/// Forces every row to be built and then returns the shared arrData array itself. Callers
	/// therefore see the cached row objects, and any change they make to the array is visible to
	/// Get.
	/// </summary>
	public static Cfgguild_reward[] GetAll()
	{
		CacheAll();
		return arrData;
	}
	private static Cfgguild_reward[] arrData;
	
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

	internal static void Clear()
	{
		arrData = null;
		readedRowCount = 0;
	}
	
	/// <summary>
	/// Records where the string and row blocks start and loads the (rank, offset) index. The row
	/// bytes stay unread until ReadRow runs, and ba ends right after the row block.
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
		
		arrData = new Cfgguild_reward[_rowCount];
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
	/// rank is filled from the index key. The remaining columns follow in stored order: the 2D
	/// level array, then gift1, gift2 and gift3.
	/// </summary>
	private static void ReadRow(int id, int rowIndex, int dataPosition)
	{
		if (tableDataOffset == -1) 
		{
			return;
		}
		
		readedRowCount++;
		ByteArray ba = ConfigManager.baAll;
		// Row offsets are relative to the start of the row block, so an index offset of 0 reads
		// from tableDataOffset itself.
		ba.position = tableDataOffset + dataPosition;
		Cfgguild_reward r = new Cfgguild_reward();
		arrData[rowIndex] = r;
		r.m_rank = id;
		r.m_level = ba.Read_int_array_2d();
		r.m_gift1 = ba.Read_int_array();
		r.m_gift2 = ba.Read_int_array();
		r.m_gift3 = ba.Read_int_array();
	}
	}
}
