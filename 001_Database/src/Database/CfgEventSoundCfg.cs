/*
 * Holds a keyed table with one string column, built lazily from a shared binary buffer. FillBinary
 * parses the table header once. It records the start of the string pool and each row's id and data
 * offset, then moves the buffer past the table. Get and CacheAll create row objects on demand
 * through ReadRow, which seeks ConfigManager.baAll to the row's data. The sound text is read from
 * the pool only the first time the property is read, and is then kept in the object.
 */
namespace Database
{
	public class CfgEventSoundCfg
	{
		public const	string	fileName	=	"EventSoundCfg";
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
		/// sound 
		/// </summary>
		public string sound
		{
			get
			{
				//Deal with string value
				if(m_sound_ba_pos != -2)
				{
					// -1 marks an empty cell; any other value is an offset into the string pool,
					// so 40 is read at stringDataOffset + 40. Setting -2 afterwards marks m_sound
					// as resolved, so the pool is read at most once per row.
					if(m_sound_ba_pos == -1)
					{
						m_sound = ""; 
					}
					else
					{
						ByteArray ba = ConfigManager.baAll; 	
						// Seeking moves the position of the shared buffer, so this read must not
						// run while other code is partway through reading ConfigManager.baAll.
						ba.position = stringDataOffset + m_sound_ba_pos;
						m_sound = ba.Read_string();
					}
					//Set the flag
					m_sound_ba_pos = -2;
				}
				return m_sound;
			}
		}

		public static CfgEventSoundCfg Get(int v)
		{
			// Linear scan over the ids in stored order. The row is decoded the first time it is
			// found, and an unknown id returns null.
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

		public static CfgEventSoundCfg[] GetAll()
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

		private static CfgEventSoundCfg[] arrData;

		private static int _rowCount;

		public static bool CacheAll()
		{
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
			_rowCount = ba.Read_int();
			int stringBytesLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringBytesLen;
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();//Dummy
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgEventSoundCfg[_rowCount];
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
			// tableDataOffset is still -1 until FillBinary has run, and in that case the slot
			// stays null.
			if(tableDataOffset == -1)
			{
				return;
			}
			
			++readedRowCount;
			
			ByteArray ba =  ConfigManager.baAll;
			
			ba.position = tableDataOffset + dataPosition;
			CfgEventSoundCfg tmp = new CfgEventSoundCfg();
			arrData[rowIndex] = tmp;

			tmp.m_id = id;

			
			// Only the pool offset of the string is stored here; the sound getter reads the text
			// later.
			tmp.m_sound_ba_pos = ba.Read_int();
		}

		private int m_id;

		/// [config key:str]sound
		private string m_sound;

		private int m_sound_ba_pos;

#endregion

		
	}
}
