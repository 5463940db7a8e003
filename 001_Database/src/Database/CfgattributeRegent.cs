/*
 * Loads the attribute table keyed by Level from a binary buffer and builds rows lazily. FillBinary
 * indexes the rows by key and data offset and records where the table body starts. Get builds a
 * single row on demand, and GetAll or CacheAll builds all missing rows. Each row holds three
 * groups of attribute, target and value columns; only the third target is an int array.
 */
using System;

namespace Database
{
	/// <summary>
	/// Static fields hold the loaded table, and instance fields hold one parsed row.
	/// </summary>
	public class CfgattributeRegent
	{
		public const string fileName = "attributeRegent";
		
		private static CfgattributeRegent[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		
		/// <summary>
		/// arrID[i] and arrRowDataPosition[i] describe the same row. Both are filled together by
		/// FillBinary.
		/// </summary>
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		
		private int m_Level;
		private int m_Attribute1;
		private int m_ToAttribute1;
		private int m_Regent1;
		private int m_Attribute2;
		private int m_ToAttribute2;
		private int m_Regent2;
		private int m_Attribute3;
		private int[] m_ToAttribute3;
		private int m_Regent3;
		
		public int Level {
			get { return m_Level; }
		}		
		
		public int Attribute1 {
			get { return m_Attribute1; }
		}		
		
		public int ToAttribute1 {
			get { return m_ToAttribute1; }
		}		
		
		public int Regent1 {
			get { return m_Regent1; }
		}		
		
		public int Attribute2 {
			get { return m_Attribute2; }
		}		
		
		public int ToAttribute2 {
			get { return m_ToAttribute2; }
		}		
		
		public int Regent2 {
			get { return m_Regent2; }
		}		
		
		public int Attribute3 {
			get { return m_Attribute3; }
		}		
		
		public int[] ToAttribute3 {
			get { return m_ToAttribute3; }
		}		
		
		public int Regent3 {
			get { return m_Regent3; }
		}
		
		
		/// <summary>
		/// Finds the row for level v by walking every key in turn, so lookup time grows with the
		/// row count. Builds the row on first access and returns null when no key matches.
		/// </summary>
		public static CfgattributeRegent Get(int v)
		{
			for (int i = 0; i < _rowCount; ++i)
            {
                if (arrID[i] == v)
                {
                    if (arrData[i] == null)
                    {
                    	ReadRow(arrID[i], i, arrRowDataPosition[i]);
                    }
                    
                    return arrData[i];
				}
			}
			
			return null;
		}
		
		public static CfgattributeRegent[] GetAll()
		{
			// Once the table is fully built, this returns the same cached array on every call.
			CacheAll();
			return arrData;
		}
		
		/// 得到数量
		public static int rowCount {
			get { return _rowCount; }
		}
		
		/// 缓存所有数据
		public static Boolean CacheAll()
		{
			// Once readedRowCount reaches _rowCount, the loop below is skipped.
			if(readedRowCount >= _rowCount)
			{
				return true;
			}
			for (int i = 0; i < _rowCount; ++i)
            {
                if (arrData[i] == null)
                {
                	ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
            }
            return true;
		}
		
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// Reads the header: the row count sizes all three arrays, and each row contributes a key
		/// followed by its data offset. Both the string block and the table body are stepped over,
		/// with their start positions kept for later reads.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			// 读取字符串表
			int stringDataByteCount = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataByteCount;
			
			hasKeyColumn = (ba.Read_int() == 1);
			
			// 读取数据表
			int extralInfo = ba.Read_int();

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgattributeRegent[_rowCount];
			for (int i = 0; i < _rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			int tableDataByteCount = ba.Read_int();

			tableDataOffset = ba.position;
			ba.position += tableDataByteCount;
		}
		
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// A -1 offset means FillBinary has not run, so no row is built and the slot stays
			// null.
			if (tableDataOffset == -1)
			{
				return;
			}
            
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            // With tableDataOffset 200 and a stored offset 40, the row is read from byte 240.
            ba.position = tableDataOffset + dataPosition;
			CfgattributeRegent instance = new CfgattributeRegent();
			arrData[rowIndex] =	instance;
			// The key column is not stored in the row data; it comes from arrID.
			instance.m_Level = id;
			instance.m_Attribute1 = ba.Read_int();
			instance.m_ToAttribute1 = ba.Read_int();
			instance.m_Regent1 = ba.Read_int();
			instance.m_Attribute2 = ba.Read_int();
			instance.m_ToAttribute2 = ba.Read_int();
			instance.m_Regent2 = ba.Read_int();
			instance.m_Attribute3 = ba.Read_int();
			// The third target column is read as an int array, unlike the first two. Changing the
			// read type here shifts every later column.
			instance.m_ToAttribute3 = ba.Read_int_array();
			instance.m_Regent3 = ba.Read_int();
		}
	}
}
