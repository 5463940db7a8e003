/*
 * Holds a keyed table that pairs each id with a jagged integer array, read from the shared config
 * buffer on first request. FillBinary indexes the ids and row offsets and skips the data. Get,
 * GetAll and CacheAll then call ReadRow, which seeks ConfigManager.baAll to the row and decodes
 * the array.
 */
namespace Database
{
	public class Cfgescort_monster
	{
		public const	string	fileName	=	"escort_monster";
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
		///  monster 
		/// </summary>
		public int[][] monster
		{
			get
			{
				return m_monster;
			}
		}

		public static Cfgescort_monster Get(int v)
		{
			// Linear search by id. A hit on an unread slot decodes that row, and an unknown id
			// returns null.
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

		public static Cfgescort_monster[] GetAll()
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

		private static Cfgescort_monster[] arrData;

		private static int _rowCount;

		public static bool CacheAll()
		{
			// Skips the scan when readedRowCount shows every row is built; otherwise it fills each
			// null slot.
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
			// After this, arrData is null, so FillBinary must run again before Get, GetAll or
			// CacheAll.
			arrData = null;
			readedRowCount = 0;
		}
		
		private static int tableDataOffset = -1;
		
		private static int stringDataOffset = -1;
		
		internal static void FillBinary(ByteArray ba)
		{
			// The string pool is skipped rather than parsed, since no column in this table reads
			// from it.
			_rowCount = ba.Read_int();
			int stringBytesLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringBytesLen;
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();//Dummy
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgescort_monster[_rowCount];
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
			// Without a prior FillBinary the row is not read and Get returns null for it.
			if(tableDataOffset == -1)
			{
				return;
			}
			
			++readedRowCount;
			
			ByteArray ba =  ConfigManager.baAll;
			
			ba.position = tableDataOffset + dataPosition;
			Cfgescort_monster tmp = new Cfgescort_monster();
			arrData[rowIndex] = tmp;

			tmp.m_id = id;
			// The whole jagged array is read at the row's position, so nothing else is decoded
			// after it.
			tmp.m_monster = ba.Read_int_array_2d();

		}


		private int m_id;

		private int[][] m_monster;
		
#endregion
		
	}
}
