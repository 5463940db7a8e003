/*
 * Holds a keyed table whose rows carry one string and nine integer columns. Each row is decoded
 * from the shared config buffer only when it is first requested. FillBinary fills parallel arrays
 * of ids and data offsets and skips over the string pool and the row data. ReadRow later seeks
 * ConfigManager.baAll to tableDataOffset plus a row's offset and reads the columns in stored
 * order. The Faction string is resolved from the pool on first access and then cached.
 */
namespace Database
{
	public class CfgFactionList
	{
		public const	string	fileName	=	"FactionList";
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
		///  Faction 
		/// </summary>
		public string Faction
		{
			get
			{
				//Deal with string value
				if(m_Faction_ba_pos != -2)
				{
					// -1 yields an empty string, and any other value is an offset into the string
					// pool. Once read, the field is set to -2 so later calls return the cached
					// text.
					if(m_Faction_ba_pos == -1)
					{
						m_Faction = ""; 
					}
					else
					{
						ByteArray ba = ConfigManager.baAll; 	
						ba.position = stringDataOffset + m_Faction_ba_pos;
						m_Faction = ba.Read_string();
					}
					//Set the flag
					m_Faction_ba_pos = -2;
				}
				return m_Faction;
			}
		}
		/// <summary>
		///  Player 
		/// </summary>
		public int Player
		{
			get
			{
				return m_Player;
			}
		}
		/// <summary>
		///  AlliedMonster 
		/// </summary>
		public int AlliedMonster
		{
			get
			{
				return m_AlliedMonster;
			}
		}
		/// <summary>
		///  HostileMonster 
		/// </summary>
		public int HostileMonster
		{
			get
			{
				return m_HostileMonster;
			}
		}
		/// <summary>
		///  BattleBlue 
		/// </summary>
		public int BattleBlue
		{
			get
			{
				return m_BattleBlue;
			}
		}
		/// <summary>
		///  BattleRed 
		/// </summary>
		public int BattleRed
		{
			get
			{
				return m_BattleRed;
			}
		}
		/// <summary>
		///  TeamMate 
		/// </summary>
		public int TeamMate
		{
			get
			{
				return m_TeamMate;
			}
		}
		/// <summary>
		///  NonTeamMate 
		/// </summary>
		public int NonTeamMate
		{
			get
			{
				return m_NonTeamMate;
			}
		}
		/// <summary>
		///  MemberShip 
		/// </summary>
		public int MemberShip
		{
			get
			{
				return m_MemberShip;
			}
		}
		/// <summary>
		///  NonMemberShip 
		/// </summary>
		public int NonMemberShip
		{
			get
			{
				return m_NonMemberShip;
			}
		}

		public static CfgFactionList Get(int v)
		{
			// Returns the first row whose id matches, building it if needed. If no id matches,
			// null is returned.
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

		public static CfgFactionList[] GetAll()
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

		private static CfgFactionList[] arrData;

		private static int _rowCount;

		public static bool CacheAll()
		{
			// readedRowCount counts the rows built since the last Clear. Once it reaches the row
			// count every slot is filled, so the scan is skipped. The method returns true on both
			// paths.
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
			// Drops the cached rows but keeps arrID and the offsets. arrData is null afterwards,
			// and Get and CacheAll index it, so FillBinary has to run again before either is
			// called.
			arrData = null;
			readedRowCount = 0;
		}
		
		private static int tableDataOffset = -1;
		
		private static int stringDataOffset = -1;
		
		internal static void FillBinary(ByteArray ba)
		{
			// Header read in this order: row count, string pool length, pool bytes, key flag, one
			// skipped int, an id and data offset per row, then the data length and the row data.
			// With 3 rows, that is six ints of index before the data length.
			_rowCount = ba.Read_int();
			int stringBytesLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringBytesLen;
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();//Dummy
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgFactionList[_rowCount];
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
				return;
			}
			
			// The counter rises once per decoded row; CacheAll uses it to tell when every row is
			// present.
			++readedRowCount;
			
			ByteArray ba =  ConfigManager.baAll;
			
			// Offsets were measured in the buffer passed to FillBinary but are applied to
			// ConfigManager.baAll, so both must hold the same bytes.
			ba.position = tableDataOffset + dataPosition;
			CfgFactionList tmp = new CfgFactionList();
			arrData[rowIndex] = tmp;

			tmp.m_id = id;

			
			// Columns are read in their stored order. Adding or reordering a column means changing
			// this sequence to match, or every later field reads the wrong bytes.
			tmp.m_Faction_ba_pos = ba.Read_int();
			tmp.m_Player = ba.Read_int();
			tmp.m_AlliedMonster = ba.Read_int();
			tmp.m_HostileMonster = ba.Read_int();
			tmp.m_BattleBlue = ba.Read_int();
			tmp.m_BattleRed = ba.Read_int();
			tmp.m_TeamMate = ba.Read_int();
			tmp.m_NonTeamMate = ba.Read_int();
			tmp.m_MemberShip = ba.Read_int();
			tmp.m_NonMemberShip = ba.Read_int();
		}

		private int m_id;



		/// [config key:str]Faction
		private string m_Faction;

		private int m_Faction_ba_pos;

		/// [config key:int]Player
		private int m_Player;
		/// [config key:int]AlliedMonster
		private int m_AlliedMonster;
		/// [config key:int]HostileMonster
		private int m_HostileMonster;
		/// [config key:int]BattleBlue
		private int m_BattleBlue;
		/// [config key:int]BattleRed
		private int m_BattleRed;
		/// [config key:int]TeamMate
		private int m_TeamMate;
		/// [config key:int]NonTeamMate
		private int m_NonTeamMate;
		/// [config key:int]MemberShip
		private int m_MemberShip;
		/// [config key:int]NonMemberShip
		private int m_NonMemberShip;

#endregion

		
	}
}
