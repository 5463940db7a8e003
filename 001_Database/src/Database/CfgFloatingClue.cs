/*
 * Holds a binary config table of rows with a piece id, type, condition id and localized
 * description, decoded lazily from the shared buffer. FillBinary indexes the table once, and each
 * row is decoded only when Get, GetAll or CacheAll first needs it. Clear drops the decoded rows
 * and the read counter but keeps the index.
 */
namespace Database{
/// <summary>
/// CfgFloatingClue 的摘要说明
/// </summary>
public class CfgFloatingClue
{
	public const string fileName="FloatingClue";
	static private CfgFloatingClue[] arrData;
	static private int _rowCount;
	static private bool hasKeyColumn;

	static private int[] arrID;
    public int id
    {
        get
        {
            return m_id;
        }
    }

    public int pieceid
    {
        get
        {
            return m_pieceid;
        }
    }

    public int type
    {
        get
        {
            return m_type;
        }
    }

    public int condid
    {
        get
        {
            return m_condid;
        }
    }

    public string desc
    {
        get
        {
            return m_desc;
        }
    }

	static private int[] arrRowDataPosition;
	/// <summary>
	/// 根据ID获取
	/// </summary>
	/// <param name="v"></param>
	/// <returns></returns>

	static public CfgFloatingClue Get( int v )
	{
		for( int i = 0 ; i < _rowCount ; i ++ )
		{
			if( arrID[ i ] == v )
			{
				if( arrData[ i ] == null )
				{
					ReadRow( arrID[ i ] , i , arrRowDataPosition[ i ] );
				}
				return arrData[ i ];
			}
		}
		return null;

	}
	static public CfgFloatingClue[] GetAll()
	{
		CacheAll();
		return arrData;
	}
	
	static private int readedRowCount = 0;
	static public int rowCount
	{
		get
		{
			return _rowCount;
		}
	}
	/// <summary>
	/// 如数据量大会有性能问题
	/// </summary>
	/// <returns></returns>
	static public bool CacheAll()
	{
		// readedRowCount counts ReadRow calls, so once it reaches rowCount every slot is taken as
		// filled and the loop is skipped; otherwise each row still null is read. Every path shown
		// returns true.
		if( readedRowCount >= _rowCount ) return true;
		for( int i = 0 ; i < _rowCount ; i ++ )
		{
			if( arrData[ i ] == null )
			{
				ReadRow( arrID[ i ] , i , arrRowDataPosition[ i ] );
			}
		}
		return true;
	}
	
	static internal void Clear()
	{
		// arrID, arrRowDataPosition and the offsets set by FillBinary are left as they were.
		arrData = null;
		readedRowCount = 0;
	}
	
	static private int tableDataOffset = -1;
	static private int stringDataOffset = -1;
	static internal void FillBinary( ByteArray ba )
	{
		_rowCount = ba.Read_int();
		int stringDataLength = ba.Read_int();
		stringDataOffset = ba.position;
		ba.position += stringDataLength;
		hasKeyColumn =( ba.Read_int() == 1 );
		ba.Read_int();
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new CfgFloatingClue[ _rowCount ];
		for( int i = 0 ; i < _rowCount ; i ++ )
		{
			arrID[ i ] = ba.Read_int();
			arrRowDataPosition[ i ] = ba.Read_int();
		}
		int tableDataLength = ba.Read_int();
		tableDataOffset = ba.position;
		ba.position += tableDataLength;
	}
	
	static void ReadRow( int rowIndex )
	{
		ReadRow( arrID[ rowIndex ] , rowIndex , arrRowDataPosition[ rowIndex ] );
	}
	static void ReadRow( int id , int rowIndex , int dataPosition )
	{
		// A table never passed through FillBinary keeps tableDataOffset at -1, so the row stays
		// null and the counter is not bumped.
		if( tableDataOffset == -1 ) return;
		readedRowCount ++;
		ByteArray ba = ConfigManager.baAll;
		ba.position = tableDataOffset + dataPosition;
		CfgFloatingClue data = new CfgFloatingClue();
		arrData[ rowIndex ] = data;
		// Fields are read in column order from the row offset; the key comes from the index, so
		// row data starts with pieceid. Example: a row at offset 12 is read from tableDataOffset +
		// 12.
		data.m_id = id;
		data.m_pieceid = ba.Read_int();
		data.m_type = ba.Read_int();
		data.m_condid = ba.Read_int();
		data.m_desc = ba.Read_localize();
	}

    private int m_id;

    private int m_pieceid;

    private int m_type;

    private int m_condid;

    private string m_desc;

}
}
