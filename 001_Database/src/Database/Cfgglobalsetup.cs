/*
 * Holds named game settings. Each row has a settype name and a setpara text, and both are decoded
 * from the string section only when first read. Get(string) builds every row and returns the first
 * row whose settype equals the name. GetString, GetInt, GetFloat and the array getters convert
 * that row's setpara with DataConvert. The static properties at the end look up one fixed setting
 * name each and keep the parsed value, so the table must be loaded before they are first read.
 */
namespace Database
{
	/// <summary>
	/// 游戏全局设置配置表
	/// </summary>
	public class Cfgglobalsetup
	{
				/// <summary>
		/// 构造函数
		/// </summary>
		public Cfgglobalsetup()
		{
			
		}
		
		private static int readedRowCount = 0;
		
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		private static Cfgglobalsetup[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		public const string fileName = "globalsetup";
		
		// 设置内容索引
		private int m_id;
		/// <summary>
		/// 设置内容索引
		/// </summary>
		public int id
		{
			get
			{
				return m_id;
			}
		}
		
		// 设置内容类别
		private string m_settype;
		/// <summary>
		/// Holds -1 for an empty string and -2 once the text has been decoded; any other value is
		/// an offset into the string section.
		/// </summary>
		private int m_settype_ba_pos;
		/// <summary>
		/// 设置内容类别
		/// </summary>
		public string settype
		{
			get
			{
				// Example: if m_settype_ba_pos is 12 and stringDataOffset is 100, the text is read
				// at 112. The field is then set to -2, so later reads return the stored string
				// without moving the buffer.
				if (m_settype_ba_pos != -2)
				{
					if (m_settype_ba_pos == -1)
					{
						m_settype = "";
					}
					else
					{
						 ByteArray ba = ConfigManager.baAll;
						 ba.position = stringDataOffset + m_settype_ba_pos;
						 m_settype = ba.Read_string();
					}
					m_settype_ba_pos = -2;
				}
				return m_settype;
			}
		}
		
		// 设置参数
		private string m_setpara;
		private int m_setpara_ba_pos;
		/// <summary>
		/// 设置参数
		/// </summary>
		public string setpara
		{
			get
			{
				if (m_setpara_ba_pos != -2)
				{
					if (m_setpara_ba_pos == -1)
					{
						m_setpara = "";
					}
					else
					{
						 ByteArray ba = ConfigManager.baAll;
						 ba.position = stringDataOffset + m_setpara_ba_pos;
						 m_setpara = ba.Read_string();
					}
					m_setpara_ba_pos = -2;
				}
				return m_setpara;
			}
		}
		
		public static Cfgglobalsetup Get(int v)
		{
			for (int i = 0; i < _rowCount; ++i)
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
		public static Cfgglobalsetup[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		public static int rowCount
		{
			get
			{
				return _rowCount;
			}
		}
		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;
			
			for (int i = 0; i < _rowCount; ++i)
			{
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}
		
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		internal static void FillBinary(ByteArray ba)
		{
			// int cnt
			_rowCount = ba.Read_int();
			
			// stringLength
			int serverStringOffsetDelta = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += serverStringOffsetDelta;
			
			hasKeyColumn = ba.Read_int() == 1;
			
			// tableLength
			ba.Read_int();
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			
			arrData = new Cfgglobalsetup[_rowCount];
			for (int i = 0; i < _rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			// int tableDataLength
			int tableDataLength = ba.Read_int();
			
			tableDataOffset = ba.position;
			ba.position += tableDataLength;
		}
		
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
			
			++readedRowCount;
			
			ByteArray ba = ConfigManager.baAll;
			
			ba.position = tableDataOffset + dataPosition;
			
			Cfgglobalsetup data = new Cfgglobalsetup();
			arrData[rowIndex] = data;
			data.m_id = id;
			// Only the string offsets are stored here; the text is decoded later by the settype
			// and setpara getters.
			data.m_settype_ba_pos = ba.Read_int();
			data.m_setpara_ba_pos = ba.Read_int();
		}
				
		private static int[][] _soulactivity_skillopposite;
		private static int[] _marriage_taskFidlist;

		/// <summary>
		/// 得到配置表项
		/// </summary>
		/// <returns>The get.</returns>
		/// <param name="name">Name.</param>
		public static Cfgglobalsetup Get(string name)
		{
			// The scan below uses arrData[i] directly, so every row must be built first.
			if(!CacheAll())
				return null;
			
			
			for (int i = 0; i < _rowCount; ++i)
			{
				// string.Equals is case-sensitive and ordinal, and the first matching row wins; a
				// null name matches no row.
				if (arrData[i].settype.Equals(name))
				{
					return arrData[i];
				}				
			}			
			return null;			
		}
		
		/// <summary>
		/// 得到配置表项字符串
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="name">Name.</param>
		public static string GetString(string name)
		{
			Cfgglobalsetup item=Get(name);
			
			if(item==null)
			{
				// A missing setting and a setting with empty text both return an empty string.
				return string.Empty;
			}
			
			return item.setpara;
			
		}
		
		/// <summary>
		/// 得到配置表项浮点数
		/// </summary>
		/// <returns>The float.</returns>
		/// <param name="name">Name.</param>
		public static float GetFloat(string name)
		{
			Cfgglobalsetup item=Get(name);
			
			if(item==null)
			{
				// A missing setting returns 0, the same as a stored zero.
				return 0;
			}
			
			return DataConvert.Convert_float(item.setpara, fileName, -1);
			
		}
		
		/// <summary>
		/// 得到配置表项整数
		/// </summary>
		/// <returns>The int.</returns>
		/// <param name="name">Name.</param>
		public static int GetInt(string name)
		{
			Cfgglobalsetup item=Get(name);
			
			if(item==null)
			{
				// As with GetFloat, a missing setting and a stored zero look the same.
				return 0;
			}
			
			return  DataConvert.Convert_int(item.setpara, fileName, -1);
			
		}
		
		public static  int[] GetIntArray(string name)
		{
			Cfgglobalsetup item=Get(name);
			
			if(item==null)
			{
				// The array getters return null when the name is not present.
				return null;
			}
			
			return  DataConvert.Convert_int_array(item.setpara, fileName, -1);
			
		}
		
		public static  int[][] GetIntArray_2d(string name)
		{
			Cfgglobalsetup item=Get(name);
			
			if(item==null)
			{
				return null;
			}
			
			return  DataConvert.Convert_int_array_2d(item.setpara, fileName, -1);
		}

        public static float[][] GetFloatArray_2d(string name)
        {
            Cfgglobalsetup item = Get(name);

            if (item == null)
            {
                return null;
            }


            return DataConvert.Convert_float_array_2d(item.setpara, fileName, -1);
        }

        public static float[] GetFloatArray(string name)
        {
            Cfgglobalsetup item = Get(name);

            if (item == null)
            {
                return null;
            }


            return DataConvert.Convert_float_array(item.setpara, fileName, -1);
        }

		/// <summary>
		/// 资源加载的最大距离
		/// </summary>
		/// <value>The max load dis.</value>
		static float m_fMaxLoadDis = float.MaxValue;
		public static float maxLoadDis
		{
			get
			{
				// float.MaxValue marks "not loaded yet". If the setting is missing, the value
				// stays at MaxValue and the lookup repeats on every read. If TryParse fails, it
				// writes 0 and that 0 is kept. Because parsing uses the invariant culture, "12.5"
				// parses the same way under any locale.
				if(m_fMaxLoadDis == float.MaxValue)
				{
					Cfgglobalsetup item = Get("npc_soundrange_load");
					if(item != null)
					{
						float.TryParse(item.setpara, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out m_fMaxLoadDis);
					}
				}
				return m_fMaxLoadDis;
			}
		}

		/// <summary>
		/// 资源播放的最大距离
		/// </summary>
		/// <value>The max play dis.</value>
		static float m_fMaxPlayDis = float.MaxValue;
		public static float maxPlayDis
		{
			get
			{
				if(m_fMaxPlayDis == float.MaxValue)
				{
					// Loaded and cached the same way as maxLoadDis, with float.MaxValue as the
					// not-loaded mark.
					Cfgglobalsetup item = Get("npc_soundrange_play");
					if(item != null)
					{
						float.TryParse(item.setpara, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out m_fMaxPlayDis);
					}
				}
				return m_fMaxPlayDis;
			}
		}

		/// <summary>
		/// NPC播放声音的间隔
		/// </summary>
		/// <value>The play NPC sound CD.</value>
		static float m_fPlayNPCSoundCD = float.MaxValue;
		public static float playNPCSoundCD
		{
			get
			{
				if(m_fPlayNPCSoundCD == float.MaxValue)
				{
					// Loaded and cached the same way as maxLoadDis.
					Cfgglobalsetup item = Get("npc_soundplay_time");
					if(item != null)
					{
						float.TryParse(item.setpara, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out m_fPlayNPCSoundCD);
					}
				}
				return m_fPlayNPCSoundCD;
			}
		}
		
		// 根据职业获得职业伤害倍数
		public static int[][] soulactivity_skillopposite
		{
			get
			{
				// The array is kept only when the lookup returns non-null, so a missing setting
				// causes a fresh scan on every access.
				if(_soulactivity_skillopposite==null)
				{
					_soulactivity_skillopposite= GetIntArray_2d("soulactivity_skillopposite");
				}
				return _soulactivity_skillopposite;
			}
		}
		
		
		public static int[] marriage_taskFidlist
		{
			get
			{
				if(_marriage_taskFidlist==null)
				{
					// Cached only when non-null, like soulactivity_skillopposite.
					_marriage_taskFidlist= GetIntArray("marriage_taskFidlist");
				}
				return _marriage_taskFidlist;
			}
		}
	}
}
