/*
 * Serves the skill CD group table, mapping a group id to a cooldown time, from a shared binary
 * buffer. FillBinary records the keys and row offsets, and ReadRow parses a row from
 * ConfigManager.baAll only when Get, GetAll or CacheAll first needs it.
 */
namespace Database
{
	///<summary>
	/// [skillCDGroup] 技能cd组
	///</summary>
	public class CfgskillCDGroup
	{
		public const string fileName = @"skillCDGroup";

		/// <summary> CD组 </summary>
		public int id
		{
			get
			{
				return m_id;
			}
		}
		private int m_id;
		
		/// <summary> CD时间（毫秒） </summary>
		public int time
		{
			get
			{
				return m_time;
			}
		}
		private int m_time;

		/// <summary>
		/// Linear search of the key list; an unknown group id returns null.
		/// </summary>
		public static CfgskillCDGroup Get( int v )
		{
			for(int i=0;i<_rowCount;i++)
			{
				if( arrID[i]==v )
				{
					if( arrData[i]==null )
					{
						ReadRow( arrID[i], i, arrRowDataPosition[i] );
					}
					return arrData[i];
				}
			}
			return null;
		}

		public static CfgskillCDGroup[] GetAll()
		{
			// Parses any rows still missing, then returns the internal array itself.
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
		/// 联络表格数据，将所有行信息缓存起来。如果不这么做的话，当一项功能要读表中绝大部分的行时，
		/// 会进行N次的查找。这个方法要使用的话，请在所有ConfigManager.InitModule()调用之后，避免读取到未初始化模块中表格的数据
		/// </summary>
		public static bool CacheAll()
		{
			// Skips the scan once every row has been parsed.
			if( readedRowCount>=_rowCount )
			{
				return true;
			}

			for(int i=0;i<_rowCount;i++)
			{
				if( arrData[i]==null )
				{
					ReadRow( arrID[i], i, arrRowDataPosition[i] );
				}
			}
			return true;
		}


		internal static void Clear()
		{
			arrData = null;

			readedRowCount = 0;
		}

		internal static void FillBinary( ByteArray ba )
		{
			// Header order: row count, string block, key flag, key size, (id, offset) pairs, row
			// block.
			_rowCount = ba.Read_int();

			int strLength = ba.Read_int();
			// 跳过字符串数据
			stringDataOffset = ba.position;
			ba.position += strLength;

			hasKeyColumn = (ba.Read_int()==1);

			int rowIDSize = ba.Read_int();

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgskillCDGroup[_rowCount];
	
			// id的每个int后面紧挨着在数据体中的位置
			for(int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
	
			
			int tableDataLength = ba.Read_int();
			tableDataOffset = ba.position;
			// Only the row block's start is recorded; rows stay unparsed here.
			ba.position += tableDataLength;
		}
		
		private static void ReadRow( int rowIndex )
		{
			ReadRow( arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex] );
		}
		
		private static void ReadRow( int id, int rowIndex, int dataPosition )
		{
			// A table not yet filled leaves the slot null.
			if( tableDataOffset == -1 )
			{
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			CfgskillCDGroup data = new CfgskillCDGroup();
			arrData[rowIndex] = data;
			data.m_id = id;
			// The column is described as milliseconds and is stored as read, so 1500 means 1.5
			// seconds.
			data.m_time = ba.Read_int();
		}

		private static CfgskillCDGroup[] arrData;
		private static int readedRowCount = 0;
		private static int _rowCount;
		private static bool hasKeyColumn;	
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
}
}
