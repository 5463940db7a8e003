/*
 * Holds the guild skill table, where each row has a skill id, icon, level, localized name and
 * description, an unlock value, learn costs, guild level and float properties. FillBinary reads
 * only the index of key ids and offsets. ReadRow decodes a row from ConfigManager.baAll the first
 * time Get or CacheAll needs it, and the object is kept in arrData afterwards.
 */
namespace Database
{
	public class Cfgguildskill
	{ 

		public const string fileName="guildskill";

		private static Cfgguildskill[] arrData = null;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private static int readedRowCount=0;
		private static int tableDataOffset=-1;
		private static int stringDataOffset=-1;

		/// <summary>
		/// ID
		/// </summary>
		public int id { get{ return m_id; } }

		/// <summary>
		/// 技能ID
		/// </summary>
		public int  skillid { get{ return m_skillid; } }

		/// <summary>
		/// 技能图标
		/// </summary>
		public int  skillicon { get{ return m_skillicon; } }

		/// <summary>
		/// 技能等级
		/// </summary>
		public int  skilllevel { get{ return m_skilllevel; } }

		/// <summary>
		/// 技能名字
		/// </summary>
		public string  skillname { get{ return m_skillname; } }

		/// <summary>
		/// 技能描述
		/// </summary>
		public string  skilldes { get{ return m_skilldes; } }

		/// <summary>
		/// 技能解锁
		/// </summary>
		public int  skillresearch { get{ return m_skillresearch; } }

		/// <summary>
		/// 技能学习
		/// </summary>
		public int[][]  skilllearn { get{ return m_skilllearn; } }

		/// <summary>
		/// 公会等级
		/// </summary>
		public int  guildlevel { get{ return m_guildlevel; } }

		/// <summary>
		/// 技能属性
		/// </summary>
		public float[][]  skillproperty { get{ return m_skillproperty; } }



		public static Cfgguildskill  Get(int id)
		{ 
			for(int i=0;i<_rowCount;i++) 
			{
				if(arrID[i]==id) 
				{
					// A null slot means the row is not built yet. It is read once and then reused.
					if(arrData[i]==null) {
						ReadRow(arrID[i],i,arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null; 
		}
		public static Cfgguildskill[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		/// <summary>
		/// Number of indexed rows, set by FillBinary, whether or not any row has been built.
		/// </summary>
		public static int rowCount { get{ return _rowCount;} }


		public static bool CacheAll()
		{
			if(readedRowCount >= _rowCount) {
				return true;
			}
			for(int i=0; i<_rowCount; i++) 
			{				
				if(arrData[i]==null) {
					ReadRow(arrID[i],i,arrRowDataPosition[i]);
				}
			}
			return true;
		}

		//对这个文件 执行重要更新后调用。。比如热更新后
		internal static void Clear () 
		{
			arrData = null;
			readedRowCount=0;
		}


		//Static Functions


		internal static void FillBinary (ByteArray ba)
		{
			// Sets _rowCount first, since it sizes the three arrays created below. Example: 4 rows
			// means four (id, offset) pairs follow the flag and the skipped int.
			_rowCount=ba.Read_int();
			var strLen=ba.Read_int();	
			stringDataOffset=ba.position;	
			ba.position+=strLen;
			
			hasKeyColumn=(ba.Read_int()==1);
			ba.Read_int();

			arrID=new int[_rowCount];
			arrRowDataPosition=new int[_rowCount];
			arrData=new Cfgguildskill[_rowCount];

			int i;
			for(i=0; i<_rowCount; i++) 
			{
				arrID[i]=ba.Read_int();
				arrRowDataPosition[i]=ba.Read_int();
			}
			int allRowDataSize=ba.Read_int();
			tableDataOffset=ba.position;
			ba.position+=allRowDataSize;
			//行数据 只读取行数据头 数据等真正用到再读取

		}
		/// <summary>
		/// Looks up the key id and offset for a row index and forwards to the full ReadRow.
		/// </summary>
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex],rowIndex,arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id,int rowIndex,int dataPosition)
		{
			if(tableDataOffset==-1) {
				return; 
			}
			readedRowCount++;
			ByteArray ba=ConfigManager.baAll;
			ba.position=tableDataOffset+dataPosition;

			Cfgguildskill data=new Cfgguildskill();
			arrData[rowIndex]=data;
			data.m_id = id;

			// Integer, text, integer and array reads are interleaved in stored column order;
			// reading any column as the wrong kind misaligns the rest of the row.
			data.m_skillid = ba.Read_int();
			data.m_skillicon = ba.Read_int();
			data.m_skilllevel = ba.Read_int();
			data.m_skillname = ba.Read_localize();
			data.m_skilldes = ba.Read_localize();
			data.m_skillresearch = ba.Read_int();
			data.m_skilllearn = ba.Read_int_array_2d();
			data.m_guildlevel = ba.Read_int();
			// Property values are decoded as a 2D float array, unlike the other arrays in this
			// table.
			data.m_skillproperty = ba.Read_float_array_2d();
		}


		//属性
		/// <summary>
		/// ID
		/// </summary>
		
		private int m_id=0;
		/// <summary>
		/// 技能ID
		/// </summary>
		
		private int m_skillid=0;
		/// <summary>
		/// 技能图标
		/// </summary>
		
		private int m_skillicon=0;
		/// <summary>
		/// 技能等级
		/// </summary>
		
		private int m_skilllevel=0;
		/// <summary>
		/// 技能名字
		/// </summary>
		
		private string m_skillname;
		/// <summary>
		/// 技能描述
		/// </summary>
		
		private string m_skilldes;
		/// <summary>
		/// 技能解锁
		/// </summary>
		
		private int m_skillresearch=0;
		/// <summary>
		/// 技能学习
		/// </summary>
		
		private int[][] m_skilllearn;
		/// <summary>
		/// 公会等级
		/// </summary>
		
		private int m_guildlevel=0;
		/// <summary>
		/// 技能属性
		/// </summary>
		
		private float[][] m_skillproperty;
		



	}
} //namespace
