/*
 * Holds the guild exchange table, where each row has a level, icon, 2D property array, guild
 * level, cost and localized name and description. Rows are indexed by FillBinary and decoded on
 * demand by ReadRow from the shared buffer. Get and CacheAll both go through ReadRow, sharing one
 * array of built objects.
 */
namespace Database
{
	public class Cfgguildexchange
	{ 

		public const string fileName="guildexchange";

		/// <summary>
		/// One slot per indexed row, null until built. Slot i pairs with arrID[i] and
		/// arrRowDataPosition[i].
		/// </summary>
		private static Cfgguildexchange[] arrData = null;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private static int readedRowCount=0;
		private static int tableDataOffset=-1;
		private static int stringDataOffset=-1;

		/// <summary>
		/// ID
		/// </summary>
		public int id { get{ return m_id; } }

		/// <summary>
		/// 等级
		/// </summary>
		public int  level { get{ return m_level; } }

		/// <summary>
		/// 图标
		/// </summary>
		public int  icon { get{ return m_icon; } }

		/// <summary>
		/// 属性
		/// </summary>
		public int[][]  property { get{ return m_property; } }

		/// <summary>
		/// 公会等级
		/// </summary>
		public int  guildlevel { get{ return m_guildlevel; } }

		/// <summary>
		/// 花费
		/// </summary>
		public int  cost { get{ return m_cost; } }

		/// <summary>
		/// 名字
		/// </summary>
		public string  name { get{ return m_name; } }

		/// <summary>
		/// 描述
		/// </summary>
		public string  describe { get{ return m_describe; } }



		public static Cfgguildexchange  Get(int id)
		{ 
			// Builds the row on first request and returns the same object on later calls. Returns
			// null when no key equals id.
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
		public static Cfgguildexchange[] GetAll()
		{
			// Returns the static array itself, not a copy, so changes a caller makes to its slots
			// change what Get returns.
			CacheAll();
			return arrData;
		}
		public static int rowCount { get{ return _rowCount;} }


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
			// Everything up to the row index is read in sequence; only the string block and
			// row-data block are skipped, with their start positions saved for later seeks.
			_rowCount=ba.Read_int();
			var strLen=ba.Read_int();	
			stringDataOffset=ba.position;	
			ba.position+=strLen;
			
			hasKeyColumn=(ba.Read_int()==1);
			ba.Read_int();

			arrID=new int[_rowCount];
			arrRowDataPosition=new int[_rowCount];
			arrData=new Cfgguildexchange[_rowCount];

			int i;
			for(i=0; i<_rowCount; i++) 
			{
				arrID[i]=ba.Read_int();
				arrRowDataPosition[i]=ba.Read_int();
			}
			int allRowDataSize=ba.Read_int();
			tableDataOffset=ba.position;
			// Leaves the position just past this table's row data.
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
			ba.position=tableDataOffset+dataPosition;

			Cfgguildexchange data=new Cfgguildexchange();
			arrData[rowIndex]=data;
			data.m_id = id;

			// The two strings are read last, after the numeric columns; this order has to match
			// the stored layout.
			data.m_level = ba.Read_int();
			data.m_icon = ba.Read_int();
			data.m_property = ba.Read_int_array_2d();
			data.m_guildlevel = ba.Read_int();
			data.m_cost = ba.Read_int();
			data.m_name = ba.Read_localize();
			data.m_describe = ba.Read_localize();
		}


		//属性
		/// <summary>
		/// ID
		/// </summary>
		
		private int m_id=0;
		/// <summary>
		/// 等级
		/// </summary>
		
		private int m_level=0;
		/// <summary>
		/// 图标
		/// </summary>
		
		private int m_icon=0;
		/// <summary>
		/// 属性
		/// </summary>
		
		private int[][] m_property;
		/// <summary>
		/// 公会等级
		/// </summary>
		
		private int m_guildlevel=0;
		/// <summary>
		/// 花费
		/// </summary>
		
		private int m_cost=0;
		/// <summary>
		/// 名字
		/// </summary>
		
		private string m_name;
		/// <summary>
		/// 描述
		/// </summary>
		
		private string m_describe;
		



	}
} //namespace
