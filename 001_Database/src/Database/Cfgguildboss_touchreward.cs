/*
 * Decodes reward rows keyed by rank, each with ten int arrays, touch_1 through touch_10, from the
 * shared config buffer. FillBinary reads only the header and the index of ranks and row offsets.
 * ReadRow later seeks ConfigManager.baAll to a row and reads the ten arrays in order. Get and
 * CacheAll make sure each row is decoded once and then reused.
 */
using UnityEngine;

namespace Database
{
public class Cfgguildboss_touchreward {
	public const string fileName = "guildboss_touchreward";
	
	
	static int readedRowCount = 0; 
	static Cfgguildboss_touchreward[] arrData;
	
	static int tableDataOffset = -1;
	static int stringDataOffset = -1;
	static int _rowCount;
	static bool hasKeyColumn;
	static int[] arrID;
	static int[] arrRowDataPosition;
	
	int m_rank;
	public int rank{
		get {
			return m_rank;
		}
	}
	int[] m_touch_1;
	public int[] touch_1{
		get {
			return m_touch_1;
		}
	}
	int[] m_touch_2;
	public int[] touch_2{
		get {
			return m_touch_2;
		}
	}
	int[] m_touch_3;
	public int[] touch_3{
		get {
			return m_touch_3;
		}
	}
	int[] m_touch_4;
	public int[] touch_4{
		get {
			return m_touch_4;
		}
	}
	int[] m_touch_5;
	public int[] touch_5{
		get {
			return m_touch_5;
		}
	}
	int[] m_touch_6;
	public int[] touch_6{
		get {
			return m_touch_6;
		}
	}
	int[] m_touch_7;
	public int[] touch_7{
		get {
			return m_touch_7;
		}
	}
	int[] m_touch_8;
	public int[] touch_8{
		get {
			return m_touch_8;
		}
	}
	int[] m_touch_9;
	public int[] touch_9{
		get {
			return m_touch_9;
		}
	}
	int[] m_touch_10;
	public int[] touch_10{
		get {
			return m_touch_10;
		}
	}
	public static Cfgguildboss_touchreward Get(int v)
	{
		for(int i=0; i<_rowCount;i++){
			if(arrID[i] == v){				
				// Only the requested row is decoded. The other rows stay null in arrData until
				// someone asks for them or CacheAll fills them, which is why GetAll calls CacheAll
				// first.
				if(arrData[i]==null) ReadRow(arrID[i],i,arrRowDataPosition[i]);
				return arrData[i];
			}
		}
		return null;
	}
	
	public static Cfgguildboss_touchreward[] GetAll()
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
		// The key-column flag is kept, and the int after it is read and discarded, which moves ba
		// on to the index pairs.
		hasKeyColumn = ba.Read_int()==1;
		ba.Read_int();
		arrID= new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfgguildboss_touchreward[_rowCount];
		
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
			// Without FillBinary there is no row block to seek into, so the row stays null.
			return;
		}
		readedRowCount++;
		ByteArray ba =ConfigManager.baAll;
		ba.position = tableDataOffset + dataPosition;
		Cfgguildboss_touchreward obj = new Cfgguildboss_touchreward();
		arrData[rowIndex] = obj;
		// The rank comes from the index entry, so the row bytes start directly with touch_1. Any
		// change of columns needs these reads changed to match the binary layout.
		obj.m_rank=id;
		obj.m_touch_1=ba.Read_int_array();
		obj.m_touch_2=ba.Read_int_array();
		obj.m_touch_3=ba.Read_int_array();
		obj.m_touch_4=ba.Read_int_array();
		obj.m_touch_5=ba.Read_int_array();
		obj.m_touch_6=ba.Read_int_array();
		obj.m_touch_7=ba.Read_int_array();
		obj.m_touch_8=ba.Read_int_array();
		obj.m_touch_9=ba.Read_int_array();
		obj.m_touch_10=ba.Read_int_array();
	}
}
}
