/*
 * Decodes schedule rows keyed by id, each holding a schedule number, an item id and a jagged coin
 * table, from the shared config buffer. Get decodes a row on first request. GetAll decodes any
 * rows still missing and returns the whole array in table order.
 */
using UnityEngine;

namespace Database
{
public class Cfgguildbless_schedule {
	public const string fileName = "guildbless_schedule";
	
	
	static int readedRowCount = 0; 
	static Cfgguildbless_schedule[] arrData;
	
	static int tableDataOffset = -1;
	static int stringDataOffset = -1;
	static int _rowCount;
	static bool hasKeyColumn;
	static int[] arrID;
	static int[] arrRowDataPosition;
	
	int m_id;
	public int id{
		get {
			return m_id;
		}
	}
	int m_schedule;
	public int schedule{
		get {
			return m_schedule;
		}
	}
	int m_itemID;
	public int itemID{
		get {
			return m_itemID;
		}
	}
	int[][] m_coin;
	public int[][] coin{
		get {
			return m_coin;
		}
	}
	public static Cfgguildbless_schedule Get(int v)
	{
		for(int i=0; i<_rowCount;i++){
			if(arrID[i] == v){				
				// If a key appears twice in the index, only its first position is ever reached,
				// because the loop returns at the first match.
				if(arrData[i]==null) ReadRow(arrID[i],i,arrRowDataPosition[i]);
				return arrData[i];
			}
		}
		return null;
	}
	
	public static Cfgguildbless_schedule[] GetAll()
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
		hasKeyColumn = ba.Read_int()==1;
		ba.Read_int();
		arrID= new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfgguildbless_schedule[_rowCount];
		
		for(int i=0;i<_rowCount;i++){
			arrID[i]=ba.Read_int();
			arrRowDataPosition[i] = ba.Read_int();
		}	
		
		dataBlockSize = ba.Read_int();
		tableDataOffset= ba.position;
		// Skipping the row block leaves ba just past this table, where the caller's next read
		// begins.
		ba.position+=dataBlockSize;
	}
	
	static void ReadRow(int rowIndex){
		ReadRow(arrID[rowIndex],rowIndex,arrRowDataPosition[rowIndex]);
	}
	
	static void ReadRow(int id, int rowIndex, int dataPosition){
		if(tableDataOffset == -1){
			return;
		}
		readedRowCount++;
		ByteArray ba =ConfigManager.baAll;
		ba.position = tableDataOffset + dataPosition;
		Cfgguildbless_schedule obj = new Cfgguildbless_schedule();
		arrData[rowIndex] = obj;
		obj.m_id=id;
		obj.m_schedule=ba.Read_int();
		obj.m_itemID=ba.Read_int();
		// coin is read as an int[][] in one call and is the last column of the row.
		obj.m_coin=ba.Read_int_array_2d();
	}
}
}
