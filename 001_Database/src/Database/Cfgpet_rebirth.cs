/*
 * Holds the pet rebirth table: for each rebirth level and quality, it stores flat stat bonuses,
 * percentage multipliers and a growth value. In the index, rows are keyed by rebirth level, and
 * they are decoded lazily from ConfigManager.baAll into a static cache.
 * GetRebirthByRebirthAndQuality forces a full decode with CacheAll, then scans the cache for a row
 * matching both rebirth level and quality.
 */
namespace Database
{
	/// <summary>
	/// 宠物的进化表
	/// petRebirth:进化等级
	/// petQuality:品质等级
	/// MaxHP2：blood血值
	/// PhysicalAttack：PA物攻
	/// MagicAttack：MA技攻
	/// PhysicalDefence：PD物防
	/// MagicDefence：MD技防
	/// MaxHP2Multiply：血(百分比)
	/// PhysicalAttackMultiply：PA物攻(百分比)
	/// MagicAttackMultiply：MA技攻(百分比)
	/// PhysicalDefenceMultiply：PD物防(百分比)
	/// MagicDefenceMultiply：MD技防(百分比)
	/// RebirthGrow：进化成长列，万分比
	/// </summary>
	public class Cfgpet_rebirth
	{
		public const string fileName = "pet_rebirth";

		private static Cfgpet_rebirth[] arrData = null;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static  int stringDataOffset = -1;
		private static int _rowCount = 0;
		private static bool hasKeyColumn = false;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		/// <summary>
		/// Filled from the index id, so several rows can share one rebirth level with different
		/// qualities.
		/// </summary>
		private int m_petRebirth;
		private int m_petQuality;
		private int m_MaxHP2;
		private int m_PhysicalAttack;
		private int m_MagicAttack;
		private int m_PhysicalDefence;
		private int m_MagicDefence;
		private float m_MaxHP2Multiply;
		private float m_PhysicalAttackMultiply;
		private float m_MagicAttackMultiply;
		private float m_PhysicalDefenceMultiply;
		private float m_MagicDefenceMultiply;
		private float m_RebirthGrow;

		private static void ParseEx(Cfgpet_rebirth data)
		{
		}

		public  int petRebirth
		{
			get
			{
				return m_petRebirth;
			}
		}

		public  int petQuality
		{
			get
			{
				return m_petQuality;
			}
		}

		public  int MaxHP2
		{
			get
			{
				return m_MaxHP2;
			}
		}

		public  int PhysicalAttack
		{
			get
			{
				return m_PhysicalAttack;
			}
		}

		public  int MagicAttack
		{
			get
			{
				return m_MagicAttack;
			}
		}

		public  int PhysicalDefence
		{
			get
			{
				return m_PhysicalDefence;
			}
		}

		public  int MagicDefence
		{
			get
			{
				return m_MagicDefence;
			}
		}

		public  float MaxHP2Multiply
		{
			get
			{
				return m_MaxHP2Multiply;
			}
		}

		public  float PhysicalAttackMultiply
		{
			get
			{
				return m_PhysicalAttackMultiply;
			}
		}

		public  float MagicAttackMultiply
		{
			get
			{
				return m_MagicAttackMultiply;
			}
		}

		public  float PhysicalDefenceMultiply
		{
			get
			{
				return m_PhysicalDefenceMultiply;
			}
		}

		public  float MagicDefenceMultiply
		{
			get
			{
				return m_MagicDefenceMultiply;
			}
		}

		public  float RebirthGrow
		{
			get
			{
				return m_RebirthGrow;
			}
		}

		/// <summary>
		/// Matches only the rebirth level, so when several qualities share that level, the first
		/// row in file order is returned; GetRebirthByRebirthAndQuality picks by both values.
		/// </summary>
		public static Cfgpet_rebirth Get(int v)
		{
			int rowIndex;
			
			for (rowIndex = 0; rowIndex < _rowCount; rowIndex++)
			{
				if (arrID[rowIndex] == v)
				{
					if (arrData[rowIndex] == null)
						ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
					return arrData[rowIndex];
				}
			}

			return null;
		}

		public static Cfgpet_rebirth[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount
		{
			get
			{
				return _rowCount;
			}
		}

		/// <summary>
		/// Decodes each still-null row and always returns true; if readedRowCount already equals
		/// _rowCount, it returns without scanning.
		/// </summary>
		public static  bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;
			
			for (int rowIndex = 0; rowIndex < _rowCount; rowIndex++)
			{
				if (arrData[rowIndex] == null)
					ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
			}

			return true;
		}

		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}

		/// <summary>
		/// The table has to be indexed here before any lookup; until then, _rowCount is 0 and every
		/// search finds nothing.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			int blockSize;
			int dataOffset;
			
			_rowCount = ba.Read_int();

			blockSize = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += blockSize;

			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();

			

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgpet_rebirth[_rowCount];

			for (int rowIndex = 0; rowIndex < _rowCount; rowIndex++)
			{
				arrID[rowIndex] = ba.Read_int();
				arrRowDataPosition[rowIndex] = ba.Read_int();
			}

			dataOffset = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += dataOffset;
			

		}

		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

		/// <summary>
		/// Returns without decoding when FillBinary has not set tableDataOffset.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;

			readedRowCount++;

			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			Cfgpet_rebirth data = new Cfgpet_rebirth();
			arrData[rowIndex] = data;
			
			// The rebirth level is taken from the index; the row bytes begin with quality,
			// followed by five ints and six floats in column order.
			data.m_petRebirth = id;
			data.m_petQuality = ba.Read_int();
			data.m_MaxHP2 = ba.Read_int();
			data.m_PhysicalAttack = ba.Read_int();
			data.m_MagicAttack = ba.Read_int();
			data.m_PhysicalDefence = ba.Read_int();
			data.m_MagicDefence = ba.Read_int();
			data.m_MaxHP2Multiply = ba.Read_float();
			data.m_PhysicalAttackMultiply = ba.Read_float();
			data.m_MagicAttackMultiply = ba.Read_float();
			data.m_PhysicalDefenceMultiply = ba.Read_float();
			data.m_MagicDefenceMultiply = ba.Read_float();
			data.m_RebirthGrow = ba.Read_float();

			ParseEx(data);
		}
		/// <summary>
		/// 根据进化等级和品质获取一条进化表数据
		/// </summary>
		/// <returns>进化表数据</returns>
		/// <param name="rebirth">进化等级</param>
		/// <param name="quality">品质</param>
		public  static Cfgpet_rebirth GetRebirthByRebirthAndQuality(int rebirth, int quality)
		{
			// Every row is decoded first because the loop reads fields straight from the arrData
			// slots.
			CacheAll();
			
			Cfgpet_rebirth data = null;
			
			// Returns the first row matching both values; for example, rebirth 2 with quality 3
			// passes over a row with rebirth 2 and quality 1. If nothing matches, it returns null.
			for (int i = 0; i < _rowCount; i++)
			{
				data = arrData[i];
				if (data.m_petRebirth == rebirth && data.m_petQuality == quality)
				{
					return data;
				}
			}
			
			return null;
		}
	}
}
