/*
 * Holds the npcstore table, keyed by storeid. Each row lists an item id, a second id, quality,
 * price, price type, number_d, type and level. FillBinary reads the header and the index of keys
 * and row offsets. Get and CacheAll decode rows lazily through ReadRow into arrData, so each row
 * is built at most once until Clear.
 */
using Common;

namespace Database
{
	public class Cfgnpcstore
	{
		public const string fileName = "npcstore";

		static Cfgnpcstore[] arrData;
		static private int _rowCount;
		static private bool hasKeyColumn;
		static private int[] arrID;
		static private int[] arrRowDataPosition;
		static private int readedRowCount = 0;
		static private int tableDataOffset = -1;
		static private int stringDataOffset = -1;

		
		// ==================================================
		// property member
		
		private int m_storeid;

		private int m_itemid;

		/// <summary>
		/// Unlike the other tables, id here is an ordinary column read from the row bytes; the key
		/// from the index is stored in m_storeid.
		/// </summary>
		private int m_id;

		private int m_quality;

		private int m_itemprice;

		private int m_pricetype;

		private int m_number_d;

		private int m_type;

		private int m_level;
		
		public int storeid
		{
			get { 
				return m_storeid;
			}
		}
		
		public int itemid
		{
			get { 
				return m_itemid;
			}
		}
		
		public int id
		{
			get { 
				return m_id;
			}
		}
		
		public int quality
		{
			get { 
				return m_quality;
			}
		}
		
		public int itemprice
		{
			get { 
				return m_itemprice;
			}
		}
		
		public int pricetype
		{
			get { 
				return m_pricetype;
			}
		}
		
		public int number_d
		{
			get { 
				return m_number_d;
			}
		}
		
		public int type
		{
			get { 
				return m_type;
			}
		}
		
		public int level
		{
			get { 
				return m_level;
			}
		}
		
		/// <summary>
		/// Get the Cfgnpcstore object with key(storeid).
		/// </summary>
		/// <param name="v">The key.</param>
		/// <returns></returns>
		static public Cfgnpcstore Get( int v )
		{

			// Matches v against the storeid keys, not against the id column; the first match wins,
			// and null is returned when nothing matches.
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
		static public Cfgnpcstore[] GetAll()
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
			// Skips the scan once readedRowCount shows that every row has been decoded.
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
			arrData = null;
			readedRowCount = 0;
		}

		internal static void FillBinary( ByteArray ba )
		{
			// Reads the header in the shared layout, records where the string block and the table
			// data start, and builds the key and offset index.
			_rowCount = ba.Read_int();
			int stringDataLength = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLength;
			
			hasKeyColumn = ba.Read_int() == 1;
			
			int reserve = ba.Read_int();
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgnpcstore[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataLength = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataLength;
		}

		static void ReadRow( int rowIndex )
		{
			ReadRow( arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex] );
		}

		static void ReadRow( int id, int rowIndex, int dataPosition )
		{
			// Before FillBinary has run, the row slot is left null.
			if( tableDataOffset == -1 )
			{
				return;
			}

			readedRowCount++;

			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			Cfgnpcstore data = new Cfgnpcstore();
			arrData[rowIndex] = data;

			// The key from the index becomes storeid; the eight int columns that follow are read
			// in row order, starting with itemid.
			data.m_storeid = id;
			
			data.m_itemid = ba.Read_int();
			data.m_id = ba.Read_int();
			data.m_quality = ba.Read_int();
			data.m_itemprice = ba.Read_int();
			data.m_pricetype = ba.Read_int();
			data.m_number_d = ba.Read_int();
			data.m_type = ba.Read_int();
			data.m_level = ba.Read_int();

		} // ReadRow;
		
	} // Cfgnpcstore

}
