/*
 * Holds the guild buff table: each row's buff id, guild level, cost pairs and two localized texts.
 * FillBinary indexes the rows from the shared buffer, and each row is decoded by ReadRow the first
 * time Get or CacheAll asks for it. After that, the built object is returned from arrData.
 */
namespace Database
{
	public class Cfgguildbuff
	{ 

		public const string fileName="guildbuff";

		private static Cfgguildbuff[] arrData = null;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		/// <summary>
		/// Counts rows built since FillBinary or Clear. CacheAll treats reaching _rowCount as every
		/// row being present.
		/// </summary>
		private static int readedRowCount=0;
		/// <summary>
		/// Start of the row-data block in the buffer. A value of -1 means FillBinary has not run,
		/// and ReadRow then builds nothing.
		/// </summary>
		private static int tableDataOffset=-1;
		private static int stringDataOffset=-1;

		/// <summary>
		/// ID
		/// </summary>
		public int id { get{ return m_id; } }

		/// <summary>
		/// BuffID
		/// </summary>
		public int  buff { get{ return m_buff; } }

		/// <summary>
		/// 公会等级
		/// </summary>
		public int  guildlevel { get{ return m_guildlevel; } }

		/// <summary>
		/// 费用
		/// </summary>
		public int[][]  cost { get{ return m_cost; } }

		/// <summary>
		/// 显示名字
		/// </summary>
		public string  showname { get{ return m_showname; } }

		/// <summary>
		/// 描述
		/// </summary>
		public string  description { get{ return m_description; } }



		public static Cfgguildbuff  Get(int id)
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
		public static Cfgguildbuff[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		public static int rowCount { get{ return _rowCount;} }


		public static bool CacheAll()
		{
			// Skips the scan once every row has been counted as built. Otherwise it builds only
			// the null slots, so rows already read by Get are kept. It returns true on every path.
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
			_rowCount=ba.Read_int();
			var strLen=ba.Read_int();	
			stringDataOffset=ba.position;	
			ba.position+=strLen;
			
			hasKeyColumn=(ba.Read_int()==1);
			ba.Read_int();

			arrID=new int[_rowCount];
			arrRowDataPosition=new int[_rowCount];
			arrData=new Cfgguildbuff[_rowCount];

			int i;
			for(i=0; i<_rowCount; i++) 
			{
				arrID[i]=ba.Read_int();
				arrRowDataPosition[i]=ba.Read_int();
			}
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
			// Moves the position of the shared ConfigManager.baAll buffer, so any other reader of
			// that buffer must seek again before reading.
			ba.position=tableDataOffset+dataPosition;

			Cfgguildbuff data=new Cfgguildbuff();
			arrData[rowIndex]=data;
			data.m_id = id;

			// Columns must be read in their stored order; swapping two reads would shift every
			// later value in the row.
			data.m_buff = ba.Read_int();
			data.m_guildlevel = ba.Read_int();
			data.m_cost = ba.Read_int_array_2d();
			data.m_showname = ba.Read_localize();
			data.m_description = ba.Read_localize();
		}


		//属性
		/// <summary>
		/// ID
		/// </summary>
		
		private int m_id=0;
		/// <summary>
		/// BuffID
		/// </summary>
		
		private int m_buff=0;
		/// <summary>
		/// 公会等级
		/// </summary>
		
		private int m_guildlevel=0;
		/// <summary>
		/// 费用
		/// </summary>
		
		private int[][] m_cost;
		/// <summary>
		/// 显示名字
		/// </summary>
		
		private string m_showname;
		/// <summary>
		/// 描述
		/// </summary>
		
		private string m_description;
		



	}
} //namespace
