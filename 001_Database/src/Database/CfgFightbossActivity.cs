/*
 * Gives read-on-demand access to one binary config table whose rows hold a map id and a float
 * array. FillBinary must run first: it records where the string and row blocks sit and builds
 * parallel arrays of row keys and row offsets. Get and CacheAll then call ReadRow, which moves
 * ConfigManager.baAll to a row's offset and caches one decoded object, so FillBinary has to have
 * parsed that same buffer.
 */
namespace Database{
/// <summary>
/// CfgFightbossActivity 的摘要说明
/// </summary>
public class CfgFightbossActivity
{
	public const string fileName="FightbossActivity";
	static private CfgFightbossActivity[] arrData;
	static private int _rowCount;
	static private bool hasKeyColumn;

	static private int[] arrID;
    public int mapid
    {
        get
        {
            return m_mapid;
        }
    }

    public float[] coordinate
    {
        get
        {
            return m_coordinate;
        }
    }

	static private int[] arrRowDataPosition;
	/// <summary>
	/// 根据ID获取
	/// </summary>
	/// <param name="v"></param>
	/// <returns></returns>

	static public CfgFightbossActivity Get( int v )
	{
		// Linear scan, so a lookup costs up to rowCount comparisons; with duplicate keys the first
		// match wins, and an unknown key returns null.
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
	static public CfgFightbossActivity[] GetAll()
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
		arrData = null;
		readedRowCount = 0;
	}
	
	static private int tableDataOffset = -1;
	static private int stringDataOffset = -1;
	static internal void FillBinary( ByteArray ba )
	{
		// Header order is fixed: row count, string block length, the string block, a key flag, one
		// skipped int, a key and offset per row, then the row block length and block.
		_rowCount = ba.Read_int();
		int stringDataLength = ba.Read_int();
		stringDataOffset = ba.position;
		ba.position += stringDataLength;
		hasKeyColumn =( ba.Read_int() == 1 );
		ba.Read_int();
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new CfgFightbossActivity[ _rowCount ];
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
		if( tableDataOffset == -1 ) return;
		readedRowCount ++;
		ByteArray ba = ConfigManager.baAll;
		ba.position = tableDataOffset + dataPosition;
		CfgFightbossActivity data = new CfgFightbossActivity();
		arrData[ rowIndex ] = data;
		// The key is not stored in the row data; the index id becomes mapid, and only the
		// coordinate array is read at the row offset.
		data.m_mapid = id;
		data.m_coordinate = ba.Read_float_array();
	}

    private int m_mapid;

    private float[] m_coordinate;

}
}
