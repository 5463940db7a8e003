/*
 * Holds the talent table, read from a shared binary config buffer. FillBinary indexes the rows and
 * records where the string and row sections start, and each row is decoded only when Get, GetAll
 * or CacheAll first needs it. ReadRow moves ConfigManager.baAll to the row's offset and reads the
 * fields in a fixed order. ParseEx then turns the per-class float rows into Prop records, and
 * GetCurProp picks one class's Prop list by a number from 1 to 5. All table state is static, so a
 * new FillBinary replaces the index for every caller.
 */
using Database;
namespace Database
{
	public class CfgtalentProp
	{
		public const string fileName = "talentProp";
		static CfgtalentProp[] arrData;

		static int _rowCount = 0;
		 
		static bool hasKeyColumn = false;	//此文件是否保存了key
		static int[] arrID;	//行索引
		/// <summary>
		/// Byte offset of each row relative to tableDataOffset, kept parallel to arrID so slot i of
		/// both arrays describes the same row.
		/// </summary>
		static int[] arrRowDataPosition;

		int m_Id;
		string m_Name;
		int m_Icon;
		int m_Target;
		int m_MaxLevel;
		/// <summary>
		/// ParseEx reads the first three values of each inner array of a class column as prop id,
		/// value and opt; the two newplayer columns are only kept raw.
		/// </summary>
		float[][] m_Paladin;
		float[][] m_Wizard;
		float[][] m_Assassin;
		float[][] m_SoulReaper;
		float[][] m_Mechanic;
		float[][] m_newplayer_1;
		float[][] m_newplayer_2;
		string m_txt;

		/// <summary>
		/// One parsed triple from a class column: m_battlePropID and m_opt are the first and third
		/// floats truncated toward zero by the int cast, and m_val is the second float.
		/// </summary>
		public class Prop
		{
			public int m_battlePropID;
			public float m_val;
			public int m_opt;
		}
		Prop[] m_prop_Paladin;
		Prop[] m_prop_Wizard;
		Prop[] m_prop_Assassin;
		Prop[] m_prop_SoulReaper;
		Prop[] m_prop_Mechanic;
		
		public int Id{get{return m_Id;}}
		public string Name{get{return m_Name;}}
		public int Icon{get{return m_Icon;}}
		public int Target{get{return m_Target;}}
		public int MaxLevel{get{return m_MaxLevel;}}
		public float[][] Paladin{get{return m_Paladin;}}
		public float[][] Wizard{get{return m_Wizard;}}
		public float[][] Assassin{get{return m_Assassin;}}
		public float[][] SoulReaper{get{return m_SoulReaper;}}
		public float[][] Mechanic{get{return m_Mechanic;}}
		public float[][] newplayer_1{get{return m_newplayer_1;}}
		public float[][] newplayer_2{get{return m_newplayer_2;}}
		public string txt{get{return m_txt;}}

		/// <summary>
		/// The argument is matched against the stored ids, not used as a position. The linear scan
		/// returns the first slot whose id equals it and decodes that row on first access, or
		/// returns null when no id matches; for example, with ids {10, 20}, Get(20) decodes and
		/// returns slot 1.
		/// </summary>
		public static CfgtalentProp Get(int rowIndex)
		{
			for (int i = 0; i < _rowCount; i++) {
				if (arrID[i] == rowIndex) {
					if (arrData[i] == null) {
						ReadRow (arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData [i];
				}
			}
			return null;
		}

		public static CfgtalentProp[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount{get { return _rowCount; }}

		/// <summary>
		/// Decodes every row still missing from arrData; once readedRowCount has reached _rowCount
		/// the loop is skipped entirely, and the result is true in both paths.
		/// </summary>
		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;
			for (int i = 0; i < _rowCount; i++) {
				if (arrData [i] == null)
					ReadRow (arrID [i], i, arrRowDataPosition [i]);
			}
			return true;
		}

		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}

		/// <summary>
		/// Reads the header in this order: row count, string section length, the string bytes
		/// (skipped; only their start is kept), two flag ints, one (id, offset) pair per row, then
		/// the row section length and its bytes (also skipped). The position is left after the row
		/// section so the next table in the same buffer can be read from there; for example, 3 rows
		/// means 6 index ints after the flags.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();	//读取表的总行数

			int stringDataDataLength = ba.Read_int();	//strData区的长度
			stringDataOffset = ba.position;	//strData区的起始位置
			ba.position += stringDataDataLength;

			int tempHasKeyColumn = ba.Read_int();	//此表是否存放了key
			hasKeyColumn = (tempHasKeyColumn == 1);
			int tempIsKeyColumnInt = ba.Read_int();	//keyColumn是int还是string

			arrID = new int[_rowCount];

			arrRowDataPosition = new int[_rowCount];

			// Slots stay null until ReadRow fills them, which is how Get and CacheAll tell decoded
			// rows from pending ones.
			arrData = new CfgtalentProp[_rowCount];
			for (int i = 0; i < _rowCount; i++) {
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}

			int tableDataLength = ba.Read_int();	//table区的长度
			tableDataOffset = ba.position;	//table区的起始位置
			ba.position += tableDataLength;
		}

		static int readedRowCount = 0;

		static int tableDataOffset = -1;

