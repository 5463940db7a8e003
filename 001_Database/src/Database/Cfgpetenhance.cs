/*
 * Holds the pet enhancement table as static state shared by all rows. Its key column is artifact,
 * so Get(v) finds a row by artifact id, and level is read as ordinary row data. FillBinary records
 * the row ids and positions and skips the data. ReadRow then parses a row from ConfigManager.baAll
 * on first access, and the row stays cached in arrData until Clear. Each row carries four groups
 * of an attribute id, a value and a display type.
 */
namespace Database
{
using DataRow = Cfgpetenhance;

public class Cfgpetenhance
{
	public const string fileName = "petenhance";
	
	private static DataRow[] arrData;
	private static int _rowCount;
	private static bool hasKeyColumn;
	private static int readedRowCount = 0;
	private static int tableDataOffset = -1;
	private static int stringDataOffset = -1;
	private static int[] arrID;
	private static int[] arrRowDataPosition;
	/// <summary>
	/// Row key, filled from the indexed id rather than from the row bytes.
	/// </summary>
	private int m_artifact;// 神器ID
	private int m_level;// 宠物强化等级
	private int m_exp;// 需要神器精华的数量
	private int m_p1;// 强化属性
	private float m_p1value;// 强化属性加成
	private int m_p1type;// 强化显示类型
	private int m_p2;// 强化属性
	private float m_p2value;// 强化属性加成
	private int m_p2type;// 强化显示类型
	private int m_p3;// 强化属性
	private float m_p3value;// 强化属性加成
	private int m_p3type;// 强化显示类型
	private int m_p4;// 强化属性
	private float m_p4value;// 强化属性加成
	private int m_p4type;// 强化显示类型
	public int artifact
	{
		get
		{
			return m_artifact;
		}
	}
	public int level
	{
		get
		{
			return m_level;
		}
	}
	public int exp
	{
		get
		{
			return m_exp;
		}
	}
	public int p1
	{
		get
		{
			return m_p1;
		}
	}
	public float p1value
	{
		get
		{
			return m_p1value;
		}
	}
	public int p1type
	{
		get
		{
			return m_p1type;
		}
	}
	public int p2
	{
		get
		{
			return m_p2;
		}
	}
	public float p2value
	{
		get
		{
			return m_p2value;
		}
	}
	public int p2type
	{
		get
		{
			return m_p2type;
		}
	}
	public int p3
	{
		get
		{
			return m_p3;
		}
	}
	public float p3value
	{
		get
		{
			return m_p3value;
		}
	}
	public int p3type
	{
		get
		{
			return m_p3type;
		}
	}
	public int p4
	{
		get
		{
			return m_p4;
		}
	}
	public float p4value
	{
		get
		{
			return m_p4value;
		}
	}
	public int p4type
	{
		get
		{
			return m_p4type;
		}
	}

	#region core

	/// <summary>
	/// Returns the first row in file order whose artifact equals v. If several rows shared one
	/// artifact id, only the first would be reachable through Get; the rest could only be reached
	/// through GetAll.
	/// </summary>
	public static DataRow Get(int v)
	{
		for (int i = 0; i < _rowCount; i++)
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
	public static DataRow[] GetAll()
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
	/// Always returns true. With 0 rows it returns at once, and GetAll then returns an empty array.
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

	/// <summary>
	/// Keeps the row index but nulls arrData, so FillBinary must run again before rows are looked
	/// up.
	/// </summary>
	internal static void Clear()
	{
		arrData=null;
		readedRowCount = 0;
	}
	internal static void FillBinary(ByteArray ba)
	{
		// Reads the header, skips the string section, and leaves ba just past this table.
		_rowCount = ba.Read_int();
		int stringDataSize = ba.Read_int();
		stringDataOffset = ba.position;
		ba.position += stringDataSize;
		hasKeyColumn = ba.Read_int() == 1;
		ba.Read_int();

		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new DataRow[_rowCount];
		for (int i = 0; i < _rowCount; i++)
		{
			arrID[i] = ba.Read_int();
			arrRowDataPosition[i] = ba.Read_int();
		}
		int tableDataSize = ba.Read_int();
		tableDataOffset = ba.position;

		ba.position += tableDataSize;
	}

	static void ReadRow(int rowIndex)
	{
		ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
	}
	static void ReadRow(int id, int rowIndex, int dataPosition)
	{
		if (tableDataOffset == -1)
		{
			return;
		}
		readedRowCount++;
		ByteArray ba = ConfigManager.baAll;
		// Example: tableDataOffset 200 plus a data position of 30 starts this row's columns at
		// 230.
		ba.position = tableDataOffset + dataPosition;
		DataRow data = new DataRow();
		arrData[rowIndex] = data;
		data.m_artifact = id;
		data.m_level = ba.Read_int();
		data.m_exp = ba.Read_int();
		// Each group is read as an int id, a float value, then an int display type. This must
		// match the binary order, or later groups shift.
		data.m_p1 = ba.Read_int();
		data.m_p1value = ba.Read_float();
		data.m_p1type = ba.Read_int();
		data.m_p2 = ba.Read_int();
		data.m_p2value = ba.Read_float();
		data.m_p2type = ba.Read_int();
		data.m_p3 = ba.Read_int();
		data.m_p3value = ba.Read_float();
		data.m_p3type = ba.Read_int();
		data.m_p4 = ba.Read_int();
		data.m_p4value = ba.Read_float();
		data.m_p4type = ba.Read_int();
	}
	#endregion


}
}
