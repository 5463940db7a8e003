/*
 * Holds the guild shop table, each row giving an item id, cost and required level. FillBinary
 * records each row's key and offset, and ReadRow decodes a row from the shared buffer the first
 * time Get or CacheAll needs it.
 */
namespace Database
{
	public class Cfgguildshop
	{ 

		public const string fileName="guildshop";

		private static Cfgguildshop[] arrData = null;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		/// <summary>
		/// Increased once per built row by ReadRow. It is compared with _rowCount so CacheAll can
		/// return early.
		/// </summary>
		private static int readedRowCount=0;
		private static int tableDataOffset=-1;
		private static int stringDataOffset=-1;

		/// <summary>
		/// ID
		/// </summary>
		public int id { get{ return m_id; } }

		/// <summary>
		/// 物品ID
		/// </summary>
		public int  itemID { get{ return m_itemID; } }

		/// <summary>
		/// 花费
		/// </summary>
		public int  cost { get{ return m_cost; } }

		/// <summary>
		/// 需求等级
		/// </summary>
		public int  needLevel { get{ return m_needLevel; } }



		public static Cfgguildshop  Get(int id)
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
		public static Cfgguildshop[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		public static int rowCount { get{ return _rowCount;} }


		public static bool CacheAll()
		{
			// Example: with 5 rows and readedRowCount 5, this returns at once. With 3 of 5 built,
			// it builds only the two remaining null slots.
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
			arrData=new Cfgguildshop[_rowCount];

			int i;
			for(i=0; i<_rowCount; i++) 
			{
				arrID[i]=ba.Read_int();
				arrRowDataPosition[i]=ba.Read_int();
			}
			int allRowDataSize=ba.Read_int();
			tableDataOffset=ba.position;
			// Skips the row bodies entirely; they are decoded later from tableDataOffset plus each
			// row's stored offset.
			ba.position+=allRowDataSize;
			//行数据 只读取行数据头 数据等真正用到再读取

		}
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex],rowIndex,arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id,int rowIndex,int dataPosition)
		{
			// Without a recorded row-data start, there is nowhere to seek to, so the slot stays
			// null.
			if(tableDataOffset==-1) {
				return; 
			}
			readedRowCount++;
			ByteArray ba=ConfigManager.baAll;
			ba.position=tableDataOffset+dataPosition;

			Cfgguildshop data=new Cfgguildshop();
			arrData[rowIndex]=data;
			data.m_id = id;

			// The key id comes from the index, not the row body. Only the three columns after it
			// are stored here, in this order.
			data.m_itemID = ba.Read_int();
			data.m_cost = ba.Read_int();
			data.m_needLevel = ba.Read_int();
		}


		//属性
		/// <summary>
		/// ID
		/// </summary>
		
		private int m_id=0;
		/// <summary>
		/// 物品ID
		/// </summary>
		
		private int m_itemID=0;
		/// <summary>
		/// 花费
		/// </summary>
		
		private int m_cost=0;
		/// <summary>
		/// 需求等级
		/// </summary>
		
		private int m_needLevel=0;
		



	}
} //namespace
