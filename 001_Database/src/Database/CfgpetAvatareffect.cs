/*
 * Holds the pet avatar effect table as static state shared by all rows. FillBinary indexes the row
 * ids and positions, ReadRow parses a row from ConfigManager.baAll on first access, and the effect
 * text is decoded from the string section only when it is read. The row id becomes
 * petAvatarelevel, so Get looks rows up by that level.
 */
namespace Database
{
using DataRow = CfgpetAvatareffect;

public class CfgpetAvatareffect
{
	public const string fileName = "petAvatareffect";
	
	private static DataRow[] arrData;
	private static int _rowCount;
	private static bool hasKeyColumn;
	private static int readedRowCount = 0;
	private static int tableDataOffset = -1;
	private static int stringDataOffset = -1;
	private static int[] arrID;
	private static int[] arrRowDataPosition;
	private int m_petAvatarelevel;// 宠物形象进度阶段
	private string m_effect;// 形象披戴光效
	/// <summary>
	/// String-section offset of effect. -1 means empty, and -2 means the text is already decoded.
	/// </summary>
	private int m_effect_ba_pos;
	private float m_scale;// 光效挂载比例
	public int petAvatarelevel
	{
		get
		{
			return m_petAvatarelevel;
		}
	}
	public string effect
	{
		get
		{
			if (m_effect_ba_pos != -2)
			{
				if (m_effect_ba_pos == -1)
				{
					m_effect = "";//offset is -1, meaning empty
				}
				else
				{
					ByteArray ba = ConfigManager.baAll;
					// Moves ConfigManager.baAll.position as a side effect. For example,
					// stringDataOffset 40 plus an offset of 8 reads from position 48.
					ba.position = stringDataOffset + m_effect_ba_pos;
					m_effect = ba.Read_string();
				}
				m_effect_ba_pos = -2;
			}
			return m_effect;
		}
	}
	public float scale
	{
		get
		{
			return m_scale;
		}
	}

	#region core

	/// <summary>
	/// Returns the first row in file order with this level, parsing it if needed, or null if there
	/// is none.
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
		arrData=null;
		readedRowCount = 0;
	}
	internal static void FillBinary(ByteArray ba)
	{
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
		ba.position = tableDataOffset + dataPosition;
		DataRow data = new DataRow();
		arrData[rowIndex] = data;
		// The level comes from the indexed id, so each row's bytes hold only the effect offset and
		// then the scale.
		data.m_petAvatarelevel = id;
		data.m_effect_ba_pos = ba.Read_int();
		data.m_scale = ba.Read_float();
	}
	#endregion


}
}
