/*
 * Lazily loads the talktoplayer table from the shared config buffer. FillBinary records the row
 * ids and their offsets, and Get, GetAll or CacheAll decode a row into arrData the first time it
 * is needed. Each row holds only its id and one content string read through Read_localize.
 */
using Database;
namespace Database
{
	public class Cfgtalktoplayer
	{
		public const string fileName = "talktoplayer";
		static Cfgtalktoplayer[] arrData;

		static int _rowCount = 0;
		 
		static bool hasKeyColumn = false;	//此文件是否保存了key
		static int[] arrID;	//行索引
		static int[] arrRowDataPosition;

		int m_id;
		string m_content;

		public int id{get{return m_id;}}
		public string content{get{return m_content;}}
		/// <summary>
		/// Looks up by id value against arrID, not by position, decoding the row if its slot is
		/// still empty; returns null when no stored id matches.
		/// </summary>
		public static Cfgtalktoplayer Get(int rowIndex)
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

		public static Cfgtalktoplayer[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount{get { return _rowCount; }}

		/// <summary>
		/// readedRowCount rises once per decoded row, so after every row has been decoded the scan
		/// is skipped.
		/// </summary>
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

		/// <summary>
		/// Leaves the buffer positioned past this table's row section so the caller can continue
		/// with the next table in the same buffer.
		/// </summary>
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

			arrData = new Cfgtalktoplayer[_rowCount];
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
		/// Skips decoding when tableDataOffset is still -1, so the slot stays null and Get returns
		/// null for it.
		/// </summary>
		static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfgtalktoplayer temp = new Cfgtalktoplayer();
			arrData[rowIndex] = temp;

			temp.m_id = id;
			temp.m_content = ba.Read_localize();
		}

		static int stringDataOffset = -1;

	}
}
