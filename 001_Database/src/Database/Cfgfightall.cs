/*
 * Holds a keyed table pairing each id with one integer bufid, decoding each row lazily from the
 * shared config buffer. FillBinary records the ids, row offsets and data start. Get, GetAll and
 * CacheAll then build rows through ReadRow as they are needed.
 */
namespace Database
{
	public class Cfgfightall
	{
		public const	string	fileName	=	"fightall";
		/// <summary>
		///  [key].[column] 
		/// </summary>
		public int id
		{
			get
			{
				return m_id;
			}
		}
		/// <summary>
		///  bufid 
		/// </summary>
		public int bufid
		{
			get
			{
				return m_bufid;
			}
		}

		public static Cfgfightall Get(int v)
		{
			// Returns the row for the first matching id, reading it on first use, or null when no
			// id matches.
			for (int i=0; i<_rowCount; ++i) {
				if(arrID [i] == v)
				{
					if(arrData[i] == null)
					{
						ReadRow(arrID[i],i,arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null;
		}

		public static Cfgfightall[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		
		public static int rowCount {
			get{
				return _rowCount;
			}
		}


#region Implements

		private static int readedRowCount = 0;

		private static Cfgfightall[] arrData;

		private static int _rowCount;

		public static bool CacheAll()
		{
			// The early return relies on readedRowCount, which Clear resets to zero.
			if(readedRowCount >= _rowCount)
			{
				return true;
			}
			for (int i=0; i<_rowCount; ++i) {
				if(arrData[i] == null)
				{
					ReadRow(arrID[i],i,arrRowDataPosition[i]);
				}
			}
			return true;
		}

		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		private static int tableDataOffset = -1;
		
		private static int stringDataOffset = -1;
		
		internal static void FillBinary(ByteArray ba)
		{
			// Row count, string pool, key flag and a skipped int come first, followed by an id and
			// data offset for each row.
			_rowCount = ba.Read_int();
			int stringBytesLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringBytesLen;
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();//Dummy
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgfightall[_rowCount];
			for (int i=0; i<_rowCount; ++i) {
				arrID [i] = ba.Read_int ();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			int dataBytesLen = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += dataBytesLen;
		}

		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex],rowIndex,arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if(tableDataOffset == -1)
			{
				// No row is built until FillBinary has set tableDataOffset.
				return;
			}
			
			++readedRowCount;
			
			ByteArray ba =  ConfigManager.baAll;
			
			// The single bufid int is read from the row's own offset within the table data.
			ba.position = tableDataOffset + dataPosition;
			Cfgfightall tmp = new Cfgfightall();
			arrData[rowIndex] = tmp;

			tmp.m_id = id;

			
			tmp.m_bufid = ba.Read_int();
		}

		private int m_id;

		/// [config key:int]bufid
		private int m_bufid;

#endregion

		
	}
}
