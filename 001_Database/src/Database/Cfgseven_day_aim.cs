/*
 * Gives lazy, key-based access to the seven-day goal config table held in the shared binary
 * buffer. FillBinary indexes keys and row offsets, and ReadRow decodes a whole row from
 * ConfigManager.baAll the first time Get, GetAll or CacheAll needs it. Built rows stay cached in
 * arrData until Clear drops them.
 */
using UnityEngine;
using System.Security.Cryptography;

namespace Database
{
	public class Cfgseven_day_aim
	{
		public const string fileName = "seven_day_aim";
		private static Cfgseven_day_aim[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		//数据数组是否读取完毕
		private static int readedRowCount = 0;
		//文件数据开始的地方
		private static int tableDataOffset = -1;
		//字符串数据开始的地方
		private static int stringDataOffset = -1;
		
		//键集合
		private static int[] arrID;
		//简化后的数据位置集合
		private static int[] arrRowDataPosition;
		
		//表实例化开始----------------------------------------------
		private int m_id;
		private int m_day;
		private int m_type;
		private string m_name;
		private string m_show;
		private int m_preview;
		private int m_subType1;
		private int[] m_args1;
		private int m_subType2;
		private int[] m_args2;
		private int m_subType3;
		private int[] m_args3;
		private int[][] m_rewardCoin;
		private int[][] m_rewardItem;
		
		public int id {
			get { return m_id; }
		}
		
		public int day {
			get { return m_day; }
		}
		
		public int type {
			get { return m_type; }
		}
		
		public string name {
			get { return m_name; }
		}
		
		public string show {
			get { return m_show; }
		}
		
		public int preview {
			get { return m_preview; }
		}
		
		public int subType1 {
			get { return m_subType1; }
		}
		
		public int[] args1 {
			get { return m_args1; }
		}
		
		public int subType2 {
			get { return m_subType2; }
		}
		
		public int[] args2 {
			get { return m_args2; }
		}
		
		public int subType3 {
			get { return m_subType3; }
		}
		
		public int[] args3 {
			get { return m_args3; }
		}
		
		public int[][] rewardCoin {
			get { return m_rewardCoin; }
		}
		
		public int[][] rewardItem {
			get { return m_rewardItem; }
		}
		//表实例化结束------------------------------------------------
		
		//通过Key值获得记录
		//key:
		//	id
		//return:
		//	Cfgseven_day_aim
		public static Cfgseven_day_aim Get(int v) {
			// Linear scan for the first matching key; a missing key returns null, and a found row
			// is built on first access.
			for (int i = 0; i < _rowCount; ++i) {
				if (arrID[i] == v) {
					if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			
			return null;
		}
		
		//获得所有记录
		static public Cfgseven_day_aim[] GetAll() {
			CacheAll();
			return arrData;
		}
		
		//获得行数
		public static int rowCount {
			get { return _rowCount; }
		}
		
		//缓存所有数据
		public static bool CacheAll() {
			// Returns early only when the count of built rows has reached the row count; otherwise
			// it builds every remaining empty slot.
			if (readedRowCount >= _rowCount) {
				return true;
			}
			
			for (int i = 0; i < _rowCount; ++i) {
				if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}
		
		
		//清除所有数据
		internal static void Clear() {
			arrData = null;
			readedRowCount = 0;
		}
		
		internal static void FillBinary(ByteArray ba) {
			// Same header layout as the other tables: counts, string block, flags, key/offset
			// pairs, then the row data block, whose start is kept in tableDataOffset.
			_rowCount = ba.Read_int();
			int stringDataLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLen;
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int(); //保留 tableCount
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgseven_day_aim[_rowCount];
			for (int i = 0; i < _rowCount; ++i) {
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			int dataLen = ba.Read_int();
			
			tableDataOffset = ba.position;
			ba.position += dataLen;
		}
		
		
		private static void ReadRow(int rowIndex) {
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		
		private static void ReadRow(int id, int rowIndex, int dataPosition) {
			// Rows cannot be built before FillBinary has set the data offset; the slot then stays
			// null.
			if (tableDataOffset == -1) return;			
			++readedRowCount;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			
			Cfgseven_day_aim row = new Cfgseven_day_aim();
			arrData[rowIndex] = row;
			
			row.m_id = id;
			// Fields are decoded in the binary's column order, so inserting, removing or
			// reordering a read shifts every later field.
			row.m_day = ba.Read_int();
			row.m_type = ba.Read_int();
			row.m_name = ba.Read_localize();
			row.m_show = ba.Read_localize();
			row.m_preview = ba.Read_int();
			row.m_subType1 = ba.Read_int();
			row.m_args1 = ba.Read_int_array();
			row.m_subType2 = ba.Read_int();
			row.m_args2 = ba.Read_int_array();
			row.m_subType3 = ba.Read_int();
			row.m_args3 = ba.Read_int_array();
			// Reward columns are decoded as jagged int arrays, one inner array per entry.
			row.m_rewardCoin = ba.Read_int_array_2d();
			row.m_rewardItem = ba.Read_int_array_2d();
		}
	}
}
