/*
 * Loads NPC configuration rows on demand from the shared binary buffer ConfigManager.baAll.
 * FillBinary must run first: it reads the table header, records where the string block and the row
 * data start, and builds the id and row-offset index. Get and CacheAll then decode rows through
 * ReadRow only when they are first needed, and cache each decoded object in arrData. Three string
 * columns are resolved even later: each row keeps an offset into the string block, and the
 * property getter reads the text on first access and caches it.
 */
using Common;

namespace Database
{
	public partial class Cfgnpc
	{

		public const string fileName = "npc";

		/// <summary>
		/// One slot per row, in the same order as arrID and arrRowDataPosition; a slot stays null
		/// until ReadRow decodes that row.
		/// </summary>
		static Cfgnpc[] arrData;
		static private int _rowCount;
		static private bool hasKeyColumn;
		static private int[] arrID;
		static private int[] arrRowDataPosition;
		/// <summary>
		/// Counts rows decoded since the last Clear; CacheAll compares it with _rowCount to skip
		/// the scan once every row is loaded.
		/// </summary>
		static private int readedRowCount = 0;
		/// <summary>
		/// Stays -1 until FillBinary runs, and ReadRow does nothing while it is -1.
		/// </summary>
		static private int tableDataOffset = -1;
		/// <summary>
		/// Absolute start of this table's string block in ConfigManager.baAll; the lazy string
		/// getters add their stored offsets to it.
		/// </summary>
		static private int stringDataOffset = -1;

		
		// ==================================================
		// property member
		
		private int m_id;

		private string m_refname;

		private string m_name;

		private string m_title;

		private int m_npc_level;

		private int m_type;

		private int m_subtype;

		/// <summary>
		/// The paired _ba_pos field holds the state: -1 means an empty string, -2 means already
		/// resolved into m_param, and any other value is an offset into the string block.
		/// </summary>
		private string m_param = null;
		private int m_param_ba_pos;

		private int m_mo_type;

		private int m_multiple;

		private int m_npcface;

		private string m_commonTalk;

		private int m_button_type;

		private int m_enter_map;

		private int m_button_para1;

		private string m_npc_talk1 = null;
		private int m_npc_talk1_ba_pos;

		private string m_npc_talk2 = null;
		private int m_npc_talk2_ba_pos;
		private int m_idleRestNum;

		private float[] m_offset;

		private int m_modelUIScale;

		private int m_ncp_miniicon;

		private int m_ndirection;

		private int m_npc_head;

		private int m_npc_minimap;

		private int m_istalk;

		private int m_iscommunicate;

		private int m_npc_overlap;

		public int id
		{
			get { 
				return m_id;
			}
		}

		public string refname
		{
			get { 
				return m_refname;
			}
		}

		public string name
		{
			get { 
				return m_name;
			}
		}

		public string title
		{
			get { 
				return m_title;
			}
		}

		public int npc_level
		{
			get { 
				return m_npc_level;
			}
		}

		public int type
		{
			get { 
				return m_type;
			}
		}

		public int subtype
		{
			get { 
				return m_subtype;
			}
		}

		public string param
		{
			get { 
				// For example, with stringDataOffset 500 and a stored offset of 12, the text is
				// read at 512; the offset is then set to -2, so later calls return the cached
				// string without touching the buffer.
				if( m_param_ba_pos != -2  ) 
				{
					if( m_param_ba_pos == -1 )
					{
						m_param = "";
					}
					else 
					{
						ByteArray ba = ConfigManager.baAll;
						// This moves the position of the shared buffer and does not restore it
						// afterwards.
						ba.position = stringDataOffset + m_param_ba_pos;
						m_param = ba.Read_string();
					}
					m_param_ba_pos = -2;
				}
				return m_param;
			}
		}

		public int mo_type
		{
			get { 
				return m_mo_type;
			}
		}

		public int multiple
		{
			get { 
				return m_multiple;
			}
		}

		public int npcface
		{
			get { 
				return m_npcface;
			}
		}

		public string commonTalk
		{
			get { 
				return m_commonTalk;
			}
		}

		public int button_type
		{
			get { 
				return m_button_type;
			}
		}

		public int enter_map
		{
			get { 
				return m_enter_map;
			}
		}

		public int button_para1
		{
			get { 
				return m_button_para1;
			}
		}

		public string npc_talk1
		{
			get { 
				if( m_npc_talk1_ba_pos != -2  ) 
				{
					if( m_npc_talk1_ba_pos == -1 )
					{
						m_npc_talk1 = "";
					}
					else 
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_npc_talk1_ba_pos;
						m_npc_talk1 = ba.Read_string();
					}
					m_npc_talk1_ba_pos = -2;
				}
				return m_npc_talk1;
			}
		}

