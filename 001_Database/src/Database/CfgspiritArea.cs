/*
 * Loads the spirit-area level table on demand from a shared binary buffer. FillBinary indexes the
 * rows by key and byte offset. Get or CacheAll decode a row through ReadRow the first time it is
 * needed and store it in arrData for later calls. Each row's monster columns are float arrays of
 * arrays and its reward column an int array of arrays, decoded in that sequence.
 */
namespace Database
{
	public class CfgspiritArea
	{
		public const string fileName = "spiritArea";
		
		private static CfgspiritArea[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		
		//cfg定义
		
		private int m_id;
		public int id {
			get {
				return m_id;
			}
		}

		/// <summary>关卡等级</summary>
		private int m_level;
		public int level {
			get {
				return m_level;
			}
		}

		/// <summary>波次</summary>
		private int m_wave;
		public int wave {
			get {
				return m_wave;
			}
		}

		/// <summary>怪物种类1</summary>
		private float[][] m_monster1;
		public float[][] monster1 {
			get {
				return m_monster1;
			}
		}

		/// <summary>怪物种类2</summary>
		private float[][] m_monster2;
		public float[][] monster2 {
			get {
				return m_monster2;
			}
		}

		/// <summary>怪物种类3</summary>
		private float[][] m_monster3;
		public float[][] monster3 {
			get {
				return m_monster3;
			}
		}

		/// <summary>经验碎片掉落 ,id与数量</summary>
		private int[][] m_reward;
		public int[][] reward {
			get {
				return m_reward;
			}
		}

		/// <summary>缓存或查找一条数据，会自动读取并缓存于arrData(根据id查找)</summary>
		public static CfgspiritArea Get(int v)
		{
			// Returns null when no key matches, which includes a table with no rows.
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrID[i] == v)
				{
					if (arrData[i] == null)
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			return null;
		}

		/// <summary>获取所有行，会读取并缓存整表arrData</summary>
		public static CfgspiritArea[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		/// <summary>行数</summary>
		public static int rowCount
		{
			get
			{
				return _rowCount;
			}
		}
		
		/// <summary>缓存所有行</summary>
		public static bool CacheAll()
		{
			// For a three-row table where two rows were already fetched by Get, readedRowCount is
			// 2, so the loop decodes only the remaining null slot.
			if (readedRowCount >= _rowCount)
				return true;
			for (int i = 0; i < _rowCount; i++)
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			return true;
		}

		internal static void Clear()
		{
			// Only the decoded rows and the counter are dropped; the key index and offsets stay as
			// FillBinary set them.
			arrData = null;
			readedRowCount = 0;
		}
		
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int stringDataLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLen;
			hasKeyColumn = ba.Read_int() == 1;
			// This header int is consumed only to keep the stream aligned; its value is not used.
			ba.Read_int();
			
			arrID = new int[_rowCount];
	arrRowDataPosition = new int[_rowCount];
	
			arrData = new CfgspiritArea[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataLen = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataLen;
		}

		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// Seeking is absolute, so rows can be decoded in any order, wherever the buffer was
			// left.
			ba.position = tableDataOffset + dataPosition;
			CfgspiritArea data = arrData[rowIndex] = new CfgspiritArea();
			data.m_id = id;
			data.m_level = ba.Read_int();
			data.m_wave = ba.Read_int();
			// The three monster columns are each read as float arrays of arrays, in the same order
			// they are stored.
			data.m_monster1 = ba.Read_float_array_2d();
			data.m_monster2 = ba.Read_float_array_2d();
			data.m_monster3 = ba.Read_float_array_2d();
			data.m_reward = ba.Read_int_array_2d();
		}

		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}
}
