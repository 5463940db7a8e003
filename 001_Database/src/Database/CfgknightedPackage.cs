
/*
 * Holds the knighted package table, loaded lazily from a shared binary buffer. FillBinary records
 * the row index and the start of the string and table areas. Get and CacheAll call ReadRow, which
 * reads a row's columns in order and then runs ParseEx to build float rotation and position
 * triples and the ItemData entries. Model_path is not read with the row: only its string offset is
 * stored, and the getter resolves it from the string area on first use and caches it.
 */
namespace Database
{
    /// <summary>
    /// 骑士团礼包
    /// </summary>
    public class CfgknightedPackage
    {
        //文件名
        public const string fileName = "knightedPackage";

        /// <summary>
        /// One reward entry built by _firstkillaward from a pair in item: the item id, then the
        /// count.
        /// </summary>
        public class ItemData
        {
            /// <summary>
            /// itemid
            /// </summary>
            public int m_itemid;
            /// <summary>
            /// num
            /// </summary>
            public int m_num;
        }

        //数据类实例数组
        private ItemData[] m_ItemData;

        //所有数据数组
        static CfgknightedPackage[] arrData;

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
		///唯一表示
		/// </summary>
		private int m_ID;

		/// <summary>
		///通关等级
		/// </summary>
		private int m_level;

		/// <summary>
		///说明
		/// </summary>
		private string m_name;

		/// <summary>
		///道具数量[装备_职业职业_数量]
		/// </summary>
		private int[][] m_item;

		/// <summary>
		///奖励钻石数
		/// </summary>
		private int m_Diamonds;

		/// <summary>
		///奖励成就积分
		/// </summary>
		private int m_Integral;

		/// <summary>
		///界面说明
		/// </summary>
		private string m_Explain;

		/// <summary>
		///模型名字
		/// </summary>
		private string m_Model_name;

		/// <summary>
		///模型型号
		/// </summary>
		private string m_Model_path;

		/// <summary>
		/// Offset of Model_path inside the string area, relative to stringDataOffset. A value of -1
		/// means an empty path, and -2 means the string has already been resolved into
		/// m_Model_path.
		/// </summary>
		private int m_Model_path_ba_pos;

		/// <summary>
		///none无此位置
		/// </summary>
		private int m_Model_type;

		/// <summary>
		///旋转角度
		/// </summary>
		private int[] m_Angle;

		/// <summary>
		///模型大小
		/// </summary>
		private float m_Size;

		/// <summary>
		///位置偏移
		/// </summary>
		private int[] m_PosOffset;


    public int ID {
			get { return m_ID; }
		}

    public int level {
			get { return m_level; }
		}

    public string name {
			get { return m_name; }
		}

    public int[][] item {
			get { return m_item; }
		}

    public int Diamonds {
			get { return m_Diamonds; }
		}

    public int Integral {
			get { return m_Integral; }
		}

    public string Explain {
			get { return m_Explain; }
		}

    public string Model_name {
			get { return m_Model_name; }
		}

    public string Model_path {
			get {
				// The first call decides the value, then sets the marker to -2 so later calls
				// return the cached string.
				if (m_Model_path_ba_pos != -2)
				{
					if (m_Model_path_ba_pos == -1)
					{
						m_Model_path = "";
					}
					else
					{
						ByteArray ba = ConfigManager.baAll;
						// This read moves the position of the shared ConfigManager.baAll buffer,
						// which ReadRow also seeks.
						ba.position = stringDataOffset + m_Model_path_ba_pos;
						m_Model_path = ba.Read_string();
					}
					m_Model_path_ba_pos = -2;
				}
				return m_Model_path; }
		}

    public int Model_type {
			get { return m_Model_type; }
		}

    public int[] Angle {
			get { return m_Angle; }
		}

    public float Size {
			get { return m_Size; }
		}

    public int[] PosOffset {
			get { return m_PosOffset; }
		}

	#endregion


		/// <summary>
		/// 通过唯一id查找数据
		/// </summary>
		public static CfgknightedPackage Get(int v)
		{
			// Linear scan by ID; the first matching row is parsed once and cached, and an unknown
			// ID returns null.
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

        public static CfgknightedPackage[] GetAll()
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
			// Once every row has been read, the loop is skipped.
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
            // Resets the parsed rows; arrData is null afterwards, so FillBinary must run again
            // before lookups.
            arrData = null;
            readedRowCount = 0;
        }

