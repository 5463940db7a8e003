/*
 * Holds the guild snowman table, where each row has a localized name, icon, per-level need array,
 * carry maximum, source type and id, rate, position, rewards and two descriptions. FillBinary
 * records the row count and each row's key and offset, then skips the row bodies. ReadRow seeks
 * ConfigManager.baAll to a row and decodes it on the first Get or CacheAll that needs it. Built
 * rows stay in arrData for later calls.
 */
namespace Database
{
	public class Cfgguildsnowman
	{ 

		public const string fileName="guildsnowman";

		/// <summary>
		/// Cache of built rows, sized to _rowCount by FillBinary, with null slots for rows not yet
		/// read.
		/// </summary>
		private static Cfgguildsnowman[] arrData = null;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		/// <summary>
		/// Incremented by each ReadRow call. CacheAll uses it to tell whether every row is already
		/// built.
		/// </summary>
		private static int readedRowCount=0;
		/// <summary>
		/// Stays -1 until FillBinary runs. ReadRow checks it before seeking.
		/// </summary>
		private static int tableDataOffset=-1;
		private static int stringDataOffset=-1;

		/// <summary>
		/// ID
		/// </summary>
		public int id { get{ return m_id; } }

		/// <summary>
		/// 名称
		/// </summary>
		public string  name { get{ return m_name; } }

		/// <summary>
		/// ICON
		/// </summary>
		public int  icon { get{ return m_icon; } }

		/// <summary>
		/// 每级所需处理点
		/// </summary>
		public int[]  snowmanNeed { get{ return m_snowmanNeed; } }

		/// <summary>
		/// 最大运载量
		/// </summary>
		public int  carryMax { get{ return m_carryMax; } }

		/// <summary>
		/// 来源类型
		/// </summary>
		public int  srcType { get{ return m_srcType; } }

		/// <summary>
		/// 来源ID
		/// </summary>
		public int  srcID { get{ return m_srcID; } }

		/// <summary>
		/// 比率
		/// </summary>
		public int  rate { get{ return m_rate; } }

		/// <summary>
		/// 位置
		/// </summary>
		public int[]  pos { get{ return m_pos; } }

		/// <summary>
		/// 奖励
		/// </summary>
		public int[][]  reward { get{ return m_reward; } }

		/// <summary>
		/// 描述
		/// </summary>
		public string  describe_1 { get{ return m_describe_1; } }

		/// <summary>
		/// 描述
		/// </summary>
		public string  describe_2 { get{ return m_describe_2; } }



		public static Cfgguildsnowman  Get(int id)
		{ 
			// Only the matching row is decoded, so looking up one id does not build the rest of
			// the table.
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
		public static Cfgguildsnowman[] GetAll()
		{
			CacheAll();
			// CacheAll builds every remaining row first, so the returned array has no unbuilt
			// slots when the buffer is loaded.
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
			// After the row count and string block come the flag, one skipped int, one (id,
			// offset) pair per row, and the row-data size. Example: 2 rows give four ints of
			// index.
			_rowCount=ba.Read_int();
			var strLen=ba.Read_int();	
			stringDataOffset=ba.position;	
			ba.position+=strLen;
			
			hasKeyColumn=(ba.Read_int()==1);
			ba.Read_int();

			arrID=new int[_rowCount];
			arrRowDataPosition=new int[_rowCount];
			arrData=new Cfgguildsnowman[_rowCount];

			int i;
			for(i=0; i<_rowCount; i++) 
			{
				arrID[i]=ba.Read_int();
				arrRowDataPosition[i]=ba.Read_int();
			}
			int allRowDataSize=ba.Read_int();
			tableDataOffset=ba.position;
			// Leaves the buffer positioned just after this table's row data.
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
			// The offset stored for each row is added to the block start, so rows can be built in
			// any order.
			ba.position=tableDataOffset+dataPosition;

			Cfgguildsnowman data=new Cfgguildsnowman();
			arrData[rowIndex]=data;
			data.m_id = id;

			// Unlike the other tables, the first column here is a localized string. The order of
			// reads must follow the stored column order.
			data.m_name = ba.Read_localize();
			data.m_icon = ba.Read_int();
			data.m_snowmanNeed = ba.Read_int_array();
			data.m_carryMax = ba.Read_int();
			data.m_srcType = ba.Read_int();
			data.m_srcID = ba.Read_int();
			data.m_rate = ba.Read_int();
			data.m_pos = ba.Read_int_array();
			data.m_reward = ba.Read_int_array_2d();
			data.m_describe_1 = ba.Read_localize();
			data.m_describe_2 = ba.Read_localize();
		}


		//属性
		/// <summary>
		/// ID
		/// </summary>
		
		private int m_id=0;
		/// <summary>
		/// 名称
		/// </summary>
		
		private string m_name;
		/// <summary>
		/// ICON
		/// </summary>
		
		private int m_icon=0;
		/// <summary>
		/// 每级所需处理点
		/// </summary>
		
		private int[] m_snowmanNeed;
		/// <summary>
		/// 最大运载量
		/// </summary>
		
		private int m_carryMax=0;
		/// <summary>
		/// 来源类型
		/// </summary>
		
		private int m_srcType=0;
		/// <summary>
		/// 来源ID
		/// </summary>
		
		private int m_srcID=0;
		/// <summary>
		/// 比率
		/// </summary>
		
		private int m_rate=0;
		/// <summary>
		/// 位置
		/// </summary>
		
		private int[] m_pos;
		/// <summary>
		/// 奖励
		/// </summary>
		
		private int[][] m_reward;
		/// <summary>
		/// 描述
		/// </summary>
		
		private string m_describe_1;
		/// <summary>
		/// 描述
		/// </summary>
		
		private string m_describe_2;
		



	}
} //namespace
