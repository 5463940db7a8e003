/*
 * Holds per-level base player stats from the player_base table, keyed by the Level column, with
 * lazy row decoding from ConfigManager.baAll. FillBinary records the keys and row offsets, and
 * Get, CacheAll and GetAll decode rows on demand into a static array. GetBaseProps turns a row's
 * base values and per-level increments into a stat for a given level, selected by a numeric stat
 * id. The two career helpers call CacheAll first, so they can read arrData directly without null
 * checks on rows that were never decoded.
 */
namespace Database
{
	public class Cfgplayer_base
	{
		public const string fileName = "player_base";

		/// <summary>
		/// Decoded rows, indexed like arrID; entries stay null until ReadRow fills them.
		/// </summary>
		private static Cfgplayer_base[] arrData;

		private static int _rowCount;

		private static bool hasKeyColumn;

		private static int[] arrID;

		private static int[] arrRowDataPosition;

		private int m_Level;

		private int m_MaxLevel;

		private int m_Class;

		private int m_MaxHP;

		private int m_PhysicalAttack;

		private int m_MagicAttack;

		private int m_PhysicalDefence;

		private int m_MagicDefence;

		private int m_CriticalLevel;

		private int m_CriticalResistLevel;

		private int m_MaxHPMultiply;

		private int m_PhysicalAttackMultiply;

		private int m_MagicAttackMultiply;

		private int m_PhysicalDefenceMultiply;

		private int m_MagicDefenceMultiply;

		private int m_CriticalLevelMultiply;

		private int m_CriticalResistLevelMultiply;

		public int Level
		{
			get
			{
				return this.m_Level;
			}
		}

		public int MaxLevel
		{
			get
			{
				return this.m_MaxLevel;
			}
		}

		public int Class
		{
			get
			{
				return this.m_Class;
			}
		}

		public int MaxHP
		{
			get
			{
				return this.m_MaxHP;
			}
		}

		public int PhysicalAttack
		{
			get
			{
				return this.m_PhysicalAttack;
			}
		}

		public int MagicAttack
		{
			get
			{
				return this.m_MagicAttack;
			}
		}

		public int PhysicalDefence
		{
			get
			{
				return this.m_PhysicalDefence;
			}
		}

		public int MagicDefence
		{
			get
			{
				return this.m_MagicDefence;
			}
		}

		public int CriticalLevel
		{
			get
			{
				return this.m_CriticalLevel;
			}
		}

		public int CriticalResistLevel
		{
			get
			{
				return this.m_CriticalResistLevel;
			}
		}

		public int MaxHPMultiply
		{
			get
			{
				return this.m_MaxHPMultiply;
			}
		}

		public int PhysicalAttackMultiply
		{
			get
			{
				return this.m_PhysicalAttackMultiply;
			}
		}

		public int MagicAttackMultiply
		{
			get
			{
				return this.m_MagicAttackMultiply;
			}
		}

		public int PhysicalDefenceMultiply
		{
			get
			{
				return this.m_PhysicalDefenceMultiply;
			}
		}

		public int MagicDefenceMultiply
		{
			get
			{
				return this.m_MagicDefenceMultiply;
			}
		}

		public int CriticalLevelMultiply
		{
			get
			{
				return this.m_CriticalLevelMultiply;
			}
		}

		public int CriticalResistLevelMultiply
		{
			get
			{
				return this.m_CriticalResistLevelMultiply;
			}
		}

		/// <summary>
		/// v is matched against the Level key. The first matching row is decoded if needed and
		/// returned, or null if none matches.
		/// </summary>
		public static Cfgplayer_base Get(int v)
		{
			for (int i = 0; i < Cfgplayer_base._rowCount; i++)
			{
				if (Cfgplayer_base.arrID[i] == v)
				{
					if (Cfgplayer_base.arrData[i] == null)
					{
						Cfgplayer_base.ReadRow(Cfgplayer_base.arrID[i], i, Cfgplayer_base.arrRowDataPosition[i]);
					}
					return Cfgplayer_base.arrData[i];
				}
			}
			return null;
		}

		public static Cfgplayer_base[] GetAll()
		{
			Cfgplayer_base.CacheAll();
			return Cfgplayer_base.arrData;
		}

		public static int rowCount
		{
			get
			{
				return Cfgplayer_base._rowCount;
			}
		}

		/// <summary>
		/// Skips the scan when readedRowCount has reached _rowCount; otherwise fills only the null
		/// entries, so rows already fetched by Get are not read again.
		/// </summary>
		public static bool CacheAll()
		{
			if (Cfgplayer_base.readedRowCount >= Cfgplayer_base._rowCount)
			{
				return true;
			}
			for (int i = 0; i < Cfgplayer_base._rowCount; i++)
			{
				if (Cfgplayer_base.arrData[i] == null)
				{
					Cfgplayer_base.ReadRow(Cfgplayer_base.arrID[i], i, Cfgplayer_base.arrRowDataPosition[i]);
				}
			}
			return true;
		}

		/// <summary>
		/// Resetting the counter with the array keeps CacheAll from returning early on an empty
		/// cache.
		/// </summary>
		internal static void Clear()
		{
			Cfgplayer_base.arrData = null;
			Cfgplayer_base.readedRowCount = 0;
		}

