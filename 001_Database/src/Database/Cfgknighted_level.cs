/*
 * Holds the knighted level table, parsed lazily per row from a shared binary buffer. FillBinary
 * indexes row keys and offsets. Get, CacheAll and GetAllList trigger ReadRow, which stores the key
 * as level and reads the remaining columns in order. ParseEx then copies level into the public id
 * field and turns the power and reward_item pairs into Power and Reward objects.
 */
using System.Collections.Generic;

namespace Database
{
    /// <summary>
    /// 骑士团备表()
    /// </summary>
    public class Cfgknighted_level
    {
        //文件名
        public const string fileName = "knighted_level";

        //数据类实例数组
        public class Power
        {
            /// <summary>
            /// id
            /// </summary>
            public int id;
            /// <summary>
            /// level
            /// </summary>
            public int level;
        }

        /// <summary>
        /// Pair form of one reward_item entry: the first value is id, the second is number.
        /// </summary>
        public class Reward
        {
            /// <summary>
            /// id
            /// </summary>
            public int id;
            /// <summary>
            /// number
            /// </summary>
            public int number;
        }

        /// <summary>
        /// Built by _power; slot i is null when power[i] has fewer than two values.
        /// </summary>
        private Power[] m_Power;

        private Reward[] m_Reward;

        //所有数据数组
        static Cfgknighted_level[] arrData;

        //数据项数
        static int _rowCount = 0;

        //是否有主键
        static bool hasKeyColumn = false;

        //读取的数据项计数
        static int readedRowCount = 0;

        //所有原始ID数组
        static int[] arrID;

        //所有数据在表格数据区中的偏移量
        static int[] arrRowDataPosition;

        //表数据区初始位置
        static int tableDataOffset = -1;

        //字符串数据区初始位置
        static int stringDataOffset = -1;

    #region 数据成员

		/// <summary>
		///id
		/// </summary>
		private int m_level;

		/// <summary>
		///骑士团经验（只能储???整数）
		/// </summary>
		private int m_exp;

		/// <summary>
		///文本显示(以#隔开) 
		/// </summary>
		private string m_txt;

		/// <summary>
		///力量_int1（智力）_int2（耐力）_int3（mp点数）_int4（hp点数）___int5(怪物id---可为空) (int5的值 为继int1后面遇到的第几个int)
		/// </summary>
		private int[][] m_power;

		/// <summary>
		///骑士团福利 （福利类型）_int
		/// </summary>
		private int[] m_welfare;

		/// <summary>
		///奖励内容（道具id）_int（数量）_int
		/// </summary>
		private int[][] m_reward_item;

		/// <summary>
		///特殊时间名称特效  0表示没有目前是1?
		/// </summary>
		private int m_is_effect;

		/// <summary>
		///对应界面图片索引
		/// </summary>
		private int m_icon;

		/// <summary>
		///描述（读取万#符号 间隔开成为一行）
		/// </summary>
		private string m_show;

		/// <summary>
		///招募信用徽章的加成
		/// </summary>
		private int m_vip_buff;

		/// <summary>
		///信用徽章加成说明
		/// </summary>
		private string m_vip_buff_explain;


    public int level {
			get { return m_level; }
		}

    public int exp {
			get { return m_exp; }
		}

    public string txt {
			get { return m_txt; }
		}

    public int[][] power {
			get { return m_power; }
		}

    public int[] welfare {
			get { return m_welfare; }
		}

    public int[][] reward_item {
			get { return m_reward_item; }
		}

    public int is_effect {
			get { return m_is_effect; }
		}

    public int icon {
			get { return m_icon; }
		}

    public string show {
			get { return m_show; }
		}

    public int vip_buff {
			get { return m_vip_buff; }
		}

    public string vip_buff_explain {
			get { return m_vip_buff_explain; }
		}

	#endregion


