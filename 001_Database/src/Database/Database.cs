/*
 * Loads game configuration tables from one shared binary buffer and serves each row as a read-only
 * object that is decoded on first use. For every table, FillBinary walks the table's header,
 * records where its string block and row data start, and fills parallel arrays of row keys and row
 * offsets without decoding any row. Get, GetAll, CacheAll and GetSubItems then decode rows on
 * demand through ReadRow, which seeks ConfigManager.baAll to the table's data offset plus the
 * row's offset and reads the columns in a fixed order. All table state is static per class, and
 * every decode, along with the lazy string getters in Cfgbusiness, moves the position of the one
 * shared buffer. FillBinary therefore has to run before any lookup, and a lookup started in the
 * middle of another decode would disturb that decode's position. CfgbussyItemTree also groups its
 * decoded rows into a static dictionary keyed by order / 10.
 */
namespace Database
{
/// <summary>
/// 跑马灯公告
/// </summary>
public partial class CfgBuffAnnounce {
    public const string fileName = "BuffAnnounce";
    /// <summary>
    /// One slot per row, in the same order as arrID. A slot stays null until ReadRow decodes that
    /// row, so null here means not yet read, not missing.
    /// </summary>
    static CfgBuffAnnounce[] arrData;
    static int _rowCount;
    static bool hasKeyColumn;
    /// <summary>
    /// Key of each row in file order. Get scans this array linearly, so a lookup costs up to
    /// rowCount comparisons, and with duplicate keys the first match wins.
    /// </summary>
    static int[] arrID;
    /// <summary>
    /// Offset of each row's data relative to tableDataOffset, parallel to arrID.
    /// </summary>
    static int[] arrRowDataPosition;
    private int m_Id; 
    /// <summary>
    /// int 0
    /// </summary>
    public int Id { get { return m_Id; } }
    private int m_msg_target; 
    /// <summary>
    /// int 0
    /// 1自己 2对方 3第三方
    /// </summary>
    public int msg_target { get { return m_msg_target; } }
    private int m_Msg_time; 
    /// <summary>
    /// int 0
    /// 动态化数据   0为不循环 1为进入后显示在必要的时间比租后消失
    /// </summary>
    public int Msg_time { get { return m_Msg_time; } }
    private string m_Msg_1; 
    /// <summary>
    /// string &quot;&quot;
    /// 暂停15秒后自己的主角受击增益buff时发布
    /// </summary>
    public string Msg_1 { get { return m_Msg_1; } }
    private int m_ShowTime_1; 
    /// <summary>
    /// int 0
    /// 频道0表示该频道不显示
    /// </summary>
    public int ShowTime_1 { get { return m_ShowTime_1; } }
    private string m_Msg_2; 
    /// <summary>
    /// string &quot;&quot;
    /// 被引导后的15秒后发布 延迟15秒
    /// </summary>
    public string Msg_2 { get { return m_Msg_2; } }
    private int m_ShowTime_2; 
    /// <summary>
    /// int 0
    /// 频道0表示该频道不显示
    /// </summary>
    public int ShowTime_2 { get { return m_ShowTime_2; } }
    private string m_Msg_4; 
    /// <summary>
    /// string &quot;&quot;
    /// n表示生风头XX和激光瞄准器同时，N为其他任意值 buff栏同名buff叠加GM生成技能同名buff叠加done
    /// </summary>
    public string Msg_4 { get { return m_Msg_4; } }
    private int m_ShowTime_4; 
    /// <summary>
    /// int 0
    /// 频道0表示该频道不显示
    /// </summary>
    public int ShowTime_4 { get { return m_ShowTime_4; } }
    /// <summary>
    /// 根据ID获取数据
    /// </summary>
    public static CfgBuffAnnounce Get(int v)
    {
        // Linear search over the keys. A matching row that is still undecoded is read now and
        // kept, so a second Get for the same key returns the same instance.
        for(int i = 0; i<_rowCount; i++) {
            if (arrID[i] == v) {
                if (arrData[i] == null) {
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
                return arrData[i];
            }
        }
        // Reached for an unknown key and also whenever rowCount is zero.
        return null;
    }
    
    /// <summary>
    /// 获取全部
    /// </summary>
    public static CfgBuffAnnounce[] GetAll() {
        // Returns the cache array itself rather than a copy, so writing into it changes what later
        // Get calls return.
        CacheAll();
        return arrData;
    }
    
    /// <summary>
    /// 总共有多少行
    /// </summary>
    public static int rowCount { get { return _rowCount; } }
    /// <summary>
    /// Counts decoded rows. CacheAll compares it with rowCount to skip its scan once every row has
    /// been read.
    /// </summary>
    static int readedRowCount = 0;
    /// <summary>
    /// Stays -1 until FillBinary runs. ReadRow treats -1 as not loaded and returns without creating
    /// a row, which leaves Get returning a null slot.
    /// </summary>
    static int tableDataOffset = -1;
    /// <summary>
    /// Start of this table's string block inside the shared buffer, recorded by FillBinary.
    /// </summary>
    static int stringDataOffset = -1;

    /// <summary>
    /// 获取全部
    /// </summary>
    public static bool CacheAll() {
        // Once readedRowCount reaches rowCount every slot is filled, so the loop is skipped. With
        // rowCount 0 this returns at once.
        if (readedRowCount >= _rowCount) return true;
        // The loop decodes only the slots that are still null, so rows already fetched through Get
        // are neither read again nor counted twice.
        for(int i = 0; i<_rowCount; i++) {
            if (arrData[i] == null) {
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
        }
        // Every shown path returns true, so the result says nothing about how many rows were
        // decoded.
        return true;
    }
    
    /// <summary>
    /// Drops the decoded rows and resets the counter. Keys, offsets and tableDataOffset are kept.
    /// Get and CacheAll index arrData, so FillBinary has to rebuild it before either one is used
    /// again.
    /// </summary>
    internal static void Clear() {
        arrData = null;
        readedRowCount = 0;
    }
    
    /// <summary>
    /// Parses one table's header from ba and leaves ba positioned just past the table's data, so
    /// the next table can be read from the same stream. Layout: row count, string block length,
    /// string block, key flag, one ignored int, rowCount pairs of (key, row offset), data length,
    /// data block.
    /// </summary>
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        int stringLength = ba.Read_int();
        // The string block starts right after the first two header ints. Here its start is
        // remembered and its contents are skipped, so strings can later be reached by offset.
        stringDataOffset = ba.position;
        ba.position += stringLength;
        // Reads the key-column flag, then reads one more int and discards it so that the position
        // lands on the key table.
        hasKeyColumn = ba.Read_int() == 1;
        ba.Read_int();
        // All three arrays are sized from the header row count. No row is decoded at this point.
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new CfgBuffAnnounce[_rowCount];
        // Each entry is a key followed by its row offset. For example, rowCount 2 consumes four
        // ints in the order id0, pos0, id1, pos1.
        for(int i = 0; i < _rowCount; ++i) {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }
        int dataLength = ba.Read_int();
        // Rows are addressed from here. For example, tableDataOffset 184 with a row offset of 20
        // puts that row at 204. Skipping dataLength moves ba onto whatever follows this table.
        tableDataOffset = ba.position;
        ba.position += dataLength;
    }

    /// <summary>
    /// Convenience overload that looks up the key and offset for a row index.
    /// </summary>
    static void ReadRow(int rowIndex) {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }
    
    /// <summary>
    /// Decodes one row into its cache slot. The counter is bumped before any field is read, and Get
    /// and CacheAll call this only for null slots, so through them each row is counted once.
    /// </summary>
    static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        // Before FillBinary has run there is no data offset, so nothing is created and the slot
        // stays null.
        if (tableDataOffset == -1) return;
        readedRowCount++;
        // Seeks the shared buffer, so any position another reader left on it is lost.
        ByteArray ba = ConfigManager.baAll;
        ba.position = tableDataOffset + dataPosition;
        CfgBuffAnnounce item = new CfgBuffAnnounce();
        // The row object is stored in its slot before its fields are filled.
        arrData[rowIndex] = item;
        // The key comes from the index table, not from the row bytes.
        item.m_Id = id;
        // Columns are read strictly in schema order. Adding, removing or reordering a column means
        // changing this sequence to match the binary, or every later field is misread.
        item.m_msg_target = ba.Read_int();
        item.m_Msg_time = ba.Read_int();
        item.m_Msg_1 = ba.Read_localize();
        item.m_ShowTime_1 = ba.Read_int();
        item.m_Msg_2 = ba.Read_localize();
        item.m_ShowTime_2 = ba.Read_int();
        item.m_Msg_4 = ba.Read_localize();
        item.m_ShowTime_4 = ba.Read_int();
    }
}
}
namespace Database
{
/// <summary>
/// 商业化活动表
/// </summary>
public partial class Cfgbusiness {
    public const string fileName = "business";
    /// <summary>
    /// Decoded rows in file order; null until a row is read.
    /// </summary>
    static Cfgbusiness[] arrData;
    static int _rowCount;
    static bool hasKeyColumn;
    static int[] arrID;
    static int[] arrRowDataPosition;
    private int m_ID; 
    /// <summary>
    /// int 0
    /// 商业化活动
    /// </summary>
    public int ID { get { return m_ID; } }
    /// <summary>
    /// Cached text for the lazily read column. It is meaningful only once m_platform_item_ID_ba_pos
    /// has become -2.
    /// </summary>
    private string m_platform_item_ID; 
    /// <summary>
    /// string &quot;&quot;
    /// 平台商品
    /// </summary>
    public string platform_item_ID { 
        // The position field has three states: -2 means already resolved, -1 means empty string,
        // and any other value is an offset into the string block. For example, with
        // stringDataOffset 108 and position 12 the text is read at 120, and the position then
        // becomes -2 so later calls skip the buffer.
        get { 
            if (m_platform_item_ID_ba_pos != -2) {
                if (m_platform_item_ID_ba_pos == -1) m_platform_item_ID = "";
                else {
                    ByteArray ba = ConfigManager.baAll;
                    // Moves the shared buffer's position, so calling this getter while a row is
                    // being decoded would throw that decode off.
                    ba.position = stringDataOffset + m_platform_item_ID_ba_pos;
                    m_platform_item_ID = ba.Read_string();
                }
                m_platform_item_ID_ba_pos = -2;
            }
            return m_platform_item_ID; 
        } 
    }
    /// <summary>
    /// Set by ReadRow to the raw offset for this column, and overwritten with -2 after the first
    /// get.
    /// </summary>
    private int m_platform_item_ID_ba_pos;
    private string m_name; 
    /// <summary>
    /// string &quot;&quot;
    /// 活动名称
    /// </summary>
    public string name { get { return m_name; } }
    private string m_des; 
    /// <summary>
    /// string &quot;&quot;
    /// 活动描述
    /// </summary>
    public string des { get { return m_des; } }
    private string m_pic; 
    /// <summary>
    /// string array
    /// 图片
    /// </summary>
    public string pic { 
        // Uses the same three-state lazy read as platform_item_ID, and returns one string read
        // from the string block.
        get { 
            if (m_pic_ba_pos != -2) {
                if (m_pic_ba_pos == -1) m_pic = "";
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
    /// <summary>
    /// Raw string-block offset for pic; follows the same -1 / -2 convention.
    /// </summary>
    private int m_pic_ba_pos;
    private int m_activityType; 
    /// <summary>
    /// int 0
    /// 1top5惊喜礼包（按ID排序取前5） 2runeword惊喜礼包（优先取runeword类型的，如果没有类型按ID排序取前5） 3点卡礼包（按id,同时一个活动内只显示一个点卡，优先级2>1>3展示，其他过滤） 4折扣礼包 5限时礼包（除活动类型外，同一个活动类型按ID排序最小的显示）6QQ会员礼包7秒杀款礼包（一个活动内只显示一个）101限时icon 102新开礼包icon 103商城礼包（商城类型的活动） 104无冷却的免费礼包（相当于活动方式1）
    /// </summary>
    public int activityType { get { return m_activityType; } }
    private int m_isAlonePay; 
    /// <summary>
    /// int 0
    /// 独立计费 0不表示活动类型，血包专用 1常规 2运营 3 叠币
    /// </summary>
    public int isAlonePay { get { return m_isAlonePay; } }
    private int m_resetclaimNumType; 
    /// <summary>
    /// int 0
    /// 活动刷新方式 0活动结束刷新
    /// </summary>
    public int resetclaimNumType { get { return m_resetclaimNumType; } }
    private int m_label; 
    /// <summary>
    /// int 0
    /// 标签字段由后台配置时组成： -末尾0表示普通活动 -末尾1表示10元活动 -末尾2表示20元活动 -末尾3表示200元活动
    /// </summary>
    public int label { get { return m_label; } }
    private int m_claimRmb; 
    /// <summary>
    /// int 0
    /// 购买价格
    /// </summary>
    public int claimRmb { get { return m_claimRmb; } }
    private int m_claimRecharge; 
    /// <summary>
    /// int 0
    /// 领取需要充值不能大于0
    /// </summary>
    public int claimRecharge { get { return m_claimRecharge; } }
    private int m_claimConsumeType; 
    /// <summary>
    /// int 0
    /// 花费货币类型
    /// </summary>
    public int claimConsumeType { get { return m_claimConsumeType; } }
    private int m_claimConsume; 
    /// <summary>
    /// int 0
    /// 领取消耗
    /// </summary>
    public int claimConsume { get { return m_claimConsume; } }
    private int m_claimNum; 
    /// <summary>
    /// int 0
    /// 可领取次数，-1代表无限次
    /// </summary>
    public int claimNum { get { return m_claimNum; } }
    private int m_claimIsBuy; 
    /// <summary>
    /// int 0
    /// 购买次数共享 0不会 1会
    /// </summary>
    public int claimIsBuy { get { return m_claimIsBuy; } }
    private int m_claimVip; 
    /// <summary>
    /// int 0
    /// 领取最低Vip
    /// </summary>
    public int claimVip { get { return m_claimVip; } }
    private int m_claimLevel; 
    /// <summary>
    /// int 0
    /// 领取最低玩家等级
    /// </summary>
    public int claimLevel { get { return m_claimLevel; } }
    private int m_rewardCoinType; 
    /// <summary>
    /// int 0
    /// 额外赠送奖励
    /// </summary>
    public int rewardCoinType { get { return m_rewardCoinType; } }
    private int m_rewardCoinNum; 
    /// <summary>
    /// int 0
    /// 额外赠送奖励
    /// </summary>
    public int rewardCoinNum { get { return m_rewardCoinNum; } }
    private int m_rewardItemId; 
    /// <summary>
    /// int 0
    /// 额外赠送奖励
    /// </summary>
    public int rewardItemId { get { return m_rewardItemId; } }
    private int m_item1; 
    /// <summary>
    /// int 0
    /// 礼包物品1
    /// </summary>
    public int item1 { get { return m_item1; } }
    private int m_num1; 
    /// <summary>
    /// int 0
    /// 礼包物品1数量
    /// </summary>
    public int num1 { get { return m_num1; } }
    private int m_item2; 
    /// <summary>
    /// int 0
    /// 礼包物品2
    /// </summary>
    public int item2 { get { return m_item2; } }
    private int m_num2; 
    /// <summary>
    /// int 0
    /// 礼包物品2数量
    /// </summary>
    public int num2 { get { return m_num2; } }
    private int m_item3; 
    /// <summary>
    /// int 0
    /// 礼包物品3
    /// </summary>
    public int item3 { get { return m_item3; } }
    private int m_num3; 
    /// <summary>
    /// int 0
    /// 礼包物品3数量
    /// </summary>
    public int num3 { get { return m_num3; } }
    private int m_item4; 
    /// <summary>
    /// int 0
    /// 礼包物品4
    /// </summary>
    public int item4 { get { return m_item4; } }
    private int m_num4; 
    /// <summary>
    /// int 0
    /// 礼包物品4数量
    /// </summary>
    public int num4 { get { return m_num4; } }
    private int m_item5; 
    /// <summary>
    /// int 0
    /// 礼包物品5
    /// </summary>
    public int item5 { get { return m_item5; } }
    private int m_num5; 
    /// <summary>
    /// int 0
    /// 礼包物品5数量
    /// </summary>
    public int num5 { get { return m_num5; } }
    private int m_item6; 
    /// <summary>
    /// int 0
    /// 礼包物品6
    /// </summary>
    public int item6 { get { return m_item6; } }
    private int m_num6; 
    /// <summary>
    /// int 0
    /// 礼包物品6数量
    /// </summary>
    public int num6 { get { return m_num6; } }
    private int m_item7; 
    /// <summary>
    /// int 0
    /// 礼包物品7
    /// </summary>
    public int item7 { get { return m_item7; } }
    private int m_num7; 
    /// <summary>
    /// int 0
    /// 礼包物品7数量
    /// </summary>
    public int num7 { get { return m_num7; } }
    private int m_item8; 
    /// <summary>
    /// int 0
    /// 礼包物品8
    /// </summary>
    public int item8 { get { return m_item8; } }
    private int m_num8; 
    /// <summary>
    /// int 0
    /// 礼包物品8数量
    /// </summary>
    public int num8 { get { return m_num8; } }
    private int m_item9; 
    /// <summary>
    /// int 0
    /// 礼包物品9
    /// </summary>
    public int item9 { get { return m_item9; } }
    private int m_num9; 
    /// <summary>
    /// int 0
    /// 礼包物品9数量
    /// </summary>
    public int num9 { get { return m_num9; } }
    private int m_item10; 
    /// <summary>
    /// int 0
    /// 礼包物品10
    /// </summary>
    public int item10 { get { return m_item10; } }
    private int m_num10; 
    /// <summary>
    /// int 0
    /// 礼包物品10数量
    /// </summary>
    public int num10 { get { return m_num10; } }
    /// <summary>
    /// 根据ID获取数据
    /// </summary>
    public static Cfgbusiness Get(int v)
    {
        // Same linear key search with on-demand decoding as the other tables. It returns null for
        // an unknown key.
        for(int i = 0; i<_rowCount; i++) {
            if (arrID[i] == v) {
                if (arrData[i] == null) {
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
                return arrData[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// 获取全部
    /// </summary>
    public static Cfgbusiness[] GetAll() {
        // CacheAll runs first, so every slot of the returned array has been through ReadRow. The
        // array is the shared cache, not a copy.
        CacheAll();
        return arrData;
    }
    
    /// <summary>
    /// 总共有多少行
    /// </summary>
    public static int rowCount { get { return _rowCount; } }
    static int readedRowCount = 0;
    static int tableDataOffset = -1;
    static int stringDataOffset = -1;

    /// <summary>
    /// 获取全部
    /// </summary>
    public static bool CacheAll() {
        // Rows decoded through Get already count toward readedRowCount, so this shortcut stays
        // correct after a mix of Get and CacheAll calls.
        if (readedRowCount >= _rowCount) return true;
        for(int i = 0; i<_rowCount; i++) {
            if (arrData[i] == null) {
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
        }
        return true;
    }
    
    /// <summary>
    /// Releases decoded rows. Any lazily resolved strings go with them, since they live on the row
    /// objects.
    /// </summary>
    internal static void Clear() {
        arrData = null;
        readedRowCount = 0;
    }
    
    /// <summary>
    /// Uses the same header layout as the other tables. Here the string block matters, because
    /// platform_item_ID and pic point into it through stringDataOffset.
    /// </summary>
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        int stringLength = ba.Read_int();
        // The lazy getters add their stored offsets to this value, so it has to stay valid for as
        // long as rows are used.
        stringDataOffset = ba.position;
        ba.position += stringLength;
        hasKeyColumn = ba.Read_int() == 1;
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgbusiness[_rowCount];
        for(int i = 0; i < _rowCount; ++i) {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }
        int dataLength = ba.Read_int();
        tableDataOffset = ba.position;
        ba.position += dataLength;
    }

    static void ReadRow(int rowIndex) {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }
    
    /// <summary>
    /// Decodes one activity row. Two string columns are stored as offsets and resolved later, and
    /// the rest are read now.
    /// </summary>
    static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (tableDataOffset == -1) return;
        readedRowCount++;
        ByteArray ba = ConfigManager.baAll;
        ba.position = tableDataOffset + dataPosition;
        Cfgbusiness item = new Cfgbusiness();
        arrData[rowIndex] = item;
        item.m_ID = id;
        // Only an offset is read for this column; the text is resolved by the property getter.
        item.m_platform_item_ID_ba_pos = ba.Read_int();
        // name and des, by contrast, are decoded eagerly with Read_localize.
        item.m_name = ba.Read_localize();
        item.m_des = ba.Read_localize();
        item.m_pic_ba_pos = ba.Read_int();
        // From here on each column is a single int, read in the same order as the properties are
        // declared.
        item.m_activityType = ba.Read_int();
        item.m_isAlonePay = ba.Read_int();
        item.m_resetclaimNumType = ba.Read_int();
        item.m_label = ba.Read_int();
        item.m_claimRmb = ba.Read_int();
        item.m_claimRecharge = ba.Read_int();
        item.m_claimConsumeType = ba.Read_int();
        item.m_claimConsume = ba.Read_int();
        item.m_claimNum = ba.Read_int();
        item.m_claimIsBuy = ba.Read_int();
        item.m_claimVip = ba.Read_int();
        item.m_claimLevel = ba.Read_int();
        item.m_rewardCoinType = ba.Read_int();
        item.m_rewardCoinNum = ba.Read_int();
        item.m_rewardItemId = ba.Read_int();
        // Ten item/count pairs follow, with the item always read before its count.
        item.m_item1 = ba.Read_int();
        item.m_num1 = ba.Read_int();
        item.m_item2 = ba.Read_int();
        item.m_num2 = ba.Read_int();
        item.m_item3 = ba.Read_int();
        item.m_num3 = ba.Read_int();
        item.m_item4 = ba.Read_int();
        item.m_num4 = ba.Read_int();
        item.m_item5 = ba.Read_int();
        item.m_num5 = ba.Read_int();
        item.m_item6 = ba.Read_int();
        item.m_num6 = ba.Read_int();
        item.m_item7 = ba.Read_int();
        item.m_num7 = ba.Read_int();
        item.m_item8 = ba.Read_int();
        item.m_num8 = ba.Read_int();
        item.m_item9 = ba.Read_int();
        item.m_num9 = ba.Read_int();
        item.m_item10 = ba.Read_int();
        item.m_num10 = ba.Read_int();
    }
}
}
namespace Database
{
public partial class CfgbussyItemTree {
    public const string fileName = "bussyItemTree";
    static CfgbussyItemTree[] arrData;
    static int _rowCount;
    static bool hasKeyColumn;
    static int[] arrID;
    static int[] arrRowDataPosition;
    /// <summary>
    /// Holds the row key. ReadRow copies the id here, and ParseEx groups rows by order / 10.
    /// </summary>
    private int m_order; 
    /// <summary>
    /// int 1
    /// </summary>
    public int order { get { return m_order; } }
    private int m_isFirst; 
    /// <summary>
    /// int 0
    /// 1表示要在表头插入否则直接 加入list
    /// </summary>
    public int isFirst { get { return m_isFirst; } }
    private int m_mainType; 
    /// <summary>
    /// int 0
    /// 梳妆台服装品质主类型
    /// </summary>
    public int mainType { get { return m_mainType; } }
    /// <summary>
    /// Raw int array from the row. ParseEx also copies it into itemTypeList.
    /// </summary>
    private int[] m_type; 
    /// <summary>
    /// int array
    /// 类型
    /// </summary>
    public int[] type { get { return m_type; } }
    private string m_text; 
    /// <summary>
    /// string &quot;&quot;
    /// 显示文本
    /// </summary>
    public string text { get { return m_text; } }
    private int m_icon; 
    /// <summary>
    /// int 0
    /// 图标
    /// </summary>
    public int icon { get { return m_icon; } }
    private int m_quality; 
    /// <summary>
    /// int 0
    /// 品质
    /// </summary>
    public int quality { get { return m_quality; } }
    private int m_subType; 
    /// <summary>
    /// int 0
    /// 子类型
    /// </summary>
    public int subType { get { return m_subType; } }
    private int m_qualityRangeShow; 
    /// <summary>
    /// int 1
    /// 是否显示该筛选区域道具品质
    /// </summary>
    public int qualityRangeShow { get { return m_qualityRangeShow; } }
    private int m_weaponRangeShow; 
    /// <summary>
    /// int 1
    /// 是否显示该筛选区域武器类别
    /// </summary>
    public int weaponRangeShow { get { return m_weaponRangeShow; } }
    private int m_raceRangeShow; 
    /// <summary>
    /// int 1
    /// 是否显示该筛选区域职业部位限制
    /// </summary>
    public int raceRangeShow { get { return m_raceRangeShow; } }
    private int m_levelRangeShow; 
    /// <summary>
    /// int 1
    /// 是否显示该筛选区域物品等级
    /// </summary>
    public int levelRangeShow { get { return m_levelRangeShow; } }
    /// <summary>
    /// Built by ParseEx from m_type, with one sbyte per entry in the same order. It stays null
    /// until the row is decoded.
    /// </summary>
    public System.Collections.Generic.List<sbyte> itemTypeList;
    /// <summary>
    /// Groups decoded rows by order / 10. It is static, emptied by FillBinary but not by Clear, and
    /// a row shows up in it only after ReadRow has decoded that row.
    /// </summary>
    public static System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<CfgbussyItemTree>> m_cfgdict = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<CfgbussyItemTree>>();

    /// <summary>
    /// Derives itemTypeList for one decoded row and files the row under its group in m_cfgdict.
    /// </summary>
    private static void ParseEx(CfgbussyItemTree data)
    {
        if (data != null)
        {
            data.itemTypeList = new System.Collections.Generic.List<sbyte>();
            for (int i = 0; i < data.m_type.Length; i++)
            {
                // The cast narrows an int. In the default unchecked context, values outside
                // -128..127 wrap around; for example, 200 becomes -56.
                data.itemTypeList.Add((sbyte)data.m_type[i]);
            }
        }
        // Integer division truncates toward zero. Orders 23 and 29 both give group 2, order 7
        // gives 0, and order -15 gives -1.
        int itemMainType = data.m_order / 10;
        // A group's list is created the first time one of its rows is decoded.
        if (!m_cfgdict.ContainsKey(itemMainType))
        {
            System.Collections.Generic.List<CfgbussyItemTree> tc = new System.Collections.Generic.List<CfgbussyItemTree>();
            m_cfgdict[itemMainType] = tc;
        }
        // Rows flagged isFirst go to the front and the others to the back, so the final order
        // depends on decode order. Reading 21 (isFirst 0), 22 (isFirst 1) and 23 (isFirst 0)
        // leaves group 2 as 22, 21, 23. Two flagged rows end up in reverse read order.
        if (data.m_isFirst == 1)
        {
            m_cfgdict[itemMainType].Insert(0, data);
        }
        else
        {
            m_cfgdict[itemMainType].Add(data);
        }
    }
    /// <summary>
    /// 根据ID获取数据
    /// </summary>
    public static CfgbussyItemTree Get(int v)
    {
        // Decoding a row here also files it in m_cfgdict, so rows fetched by Get before CacheAll
        // can enter their group earlier than file order would place them.
        for(int i = 0; i<_rowCount; i++) {
            if (arrID[i] == v) {
                if (arrData[i] == null) {
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
                return arrData[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// 获取全部
    /// </summary>
    public static CfgbussyItemTree[] GetAll() {
        CacheAll();
        return arrData;
    }
    
    /// <summary>
    /// 总共有多少行
    /// </summary>
    public static int rowCount { get { return _rowCount; } }
    static int readedRowCount = 0;
    static int tableDataOffset = -1;
    static int stringDataOffset = -1;

    /// <summary>
    /// 获取全部
    /// </summary>
    public static bool CacheAll() {
        if (readedRowCount >= _rowCount) return true;
        for(int i = 0; i<_rowCount; i++) {
            if (arrData[i] == null) {
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
        }
        return true;
    }
    
    internal static void Clear() {
        arrData = null;
        readedRowCount = 0;
    }
    
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        int stringLength = ba.Read_int();
        stringDataOffset = ba.position;
        ba.position += stringLength;
        hasKeyColumn = ba.Read_int() == 1;
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new CfgbussyItemTree[_rowCount];
        // The grouping is reset together with the index arrays, so rows decoded after a reload are
        // not appended to lists from the previous load.
        m_cfgdict.Clear();
        for(int i = 0; i < _rowCount; ++i) {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }
        int dataLength = ba.Read_int();
        tableDataOffset = ba.position;
        ba.position += dataLength;
    }

    static void ReadRow(int rowIndex) {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }
    
    static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (tableDataOffset == -1) return;
        readedRowCount++;
        ByteArray ba = ConfigManager.baAll;
        ba.position = tableDataOffset + dataPosition;
        CfgbussyItemTree item = new CfgbussyItemTree();
        arrData[rowIndex] = item;
        // In this table the key column is order.
        item.m_order = id;
        item.m_isFirst = ba.Read_int();
        item.m_mainType = ba.Read_int();
        // m_type has to be read before ParseEx, which iterates over it.
        item.m_type = ba.Read_int_array();
        item.m_text = ba.Read_localize();
        item.m_icon = ba.Read_int();
        item.m_quality = ba.Read_int();
        item.m_subType = ba.Read_int();
        item.m_qualityRangeShow = ba.Read_int();
        item.m_weaponRangeShow = ba.Read_int();
        item.m_raceRangeShow = ba.Read_int();
        item.m_levelRangeShow = ba.Read_int();
        // ParseEx runs each time a row is decoded. Get and CacheAll decode a row only while its
        // slot is null, so through them each row is grouped once.
        ParseEx(item);
    }
    /// <summary>
    /// parentkey is an order / 10 value. CacheAll first makes sure every row has been grouped. The
    /// returned list is the shared one held in m_cfgdict, and an unknown key yields null rather
    /// than an empty list.
    /// </summary>
    public static System.Collections.Generic.List<CfgbussyItemTree> GetSubItems(int parentkey)
    {
        CacheAll();
        if (m_cfgdict.ContainsKey(parentkey))
        {
            return m_cfgdict[parentkey];
        }
        return null;
    }
}
}
namespace Database
{
/// <summary>
/// 摄像机设置配置表
/// </summary>
public partial class Cfgcamera_setting {
    public const string fileName = "camera_setting";
    static Cfgcamera_setting[] arrData;
    static int _rowCount;
    static bool hasKeyColumn;
    static int[] arrID;
    static int[] arrRowDataPosition;
    /// <summary>
    /// Row key; ReadRow copies the id into this field.
    /// </summary>
    private int m_type; 
    /// <summary>
    /// int 0
    /// 镜头类型
    /// </summary>
    public int type { get { return m_type; } }
    private float[] m_distance; 
    /// <summary>
    /// float array
    /// 镜头与目标的距离
    /// </summary>
    public float[] distance { get { return m_distance; } }
    private float[] m_angle; 
    /// <summary>
    /// float array
    /// 镜头俯仰角度
    /// </summary>
    public float[] angle { get { return m_angle; } }
    private float[] m_lens_following_sensitivity; 
    /// <summary>
    /// float array
    /// 镜头跟随灵敏度
    /// </summary>
    public float[] lens_following_sensitivity { get { return m_lens_following_sensitivity; } }
    private float[] m_operation_sensitivity; 
    /// <summary>
    /// float array
    /// 操作灵敏度
    /// </summary>
    public float[] operation_sensitivity { get { return m_operation_sensitivity; } }
    /// <summary>
    /// 根据ID获取数据
    /// </summary>
    public static Cfgcamera_setting Get(int v)
    {
        // The key being searched is the camera type.
        for(int i = 0; i<_rowCount; i++) {
            if (arrID[i] == v) {
                if (arrData[i] == null) {
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
                return arrData[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// 获取全部
    /// </summary>
    public static Cfgcamera_setting[] GetAll() {
        CacheAll();
        return arrData;
    }
    
    /// <summary>
    /// 总共有多少行
    /// </summary>
    public static int rowCount { get { return _rowCount; } }
    static int readedRowCount = 0;
    static int tableDataOffset = -1;
    static int stringDataOffset = -1;

    /// <summary>
    /// 获取全部
    /// </summary>
    public static bool CacheAll() {
        // Skips the scan once every row has been decoded.
        if (readedRowCount >= _rowCount) return true;
        for(int i = 0; i<_rowCount; i++) {
            if (arrData[i] == null) {
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
        }
        return true;
    }
    
    /// <summary>
    /// Drops the decoded rows; FillBinary has to run again before further lookups.
    /// </summary>
    internal static void Clear() {
        arrData = null;
        readedRowCount = 0;
    }
    
    /// <summary>
    /// Same header layout as the other tables. This table has no string columns, so the recorded
    /// string offset is not used by its rows.
    /// </summary>
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        int stringLength = ba.Read_int();
        stringDataOffset = ba.position;
        ba.position += stringLength;
        hasKeyColumn = ba.Read_int() == 1;
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgcamera_setting[_rowCount];
        for(int i = 0; i < _rowCount; ++i) {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }
        int dataLength = ba.Read_int();
        tableDataOffset = ba.position;
        ba.position += dataLength;
    }

    static void ReadRow(int rowIndex) {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }
    
    /// <summary>
    /// Reads four float arrays in a fixed order. Each property holds the array exactly as decoded,
    /// and callers receive that same array instance.
    /// </summary>
    static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (tableDataOffset == -1) return;
        readedRowCount++;
        ByteArray ba = ConfigManager.baAll;
        ba.position = tableDataOffset + dataPosition;
        Cfgcamera_setting item = new Cfgcamera_setting();
        arrData[rowIndex] = item;
        // The key is stored as type.
        item.m_type = id;
        item.m_distance = ba.Read_float_array();
        item.m_angle = ba.Read_float_array();
        item.m_lens_following_sensitivity = ba.Read_float_array();
        item.m_operation_sensitivity = ba.Read_float_array();
    }
}
}
namespace Database
{
/// <summary>
/// 与抖动切换相关
/// </summary>
public partial class Cfgcamera_shake {
    public const string fileName = "camera_shake";
    static Cfgcamera_shake[] arrData;
    static int _rowCount;
    static bool hasKeyColumn;
    static int[] arrID;
    static int[] arrRowDataPosition;
    /// <summary>
    /// Row key; ReadRow copies the id into this field.
    /// </summary>
    private int m_id; 
    /// <summary>
    /// int 0
    /// </summary>
    public int id { get { return m_id; } }
    private int m_shake_type; 
    /// <summary>
    /// int 0
    /// 抖动类型
    /// </summary>
    public int shake_type { get { return m_shake_type; } }
    private float m_shake_time; 
    /// <summary>
    /// float 0
    /// 抖动时间
    /// </summary>
    public float shake_time { get { return m_shake_time; } }
    private float m_shake_power; 
    /// <summary>
    /// float 0
    /// 抖动力度
    /// </summary>
    public float shake_power { get { return m_shake_power; } }
    private int m_use_wave; 
    /// <summary>
    /// int 1
    /// 是否使用抛物线
    /// </summary>
    public int use_wave { get { return m_use_wave; } }
    /// <summary>
    /// 根据ID获取数据
    /// </summary>
    public static Cfgcamera_shake Get(int v)
    {
        // Linear search by id, decoding the row on first access.
        for(int i = 0; i<_rowCount; i++) {
            if (arrID[i] == v) {
                if (arrData[i] == null) {
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
                return arrData[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// 获取全部
    /// </summary>
    public static Cfgcamera_shake[] GetAll() {
        CacheAll();
        return arrData;
    }
    
    /// <summary>
    /// 总共有多少行
    /// </summary>
    public static int rowCount { get { return _rowCount; } }
    static int readedRowCount = 0;
    static int tableDataOffset = -1;
    static int stringDataOffset = -1;

    /// <summary>
    /// 获取全部
    /// </summary>
    public static bool CacheAll() {
        if (readedRowCount >= _rowCount) return true;
        for(int i = 0; i<_rowCount; i++) {
            if (arrData[i] == null) {
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
        }
        return true;
    }
    
    internal static void Clear() {
        arrData = null;
        readedRowCount = 0;
    }
    
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        int stringLength = ba.Read_int();
        stringDataOffset = ba.position;
        ba.position += stringLength;
        hasKeyColumn = ba.Read_int() == 1;
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        // Rows are decoded later, so each slot starts out null.
        arrData = new Cfgcamera_shake[_rowCount];
        for(int i = 0; i < _rowCount; ++i) {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }
        int dataLength = ba.Read_int();
        tableDataOffset = ba.position;
        ba.position += dataLength;
    }

    static void ReadRow(int rowIndex) {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }
    
    /// <summary>
    /// Column types run int, float, float, int. Reading a float column with Read_int, or the
    /// reverse, would misread that column and shift every field after it.
    /// </summary>
    static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (tableDataOffset == -1) return;
        readedRowCount++;
        ByteArray ba = ConfigManager.baAll;
        ba.position = tableDataOffset + dataPosition;
        Cfgcamera_shake item = new Cfgcamera_shake();
        arrData[rowIndex] = item;
        item.m_id = id;
        item.m_shake_type = ba.Read_int();
        // The time and power columns are read as floats.
        item.m_shake_time = ba.Read_float();
        item.m_shake_power = ba.Read_float();
        item.m_use_wave = ba.Read_int();
    }
}
}
namespace Database
{
/// <summary>
/// 换图提示
/// </summary>
public partial class Cfgchangemaphelp {
    public const string fileName = "changemaphelp";
    static Cfgchangemaphelp[] arrData;
    static int _rowCount;
    static bool hasKeyColumn;
    static int[] arrID;
    static int[] arrRowDataPosition;
    private int m_id; 
    /// <summary>
    /// int 0
    /// </summary>
    public int id { get { return m_id; } }
    /// <summary>
    /// Row key; ReadRow copies the id into this field.
    /// </summary>
    private int m_from_mapid; 
    /// <summary>
    /// int 0
    /// 从哪换到哪，用5000+地图id表示
    /// </summary>
    public int from_mapid { get { return m_from_mapid; } }
    private int m_to_mapid; 
    /// <summary>
    /// int 0
    /// </summary>
    public int to_mapid { get { return m_to_mapid; } }
    private int m_need_playermaxlevel; 
    /// <summary>
    /// int 0
    /// 玩家突破到需要的等级时会达到需要条件，提醒玩家可以用传送
    /// </summary>
    public int need_playermaxlevel { get { return m_need_playermaxlevel; } }
    private int m_show_picid; 
    /// <summary>
    /// int 0
    /// 要显示的图片
    /// </summary>
    public int show_picid { get { return m_show_picid; } }
    /// <summary>
    /// 根据ID获取数据
    /// </summary>
    public static Cfgchangemaphelp Get(int v)
    {
        // Linear search by id, decoding the row on first access.
        for(int i = 0; i<_rowCount; i++) {
            if (arrID[i] == v) {
                if (arrData[i] == null) {
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
                return arrData[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// 获取全部
    /// </summary>
    public static Cfgchangemaphelp[] GetAll() {
        CacheAll();
        return arrData;
    }
    
    /// <summary>
    /// 总共有多少行
    /// </summary>
    public static int rowCount { get { return _rowCount; } }
    static int readedRowCount = 0;
    static int tableDataOffset = -1;
    static int stringDataOffset = -1;

    /// <summary>
    /// 获取全部
    /// </summary>
    public static bool CacheAll() {
        if (readedRowCount >= _rowCount) return true;
        for(int i = 0; i<_rowCount; i++) {
            if (arrData[i] == null) {
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
        }
        return true;
    }
    
    internal static void Clear() {
        arrData = null;
        readedRowCount = 0;
    }
    
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        int stringLength = ba.Read_int();
        stringDataOffset = ba.position;
        ba.position += stringLength;
        hasKeyColumn = ba.Read_int() == 1;
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        // Rows are decoded later, so each slot starts out null.
        arrData = new Cfgchangemaphelp[_rowCount];
        for(int i = 0; i < _rowCount; ++i) {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }
        int dataLength = ba.Read_int();
        tableDataOffset = ba.position;
        ba.position += dataLength;
    }

    static void ReadRow(int rowIndex) {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }
    
    /// <summary>
    /// Four int columns follow the key, read in declaration order.
    /// </summary>
    static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (tableDataOffset == -1) return;
        readedRowCount++;
        ByteArray ba = ConfigManager.baAll;
        ba.position = tableDataOffset + dataPosition;
        Cfgchangemaphelp item = new Cfgchangemaphelp();
        arrData[rowIndex] = item;
        item.m_id = id;
        item.m_from_mapid = ba.Read_int();
        item.m_to_mapid = ba.Read_int();
        item.m_need_playermaxlevel = ba.Read_int();
        item.m_show_picid = ba.Read_int();
    }
}
}
namespace Database
{
/// <summary>
/// 游戏内容配置
/// </summary>
public partial class Cfgchaos {
    public const string fileName = "chaos";
    static Cfgchaos[] arrData;
    static int _rowCount;
    static bool hasKeyColumn;
    static int[] arrID;
    static int[] arrRowDataPosition;
    private int m_id; 
    /// <summary>
    /// int 1
    /// id
    /// </summary>
    public int id { get { return m_id; } }
    private int m_type; 
    /// <summary>
    /// int 0
    /// </summary>
    public int type { get { return m_type; } }
    private int m_monsterType; 
    /// <summary>
    /// int 0
    /// 怪物类型
    /// </summary>
    public int monsterType { get { return m_monsterType; } }
    private int[] m_monsterIdList; 
    /// <summary>
    /// int array
    /// 怪物Id列表
    /// </summary>
    public int[] monsterIdList { get { return m_monsterIdList; } }
    /// <summary>
    /// Jagged array read from the row, so the inner arrays may differ in length.
    /// </summary>
    private int[][] m_posList; 
    /// <summary>
    /// int array 2d
    /// 出生点坐标
    /// </summary>
    public int[][] posList { get { return m_posList; } }
    private int m_time; 
    /// <summary>
    /// int 0
    /// 游戏时长，以分钟为单位
    /// </summary>
    public int time { get { return m_time; } }
    /// <summary>
    /// Returns 0 for a null row, a null list or an empty list, and otherwise the first id. A stored
    /// first id of 0 cannot be told apart from those cases.
    /// </summary>
    public static int GetFirstMonster(Cfgchaos data)
    {
        int retInt = 0;
        if (data != null && data.monsterIdList != null && data.monsterIdList.Length != 0) retInt = data.monsterIdList[0];
        return retInt;
    }
    /// <summary>
    /// 根据ID获取数据
    /// </summary>
    public static Cfgchaos Get(int v)
    {
        // Linear search by id, decoding the row on first access.
        for(int i = 0; i<_rowCount; i++) {
            if (arrID[i] == v) {
                if (arrData[i] == null) {
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
                return arrData[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// 获取全部
    /// </summary>
    public static Cfgchaos[] GetAll() {
        CacheAll();
        return arrData;
    }
    
    /// <summary>
    /// 总共有多少行
    /// </summary>
    public static int rowCount { get { return _rowCount; } }
    static int readedRowCount = 0;
    static int tableDataOffset = -1;
    static int stringDataOffset = -1;

    /// <summary>
    /// 获取全部
    /// </summary>
    public static bool CacheAll() {
        // Skips the scan once every row has been decoded.
        if (readedRowCount >= _rowCount) return true;
        for(int i = 0; i<_rowCount; i++) {
            if (arrData[i] == null) {
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
        }
        return true;
    }
    
    internal static void Clear() {
        arrData = null;
        readedRowCount = 0;
    }
    
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        int stringLength = ba.Read_int();
        stringDataOffset = ba.position;
        ba.position += stringLength;
        hasKeyColumn = ba.Read_int() == 1;
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        // Rows are decoded later, so each slot starts out null.
        arrData = new Cfgchaos[_rowCount];
        for(int i = 0; i < _rowCount; ++i) {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }
        int dataLength = ba.Read_int();
        tableDataOffset = ba.position;
        ba.position += dataLength;
    }

    static void ReadRow(int rowIndex) {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }
    
    /// <summary>
    /// Reads two ints, a one-dimensional int array, a two-dimensional int array and a final int, in
    /// that order.
    /// </summary>
    static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (tableDataOffset == -1) return;
        readedRowCount++;
        ByteArray ba = ConfigManager.baAll;
        ba.position = tableDataOffset + dataPosition;
        Cfgchaos item = new Cfgchaos();
        arrData[rowIndex] = item;
        item.m_id = id;
        item.m_type = ba.Read_int();
        item.m_monsterType = ba.Read_int();
        // The array columns are read in place, so the time column that follows depends on both
        // arrays having been consumed in full.
        item.m_monsterIdList = ba.Read_int_array();
        item.m_posList = ba.Read_int_array_2d();
        item.m_time = ba.Read_int();
    }
}
}
