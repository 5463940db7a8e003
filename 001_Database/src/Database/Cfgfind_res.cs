/*
 * Loads a binary config table of rows with an activity id, localized name, count and level limits,
 * diamond values and two-dimensional int lists, decoding each row only when first requested.
 * FillBinary parses the header and index and leaves the stream just past this table. Get, GetAll
 * and CacheAll read rows through ReadRow from ConfigManager.baAll and keep them in arrData, so
 * repeated lookups return the same object.
 */
namespace Database{
/// <summary>
/// Cfgfind_res 的摘要说明
/// </summary>
public class Cfgfind_res
{
	public const string fileName="find_res";
	static private Cfgfind_res[] arrData;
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

    public int ac_id
    {
        get
        {
            return m_ac_id;
        }
    }

    public string name
    {
        get
        {
            return m_name;
        }
    }

    public int max_times
    {
        get
        {
            return m_max_times;
        }
    }

    public int open_level
    {
        get
        {
            return m_open_level;
        }
    }

    public int lvl_s
    {
        get
        {
            return m_lvl_s;
        }
    }

    public int lvl_e
    {
        get
        {
            return m_lvl_e;
        }
    }

    public int diamonds_find
    {
        get
        {
            return m_diamonds_find;
        }
    }

    public int use_diamond
    {
        get
        {
            return m_use_diamond;
        }
    }

    public int[][] ext_item
    {
        get
        {
            return m_ext_item;
        }
    }

    public int reward_exp
    {
        get
        {
            return m_reward_exp;
        }
    }

    public int[][] type_number
    {
        get
        {
            return m_type_number;
        }
    }

    public int value
    {
        get
        {
            return m_value;
        }
    }

	static private int[] arrRowDataPosition;
	/// <summary>
	/// 根据ID获取
	/// </summary>
	/// <param name="v"></param>
	/// <returns></returns>

	static public Cfgfind_res Get( int v )
	{
		// Lookup walks the key index in stored order rather than hashing, so cost grows with
		// rowCount; keys are matched by value, not by row position.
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
	static public Cfgfind_res[] GetAll()
	{
		// The returned array is the live cache itself; after CacheAll every entry has been read,
		// so callers see decoded rows rather than nulls, provided FillBinary has run.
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
		_rowCount = ba.Read_int();
		int stringDataLength = ba.Read_int();
		stringDataOffset = ba.position;
		ba.position += stringDataLength;
		// The int after the key flag is read and discarded to keep the stream aligned with the
		// index that follows.
		hasKeyColumn =( ba.Read_int() == 1 );
		ba.Read_int();
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfgfind_res[ _rowCount ];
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
		// The counter rises once per decoded row and is what CacheAll compares with rowCount to
		// skip repeated work.
		readedRowCount ++;
		ByteArray ba = ConfigManager.baAll;
		ba.position = tableDataOffset + dataPosition;
		Cfgfind_res data = new Cfgfind_res();
		arrData[ rowIndex ] = data;
		data.m_id = id;
		data.m_ac_id = ba.Read_int();
		data.m_name = ba.Read_localize();
		data.m_max_times = ba.Read_int();
		data.m_open_level = ba.Read_int();
		data.m_lvl_s = ba.Read_int();
		data.m_lvl_e = ba.Read_int();
		data.m_diamonds_find = ba.Read_int();
		data.m_use_diamond = ba.Read_int();
		// Each two-dimensional read must consume exactly its own bytes, since reward_exp and every
		// later field are read from where it stops.
		data.m_ext_item = ba.Read_int_array_2d();
		data.m_reward_exp = ba.Read_int();
		data.m_type_number = ba.Read_int_array_2d();
		data.m_value = ba.Read_int();
	}

    private int m_id;

    private int m_ac_id;

    private string m_name;

    private int m_max_times;

    private int m_open_level;

    private int m_lvl_s;

    private int m_lvl_e;

    private int m_diamonds_find;

    private int m_use_diamond;

    private int[][] m_ext_item;

    private int m_reward_exp;

    private int[][] m_type_number;

    private int m_value;

}
}
