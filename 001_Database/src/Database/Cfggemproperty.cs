/*
 * Works like the other lazy binary tables but uses the key column as color and also indexes rows
 * by color and level. ReadRow decodes level and two two-dimensional int arrays, then ParseEx files
 * the row in dictCfg. GetFromDict rejects zero inputs, caches all rows so dictCfg is complete,
 * then looks up the row by color and level.
 */
using System.Collections.Generic;
namespace Database{
/// <summary>
/// Cfggemproperty 的摘要说明
/// </summary>
public class Cfggemproperty
{
	public const string fileName="gemproperty";
	static private Cfggemproperty[] arrData;
	static private int _rowCount;
	static private bool hasKeyColumn;

	static private int[] arrID;

	int m_color;
	int m_level;
	int[][] m_pro;
	int[][] m_cost;
    public int color
    {
        get
        {
            return m_color;
        }
    }

    public int level
    {
        get
        {
            return m_level;
        }
    }

    public int[][] pro
    {
        get
        {
            return m_pro;
        }
    }

    public int[][] cost
    {
        get
        {
            return m_cost;
        }
    }

	static private int[] arrRowDataPosition;
	/// <summary>
	/// 根据ID获取
	/// </summary>
	/// <param name="v"></param>
	/// <returns></returns>

	static public Cfggemproperty Get( int v )
	{
		// Get matches only the color key, so with several levels per color it returns the first
		// row of that color in index order.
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
	static public Cfggemproperty[] GetAll()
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
		arrData = new Cfggemproperty[ _rowCount ];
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
		Cfggemproperty data = new Cfggemproperty();
		arrData[ rowIndex ] = data;
		// The index key becomes color; level is the first value in the row data.
		data.m_color = id;
		data.m_level = ba.Read_int();
		data.m_pro = ba.Read_int_array_2d();
		data.m_cost = ba.Read_int_array_2d();
		ParseEx ( data );
	}


	static private Dictionary<int , Cfggemproperty[] > dictCfg = new Dictionary<int, Cfggemproperty[]>();
	static private void ParseEx( Cfggemproperty data )
	{
		LoadProperty ( data );
	}
	
	static private void LoadProperty( Cfggemproperty data )
	{	
		if( !dictCfg.ContainsKey( data.m_color ) )
		{
			// A new color gets ten slots filled by level minus one, so level 1 goes to slot 0 and
			// level 10 to slot 9.
			Cfggemproperty[] tempArr = new Cfggemproperty[10];
			dictCfg.Add( data.m_color ,tempArr );
		}
		// A second row with the same color and level replaces the earlier one here, though both
		// stay in arrData.
		dictCfg[ data.m_color ][ data.m_level - 1] = data;
		
	}
	

	static public Cfggemproperty GetFromDict( int color, int level )
	{
		if (color == 0 || level == 0) {//防止神打宝石配置获得宝石 导致level为0。
			return null;
		}
		CacheAll ();
		// Same level-to-slot shift as LoadProperty: level 3 looks at slot 2, and a level above ten
		// fails the length check and returns null.
		int index = level - 1;
		if ( dictCfg.ContainsKey( color ) && index < dictCfg[color].Length )
		{
			return dictCfg[ color ][ index ];
		}
		return null;

	}
}
}