		/// <summary>
		/// 通过解析二进制数据把数据填充到内存结构中
		/// </summary>
		/// <param name="ba">二进制数据对象</param>
		internal static void FillBinary(ByteArray ba)
		{
			// Header layout: row count, string area, key flag, a skipped int, id/offset pairs,
			// then the table area.
			_rowCount = ba.Read_int();
			int length = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += length;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgknightedPackage[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableTotalLength = ba.Read_int();
			tableDataOffset = ba.position;
			// Leaves ba just past this table's block.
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
			// Nothing is read until FillBinary has set the table start.
			if(tableDataOffset == -1)
				return;
            readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			CfgknightedPackage data = new CfgknightedPackage();
			arrData[rowIndex] = data;

			data.m_ID = id;
			data.m_level = ba.Read_int();
			data.m_name = ba.Read_localize();
			data.m_item = ba.Read_int_array_2d();
			data.m_Diamonds = ba.Read_int();
			data.m_Integral = ba.Read_int();
			data.m_Explain = ba.Read_localize();
			data.m_Model_name = ba.Read_localize();
			// Only the string offset is read here; the path text is fetched by the Model_path
			// getter.
			data.m_Model_path_ba_pos = ba.Read_int();
			data.m_Model_type = ba.Read_int();
			data.m_Angle = ba.Read_int_array();
			data.m_Size = ba.Read_float();
			data.m_PosOffset = ba.Read_int_array();
			// Runs after all columns are read, since the derived fields come from Angle, PosOffset
			// and item.
			ParseEx(data);
		}

		private static void ParseEx(CfgknightedPackage data)
		{
			//添加自定义解析属性方法调用示例： _propertyName(data);
			_Angle(data);
			_PosOffset(data);
            _firstkillaward(data);
		}

		#region property function example

        /// <summary>
        /// Reward entries built by _firstkillaward; individual slots can be null.
        /// </summary>
        public CfgknightedPackage.ItemData[] GetItemData
        {
            get { return m_ItemData; }
        }
        private float[] m_modelRotation;
		//添加自定义解析属性方法：规则 function _属性原名称(data);
		internal static void _Angle(CfgknightedPackage data)
        {
            if (data != null)
            {
                // Copies Angle into a fixed three-element float array. Missing values stay 0, and
                // values past the third are dropped. Example: Angle {0, 180} gives {0, 180, 0}.
                int length = data.m_Angle.Length;

                data.m_modelRotation = new float[3];
                for (int i = 0; i < length; i++)
                {
                    if (i < data.m_modelRotation.Length)
                    {
                        data.m_modelRotation[i] = data.m_Angle[i];
                    }
                }
            }
        }
        public float[] ModelRotation
        {
            get { return m_modelRotation; }
        }
        private float[] m_modelPosition;
        internal static void _PosOffset(CfgknightedPackage data)
        {
            if (data != null)
            {
                // Same rule as _Angle: PosOffset {1, 2, 3, 4} gives {1, 2, 3}, and an empty
                // PosOffset gives {0, 0, 0}.
                int length = data.m_PosOffset.Length;
                data.m_modelPosition = new float[3];
                for (int i = 0; i < length; i++)
                {
                    if (i < data.m_modelPosition.Length)
                    {
                        data.m_modelPosition[i] = data.m_PosOffset[i];
                    }
                }
            }
        }

        public float[] ModelPosition
        {
            get { return m_modelPosition; }
        }
        internal static void _firstkillaward(CfgknightedPackage data)
        {
            if (data != null)
            {
                // One slot per inner array of item, and entries with fewer than two values stay
                // null. Example: [[3001,2],[9]] gives ItemData 3001 with count 2, then a null
                // slot.
                int length = data.m_item.Length;
                data.m_ItemData = new ItemData[length];
                for (int i = 0; i < length; i++)
                {
                    if (data.m_item[i].Length >= 2)
                    {
                        data.m_ItemData[i] = new ItemData();
                        data.m_ItemData[i].m_itemid = data.m_item[i][0];
                        data.m_ItemData[i].m_num = data.m_item[i][1];
                    }
                }
            }
        }
		#endregion property function example
    }
}
