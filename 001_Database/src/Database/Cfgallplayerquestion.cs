//this file is auto created by cst, don't edit it 
using UnityEngine; 

namespace Database
{ 
	/// <summary>
	/// Each instance is one question row of the "allplayerquestion" table. The question text is
	/// read when the row loads, while the four answer texts are read from the string block only
	/// when first asked for.
	/// </summary>
	public class Cfgallplayerquestion
	{ 
		public const string fileName = "allplayerquestion"; 
		private static Cfgallplayerquestion[] arrData = null;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1; 
		private static int stringDataOffset = -1; 
		private static int _rowCount; 
		private static bool hasKeyColumn = false; 
		private static int[] arrID; 
		private static int[] arrRowDataPosition; 

		private int m_ID; 
		private string m_question; 
		private string m_answer1; 
		/// <summary>
		/// Each answer has an offset field with three meanings: -2 means the text is already
		/// resolved, -1 means an empty answer, and any other value is an offset into the string
		/// block.
		/// </summary>
		private int m_answer1_ba_pos; 
		private string m_answer2; 
		private int m_answer2_ba_pos; 
		private string m_answer3; 
		private int m_answer3_ba_pos; 
		private string m_answer4; 
		private int m_answer4_ba_pos; 
		/// <summary>
		/// Jagged int arrays read with Read_int_array_2d. Inner arrays may differ in length.
		/// </summary>
		private int[][] m_reward_server; 
		private int[][] m_reward_client; 

		public int ID { get { return m_ID; } } 
		public string question { get { return m_question; } } 
		/// <summary>
		/// The first call resolves the text and caches it. For example, stringDataOffset 80 with
		/// m_answer1_ba_pos 16 reads the string at byte 96. The offset is then set to -2, so later
		/// calls return the cached string without touching the buffer. The first call also moves
		/// the shared buffer's position.
		/// </summary>
		public string answer1 {get{ if(m_answer1_ba_pos != -2){if(m_answer1_ba_pos == -1){m_answer1 = "";}else{ByteArray ba = ConfigManager.baAll;ba.position = stringDataOffset + m_answer1_ba_pos;m_answer1 = ba.Read_string();}m_answer1_ba_pos = -2;}return m_answer1;}}  
		public string answer2 {get{ if(m_answer2_ba_pos != -2){if(m_answer2_ba_pos == -1){m_answer2 = "";}else{ByteArray ba = ConfigManager.baAll;ba.position = stringDataOffset + m_answer2_ba_pos;m_answer2 = ba.Read_string();}m_answer2_ba_pos = -2;}return m_answer2;}}  
		public string answer3 {get{ if(m_answer3_ba_pos != -2){if(m_answer3_ba_pos == -1){m_answer3 = "";}else{ByteArray ba = ConfigManager.baAll;ba.position = stringDataOffset + m_answer3_ba_pos;m_answer3 = ba.Read_string();}m_answer3_ba_pos = -2;}return m_answer3;}}  
		public string answer4 {get{ if(m_answer4_ba_pos != -2){if(m_answer4_ba_pos == -1){m_answer4 = "";}else{ByteArray ba = ConfigManager.baAll;ba.position = stringDataOffset + m_answer4_ba_pos;m_answer4 = ba.Read_string();}m_answer4_ba_pos = -2;}return m_answer4;}}  
		public int[][] reward_server { get { return m_reward_server; } } 
		public int[][] reward_client { get { return m_reward_client; } } 


		public static Cfgallplayerquestion Get(int v) 
		{ 
			for(int i = 0; i < _rowCount; i++)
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

		public static Cfgallplayerquestion[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount { get { return _rowCount; } } 
		
		/// <summary>
		/// Loads every row whose slot is still null. A zero-row table returns true at once, because
		/// 0 &gt;= 0.
		/// </summary>
		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
			{
				return true;
			}
			for (int i = 0; i < _rowCount; i++)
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

		internal static void FillBinary(ByteArray ba) 
		{ 
			_rowCount = ba.Read_int(); 


			int strSize = ba.Read_int(); 
			// Recorded before the block is skipped. The answer getters rely on it, so they give
			// meaningful text only after FillBinary has run.
			stringDataOffset = ba.position; 
			ba.position += strSize; 

			hasKeyColumn = ba.Read_int() == 1; 
			int lengthOfID = ba.Read_int(); 

			arrID = new int[_rowCount]; 
			arrRowDataPosition = new int[_rowCount]; 
			arrData = new Cfgallplayerquestion[_rowCount]; 

			for (int i = 0; i < _rowCount; i++) 
			{ 
				arrID[i] = ba.Read_int(); 
				arrRowDataPosition[i] = ba.Read_int(); 
			} 

			int dataSize = ba.Read_int(); 
			tableDataOffset = ba.position; 
			ba.position += dataSize; 

		} 

		private static void ReadRow(int rowIndex) 
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
			{
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll; 
			ba.position = tableDataOffset + dataPosition; 

			Cfgallplayerquestion data;
			data = new Cfgallplayerquestion(); 
			arrData[rowIndex] = data; 
			data.m_ID = id; 
			data.m_question = ba.Read_localize(); 
			// Only the four answer offsets are read here. The text waits for the getters, unlike
			// the question, which is read now with Read_localize.
			data.m_answer1_ba_pos = ba.Read_int(); 
			data.m_answer2_ba_pos = ba.Read_int(); 
			data.m_answer3_ba_pos = ba.Read_int(); 
			data.m_answer4_ba_pos = ba.Read_int(); 
			data.m_reward_server = ba.Read_int_array_2d(); 
			data.m_reward_client = ba.Read_int_array_2d(); 

		} 

		 
	} 
} 
