/*
 * Loads the initial-appearance table and derives extra lookups from it. FillBinary indexes rows,
 * and ReadRow builds a row on demand, reading two icon arrays and a model-name array. ParseEx then
 * splits the model names into a race-by-sex grid. GetHeadModelName reads from that grid with a
 * fallback, while GetHeadIcon and GetHeadIconServer pick an icon by race and sex.
 */
using System;

namespace Database
{
	/// <summary>
	/// 初始形象表
	///     
	/// <summary>
	public class Cfgbasic_head
	{
		public const string fileName = "basic_head";
		
		private static Cfgbasic_head[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		
		/// <summary>
		/// 初始化父模型
		/// </summary>
		private static void ParseEx(Cfgbasic_head data)
		{
			// Runs after every column has been read, because it depends on m_model being filled.
			_HeadModels(data);
		}
		
		
		private int m_id;
		private int[] m_icon;
		private int[] m_icon_for_creat;
		private string[] m_model;
		
		/// <summary>
		/// 带有父模型的模型
		/// </summary>
		private string[,] m_headModels;
		
		public int id {
			get { return m_id; }
		}		
		
		public int[] icon {
			get { return m_icon; }
		}		
		
		public int[] icon_for_creat {
			get { return m_icon_for_creat; }
		}		
		
		public string[] model {
			get { return m_model; }
		}
		
		
		/// <summary>
		/// Walks the keys in order and builds the matching row on first use, which also fills its
		/// model grid. Returns null for an unknown id.
		/// </summary>
		public static Cfgbasic_head Get(int v)
		{
			for (int i = 0; i < _rowCount; ++i)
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
		
		public static Cfgbasic_head[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		
		/// 得到数量
		public static int rowCount {
			get { return _rowCount; }
		}
		
		/// 缓存所有数据
		public static Boolean CacheAll()
		{
			if(readedRowCount >= _rowCount)
			{
				return true;
			}
			for (int i = 0; i < _rowCount; ++i)
            {
                if (arrData[i] == null)
                {
                	ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
            }
            return true;
		}
		
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// Reads the row count, skips the string block, then reads the key-column flag, an extra
		/// int, each row's key and data offset, and finally the table size. It ends with ba
		/// positioned after the table body.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			// 读取字符串表
			int stringDataByteCount = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataByteCount;
			
			hasKeyColumn = (ba.Read_int() == 1);
			
			// 读取数据表
			int extralInfo = ba.Read_int();

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgbasic_head[_rowCount];
			for (int i = 0; i < _rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			int tableDataByteCount = ba.Read_int();

			tableDataOffset = ba.position;
			ba.position += tableDataByteCount;
		}
		
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
			{
				return;
			}
            
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
			Cfgbasic_head instance = new Cfgbasic_head();
			arrData[rowIndex] =	instance;
			instance.m_id = id;
			instance.m_icon = ba.Read_int_array();
			instance.m_icon_for_creat = ba.Read_int_array();
			// The model strings must be read last among the columns, because ParseEx parses them
			// right after this.
			instance.m_model = ba.Read_string_array();
			
			ParseEx(instance);
		}
		
		/// <summary>
		/// 初始化带有父对象的模型
		/// </summary>
		private static void _HeadModels(Cfgbasic_head data)
		{
			// Only strings longer than two characters count. The first character is the race digit
			// and the second is the sex digit. For example, "21HeadA" stores "HeadA" at [2, 1].
			// Strings of length two or less are ignored.
			if (data == null) return;
			var strings = data.m_model;
			int len = strings.Length;
			string s= null;
			for (int i = 0; i < len; i++)
			{
				s = strings[i];
				if (!s.Equals("") && s.Length > 2)
				{
					if (data.m_headModels == null)
					{
						// The grid is created only when the first usable string is found, so a row
						// with none leaves it null.
						data.m_headModels = new String[4, 2];
					}
					var race = int.Parse(s.Substring(0, 1));
					var sex = int.Parse(s.Substring(1, 1));
					// A later string with the same race and sex overwrites the earlier one.
					data.m_headModels[race, sex] = s.Substring(2);
				}
			}
		}
		
		/// <summary>
		/// 根据种族性别，拿到相应的带有父物体的模型
		/// 如果没有，则拿基础的(0,0)
		/// </summary>
		public string GetHeadModelName(int race, int sex)
		{
			// Tries the exact [race, sex] cell first, then falls back to [0, 0]. Returns an empty
			// string when the grid is null or both cells are empty.
			if (m_headModels != null)
			{
				if (!String.IsNullOrEmpty(m_headModels[race, sex]))
				{
					return m_headModels[race, sex];
				}
				else if (!String.IsNullOrEmpty(m_headModels[0, 0]))
				{
					return m_headModels[0, 0];
				}
			}
			
			return "";
		}
		
		
		/// <summary>
		/// 根据种族性别，拿到相应的头像
		/// </summary>
		public int GetHeadIcon(int race, int sex)
		{
			// Race starts at 1 and sex is 0 or 1, giving two icons per race. For race 2, sex 1,
			// the index is (2-1)*2+1 = 3. Any race of 0 or below, or any sex outside 0–1, returns
			// 0.
			if (race > 0 && sex >= 0 && sex <= 1)
			{
				return m_icon[(race - 1) * 2 + sex];
			}
			else
			{
				return 0;
			}
		}
		/// <summary>
		/// 根据种族性别，拿到相应的头像
		/// </summary>
		public int GetHeadIconServer(int race, int sex)
		{
			// Uses the same index rule as GetHeadIcon but reads from icon_for_creat. Race 1, sex 0
			// gives index 0.
			if (race > 0 && sex >= 0 && sex <= 1)
			{
				return m_icon_for_creat[(race - 1) * 2 + sex];
			}
			else
			{
				return 0;
			}
		}
	}
}
