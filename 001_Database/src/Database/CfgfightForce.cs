/*
 * Holds a binary config table of per-id float stat values, read lazily from the shared buffer,
 * plus two helpers on top of it. FillBinary indexes the rows, ReadRow decodes seventeen floats per
 * row in fixed column order, and Get or CacheAll trigger those reads. GetAddProps picks one stat
 * of a loaded row by a numeric code, and GetByCareer caches every row and returns the one whose id
 * matches.
 */
namespace Database{
/// <summary>
/// CfgfightForce 的摘要说明
/// </summary>
public class CfgfightForce
{
	public const string fileName="fightForce";
	static private CfgfightForce[] arrData;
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

    public float hp
    {
        get
        {
            return m_hp;
        }
    }

    public float prop_physicaldamage
    {
        get
        {
            return m_prop_physicaldamage;
        }
    }

    public float prop_MagicAttack
    {
        get
        {
            return m_prop_MagicAttack;
        }
    }

    public float prop_physicaldefence
    {
        get
        {
            return m_prop_physicaldefence;
        }
    }

    public float prop_MagicDefence
    {
        get
        {
            return m_prop_MagicDefence;
        }
    }

    public float prop_critical
    {
        get
        {
            return m_prop_critical;
        }
    }

    public float prop_criticalimmunity
    {
        get
        {
            return m_prop_criticalimmunity;
        }
    }

    public float prop_CriticalDamageLevel
    {
        get
        {
            return m_prop_CriticalDamageLevel;
        }
    }

    public float prop_TenaciousLevel
    {
        get
        {
            return m_prop_TenaciousLevel;
        }
    }

    public float prop_hitratio
    {
        get
        {
            return m_prop_hitratio;
        }
    }

    public float prop_dodge
    {
        get
        {
            return m_prop_dodge;
        }
    }

    public float prop_ArmorPenetrationLevel
    {
        get
        {
            return m_prop_ArmorPenetrationLevel;
        }
    }

    public float prop_firm
    {
        get
        {
            return m_prop_firm;
        }
    }

    public float prop_DgeAdd1
    {
        get
        {
            return m_prop_DgeAdd1;
        }
    }

    public float prop_DgeAdd2
    {
        get
        {
            return m_prop_DgeAdd2;
        }
    }

    public float prop_dgeCut
    {
        get
        {
            return m_prop_dgeCut;
        }
    }

    public float prop_CD
    {
        get
        {
            return m_prop_CD;
        }
    }

	static private int[] arrRowDataPosition;
	/// <summary>
	/// 根据ID获取
	/// </summary>
	/// <param name="v"></param>
	/// <returns></returns>

	static public CfgfightForce Get( int v )
	{
		// Returns the cached row for key v, reading it on first request; an absent key gives null.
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
	static public CfgfightForce[] GetAll()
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
		stringDataOffset = ba.position;
		ba.position += stringDataLength;
		hasKeyColumn =( ba.Read_int() == 1 );
		ba.Read_int();
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new CfgfightForce[ _rowCount ];
		for( int i = 0 ; i < _rowCount ; i ++ )
		{
			arrID[ i ] = ba.Read_int();
			arrRowDataPosition[ i ] = ba.Read_int();
		}
		int tableDataLength = ba.Read_int();
		// The position is moved past the row block so the caller can go on to the next table in
		// the same stream; rows are read later by absolute offset.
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
		// Each row starts at its own offset inside the row block; the key is not part of the row
		// data and is copied from the index into m_id.
		ba.position = tableDataOffset + dataPosition;
		CfgfightForce data = new CfgfightForce();
		arrData[ rowIndex ] = data;
		data.m_id = id;
		// Seventeen floats follow in column order; inserting or reordering a read shifts every
		// later field.
		data.m_hp = ba.Read_float();
		data.m_prop_physicaldamage = ba.Read_float();
		data.m_prop_MagicAttack = ba.Read_float();
		data.m_prop_physicaldefence = ba.Read_float();
		data.m_prop_MagicDefence = ba.Read_float();
		data.m_prop_critical = ba.Read_float();
		data.m_prop_criticalimmunity = ba.Read_float();
		data.m_prop_CriticalDamageLevel = ba.Read_float();
		data.m_prop_TenaciousLevel = ba.Read_float();
		data.m_prop_hitratio = ba.Read_float();
		data.m_prop_dodge = ba.Read_float();
		data.m_prop_ArmorPenetrationLevel = ba.Read_float();
		data.m_prop_firm = ba.Read_float();
		data.m_prop_DgeAdd1 = ba.Read_float();
		data.m_prop_DgeAdd2 = ba.Read_float();
		data.m_prop_dgeCut = ba.Read_float();
		data.m_prop_CD = ba.Read_float();
	}

	public float GetAddProps( int id )
	{
		// Instance method, called on a row from Get or GetByCareer. Codes 135 to 146 map in order
		// onto hp and the next eleven stat fields, ending at armor penetration level; example: 140
		// returns m_prop_critical. firm, DgeAdd1, DgeAdd2, dgeCut and CD have no code here, and
		// any unlisted code returns 0.
		switch( id )
		{
			case 135: return m_hp;
			case 136: return m_prop_physicaldamage;
			case 137: return m_prop_MagicAttack;
			case 138: return m_prop_physicaldefence;
			case 139: return m_prop_MagicDefence;
			case 140: return m_prop_critical;
			// Goes through the property, which returns the same field the other cases read
			// directly.
			case 141: return prop_criticalimmunity;
			case 142: return m_prop_CriticalDamageLevel;
			case 143: return m_prop_TenaciousLevel;
			case 144: return m_prop_hitratio;
			case 145: return m_prop_dodge;
			case 146: return m_prop_ArmorPenetrationLevel;
			default: return 0f;
		}
	}

	static public CfgfightForce GetByCareer( int carrer )
	{
		// CacheAll fills every slot first, so the scan can read arrData[i].id without lazy
		// loading; a missing id returns null after a full pass. Example: with rows 1, 2 and 3,
		// GetByCareer(2) stops at index 1.
		if( !CacheAll() ) return null;
		for( int i = 0 ; i < _rowCount ; i ++ )
		{
			if( arrData[ i ].id == carrer )
			{
				return arrData[ i ];
			}
		}
		return null;
	}

    private int m_id;

    private float m_hp;

    private float m_prop_physicaldamage;

    private float m_prop_MagicAttack;

    private float m_prop_physicaldefence;

    private float m_prop_MagicDefence;

    private float m_prop_critical;

    private float m_prop_criticalimmunity;

    private float m_prop_CriticalDamageLevel;

    private float m_prop_TenaciousLevel;

    private float m_prop_hitratio;

    private float m_prop_dodge;

    private float m_prop_ArmorPenetrationLevel;

    private float m_prop_firm;

    private float m_prop_DgeAdd1;

    private float m_prop_DgeAdd2;

    private float m_prop_dgeCut;

    private float m_prop_CD;

}
}
