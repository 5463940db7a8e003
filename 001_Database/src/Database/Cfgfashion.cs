/*
 * Holds the fashion table. Each row is decoded from the shared config buffer on first request and
 * then turned into derived data. After the columns are read, ParseEx converts the flat property
 * rows into TProperty entries, unpacks the model strings into race-by-gender tables, and turns the
 * start and end date columns into DateTime values. GetModelName picks a name from those tables and
 * GetLimitDays measures the date range. GetFashionByItemID and GetItemIDByFashion map between rows
 * and the item in their cost columns, loading every row first.
 */
using System;

namespace Database
{
	public class Cfgfashion
	{
		public const	string	fileName	=	"fashion";
		/// <summary>
		///  [key3].[column] 
		/// </summary>
		public int Id
		{
			get
			{
				return m_Id;
			}
		}
		/// <summary>
		///  mingzi 
		/// </summary>
		public string mingzi
		{
			get
			{
				return m_mingzi;
			}
		}
		/// <summary>
		///  SubType 
		/// </summary>
		public int SubType
		{
			get
			{
				return m_SubType;
			}
		}
		/// <summary>
		///  career 
		/// </summary>
		public int[] career
		{
			get
			{
				return m_career;
			}
		}
		/// <summary>
		///  race 
		/// </summary>
		public int[][] race
		{
			get
			{
				return m_race;
			}
		}
		/// <summary>
		///  timeLimit 
		/// </summary>
		public int[] timeLimit
		{
			get
			{
				return m_timeLimit;
			}
		}
		/// <summary>
		///  condition 
		/// </summary>
		public int[][] condition
		{
			get
			{
				return m_condition;
			}
		}
		/// <summary>
		///  costMoneyForever 
		/// </summary>
		public int[] costMoneyForever
		{
			get
			{
				return m_costMoneyForever;
			}
		}
		/// <summary>
		///  costItemForever 
		/// </summary>
		public int[] costItemForever
		{
			get
			{
				return m_costItemForever;
			}
		}
		/// <summary>
		///  costMoney 
		/// </summary>
		public int[] costMoney
		{
			get
			{
				return m_costMoney;
			}
		}
		/// <summary>
		///  costItem 
		/// </summary>
		public int[] costItem
		{
			get
			{
				return m_costItem;
			}
		}
		/// <summary>
		///  suits 
		/// </summary>
		public int[] suits
		{
			get
			{
				return m_suits;
			}
		}
		/// <summary>
		///  fashionPoint 
		/// </summary>
		public int fashionPoint
		{
			get
			{
				return m_fashionPoint;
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
		///  fashion 
		/// </summary>
		public string fashion
		{
			get
			{
				return m_fashion;
			}
		}
		/// <summary>
		///  model 
		/// </summary>
		public string[] model
		{
			get
			{
				return m_model;
			}
		}
		/// <summary>
		///  off_hand_model 
		/// </summary>
		public string[] off_hand_model
		{
			get
			{
				return m_off_hand_model;
			}
		}
		/// <summary>
		///  Icon 
		/// </summary>
		public int[] Icon
		{
			get
			{
				return m_Icon;
			}
		}
		/// <summary>
		///  Quality 
		/// </summary>
		public int Quality
		{
			get
			{
				return m_Quality;
			}
		}
		/// <summary>
		///  showpanel 
		/// </summary>
		public int showpanel
		{
			get
			{
				return m_showpanel;
			}
		}
		/// <summary>
		///  set 
		/// </summary>
		public int set
		{
			get
			{
				return m_set;
			}
		}
		/// <summary>
		///  cost 
		/// </summary>
		public int cost
		{
			get
			{
				return m_cost;
			}
		}
		/// <summary>
		///  type 
		/// </summary>
		public int type
		{
			get
			{
				return m_type;
			}
		}
		/// <summary>
		///  ItemList 
		/// </summary>
		public int[] ItemList
		{
			get
			{
				return m_ItemList;
			}
		}
		/// <summary>
		///  sourceshop_id 
		/// </summary>
		public int sourceshop_id
		{
			get
			{
				return m_sourceshop_id;
			}
		}
		/// <summary>
		///  DescriptionGain 
		/// </summary>
		public string DescriptionGain
		{
			get
			{
				return m_DescriptionGain;
			}
		}
		/// <summary>
		///  sort 
		/// </summary>
		public int sort
		{
			get
			{
				return m_sort;
			}
		}
		/// <summary>
		///  Battlepower2 
		/// </summary>
		public int Battlepower2
		{
			get
			{
				return m_Battlepower2;
			}
		}
		/// <summary>
		///  limitTime 
		/// </summary>
		public int limitTime
		{
			get
			{
				return m_limitTime;
			}
		}
		/// <summary>
		///  fieldtype 
		/// </summary>
		public int fieldtype
		{
			get
			{
				return m_fieldtype;
			}
		}
		/// <summary>
		///  startTime 
		/// </summary>
		public int[] startTime
		{
			get
			{
				return m_startTime;
			}
		}
		/// <summary>
		///  endTime 
		/// </summary>
		public int[] endTime
		{
			get
			{
				return m_endTime;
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
		///  Property1 
		/// </summary>
		public float[][] Property1
		{
			get
			{
				return m_Property1;
			}
		}

		public static Cfgfashion Get(int v)
		{
			// Linear search by key. A row is decoded and post-processed the first time it is
			// found, and an unknown key returns null.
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

		public static Cfgfashion[] GetAll()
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

		private static Cfgfashion[] arrData;

		private static int _rowCount;

		public static bool CacheAll()
		{
			// Returns early once every row is built; otherwise it decodes each slot still null.
			// The result is true on both paths.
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
			// Reads the same header as the other tables: row count, string pool, key flag, a
			// skipped int, an id and offset per row, then the row data, which is skipped.
			_rowCount = ba.Read_int();
			int stringBytesLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringBytesLen;
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();//Dummy
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgfashion[_rowCount];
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
			// Without FillBinary the row stays null, and ParseEx is never reached.
			if(tableDataOffset == -1)
			{
				return;
			}
			
			// The counter is raised before the columns are decoded and before ParseEx runs.
			++readedRowCount;
			
			ByteArray ba =  ConfigManager.baAll;
			
			ba.position = tableDataOffset + dataPosition;
			Cfgfashion tmp = new Cfgfashion();
			arrData[rowIndex] = tmp;

			tmp.m_Id = id;

			// The text columns here are stored as finished values, so their getters simply return
			// the fields with no lazy lookup.
			tmp.m_mingzi = ba.Read_localize();
			tmp.m_SubType = ba.Read_int();
			tmp.m_career = ba.Read_int_array();
			tmp.m_race = ba.Read_int_array_2d();
			tmp.m_timeLimit = ba.Read_int_array();
			tmp.m_condition = ba.Read_int_array_2d();
			tmp.m_costMoneyForever = ba.Read_int_array();
			tmp.m_costItemForever = ba.Read_int_array();
			tmp.m_costMoney = ba.Read_int_array();
			tmp.m_costItem = ba.Read_int_array();
			tmp.m_suits = ba.Read_int_array();
			tmp.m_fashionPoint = ba.Read_int();
			tmp.m_is_Notice = ba.Read_int();
			tmp.m_fashion = ba.Read_localize();
			tmp.m_model = ba.Read_string_array();
			tmp.m_off_hand_model = ba.Read_string_array();
			tmp.m_Icon = ba.Read_int_array();
			tmp.m_Quality = ba.Read_int();
			tmp.m_showpanel = ba.Read_int();
			tmp.m_set = ba.Read_int();
			tmp.m_cost = ba.Read_int();
			tmp.m_type = ba.Read_int();
			tmp.m_ItemList = ba.Read_int_array();
			tmp.m_sourceshop_id = ba.Read_int();
			tmp.m_DescriptionGain = ba.Read_localize();
			tmp.m_sort = ba.Read_int();
			tmp.m_Battlepower2 = ba.Read_int();
			tmp.m_limitTime = ba.Read_int();
			tmp.m_fieldtype = ba.Read_int();
			tmp.m_startTime = ba.Read_int_array();
			tmp.m_endTime = ba.Read_int_array();
			tmp.m_name = ba.Read_localize();
			// The row is already in arrData when the custom step runs, and each derived field
			// depends on the columns read above.
			tmp.m_Property1 = ba.Read_float_array_2d();

			//Custom 
			ParseEx(tmp);
		}

		private int m_Id;

		/// [config key:str]mingzi
		private string m_mingzi;
		/// [config key:int]SubType
		private int m_SubType;
		/// [config key:int[1]]career
		private int[] m_career;
		/// [config key:sep[2]]race
		private int[][] m_race;
		/// [config key:int[3]]timeLimit
		private int[] m_timeLimit;
		/// [config key:sep[1]]condition
		private int[][] m_condition;
		/// [config key:int[1]]costMoneyForever
		private int[] m_costMoneyForever;
		/// [config key:int[3]]costItemForever
		private int[] m_costItemForever;
		/// [config key:int[2]]costMoney
		private int[] m_costMoney;
		/// [config key:int[4]]costItem
		private int[] m_costItem;
		/// [config key:int[4]]suits
		private int[] m_suits;
		/// [config key:int]fashionPoint
		private int m_fashionPoint;
		/// [config key:int]is_Notice
		private int m_is_Notice;
		/// [config key:str]fashion
		private string m_fashion;
		/// [config key:str[1]]model
		private string[] m_model;
		/// [config key:str[1]]off_hand_model
		private string[] m_off_hand_model;
		/// [key2:1][config key:int[1]]Icon
		private int[] m_Icon;
		/// [config key:int]Quality
		private int m_Quality;
		/// [config key:int]showpanel
		private int m_showpanel;
		/// [config key:int]set
		private int m_set;
		/// [config key:int]cost
		private int m_cost;
		/// [config key:int]type
		private int m_type;
		/// [config key:int[5]]ItemList
		private int[] m_ItemList;
		/// [config key:int]sourceshop_id
		private int m_sourceshop_id;
		/// [config key:str]DescriptionGain
		private string m_DescriptionGain;
		/// [config key:int]sort
		private int m_sort;
		/// [config key:int]Battlepower2
		private int m_Battlepower2;
		/// [config key:int]limitTime
		private int m_limitTime;
		/// [config key:int]fieldtype
		private int m_fieldtype;
		/// [config key:int[3]]startTime
		private int[] m_startTime;
		/// [config key:int[3]]endTime
		private int[] m_endTime;
		/// [config key:str]name
		private string m_name;
		/// [config key:float[5]][10]Property1
		private float[][] m_Property1;

		/// <summary>
		/// One TProperty per inner row of Property1, filled by _Property1.
		/// </summary>
		private TProperty[] m_Property;
		
		
		/// <summary>
		/// Indexed by race digit and gender digit in a 4 by 2 table; it stays null when no model
		/// entry qualifies.
		/// </summary>
		private string[,] m_models;
		
		private string[,] m_offHandModels;
		
		private DateTime m_startDateTime;
		
		private DateTime m_endDateTime;

		// Custom
		private static void ParseEx(Cfgfashion data)
		{
			// Each step reads only columns that are already set, so all five need the full column
			// read to come first.
			_Property1(data);
			_Model(data);
			_OffHandModel(data);
			_StartTime(data);
			_EndTime(data);
		}

		// Server
		public TProperty[] Property
		{
			get
			{
				return m_Property;
			}
		}

		
		public string[,] models
		{
			get
			{
				return m_models;
			}
		}
		
		public string[,] offhandModels
		{
			get
			{
				return m_offHandModels;
			}
		}
		

		// Custom parsers
		
		public static void _Property1(Cfgfashion data)
		{
			// Each inner row is read as id, value and calc flag. For example, {5, 12.5, 0} becomes
			// id 5, value 12.5 and calcType true. An empty row keeps a default TProperty, while a
			// non-empty row needs at least three entries.
			int totalCount = data.m_Property1.Length;
			
			data.m_Property = new TProperty[totalCount];
			
			for(int i = 0; i < totalCount; ++i)
			{
				data.m_Property[i] = new TProperty();
				
				if(data.m_Property1[i].Length != 0)
				{
					data.m_Property[i].id = (int)data.m_Property1[i][0];
					data.m_Property[i].value = data.m_Property1[i][1];
					data.m_Property[i].calcType = data.m_Property1[i][2] == 0 ? true : false;
				}
		    }
		}
		
		
		//Model
		
		internal static void _Model(Cfgfashion data)
		{
			if (null != data)
			{
				// Each entry is a race digit, a gender digit and then the model name, so "10abc"
				// stores "abc" at [1, 0]. Entries shorter than three characters are skipped. The
				// digits must fall within 0–3 and 0–1 to fit the table, and a later entry for the
				// same cell overwrites an earlier one.
				int count = data.m_model.Length;
				string modelData = null;
				for (int i = 0; i < count; ++i)
				{
					modelData = data.m_model[i];
					if (!modelData.Equals("") && modelData.Length >= 3)
					{
						if (null == data.m_models)
						{
							// The table is created only on the first entry that qualifies.
							data.m_models = new string[4, 2];
						}
						int raceID = int.Parse(modelData.Substring(0, 1));
						int gender = int.Parse(modelData.Substring(1, 1));
						data.m_models[raceID, gender] = modelData.Substring(2);
					}
				}
			}
		}
		
		
		//OffHandModel
		
		internal static void _OffHandModel(Cfgfashion data)
		{
			if (null != data)
			{
				// Only empty entries are skipped here, so each remaining entry needs two leading
				// digits. A two-character entry stores an empty name, which GetModelName treats as
				// missing.
				int count = data.m_off_hand_model.Length;
				string modelData = null;
				for (int i = 0; i < count; ++i)
				{
					modelData = data.m_off_hand_model[i];
					if (!modelData.Equals(""))
					{
						if (null == data.m_offHandModels)
						{
							data.m_offHandModels = new string[4, 2];
						}
						int raceID = int.Parse(modelData.Substring(0, 1));
						int gender = int.Parse(modelData.Substring(1, 1));
						data.m_offHandModels[raceID, gender] = modelData.Substring(2);
					}
				}
			}
		}
		
		public string GetModelName(int race, int sex, int career, bool isOffhand = false)
		{
			string[,] modelTable;
			// For either table the lookup tries the [race, sex] cell, then falls back to [0, 0],
			// then returns an empty string when both are empty or the table was never built. race
			// and sex must stay within 0–3 and 0–1.
			if (isOffhand)
			{
				string[,] table = this.offhandModels;
				if (table != null)
				{
					if (this.m_SubType == 6 && !string.IsNullOrEmpty(table[race, sex]))
						return table[race, sex];
					
					if (!string.IsNullOrEmpty(table[race, sex]))
						return table[race, sex];
					
					if (!string.IsNullOrEmpty(table[0,0]))
						return table[0,0];
				}
				return string.Empty;
			}
			else
			{
				modelTable = this.models;
				if (modelTable != null)
				{
					
					if (this.m_SubType == 6 && !string.IsNullOrEmpty(modelTable[race, sex]))
						return modelTable[race, sex];
					
					if (!string.IsNullOrEmpty(modelTable[race, sex]))
						return modelTable[race, sex];
					
					if (!string.IsNullOrEmpty(modelTable[0,0]))
						return modelTable[0,0];
				}
				return string.Empty;
			}
		}
		
		
		//Start time
		
		public static void _StartTime(Cfgfashion data)
		{
			if (null != data)
			{
				// startTime holds year, month and day. It needs at least three entries forming a
				// valid date, or the DateTime constructor throws while the row is loading.
				int year = data.m_startTime[0];
				int month = data.m_startTime[1];
				int day = data.m_startTime[2];
				
				data.m_startDateTime = new DateTime(year, month, day);
			}
		}
		
		
		//End time
		
		public static void _EndTime(Cfgfashion data)
		{
			if (null != data)
			{
				// Same layout and rule as the start date, using the endTime column.
				int year = data.m_endTime[0];
				int month = data.m_endTime[1];
				int day = data.m_endTime[2];
				
				data.m_endDateTime = new DateTime(year, month, day);
			}
		}
		
		public double GetLimitDays()
		{
			// Both dates fall at midnight, so the result is a whole number of days. An end three
			// days after the start gives 3.0, and an end before the start gives a negative value.
			return (m_endDateTime - m_startDateTime).TotalDays;
		}
		
		public static Cfgfashion GetFashionByItemID(int id)
		{
			// CacheAll builds every row first, so the scan below finds no null slots.
			if(!CacheAll()) return null;
			
			Cfgfashion fashion = null;
			for(int i = 0; i < _rowCount; i++)
			{
				fashion = arrData[i];
				
				// The item is the first entry of costItemForever, or of costItem when the former
				// is empty. Rows with neither are skipped, and the first match in table order
				// wins.
				int[] itemIDArray = fashion.costItemForever;
				if(itemIDArray.Length == 0) itemIDArray = fashion.costItem;
				
				if(itemIDArray.Length == 0) continue;
				if(itemIDArray[0] == id) return fashion;
			}
			
			return null;
		}
		
		public static int GetItemIDByFashion(int fashionID)
		{
			if(!CacheAll()) return 0;
			
			Cfgfashion fashion = null;
			for(int i = 0; i < _rowCount; i++)
			{
				fashion = arrData[i];
				// If a matching row has no item in either cost column, the scan goes on, so a
				// later row with the same Id can still supply one. A result of 0 means no item was
				// found.
				if(fashionID == fashion.Id)
				{
					int[] itemIDArray = fashion.costItemForever;
					if(itemIDArray.Length == 0) itemIDArray = fashion.costItem;
					
					if(itemIDArray.Length == 0) continue;
					return itemIDArray[0];
				}
			}
			
			return 0;
		}
		
		
#endregion

		
	}
}