		/// <summary>
		/// 通过唯一id查找数据
		/// </summary>
		public static Cfgknighted_level Get(int v)
		{
			// Matches against the row keys, which are stored as level, so Get takes a level value.
			// The first match is parsed once and cached, and an unknown key gives null.
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrID[i] == v)
				{
					//该项数据还未读取时，读取数据
					if (arrData[i] == null)
					{
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null;
		}

        public static Cfgknighted_level[] GetAll()
        {
            CacheAll();
            return arrData;
        }

		/// <summary>
		/// 获取数据项数目
		/// </summary>
		public static int rowCount
		{
			get {
				return _rowCount;
			}
		}

		/// <summary>
		/// 关联有本类的其他已加载类调用
		/// </summary>
		public static bool CacheAll()
		{
			// Skipped once every row has been read.
			if(readedRowCount >= _rowCount)
				return true;
			for(int i = 0; i < _rowCount; i++)
			{
				if (arrData[i] == null)
				{
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
			}
			return true;
		}

		///以下函数勿动
		
		/// <summary>
		/// 当退回主界面（配置第二次加载时）进行配置类初始化
		/// </summary>
        internal static void Clear()
        {
            // After this, arrData is null and FillBinary must run again before any lookup.
            arrData = null;
            readedRowCount = 0;
        }

		/// <summary>
		/// 通过解析二进制数据把数据填充到内存结构中
		/// </summary>
		/// <param name="ba">二进制数据对象</param>
		internal static void FillBinary(ByteArray ba)
		{
			// Header layout: row count, string area (skipped, start kept), key flag, a skipped
			// int, id/offset pairs, then the table area (skipped, start kept).
			_rowCount = ba.Read_int();
			int length = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += length;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgknighted_level[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableTotalLength = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableTotalLength;
		}

		/// <summary>
		/// 根据数据项序号读取数据项
		/// </summary>
		/// <param name="rowIndex">数据项序号</param>
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		/// <summary>
		/// 解析二进制数据并赋值属性
		/// </summary>
		/// <param name="id">主键</param>
		/// <param name="rowIndex">数据项序号</param>
		/// <param name="dataPosition">数据位置</param>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// Returns without parsing until FillBinary has set the table start.
			if(tableDataOffset == -1)
				return;
            readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfgknighted_level data = new Cfgknighted_level();
			arrData[rowIndex] = data;

			// The key read in FillBinary becomes level; the reads that follow must keep the column
			// order of the binary row.
			data.m_level = id;
			data.m_exp = ba.Read_int();
			data.m_txt = ba.Read_localize();
			data.m_power = ba.Read_int_array_2d();
			data.m_welfare = ba.Read_int_array();
			data.m_reward_item = ba.Read_int_array_2d();
			data.m_is_effect = ba.Read_int();
			data.m_icon = ba.Read_int();
			data.m_show = ba.Read_localize();
			data.m_vip_buff = ba.Read_int();
			data.m_vip_buff_explain = ba.Read_localize();
			ParseEx(data);
		}

		private static void ParseEx(Cfgknighted_level data)
		{
			//添加自定义解析属性方法调用示例： _propertyName(data);
			data.id = data.level;
			_power(data);
			_reward_item(data);
		}

		#region property function example

			
		//添加自定义解析属性方法：规则 function _属性原名称(data);
		
		#endregion property function example
		public int id;
		public Power[] Powers
		{
			get { return m_Power; }
		}
		public Reward[] Rewards
        {
            get { return m_Reward; }
        }
		internal static void _power(Cfgknighted_level data)
		{
			// Only the first two values of each inner array are used. Example: power
			// [[1,10,5],[2]] gives Power(id 1, level 10), then a null slot.
			int length = data.m_power.Length;
			data.m_Power = new Power[length];
			for (int i = 0; i < length; i++)
            {
                if (data.m_power[i].Length >= 2)
                {
                    data.m_Power[i] = new Power();
                    data.m_Power[i].id = data.m_power[i][0];
                    data.m_Power[i].level = data.m_power[i][1];
                }
            }
   		}

        internal static void _reward_item(Cfgknighted_level data)
		{
			// Same pairing for reward_item: [[5001,2]] gives a Reward with id 5001 and number 2.
			int length = data.m_reward_item.Length;
			data.m_Reward = new Reward[length];
			for (int i = 0; i < length; i++)
            {
                if (data.m_reward_item[i].Length >= 2)
                {
                    data.m_Reward[i] = new Reward();
                    data.m_Reward[i].id = data.m_reward_item[i][0];
                    data.m_Reward[i].number = data.m_reward_item[i][1];
                }
            }
   		}
        /// <summary>
        /// Parses all rows, then copies them in table order into a new list. The list is separate
        /// from arrData, but the row objects are shared.
        /// </summary>
        public static List<Cfgknighted_level> GetAllList()
        {
            CacheAll();
            List<Cfgknighted_level> list = new List<Cfgknighted_level>();
            for (int i = 0; i < rowCount; i++)
            {
                list.Add(arrData[i]);
            }
            return list;
        }
    }
}
