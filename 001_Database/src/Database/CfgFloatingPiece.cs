/*
 * Gives lazy access to a binary config table of pieces that mixes localized text, two-dimensional
 * int rewards and three strings fetched only when asked for. FillBinary records where the string
 * block and row block start; ReadRow decodes a row but, for icon, texturepath and
 * stringreflection, keeps only an offset into the string block. Each of those getters reads its
 * string from ConfigManager.baAll on first use, so the buffer and stringDataOffset must still be
 * valid when a getter first runs, not only when the row is read.
 */
namespace Database{
/// <summary>
/// CfgFloatingPiece 的摘要说明
/// </summary>
public class CfgFloatingPiece
{
	public const string fileName="FloatingPiece";
	static private CfgFloatingPiece[] arrData;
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

    public int isusing
    {
        get
        {
            return m_isusing;
        }
    }

    public int stoneid
    {
        get
        {
            return m_stoneid;
        }
    }

    public string stonename
    {
        get
        {
            return m_stonename;
        }
    }

    public string desc
    {
        get
        {
            return m_desc;
        }
    }

    public string icon
    {
        get
        {
            // The _ba_pos field is a three-state marker: -2 means the string is already resolved,
            // -1 means an empty cell and yields an empty string, and any other value is an offset
            // into the string block. Example: a position of 40 reads from stringDataOffset + 40,
            // caches the text and sets the marker to -2 so later calls return the cached string.
            if( m_icon_ba_pos != -2 )
			{
                if( m_icon_ba_pos == -1 )
                {
                    m_icon = "";
                }
                else
                {
        			ByteArray ba = ConfigManager.baAll;
	    	    	// This moves the shared buffer's position; ReadRow sets the position afresh
	    	    	// before each row, so row reads are not thrown off by it.
	    	    	ba.position = stringDataOffset + m_icon_ba_pos;
		    		m_icon = ba.Read_string ();
                }

                m_icon_ba_pos = -2;
			}
            return m_icon;
        }
    }

    public string texturepath
    {
        get
        {
            // Same lazy scheme as icon: resolved once, then served from m_texturepath.
            if( m_texturepath_ba_pos != -2 )
			{
                if( m_texturepath_ba_pos == -1 )
                {
                    m_texturepath = "";
                }
                else
                {
        			ByteArray ba = ConfigManager.baAll;
	    	    	ba.position = stringDataOffset + m_texturepath_ba_pos;
		    		m_texturepath = ba.Read_string ();
                }

                m_texturepath_ba_pos = -2;
			}
            return m_texturepath;
        }
    }

    public int[][] piecereward
    {
        get
        {
            return m_piecereward;
        }
    }

    public int openfunction
    {
        get
        {
            return m_openfunction;
        }
    }

    public string story
    {
        get
        {
            return m_story;
        }
    }

    public string stringreflection
    {
        get
        {
            // Same lazy scheme again, keyed by m_stringreflection_ba_pos.
            if( m_stringreflection_ba_pos != -2 )
			{
                if( m_stringreflection_ba_pos == -1 )
                {
                    m_stringreflection = "";
                }
                else
                {
        			ByteArray ba = ConfigManager.baAll;
	    	    	ba.position = stringDataOffset + m_stringreflection_ba_pos;
		    		m_stringreflection = ba.Read_string ();
                }

                m_stringreflection_ba_pos = -2;
			}
            return m_stringreflection;
        }
    }

	static private int[] arrRowDataPosition;
	/// <summary>
	/// 根据ID获取
	/// </summary>
	/// <param name="v"></param>
	/// <returns></returns>

	static public CfgFloatingPiece Get( int v )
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
	static public CfgFloatingPiece[] GetAll()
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
		_rowCount = ba.Read_int();
		int stringDataLength = ba.Read_int();
		// Absolute position of the string block in the buffer; the lazy getters add their stored
		// offsets to it.
		stringDataOffset = ba.position;
		ba.position += stringDataLength;
		hasKeyColumn =( ba.Read_int() == 1 );
		ba.Read_int();
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new CfgFloatingPiece[ _rowCount ];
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
		CfgFloatingPiece data = new CfgFloatingPiece();
		arrData[ rowIndex ] = data;
		data.m_id = id;
		data.m_isusing = ba.Read_int();
		data.m_stoneid = ba.Read_int();
		data.m_stonename = ba.Read_localize();
		data.m_desc = ba.Read_localize();
        // Only the offset is stored here; the icon getter reads the text later. The reads that
        // follow must keep this exact column order, since each starts where the previous one
        // stopped.
        data.m_icon_ba_pos = ba.Read_int();

        data.m_texturepath_ba_pos = ba.Read_int();

        data.m_piecereward = ba.Read_int_array_2d();
		data.m_openfunction = ba.Read_int();
		data.m_story = ba.Read_localize();

        data.m_stringreflection_ba_pos = ba.Read_int();

	}

    private int m_id;

    private int m_isusing;

    private int m_stoneid;

    private string m_stonename;

    private string m_desc;

    private string m_icon;


    /// <summary>
    /// Offset of the icon text in the string block, -1 for none, or -2 once m_icon is filled.
    /// </summary>
    private int m_icon_ba_pos;

    private string m_texturepath;


    private int m_texturepath_ba_pos;

    private int[][] m_piecereward;

    private int m_openfunction;

    private string m_story;

    private string m_stringreflection;


    private int m_stringreflection_ba_pos;

}
}
