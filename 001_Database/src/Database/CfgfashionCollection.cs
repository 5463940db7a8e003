/*
 * Holds the fashion collection table. Its rows are decoded on demand from the shared config
 * buffer, each with a localized name, several integer columns, an id group and four jagged float
 * arrays. ReadRow seeks ConfigManager.baAll to a row's stored offset, reads the columns in order,
 * then passes the row to ParseEx. Get finds a row by key, and GetAll or CacheAll decode every row
 * still missing.
 */
using System.Collections.Generic;

namespace Database
{
	public class CfgfashionCollection
	{
		public const	string	fileName	=	"fashionCollection";
		/// <summary>
		///  [key1].[column] 
		/// </summary>
		public int Id
		{
			get
			{
				return m_Id;
			}
		}
		/// <summary>
		///  name 
		/// </summary>
		public string name
		{
			get
			{
				return m_name;
			}
		}
		/// <summary>
		///  is_Notice 
		/// </summary>
		public int is_Notice
		{
			get
			{
				return m_is_Notice;
			}
		}
		/// <summary>
		///  gender 
		/// </summary>
		public int gender
		{
			get
			{
				return m_gender;
			}
		}
		/// <summary>
		///  suitPoint 
		/// </summary>
		public int suitPoint
		{
			get
			{
				return m_suitPoint;
			}
		}
		/// <summary>
		///  fashionIDGroup 
		/// </summary>
		public int[] fashionIDGroup
		{
			get
			{
				return m_fashionIDGroup;
			}
		}
		/// <summary>
		///  Paladin 
		/// </summary>
		public float[][] Paladin
		{
			get
			{
				return m_Paladin;
			}
		}
		/// <summary>
		///  Wizard 
		/// </summary>
		public float[][] Wizard
		{
			get
			{
				return m_Wizard;
			}
		}
		/// <summary>
		///  Assassin 
		/// </summary>
		public float[][] Assassin
		{
			get
			{
				return m_Assassin;
			}
		}
		/// <summary>
		///  Extra_gain 
		/// </summary>
		public float[][] Extra_gain
		{
			get
			{
				return m_Extra_gain;
			}
		}

		public static CfgfashionCollection Get(int v)
		{
			// Searches the keys in stored order, decoding a row on its first hit. An unknown key
			// returns null.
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

		public static CfgfashionCollection[] GetAll()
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

		private static CfgfashionCollection[] arrData;

		private static int _rowCount;

		public static bool CacheAll()
		{
			// readedRowCount reaching the row count means every slot is filled, so the loop is
			// skipped. The method returns true on both paths.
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
			// Keeps the key and offset arrays but drops every built row. FillBinary must run again
			// before the next Get or CacheAll, since both index arrData.
			arrData = null;
			readedRowCount = 0;
		}
		
		private static int tableDataOffset = -1;
		
		private static int stringDataOffset = -1;
		
		internal static void FillBinary(ByteArray ba)
		{
			// Header order: row count, string pool length and bytes, key flag, one skipped int, an
			// id and offset per row, then the data length. The buffer ends up just past this
			// table.
			_rowCount = ba.Read_int();
			int stringBytesLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringBytesLen;
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();//Dummy
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgfashionCollection[_rowCount];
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
			// tableDataOffset is -1 until FillBinary has recorded it, and in that case no row is
			// built.
			if(tableDataOffset == -1)
			{
				return;
			}
			
			++readedRowCount;
			
			ByteArray ba =  ConfigManager.baAll;
			
			// Positions are relative to the start of the row data in ConfigManager.baAll. The
			// reads below must follow the stored column order exactly, since each one starts where
			// the previous one ended.
			ba.position = tableDataOffset + dataPosition;
			CfgfashionCollection tmp = new CfgfashionCollection();
			arrData[rowIndex] = tmp;

			// The key comes from the index read in FillBinary, not from the row data.
			tmp.m_Id = id;

			tmp.m_name = ba.Read_localize();
			tmp.m_is_Notice = ba.Read_int();
			tmp.m_gender = ba.Read_int();
			tmp.m_suitPoint = ba.Read_int();
			tmp.m_fashionIDGroup = ba.Read_int_array();
			tmp.m_Paladin = ba.Read_float_array_2d();
			tmp.m_Wizard = ba.Read_float_array_2d();
			tmp.m_Assassin = ba.Read_float_array_2d();
			tmp.m_Extra_gain = ba.Read_float_array_2d();

			//Custom 
			ParseEx(tmp);
		}

		private int m_Id;

		/// [config key:str]name
		private string m_name;
		/// [config key:int]is_Notice
		private int m_is_Notice;
		/// [config key:int]gender
		private int m_gender;
		/// [config key:int]suitPoint
		private int m_suitPoint;
		/// [config key:int[2]]fashionIDGroup
		private int[] m_fashionIDGroup;
		/// [config key:float[5]][5]Paladin
		private float[][] m_Paladin;
		/// [config key:float[5]][5]Wizard
		private float[][] m_Wizard;
		/// [config key:float[5]][5]Assassin
		private float[][] m_Assassin;
		/// [config key:float[6]][5]Extra_gain
		private float[][] m_Extra_gain;

		private List<int[]> m_fashionIDs;

		// Custom
		private static void ParseEx(CfgfashionCollection data)
		{
			_FashionIDGroup(data);
		}

		// Server
		public List<int[]> FashionIDs
		{
			get
			{
				return m_fashionIDs;
			}
		}

		// Custom parsers

		public static void _FashionIDGroup(CfgfashionCollection data)
		{
		}
		
		
#endregion

		
	}
}
