/*
 * Holds the object table: a localized name and collection text, collection timing and mode, hold
 * time, icon, params, refresh cooldown, gather count and drop id. FillBinary reads the header and
 * the (id, row offset) index from ConfigManager.baAll. Rows are decoded on demand by ReadRow and
 * cached in arrData. The animation, animation2 and collect_sfx strings are only offsets until
 * their getter first reads them from the string block.
 */
using Common;

namespace Database
{
	public class Cfgobject
	{
		public const string fileName = "object";

		static Cfgobject[] arrData;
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

		private string m_name;

		private int m_type;

		/// <summary>
		/// Each lazy string has a paired _ba_pos field: -1 means an empty string, -2 means already
		/// resolved, and any other value is an offset into the string block.
		/// </summary>
		private string m_animation = null;
		private int m_animation_ba_pos;

		private string m_animation2 = null;
		private int m_animation2_ba_pos;

		private int m_icon;

		private int m_collect_time;

		private int m_collect_mode;

		private int m_hold_time;

		private string m_collect_string;

		private string m_collect_sfx = null;
		private int m_collect_sfx_ba_pos;

		private int m_param1;

		private int[] m_param2;

		private int m_freshCD;

		private int m_gather_Times;

		private int m_dropid;
		
		public int id
		{
			get { 
				return m_id;
			}
		}
		
		public string name
		{
			get { 
				return m_name;
			}
		}
		
		public int type
		{
			get { 
				return m_type;
			}
		}

		public string animation
		{
			get { 
				// On first access the text is read at stringDataOffset plus the stored offset, or
				// set to "" for -1; the offset then becomes -2, so the buffer is read only once.
				if( m_animation_ba_pos != -2  ) 
				{
					if( m_animation_ba_pos == -1 )
					{
						m_animation = "";
					}
					else 
					{
						// Moves the position of the shared buffer, which ReadRow and the other
						// getters also set before they read.
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_animation_ba_pos;
						m_animation = ba.Read_string();
					}
					m_animation_ba_pos = -2;
				}
				return m_animation;
			}
		}

		public string animation2
		{
			get { 
				if( m_animation2_ba_pos != -2  ) 
				{
					if( m_animation2_ba_pos == -1 )
					{
						m_animation2 = "";
					}
					else 
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_animation2_ba_pos;
						m_animation2 = ba.Read_string();
					}
					m_animation2_ba_pos = -2;
				}
				return m_animation2;
			}
		}
		
		public int icon
		{
			get { 
				return m_icon;
			}
		}
		
		public int collect_time
		{
			get { 
				return m_collect_time;
			}
		}
		
		public int collect_mode
		{
			get { 
				return m_collect_mode;
			}
		}
		
		public int hold_time
		{
			get { 
				return m_hold_time;
			}
		}
		
		public string collect_string
		{
			get { 
				return m_collect_string;
			}
		}

		public string collect_sfx
		{
			get { 
				if( m_collect_sfx_ba_pos != -2  ) 
				{
					if( m_collect_sfx_ba_pos == -1 )
					{
						m_collect_sfx = "";
					}
					else 
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_collect_sfx_ba_pos;
						m_collect_sfx = ba.Read_string();
					}
					m_collect_sfx_ba_pos = -2;
				}
				return m_collect_sfx;
			}
		}
		
		public int param1
		{
			get { 
				return m_param1;
			}
		}

		public int[] param2
		{
			get { 
				return m_param2;
			}
		}
		
		public int freshCD
		{
			get { 
				return m_freshCD;
			}
		}
		
		public int gather_Times
		{
			get { 
				return m_gather_Times;
			}
		}
		
		public int dropid
		{
			get { 
				return m_dropid;
			}
		}
		
		/// <summary>
		/// Get the Cfgobject object with key(id).
		/// </summary>
		/// <param name="v">The key.</param>
		/// <returns></returns>
		static public Cfgobject Get( int v )
		{

			// Linear scan of the ids; the row is decoded on first request, and null is returned
			// for an id not in the table.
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
		static public Cfgobject[] GetAll()
		{
			// Forces every row to be decoded, so the array holds no null slots from rows that were
			// never read.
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
			// Keeps the index and the offsets, so after Clear only the decoded row objects are
			// gone.
			arrData = null;
			readedRowCount = 0;
		}

		internal static void FillBinary( ByteArray ba )
		{
			// The header is read in the shared order: row count, string block length, and the
			// string block, which is skipped but stays in the buffer.
			_rowCount = ba.Read_int();
			int stringDataLength = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLength;
			
			hasKeyColumn = ba.Read_int() == 1;
			
			int reserve = ba.Read_int();
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgobject[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataLength = ba.Read_int();
			// Row offsets stored in arrRowDataPosition are added to this value in ReadRow.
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

			Cfgobject data = new Cfgobject();
			arrData[rowIndex] = data;

			// The reads below must follow the column order of the row exactly; one read out of
			// order would shift every later field.
			data.m_id = id;
			
			data.m_name = ba.Read_localize();
			data.m_type = ba.Read_int();
			// Only an int offset is stored here; the animation getter resolves it later.
			data.m_animation_ba_pos = ba.Read_int(); // m_animation
			data.m_animation2_ba_pos = ba.Read_int(); // m_animation2
			data.m_icon = ba.Read_int();
			data.m_collect_time = ba.Read_int();
			data.m_collect_mode = ba.Read_int();
			data.m_hold_time = ba.Read_int();
			data.m_collect_string = ba.Read_localize();
			data.m_collect_sfx_ba_pos = ba.Read_int(); // m_collect_sfx
			data.m_param1 = ba.Read_int();
			// param2 is read as an int array, while param1 is a single int.
			data.m_param2 = ba.Read_int_array();
			data.m_freshCD = ba.Read_int();
			data.m_gather_Times = ba.Read_int();
			data.m_dropid = ba.Read_int();

		} // ReadRow;
		
	} // Cfgobject

}
