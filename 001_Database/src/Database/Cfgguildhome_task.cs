namespace Database
{
	/// <summary>
	/// One guild home task row, decoded on first access.
	/// </summary>
	public class Cfgguildhome_task
	{ 

		public const string fileName="guildhome_task";

		/// <summary>
		/// The slots stay null until ReadRow decodes that row.
		/// </summary>
		private static Cfgguildhome_task[] arrData = null;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		/// <summary>
		/// Counts decoded rows, and lets CacheAll return early once all rows are read.
		/// </summary>
		private static int readedRowCount=0;
		private static int tableDataOffset=-1;
		private static int stringDataOffset=-1;

		/// <summary>
		/// 任务ID
		/// </summary>
		public int id { get{ return m_id; } }

		/// <summary>
		/// 任务类型
		/// </summary>
		public int  task_type { get{ return m_task_type; } }

		/// <summary>
		/// 子类型
		/// </summary>
		public int  task_subType { get{ return m_task_subType; } }

		/// <summary>
		/// 参数1
		/// </summary>
		public int  param1 { get{ return m_param1; } }

		/// <summary>
		/// 参数2
		/// </summary>
		public int  param2 { get{ return m_param2; } }

		/// <summary>
		/// 参数3
		/// </summary>
		public int  param3 { get{ return m_param3; } }

		/// <summary>
		/// 坐标
		/// </summary>
		public int  point_x { get{ return m_point_x; } }

		/// <summary>
		/// 坐标
		/// </summary>
		public int  point_y { get{ return m_point_y; } }

		/// <summary>
		/// 任务名字
		/// </summary>
		public string  taskname { get{ return m_taskname; } }

		/// <summary>
		/// 等级需求
		/// </summary>
		public int[][]  level { get{ return m_level; } }

		/// <summary>
		/// 普通掉落 从普通掉落里面随机掉一个
		/// </summary>
		public int[]  normal_drop { get{ return m_normal_drop; } }

		/// <summary>
		/// 普通任务经验
		/// </summary>
		public int[]  normal_exp { get{ return m_normal_exp; } }

		/// <summary>
		/// 额外掉落
		/// </summary>
		public int[]  add_drop { get{ return m_add_drop; } }

		/// <summary>
		/// 额外任务经验
		/// </summary>
		public int[]  add_exp { get{ return m_add_exp; } }

		/// <summary>
		/// 奖励抽奖
		/// </summary>
		public int[]  waive_drop { get{ return m_waive_drop; } }

		/// <summary>
		/// 抽奖任务经验
		/// </summary>
		public int[]  waive_exp { get{ return m_waive_exp; } }



		/// <summary>
		/// This is a linear scan, and the first row with a matching id wins. It returns null when
		/// the id is missing.
		/// </summary>
		public static Cfgguildhome_task  Get(int id)
		{ 
			for(int i=0;i<_rowCount;i++) 
			{
				if(arrID[i]==id) 
				{
					if(arrData[i]==null) {
						ReadRow(arrID[i],i,arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null; 
		}
		public static Cfgguildhome_task[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		public static int rowCount { get{ return _rowCount;} }


		/// <summary>
		/// Decodes only rows not yet read. Rows already returned by Get keep their instances.
		/// </summary>
		public static bool CacheAll()
		{
			if(readedRowCount >= _rowCount) {
				return true;
			}
			for(int i=0; i<_rowCount; i++) 
			{				
				if(arrData[i]==null) {
					ReadRow(arrID[i],i,arrRowDataPosition[i]);
				}
			}
			return true;
		}

		//对这个文件 执行重要更新后调用。。比如热更新后
		internal static void Clear () 
		{
			arrData = null;
			readedRowCount=0;
		}


		//Static Functions


		internal static void FillBinary (ByteArray ba)
		{
			// Header order is: row count, string block, key flag, one ignored int, then an id and
			// a row offset for each row.
			_rowCount=ba.Read_int();
			var strLen=ba.Read_int();	
			stringDataOffset=ba.position;	
			ba.position+=strLen;
			
			hasKeyColumn=(ba.Read_int()==1);
			ba.Read_int();

			arrID=new int[_rowCount];
			arrRowDataPosition=new int[_rowCount];
			arrData=new Cfgguildhome_task[_rowCount];

			int i;
			for(i=0; i<_rowCount; i++) 
			{
				arrID[i]=ba.Read_int();
				arrRowDataPosition[i]=ba.Read_int();
			}
			// The row data size lets the whole row block be skipped here and read later by
			// ReadRow.
			int allRowDataSize=ba.Read_int();
			tableDataOffset=ba.position;
			ba.position+=allRowDataSize;
			//行数据 只读取行数据头 数据等真正用到再读取

		}
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex],rowIndex,arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id,int rowIndex,int dataPosition)
		{
			if(tableDataOffset==-1) {
				return; 
			}
			readedRowCount++;
			ByteArray ba=ConfigManager.baAll;
			// Row offset plus table start gives the absolute position. For example, 512 + 88 =
			// 600.
			ba.position=tableDataOffset+dataPosition;

			Cfgguildhome_task data=new Cfgguildhome_task();
			// The slot is filled before decoding, so this row now counts as cached.
			arrData[rowIndex]=data;
			data.m_id = id;

			// There are fifteen reads in fixed column order. Adding, removing or moving one shifts
			// every column after it.
			data.m_task_type = ba.Read_int();
			data.m_task_subType = ba.Read_int();
			data.m_param1 = ba.Read_int();
			data.m_param2 = ba.Read_int();
			data.m_param3 = ba.Read_int();
			data.m_point_x = ba.Read_int();
			data.m_point_y = ba.Read_int();
			data.m_taskname = ba.Read_localize();
			data.m_level = ba.Read_int_array_2d();
			// The six drop and exp arrays are read as three pairs in order: normal, add, waive.
			data.m_normal_drop = ba.Read_int_array();
			data.m_normal_exp = ba.Read_int_array();
			data.m_add_drop = ba.Read_int_array();
			data.m_add_exp = ba.Read_int_array();
			data.m_waive_drop = ba.Read_int_array();
			data.m_waive_exp = ba.Read_int_array();
		}


		//属性
		/// <summary>
		/// 任务ID
		/// </summary>
		
		private int m_id=0;
		/// <summary>
		/// 任务类型
		/// </summary>
		
		private int m_task_type=0;
		/// <summary>
		/// 子类型
		/// </summary>
		
		private int m_task_subType=0;
		/// <summary>
		/// 参数1
		/// </summary>
		
		private int m_param1=0;
		/// <summary>
		/// 参数2
		/// </summary>
		
		private int m_param2=0;
		/// <summary>
		/// 参数3
		/// </summary>
		
		private int m_param3=0;
		/// <summary>
		/// 坐标
		/// </summary>
		
		private int m_point_x=0;
		/// <summary>
		/// 坐标
		/// </summary>
		
		private int m_point_y=0;
		/// <summary>
		/// 任务名字
		/// </summary>
		
		private string m_taskname;
		/// <summary>
		/// 等级需求
		/// </summary>
		
		private int[][] m_level;
		/// <summary>
		/// 普通掉落 从普通掉落里面随机掉一个
		/// </summary>
		
		private int[] m_normal_drop;
		/// <summary>
		/// 普通任务经验
		/// </summary>
		
		private int[] m_normal_exp;
		/// <summary>
		/// 额外掉落
		/// </summary>
		
		private int[] m_add_drop;
		/// <summary>
		/// 额外任务经验
		/// </summary>
		
		private int[] m_add_exp;
		/// <summary>
		/// 奖励抽奖
		/// </summary>
		
		private int[] m_waive_drop;
		/// <summary>
		/// 抽奖任务经验
		/// </summary>
		
		private int[] m_waive_exp;
		



	}
} //namespace
