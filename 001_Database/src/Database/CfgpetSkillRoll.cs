/*
 * Holds the pet skill roll table, keyed by pet quality, where each row carries a single jagged int
 * array. It uses the same lazy scheme as the other tables here: FillBinary indexes row keys and
 * offsets, and Get, GetAll and CacheAll decode rows from ConfigManager.baAll on demand into a
 * static array.
 */
namespace Database
{
	/// <summary>
	/// petquality：品质
	/// PetSkillroll：技能类型和roll点
	/// </summary>
	public class CfgpetSkillRoll
	{
		public const string fileName = "petSkillRoll";

		private static CfgpetSkillRoll[] arrData = null;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static  int stringDataOffset = -1;
		private static int _rowCount = 0;
		private static bool hasKeyColumn = false;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private int m_Petquality;
		private int[][] m_PetSkillroll;

		public  int Petquality
		{
			get
			{
				return m_Petquality;
			}
		}

		public  int[][] PetSkillroll
		{
			get
			{
				return m_PetSkillroll;
			}
		}

		/// <summary>
		/// Returns the first row whose quality key equals v, decoding it on first access; if no key
		/// matches, it returns null.
		/// </summary>
		public static CfgpetSkillRoll Get(int v)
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

		/// <summary>
		/// Returns the internal cache array itself after decoding every row, so writing into its
		/// slots changes what later lookups see.
		/// </summary>
		public static CfgpetSkillRoll[] GetAll()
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
			
			_rowCount = ba.Read_int();

			blockSize = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += blockSize;

			hasKeyColumn = ba.Read_int() == 1;
			// This int is read only to move the position past it.
			ba.Read_int();

			

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgpetSkillRoll[_rowCount];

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
			ba.position = tableDataOffset + dataPosition;

			CfgpetSkillRoll data = new CfgpetSkillRoll();
			arrData[rowIndex] = data;
			
			// The quality key comes from the index rather than from the row data, so the row bytes
			// start directly with the array.
			data.m_Petquality = id;
			// The whole row is this one jagged array, so nothing else is read after it.
			data.m_PetSkillroll = ba.Read_int_array_2d();

			
		}
	}
}
