/// <summary>
/// 公会boss数据表
/// </summary>
using UnityEngine;

namespace Database
{
	public class Cfgguild_boss
	{
	public const string fileName = "guild_boss";
	
	/// <summary>
	/// Counts rows built by ReadRow since the last Clear. CacheAll compares it with _rowCount so it
	/// can skip its scan once every row has been read.
	/// </summary>
	private static int readedRowCount = 0;
	
	// RowData
	// id		ID
	private int m_id;
	public int id { get { return m_id; } }
	
	// BossClass		boss选择图片名
	private string m_BossClass;
	/// <summary>
	/// Offset of the BossClass text inside the string block, relative to stringDataOffset. A value
	/// of -1 means an empty value, and -2 means m_BossClass already holds the decoded string.
	/// </summary>
	private int m_BossClass_ba_pos;
	public string BossClass
	{ 
		get
		{
			// The text is decoded on first access only. For example, with stringDataOffset 500 and
			// a stored offset of 12, the shared buffer is moved to 512 and read there. The offset
			// is then set to -2, so later calls return the cached string without touching the
			// buffer.
			if (m_BossClass_ba_pos != -2)
			{
				if (m_BossClass_ba_pos == -1)
				{
					m_BossClass = "";
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					// This moves the position of the shared ConfigManager.baAll buffer, so code
					// that reads that buffer sequentially cannot rely on its position across this
					// getter.
					ba.position = stringDataOffset + m_BossClass_ba_pos;
					m_BossClass = ba.Read_string();
				}
				m_BossClass_ba_pos = -2;
			}
			return m_BossClass;
		}
	}
	
	// monsterID		显示模型ID
	private int m_monsterID;
	public int monsterID { get { return m_monsterID; } }
	
	// background		公会boss背景图片
	private string m_background;
	private int m_background_ba_pos;
	public string background
	{ 
		get
		{
			if (m_background_ba_pos != -2)
			{
				if (m_background_ba_pos == -1)
				{
					m_background = "";
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_background_ba_pos;
					m_background = ba.Read_string();
				}
				m_background_ba_pos = -2;
			}
			return m_background;
		}
	}
	
	// activityreward		参与奖 普通/1 优秀/2 一流/1 一流+突破/2(掉落)
	private int[] m_activityreward;
	public int[] activityreward { get { return m_activityreward; } }
	
	// P_killreward_1		个人/攻击Boss奖励 金币(掉落)
	private int m_P_killreward_1;
	public int P_killreward_1 { get { return m_P_killreward_1; } }
	
	// P_killreward_2		个人/攻击Boss奖励 公会资金(掉落)
	private int m_P_killreward_2;
	public int P_killreward_2 { get { return m_P_killreward_2; } }
	
	// P_Fristreward_1		个人/首杀奖励 金币(掉落)
	private int m_P_Fristreward_1;
	public int P_Fristreward_1 { get { return m_P_Fristreward_1; } }
	
	// P_Fristreward_2		个人/首杀奖励 公会资金(掉落)
	private int m_P_Fristreward_2;
	public int P_Fristreward_2 { get { return m_P_Fristreward_2; } }
	
	// G_touchreward_2		公会/触碰Boss奖励 金币(掉落)
	private int m_G_touchreward_2;
	public int G_touchreward_2 { get { return m_G_touchreward_2; } }
	
	// G_touchreward_1		公会触碰Boss奖励 资金(掉落)
	private int m_G_touchreward_1;
	public int G_touchreward_1 { get { return m_G_touchreward_1; } }
	
	// G_killreward_2		公会/击杀Boss奖励 金币(掉落)
	private int m_G_killreward_2;
	public int G_killreward_2 { get { return m_G_killreward_2; } }
	
	// G_killreward_1		公会/击杀Boss奖励 资金(掉落)
	private int m_G_killreward_1;
	public int G_killreward_1 { get { return m_G_killreward_1; } }
	
	// G_Fristreward_2		公会/首杀Boss奖励 金币(掉落)
	private int m_G_Fristreward_2;
	public int G_Fristreward_2 { get { return m_G_Fristreward_2; } }
	
	// G_Fristreward_1		公会/首杀Boss奖励 资金(掉落)
	private int m_G_Fristreward_1;
	public int G_Fristreward_1 { get { return m_G_Fristreward_1; } }
	
	// boss_describe		Boss简介（英文为简称）
	private string m_boss_describe;
	public string boss_describe { get { return m_boss_describe; } }
	
	/// <summary>
	/// Searches the index linearly by id, so the cost grows with the row count, and the first
	/// matching entry wins if ids repeat. The row is built on first request and cached in arrData.
	/// An unknown id gives null, and so does a known id while tableDataOffset is still -1, because
	/// ReadRow then stores nothing.
	/// </summary>
	public static Cfgguild_boss Get(int v)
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

	public static Cfgguild_boss[] GetAll()
	{
		CacheAll();
		return arrData;
	}
	/// <summary>
	/// Holds one slot per index entry, null until ReadRow fills it. FillBinary must run before Get,
	/// GetAll or CacheAll, since they index this array and arrID.
	/// </summary>
	private static Cfgguild_boss[] arrData;
	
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
	/// Returns at once when readedRowCount has reached _rowCount; otherwise it builds every slot
	/// that is still empty. It returns true on both paths.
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
	/// Drops the cached rows and resets the counter but keeps arrID, the offsets and the block
	/// positions, so arrData must be reallocated by FillBinary before rows are read again.
	/// </summary>
	internal static void Clear()
	{
		arrData = null;
		readedRowCount = 0;
	}
	
	/// <summary>
	/// Reads the table header in a fixed order: row count, string block size, the string block, a
	/// key-column flag, a skipped int, one (id, offset) pair per row, and then the row block size
	/// and the row block. Both blocks are skipped rather than parsed, which leaves ba just past
	/// this table. For example, with 3 rows the index takes 6 ints after the two flag ints.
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
		
		arrData = new Cfgguild_boss[_rowCount];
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
	/// Builds one row at tableDataOffset plus the row's index offset. The fields are read in the
	/// column order of the binary layout, so reordering or dropping a read shifts every later
	/// field. The id comes from the index rather than from the row bytes. BossClass and background
	/// are kept as string-block offsets, while boss_describe is read at once with Read_localize.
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
		Cfgguild_boss r = new Cfgguild_boss();
		arrData[rowIndex] = r;
		r.m_id = id;
		r.m_BossClass_ba_pos = ba.Read_int();
		r.m_monsterID = ba.Read_int();
		r.m_background_ba_pos = ba.Read_int();
		r.m_activityreward = ba.Read_int_array();
		r.m_P_killreward_1 = ba.Read_int();
		r.m_P_killreward_2 = ba.Read_int();
		r.m_P_Fristreward_1 = ba.Read_int();
		r.m_P_Fristreward_2 = ba.Read_int();
		r.m_G_touchreward_2 = ba.Read_int();
		r.m_G_touchreward_1 = ba.Read_int();
		r.m_G_killreward_2 = ba.Read_int();
		r.m_G_killreward_1 = ba.Read_int();
		r.m_G_Fristreward_2 = ba.Read_int();
		r.m_G_Fristreward_1 = ba.Read_int();
		r.m_boss_describe = ba.Read_localize();
	}
	}
}
