/*
 * Holds the pet equipment table as static state shared by all rows. FillBinary reads the header,
 * row ids and row positions and skips over the data. Get and CacheAll then parse rows on demand
 * through ReadRow from ConfigManager.baAll, and parsed rows stay cached until Clear. Name and info
 * are read as localized values while the row is parsed, so no getter here touches the buffer
 * later.
 */
namespace Database
{
using DataRow = CfgpetEquipment;

public class CfgpetEquipment
{
	public const string fileName = "petEquipment";
	
	private static DataRow[] arrData;
	private static int _rowCount;
	private static bool hasKeyColumn;
	private static int readedRowCount = 0;
	private static int tableDataOffset = -1;
	private static int stringDataOffset = -1;
	private static int[] arrID;
	private static int[] arrRowDataPosition;
	private int m_Id;// 道具id
	private int m_Icon;// 道具图片id
	private string m_Name;// 道具名称
	private int m_Parts;// 部位
	private int m_quality;// 品质
	private int m_Advanced;// 是否进阶
	/// <summary>
	/// Read by Read_float_array_2d, with one inner array per entry.
	/// </summary>
	private float[][] m_BaseProperty;// 装备固有属性
	private string m_info;// 功能描述
	public int Id
	{
		get
		{
			return m_Id;
		}
	}
	public int Icon
	{
		get
		{
			return m_Icon;
		}
	}
	public string Name
	{
		get
		{
			return m_Name;
		}
	}
	public int Parts
	{
		get
		{
			return m_Parts;
		}
	}
	public int quality
	{
		get
		{
			return m_quality;
		}
	}
	public int Advanced
	{
		get
		{
			return m_Advanced;
		}
	}
	public float[][] BaseProperty
	{
		get
		{
			return m_BaseProperty;
		}
	}
	public string info
	{
		get
		{
			return m_info;
		}
	}

	#region core

	/// <summary>
	/// Scans ids in file order and returns the first match, or null. A matching row is parsed on
	/// its first request.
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
	/// Always returns true. It skips the loop once the number of ReadRow calls since Clear reaches
	/// the row count.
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
		arrData=null;
		readedRowCount = 0;
	}
	/// <summary>
	/// Leaves ba just past this table, so the following table can be read from the same buffer.
	/// </summary>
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
		// The id comes from the index, so the row bytes begin with Icon, followed by the columns
		// in declared order.
		data.m_Id = id;
		data.m_Icon = ba.Read_int();
		data.m_Name = ba.Read_localize();
		data.m_Parts = ba.Read_int();
		data.m_quality = ba.Read_int();
		data.m_Advanced = ba.Read_int();
		data.m_BaseProperty = ba.Read_float_array_2d();
		data.m_info = ba.Read_localize();
	}
	#endregion


}
}
