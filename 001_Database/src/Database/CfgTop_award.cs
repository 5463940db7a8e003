/*
 * Loads the Top_award table on demand from the shared config buffer. FillBinary must run first: it
 * records the row count, each row's key and byte offset, and where the data area starts. Get and
 * CacheAll then decode rows into arrData through ReadRow. Each row holds its key and a jagged int
 * array. Clear drops the decoded rows.
 */
namespace Database 
{
	public class CfgTop_award
	{
		// 表名常量
		public const string fileName = "Top_award";
		
		// 表结构数组
		private static CfgTop_award[] arrData;
		private static int readedRowCount = 0;
		private static int _rowCount;
		private static int tableDataOffset = -1;       //整个表的符合数据中，数据从哪开始
		private static int stringDataOffset = -1;      //整个表的所有字符串，存储的偏移。用于做前缀索引的
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		// 字段数据列表
		
		// id 
		private int m_id;
		
		// 奖励索引值（对应队伍的名次1-3 对应排名阶段） 
		private int[][] m_Sequence;
		
		// id 
		public int id
		{
			get
			{
				return m_id;
			}
		}
		
		// 奖励索引值（对应队伍的名次1-3 对应排名阶段） 
		public int[][] Sequence
		{
			get
			{
				return m_Sequence;
			}
		}
		
		// 获取某行数据(根据ID)
		public static CfgTop_award Get(int v)
		{
			// Linear scan over the keys. With duplicate keys the first row wins; an unknown key
			// returns null.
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
		
		// Not Arg
		public static CfgTop_award[] GetAll()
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
			// readedRowCount counts decoded rows. Once it reaches _rowCount every slot is filled,
			// so the scan is skipped.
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
			arrData = new CfgTop_award[_rowCount];
			
			// Reads rowCount pairs of key and row offset; each offset is relative to the start of
			// the data area.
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
			// -1 means FillBinary has not run. The slot stays null, so Get returns null for this
			// row.
			if(tableDataOffset == -1)
			{
				return;
			}
			
			readedRowCount ++;
			// Example: with tableDataOffset 1000 and a row offset of 40, decoding starts at 1040.
			ByteArray ba = ConfigManager.baAll;
			//field read
			ba.position = tableDataOffset + dataPosition;
			
			CfgTop_award data = new CfgTop_award();
			arrData[rowIndex] = data;
			data.m_id = id;
			data.m_Sequence = ba.Read_int_array_2d();

		}
		
	

	}
}
