/*
 * Holds the titlesystem table, decoded row by row from ConfigManager.baAll. FillBinary records
 * each row's key and offset, and ReadRow fills arrData when Get, CacheAll or GetByType first needs
 * a row. The param column is stored as an offset into the table's string area and is only read on
 * first access. After that read, the offset field is set to -2 as a marker that the string is
 * cached. GetByType decodes every missing row before filtering on type1.
 */
using System.Collections.Generic;

namespace Database 
{
	public class Cfgtitlesystem
	{
		// 表名常量
		public const string fileName = "titlesystem";
		
		// 表结构数组
		private static Cfgtitlesystem[] arrData;
		private static int readedRowCount = 0;
		private static int _rowCount;
		private static int tableDataOffset = -1;       //整个表的符合数据中，数据从哪开始
		private static int stringDataOffset = -1;      //整个表的所有字符串，存储的偏移。用于做前缀索引的
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		// 字段数据列表
		
		/// <summary>
		/// id 
		/// </summary>
		private int m_id;
		
		private int m_rank;
		
		/// <summary>
		/// 进阶道具ID 
		/// </summary>
		private int m_type1;
		
		/// <summary>
		/// 类型细分 
		/// </summary>
		private int m_type2;
		
		/// <summary>
		/// 尺寸 
		/// </summary>
		private float m_size;
		
		private int m_hide;
		
		/// <summary>
		/// 特殊状况 
		/// </summary>
		private int m_special;
		
		private string m_title;
		
		/// <summary>
		/// 描述受‘：’隔开 
		/// </summary>
		private string m_describe;
		
		/// <summary>
		/// 时间为0永久存在 
		/// </summary>
		private int m_time;
		
		/// <summary>
		/// 参数 
		/// </summary>
		private string m_param;
		/// <summary>
		/// Offset of param within the string area that starts at stringDataOffset. -1 means an
		/// empty string, and -2 means the value is already resolved into m_param.
		/// </summary>
		private int m_param_ba_pos;
		
		private int m_position;
		
		/// <summary>
		/// id 
		/// </summary>
		public int id
		{
			get
			{
				return m_id;
			}
		}
		
		public int rank
		{
			get
			{
				return m_rank;
			}
		}
		
		/// <summary>
		/// 进阶道具ID 
		/// </summary>
		public int type1
		{
			get
			{
				return m_type1;
			}
		}
		
		/// <summary>
		/// 类型细分 
		/// </summary>
		public int type2
		{
			get
			{
				return m_type2;
			}
		}
		
		/// <summary>
		/// 尺寸 
		/// </summary>
		public float size
		{
			get
			{
				return m_size;
			}
		}
		
		public int hide
		{
			get
			{
				return m_hide;
			}
		}
		
		/// <summary>
		/// 特殊状况 
		/// </summary>
		public int special
		{
			get
			{
				return m_special;
			}
		}
		
		public string title
		{
			get
			{
				return m_title;
			}
		}
		
		/// <summary>
		/// 描述受‘：’隔开 
		/// </summary>
		public string describe
		{
			get
			{
				return m_describe;
			}
		}
		
		/// <summary>
		/// 时间为0永久存在 
		/// </summary>
		public int time
		{
			get
			{
				return m_time;
			}
		}
		
		/// <summary>
		/// 参数 
		/// </summary>
		public string param 
		{
			get {
				// Resolves the string only once; afterwards the -2 marker makes later calls return
				// the cached string. Reading moves the position of the shared ConfigManager.baAll
				// buffer.
				if(m_param_ba_pos != -2)
				{
					if(m_param_ba_pos == -1)
					{
						m_param = "";
					}
					else
					{
						ByteArray ba = ConfigManager.baAll;
						// Example: with stringDataOffset 500 and a stored offset of 32, the string
						// is read at position 532.
						ba.position = stringDataOffset + m_param_ba_pos;
						m_param = ba.Read_string();
					}
					m_param_ba_pos = -2;
				}
				return m_param;
			}
		}
		
		public int position
		{
			get
			{
				return m_position;
			}
		}
		
		/// <summary>
		/// 获取某行数据(根据ID)
		/// </summary>
		public static Cfgtitlesystem Get(int v)
		{
			for (int i=0; i<_rowCount; i++) {
				if (arrID[i] == v) {
					if(arrData[i] == null){
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			
			return null;
		}	
		
		/// <summary>
		///  Not Arg
		/// </summary>
		public static Cfgtitlesystem[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		
		public static int rowCount
		{
			get{
				return _rowCount;
			}
		}
		
		public static bool CacheAll()
		{
			if(readedRowCount >= _rowCount)
			{
				return true;
			}
			
			for (int i=0; i<_rowCount; i++) {
				if(arrData[i] == null){
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
			}
			
			return true;
		}
		
		internal static void Clear()
		{
			readedRowCount = 0;
			arrData = null;
		}
		
		/// <summary>
		/// Expected layout: row count, key area size, then the key area (skipped, its start kept as
		/// stringDataOffset). Then a flag int for hasKeyColumn, one ignored int, rowCount pairs of
		/// key and row offset, and finally the data area size and the data area itself. The data
		/// area's start becomes tableDataOffset, and ba is left just past this table.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();

			//索引区
			int keyDataSize = ba.Read_int();//索引区数据长度
			stringDataOffset = ba.position;
			ba.position += keyDataSize;				 //因为上面已经把它们全部读出来了，所以直接定位，可以节省时间
			
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			
			//id区
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgtitlesystem[_rowCount];
			
			for (int i=0; i<_rowCount; i++) {
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			//----
			int tableDataSize = ba.Read_int();      //整个表数据区长度
			tableDataOffset = ba.position;
			ba.position += tableDataSize;

		}
		
		private static void ReadRow(int rowIndex)
		{   
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{   
			if(tableDataOffset == -1)
			{
				return;
			}
			
			readedRowCount ++;
			// The row offset is added to the data area start. The reads below must follow the
			// binary column order exactly, or every later field is misread.
			ByteArray ba = ConfigManager.baAll;
			//field read
			ba.position = tableDataOffset + dataPosition;
			
			Cfgtitlesystem data = new Cfgtitlesystem();
			arrData[rowIndex] = data;
			data.m_id = id;
			data.m_rank = ba.Read_int();
			data.m_type1 = ba.Read_int();
			data.m_type2 = ba.Read_int();
			data.m_size = ba.Read_float();
			data.m_hide = ba.Read_int();
			data.m_special = ba.Read_int();
			data.m_title = ba.Read_localize();
			data.m_describe = ba.Read_localize();
			data.m_time = ba.Read_int();
			data.m_param_ba_pos = ba.Read_int();
			data.m_position = ba.Read_int();
		}
		
		
		/// <summary>
		/// 按类型进行分类
        /// </summary>
        public static List<Cfgtitlesystem> GetByType(int type)
        {
            // CacheAll returns true on every path, so this branch is not taken. The call decodes
            // any missing rows before the loop reads arrData.
            if (!CacheAll())
            {
                return null;
            }
            
            List<Cfgtitlesystem> listPackage = new List<Cfgtitlesystem>();

            for (int i = 0; i < _rowCount; i++)
            {
                // Filters on type1 and keeps table order. If no row matches, the result is an
                // empty list, not null.
                if (arrData[i].type1 == type)
                {
                    listPackage.Add(arrData[i]);
                }
            }
            
            return listPackage;
        }
	

	}
}
