/*
 * Decodes the per-level pet property table on demand; each row is keyed by level and holds
 * twenty-five int values. FillBinary reads the header and per-row offsets. Get looks rows up by
 * level, while GetAll and CacheAll decode every row that has not been read yet. ReadRow seeks
 * ConfigManager.baAll and fills a new instance. Get and CacheAll only decode rows whose arrData
 * entry is still null, so a row that has been read is reused rather than read again.
 */
using UnityEngine;

namespace Database
{
	public class CfgpetLevelProperty
	{
		public const string fileName = "petLevelProperty";
		/// <summary>
		/// Decoded rows by row index; a null entry is a row not yet read.
		/// </summary>
		private static CfgpetLevelProperty[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		/// <summary>
		/// Byte offset of each row relative to tableDataOffset, in the same order as arrID.
		/// </summary>
		private static int[] arrRowDataPosition;

		private int m_Level;
		public int Level { get { return m_Level;}}
		private int m_exp;
		public int exp { get { return m_exp;}}
		private int m_MaxHP2;
		public int MaxHP2 { get { return m_MaxHP2;}}
		private int m_PhysicalAttack;
		public int PhysicalAttack { get { return m_PhysicalAttack;}}
		private int m_MagicAttack;
		public int MagicAttack { get { return m_MagicAttack;}}
		private int m_PhysicalDefence;
		public int PhysicalDefence { get { return m_PhysicalDefence;}}
		private int m_MagicDefence;
		public int MagicDefence { get { return m_MagicDefence;}}
		private int m_HitLevel;
		public int HitLevel { get { return m_HitLevel;}}
		private int m_CriticalLevel;
		public int CriticalLevel { get { return m_CriticalLevel;}}
		private int m_CriticalDamageLevel;
		public int CriticalDamageLevel { get { return m_CriticalDamageLevel;}}
		private int m_ArmorPenetrationLevel;
		public int ArmorPenetrationLevel { get { return m_ArmorPenetrationLevel;}}
		private int m_DodgeLevel;
		public int DodgeLevel { get { return m_DodgeLevel;}}
		private int m_CriticalResistLevel;
		public int CriticalResistLevel { get { return m_CriticalResistLevel;}}
		private int m_TenaciousLevel;
		public int TenaciousLevel { get { return m_TenaciousLevel;}}
		private int m_HPRecover;
		public int HPRecover { get { return m_HPRecover;}}
		private int m_MPRecover;
		public int MPRecover { get { return m_MPRecover;}}
		private int m_GrowLevel;
		public int GrowLevel { get { return m_GrowLevel;}}
		private int m_MaxHP;
		public int MaxHP { get { return m_MaxHP;}}
		private int m_PhyDef;
		public int PhyDef { get { return m_PhyDef;}}
		private int m_HolyDef;
		public int HolyDef { get { return m_HolyDef;}}
		private int m_ShadDef;
		public int ShadDef { get { return m_ShadDef;}}
		private int m_EleDef;
		public int EleDef { get { return m_EleDef;}}
		private int m_PhycDam;
		public int PhycDam { get { return m_PhycDam;}}
		private int m_HolyDam;
		public int HolyDam { get { return m_HolyDam;}}
		private int m_ShadDam;
		public int ShadDam { get { return m_ShadDam;}}
		private int m_EleDam;
		public int EleDam { get { return m_EleDam;}}

		/// <summary>
		/// Linear search by level; the first matching row is decoded if needed and returned. A
		/// level not in the table gives null.
		/// </summary>
		public static CfgpetLevelProperty Get(int v)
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
		
		public static CfgpetLevelProperty[] GetAll()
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
		/// readedRowCount counts ReadRow calls, so once it reaches _rowCount the loop is skipped.
		/// Otherwise only rows still null are read. The result is true on every path.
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
		
		/// <summary>
		/// Drops the decoded rows and the counter, but keeps _rowCount, arrID, the offsets and
		/// tableDataOffset from the last FillBinary.
		/// </summary>
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// The per-row offsets read here are later applied to ConfigManager.baAll, starting from
		/// tableDataOffset. The cursor ends just past this table's row data.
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
			arrData = new CfgpetLevelProperty[_rowCount];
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
		/// While tableDataOffset is still -1, its value before FillBinary, this returns without
		/// creating a row. Each Read_int below advances the cursor, so the field assignments must
		/// stay in the same order as the columns in the binary data.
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
			CfgpetLevelProperty element = new CfgpetLevelProperty();
			arrData[rowIndex] = element;
			// The key is not stored in the row data; the level comes from arrID.
			element.m_Level = id;
			element.m_exp = ba.Read_int();
			element.m_MaxHP2 = ba.Read_int();
			element.m_PhysicalAttack = ba.Read_int();
			element.m_MagicAttack = ba.Read_int();
			element.m_PhysicalDefence = ba.Read_int();
			element.m_MagicDefence = ba.Read_int();
			element.m_HitLevel = ba.Read_int();
			element.m_CriticalLevel = ba.Read_int();
			element.m_CriticalDamageLevel = ba.Read_int();
			element.m_ArmorPenetrationLevel = ba.Read_int();
			element.m_DodgeLevel = ba.Read_int();
			element.m_CriticalResistLevel = ba.Read_int();
			element.m_TenaciousLevel = ba.Read_int();
			element.m_HPRecover = ba.Read_int();
			element.m_MPRecover = ba.Read_int();
			element.m_GrowLevel = ba.Read_int();
			element.m_MaxHP = ba.Read_int();
			element.m_PhyDef = ba.Read_int();
			element.m_HolyDef = ba.Read_int();
			element.m_ShadDef = ba.Read_int();
			element.m_EleDef = ba.Read_int();
			element.m_PhycDam = ba.Read_int();
			element.m_HolyDam = ba.Read_int();
			element.m_ShadDam = ba.Read_int();
			element.m_EleDam = ba.Read_int();
		}
		
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}
}
