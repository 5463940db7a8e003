/*
 * Reads a table of (ID, value) integer pairs from a shared binary buffer and decodes each row only
 * when it is first needed. FillBinary must run first. It stores the row count, each row's ID and
 * each row's byte offset, and where the row data starts. Get and CacheAll then build missing rows
 * through ReadRow, which reads from ConfigManager.baAll at those offsets. Clear discards the row
 * array and the read counter.
 */
namespace Database{

/// <summary>
/// ID
/// </summary>
public class CfgitemCDandCount
{
	/// <summary>
	/// 文件名
	/// </summary>
	public const string fileName = "itemCDandCount";


	/// <summary>
	/// 存放外部读入的一个表的数据
	/// </summary>
	private static CfgitemCDandCount[] arrData;
	
	private static int _rowCount = 0;
	/// <summary>
	/// 第一维数组的有效行数
	/// </summary>
	public static int rowCount
	{
		get{return _rowCount;}
	}
	
	private static bool hasKeyColumn = false;
	private static int[] arrID ;
	private static int[] arrRowDataPosition;
	/// <summary>
	/// ID
	/// </summary>
	private int m_ID;
	/// <summary>
	/// ID
	/// </summary>
	public int ID
	{
		get { return m_ID;}
	}
	/// <summary>
	/// 值
	/// </summary>
	private int m_value;
	/// <summary>
	/// 值
	/// </summary>
	public int value
	{
		get { return m_value;}
	}

	/// <summary>
	/// 通过Id返回一行数据
	/// </summary>
	/// <param name="v"> integer，Id</param>
	/// <returns></returns>
	public static CfgitemCDandCount Get (int v)
	{
		for (int i = 0; i < _rowCount; i++)
		{
			// A linear scan: if IDs repeat, the first match wins, and an unknown ID returns null.
			if (arrID[i] == v)
			{
				if (arrData[i] == null) 
				{
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
				return arrData [i];
			}
		}
		return null;
	}

	/// <summary>
	/// 返回所有行
	/// </summary>
	/// <returns></returns>
	public static CfgitemCDandCount [] GetAll ()
	{
		CacheAll();
		return arrData;
	}


	/// <summary>
	/// 把所有没有读的行进行读取。当所有行都已经被读过，直接返回true
	/// </summary>
	/// <returns>所有行数据都成功读入</returns>
	public static bool CacheAll()
	{
		// readedRowCount grows by one on each ReadRow call, so once it reaches the row count no
		// further reads are attempted.
		if (readedRowCount >= _rowCount ) return true;
		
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
	/// 清除，以便重新读取一遍
	/// </summary>
	internal static void Clear()
	{
		arrData = null;
		readedRowCount = 0;
	}
	
	/// <summary>
	/// 从文件流中读取一个表的全部数据，第一个指针数组从Id列取数据，指向文件流的每一行的数据段。具体值读到专有对象里进行
	/// </summary>
	/// <param name="ba">2进字节数组，从文件流中读入后，按表的格式直接转成2进制字节数组类型</param>
	internal static void FillBinary(ByteArray ba)
	{
		_rowCount = ba.Read_int ();
		int stringDataLength = ba.Read_int();
		stringDataOffset = ba.position;
		// Skips the string block so the next reads land on the key header.
		ba.position += stringDataLength;
		hasKeyColumn = (ba.Read_int() == 1);
		int keyColumnDetail = ba.Read_int();

		arrID = new int [_rowCount];
		arrRowDataPosition = new int [_rowCount];
		arrData = new CfgitemCDandCount [_rowCount];

		
		for (int i = 0; i < _rowCount; i++)
		{
			// Each index entry is an ID followed by its offset relative to the row data start;
			// with tableDataOffset 500 and offset 8, ReadRow seeks to 508.
			arrID[i] = ba.Read_int();
			arrRowDataPosition[i] = ba.Read_int();
		}

		int tableDataLength = ba.Read_int();
		tableDataOffset = ba.position;
		// Leaves the buffer positioned just after this table.
		ba.position += tableDataLength;
	}

	/// <summary>
	/// 从文件流中读取一行的正文数据，由索引调用的对象自身成员所读
	/// </summary>
	/// <param name="rowIndex">行号,0开始</param>
	private static void ReadRow(int rowIndex)
	{
		ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
	}
	
	private static int readedRowCount = 0;

	private static int tableDataOffset = -1;
	private static int stringDataOffset = -1;
	/// <summary>
	/// 从读入的文件流中，读入一行，为一个对象赋值，不调用则不需读出文件流已产生该行数据
	/// </summary>
	/// <param name="id">字段名为Id的索引</param>
	/// <param name="rowIndex">Id在arrID的下标，用来给arrData赋值</param>
	/// <param name="dataPosition">相对文件流某表的起始偏移，debug版用Id求得</param>
	private static void ReadRow(int id, int rowIndex, int dataPosition)
	{
		// Before FillBinary has run, no row is built and Get returns null.
		if (tableDataOffset == -1) return;
		
		readedRowCount ++;
		
		ByteArray ba = ConfigManager.baAll;
		ba.position = tableDataOffset + dataPosition;
		
		CfgitemCDandCount temp = new CfgitemCDandCount();
		arrData[rowIndex] = temp;
		
		// The ID comes from the index, not the row bytes; the row holds only the value.
		temp.m_ID = (int)id;
		temp.m_value = (int)ba.Read_int();
}
	

}

}
