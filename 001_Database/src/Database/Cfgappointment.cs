//this file is auto created by cst, don't edit it 
using UnityEngine; 

namespace Database
{ 
	/// <summary>
	/// Each instance is one row of the "appointment" table. It mixes columns read when the row
	/// loads (localized texts, ints, int arrays) with two picture strings resolved from the string
	/// block on first access.
	/// </summary>
	public class Cfgappointment
	{ 
		public const string fileName = "appointment"; 
		private static Cfgappointment[] arrData = null;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1; 
		private static int stringDataOffset = -1; 
		private static int _rowCount; 
		private static bool hasKeyColumn = false; 
		private static int[] arrID; 
		private static int[] arrRowDataPosition; 

		private int m_id; 
		private string m_name; 
		private int m_type; 
		private int[] m_param; 
		private int m_level; 
		private int m_daily_type; 
		private int m_daily_count; 
		private string m_picture; 
		/// <summary>
		/// Offset fields for picture and datepicture: -2 means resolved, -1 means empty string,
		/// otherwise an offset within the string block.
		/// </summary>
		private int m_picture_ba_pos; 
		private string m_txt; 
		private int[] m_reward_show; 
		private int m_time; 
		private int m_mapid; 
		private int m_cameratype; 
		private string m_datetitle; 
		private string m_datetxt; 
		private string m_datepicture; 
		private int m_datepicture_ba_pos; 

		public int id { get { return m_id; } } 
		public string name { get { return m_name; } } 
		public int type { get { return m_type; } } 
		public int[] param { get { return m_param; } } 
		public int level { get { return m_level; } } 
		public int daily_type { get { return m_daily_type; } } 
		public int daily_count { get { return m_daily_count; } } 
		/// <summary>
		/// Resolves once and caches. For example, stringDataOffset 300 and m_picture_ba_pos 40 read
		/// at byte 340; afterwards the offset is -2 and the cached string is returned.
		/// </summary>
		public string picture {get{ if(m_picture_ba_pos != -2){if(m_picture_ba_pos == -1){m_picture = "";}else{ByteArray ba = ConfigManager.baAll;ba.position = stringDataOffset + m_picture_ba_pos;m_picture = ba.Read_string();}m_picture_ba_pos = -2;}return m_picture;}}  
		public string txt { get { return m_txt; } } 
		public int[] reward_show { get { return m_reward_show; } } 
		public int time { get { return m_time; } } 
		public int mapid { get { return m_mapid; } } 
		public int cameratype { get { return m_cameratype; } } 
		public string datetitle { get { return m_datetitle; } } 
		public string datetxt { get { return m_datetxt; } } 
		/// <summary>
		/// Same scheme as picture, with its own offset field, so resolving one picture does not
		/// resolve the other.
		/// </summary>
		public string datepicture {get{ if(m_datepicture_ba_pos != -2){if(m_datepicture_ba_pos == -1){m_datepicture = "";}else{ByteArray ba = ConfigManager.baAll;ba.position = stringDataOffset + m_datepicture_ba_pos;m_datepicture = ba.Read_string();}m_datepicture_ba_pos = -2;}return m_datepicture;}}  


		/// <summary>
		/// Linear search by id in stored order. The matched row is built on first request and
		/// reused after that.
		/// </summary>
		public static Cfgappointment Get(int v) 
		{ 
			for(int i = 0; i < _rowCount; i++)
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

		public static Cfgappointment[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount { get { return _rowCount; } } 
		
		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
			{
				return true;
			}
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
		/// Drops built rows and resets the read counter. The index arrays and offsets stay, and a
		/// later FillBinary reallocates the cache.
		/// </summary>
		internal static void Clear() 
		{ 
			arrData = null;
			readedRowCount = 0;
		} 

		internal static void FillBinary(ByteArray ba) 
		{ 
			_rowCount = ba.Read_int(); 


			int strSize = ba.Read_int(); 
			// The picture getters add their offsets to this value, so it must come from the same
			// buffer they read.
			stringDataOffset = ba.position; 
			ba.position += strSize; 

			hasKeyColumn = ba.Read_int() == 1; 
			int lengthOfID = ba.Read_int(); 

			arrID = new int[_rowCount]; 
			arrRowDataPosition = new int[_rowCount]; 
			arrData = new Cfgappointment[_rowCount]; 

			for (int i = 0; i < _rowCount; i++) 
			{ 
				arrID[i] = ba.Read_int(); 
				arrRowDataPosition[i] = ba.Read_int(); 
			} 

			int dataSize = ba.Read_int(); 
			tableDataOffset = ba.position; 
			ba.position += dataSize; 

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
			// Seeks to the row's bytes; e.g. tableDataOffset 900 plus dataPosition 64 gives byte
			// 964.
			ba.position = tableDataOffset + dataPosition; 

			Cfgappointment data;
			data = new Cfgappointment(); 
			arrData[rowIndex] = data; 
			data.m_id = id; 
			// The reads must follow the column order exactly. The texts read with Read_localize
			// are fetched now, while the two pictures store only offsets.
			data.m_name = ba.Read_localize(); 
			data.m_type = ba.Read_int(); 
			// param and reward_show are int arrays whose lengths come from the data, so they can
			// differ between rows.
			data.m_param = ba.Read_int_array(); 
			data.m_level = ba.Read_int(); 
			data.m_daily_type = ba.Read_int(); 
			data.m_daily_count = ba.Read_int(); 
			data.m_picture_ba_pos = ba.Read_int(); 
			data.m_txt = ba.Read_localize(); 
			data.m_reward_show = ba.Read_int_array(); 
			data.m_time = ba.Read_int(); 
			data.m_mapid = ba.Read_int(); 
			data.m_cameratype = ba.Read_int(); 
			data.m_datetitle = ba.Read_localize(); 
			data.m_datetxt = ba.Read_localize(); 
			data.m_datepicture_ba_pos = ba.Read_int(); 

		} 

		 
	} 
} 