		/// <summary>
		/// Reads the row count, skips the string block but keeps its start, reads the key-column
		/// flag and one discarded int, then fills the id and offset tables and notes the start of
		/// the row block.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			Cfgplayer_base._rowCount = ba.Read_int();
			int stringDataLength = ba.Read_int();
			Cfgplayer_base.stringDataOffset = ba.position;
			ba.position += stringDataLength;
			Cfgplayer_base.hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			Cfgplayer_base.arrID = new int[Cfgplayer_base._rowCount];
			Cfgplayer_base.arrRowDataPosition = new int[Cfgplayer_base._rowCount];
			Cfgplayer_base.arrData = new Cfgplayer_base[Cfgplayer_base._rowCount];
			for (int i = 0; i < Cfgplayer_base._rowCount; i++)
			{
				Cfgplayer_base.arrID[i] = ba.Read_int();
				Cfgplayer_base.arrRowDataPosition[i] = ba.Read_int();
			}
			int num2 = ba.Read_int();
			Cfgplayer_base.tableDataOffset = ba.position;
			ba.position += num2;
		}

		private static void ReadRow(int rowIndex)
		{
			Cfgplayer_base.ReadRow(Cfgplayer_base.arrID[rowIndex], rowIndex, Cfgplayer_base.arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// Returns without creating a row while the table offset is still -1.
			if (Cfgplayer_base.tableDataOffset == -1)
			{
				return;
			}
			Cfgplayer_base.readedRowCount++;
			ByteArray baAll = ConfigManager.baAll;
			baAll.position = Cfgplayer_base.tableDataOffset + dataPosition;
			Cfgplayer_base cfgplayer_base = new Cfgplayer_base();
			Cfgplayer_base.arrData[rowIndex] = cfgplayer_base;
			// The key from arrID becomes Level; the row bytes start at MaxLevel.
			cfgplayer_base.m_Level = id;
			// All sixteen remaining columns are ints, read in this fixed order: MaxLevel, Class,
			// seven base stats, then their seven per-level increments in the same stat order.
			cfgplayer_base.m_MaxLevel = baAll.Read_int();
			cfgplayer_base.m_Class = baAll.Read_int();
			cfgplayer_base.m_MaxHP = baAll.Read_int();
			cfgplayer_base.m_PhysicalAttack = baAll.Read_int();
			cfgplayer_base.m_MagicAttack = baAll.Read_int();
			cfgplayer_base.m_PhysicalDefence = baAll.Read_int();
			cfgplayer_base.m_MagicDefence = baAll.Read_int();
			cfgplayer_base.m_CriticalLevel = baAll.Read_int();
			cfgplayer_base.m_CriticalResistLevel = baAll.Read_int();
			cfgplayer_base.m_MaxHPMultiply = baAll.Read_int();
			cfgplayer_base.m_PhysicalAttackMultiply = baAll.Read_int();
			cfgplayer_base.m_MagicAttackMultiply = baAll.Read_int();
			cfgplayer_base.m_PhysicalDefenceMultiply = baAll.Read_int();
			cfgplayer_base.m_MagicDefenceMultiply = baAll.Read_int();
			cfgplayer_base.m_CriticalLevelMultiply = baAll.Read_int();
			cfgplayer_base.m_CriticalResistLevelMultiply = baAll.Read_int();
		}

		/// <summary>
		/// Grows a base stat linearly with level: base plus increment times (level - 1). For
		/// example, with MaxHP 100 and MaxHPMultiply 12, id 135 at level 5 gives 100 + 12 * 4 =
		/// 148. At level 1 the base is returned unchanged, and level 0 gives base minus one
		/// increment.
		/// </summary>
		public int GetBaseProps(int id, int level)
		{
			switch (id)
			{
			case 135:
				return this.MaxHP + this.MaxHPMultiply * (level - 1);
			case 136:
				return this.PhysicalAttack + this.PhysicalAttackMultiply * (level - 1);
			case 137:
				return this.MagicAttack + this.MagicAttackMultiply * (level - 1);
			case 138:
				return this.PhysicalDefence + this.PhysicalDefenceMultiply * (level - 1);
			case 139:
				return this.MagicDefence + this.MagicDefenceMultiply * (level - 1);
			case 140:
				return this.CriticalLevel + this.CriticalLevelMultiply * (level - 1);
			case 141:
				return this.CriticalResistLevel + this.CriticalResistLevelMultiply * (level - 1);
			// Any id outside 135 to 141 yields 1 rather than a stat value.
			default:
				return 1;
			}
		}

		/// <summary>
		/// The career argument is the only filter. The result is the first row in table order whose
		/// Class equals it, or null if no row matches.
		/// </summary>
		public static Cfgplayer_base GetPlayerByLVAndCareer(int career)
		{
			// Decodes every row up front so that arrData[i] is filled before its Class is read.
			Cfgplayer_base.CacheAll();
			Cfgplayer_base cfgplayer_base = null;
			for (int i = 0; i < Cfgplayer_base._rowCount; i++)
			{
				cfgplayer_base = Cfgplayer_base.arrData[i];
				if (cfgplayer_base.Class == career)
				{
					return cfgplayer_base;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the MaxLevel of the first row in table order with a matching Class, or 0 when no
		/// row matches.
		/// </summary>
		public static int GetPlayerMaxLevelByCareer(int career)
		{
			int result = 0;
			Cfgplayer_base.CacheAll();
			for (int i = 0; i < Cfgplayer_base._rowCount; i++)
			{
				if (Cfgplayer_base.arrData[i].Class == career)
				{
					result = Cfgplayer_base.arrData[i].MaxLevel;
					break;
				}
			}
			return result;
		}

		private static int readedRowCount = 0;

		private static int tableDataOffset = -1;

		private static int stringDataOffset = -1;
	}
}
