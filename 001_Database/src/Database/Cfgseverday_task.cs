/*
 * Gives lazy, key-based access to a task config table stored in the shared binary buffer, and adds
 * jump ids derived from each row. FillBinary records row keys and offsets, and ReadRow decodes a
 * row from ConfigManager.baAll on first use from Get, GetAll or CacheAll. After decoding, ParseEx
 * splits Relation_UI into the JumpId and JumpSonId values.
 */
using UnityEngine;
using System.Security.Cryptography;

namespace Database
{
	public class Cfgseverday_task
	{
		public const string fileName = "severday_task";
		private static Cfgseverday_task[] arrData;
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
		private int m_type;
		private int[] m_events;
		private int[] m_Relation_UI;
		private string m_show;
		private int m_task_num;
		private int m_item1;
		private int m_num1;
		private int m_item2;
		private int m_num2;
		
		public int id {
			get { return m_id; }
		}
		
		public int type {
			get { return m_type; }
		}
		
		public int[] events {
			get { return m_events; }
		}
		
		public int[] Relation_UI {
			get { return m_Relation_UI; }
		}
		
		public string show {
			get { return m_show; }
		}
		
		public int task_num {
			get { return m_task_num; }
		}
		
		public int item1 {
			get { return m_item1; }
		}
		
		public int num1 {
			get { return m_num1; }
		}
		
		public int item2 {
			get { return m_item2; }
		}
		
		public int num2 {
			get { return m_num2; }
		}
		//表实例化结束------------------------------------------------
		
		//通过Key值获得记录
		//key:
		//	id
		//return:
		//	Cfgseverday_task
		public static Cfgseverday_task Get(int v) {
			for (int i = 0; i < _rowCount; ++i) {
				if (arrID[i] == v) {
					if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			
			return null;
		}
		
		//获得所有记录
		static public Cfgseverday_task[] GetAll() {
			CacheAll();
			return arrData;
		}
		
		//获得行数
		public static int rowCount {
			get { return _rowCount; }
		}
		
		//缓存所有数据
		public static bool CacheAll() {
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
			_rowCount = ba.Read_int();
			int stringDataLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLen;
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int(); //保留 tableCount
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgseverday_task[_rowCount];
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
			if (tableDataOffset == -1) return;			
			++readedRowCount;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			
			Cfgseverday_task row = new Cfgseverday_task();
			arrData[rowIndex] = row;
			
			row.m_id = id;
			// Reads follow the binary column order; changing it misaligns every later field of the
			// row.
			row.m_type = ba.Read_int();
			row.m_events = ba.Read_int_array();
			row.m_Relation_UI = ba.Read_int_array();
			row.m_show = ba.Read_localize();
			row.m_task_num = ba.Read_int();
			row.m_item1 = ba.Read_int();
			row.m_num1 = ba.Read_int();
			row.m_item2 = ba.Read_int();
			row.m_num2 = ba.Read_int();
			// Runs after all columns are decoded because it reads Relation_UI from the finished
			// row.
			ParseEx(row);
		}


        /// <summary>
        /// Both values stay at the int default of 0 unless Relation_UI has exactly two entries.
        /// </summary>
        int m_jumpId;
        int m_jumpSonId;
        static void ParseEx(Cfgseverday_task data)
        {
            // For example, Relation_UI {7, 2} gives JumpId 7 and JumpSonId 2, while an array of
            // one or three entries leaves both at 0.
            if (data.Relation_UI.Length == 2)
            {
                data.m_jumpId = data.Relation_UI[0];
                data.m_jumpSonId = data.Relation_UI[1];
            }
        }

        public int JumpId
        {
            get
            {
                return this.m_jumpId;
            }
        }

        public int JumpSonId
        {
            get
            {
                return this.m_jumpSonId;
            }
        }
	}
}
