/// <summary>
/// 帮助表
/// </summary>
using UnityEngine;

namespace Database
{
	public class Cfghelp
	{
	public const string fileName = "help";
	
	/// <summary>
	/// Incremented once per row built. CacheAll stops scanning once it reaches _rowCount.
	/// </summary>
	private static int readedRowCount = 0;
	
	// RowData
	// id		ID
	private string m_id;
	/// <summary>
	/// String-block offset of the id text. A value of -1 decodes to an empty string, and -2 means
	/// m_id is already decoded.
	/// </summary>
	private int m_id_ba_pos;
	public string id
	{ 
		get
		{
			// Decodes on first access and then caches. For example, a stored offset of 30 with
			// stringDataOffset 800 reads at 830, after which the offset is set to -2.
			if (m_id_ba_pos != -2)
			{
				if (m_id_ba_pos == -1)
				{
					m_id = "";
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_id_ba_pos;
					m_id = ba.Read_string();
				}
				m_id_ba_pos = -2;
			}
			return m_id;
		}
	}
	
	// chinese		简体
	private string m_chinese;
	public string chinese { get { return m_chinese; } }
	
	// traditional		繁体
	private string m_traditional;
	private int m_traditional_ba_pos;
	public string traditional
	{ 
		get
		{
			if (m_traditional_ba_pos != -2)
			{
				if (m_traditional_ba_pos == -1)
				{
					m_traditional = "";
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_traditional_ba_pos;
					m_traditional = ba.Read_string();
				}
				m_traditional_ba_pos = -2;
			}
			return m_traditional;
		}
	}
	
	// korean		韩文
	private string m_korean;
	private int m_korean_ba_pos;
	public string korean
	{ 
		get
		{
			if (m_korean_ba_pos != -2)
			{
				if (m_korean_ba_pos == -1)
				{
					m_korean = "";
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_korean_ba_pos;
					m_korean = ba.Read_string();
				}
				m_korean_ba_pos = -2;
			}
			return m_korean;
		}
	}
	
	// english		英语
	private string m_english;
	private int m_english_ba_pos;
	public string english
	{ 
		get
		{
			if (m_english_ba_pos != -2)
			{
				if (m_english_ba_pos == -1)
				{
					m_english = "";
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_english_ba_pos;
					m_english = ba.Read_string();
				}
				m_english_ba_pos = -2;
			}
			return m_english;
		}
	}
	
	/// <summary>
	/// Matches the integer key from the index, which is separate from the string id property. It
	/// builds the row on first request and returns null when no key matches.
	/// </summary>
	public static Cfghelp Get(int v)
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
	/// Parallel to arrID: each slot is null until ReadRow builds that row.
	/// </summary>
	private static Cfghelp[] arrData;
	
	private static bool hasKeyColumn;
	private static int[] arrID;
	private static int[] arrRowDataPosition;
	
	private static int _rowCount;
	private static int tableDataOffset = -1;
	
	// StringData
	private static int stringDataOffset = -1;
	
	/// <summary>
	/// Builds any rows not yet read and then returns the cached array itself.
	/// </summary>
	public static Cfghelp[] GetAll()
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
	/// Returns true on both paths, after making sure every slot in arrData holds a row whenever
	/// tableDataOffset was set.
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

	internal static void Clear()
	{
		arrData = null;
		readedRowCount = 0;
	}
	
	/// <summary>
	/// Loads the integer keys and row offsets and records where the string block and row block
	/// begin. The row data is left unread, and ba ends after this table.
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
		
		arrData = new Cfghelp[_rowCount];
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
	/// The integer key passed in is not stored on the row. Instead, id is read as a string-block
	/// offset like traditional, korean and english.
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
		Cfghelp r = new Cfghelp();
		arrData[rowIndex] = r;
		r.m_id_ba_pos = ba.Read_int();
		// The chinese column is read immediately through Read_localize, while the other three text
		// columns stay as offsets until they are accessed.
		r.m_chinese = ba.Read_localize();
		r.m_traditional_ba_pos = ba.Read_int();
		r.m_korean_ba_pos = ba.Read_int();
		r.m_english_ba_pos = ba.Read_int();
	}
	/// <summary>
	/// Finds a row by its string id. CacheAll is called first because the id text exists only on
	/// row objects. Each compared row then has its id decoded once and cached. It returns the first
	/// match, or null when none matches.
	/// </summary>
	public static Cfghelp Get(string name)
	{
		if (!CacheAll())
		{
			return null;
		}
		for (int i = 0; i < _rowCount; i++)
		{
			// Uses C# string ==, so the match is ordinal and case-sensitive, and "" only matches
			// ids stored with offset -1 or an empty string.
			if (arrData[i].id == name)
			{
				return arrData[i];
			}
		}
		return null;
	}
	}
}
