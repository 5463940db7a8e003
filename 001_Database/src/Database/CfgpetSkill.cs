/*
 * Loads the pet skill table from a binary config buffer lazily: FillBinary reads only the header
 * and the index of row ids and row offsets. Get and CacheAll decode a row's fields from
 * ConfigManager.baAll the first time that row is needed, then keep the object in a static array
 * for later calls. FillBinary has to run before any lookup, and Clear drops the decoded rows and
 * resets the read counter.
 */
namespace Database
{
	/// <summary>
	/// id:唯一id
	/// quality：品质
	/// minLv：最低等级
	/// maxLv：最高等级
	/// battleEffi：加成
	/// petSkillType：技能类型
	/// Weight：权重
	/// </summary>
	public class CfgpetSkill
	{
		public const string fileName = "petSkill";

		/// <summary>
		/// One slot per row in file order; a null slot means that row has not been decoded yet.
		/// </summary>
		private static CfgpetSkill[] arrData = null;
		/// <summary>
		/// Counts decoded rows; CacheAll treats the table as fully loaded once this reaches
		/// _rowCount.
		/// </summary>
		private static int readedRowCount = 0;
		/// <summary>
		/// Start of the row data block in the buffer, or -1 until FillBinary has run, in which case
		/// ReadRow does nothing.
		/// </summary>
		private static int tableDataOffset = -1;
		private static  int stringDataOffset = -1;
		private static int _rowCount = 0;
		private static bool hasKeyColumn = false;
		/// <summary>
		/// arrID[i] and arrRowDataPosition[i] describe the same row i: its key and its byte offset
		/// relative to tableDataOffset.
		/// </summary>
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private int m_ID;
		private int m_Quality;
		private int m_MinLv;
		private int m_MaxLv;
		private float m_BattleEffi;
		private int m_PetSkillType;
		private int m_Weight;

		public  int ID
		{
			get
			{
				return m_ID;
			}
		}

		public  int Quality
		{
			get
			{
				return m_Quality;
			}
		}

		public  int MinLv
		{
			get
			{
				return m_MinLv;
			}
		}

		public  int MaxLv
		{
			get
			{
				return m_MaxLv;
			}
		}

		public  float BattleEffi
		{
			get
			{
				return m_BattleEffi;
			}
		}

		public  int PetSkillType
		{
			get
			{
				return m_PetSkillType;
			}
		}

		public  int Weight
		{
			get
			{
				return m_Weight;
			}
		}

		/// <summary>
		/// Linear search over the ids; with duplicate ids the first row wins, and an unknown id
		/// returns null. Example: with arrID {101, 205, 307} and v 205, row 1 is decoded on the
		/// first call and the same object is returned afterwards.
		/// </summary>
		public static CfgpetSkill Get(int v)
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

		public static CfgpetSkill[] GetAll()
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
		/// Decodes every row still null and always returns true; the early exit skips the scan when
		/// every row is already counted as read.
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

		internal static void FillBinary(ByteArray ba)
		{
			int blockSize;
			int dataOffset;
			
			// The header is read in this order: row count, string block size (its start is
			// recorded, then skipped), key-column flag, one ignored int, rowCount pairs of (id,
			// row offset), then the row data block size, whose start is recorded before the block
			// is skipped.
			_rowCount = ba.Read_int();

			blockSize = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += blockSize;

			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();

			

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgpetSkill[_rowCount];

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

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;

			readedRowCount++;

			ByteArray ba = ConfigManager.baAll;
			// Row offsets are relative to the data block: tableDataOffset 300 and dataPosition 28
			// start reading at byte 328 of the shared ConfigManager.baAll, which moves its
			// position.
			ba.position = tableDataOffset + dataPosition;

			CfgpetSkill data = new CfgpetSkill();
			// The reads below have to follow the binary column order exactly, because each read
			// advances the position.
			arrData[rowIndex] = data;
			
			data.m_ID = id;
			data.m_Quality = ba.Read_int();
			data.m_MinLv = ba.Read_int();
			data.m_MaxLv = ba.Read_int();
			data.m_BattleEffi = ba.Read_float();
			data.m_PetSkillType = ba.Read_int();
			data.m_Weight = ba.Read_int();

			
		}
	}
}
