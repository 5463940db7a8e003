/*
 * Holds the home_furniture table. FillBinary indexes it once, and each row is parsed from
 * ConfigManager.baAll the first time Get, CacheAll or GetAll needs it. The path and function_Param
 * columns are stored as offsets into the table's string block and are read from the shared buffer
 * on first property access, then kept on the instance.
 */
using UnityEngine;

namespace Database
{
	/// <summary>配置表： 家园的家具表</summary>
	public class Cfghome_furniture
	{

		#region 表格天生就有的
		public const string fileName = "home_furniture";
		static private Cfghome_furniture[] arrData;
		static private int _rowCount;
		static private bool hasKeyColumn;
		static private int[] arrID;
		static private int[] arrRowDataPosition;

		private int m_id;
		private int m_poolid;
		private string m_name;
		private int m_type;
		private int m_sub_type;
		private int m_share;
		private int m_stytle;
		private string m_path;
		/// <summary>
		/// String-block offset for path: -1 means an empty string, -2 means already resolved into
		/// m_path, and any other value is relative to stringDataOffset.
		/// </summary>
		private int m_path_ba_pos;
		private int[] m_cover;
		private int m_crashbox;
		private int m_stylish;
		private int m_function;
		private int m_function_users;
		private string m_function_Param;
		private int m_function_Param_ba_pos;
		private int m_function_Param2;
		private int m_home_level;
		private int[] m_limit;
		public int id { get { return m_id; } }
		public int poolid { get { return m_poolid; } }
		public string name { get { return m_name; } }
		public int type { get { return m_type; } }
		public int sub_type { get { return m_sub_type; } }
		public int share { get { return m_share; } }
		public int stytle { get { return m_stytle; } }
		/// <summary>
		/// Resolves on first read and then sets the marker to -2, so later reads skip the buffer.
		/// It moves ConfigManager.baAll's position as a side effect.
		/// </summary>
		public string path { get { if (m_path_ba_pos != -2) { if (m_path_ba_pos == -1) { m_path = ""; } else { ByteArray ba = ConfigManager.baAll; ba.position = stringDataOffset + m_path_ba_pos; m_path = ba.Read_string(); } m_path_ba_pos = -2; } return m_path; } }
		public int[] cover { get { return m_cover; } }
		public int crashbox { get { return m_crashbox; } }
		public int stylish { get { return m_stylish; } }
		public int function { get { return m_function; } }
		public int function_users { get { return m_function_users; } }
		/// <summary>
		/// Same lazy scheme as path, with its own offset marker.
		/// </summary>
		public string function_Param { get { if (m_function_Param_ba_pos != -2) { if (m_function_Param_ba_pos == -1) { m_function_Param = ""; } else { ByteArray ba = ConfigManager.baAll; ba.position = stringDataOffset + m_function_Param_ba_pos; m_function_Param = ba.Read_string(); } m_function_Param_ba_pos = -2; } return m_function_Param; } }
		public int function_Param2 { get { return m_function_Param2; } }
		public int home_level { get { return m_home_level; } }
		public int[] limit { get { return m_limit; } }

		/// <summary>
		/// Linear search on arrID that parses a row only on first hit. It returns null when the id
		/// is missing.
		/// </summary>
		static public Cfghome_furniture Get(int v)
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

		static public Cfghome_furniture[] GetAll()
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
		/// Skips all work once as many rows have been parsed as the table holds; otherwise it
		/// parses just the rows still null. Without table data, rows remain null.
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
		/// Reads only the header and the row index, remembering where the string and row blocks
		/// start so rows and strings can be fetched later by offset.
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
			arrData = new Cfghome_furniture[_rowCount];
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
		/// Fills the slot in arrData before reading the fields. Each field read advances the
		/// buffer, so the order below must mirror the stored column order.
		/// </summary>
		static private void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;//如果文件夹里没有这个文件，则无法读取

			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			var instance = new Cfghome_furniture();
			arrData[rowIndex] = instance;
			instance.m_id = id;
			instance.m_poolid = ba.Read_int();
			instance.m_name = ba.Read_localize();
			instance.m_type = ba.Read_int();
			instance.m_sub_type = ba.Read_int();
			instance.m_share = ba.Read_int();
			instance.m_stytle = ba.Read_int();
			// Stores only the string offset here; the path getter reads the text on demand.
			instance.m_path_ba_pos = ba.Read_int();
			instance.m_cover = ba.Read_int_array();
			instance.m_crashbox = ba.Read_int();
			instance.m_stylish = ba.Read_int();
			instance.m_function = ba.Read_int();
			instance.m_function_users = ba.Read_int();
			instance.m_function_Param_ba_pos = ba.Read_int();
			instance.m_function_Param2 = ba.Read_int();
			instance.m_home_level = ba.Read_int();
			instance.m_limit = ba.Read_int_array();
		}
		#endregion

		#region 表格自带的拓展
		/// <summary>
		/// tableDataOffset stays -1 until FillBinary runs, and ReadRow uses that value to refuse
		/// parsing.
		/// </summary>
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		#endregion
	}
}
