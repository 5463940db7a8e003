/*
 * Holds the fashion collection level table, where each row's key is a level number paired with an
 * experience value and a jagged float array of attributes. Rows are built lazily from the shared
 * config buffer. FillBinary indexes the keys and row offsets, and ReadRow decodes a row the first
 * time Get, GetAll or CacheAll needs it.
 */
using System;

namespace Database
{
	public class CfgfashionCollectionLevel
	{
		public const	string	fileName	=	"fashionCollectionLevel";
		/// <summary>
		///  [key3].[column] 
		/// </summary>
		public int Level
		{
			get
			{
				return m_Level;
			}
		}
		/// <summary>
		///  Exp 
		/// </summary>
		public int Exp
		{
			get
			{
				return m_Exp;
			}
		}
		/// <summary>
		///  Attribute 
		/// </summary>
		public float[][] Attribute
		{
			get
			{
				return m_Attribute;
			}
		}

		public static CfgfashionCollectionLevel Get(int v)
		{
			for (int i=0; i<_rowCount; ++i) {
				// Get takes a level, because the table key is stored as m_Level. An unknown level
				// returns null.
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

		public static CfgfashionCollectionLevel[] GetAll()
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

		private static CfgfashionCollectionLevel[] arrData;

		private static int _rowCount;

		public static bool CacheAll()
		{
			// Returns early once every level row is built; otherwise it decodes each missing one.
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
			arrData = null;
			readedRowCount = 0;
		}
		
		private static int tableDataOffset = -1;
		
		private static int stringDataOffset = -1;
		
		internal static void FillBinary(ByteArray ba)
		{
			// Reads the header and the per-row index, then moves the buffer past the row data
			// without decoding it.
			_rowCount = ba.Read_int();
			int stringBytesLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringBytesLen;
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();//Dummy
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgfashionCollectionLevel[_rowCount];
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
			
			// Counts decoded rows so that CacheAll can tell when every slot is filled.
			++readedRowCount;
			
			ByteArray ba =  ConfigManager.baAll;
			
			ba.position = tableDataOffset + dataPosition;
			CfgfashionCollectionLevel tmp = new CfgfashionCollectionLevel();
			arrData[rowIndex] = tmp;

			// The key read by FillBinary becomes the level; only Exp and Attribute come from the
			// row data.
			tmp.m_Level = id;

			tmp.m_Exp = ba.Read_int();
			tmp.m_Attribute = ba.Read_float_array_2d();
		}

		private int m_Level;



		/// [config key:int]Exp
		private int m_Exp;
		/// [config key:float[5]][5]Attribute
		private float[][] m_Attribute;

#endregion

		
	}
}
