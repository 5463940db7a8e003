/*
 * Lazily loads the target table, whose rows hold an id and three strings named module, method and
 * argu. Rows are decoded on demand, but each string column is stored as an int offset into the
 * table's string section. The string is read from ConfigManager.baAll only when its property is
 * first used. The offset fields double as state: -1 means empty and -2 means already resolved.
 */
using Database;
namespace Database
{
	public class Cfgtarget
	{
		public const string fileName = "target";
		static Cfgtarget[] arrData;

		static int _rowCount = 0;
		 
		static bool hasKeyColumn = false;	//此文件是否保存了key
		static int[] arrID;	//行索引
		static int[] arrRowDataPosition;

		int m_id;
		string m_module;
		/// <summary>
		/// Offset of module relative to stringDataOffset; -1 stands for an empty value and -2 means
		/// the getter has already cached the string.
		/// </summary>
		int m_module_ba_pos;
		string m_method;
		int m_method_ba_pos;
		string m_argu;
		int m_argu_ba_pos;

		public int id{get{return m_id;}}
		/// <summary>
		/// The first call resolves and caches the string, then marks the offset -2 so later calls
		/// return the field directly; for example, stringDataOffset 100 and offset 12 read the
		/// string at 112. The getter moves the shared buffer's position, so code reading that
		/// buffer cannot rely on its position across this call.
		/// </summary>
		public string module{
			get{
				if (m_module_ba_pos != -2) {
					if (m_module_ba_pos == -1) {
						m_module = "";
					} else {
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_module_ba_pos;
						m_module = ba.Read_string ();
					}
					m_module_ba_pos = -2;
				} 
				return m_module;
			}
		}
		public string method{
			get{
				if (m_method_ba_pos != -2) {
					if (m_method_ba_pos == -1) {
						m_method = "";
					} else {
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_method_ba_pos;
						m_method = ba.Read_string ();
					}
					m_method_ba_pos = -2;
				} 
				return m_method;
			}
		}
		public string argu{
			get{
				if (m_argu_ba_pos != -2) {
					if (m_argu_ba_pos == -1) {
						m_argu = "";
					} else {
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_argu_ba_pos;
						m_argu = ba.Read_string ();
					}
					m_argu_ba_pos = -2;
				} 
				return m_argu;
			}
		}
		/// <summary>
		/// Searches arrID for the given id and takes the first matching slot, decoding it on first
		/// access.
		/// </summary>
		public static Cfgtarget Get(int rowIndex)
		{
			for (int i = 0; i < _rowCount; i++) {
				if (arrID[i] == rowIndex) {
					if (arrData[i] == null) {
						ReadRow (arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData [i];
				}
			}
			return null;
		}

		public static Cfgtarget[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount{get { return _rowCount; }}

		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;
			for (int i = 0; i < _rowCount; i++) {
				if (arrData [i] == null)
					ReadRow (arrID [i], i, arrRowDataPosition [i]);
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
			_rowCount = ba.Read_int();	//读取表的总行数

			int stringDataDataLength = ba.Read_int();	//strData区的长度
			stringDataOffset = ba.position;	//strData区的起始位置
			ba.position += stringDataDataLength;

			int tempHasKeyColumn = ba.Read_int();	//此表是否存放了key
			hasKeyColumn = (tempHasKeyColumn == 1);
			int tempIsKeyColumnInt = ba.Read_int();	//keyColumn是int还是string

			arrID = new int[_rowCount];

			arrRowDataPosition = new int[_rowCount];

			arrData = new Cfgtarget[_rowCount];
			for (int i = 0; i < _rowCount; i++) {
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}

			int tableDataLength = ba.Read_int();	//table区的长度
			tableDataOffset = ba.position;	//table区的起始位置
			ba.position += tableDataLength;
		}

		static int readedRowCount = 0;

		static int tableDataOffset = -1;

		static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		/// <summary>
		/// Each row reads only three ints after its id; the strings themselves wait for the
		/// property getters.
		/// </summary>
		static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfgtarget temp = new Cfgtarget();
			arrData[rowIndex] = temp;

			temp.m_id = id;
			temp.m_module_ba_pos = ba.Read_int();
			temp.m_method_ba_pos = ba.Read_int();
			temp.m_argu_ba_pos = ba.Read_int();
		}

		/// <summary>
		/// Set by FillBinary to the start of the string section; every lazy string offset in this
		/// table is added to it.
		/// </summary>
		static int stringDataOffset = -1;

	}
}