		public string npc_talk2
		{
			get { 
				if( m_npc_talk2_ba_pos != -2  ) 
				{
					if( m_npc_talk2_ba_pos == -1 )
					{
						m_npc_talk2 = "";
					}
					else 
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_npc_talk2_ba_pos;
						m_npc_talk2 = ba.Read_string();
					}
					m_npc_talk2_ba_pos = -2;
				}
				return m_npc_talk2;
			}
		}

		public int idleRestNum
		{
			get { 
				return m_idleRestNum;
			}
		}

		public float[] offset
		{
			get { 
				return m_offset;
			}
		}

		public int modelUIScale
		{
			get { 
				return m_modelUIScale;
			}
		}

		public int ncp_miniicon
		{
			get { 
				return m_ncp_miniicon;
			}
		}

		public int ndirection
		{
			get { 
				return m_ndirection;
			}
		}

		public int npc_head
		{
			get { 
				return m_npc_head;
			}
		}

		public int npc_minimap
		{
			get { 
				return m_npc_minimap;
			}
		}

		public int istalk
		{
			get { 
				return m_istalk;
			}
		}

		public int iscommunicate
		{
			get { 
				return m_iscommunicate;
			}
		}

		public int npc_overlap
		{
			get { 
				return m_npc_overlap;
			}
		}

		
		/// <summary>
		/// Get the Cfgnpc object with key(id).
		/// </summary>
		/// <param name="v">The key.</param>
		/// <returns></returns>
		static public Cfgnpc Get( int v )
		{

			// Linear search of the index, so a lookup costs up to rowCount comparisons; if an id
			// is repeated, the first row wins, and an unknown id returns null.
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
		static public Cfgnpc[] GetAll()
		{
			// Decodes every row first, so the returned array does not hold null slots for rows
			// that were never read.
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
			// Only the decoded objects and the counter are dropped; arrID, the offsets and
			// _rowCount keep their values from FillBinary.
			arrData = null;
			readedRowCount = 0;
		}

		internal static void FillBinary( ByteArray ba )
		{
			// The header layout is: row count, string block length, string block bytes, key-column
			// flag, a reserved int, then one (id, row offset) pair per row, then the table data
			// length and the table data.
			_rowCount = ba.Read_int();
			int stringDataLength = ba.Read_int();
			stringDataOffset = ba.position;
			// Skips over the string block without reading it; the bytes stay in the buffer for the
			// getters to read later, at stringDataOffset plus an offset.
			ba.position += stringDataLength;
			
			hasKeyColumn = ba.Read_int() == 1;
			
			int reserve = ba.Read_int();
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgnpc[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataLength = ba.Read_int();
			tableDataOffset = ba.position;
			// Leaves ba.position just past this table's data, and no rows are decoded here.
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

			// The counter goes up before decoding, once per call, so CacheAll relies on each row
			// being read only once.
			readedRowCount++;

			ByteArray ba = ConfigManager.baAll;
			// Row offsets in the index are relative to the start of the table data.
			ba.position = tableDataOffset + dataPosition;

			Cfgnpc data = new Cfgnpc();
			arrData[rowIndex] = data;

			// The id comes from the index, not from the row bytes, so the row data starts with the
			// refname column.
			data.m_id = id;
			
			// These reads must follow the column order of the binary row exactly: localized text
			// is read inline, while the lazy string columns store only an int offset.
			data.m_refname = ba.Read_localize();
			data.m_name = ba.Read_localize();
			data.m_title = ba.Read_localize();
			data.m_npc_level = ba.Read_int();
			data.m_type = ba.Read_int();
			data.m_subtype = ba.Read_int();
			data.m_param_ba_pos = ba.Read_int(); // m_param
			data.m_mo_type = ba.Read_int();
			data.m_multiple = ba.Read_int();
			data.m_npcface = ba.Read_int();
			data.m_commonTalk = ba.Read_localize();
			data.m_button_type = ba.Read_int();
			data.m_enter_map = ba.Read_int();
			data.m_button_para1 = ba.Read_int();
			data.m_npc_talk1_ba_pos = ba.Read_int(); // m_npc_talk1
			data.m_npc_talk2_ba_pos = ba.Read_int(); // m_npc_talk2
			data.m_idleRestNum = ba.Read_int();
			data.m_offset = ba.Read_float_array();
			data.m_modelUIScale = ba.Read_int();
			data.m_ncp_miniicon = ba.Read_int();
			data.m_ndirection = ba.Read_int();
			data.m_npc_head = ba.Read_int();
			data.m_npc_minimap = ba.Read_int();
			data.m_istalk = ba.Read_int();
			data.m_iscommunicate = ba.Read_int();
			data.m_npc_overlap = ba.Read_int();

		} // ReadRow;
		
	} // Cfgnpc

}
