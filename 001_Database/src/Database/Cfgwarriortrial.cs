/*
 * Serves the warrior trial stage table. Each row holds map and boss ids, first-kill and daily
 * reward pairs, coordinates, combat, camera and timing settings, buff lists, reward arrays and a
 * lazily read bone string. FillBinary indexes rows by id, and ReadRow decodes a row on demand from
 * Get or CacheAll. ReadRow then runs ParseEx, which turns the first-kill rewards into
 * Firstkillaward objects exposed by arrFirstkillaward. The other two-dimensional columns stay as
 * raw jagged arrays.
 */
using UnityEngine;

namespace Database

{
	public class Cfgwarriortrial
	{
		public const string fileName = "warriortrial";
	
	//id	mapid	firstkillaward	dailykillaward	Coordinate	bossid	name	attack	drop	maxTime	camera_boss	animation	inprocess_buff	bone	cam_target	movetime	cam_shake	coinnum	petattack	buff	exp	gold	purple	golden	offset	
		public class Firstkillaward
		{
			/// <summary>
			/// One reward entry built by ParseEx from an inner array: m_id takes index 0 and m_num
			/// takes index 1.
			/// </summary>
			public int m_id;
			public int m_num;
		}
		public int id { get { return m_id; } }
		public int mapid { get { return m_mapid; } }
		public int[][] firstkillaward { get { return m_firstkillaward; } }
		public int[][] dailykillaward { get { return m_dailykillaward; } }
		public int[][] Coordinate { get { return m_Coordinate; } }
		public int bossid { get { return m_bossid; } }
		public string name { get { return m_name; } }
		public int attack { get { return m_attack; } }
		public int drop { get { return m_drop; } }
		public int maxTime { get { return m_maxTime; } }
		public int camera_boss { get { return m_camera_boss; } }
		public int animation { get { return m_animation; } }
		public int[] inprocess_buff { get { return m_inprocess_buff; } }
		/// <summary>
		/// -1 yields "" and -2 marks the value as read; any other value is an offset added to
		/// stringDataOffset. The first access moves ConfigManager.baAll.position.
		/// </summary>
		public string bone { get {
				if (m_bone_ba_pos != -2)
				{
					if (m_bone_ba_pos == -1)
					{
						m_bone = "";
					}
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_bone_ba_pos;
						m_bone = ba.Read_string();
					}
					m_bone_ba_pos = -2;
				}
				return m_bone;
			} }
		public float[] cam_target { get { return m_cam_target; } }
		public int movetime { get { return m_movetime; } }
		public int[] cam_shake { get { return m_cam_shake; } }
		public int coinnum { get { return m_coinnum; } }
		public int petattack { get { return m_petattack; } }
		public int buff { get { return m_buff; } }
		public int exp { get { return m_exp; } }
		public int[] gold { get { return m_gold; } }
		public int[] purple { get { return m_purple; } }
		public int[] golden { get { return m_golden; } }
		public float[] offset { get { return m_offset; } }
		private int m_id;
		private int m_mapid;
		private int[][] m_firstkillaward;
		private int[][] m_dailykillaward;
		private int[][] m_Coordinate;
		private int m_bossid;
		private string m_name;
		private int m_attack;
		private int m_drop;
		private int m_maxTime;
		private int m_camera_boss;
		private int m_animation;
		private int[] m_inprocess_buff;
		private string m_bone;
		private int m_bone_ba_pos;
		private float[] m_cam_target;
		private int m_movetime;
		private int[] m_cam_shake;
		private int m_coinnum;
		private int m_petattack;
		private int m_buff;
		private int m_exp;
		private int[] m_gold;
		private int[] m_purple;
		private int[] m_golden;
		private float[] m_offset;
		/// <summary>
		/// Filled by ParseEx, so it exists only for rows that ReadRow has built.
		/// </summary>
		private Cfgwarriortrial.Firstkillaward[] arr_firstkillaward;
		/// <summary>
		/// Each inner array must hold at least two ints; extra entries are ignored. For
		/// firstkillaward {{2001, 5}, {2003, 1}}, this yields two entries, (2001, 5) and (2003, 1),
		/// in the same order.
		/// </summary>
		private static void ParseEx(Cfgwarriortrial data)
		{
			// The result has one entry per outer element, so an empty outer array gives an empty
			// result.
			data.arr_firstkillaward = new Cfgwarriortrial.Firstkillaward[data.firstkillaward.Length];
			for(int i=0;i<data.firstkillaward.Length;i++)
			{
				data.arr_firstkillaward[i] = new Cfgwarriortrial.Firstkillaward();
				data.arr_firstkillaward[i].m_id = data.firstkillaward[i][0];
				data.arr_firstkillaward[i].m_num = data.firstkillaward[i][1];
			}
		}
	
