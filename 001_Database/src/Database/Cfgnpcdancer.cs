/*
 * Holds the npcdancer table: each row has a type and a localized dialogue line, looked up by id.
 * FillBinary reads the header and the (id, row offset) index from the shared buffer. Get and
 * CacheAll then decode each row once through ReadRow and keep it in arrData.
 */
using Common;

namespace Database
{
	public class Cfgnpcdancer
	{
		public const string fileName = "npcdancer";

		static Cfgnpcdancer[] arrData;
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

		private int m_type;

		private string m_dialogue;
		
		public int id
		{
			get { 
				return m_id;
			}
		}
		
		public int type
		{
			get { 
				return m_type;
			}
		}

		public string dialogue
		{
			get { 
				return m_dialogue;
			}
		}
		
		/// <summary>
		/// Get the Cfgnpcdancer object with key(id).
		/// </summary>
		/// <param name="v">The key.</param>
		/// <returns></returns>
		static public Cfgnpcdancer Get( int v )
		{

			// Scans the index in order and decodes the first matching row on demand; if no id
			// matches, it returns null.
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
		static public Cfgnpcdancer[] GetAll()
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
			// Returns at once when every row has already been decoded; otherwise it fills only the
			// slots that are still null.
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
			// Same header layout as the other tables: row count, string block, key flag, reserved
			// int, index pairs, then table data, whose start is kept in tableDataOffset.
			_rowCount = ba.Read_int();
			int stringDataLength = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLength;
			
			hasKeyColumn = ba.Read_int() == 1;
			
			int reserve = ba.Read_int();
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgnpcdancer[_rowCount];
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

			Cfgnpcdancer data = new Cfgnpcdancer();
			arrData[rowIndex] = data;

			// The id comes from the index; the row bytes hold only type followed by the localized
			// dialogue, and they must be read in that order.
			data.m_id = id;
			
			data.m_type = ba.Read_int();
			data.m_dialogue = ba.Read_localize();

		} // ReadRow;
		
	} // Cfgnpcdancer

}
