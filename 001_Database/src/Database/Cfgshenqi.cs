/*
 * Loads a config table whose rows can share an id and differ by level, and adds derived data to
 * each row. FillBinary indexes row keys and offsets, and ReadRow decodes a row from
 * ConfigManager.baAll on demand. ParseEx then turns cost pairs into Materialcost entries and
 * per-class float triples into TProperty arrays, and builds a model path from the lazily read
 * Resources string. GetById, GetByLevel and GetByIdAndLevel call CacheAll first and then filter
 * the fully built array.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;

namespace Database
{
	public class Cfgshenqi
	{
		public const string fileName = "shenqi";
		private static Cfgshenqi[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		//数据数组是否读取完毕
		private static int readedRowCount = 0;
		//文件数据开始的地方
		private static int tableDataOffset = -1;
		//字符串数据开始的地方
		private static int stringDataOffset = -1;
		
		//键集合
		private static int[] arrID;
		//简化后的数据位置集合
		private static int[] arrRowDataPosition;
		
		//表实例化开始----------------------------------------------
		private int m_id;
		private int m_level;
		private int[][] m_upitem;
		private int[][] m_upgrade;
		private string m_Resources;
		/// <summary>
		/// -1 means empty, -2 means already resolved, and any other value is an offset from
		/// stringDataOffset.
		/// </summary>
		private int m_Resources_ba_pos;
		private float[] m_location;
		private float m_scale;
		private int[] m_skill;
		private int m_exp;
		private float[][] m_Paladin;
		private float[][] m_Wizard;
		private float[][] m_Assassin;
		private float[][] m_SoulReaper;
		private float[][] m_Mechanic;
		private float[][] m_newplayer_1;
		private float[][] m_newplayer_2;
		private string m_name;
		private string m_txt;
		
		public int id {
			get { return m_id; }
		}
		
		public int level {
			get { return m_level; }
		}
		
		public int[][] upitem {
			get { return m_upitem; }
		}
		
		public int[][] upgrade {
			get { return m_upgrade; }
		}
		
		//该字段已经启用了延迟加载,首次访问需要去文件中加载
		public string Resources {
			get {
				// The first access reads the string from the shared buffer and moves its position;
				// later reads return the cached value.
				if (m_Resources_ba_pos != -2) {
					if (m_Resources_ba_pos == -1) {
						m_Resources = "";
					} else {
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_Resources_ba_pos;
						m_Resources = ba.Read_string();
					}
					m_Resources_ba_pos = -2;
				}
				return m_Resources;
			}
		}
		
		public float[] location {
			get { return m_location; }
		}
		
		public float scale {
			get { return m_scale; }
		}
		
		public int[] skill {
			get { return m_skill; }
		}
		
		public int exp {
			get { return m_exp; }
		}
		
		public float[][] Paladin {
			get { return m_Paladin; }
		}
		
		public float[][] Wizard {
			get { return m_Wizard; }
		}
		
		public float[][] Assassin {
			get { return m_Assassin; }
		}
		
		public float[][] SoulReaper {
			get { return m_SoulReaper; }
		}
		
		public float[][] Mechanic {
			get { return m_Mechanic; }
		}
		
		public float[][] newplayer_1 {
			get { return m_newplayer_1; }
		}
		
		public float[][] newplayer_2 {
			get { return m_newplayer_2; }
		}
		
		public string name {
			get { return m_name; }
		}
		
		public string txt {
			get { return m_txt; }
		}
		//表实例化结束------------------------------------------------
		
		//通过Key值获得记录
		//key:
		//	ID,strength
		//return:
		//	Cfgshenqi
		public static Cfgshenqi Get(int v) {
			// Returns only the first row whose key matches; use GetById or GetByIdAndLevel to
			// reach other rows that share that id.
			for (int i = 0; i < _rowCount; ++i) {
				if (arrID[i] == v) {
					if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			
			return null;
		}
		
		//获得所有记录
		static public Cfgshenqi[] GetAll() {
			CacheAll();
			return arrData;
		}
		
		//获得行数
		public static int rowCount {
			get { return _rowCount; }
		}
		
		//缓存所有数据
		public static bool CacheAll() {
			if (readedRowCount >= _rowCount) {
				return true;
			}
			
			for (int i = 0; i < _rowCount; ++i) {
				if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}
		
		
		//清除所有数据
		internal static void Clear() {
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// Only indexes the table; no row is decoded here, and later offsets are applied to
		/// ConfigManager.baAll.
		/// </summary>
		internal static void FillBinary(ByteArray ba) {
			_rowCount = ba.Read_int();
			int stringDataLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLen;
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int(); //保留 tableCount
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgshenqi[_rowCount];
			for (int i = 0; i < _rowCount; ++i) {
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			int dataLen = ba.Read_int();
			
			tableDataOffset = ba.position;
			ba.position += dataLen;
		}
		
		
		private static void ReadRow(int rowIndex) {
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		
		private static void ReadRow(int id, int rowIndex, int dataPosition) {
			// Without a data offset from FillBinary, the row is not built and its slot stays null.
			if (tableDataOffset == -1) return;			
			++readedRowCount;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			
			Cfgshenqi row = new Cfgshenqi();
			arrData[rowIndex] = row;
			
			row.m_id = id;
			row.m_level = ba.Read_int();
			row.m_upitem = ba.Read_int_array_2d();
			row.m_upgrade = ba.Read_int_array_2d();
			// Only the offset of the Resources string is stored; it is resolved when ParseEx
			// builds the model path.
			row.m_Resources_ba_pos = ba.Read_int();
			row.m_location = ba.Read_float_array();
			row.m_scale = ba.Read_float();
			row.m_skill = ba.Read_int_array();
			row.m_exp = ba.Read_int();
			row.m_Paladin = ba.Read_float_array_2d();
			row.m_Wizard = ba.Read_float_array_2d();
			row.m_Assassin = ba.Read_float_array_2d();
			row.m_SoulReaper = ba.Read_float_array_2d();
			row.m_Mechanic = ba.Read_float_array_2d();
			row.m_newplayer_1 = ba.Read_float_array_2d();
			row.m_newplayer_2 = ba.Read_float_array_2d();
			row.m_name = ba.Read_localize();
			row.m_txt = ba.Read_localize();
			// Must stay after the last column read: building the model path reads Resources, which
			// seeks the shared buffer away from the row data.
			ParseEx(row);
		}

		private const string modelBasePath = "Prefab/role/monster/";

		/// <summary>
		/// Cost arrays are parallel to upgrade and upitem; an entry stays null where its source
		/// pair has fewer than two numbers.
		/// </summary>
		private Materialcost[] m_needMoney = null;
		private Materialcost[] m_needItem = null;

		private TProperty[] m_paladinAttribute;
		private TProperty[] m_wizardAttribute;
		private TProperty[] m_assassinAttribute;
		private TProperty[] m_soulReaperAttribute;
		private TProperty[] m_mechanicAttribute;

		private static void ParseEx(Cfgshenqi data)
		{
			data.m_needMoney = new Materialcost[data.upgrade.Length];
			for(int i=0;i<data.upgrade.Length;i++){
				// For example, an upgrade entry {2, 500} gives a cost with id 2 and needNum 500,
				// and any extra numbers are ignored.
				if(data.upgrade[i].Length >= 2){
					data.m_needMoney[i] = new Materialcost();
					data.m_needMoney[i].id = data.upgrade[i][0];
					data.m_needMoney[i].needNum = data.upgrade[i][1];
				}
			}

			data.m_needItem = new Materialcost[data.upitem.Length];
			for(int i=0;i<data.upitem.Length;i++){
				if(data.upitem[i].Length >= 2){
					data.m_needItem[i] = new Materialcost();
					data.m_needItem[i].id = data.upitem[i][0];
					data.m_needItem[i].needNum = data.upitem[i][1];
				}
			}

			//算属性的
			data.m_paladinAttribute = onLoadComplexField_AddAttribute(data.Paladin);
			// Five class columns are converted into attribute arrays; newplayer_1 and newplayer_2
			// are kept only as raw float arrays.
			data.m_wizardAttribute = onLoadComplexField_AddAttribute(data.Wizard);
			data.m_assassinAttribute = onLoadComplexField_AddAttribute(data.Assassin);
			data.m_soulReaperAttribute = onLoadComplexField_AddAttribute(data.SoulReaper);
			data.m_mechanicAttribute = onLoadComplexField_AddAttribute(data.Mechanic);

			//计算模型路径
			data.m_modelPath = modelBasePath + data.Resources;
		}

		public Materialcost[] NeedMoney
		{
			get
			{
				return m_needMoney;
			}
		}

		public Materialcost[] NeedItem
		{
			get
			{
				return m_needItem;
			}
		}
		
		public TProperty[] PaladinAttribute
		{
			get
			{
				return m_paladinAttribute;
			}
		}
		
		public TProperty[] WizardAttribute
		{
			get
			{
				return m_wizardAttribute;
			}
		}
		
		public TProperty[] AssassinAttribute
		{
			get
			{
				return m_assassinAttribute;
			}
		}
		
		public TProperty[] SoulReaperAttribute
		{
			get
			{
				return m_soulReaperAttribute;
			}
		}
		
		public TProperty[] MechanicAttribute
		{
			get
			{
				return m_mechanicAttribute;
			}
		}


		/// <summary>
		/// ParseEx sets this to modelBasePath followed by Resources, so an empty Resources string
		/// yields the base path alone.
		/// </summary>
		string m_modelPath = string.Empty;

        public string ModelPath
        {
            get
            {
                return m_modelPath;
            }
        }
#region NEWADD
        /// <summary>
        /// Returns null for id 0; otherwise it returns a list, possibly empty, of every row with
        /// that id, in table order.
        /// </summary>
        public static List<Cfgshenqi> GetById(int id)
        {
            if (!Cfgshenqi.CacheAll())
            {
                return null;
            }
            if (id == 0)
            {
                return null;
            }
            List<Cfgshenqi> result = new List<Cfgshenqi>();
            for (int i = 0; i < Cfgshenqi.rowCount; i++)
            {
                if (Cfgshenqi.arrData[i].id == id)
                {
                    result.Add(Cfgshenqi.arrData[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike GetById, a level of 0 gets no special case.
        /// </summary>
        public static List<Cfgshenqi> GetByLevel(int level)
        {
            if (!Cfgshenqi.CacheAll())
            {
                return null;
            }
            List<Cfgshenqi> result = new List<Cfgshenqi>();
            for (int i = 0; i < Cfgshenqi.rowCount; i++)
            {
                if (Cfgshenqi.arrData[i].level == level)
                {
                    result.Add(Cfgshenqi.arrData[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first row with the given id and level, or null when id is 0 or no row
        /// matches.
        /// </summary>
        public static Cfgshenqi GetByIdAndLevel(int id, int level)
        {
            if (id == 0)
            {
                return null;
            }
            List<Cfgshenqi> temp = GetById(id);
            if (temp != null)
            {
                for (int i = 0; i < temp.Count; i++)
                {
                    if (temp[i] != null && temp[i].level == level)
                    {
                        return temp[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Converts each inner array of at least three floats into a TProperty; shorter entries
        /// leave null slots, and a null input returns null.
        /// </summary>
        private static TProperty[] onLoadComplexField_AddAttribute(float[][] dt)
        {
            if (dt != null)
            {
                int count = dt.Length;
                TProperty[] properties = new TProperty[count];
                for (int i = 0; i < count; i++)
                {
                    if (dt[i].Length >= 3)
                    {
                        properties[i] = new TProperty();
                        properties[i].id = (int)dt[i][0];
                        properties[i].value = dt[i][1];
                        // For example, {3, 12.5, 1} gives id 3, value 12.5 and calcType true; the
                        // id is truncated toward zero by the int cast.
                        properties[i].calcType = (dt[i][2] != 0f);
                    }
                }
                return properties;
            }
            return null;
        }
#endregion
	}
}
