/*
 * Decodes the pet fight force table, keyed by id, on demand; each row holds seventeen float
 * factors. FillBinary must run first to record the row count, the keys, each row's offset and the
 * start of the row data. Get returns one row, and GetAll or CacheAll decode the rest. ReadRow does
 * the decoding from ConfigManager.baAll. Decoded instances stay in arrData until Clear.
 */
using UnityEngine;

namespace Database
{
	public class CfgpetfightForce
	{
		public const string fileName = "petfightForce";
		/// <summary>
		/// Decoded rows by row index, filled lazily; entries stay null until their row is read.
		/// </summary>
		private static CfgpetfightForce[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		/// <summary>
		/// Row keys in file order; the index in this array matches arrData and arrRowDataPosition.
		/// </summary>
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private int m_id;
		public int id { get { return m_id;}}
		private float m_hp;
		public float hp { get { return m_hp;}}
		private float m_prop_physicaldamage;
		public float prop_physicaldamage { get { return m_prop_physicaldamage;}}
		private float m_prop_MagicAttack;
		public float prop_MagicAttack { get { return m_prop_MagicAttack;}}
		private float m_prop_physicaldefence;
		public float prop_physicaldefence { get { return m_prop_physicaldefence;}}
		private float m_prop_MagicDefence;
		public float prop_MagicDefence { get { return m_prop_MagicDefence;}}
		private float m_prop_critical;
		public float prop_critical { get { return m_prop_critical;}}
		private float m_prop_criticalimmunity;
		public float prop_criticalimmunity { get { return m_prop_criticalimmunity;}}
		private float m_prop_CriticalDamageLevel;
		public float prop_CriticalDamageLevel { get { return m_prop_CriticalDamageLevel;}}
		private float m_prop_TenaciousLevel;
		public float prop_TenaciousLevel { get { return m_prop_TenaciousLevel;}}
		private float m_prop_hitratio;
		public float prop_hitratio { get { return m_prop_hitratio;}}
		private float m_prop_dodge;
		public float prop_dodge { get { return m_prop_dodge;}}
		private float m_prop_ArmorPenetrationLevel;
		public float prop_ArmorPenetrationLevel { get { return m_prop_ArmorPenetrationLevel;}}
		private float m_prop_firm;
		public float prop_firm { get { return m_prop_firm;}}
		private float m_prop_DgeAdd1;
		public float prop_DgeAdd1 { get { return m_prop_DgeAdd1;}}
		private float m_prop_DgeAdd2;
		public float prop_DgeAdd2 { get { return m_prop_DgeAdd2;}}
		private float m_prop_dgeCut;
		public float prop_dgeCut { get { return m_prop_dgeCut;}}
		private float m_prop_CD;
		public float prop_CD { get { return m_prop_CD;}}

		/// <summary>
		/// Returns null for an unknown id. With duplicate ids only the first row can be reached.
		/// </summary>
		public static CfgpetfightForce Get(int v)
		{
			for(int i=0; i<_rowCount; ++i)
			{
				if(arrID[i] == v)
				{
					if(arrData[i] == null)
					{
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Returns the internal array directly, so changing its entries changes what later Get
		/// calls see.
		/// </summary>
		public static CfgpetfightForce[] GetAll()
		{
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
		/// Returns true on every path. The early exit depends on readedRowCount, which each ReadRow
		/// call increments.
		/// </summary>
		public static bool CacheAll()
		{
			if(readedRowCount >= _rowCount)
			{
				return true;
			}
			for(int i=0; i<_rowCount; ++i)
			{
				if(arrData[i] == null)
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
		/// The string block and the row data are skipped here rather than parsed. Only their start
		/// positions are kept, in stringDataOffset and tableDataOffset.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int arrDataLength = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += arrDataLength;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgpetfightForce[_rowCount];
			for(int i=0; i<_rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataSize = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataSize;
		}
		
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		
		/// <summary>
		/// Each of the seventeen Read_float calls consumes one column in order, so the list must
		/// match the binary layout. The instance is stored in arrData before its fields are read.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if(tableDataOffset == -1)
			{
				return;
			}
			++readedRowCount;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			CfgpetfightForce element = new CfgpetfightForce();
			arrData[rowIndex] = element;
			element.m_id = id;
			element.m_hp = ba.Read_float();
			element.m_prop_physicaldamage = ba.Read_float();
			element.m_prop_MagicAttack = ba.Read_float();
			element.m_prop_physicaldefence = ba.Read_float();
			element.m_prop_MagicDefence = ba.Read_float();
			element.m_prop_critical = ba.Read_float();
			element.m_prop_criticalimmunity = ba.Read_float();
			element.m_prop_CriticalDamageLevel = ba.Read_float();
			element.m_prop_TenaciousLevel = ba.Read_float();
			element.m_prop_hitratio = ba.Read_float();
			element.m_prop_dodge = ba.Read_float();
			element.m_prop_ArmorPenetrationLevel = ba.Read_float();
			element.m_prop_firm = ba.Read_float();
			element.m_prop_DgeAdd1 = ba.Read_float();
			element.m_prop_DgeAdd2 = ba.Read_float();
			element.m_prop_dgeCut = ba.Read_float();
			element.m_prop_CD = ba.Read_float();
		}
		
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}
}