		#region Get
		public static Cfgwarriortrial Get(int v)
		{
			// Linear search on the id column: an unknown id returns null, and a found row is
			// decoded on its first request.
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
		
		public static Cfgwarriortrial[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		
		public static int rowCount { get { return _rowCount; } }
		#endregion
		
		#region Cache
		static Cfgwarriortrial[] arrData;
		static int readedRowCount = 0;
		
		// 表二进制数据的位置
		static int tableDataOffset = -1;
		// 字串表二进制数据的位置
		static int stringDataOffset = -1;
		
		static int _rowCount;
		public static bool CacheAll()
		{
			// Rows are decoded only for null slots, so readedRowCount reaches _rowCount once each
			// row has been read.
			if (readedRowCount >= _rowCount)
				return true;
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
		
		static bool hasKeyColumn = false;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		// called by binary reader.
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int stringDataSize = ba.Read_int();
 
			// 字符串表。
			// Tip: 二进制读取器需要用到字符串表。
			stringDataOffset = ba.position;
			// The string section is skipped; only its start is kept, for the bone getter to seek
			// into.
			ba.position += stringDataSize;
 
			hasKeyColumn = ba.Read_int() == 1;
			int keyColumnType = ba.Read_int();	// 无论如何都会有一列类型为int的id作为key
			
			//read ID and data rowDataPosition
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgwarriortrial[_rowCount];
			for (int i = 0; i < _rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			int tableDataSize = ba.Read_int();

			// 数据表
			tableDataOffset = ba.position;
			ba.position += tableDataSize;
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
			
			++readedRowCount;
			
			ByteArray ba = ConfigManager.baAll;
			// The reads below must follow the exported column order exactly. Several columns are
			// variable-length arrays, so misreading one shifts every column after it.
			ba.position = tableDataOffset + dataPosition;
			{
				Cfgwarriortrial data = new Cfgwarriortrial();
				arrData[rowIndex] = data;
				data.m_id = id;
				data.m_mapid = ba.Read_int();
				data.m_firstkillaward = ba.Read_int_array_2d();
				data.m_dailykillaward = ba.Read_int_array_2d();
				data.m_Coordinate = ba.Read_int_array_2d();
				data.m_bossid = ba.Read_int();
				data.m_name = ba.Read_localize();
				data.m_attack = ba.Read_int();
				data.m_drop = ba.Read_int();
				data.m_maxTime = ba.Read_int();
				data.m_camera_boss = ba.Read_int();
				data.m_animation = ba.Read_int();
				data.m_inprocess_buff = ba.Read_int_array();
				// bone is stored as an offset into the string section, not as text; the getter
				// resolves it later.
				data.m_bone_ba_pos = ba.Read_int();
				data.m_cam_target = ba.Read_float_array();
				data.m_movetime = ba.Read_int();
				data.m_cam_shake = ba.Read_int_array();
				data.m_coinnum = ba.Read_int();
				data.m_petattack = ba.Read_int();
				data.m_buff = ba.Read_int();
				data.m_exp = ba.Read_int();
				data.m_gold = ba.Read_int_array();
				data.m_purple = ba.Read_int_array();
				data.m_golden = ba.Read_int_array();
				data.m_offset = ba.Read_float_array();
	// Runs after all columns are read, so the derived reward objects see the finished
	// m_firstkillaward.
	ParseEx(data);
			}
		}
		#endregion
		/// <summary>
		/// Returns the ParseEx output array itself; its entries have public fields, so writing to
		/// them changes the cached row.
		/// </summary>
		public Cfgwarriortrial.Firstkillaward[] arrFirstkillaward { get { return arr_firstkillaward; } }
	}
}
