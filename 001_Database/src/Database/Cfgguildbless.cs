/*
 * Decodes blessing rows keyed by typ. Each row holds a float rate plus the integers contribute,
 * guildresource, guildliveness, cost and costtype. FillBinary indexes the rows. Get decodes a row
 * through ReadRow the first time its key is asked for and keeps it in arrData for later calls.
 */
using UnityEngine;

namespace Database
{
public class Cfgguildbless {
	public const string fileName = "guildbless";
	
	
	static int readedRowCount = 0; 
	static Cfgguildbless[] arrData;
	
	static int tableDataOffset = -1;
	static int stringDataOffset = -1;
	static int _rowCount;
	static bool hasKeyColumn;
	static int[] arrID;
	static int[] arrRowDataPosition;
	
	int m_typ;
	public int typ{
		get {
			return m_typ;
		}
	}
	float m_rate;
	public float rate{
		get {
			return m_rate;
		}
	}
	int m_contribute;
	public int contribute{
		get {
			return m_contribute;
		}
	}
	int m_guildresource;
	public int guildresource{
		get {
			return m_guildresource;
		}
	}
	int m_guildliveness;
	public int guildliveness{
		get {
			return m_guildliveness;
		}
	}
	int m_cost;
	public int cost{
		get {
			return m_cost;
		}
	}
	int m_costtype;
	public int costtype{
		get {
			return m_costtype;
		}
	}
	public static Cfgguildbless Get(int v)
	{
		for(int i=0; i<_rowCount;i++){
			if(arrID[i] == v){				
				if(arrData[i]==null) ReadRow(arrID[i],i,arrRowDataPosition[i]);
				return arrData[i];
			}
		}
		return null;
	}
	
	public static Cfgguildbless[] GetAll()
	{	
		CacheAll();
		return arrData;
	}
	
	public static int rowCount{
		get {
			return _rowCount;
		}
	}
	
	public static bool CacheAll ()
	{
		// Exits early once every row has been decoded, so afterwards GetAll costs only this
		// comparison.
		if (readedRowCount >= _rowCount) return true;
		for(int i = 0; i < _rowCount;i++){
			if(arrData[i] == null)ReadRow(arrID[i],i,arrRowDataPosition[i]);
		}
		return true;
	}
	
	
	
	internal static void Clear(){
		arrData = null;
		readedRowCount=0;
	}
	internal static void FillBinary(ByteArray ba){
		_rowCount = ba.Read_int();
		int dataBlockSize = ba.Read_int();
		stringDataOffset = ba.position;
		ba.position+=dataBlockSize;
		hasKeyColumn = ba.Read_int()==1;
		ba.Read_int();
		arrID= new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfgguildbless[_rowCount];
		
		for(int i=0;i<_rowCount;i++){
			arrID[i]=ba.Read_int();
			arrRowDataPosition[i] = ba.Read_int();
		}	
		
		dataBlockSize = ba.Read_int();
		tableDataOffset= ba.position;
		ba.position+=dataBlockSize;
	}
	
	static void ReadRow(int rowIndex){
		ReadRow(arrID[rowIndex],rowIndex,arrRowDataPosition[rowIndex]);
	}
	
	static void ReadRow(int id, int rowIndex, int dataPosition){
		if(tableDataOffset == -1){
			return;
		}
		// The count goes up before decoding, so it tracks rows decoded, which CacheAll compares
		// with _rowCount.
		readedRowCount++;
		ByteArray ba =ConfigManager.baAll;
		ba.position = tableDataOffset + dataPosition;
		Cfgguildbless obj = new Cfgguildbless();
		arrData[rowIndex] = obj;
		// The key column fills m_typ, so Get looks rows up by typ value.
		obj.m_typ=id;
		// rate is the only float column and is read with Read_float. Its place in the read order
		// matters as much as that of the ints around it.
		obj.m_rate=ba.Read_float();
		obj.m_contribute=ba.Read_int();
		obj.m_guildresource=ba.Read_int();
		obj.m_guildliveness=ba.Read_int();
		obj.m_cost=ba.Read_int();
		obj.m_costtype=ba.Read_int();
	}
}
}
