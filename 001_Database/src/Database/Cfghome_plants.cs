/*
 * Holds the home_plants table. FillBinary indexes row ids and offsets, and each row is parsed from
 * ConfigManager.baAll when first requested through Get, CacheAll or GetAll. The four model-name
 * columns are kept as string-block offsets and read into strings on first property access, after
 * which the cached value is returned.
 */
using UnityEngine;

namespace Database
{
	/// <summary>表格配置：家园模块种植</summary>
	public class Cfghome_plants
	{

		#region 表格天生就有的
		public const string fileName = "home_plants";
		static private Cfghome_plants[] arrData;
		static private int _rowCount;
		static private bool hasKeyColumn;
		static private int[] arrID;
		static private int[] arrRowDataPosition;

		private int m_id;
		private string m_name;
		private int m_level;
		private int m_buy_type;
		private int m_price;
		private int[] m_growtime;
		private int[][] m_result;
		private int[][] m_bonus;
		private int[] m_pestis;
		private int[] m_health;
		private string m_seed_model;
		/// <summary>
		/// Offset marker shared by the lazy getter: -1 yields an empty string, -2 means
		/// m_seed_model already holds the resolved text, and other values are added to
		/// stringDataOffset.
		/// </summary>
		private int m_seed_model_ba_pos;
		private string m_growing_model;
		private int m_growing_model_ba_pos;
		private string m_final_model;
		private int m_final_model_ba_pos;
		private string m_droop_model;
		private int m_droop_model_ba_pos;
		public int id { get { return m_id; } }
		public string name { get { return m_name; } }
		public int level { get { return m_level; } }
		public int buy_type { get { return m_buy_type; } }
		public int price { get { return m_price; } }
		public int[] growtime { get { return m_growtime; } }
		public int[][] result { get { return m_result; } }
		public int[][] bonus { get { return m_bonus; } }
		public int[] pestis { get { return m_pestis; } }
		public int[] health { get { return m_health; } }
		/// <summary>
		/// Reads the string once and sets the marker to -2. Reading it repositions
		/// ConfigManager.baAll, which any other reader of that buffer must expect.
		/// </summary>
		public string seed_model { get { if (m_seed_model_ba_pos != -2) { if (m_seed_model_ba_pos == -1) { m_seed_model = ""; } else { ByteArray ba = ConfigManager.baAll; ba.position = stringDataOffset + m_seed_model_ba_pos; m_seed_model = ba.Read_string(); } m_seed_model_ba_pos = -2; } return m_seed_model; } }
		public string growing_model { get { if (m_growing_model_ba_pos != -2) { if (m_growing_model_ba_pos == -1) { m_growing_model = ""; } else { ByteArray ba = ConfigManager.baAll; ba.position = stringDataOffset + m_growing_model_ba_pos; m_growing_model = ba.Read_string(); } m_growing_model_ba_pos = -2; } return m_growing_model; } }
		public string final_model { get { if (m_final_model_ba_pos != -2) { if (m_final_model_ba_pos == -1) { m_final_model = ""; } else { ByteArray ba = ConfigManager.baAll; ba.position = stringDataOffset + m_final_model_ba_pos; m_final_model = ba.Read_string(); } m_final_model_ba_pos = -2; } return m_final_model; } }
		public string droop_model { get { if (m_droop_model_ba_pos != -2) { if (m_droop_model_ba_pos == -1) { m_droop_model = ""; } else { ByteArray ba = ConfigManager.baAll; ba.position = stringDataOffset + m_droop_model_ba_pos; m_droop_model = ba.Read_string(); } m_droop_model_ba_pos = -2; } return m_droop_model; } }

		/// <summary>
		/// Linear lookup by id; the first matching row is parsed if needed and returned, and an
		/// absent id gives null.
		/// </summary>
		static public Cfghome_plants Get(int v)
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

		static public Cfghome_plants[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		static public int rowCount
		{
			get
			{
				return _rowCount;
			}
		}

		/// <summary>
		/// Parses every row not yet parsed. Because readedRowCount counts parses, a second call
		/// after a full load returns at once.
		/// </summary>
		static public bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;//如果已经全部加载过一次，就退出

			for (int i = 0; i < _rowCount; i++)
			{
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}

			return true;
		}

		static internal void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}

		/// <summary>
		/// Reads the header and the per-row id/offset pairs, then skips the row block after noting
		/// its start in tableDataOffset.
		/// </summary>
		static internal void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int length = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += length;
			hasKeyColumn = ba.Read_int() == 1;
			int IDType = ba.Read_int();

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfghome_plants[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int length2 = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += length2;
		}

		static private void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		/// <summary>
		/// Fields are read sequentially from the row's offset, so the order must match the stored
		/// columns exactly; the id is taken from the index.
		/// </summary>
		static private void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;//如果文件夹里没有这个文件，则无法读取

			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			var instance = new Cfghome_plants();
			arrData[rowIndex] = instance;
			instance.m_id = id;
			instance.m_name = ba.Read_localize();
			instance.m_level = ba.Read_int();
			instance.m_buy_type = ba.Read_int();
			instance.m_price = ba.Read_int();
			instance.m_growtime = ba.Read_int_array();
			instance.m_result = ba.Read_int_array_2d();
			instance.m_bonus = ba.Read_int_array_2d();
			instance.m_pestis = ba.Read_int_array();
			instance.m_health = ba.Read_int_array();
			// The four model columns are stored as offsets only; their getters resolve the text
			// later.
			instance.m_seed_model_ba_pos = ba.Read_int();
			instance.m_growing_model_ba_pos = ba.Read_int();
			instance.m_final_model_ba_pos = ba.Read_int();
			instance.m_droop_model_ba_pos = ba.Read_int();
		}
		#endregion

		#region 表格自带的拓展
		/// <summary>
		/// stringDataOffset is set by FillBinary and used by the model getters to locate text.
		/// </summary>
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		#endregion
	}
}
