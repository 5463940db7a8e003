/*
 * Decodes the pet relation table, keyed by id, on demand; each row holds a Skill value and six pet
 * ids. FillBinary indexes the rows. Get, GetAll and CacheAll then decode rows on demand through
 * ReadRow, which reads from ConfigManager.baAll and caches the result in arrData.
 */
using UnityEngine;

namespace Database
{
	public class Cfgpetrelation
	{
		public const string fileName = "petrelation";
		private static Cfgpetrelation[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private int m_id;
		public int id { get { return m_id;}}
		private int m_Skill;
		public int Skill { get { return m_Skill;}}
		private int m_PetID1;
		public int PetID1 { get { return m_PetID1;}}
		private int m_PetID2;
		public int PetID2 { get { return m_PetID2;}}
		private int m_PetID3;
		public int PetID3 { get { return m_PetID3;}}
		private int m_PetID4;
		public int PetID4 { get { return m_PetID4;}}
		private int m_PetID5;
		public int PetID5 { get { return m_PetID5;}}
		private int m_PetID6;
		public int PetID6 { get { return m_PetID6;}}

		/// <summary>
		/// Walks arrID until it finds a match; the cost grows with the number of rows. Returns null
		/// if nothing matches.
		/// </summary>
		public static Cfgpetrelation Get(int v)
		{
			for(int i=0; i<_rowCount; ++i)
			{
				if(arrID[i] == v)
				{
					if(arrData[i] == null)
					{
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null;
		}
		
		public static Cfgpetrelation[] GetAll()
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
		/// When every row has been read, readedRowCount equals _rowCount and nothing more is
		/// decoded.
		/// </summary>
		public static bool CacheAll()
		{
			if(readedRowCount >= _rowCount)
			{
				return true;
			}
			for(int i=0; i<_rowCount; ++i)
			{
				if(arrData[i] == null)
				{
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
			}
			return true;
		}
		
		/// <summary>
		/// Clears only the cached rows and the counter. The keys, offsets and row count from
		/// FillBinary are kept.
		/// </summary>
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// Reads the row index and remembers where the row data begins, then moves the cursor past
		/// the whole table.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int arrDataLength = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += arrDataLength;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgpetrelation[_rowCount];
			for(int i=0; i<_rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataSize = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataSize;
		}
		
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		
		/// <summary>
		/// Writes the key into id and then reads seven ints in column order: Skill first, then
		/// PetID1 to PetID6.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if(tableDataOffset == -1)
			{
				return;
			}
			++readedRowCount;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfgpetrelation element = new Cfgpetrelation();
			arrData[rowIndex] = element;
			element.m_id = id;
			element.m_Skill = ba.Read_int();
			element.m_PetID1 = ba.Read_int();
			element.m_PetID2 = ba.Read_int();
			element.m_PetID3 = ba.Read_int();
			element.m_PetID4 = ba.Read_int();
			element.m_PetID5 = ba.Read_int();
			element.m_PetID6 = ba.Read_int();
		}
		
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}
}
