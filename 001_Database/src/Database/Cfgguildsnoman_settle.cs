/*
 * Holds the guild snowman settlement table, where each row has a rank range, coin and item reward
 * arrays, and an int value. Rows are indexed by FillBinary and decoded lazily by ReadRow from the
 * shared buffer. Get and CacheAll return the cached objects.
 */
namespace Database
{
	public class Cfgguildsnoman_settle
	{ 

		public const string fileName="guildsnoman_settle";

		private static Cfgguildsnoman_settle[] arrData = null;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		/// <summary>
		/// Tracks how many rows ReadRow has built. CacheAll stops early once this reaches
		/// _rowCount.
		/// </summary>
		private static int readedRowCount=0;
		private static int tableDataOffset=-1;
		private static int stringDataOffset=-1;

		/// <summary>
		/// 排名id
		/// </summary>
		public int id { get{ return m_id; } }

		/// <summary>
		/// 排名区间
		/// </summary>
		public int[]  rl { get{ return m_rl; } }

		/// <summary>
		/// 金钱奖励
		/// </summary>
		public int[][]  coin { get{ return m_coin; } }

		/// <summary>
		/// 道具奖励
		/// </summary>
		public int[][]  item { get{ return m_item; } }

		/// <summary>
		/// 面具播放
		/// </summary>
		public int  volume { get{ return m_volume; } }



		public static Cfgguildsnoman_settle  Get(int id)
		{ 
			// Keys are compared in index order. If two rows shared a key, only the first would
			// ever be returned.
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
		public static Cfgguildsnoman_settle[] GetAll()
		{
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
			// The header and index are read strictly in sequence. The string block is skipped, but
			// its start is kept in stringDataOffset.
			_rowCount=ba.Read_int();
			var strLen=ba.Read_int();	
			stringDataOffset=ba.position;	
			ba.position+=strLen;
			
			hasKeyColumn=(ba.Read_int()==1);
			ba.Read_int();

			arrID=new int[_rowCount];
			arrRowDataPosition=new int[_rowCount];
			arrData=new Cfgguildsnoman_settle[_rowCount];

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
			// Example: with row data starting at byte 200 and a row offset of 48, this row is read
			// from byte 248.
			ba.position=tableDataOffset+dataPosition;

			Cfgguildsnoman_settle data=new Cfgguildsnoman_settle();
			arrData[rowIndex]=data;
			data.m_id = id;

			// The range comes first as a flat int array, then the coin and item 2D arrays, then
			// the final int. Reordering these reads breaks decoding.
			data.m_rl = ba.Read_int_array();
			data.m_coin = ba.Read_int_array_2d();
			data.m_item = ba.Read_int_array_2d();
			data.m_volume = ba.Read_int();
		}


		//属性
		/// <summary>
		/// 排名id
		/// </summary>
		
		private int m_id=0;
		/// <summary>
		/// 排名区间
		/// </summary>
		
		private int[] m_rl;
		/// <summary>
		/// 金钱奖励
		/// </summary>
		
		private int[][] m_coin;
		/// <summary>
		/// 道具奖励
		/// </summary>
		
		private int[][] m_item;
		/// <summary>
		/// 面具播放
		/// </summary>
		
		private int m_volume=0;
		



	}
} //namespace
