/*
 * Serves a skill table whose rows are decoded lazily from the shared binary config buffer, and
 * adds a per-row lookup built from the property column. FillBinary indexes row keys and offsets,
 * and Get and CacheAll decode rows through ReadRow into the static arrData cache. After reading
 * the raw columns, ReadRow calls ParseEx. ParseEx fills the row's props dictionary, so
 * GetPropsByCareer can return it without parsing again.
 */
namespace Database
{
	public class Cfgspouseskill
	{
		public const string fileName = "spouseskill";
		
		private static Cfgspouseskill[] arrData;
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

		/// <summary>ID</summary>
		private int m_group;
		public int group {
			get {
				return m_group;
			}
		}

		/// <summary>技能等级</summary>
		private int m_skilllevel;
		public int skilllevel {
			get {
				return m_skilllevel;
			}
		}

		/// <summary>技能id</summary>
		private int m_skillid;
		public int skillid {
			get {
				return m_skillid;
			}
		}

		/// <summary>技能经验</summary>
		private int m_exp;
		public int exp {
			get {
				return m_exp;
			}
		}

		/// <summary>需要亲密值</summary>
		private int m_intimacy;
		public int intimacy {
			get {
				return m_intimacy;
			}
		}

		/// <summary>属性</summary>
		private float[][] m_property;
		public float[][] property {
			get {
				return m_property;
			}
		}

		/// <summary>附加技能名</summary>
		private string m_name;
		public string name {
			get {
				return m_name;
			}
		}

		/// <summary>技能解锁等级</summary>
		private int m_level;
		public int level {
			get {
				return m_level;
			}
		}

		/// <summary>缓存或查找一条数据，会自动读取并缓存于arrData(根据id查找)</summary>
		public static Cfgspouseskill Get(int v)
		{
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
		public static Cfgspouseskill[] GetAll()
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
			if (readedRowCount >= _rowCount)
				return true;
			for (int i = 0; i < _rowCount; i++)
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			return true;
		}

		internal static void Clear()
		{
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
			ba.Read_int();
			
			arrID = new int[_rowCount];
	arrRowDataPosition = new int[_rowCount];
	
			arrData = new Cfgspouseskill[_rowCount];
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
			ba.position = tableDataOffset + dataPosition;
			Cfgspouseskill data = arrData[rowIndex] = new Cfgspouseskill();
			data.m_id = id;
			data.m_group = ba.Read_int();
			data.m_skilllevel = ba.Read_int();
			data.m_skillid = ba.Read_int();
			data.m_exp = ba.Read_int();
			data.m_intimacy = ba.Read_int();
			data.m_property = ba.Read_float_array_2d();
			// The name column goes through Read_localize rather than a plain string read.
			data.m_name = ba.Read_localize();
			data.m_level = ba.Read_int();
			// Runs after m_property is set, because ParseEx reads that array; the dictionary is
			// built once for each decoded row.
			ParseEx(data);		
		}

		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		
		/// <summary>
		/// Each row gets its own dictionary, filled only by ParseEx.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, float[]> props = new System.Collections.Generic.Dictionary<int, float[]>();
		
		/// <summary>
		/// Returns the live dictionary, so changes a caller makes persist in the cached row.
		/// </summary>
		public System.Collections.Generic.Dictionary<int, float[]> GetPropsByCareer()
		{
			return props;
		}
		
		private static void ParseEx(Cfgspouseskill data)
		{
			// Each inner array is read as a key followed by two values: a row {2, 10, 0.5} becomes
			// props[2] = {10, 0.5}. Inner arrays need at least three entries, and any entries
			// after the third are ignored.
			float[][] arr = data.property;
			for (int i=0;i<arr.Length;++i)
			{
				float[] temp = new float[2];
				temp[0] = arr[i][1];
				temp[1] = arr[i][2];
				
				// The float key is cast to int, truncating any fraction. Dictionary.Add throws if
				// two entries end up with the same key.
				data.props.Add((int)arr[i][0], temp);
			}
		}
	}
}
