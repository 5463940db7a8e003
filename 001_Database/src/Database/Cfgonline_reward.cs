/*
 * Holds the online_reward table: each row has a time value and five reward slots, each a group of
 * item, num and tpye. FillBinary reads the shared header and the (id, row offset) index from
 * ConfigManager.baAll and records where the string and table data begin. Get and CacheAll decode
 * each row once through ReadRow and cache it in arrData. Clear drops the cached rows and the
 * counter.
 */
using Common;

namespace Database
{
	public class Cfgonline_reward
	{
		public const string fileName = "online_reward";

		static Cfgonline_reward[] arrData;
		static private int _rowCount;
		static private bool hasKeyColumn;
		static private int[] arrID;
		static private int[] arrRowDataPosition;
		static private int readedRowCount = 0;
		static private int tableDataOffset = -1;
		static private int stringDataOffset = -1;

		
		// ==================================================
		// property member
		
		private int m_id;

		private int m_time;

		/// <summary>
		/// The five slots use the same item, num and tpye layout, and they are stored in the row in
		/// slot order, 1 through 5.
		/// </summary>
		private int m_item1;

		private int m_num1;

		private int m_tpye1;

		private int m_item2;

		private int m_num2;

		private int m_tpye2;

		private int m_item3;

		private int m_num3;

		private int m_tpye3;

		private int m_item4;

		private int m_num4;

		private int m_tpye4;

		private int m_item5;

		private int m_num5;

		private int m_tpye5;
		
		public int id
		{
			get { 
				return m_id;
			}
		}
		
		public int time
		{
			get { 
				return m_time;
			}
		}
		
		public int item1
		{
			get { 
				return m_item1;
			}
		}
		
		public int num1
		{
			get { 
				return m_num1;
			}
		}
		
		public int tpye1
		{
			get { 
				return m_tpye1;
			}
		}
		
		public int item2
		{
			get { 
				return m_item2;
			}
		}
		
		public int num2
		{
			get { 
				return m_num2;
			}
		}
		
		public int tpye2
		{
			get { 
				return m_tpye2;
			}
		}
		
		public int item3
		{
			get { 
				return m_item3;
			}
		}
		
		public int num3
		{
			get { 
				return m_num3;
			}
		}
		
		public int tpye3
		{
			get { 
				return m_tpye3;
			}
		}
		
		public int item4
		{
			get { 
				return m_item4;
			}
		}
		
		public int num4
		{
			get { 
				return m_num4;
			}
		}
		
		public int tpye4
		{
			get { 
				return m_tpye4;
			}
		}
		
		public int item5
		{
			get { 
				return m_item5;
			}
		}
		
		public int num5
		{
			get { 
				return m_num5;
			}
		}
		
		public int tpye5
		{
			get { 
				return m_tpye5;
			}
		}
		
		/// <summary>
		/// Get the Cfgonline_reward object with key(id).
		/// </summary>
		/// <param name="v">The key.</param>
		/// <returns></returns>
		static public Cfgonline_reward Get( int v )
		{

			// Compares v with each id in index order and decodes the first match on demand; if no
			// id matches, it returns null.
			for(int i=0;i<_rowCount;i++)
			{
				if( arrID[i] == v )
				{
					if( arrData[i] == null )
					{
						ReadRow( arrID[i], i, arrRowDataPosition[i] );
					}
					return arrData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Get all the data.
		/// </summary>
		/// <returns></returns>
		static public Cfgonline_reward[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		/// <summary>
		/// Return the row count of this data table.
		/// </summary>
		/// <value>The length of the data collection.</value>
		static public int rowCount
		{
			get
			{
				return _rowCount;
			}
		}

		static public bool CacheAll()
		{
			// Returns early once readedRowCount has reached the row count, which avoids a full
			// scan on later calls.
			if( readedRowCount >= _rowCount )
			{
				return true;
			}
			for(int i=0;i<_rowCount;i++)
			{
				if( arrData[i] == null )
				{
					ReadRow( arrID[i], i, arrRowDataPosition[i] );
				}
			}
			return true;
		}

		internal static void Clear()
		{
			// Sets arrData to null but keeps the index from FillBinary, along with _rowCount and
			// the offsets.
			arrData = null;
			readedRowCount = 0;
		}

		internal static void FillBinary( ByteArray ba )
		{
			// The header is read as the row count and string block length, then the string block
			// is skipped, followed by the key flag, a reserved int, one (id, offset) pair per row,
			// and the table data length.
			_rowCount = ba.Read_int();
			int stringDataLength = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLength;
			
			hasKeyColumn = ba.Read_int() == 1;
			
			int reserve = ba.Read_int();
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgonline_reward[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataLength = ba.Read_int();
			tableDataOffset = ba.position;
			// Only the index is built here; rows are decoded later in ReadRow, at tableDataOffset
			// plus each row's offset.
			ba.position += tableDataLength;
		}

		static void ReadRow( int rowIndex )
		{
			ReadRow( arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex] );
		}

		static void ReadRow( int id, int rowIndex, int dataPosition )
		{
			// Before FillBinary has set tableDataOffset, nothing is decoded and the slot stays
			// null.
			if( tableDataOffset == -1 )
			{
				return;
			}

			// Counted once per decoded row, which CacheAll relies on to know when every row is
			// loaded.
			readedRowCount++;

			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			Cfgonline_reward data = new Cfgonline_reward();
			arrData[rowIndex] = data;

			// The key comes from the index; time is the first value in the row bytes.
			data.m_id = id;
			
			data.m_time = ba.Read_int();
			// The remaining reads walk slots 1 to 5, reading item, num, then tpye for each; this
			// order must match the binary row exactly.
			data.m_item1 = ba.Read_int();
			data.m_num1 = ba.Read_int();
			data.m_tpye1 = ba.Read_int();
			data.m_item2 = ba.Read_int();
			data.m_num2 = ba.Read_int();
			data.m_tpye2 = ba.Read_int();
			data.m_item3 = ba.Read_int();
			data.m_num3 = ba.Read_int();
			data.m_tpye3 = ba.Read_int();
			data.m_item4 = ba.Read_int();
			data.m_num4 = ba.Read_int();
			data.m_tpye4 = ba.Read_int();
			data.m_item5 = ba.Read_int();
			data.m_num5 = ba.Read_int();
			data.m_tpye5 = ba.Read_int();

		} // ReadRow;
		
	} // Cfgonline_reward

}
