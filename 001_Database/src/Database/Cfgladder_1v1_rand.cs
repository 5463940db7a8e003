
/*
 * Holds rows keyed by rank_start, each with an end rank and six int arrays, read lazily from a
 * shared binary buffer. FillBinary only indexes keys, row offsets and area starts. Get and
 * CacheAll call ReadRow, which seeks ConfigManager.baAll to a row and fills its columns in binary
 * order.
 */
namespace Database
{
    /// <summary>
    /// 战斗力范围
    /// </summary>
    public class Cfgladder_1v1_rand
    {
        //文件名
        public const string fileName = "ladder_1v1_rand";

        //所有数据数组
        static Cfgladder_1v1_rand[] arrData;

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
		///排行开始
		/// </summary>
		private int m_rank_start;

		/// <summary>
		///排行结束
		/// </summary>
		private int m_rank_end;

		/// <summary>
		///战斗力区间
		/// </summary>
		private int[] m_front_2;

		/// <summary>
		///战斗力区间
		/// </summary>
		private int[] m_front_1;

		/// <summary>
		///战斗力区间
		/// </summary>
		private int[] m_back_1;

		/// <summary>
		///战斗力区间
		/// </summary>
		private int[] m_back_2;

		/// <summary>
		///战斗力区间
		/// </summary>
		private int[] m_front_3;

		/// <summary>
		///战斗力区间
		/// </summary>
		private int[] m_front_4;


    public int rank_start {
			get { return m_rank_start; }
		}

    public int rank_end {
			get { return m_rank_end; }
		}

    public int[] front_2 {
			get { return m_front_2; }
		}

    public int[] front_1 {
			get { return m_front_1; }
		}

    public int[] back_1 {
			get { return m_back_1; }
		}

    public int[] back_2 {
			get { return m_back_2; }
		}

    public int[] front_3 {
			get { return m_front_3; }
		}

    public int[] front_4 {
			get { return m_front_4; }
		}

	#endregion


		/// <summary>
		/// 通过唯一id查找数据
		/// </summary>
		public static Cfgladder_1v1_rand Get(int v)
		{
			// Exact match on rank_start; the first matching row is parsed once and cached, and an
			// unmatched value gives null.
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

        public static Cfgladder_1v1_rand[] GetAll()
        {
            // Parses every unread row, so no slot of the returned array is left unread.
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
			// Shortcut once all rows have been read.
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
            // Only the parsed rows and the counter are reset; FillBinary must run again, since
            // arrData is null.
            arrData = null;
            readedRowCount = 0;
        }

		/// <summary>
		/// 通过解析二进制数据把数据填充到内存结构中
		/// </summary>
		/// <param name="ba">二进制数据对象</param>
		internal static void FillBinary(ByteArray ba)
		{
			// Header order: row count, string area, key flag, a skipped int, key/offset pairs,
			// then the table area.
			_rowCount = ba.Read_int();
			int length = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += length;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgladder_1v1_rand[_rowCount];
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
			// Returns before any read until FillBinary has run.
			if(tableDataOffset == -1)
				return;
            readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfgladder_1v1_rand data = new Cfgladder_1v1_rand();
			arrData[rowIndex] = data;

			// The index key fills rank_start; rank_end is the first value in the row bytes.
			data.m_rank_start = id;
			data.m_rank_end = ba.Read_int();
			// The arrays are stored in the order front_2, front_1, back_1, back_2, front_3,
			// front_4. Reading them in any other order would assign each range to the wrong field.
			data.m_front_2 = ba.Read_int_array();
			data.m_front_1 = ba.Read_int_array();
			data.m_back_1 = ba.Read_int_array();
			data.m_back_2 = ba.Read_int_array();
			data.m_front_3 = ba.Read_int_array();
			data.m_front_4 = ba.Read_int_array();
		}
    }
}