		static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		/// <summary>
		/// Returns without creating a row if FillBinary has not yet set tableDataOffset, leaving
		/// the slot null. The stored offsets are applied to ConfigManager.baAll, so they only line
		/// up when that buffer is the one FillBinary read. The reads must follow the column order
		/// the data was written in, because changing one read shifts every later field.
		/// </summary>
		static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			CfgtalentProp temp = new CfgtalentProp();
			arrData[rowIndex] = temp;

			temp.m_Id = id;
			temp.m_Name = ba.Read_localize();
			temp.m_Icon = ba.Read_int();
			temp.m_Target = ba.Read_int();
			temp.m_MaxLevel = ba.Read_int();
			temp.m_Paladin = ba.Read_float_array_2d();
			temp.m_Wizard = ba.Read_float_array_2d();
			temp.m_Assassin = ba.Read_float_array_2d();
			temp.m_SoulReaper = ba.Read_float_array_2d();
			temp.m_Mechanic = ba.Read_float_array_2d();
			temp.m_newplayer_1 = ba.Read_float_array_2d();
			temp.m_newplayer_2 = ba.Read_float_array_2d();
			temp.m_txt = ba.Read_localize();
			// Must run after all class arrays are read, since it builds the Prop lists from them.
			ParseEx (temp);
		}

		static int stringDataOffset = -1;

		/// <summary>
		/// For each of the five class columns, builds a Prop array with the same length as the
		/// source. Inner rows with at least three values become a Prop, and shorter rows leave a
		/// null at that index; for example, {{101, 2.5, 1}, {7}} gives [Prop(101, 2.5, 1), null].
		/// </summary>
		static void ParseEx(CfgtalentProp data)
		{
			data.m_prop_Paladin = new Prop[data.Paladin.Length];
			for(int i = 0; i < data.Paladin.Length; i ++)
			{
				if(data.Paladin[i].Length >= 3)
				{
					data.m_prop_Paladin[i] = new Prop();
					data.m_prop_Paladin[i].m_battlePropID = (int) data.Paladin[i][0];
					data.m_prop_Paladin[i].m_val = (float) data.Paladin[i][1];
					data.m_prop_Paladin[i].m_opt = (int) data.Paladin[i][2];
				}
			}

			data.m_prop_Wizard = new Prop[data.Wizard.Length];
			for(int i = 0; i < data.Wizard.Length; i ++)
			{
				if(data.Wizard[i].Length >= 3)
				{
					data.m_prop_Wizard[i] = new Prop();
					data.m_prop_Wizard[i].m_battlePropID = (int) data.Wizard[i][0];
					data.m_prop_Wizard[i].m_val = (float) data.Wizard[i][1];
					data.m_prop_Wizard[i].m_opt = (int) data.Wizard[i][2];
				}
			}

			data.m_prop_Assassin = new Prop[data.Assassin.Length];
			for(int i = 0; i < data.Assassin.Length; i ++)
			{
				if(data.Assassin[i].Length >= 3)
				{
					data.m_prop_Assassin[i] = new Prop();
					data.m_prop_Assassin[i].m_battlePropID = (int) data.Assassin[i][0];
					data.m_prop_Assassin[i].m_val = (float) data.Assassin[i][1];
					data.m_prop_Assassin[i].m_opt = (int) data.Assassin[i][2];
				}
			}

			data.m_prop_SoulReaper = new Prop[data.SoulReaper.Length];
			for(int i = 0; i < data.SoulReaper.Length; i ++)
			{
				if(data.SoulReaper[i].Length >= 3)
				{
					data.m_prop_SoulReaper[i] = new Prop();
					data.m_prop_SoulReaper[i].m_battlePropID = (int) data.SoulReaper[i][0];
					data.m_prop_SoulReaper[i].m_val = (float) data.SoulReaper[i][1];
					data.m_prop_SoulReaper[i].m_opt = (int) data.SoulReaper[i][2];
				}
			}

			data.m_prop_Mechanic = new Prop[data.Mechanic.Length];
			for(int i = 0; i < data.Mechanic.Length; i ++)
			{
				if(data.Mechanic[i].Length >= 3)
				{
					data.m_prop_Mechanic[i] = new Prop();
					data.m_prop_Mechanic[i].m_battlePropID = (int) data.Mechanic[i][0];
					data.m_prop_Mechanic[i].m_val = (float) data.Mechanic[i][1];
					data.m_prop_Mechanic[i].m_opt = (int) data.Mechanic[i][2];
				}
			}
		}

		/// <summary>
		/// Maps 1 to Paladin, 2 to Wizard, 3 to Assassin, 4 to SoulReaper and 5 to Mechanic; any
		/// other number returns null. Entries inside the returned array can be null where the
		/// source row was shorter than three values.
		/// </summary>
		public Prop[] GetCurProp(int Career)
		{
			switch(Career)
			{
			case 1:
				return m_prop_Paladin;
			case 2:
				return m_prop_Wizard;
			case 3:
				return m_prop_Assassin;
			case 4:
				return m_prop_SoulReaper;
			case 5:
				return m_prop_Mechanic;
			}
			return null;
		}

		public Prop[] prop_paladin
		{
			get{
				return m_prop_Paladin;
			}
		}

		public Prop[] prop_wizard
		{
			get{
				return m_prop_Wizard;
			}
		}

		public Prop[] prop_assassin
		{
			get{
				return m_prop_Assassin;
			}
		}

		public Prop[] prop_soulReaper
		{
			get{
				return m_prop_SoulReaper;
			}
		}

		public Prop[] prop_mechanic
		{
			get{
				return m_prop_Mechanic;
			}
		}
	}
}
