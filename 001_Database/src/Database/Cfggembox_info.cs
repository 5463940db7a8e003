/*
 * Adds to the usual lazy binary table a lookup by two keys: the table key becomes type and each
 * row also carries an id, level and color. Every time ReadRow decodes a row it hands it to
 * ParseEx, which files it in m_dictCfg under its type at slot id. GetFromDict therefore calls
 * CacheAll first, so the dictionary holds every row before it is searched.
 */
using System.Collections.Generic;
namespace Database{
/// <summary>
/// Cfggembox_info 的摘要说明
/// </summary>
public class Cfggembox_info
{
	public const string fileName="gembox_info";
	static private Cfggembox_info[] arrData;
	static private int _rowCount;
	static private bool hasKeyColumn;

	static private int[] arrID;

	int m_type;
	int m_id;
	int m_level;
	int m_color;
    public int type
    {
        get
        {
            return m_type;
        }
    }

    public int id
    {
        get
        {
            return m_id;
        }
    }

    public int level
    {
        get
        {
            return m_level;
        }
    }

    public int color
    {
        get
        {
            return m_color;
        }
    }

	static private int[] arrRowDataPosition;
	/// <summary>
	/// 根据ID获取
	/// </summary>
	/// <param name="v"></param>
	/// <returns></returns>

	static public Cfggembox_info Get( int v )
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
	static public Cfggembox_info[] GetAll()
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
		// ClearEx is empty, so m_dictCfg keeps its entries after a clear.
		ClearEx ();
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
		arrData = new Cfggembox_info[ _rowCount ];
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
		Cfggembox_info data = new Cfggembox_info();
		arrData[ rowIndex ] = data;
		// The index key is stored as type here, not id; the id comes from the row data.
		data.m_type = id;
		data.m_id = ba.Read_int();
		data.m_level = ba.Read_int();
		data.m_color = ba.Read_int();
		ParseEx ( data );
	}

	/// <summary>
	/// 以下是自己手动加的内容,重新抓取数据时勿删。
	/// </summary>
	static private Dictionary< int, Cfggembox_info[] > m_dictCfg = new Dictionary< int, Cfggembox_info[] >();
	static private void ParseEx( Cfggembox_info data )
	{
		LoadData ( data );
	}

	static private void LoadData( Cfggembox_info data )
	{
		// Each new type gets a fixed array of ten slots, and rows sharing a type fill it by id.
		// Example: rows (type 4, id 0) and (type 4, id 3) land in m_dictCfg[4][0] and
		// m_dictCfg[4][3]; the other eight slots stay null.
		if( !m_dictCfg.ContainsKey( data.m_type ) )
		{
			//type不连续. 1 2 4...
			Cfggembox_info[] tempArr = new Cfggembox_info[ 10 ];
			m_dictCfg[ data.m_type ] = tempArr;
		}

		m_dictCfg[ data.m_type ][ data.m_id ] = data;

	}

	static public Cfggembox_info GetFromDict(int type ,int id)
	{
		CacheAll ();
		// The length check turns an id of ten or more into null rather than an index error; a
		// missing type or an empty slot also gives null.
		if ( m_dictCfg.ContainsKey( type ) && id < m_dictCfg[type].Length )
		{
			return m_dictCfg[ type ][ id ];
		}
		return null;

	}

	static private void ClearEx ()
	{
	}
}
}
