namespace Database{

using System.Collections.Generic;

/// <summary>
/// 以id为key
/// </summary>
public class Cfgitem
{
	/// <summary>
	/// 文件名
	/// </summary>
	public const string fileName = "item";


	/// <summary>
	/// 存放外部读入的一个表的数据
	/// </summary>
	private static Cfgitem[] arrData;
	
	private static int _rowCount = 0;
	/// <summary>
	/// 第一维数组的有效行数
	/// </summary>
	public static int rowCount
	{
		get{return _rowCount;}
	}
	
	private static bool hasKeyColumn = false;
	private static int[] arrID ;
	private static int[] arrRowDataPosition;
	/// <summary>
	/// ID
	/// </summary>
	private int m_id;
	/// <summary>
	/// ID
	/// </summary>
	public int id
	{
		get { return m_id;}
	}
	/// <summary>
	/// 名称
	/// </summary>
	private string m_name;
	/// <summary>
	/// 名称
	/// </summary>
	public string name
	{
		get { return m_name;}
	}
	/// <summary>
	/// 描述
	/// </summary>
	private string m_desc;
	/// <summary>
	/// 描述
	/// </summary>
	public string desc
	{
		get { return m_desc;}
	}
	/// <summary>
	/// 物品获得方式
	/// </summary>
	private string m_product;
	/// <summary>
	/// 物品获得方式
	/// </summary>
	public string product
	{
		get { return m_product;}
	}
	/// <summary>
	/// 图标路径
	/// </summary>
	private int m_iconPath;
	/// <summary>
	/// 图标路径
	/// </summary>
	public int iconPath
	{
		get { return m_iconPath;}
	}
	/// <summary>
	/// 叠加上限
	/// </summary>
	private int m_maxAmount;
	/// <summary>
	/// 叠加上限
	/// </summary>
	public int maxAmount
	{
		get { return m_maxAmount;}
	}
	/// <summary>
	/// 物品品质
	/// </summary>
	private int m_quality;
	/// <summary>
	/// 物品品质
	/// </summary>
	public int quality
	{
		get { return m_quality;}
	}
	/// <summary>
	/// 道具类型（1-6）
	/// </summary>
	private int m_itemType;
	/// <summary>
	/// 道具类型（1-6）
	/// </summary>
	public int itemType
	{
		get { return m_itemType;}
	}
	/// <summary>
	/// 道具详细类型
	/// </summary>
	private int m_detailedType;
	/// <summary>
	/// 道具详细类型
	/// </summary>
	public int detailedType
	{
		get { return m_detailedType;}
	}
	/// <summary>
	/// 是否任务道具
	/// </summary>
	private int m_isQuestItem;
	/// <summary>
	/// 是否任务道具
	/// </summary>
	public int isQuestItem
	{
		get { return m_isQuestItem;}
	}
	/// <summary>
	/// 使用效果；点击空白格为2
	/// </summary>
	private int m_useType;
	/// <summary>
	/// 使用效果；点击空白格为2
	/// </summary>
	public int useType
	{
		get { return m_useType;}
	}
	/// <summary>
	/// 使用效果参数1（分解=战盟资源ID，添加金币，符石，随机礼包=礼包ID，这三种类型需要手动在效果参数4上填写值）
	/// </summary>
	private int m_useParam1;
	/// <summary>
	/// 使用效果参数1（分解=战盟资源ID，添加金币，符石，随机礼包=礼包ID，这三种类型需要手动在效果参数4上填写值）
	/// </summary>
	public int useParam1
	{
		get { return m_useParam1;}
	}
	/// <summary>
	/// 使用效果参数2（战利品类型=战利品道具类型）
	/// </summary>
	private int m_useParam2;
	/// <summary>
	/// 使用效果参数2（战利品类型=战利品道具类型）
	/// </summary>
	public int useParam2
	{
		get { return m_useParam2;}
	}
	/// <summary>
	/// 使用效果参数3（战利品类型=获得时间）
	/// </summary>
	private float m_useParam3;
	/// <summary>
	/// 使用效果参数3（战利品类型=获得时间）
	/// </summary>
	public float useParam3
	{
		get { return m_useParam3;}
	}
	/// <summary>
	/// 使用效果参数4
	/// </summary>
	private int m_useParam4;
	/// <summary>
	/// 使用效果参数4
	/// </summary>
	public int useParam4
	{
		get { return m_useParam4;}
	}
	/// <summary>
	/// 完全消耗的使用数量
	/// </summary>
	private int m_useMaxCount;
	/// <summary>
	/// 完全消耗的使用数量
	/// </summary>
	public int useMaxCount
	{
		get { return m_useMaxCount;}
	}
	/// <summary>
	/// 跳入所需LV
	/// </summary>
	private int m_level;
	/// <summary>
	/// 跳入所需LV
	/// </summary>
	public int level
	{
		get { return m_level;}
	}
	/// <summary>
	/// 跳入职业要求
	/// </summary>
	private int m_usePlayerClass;
	/// <summary>
	/// 跳入职业要求
	/// </summary>
	public int usePlayerClass
	{
		get { return m_usePlayerClass;}
	}
	/// <summary>
	/// 出售价格
	/// </summary>
	private int m_price;
	/// <summary>
	/// 出售价格
	/// </summary>
	public int price
	{
		get { return m_price;}
	}
	/// <summary>
	/// 使用物品CD分组
	/// </summary> 
	private int m_cdGroup;
	/// <summary>
	/// 使用物品CD分组
	/// </summary> 
	public int cdGroup
	{
		get { return m_cdGroup;}
	}
	/// <summary>
	/// 使用物品每日可使用次数组
	/// </summary>
	private int m_dailyCountGroup;
	/// <summary>
	/// 使用物品每日可使用次数组
	/// </summary>
	public int dailyCountGroup
	{
		get { return m_dailyCountGroup;}
	}
	/// <summary>
	/// 有效期（秒）
	/// </summary>
	private int m_usefulLife;
	/// <summary>
	/// 有效期（秒）
	/// </summary>
	public int usefulLife
	{
		get { return m_usefulLife;}
	}
	/// <summary>
	/// 是否保存日志
	/// </summary>
	private int m_needSaveLog;
	/// <summary>
	/// 是否保存日志
	/// </summary>
	public int needSaveLog
	{
		get { return m_needSaveLog;}
	}
	/// <summary>
	/// 是否使用弹出框
	/// </summary>
	private int m_operate;
	/// <summary>
	/// 是否使用弹出框
	/// </summary>
	public int operate
	{
		get { return m_operate;}
	}
	/// <summary>
	/// 是否使用浮字
	/// </summary>
	private int m_needBrodcast;
	/// <summary>
	/// 是否使用浮字
	/// </summary>
	public int needBrodcast
	{
		get { return m_needBrodcast;}
	}
	/// <summary>
	/// 战争模式是否能使用
	/// </summary>
	private int m_needwar;
	/// <summary>
	/// 战争模式是否能使用
	/// </summary>
	public int needwar
	{
		get { return m_needwar;}
	}
	/// <summary>
	/// 是否宝箱
	/// </summary>
	private int m_baozhu;
	/// <summary>
	/// 是否宝箱
	/// </summary>
	public int baozhu
	{
		get { return m_baozhu;}
	}
	/// <summary>
	/// 次数
	/// </summary>
	private int m_baozhunumber;
	/// <summary>
	/// 次数
	/// </summary>
	public int baozhunumber
	{
		get { return m_baozhunumber;}
	}
	/// <summary>
	/// 使用音效
	/// </summary>
	private string m_baozhusound;
	/// <summary>
	/// 使用音效
	/// </summary>
	private int m_baozhusound_ba_pos;
	/// <summary>
	/// 使用音效
	/// </summary>
	public string baozhusound
	{
		get
		{
			// -2 marks the value as already resolved, so the pool is read at most once per row. -1
			// means no value and gives "". Any other value is an offset: with stringDataOffset 300
			// and a position of 24, the read happens at byte 324.
			if(m_baozhusound_ba_pos != -2)
			{
				if(m_baozhusound_ba_pos == -1)
				{
					m_baozhusound = "";
				}
				else
				{
					// This moves the shared buffer position. Anyone reading from baAll afterwards
					// must set its own position first.
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_baozhusound_ba_pos;
					m_baozhusound = ba.Read_string ();
				}
				m_baozhusound_ba_pos = -2;
			}
			return m_baozhusound;
		}
	}
	/// <summary>
	/// 是否跳转
	/// </summary>
	private int m_UseJumpPage;
	/// <summary>
	/// 是否跳转
	/// </summary>
	public int UseJumpPage
	{
		get { return m_UseJumpPage;}
	}
	/// <summary>
	/// 使用音效
	/// </summary>
	private string m_usesound;
	/// <summary>
	/// 使用音效
	/// </summary>
	private int m_usesound_ba_pos;
	/// <summary>
	/// 使用音效
	/// </summary>
	public string usesound
	{
		get
		{
			// This uses the same sentinels as baozhusound: -2 for resolved, -1 for empty, anything
			// else as an offset into the string pool.
			if(m_usesound_ba_pos != -2)
			{
				if(m_usesound_ba_pos == -1)
				{
					m_usesound = "";
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					ba.position = stringDataOffset + m_usesound_ba_pos;
					m_usesound = ba.Read_string ();
				}
				m_usesound_ba_pos = -2;
			}
			return m_usesound;
		}
	}
	/// <summary>
	/// 金钱条形象
	/// </summary>
	private string m_txt;
	/// <summary>
	/// 金钱条形象
	/// </summary>
	public string txt
	{
		get { return m_txt;}
	}
	/// <summary>
	/// 是否直接使用
	/// </summary>
	private int m_UseStraightway;
	/// <summary>
	/// 是否直接使用
	/// </summary>
	public int UseStraightway
	{
		get { return m_UseStraightway;}
	}
	/// <summary>
	/// 售出判定
	/// </summary>
	private int m_Selljudge;
	/// <summary>
	/// 售出判定
	/// </summary>
	public int Selljudge
	{
		get { return m_Selljudge;}
	}
	/// <summary>
	/// UI关联
	/// </summary>
	private int[][] m_Relation_UI;
	/// <summary>
	/// UI关联
	/// </summary>
	public int[][] Relation_UI
	{
		get { return m_Relation_UI;}
	}
	/// <summary>
	/// 是否跳复选框
	/// </summary>
	private int m_check_box;
	/// <summary>
	/// 是否跳复选框
	/// </summary>
	public int check_box
	{
		get { return m_check_box;}
	}
	/// <summary>
	/// 跳转复选框名称
	/// </summary>
	private string m_check_box_text;
	/// <summary>
	/// 跳转复选框名称
	/// </summary>
	public string check_box_text
	{
		get { return m_check_box_text;}
	}
	/// <summary>
	/// 快速使用是否判定
	/// </summary>
	private int m_quickuse;
	/// <summary>
	/// 快速使用是否判定
	/// </summary>
	public int quickuse
	{
		get { return m_quickuse;}
	}
	/// <summary>
	/// 是否弹出框
	/// </summary>
	private int m_showpanel;
	/// <summary>
	/// 是否弹出框
	/// </summary>
	public int showpanel
	{
		get { return m_showpanel;}
	}

