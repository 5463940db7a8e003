namespace Database{

/// <summary>
/// Level
/// </summary>
public class CfgIndexGrowth
{
	/// <summary>
	/// 文件名
	/// </summary>
	public const string fileName = "IndexGrowth";


	/// <summary>
	/// 存放外部读入的一个表的数据
	/// </summary>
	private static CfgIndexGrowth[] arrData;
	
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
	/// Level
	/// </summary>
	private int m_Level;
	/// <summary>
	/// Level
	/// </summary>
	public int Level
	{
		get { return m_Level;}
	}
	/// <summary>
	/// 战功值
	/// </summary>
	private int m_Index1;
	/// <summary>
	/// 战功值
	/// </summary>
	public int Index1
	{
		get { return m_Index1;}
	}
	/// <summary>
	/// 征讨令
	/// </summary>
	private int m_Index2;
	/// <summary>
	/// 征讨令
	/// </summary>
	public int Index2
	{
		get { return m_Index2;}
	}
	/// <summary>
	/// 体力
	/// </summary>
	private int m_Index3;
	/// <summary>
	/// 体力
	/// </summary>
	public int Index3
	{
		get { return m_Index3;}
	}
	/// <summary>
	/// 采集技能领悟技能点
	/// </summary>
	private int m_Index4;
	/// <summary>
	/// 采集技能领悟技能点
	/// </summary>
	public int Index4
	{
		get { return m_Index4;}
	}
	/// <summary>
	/// 武将榨魂数量
	/// </summary>
	private int m_Index5;
	/// <summary>
	/// 武将榨魂数量
	/// </summary>
	public int Index5
	{
		get { return m_Index5;}
	}
	/// <summary>
	/// 竞技场擂鼓
	/// </summary>
	private int m_Index6;
	/// <summary>
	/// 竞技场擂鼓
	/// </summary>
	public int Index6
	{
		get { return m_Index6;}
	}
	/// <summary>
	/// 玩家最大榨干值
	/// </summary>
	private int m_Index7;
	/// <summary>
	/// 玩家最大榨干值
	/// </summary>
	public int Index7
	{
		get { return m_Index7;}
	}
	/// <summary>
	/// 到达一定等级增加商店交易次数
	/// </summary>
	private int m_Index8;
	/// <summary>
	/// 到达一定等级增加商店交易次数
	/// </summary>
	public int Index8
	{
		get { return m_Index8;}
	}
	/// <summary>
	/// 同样Level增加商店交易次数
	/// </summary>
	private int m_Index9;
	/// <summary>
	/// 同样Level增加商店交易次数
	/// </summary>
	public int Index9
	{
		get { return m_Index9;}
	}
	/// <summary>
	/// 采集总数上限增加采集种类数
	/// </summary>
	private int m_Index10;
	/// <summary>
	/// 采集总数上限增加采集种类数
	/// </summary>
	public int Index10
	{
		get { return m_Index10;}
	}
	/// <summary>
	/// 购买体力次数对其次日采集次数和征讨令次数的影响
	/// </summary>
	private int m_Index11;
	/// <summary>
	/// 购买体力次数对其次日采集次数和征讨令次数的影响
	/// </summary>
	public int Index11
	{
		get { return m_Index11;}
	}
	/// <summary>
	/// 摇钱树VIP每日成长额
	/// </summary>
	private int m_Index12;
	/// <summary>
	/// 摇钱树VIP每日成长额
	/// </summary>
	public int Index12
	{
		get { return m_Index12;}
	}
	/// <summary>
	/// 摇钱树免费基础摇钱数
	/// </summary>
	private int m_Index13;
	/// <summary>
	/// 摇钱树免费基础摇钱数
	/// </summary>
	public int Index13
	{
		get { return m_Index13;}
	}
	/// <summary>
	/// 摇钱树免费成长
	/// </summary>
	private int m_Index14;
	/// <summary>
	/// 摇钱树免费成长
	/// </summary>
	public int Index14
	{
		get { return m_Index14;}
	}
	/// <summary>
	/// 摇钱树免费总金币上限
	/// </summary>
	private int m_Index15;
	/// <summary>
	/// 摇钱树免费总金币上限
	/// </summary>
	public int Index15
	{
		get { return m_Index15;}
	}
	/// <summary>
	/// 摇钱树付费基础摇钱数
	/// </summary>
	private int m_Index16;
	/// <summary>
	/// 摇钱树付费基础摇钱数
	/// </summary>
	public int Index16
	{
		get { return m_Index16;}
	}
	/// <summary>
	/// 摇钱树付费成长
	/// </summary>
	private int m_Index17;
	/// <summary>
	/// 摇钱树付费成长
	/// </summary>
	public int Index17
	{
		get { return m_Index17;}
	}
	/// <summary>
	/// 摇钱树付费总金币上限
	/// </summary>
	private float m_Index18;
	/// <summary>
	/// 摇钱树付费总金币上限
	/// </summary>
	public float Index18
	{
		get { return m_Index18;}
	}
	/// <summary>
	/// 摇钱树提审庞獬
	/// </summary>
	private float m_Index19;
	/// <summary>
	/// 摇钱树提审庞獬
	/// </summary>
	public float Index19
	{
		get { return m_Index19;}
	}
	/// <summary>
	/// 摇钱树神算王庞獬
	/// </summary>
	private float m_Index20;
	/// <summary>
	/// 摇钱树神算王庞獬
	/// </summary>
	public float Index20
	{
		get { return m_Index20;}
	}
	/// <summary>
	/// 摇钱树免费成长的递减系数
	/// </summary>
	private float m_Index21;
	/// <summary>
	/// 摇钱树免费成长的递减系数
	/// </summary>
	public float Index21
	{
		get { return m_Index21;}
	}
	/// <summary>
	/// 摇钱树永久加成ID
	/// </summary>
	private int m_Index22;
	/// <summary>
	/// 摇钱树永久加成ID
	/// </summary>
	public int Index22
	{
		get { return m_Index22;}
	}
	/// <summary>
	/// 摇钱树永久加成上限（1代表100%）
	/// </summary>
	private float m_Index23;
	/// <summary>
	/// 摇钱树永久加成上限（1代表100%）
	/// </summary>
	public float Index23
	{
		get { return m_Index23;}
	}
	/// <summary>
	/// 摇钱树永久加成递减系数
	/// </summary>
	private float m_Index24;
	/// <summary>
	/// 摇钱树永久加成递减系数
	/// </summary>
	public float Index24
	{
		get { return m_Index24;}
	}
	/// <summary>
	/// 摇钱树临时加成ID
	/// </summary>
	private int m_Index25;
	/// <summary>
	/// 摇钱树临时加成ID
	/// </summary>
	public int Index25
	{
		get { return m_Index25;}
	}
	/// <summary>
	/// 摇钱树临时加成上限（1代表100%）
	/// </summary>
	private float m_Index26;
	/// <summary>
	/// 摇钱树临时加成上限（1代表100%）
	/// </summary>
	public float Index26
	{
		get { return m_Index26;}
	}
	/// <summary>
	/// 摇钱树临时加成递减系数
	/// </summary>
	private float m_Index27;
	/// <summary>
	/// 摇钱树临时加成递减系数
	/// </summary>
	public float Index27
	{
		get { return m_Index27;}
	}
	/// <summary>
	/// 冶炼基础时间（秒）
	/// </summary>
	private float m_Index28;
	/// <summary>
	/// 冶炼基础时间（秒）
	/// </summary>
	public float Index28
	{
		get { return m_Index28;}
	}
	/// <summary>
	/// 特殊冶炼基础时间（秒）
	/// </summary>
	private float m_Index29;
	/// <summary>
	/// 特殊冶炼基础时间（秒）
	/// </summary>
	public float Index29
	{
		get { return m_Index29;}
	}
	/// <summary>
	/// 制作符石的时间（秒）
	/// </summary>
	private float m_Index30;
	/// <summary>
	/// 制作符石的时间（秒）
	/// </summary>
	public float Index30
	{
		get { return m_Index30;}
	}
	/// <summary>
	/// 消灭npc时间（秒）
	/// </summary>
	private float m_Index31;
	/// <summary>
	/// 消灭npc时间（秒）
	/// </summary>
	public float Index31
	{
		get { return m_Index31;}
	}
	/// <summary>
	/// 战斗时间（秒）
	/// </summary>
	private float m_Index32;
	/// <summary>
	/// 战斗时间（秒）
	/// </summary>
	public float Index32
	{
		get { return m_Index32;}
	}
	/// <summary>
	/// 冶炼消耗金币基础值
	/// </summary>
	private float m_Index33;
	/// <summary>
	/// 冶炼消耗金币基础值
	/// </summary>
	public float Index33
	{
		get { return m_Index33;}
	}
	/// <summary>
	/// 冶炼消耗金币Level差距
	/// </summary>
	private float m_Index34;
	/// <summary>
	/// 冶炼消耗金币Level差距
	/// </summary>
	public float Index34
	{
		get { return m_Index34;}
	}
	/// <summary>
	/// 特殊冶炼消耗金币基础值
	/// </summary>
	private float m_Index35;
	/// <summary>
	/// 特殊冶炼消耗金币基础值
	/// </summary>
	public float Index35
	{
		get { return m_Index35;}
	}
	/// <summary>
	/// 特殊资源冶炼消耗金币Level差距
	/// </summary>
	private float m_Index36;
	/// <summary>
	/// 特殊资源冶炼消耗金币Level差距
	/// </summary>
	public float Index36
	{
		get { return m_Index36;}
	}
	/// <summary>
	/// NPC掉落资源基础量PLUS
	/// </summary>
	private float m_Index37;
	/// <summary>
	/// NPC掉落资源基础量PLUS
	/// </summary>
	public float Index37
	{
		get { return m_Index37;}
	}
	/// <summary>
	/// 每日NPC掉落资源基础量PLUS
	/// </summary>
	private float m_Index38;
	/// <summary>
	/// 每日NPC掉落资源基础量PLUS
	/// </summary>
	public float Index38
	{
		get { return m_Index38;}
	}
	/// <summary>
	/// 每日NPC掉落资源浮动PLUS
	/// </summary>
	private float m_Index39;
	/// <summary>
	/// 每日NPC掉落资源浮动PLUS
	/// </summary>
	public float Index39
	{
		get { return m_Index39;}
	}
	/// <summary>
	/// 每日NPC掉落金币PLUS
	/// </summary>
	private float m_Index40;
	/// <summary>
	/// 每日NPC掉落金币PLUS
	/// </summary>
	public float Index40
	{
		get { return m_Index40;}
	}
	/// <summary>
	/// 竞技场战斗失败获得金币
	/// </summary>
	private float m_Index41;
	/// <summary>
	/// 竞技场战斗失败获得金币
	/// </summary>
	public float Index41
	{
		get { return m_Index41;}
	}
	/// <summary>
	/// 塔防战斗失败获得金币
	/// </summary>
	private float m_Index42;
	/// <summary>
	/// 塔防战斗失败获得金币
	/// </summary>
	public float Index42
	{
		get { return m_Index42;}
	}
	/// <summary>
	/// 塔防战斗积分获得金币
	/// </summary>
	private float m_Index43;
	/// <summary>
	/// 塔防战斗积分获得金币
	/// </summary>
	public float Index43
	{
		get { return m_Index43;}
	}
	/// <summary>
	/// 武将运功庞獬
	/// </summary>
	private float m_Index44;
	/// <summary>
	/// 武将运功庞獬
	/// </summary>
	public float Index44
	{
		get { return m_Index44;}
	}
	/// <summary>
	/// NPC掉落资源浮动PLUS
	/// </summary>
	private float m_Index45;
	/// <summary>
	/// NPC掉落资源浮动PLUS
	/// </summary>
	public float Index45
	{
		get { return m_Index45;}
	}
	/// <summary>
	/// 坐骑经验道具的经验参数
	/// </summary>
	private float m_Index46;
	/// <summary>
	/// 坐骑经验道具的经验参数
	/// </summary>
	public float Index46
	{
		get { return m_Index46;}
	}
	/// <summary>
	/// 战盟金库每日管家提供资源PLUS
	/// </summary>
	private int m_Index47;
	/// <summary>
	/// 战盟金库每日管家提供资源PLUS
	/// </summary>
	public int Index47
	{
		get { return m_Index47;}
	}
	/// <summary>
	/// 行商商人随机资源上限PLUS
	/// </summary>
	private int m_Index48;
	/// <summary>
	/// 行商商人随机资源上限PLUS
	/// </summary>
	public int Index48
	{
		get { return m_Index48;}
	}
	/// <summary>
	/// 行商最大游历时长
	/// </summary>
	private int m_Index49;
	/// <summary>
	/// 行商最大游历时长
	/// </summary>
	public int Index49
	{
		get { return m_Index49;}
	}
	/// <summary>
	/// 游历获得战盟资源基础
	/// </summary>
	private int m_Index50;
	/// <summary>
	/// 游历获得战盟资源基础
	/// </summary>
	public int Index50
	{
		get { return m_Index50;}
	}
	/// <summary>
	/// 游历获得战盟资源游历上限调整
	/// </summary>
	private int m_Index51;
	/// <summary>
	/// 游历获得战盟资源游历上限调整
	/// </summary>
	public int Index51
	{
		get { return m_Index51;}
	}
	/// <summary>
	/// 竞技场排名第1电影场次
	/// </summary>
	private int m_Index52;
	/// <summary>
	/// 竞技场排名第1电影场次
	/// </summary>
	public int Index52
	{
		get { return m_Index52;}
	}
	/// <summary>
	/// 塔防君主镜场次
	/// </summary>
	private int m_Index53;
	/// <summary>
	/// 塔防君主镜场次
	/// </summary>
	public int Index53
	{
		get { return m_Index53;}
	}
	/// <summary>
	/// 是否镜像奖励
	/// </summary>
	private int m_Index54;
	/// <summary>
	/// 是否镜像奖励
	/// </summary>
	public int Index54
	{
		get { return m_Index54;}
	}
	/// <summary>
	/// 副本镜像奖励场次
	/// </summary>
	private int m_Index55;
	/// <summary>
	/// 副本镜像奖励场次
	/// </summary>
	public int Index55
	{
		get { return m_Index55;}
	}
	/// <summary>
	/// 副本娱乐场次
	/// </summary>
	private int m_Index56;
	/// <summary>
	/// 副本娱乐场次
	/// </summary>
	public int Index56
	{
		get { return m_Index56;}
	}
	/// <summary>
	/// 摇钱树娱乐场次
	/// </summary>
	private int m_Index57;
	/// <summary>
	/// 摇钱树娱乐场次
	/// </summary>
	public int Index57
	{
		get { return m_Index57;}
	}
	/// <summary>
	/// 竞技场擂鼓电影场次
	/// </summary>
	private int m_Index58;
	/// <summary>
	/// 竞技场擂鼓电影场次
	/// </summary>
	public int Index58
	{
		get { return m_Index58;}
	}
	/// <summary>
	/// 摇钱树金条金币电影场次
	/// </summary>
	private int m_Index59;
	/// <summary>
	/// 摇钱树金条金币电影场次
	/// </summary>
	public int Index59
	{
		get { return m_Index59;}
	}
	/// <summary>
	/// 冶炼电影场次
	/// </summary>
	private int m_Index60;
	/// <summary>
	/// 冶炼电影场次
	/// </summary>
	public int Index60
	{
		get { return m_Index60;}
	}
	/// <summary>
	/// 消灭符石电影场次
	/// </summary>
	private int m_Index61;
	/// <summary>
	/// 消灭符石电影场次
	/// </summary>
	public int Index61
	{
		get { return m_Index61;}
	}
	/// <summary>
	/// 挑战副本电影场次
	/// </summary>
	private int m_Index62;
	/// <summary>
	/// 挑战副本电影场次
	/// </summary>
	public int Index62
	{
		get { return m_Index62;}
	}
	/// <summary>
	/// VIP12庞獬
	/// </summary>
	private int m_Index620;
	/// <summary>
	/// VIP12庞獬
	/// </summary>
	public int Index620
	{
		get { return m_Index620;}
	}
	/// <summary>
	/// 非VIP成长庞獬
	/// </summary>
	private int m_Index63;
	/// <summary>
	/// 非VIP成长庞獬
	/// </summary>
	public int Index63
	{
		get { return m_Index63;}
	}
	/// <summary>
	/// 体练营2号怪物体力
	/// </summary>
	private int m_Index64;
	/// <summary>
	/// 体练营2号怪物体力
	/// </summary>
	public int Index64
	{
		get { return m_Index64;}
	}
	/// <summary>
	/// 势力奖励增幅
	/// </summary>
	private int m_Index65;
	/// <summary>
	/// 势力奖励增幅
	/// </summary>
	public int Index65
	{
		get { return m_Index65;}
	}
	/// <summary>
	/// 体练营体力成长
	/// </summary>
	private int m_Index66;
	/// <summary>
	/// 体练营体力成长
	/// </summary>
	public int Index66
	{
		get { return m_Index66;}
	}
	/// <summary>
	/// 竞技场几级开放会客厅活动奖励
	/// </summary>
	private int m_Index67;
	/// <summary>
	/// 竞技场几级开放会客厅活动奖励
	/// </summary>
	public int Index67
	{
		get { return m_Index67;}
	}
	/// <summary>
	/// 竞技场战斗失败每级获得战功奖励
	/// </summary>
	private int m_Index68;
	/// <summary>
	/// 竞技场战斗失败每级获得战功奖励
	/// </summary>
	public int Index68
	{
		get { return m_Index68;}
	}
	/// <summary>
	/// 体力奖励二次确认开始等级
	/// </summary>
	private int m_Index69;
	/// <summary>
	/// 体力奖励二次确认开始等级
	/// </summary>
	public int Index69
	{
		get { return m_Index69;}
	}
	/// <summary>
	/// NPC掉落一般资源庞獬
	/// </summary>
	private int m_Index70;
	/// <summary>
	/// NPC掉落一般资源庞獬
	/// </summary>
	public int Index70
	{
		get { return m_Index70;}
	}
	/// <summary>
	/// NPC掉落特殊资源庞獬
	/// </summary>
	private int m_Index71;
	/// <summary>
	/// NPC掉落特殊资源庞獬
	/// </summary>
	public int Index71
	{
		get { return m_Index71;}
	}
	/// <summary>
	/// NPC掉落一般资源最大值庞獬（单个NPC最大值）
	/// </summary>
	private int m_Index72;
	/// <summary>
	/// NPC掉落一般资源最大值庞獬（单个NPC最大值）
	/// </summary>
	public int Index72
	{
		get { return m_Index72;}
	}
	/// <summary>
	/// NPC掉落特殊资源最大值庞獬（单个NPC最大值）
	/// </summary>
	private int m_Index73;
	/// <summary>
	/// NPC掉落特殊资源最大值庞獬（单个NPC最大值）
	/// </summary>
	public int Index73
	{
		get { return m_Index73;}
	}
	/// <summary>
	/// NPC掉落金币庞獬
	/// </summary>
	private int m_Index74;
	/// <summary>
	/// NPC掉落金币庞獬
	/// </summary>
	public int Index74
	{
		get { return m_Index74;}
	}
	/// <summary>
	/// NPC掉落金币最大值庞獬（单个NPC最大值）
	/// </summary>
	private int m_Index75;
	/// <summary>
	/// NPC掉落金币最大值庞獬（单个NPC最大值）
	/// </summary>
	public int Index75
	{
		get { return m_Index75;}
	}
	/// <summary>
	/// 摇钱树VIP等级差距
	/// </summary>
	private int m_Index76;
	/// <summary>
	/// 摇钱树VIP等级差距
	/// </summary>
	public int Index76
	{
		get { return m_Index76;}
	}
	/// <summary>
	/// 摇钱树几倍庞獬
	/// </summary>
	private int m_Index77;
	/// <summary>
	/// 摇钱树几倍庞獬
	/// </summary>
	public int Index77
	{
		get { return m_Index77;}
	}
	/// <summary>
	/// 神算子庞獬
	/// </summary>
	private int m_Index78;
	/// <summary>
	/// 神算子庞獬
	/// </summary>
	public int Index78
	{
		get { return m_Index78;}
	}
	/// <summary>
	/// 摇钱树永久加成增值庞獬
	/// </summary>
	private int m_Index79;
	/// <summary>
	/// 摇钱树永久加成增值庞獬
	/// </summary>
	public int Index79
	{
		get { return m_Index79;}
	}
	/// <summary>
	/// 摇钱树临时加成增值庞獬
	/// </summary>
	private int m_Index80;
	/// <summary>
	/// 摇钱树临时加成增值庞獬
	/// </summary>
	public int Index80
	{
		get { return m_Index80;}
	}
	/// <summary>
	/// 摇钱树金钱百分比上次庞獬
	/// </summary>
	private int m_Index81;
	/// <summary>
	/// 摇钱树金钱百分比上次庞獬
	/// </summary>
	public int Index81
	{
		get { return m_Index81;}
	}
	/// <summary>
	/// 摇钱树金钱百分比加权庞獬
	/// </summary>
	private int m_Index82;
	/// <summary>
	/// 摇钱树金钱百分比加权庞獬
	/// </summary>
	public int Index82
	{
		get { return m_Index82;}
	}
	/// <summary>
	/// 摇钱树金钱百分比最高倍数庞獬
	/// </summary>
	private int m_Index83;
	/// <summary>
	/// 摇钱树金钱百分比最高倍数庞獬
	/// </summary>
	public int Index83
	{
		get { return m_Index83;}
	}
	/// <summary>
	/// 摇钱树金钱百分比Level差距庞獬
	/// </summary>
	private int m_Index84;
	/// <summary>
	/// 摇钱树金钱百分比Level差距庞獬
	/// </summary>
	public int Index84
	{
		get { return m_Index84;}
	}
	/// <summary>
	/// 神算王摇钱倍数庞獬
	/// </summary>
	private int m_Index85;
	/// <summary>
	/// 神算王摇钱倍数庞獬
	/// </summary>
	public int Index85
	{
		get { return m_Index85;}
	}
	/// <summary>
	/// 神算王摇钱倍数因子庞獬
	/// </summary>
	private int m_Index86;
	/// <summary>
	/// 神算王摇钱倍数因子庞獬
	/// </summary>
	public int Index86
	{
		get { return m_Index86;}
	}
	/// <summary>
	/// 冶炼时间Level差距庞獬
	/// </summary>
	private int m_Index87;
	/// <summary>
	/// 冶炼时间Level差距庞獬
	/// </summary>
	public int Index87
	{
		get { return m_Index87;}
	}
	/// <summary>
	/// 冶炼金币Level差距庞獬
	/// </summary>
	private int m_Index88;
	/// <summary>
	/// 冶炼金币Level差距庞獬
	/// </summary>
	public int Index88
	{
		get { return m_Index88;}
	}
	/// <summary>
	/// 冶炼获得资源数量Level差距庞獬
	/// </summary>
	private int m_Index89;
	/// <summary>
	/// 冶炼获得资源数量Level差距庞獬
	/// </summary>
	public int Index89
	{
		get { return m_Index89;}
	}
	/// <summary>
	/// 特殊资源时间Level差距庞獬
	/// </summary>
	private int m_Index90;
	/// <summary>
	/// 特殊资源时间Level差距庞獬
	/// </summary>
	public int Index90
	{
		get { return m_Index90;}
	}
	/// <summary>
	/// 特殊资源金币Level差距庞獬
	/// </summary>
	private int m_Index91;
	/// <summary>
	/// 特殊资源金币Level差距庞獬
	/// </summary>
	public int Index91
	{
		get { return m_Index91;}
	}
	/// <summary>
	/// 特殊资源数量Level差距庞獬
	/// </summary>
	private int m_Index92;
	/// <summary>
	/// 特殊资源数量Level差距庞獬
	/// </summary>
	public int Index92
	{
		get { return m_Index92;}
	}
	/// <summary>
	/// 资源战利品数量庞獬
	/// </summary>
	private int m_Index93;
	/// <summary>
	/// 资源战利品数量庞獬
	/// </summary>
	public int Index93
	{
		get { return m_Index93;}
	}
	/// <summary>
	/// 资源战利品时间庞獬
	/// </summary>
	private int m_Index94;
	/// <summary>
	/// 资源战利品时间庞獬
	/// </summary>
	public int Index94
	{
		get { return m_Index94;}
	}
	/// <summary>
	/// 资源战利品符石庞獬
	/// </summary>
	private int m_Index95;
	/// <summary>
	/// 资源战利品符石庞獬
	/// </summary>
	public int Index95
	{
		get { return m_Index95;}
	}
	/// <summary>
	/// 资源战利品金币庞獬
	/// </summary>
	private int m_Index96;
	/// <summary>
	/// 资源战利品金币庞獬
	/// </summary>
	public int Index96
	{
		get { return m_Index96;}
	}
	/// <summary>
	/// 资源战利品Level差距庞獬
	/// </summary>
	private int m_Index97;
	/// <summary>
	/// 资源战利品Level差距庞獬
	/// </summary>
	public int Index97
	{
		get { return m_Index97;}
	}
	/// <summary>
	/// 特殊资源战利品数量庞獬
	/// </summary>
	private int m_Index98;
	/// <summary>
	/// 特殊资源战利品数量庞獬
	/// </summary>
	public int Index98
	{
		get { return m_Index98;}
	}
	/// <summary>
	/// 特殊资源战利品时间庞獬
	/// </summary>
	private int m_Index99;
	/// <summary>
	/// 特殊资源战利品时间庞獬
	/// </summary>
	public int Index99
	{
		get { return m_Index99;}
	}
	/// <summary>
	/// 特殊资源战利品符石庞獬
	/// </summary>
	private int m_Index100;
	/// <summary>
	/// 特殊资源战利品符石庞獬
	/// </summary>
	public int Index100
	{
		get { return m_Index100;}
	}
	/// <summary>
	/// 特殊资源战利品金币庞獬
	/// </summary>
	private int m_Index101;
	/// <summary>
	/// 特殊资源战利品金币庞獬
	/// </summary>
	public int Index101
	{
		get { return m_Index101;}
	}
	/// <summary>
	/// 特殊资源战利品Level差距庞獬
	/// </summary>
	private int m_Index102;
	/// <summary>
	/// 特殊资源战利品Level差距庞獬
	/// </summary>
	public int Index102
	{
		get { return m_Index102;}
	}
	/// <summary>
	/// 经验精华战声望庞獬
	/// </summary>
	private int m_Index103;
	/// <summary>
	/// 经验精华战声望庞獬
	/// </summary>
	public int Index103
	{
		get { return m_Index103;}
	}
	/// <summary>
	/// 经验精华战经验计算差距Level1
	/// </summary>
	private int m_Index104;
	/// <summary>
	/// 经验精华战经验计算差距Level1
	/// </summary>
	public int Index104
	{
		get { return m_Index104;}
	}
	/// <summary>
	/// 经验精华体力庞獬
	/// </summary>
	private int m_Index105;
	/// <summary>
	/// 经验精华体力庞獬
	/// </summary>
	public int Index105
	{
		get { return m_Index105;}
	}
	/// <summary>
	/// 经验精华Level平衡
	/// </summary>
	private int m_Index106;
	/// <summary>
	/// 经验精华Level平衡
	/// </summary>
	public int Index106
	{
		get { return m_Index106;}
	}
	/// <summary>
	/// 战斗经验比例庞獬
	/// </summary>
	private int m_Index107;
	/// <summary>
	/// 战斗经验比例庞獬
	/// </summary>
	public int Index107
	{
		get { return m_Index107;}
	}
	/// <summary>
	/// 经验精华战战斗经验计算差距Level2
	/// </summary>
	private int m_Index108;
	/// <summary>
	/// 经验精华战战斗经验计算差距Level2
	/// </summary>
	public int Index108
	{
		get { return m_Index108;}
	}
	/// <summary>
	/// 景元榨气上限1
	/// </summary>
	private int m_Energy_limit1;
	/// <summary>
	/// 景元榨气上限1
	/// </summary>
	public int Energy_limit1
	{
		get { return m_Energy_limit1;}
	}
	/// <summary>
	/// 景元榨气上限2
	/// </summary>
	private int m_Energy_limit2;
	/// <summary>
	/// 景元榨气上限2
	/// </summary>
	public int Energy_limit2
	{
		get { return m_Energy_limit2;}
	}

	/// <summary>
	/// 通过Id返回一行数据
	/// </summary>
	/// <param name="v"> integer，Id</param>
	/// <returns></returns>
	public static CfgIndexGrowth Get (int v)
	{
		// This is a linear scan over the ids in file order. If an id appears twice, the first row
		// wins and the later one can only be reached through GetAll.
		for (int i = 0; i < _rowCount; i++)
		{
			if (arrID[i] == v)
			{
				// A null slot means the row has not been decoded yet. It is decoded once, and
				// later calls return the same instance.
				if (arrData[i] == null) 
				{
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
				return arrData [i];
			}
		}
		// An unknown level returns null. So does any level when FillBinary has not run, because
		// _rowCount is then 0.
		return null;
	}

	/// <summary>
	/// 返回所有行
	/// </summary>
	/// <returns></returns>
	public static CfgIndexGrowth [] GetAll ()
	{
		// Decoding first means every slot is filled before the array is handed out. The caller
		// gets the live array, not a copy.
		CacheAll();
		return arrData;
	}


	/// <summary>
	/// 把所有没有读的行进行读取。当所有行都已经被读过，直接返回true
	/// </summary>
	/// <returns>所有行数据都成功读入</returns>
	public static bool CacheAll()
	{
		// readedRowCount rises once per decoded row. When it reaches _rowCount every slot has been
		// filled and the scan is skipped.
		if (readedRowCount >= _rowCount ) return true;
		
		for (int i = 0; i < _rowCount; i++)
		{
			if (arrData[i] == null)
			{
				ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
		}
		// This returns true even when ReadRow bailed out early, leaving slots null.
		return true;
	}
	
	/// <summary>
	/// 清除，以便重新读取一遍
	/// </summary>
	internal static void Clear()
	{
		// After this, FillBinary has to run again before Get, GetAll or CacheAll are used, because
		// they index arrData without a null check.
		arrData = null;
		readedRowCount = 0;
	}
	
	/// <summary>
	/// 从文件流中读取一个表的全部数据，第一个指针数组从Id列取数据，指向文件流的每一行的数据段。具体值读到专有对象里进行
	/// </summary>
	/// <param name="ba">2进字节数组，从文件流中读入后，按表的格式直接转成2进制字节数组类型</param>
	internal static void FillBinary(ByteArray ba)
	{
		// The header fields must be read in exactly this order: row count, string block, key
		// header, (id, offset) pairs, row block.
		_rowCount = ba.Read_int ();
		int stringDataLength = ba.Read_int();
		// String block start, stored for string columns. This table reads none itself, but the
		// block must still be skipped to reach the key header.
		stringDataOffset = ba.position;
		ba.position += stringDataLength;
		// Only the flag is kept. The detail value that follows is read so the cursor moves past
		// it, because the index pairs start right after it.
		hasKeyColumn = (ba.Read_int() == 1);
		int keyColumnDetail = ba.Read_int();

		// All three arrays share one index i. The id, byte offset and decoded row for a given row
		// always sit at the same position.
		arrID = new int [_rowCount];
		arrRowDataPosition = new int [_rowCount];
		arrData = new CfgIndexGrowth [_rowCount];

		
		// Each pair is the row's key plus its byte offset relative to tableDataOffset. Rows are
		// not decoded here; ReadRow decodes them on first access.
		for (int i = 0; i < _rowCount; i++)
		{
			arrID[i] = ba.Read_int();
			arrRowDataPosition[i] = ba.Read_int();
		}

		// This records where row bodies start and then skips them. The shared buffer is left just
		// past this table, so the next table's FillBinary can continue from there.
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
		// -1 means FillBinary never ran. The slot is then left null and is not counted.
		if (tableDataOffset == -1) return;
		
		// This is counted before decoding, so CacheAll's early exit depends on every call reaching
		// this point exactly once per slot.
		readedRowCount ++;
		
		// This moves the position of the shared buffer. Any other reader of ConfigManager.baAll
		// must set its own position before reading.
		ByteArray ba = ConfigManager.baAll;
		// Example: with tableDataOffset 5000 and a row offset of 0, the first column is read at
		// byte 5000.
		ba.position = tableDataOffset + dataPosition;
		
		CfgIndexGrowth temp = new CfgIndexGrowth();
		arrData[rowIndex] = temp;
		
		// The key column is not stored in the row body. It comes from the index pair instead.
		temp.m_Level = (int)id;
		// The order and types of the reads below must match the column layout of the file exactly.
		// A swapped or missing read shifts every later field. Index18 through Index46 mix float
		// and int columns, so the type matters as well as the position.
		temp.m_Index1 = (int)ba.Read_int();
		temp.m_Index2 = (int)ba.Read_int();
		temp.m_Index3 = (int)ba.Read_int();
		temp.m_Index4 = (int)ba.Read_int();
		temp.m_Index5 = (int)ba.Read_int();
		temp.m_Index6 = (int)ba.Read_int();
		temp.m_Index7 = (int)ba.Read_int();
		temp.m_Index8 = (int)ba.Read_int();
		temp.m_Index9 = (int)ba.Read_int();
		temp.m_Index10 = (int)ba.Read_int();
		temp.m_Index11 = (int)ba.Read_int();
		temp.m_Index12 = (int)ba.Read_int();
		temp.m_Index13 = (int)ba.Read_int();
		temp.m_Index14 = (int)ba.Read_int();
		temp.m_Index15 = (int)ba.Read_int();
		temp.m_Index16 = (int)ba.Read_int();
		temp.m_Index17 = (int)ba.Read_int();
		temp.m_Index18 = (float)ba.Read_float();
		temp.m_Index19 = (float)ba.Read_float();
		temp.m_Index20 = (float)ba.Read_float();
		temp.m_Index21 = (float)ba.Read_float();
		temp.m_Index22 = (int)ba.Read_int();
		temp.m_Index23 = (float)ba.Read_float();
		temp.m_Index24 = (float)ba.Read_float();
		temp.m_Index25 = (int)ba.Read_int();
		temp.m_Index26 = (float)ba.Read_float();
		temp.m_Index27 = (float)ba.Read_float();
		temp.m_Index28 = (float)ba.Read_float();
		temp.m_Index29 = (float)ba.Read_float();
		temp.m_Index30 = (float)ba.Read_float();
		temp.m_Index31 = (float)ba.Read_float();
		temp.m_Index32 = (float)ba.Read_float();
		temp.m_Index33 = (float)ba.Read_float();
		temp.m_Index34 = (float)ba.Read_float();
		temp.m_Index35 = (float)ba.Read_float();
		temp.m_Index36 = (float)ba.Read_float();
		temp.m_Index37 = (float)ba.Read_float();
		temp.m_Index38 = (float)ba.Read_float();
		temp.m_Index39 = (float)ba.Read_float();
		temp.m_Index40 = (float)ba.Read_float();
		temp.m_Index41 = (float)ba.Read_float();
		temp.m_Index42 = (float)ba.Read_float();
		temp.m_Index43 = (float)ba.Read_float();
		temp.m_Index44 = (float)ba.Read_float();
		temp.m_Index45 = (float)ba.Read_float();
		temp.m_Index46 = (float)ba.Read_float();
		temp.m_Index47 = (int)ba.Read_int();
		temp.m_Index48 = (int)ba.Read_int();
		temp.m_Index49 = (int)ba.Read_int();
		temp.m_Index50 = (int)ba.Read_int();
		temp.m_Index51 = (int)ba.Read_int();
		temp.m_Index52 = (int)ba.Read_int();
		temp.m_Index53 = (int)ba.Read_int();
		temp.m_Index54 = (int)ba.Read_int();
		temp.m_Index55 = (int)ba.Read_int();
		temp.m_Index56 = (int)ba.Read_int();
		temp.m_Index57 = (int)ba.Read_int();
		temp.m_Index58 = (int)ba.Read_int();
		temp.m_Index59 = (int)ba.Read_int();
		temp.m_Index60 = (int)ba.Read_int();
		temp.m_Index61 = (int)ba.Read_int();
		temp.m_Index62 = (int)ba.Read_int();
		// Index620 is stored between Index62 and Index63 in the file, so it must be read here and
		// not in numeric order.
		temp.m_Index620 = (int)ba.Read_int();
		temp.m_Index63 = (int)ba.Read_int();
		temp.m_Index64 = (int)ba.Read_int();
		temp.m_Index65 = (int)ba.Read_int();
		temp.m_Index66 = (int)ba.Read_int();
		temp.m_Index67 = (int)ba.Read_int();
		temp.m_Index68 = (int)ba.Read_int();
		temp.m_Index69 = (int)ba.Read_int();
		temp.m_Index70 = (int)ba.Read_int();
		temp.m_Index71 = (int)ba.Read_int();
		temp.m_Index72 = (int)ba.Read_int();
		temp.m_Index73 = (int)ba.Read_int();
		temp.m_Index74 = (int)ba.Read_int();
		temp.m_Index75 = (int)ba.Read_int();
		temp.m_Index76 = (int)ba.Read_int();
		temp.m_Index77 = (int)ba.Read_int();
		temp.m_Index78 = (int)ba.Read_int();
		temp.m_Index79 = (int)ba.Read_int();
		temp.m_Index80 = (int)ba.Read_int();
		temp.m_Index81 = (int)ba.Read_int();
		temp.m_Index82 = (int)ba.Read_int();
		temp.m_Index83 = (int)ba.Read_int();
		temp.m_Index84 = (int)ba.Read_int();
		temp.m_Index85 = (int)ba.Read_int();
		temp.m_Index86 = (int)ba.Read_int();
		temp.m_Index87 = (int)ba.Read_int();
		temp.m_Index88 = (int)ba.Read_int();
		temp.m_Index89 = (int)ba.Read_int();
		temp.m_Index90 = (int)ba.Read_int();
		temp.m_Index91 = (int)ba.Read_int();
		temp.m_Index92 = (int)ba.Read_int();
		temp.m_Index93 = (int)ba.Read_int();
		temp.m_Index94 = (int)ba.Read_int();
		temp.m_Index95 = (int)ba.Read_int();
		temp.m_Index96 = (int)ba.Read_int();
		temp.m_Index97 = (int)ba.Read_int();
		temp.m_Index98 = (int)ba.Read_int();
		temp.m_Index99 = (int)ba.Read_int();
		temp.m_Index100 = (int)ba.Read_int();
		temp.m_Index101 = (int)ba.Read_int();
		temp.m_Index102 = (int)ba.Read_int();
		temp.m_Index103 = (int)ba.Read_int();
		temp.m_Index104 = (int)ba.Read_int();
		temp.m_Index105 = (int)ba.Read_int();
		temp.m_Index106 = (int)ba.Read_int();
		temp.m_Index107 = (int)ba.Read_int();
		temp.m_Index108 = (int)ba.Read_int();
		// These are the last two columns of a row. Reading past them would run into the next row's
		// bytes.
		temp.m_Energy_limit1 = (int)ba.Read_int();
		temp.m_Energy_limit2 = (int)ba.Read_int();
}
	

}

}
