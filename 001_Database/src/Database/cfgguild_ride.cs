/// <summary>
/// 公会载具表
/// </summary>
using UnityEngine;

namespace Database
{
	public class Cfgguild_ride
	{
	public const string fileName = "guild_ride";
	
	/// <summary>
	/// Tracks how many rows have been built. When it reaches _rowCount, CacheAll returns without
	/// scanning arrData.
	/// </summary>
	private static int readedRowCount = 0;
	
	// RowData
	// id		载具id
	private int m_id;
	public int id { get { return m_id; } }
	
	// level		载具使用的建筑计算等级(就是要多少级的建筑才能解锁使用的意思)
	private int m_level;
	public int level { get { return m_level; } }
	
	// npcId		载具NPCId
	private int m_npcId;
	public int npcId { get { return m_npcId; } }
	
	// open		默认开启
	private int m_open;
	public int open { get { return m_open; } }
	
	// costType		消耗道具类型
	private int m_costType;
	public int costType { get { return m_costType; } }
	
	// costValue		消耗道具数量
	private int m_costValue;
	public int costValue { get { return m_costValue; } }
	
	// playerMax		最大载客
	private int m_playerMax;
	public int playerMax { get { return m_playerMax; } }
	
	// maintain		维护时间
	private int m_maintain;
	public int maintain { get { return m_maintain; } }
	
	// upgrade		研究时间
	private int m_upgrade;
	public int upgrade { get { return m_upgrade; } }
	
	// upgradePower		研究战力
	private int m_upgradePower;
	public int upgradePower { get { return m_upgradePower; } }
	
	// timeBegin		可使用时间段开始值
	private int[] m_timeBegin;
	public int[] timeBegin { get { return m_timeBegin; } }
	
	// timeEnd		可使用时间段结束值
	private int[] m_timeEnd;
	public int[] timeEnd { get { return m_timeEnd; } }
	
	// timeMin		维护刷新时间
	private int m_timeMin;
	public int timeMin { get { return m_timeMin; } }
	
	// timeMax		必须使用时间段
	private int m_timeMax;
	public int timeMax { get { return m_timeMax; } }
	
	// buffID		骑乘BUFFID
	private int m_buffID;
	public int buffID { get { return m_buffID; } }
	
	// des		载具描述
	private string m_des;
	public string des { get { return m_des; } }
	
	// rewardDes		描述奖励显示
	private string m_rewardDes;
	public string rewardDes { get { return m_rewardDes; } }
	
	// weapon_hiden		隐藏武器
	private int m_weapon_hiden;
	public int weapon_hiden { get { return m_weapon_hiden; } }
	
	// playspeed		动作播放倍率
	private float m_playspeed;
	public float playspeed { get { return m_playspeed; } }
	
	// animation_1		待机动作
	private int m_animation_1;
	public int animation_1 { get { return m_animation_1; } }
	
	// name		载具名称
	private string m_name;
	public string name { get { return m_name; } }
	
	// background		Map_UI中显示的图片路径
	private string m_background;
	/// <summary>
	/// background is the only lazily decoded column in this table. This field holds its
	/// string-block offset, where -1 means empty and -2 means the text is already stored in
	/// m_background.
	/// </summary>
	private int m_background_ba_pos;
	public string background
	{ 
		get
		{
			// For example, a stored offset of 0 reads at stringDataOffset itself. After that the
			// offset becomes -2, and this row no longer touches the buffer for background.
			if (m_background_ba_pos != -2)
			{
				if (m_background_ba_pos == -1)
				{
					m_background = "";
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					// The read position in ConfigManager.baAll is overwritten here, so any caller
					// in the middle of a sequential read of that buffer loses its place.
					ba.position = stringDataOffset + m_background_ba_pos;
					m_background = ba.Read_string();
				}
				m_background_ba_pos = -2;
			}
			return m_background;
		}
	}
	
	// camera		镜头范围（N*3）
	private float[][] m_camera;
	public float[][] camera { get { return m_camera; } }
	
	// guild_contribution		公会贡献（3*3）
	private float[][] m_guild_contribution;
	public float[][] guild_contribution { get { return m_guild_contribution; } }
	
	/// <summary>
	/// Linear scan of arrID for the requested id. A hit builds the row on first use and caches it,
	/// and a miss returns null. If ids repeat, only the first matching entry is ever returned.
	/// </summary>
	public static Cfgguild_ride Get(int v)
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

	public static Cfgguild_ride[] GetAll()
	{
		CacheAll();
		return arrData;
	}
	/// <summary>
	/// This array is parallel to arrID and arrRowDataPosition: slot i holds the built row for index
	/// entry i, or null if it has not been read yet.
	/// </summary>
	private static Cfgguild_ride[] arrData;
	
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
	/// Fills every empty slot so that GetAll can hand out a complete array. The readedRowCount
	/// check avoids rescanning once all rows have been built.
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
	/// Only the row objects and the counter are discarded. The index arrays remain, but arrData is
	/// null until FillBinary allocates it again.
	/// </summary>
	internal static void Clear()
	{
		arrData = null;
		readedRowCount = 0;
	}
	
	/// <summary>
	/// Reads the header in stored order: row count, string block size and bytes, the key-column
	/// flag, a skipped int, the (id, offset) pairs, and then the row block size and bytes. It
	/// records the start of each block and moves ba past both, so the next table's header follows.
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
		
		arrData = new Cfgguild_ride[_rowCount];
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
	/// Decodes one row from its offset in the row block. The reads follow the stored column order
	/// exactly, so a column added or removed in the data needs the same change here, or every later
	/// field is misread. Text columns use Read_localize except background, which stays an offset
	/// until its getter runs.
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
		Cfgguild_ride r = new Cfgguild_ride();
		arrData[rowIndex] = r;
		r.m_id = id;
		r.m_level = ba.Read_int();
		r.m_npcId = ba.Read_int();
		r.m_open = ba.Read_int();
		r.m_costType = ba.Read_int();
		r.m_costValue = ba.Read_int();
		r.m_playerMax = ba.Read_int();
		r.m_maintain = ba.Read_int();
		r.m_upgrade = ba.Read_int();
		r.m_upgradePower = ba.Read_int();
		r.m_timeBegin = ba.Read_int_array();
		r.m_timeEnd = ba.Read_int_array();
		r.m_timeMin = ba.Read_int();
		r.m_timeMax = ba.Read_int();
		r.m_buffID = ba.Read_int();
		r.m_des = ba.Read_localize();
		r.m_rewardDes = ba.Read_localize();
		r.m_weapon_hiden = ba.Read_int();
		r.m_playspeed = ba.Read_float();
		r.m_animation_1 = ba.Read_int();
		r.m_name = ba.Read_localize();
		// Only the offset is stored here. The text is decoded on the first access to background,
		// using stringDataOffset.
		r.m_background_ba_pos = ba.Read_int();
		// camera and guild_contribution are read as jagged float arrays by Read_float_array_2d and
		// are not checked for shape.
		r.m_camera = ba.Read_float_array_2d();
		r.m_guild_contribution = ba.Read_float_array_2d();
	}
	}
}