	/// <summary>
	/// 通过Id返回一行数据
	/// </summary>
	/// <param name="v"> integer，Id</param>
	/// <returns></returns>
	public static Cfgitem Get (int v)
	{
		// Linear scan. Rows are decoded one at a time, so this only adds a row to dictCfg when
		// that row is fetched.
		for (int i = 0; i < _rowCount; i++)
		{
			if (arrID[i] == v)
			{
				if (arrData[i] == null) 
				{
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
				return arrData [i];
			}
		}
		return null;
	}

	/// <summary>
	/// 返回所有行
	/// </summary>
	/// <returns></returns>
	public static Cfgitem [] GetAll ()
	{
		CacheAll();
		return arrData;
	}


	/// <summary>
	/// 把所有没有读的行进行读取。当所有行都已经被读过，直接返回true
	/// </summary>
	/// <returns>所有行数据都成功读入</returns>
	public static bool CacheAll()
	{
		// Once every row is decoded, ParseEx has already run for each one, so dictCfg is complete.
		if (readedRowCount >= _rowCount ) return true;
		
		for (int i = 0; i < _rowCount; i++)
		{
			if (arrData[i] == null)
			{
				ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
		}
		return true;
	}
	
	/// <summary>
	/// 清除，以便重新读取一遍
	/// </summary>
	internal static void Clear()
	{
		arrData = null;
		readedRowCount = 0;
		// dictCfg is static and would otherwise keep rows from the previous load.
		ClearEx ();
	}
	
	/// <summary>
	/// 从文件流中读取一个表的全部数据，第一个指针数组从Id列取数据，指向文件流的每一行的数据段。具体值读到专有对象里进行
	/// </summary>
	/// <param name="ba">2进字节数组，从文件流中读入后，按表的格式直接转成2进制字节数组类型</param>
	internal static void FillBinary(ByteArray ba)
	{
		_rowCount = ba.Read_int ();
		int stringDataLength = ba.Read_int();
		// The offset of the string pool. The lazy sound-path getters add each field's stored
		// position to this value.
		stringDataOffset = ba.position;
		ba.position += stringDataLength;
		// Only the flag is kept. The detail value that follows is read so the cursor reaches the
		// index pairs.
		hasKeyColumn = (ba.Read_int() == 1);
		int keyColumnDetail = ba.Read_int();

		arrID = new int [_rowCount];
		arrRowDataPosition = new int [_rowCount];
		arrData = new Cfgitem [_rowCount];

		
		for (int i = 0; i < _rowCount; i++)
		{
			arrID[i] = ba.Read_int();
			arrRowDataPosition[i] = ba.Read_int();
		}

		// Row bodies are skipped here, and ReadRow seeks back into them later by offset.
		int tableDataLength = ba.Read_int();
		tableDataOffset = ba.position;
		ba.position += tableDataLength;
	}

	/// <summary>
	/// 从文件流中读取一行的正文数据，由索引调用的对象自身成员所读
	/// </summary>
	/// <param name="rowIndex">行号,0开始</param>
	private static void ReadRow(int rowIndex)
	{
		ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
	}
	
	private static int readedRowCount = 0;

	private static int tableDataOffset = -1;
	private static int stringDataOffset = -1;
	/// <summary>
	/// 从读入的文件流中，读入一行，为一个对象赋值，不调用则不需读出文件流已产生该行数据
	/// </summary>
	/// <param name="id">字段名为Id的索引</param>
	/// <param name="rowIndex">Id在arrID的下标，用来给arrData赋值</param>
	/// <param name="dataPosition">相对文件流某表的起始偏移，debug版用Id求得</param>
	private static void ReadRow(int id, int rowIndex, int dataPosition)
	{
		// If FillBinary never ran, the row stays null and ParseEx is not called.
		if (tableDataOffset == -1) return;
		
		readedRowCount ++;
		
		ByteArray ba = ConfigManager.baAll;
		ba.position = tableDataOffset + dataPosition;
		
		Cfgitem temp = new Cfgitem();
		arrData[rowIndex] = temp;
		

		temp.m_id = (int)id;
		// Localized text columns are read inline, so their bytes are part of the row body. This is
		// unlike the two sound columns, which store only a position into the string pool.
		temp.m_name = ba.Read_localize();
		temp.m_desc = ba.Read_localize();
		temp.m_product = ba.Read_localize();
		temp.m_iconPath = (int)ba.Read_int();
		temp.m_maxAmount = (int)ba.Read_int();
		temp.m_quality = (int)ba.Read_int();
		temp.m_itemType = (int)ba.Read_int();
		temp.m_detailedType = (int)ba.Read_int();
		temp.m_isQuestItem = (int)ba.Read_int();
		temp.m_useType = (int)ba.Read_int();
		temp.m_useParam1 = (int)ba.Read_int();
		temp.m_useParam2 = (int)ba.Read_int();
		temp.m_useParam3 = (float)ba.Read_float();
		temp.m_useParam4 = (int)ba.Read_int();
		temp.m_useMaxCount = (int)ba.Read_int();
		temp.m_level = (int)ba.Read_int();
		temp.m_usePlayerClass = (int)ba.Read_int();
		temp.m_price = (int)ba.Read_int();
		temp.m_cdGroup = (int)ba.Read_int();
		temp.m_dailyCountGroup = (int)ba.Read_int();
		temp.m_usefulLife = (int)ba.Read_int();
		temp.m_needSaveLog = (int)ba.Read_int();
		temp.m_operate = (int)ba.Read_int();
		temp.m_needBrodcast = (int)ba.Read_int();
		temp.m_needwar = (int)ba.Read_int();
		temp.m_baozhu = (int)ba.Read_int();
		temp.m_baozhunumber = (int)ba.Read_int();
		// This stores a position into the string pool, not text. The string is read the first time
		// baozhusound is accessed.
		temp.m_baozhusound_ba_pos = (int)ba.Read_int();
		temp.m_UseJumpPage = (int)ba.Read_int();
		temp.m_usesound_ba_pos = (int)ba.Read_int();
		temp.m_txt = ba.Read_localize();
		temp.m_UseStraightway = (int)ba.Read_int();
		temp.m_Selljudge = (int)ba.Read_int();
		// This is a variable-length field. Every read after it depends on Read_int_array_2d
		// consuming exactly its own bytes.
		temp.m_Relation_UI = ba.Read_int_array_2d();
		temp.m_check_box = (int)ba.Read_int();
		temp.m_check_box_text = ba.Read_localize();
		temp.m_quickuse = (int)ba.Read_int();
		temp.m_showpanel = (int)ba.Read_int();

		// This must run after all columns are read, because _ItemJump uses m_Relation_UI.
		ParseEx(temp);
}

	/// <summary>
	/// The key is the id, and the value is the first decoded row with that id. ClearEx empties it.
	/// </summary>
	private static Dictionary<int, Cfgitem> dictCfg = new Dictionary<int,Cfgitem>();
	
	private int[,] m_itemJump;
	//程序添加的跳转指向
	public int[,] ItemJump
	{
		get { return m_itemJump;}
	}
	
	//:控制加载后要执行的的函数
	internal static void _ItemJump(Cfgitem data)
	{
		if (data == null) return;
		
		// This builds one jump row of three columns per Relation_UI entry. An entry with fewer
		// than three values leaves its row as zeros. Example: Relation_UI {{1,2,3},{4}} gives
		// {{1,2,3},{0,0,0}}.
		int count = data.m_Relation_UI.Length;
		data.m_itemJump = new int[count, 3];
		for (int i = 0; i < count; i++)
		{
			if (data.m_Relation_UI[i].Length >= 3)
			{
				data.m_itemJump[i, 0] = data.m_Relation_UI[i][0];
				data.m_itemJump[i, 1] = data.m_Relation_UI[i][1];
				data.m_itemJump[i, 2] = data.m_Relation_UI[i][2];
			}
		}
	}
	//:追加解析
	static void ParseEx(Cfgitem data)
	{
		//:追加解析
		_ItemJump (data);
		
		// A duplicate id keeps the row that was decoded first, without raising an exception.
		if(!dictCfg.ContainsKey(data.m_id))
		{
			dictCfg.Add(data.m_id, data);
		}
	}

	//:追加清空
	static void ClearEx()
	{
		dictCfg.Clear();
	}
	
	public static Cfgitem GetFromDict(int id)
	{
		// CacheAll always returns true here, so this guard never returns null. What it does is
		// make sure every row has gone through ParseEx before the lookup.
		if(!CacheAll())return null;
		
		if(dictCfg.ContainsKey(id))
		{
			return dictCfg[id];
		}
		return null;
	}
	
	//:扩展方法
	public static List<Cfgitem> GetByType(int type)
	{
		// Decoding every row first is needed because the loop below reads arrData[i].itemType
		// without checking for null.
		CacheAll();
		
		List<Cfgitem> retList = new List<Cfgitem>();
		
		// The result keeps the file's row order. If no row matches, it is an empty list rather
		// than null.
		for(int i=0; i< _rowCount;i++)
		{
			if(arrData[i].itemType == type)
			{
				retList.Add(arrData[i]);
			}
		}
		
		return retList;
	}

	/// <summary>
	/// Item ids of the currencies shown as items (as ItemManagement.GetWealthyItemId gives them).
	/// </summary>
	public enum eIDType
	{
		GUILD_CONTRIBUTION = 13,
	}
}

}
