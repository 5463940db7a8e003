/*
 * Generated accessor for the offstringingame table. FillBinary parses the shared header, keeps the
 * string block and table data offsets, and allocates the id and offset index. The partial class in
 * Cfgoffstringingame_Base reads its keyword index and tree starting at tableDataOffset. ReadRow
 * can decode a row as an id plus a lazily resolved offstring.
 */
using Common;

namespace Database
{
	public partial class Cfgoffstringingame
	{
		public const string fileName = "offstringingame";

		static Cfgoffstringingame[] arrData;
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

		/// <summary>
		/// m_offstring_ba_pos uses -1 for an empty string, -2 once resolved, and otherwise an
		/// offset into the string block.
		/// </summary>
		private string m_offstring = null;
		private int m_offstring_ba_pos;
		
		public int id
		{
			get { 
				return m_id;
			}
		}

		public string offstring
		{
			get { 
				// The text is read from the string block on the first call only, and later calls
				// return the cached string.
				if( m_offstring_ba_pos != -2  ) 
				{
					if( m_offstring_ba_pos == -1 )
					{
						m_offstring = "";
					}
					else 
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_offstring_ba_pos;
						m_offstring = ba.Read_string();
					}
					m_offstring_ba_pos = -2;
				}
				return m_offstring;
			}
		}
		
		/// <summary>
		/// Get the Cfgoffstringingame object with key(id).
		/// </summary>
		/// <param name="v">The key.</param>
		/// <returns></returns>
		static public Cfgoffstringingame Get( int v )
		{
			
			return null;
		}

		/// <summary>
		/// Get all the data.
		/// </summary>
		/// <returns></returns>
		static public Cfgoffstringingame[] GetAll()
		{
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
			return true;
		}

		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}

		internal static void FillBinary( ByteArray ba )
		{
			// Reads the same header layout as the other tables; tableDataOffset, recorded below,
			// is where Init in the partial class starts reading.
			_rowCount = ba.Read_int();
			int stringDataLength = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLength;
			
			hasKeyColumn = ba.Read_int() == 1;
			
			int reserve = ba.Read_int();
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgoffstringingame[_rowCount];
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
			if( tableDataOffset == -1 )
			{
				return;
			}

			readedRowCount++;

			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			Cfgoffstringingame data = new Cfgoffstringingame();
			arrData[rowIndex] = data;

			data.m_id = id;
			
			// A row holds only the string offset after the id taken from the index.
			data.m_offstring_ba_pos = ba.Read_int(); // m_offstring

		} // ReadRow;
		
	} // Cfgoffstringingame

}
