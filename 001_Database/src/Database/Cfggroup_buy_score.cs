/*
 * Decodes a table of score rows keyed by id, each with a group, a score and five reward id and
 * count pairs. FillBinary must run before any lookup: it reads only the index of keys and row
 * offsets and leaves the rows undecoded. Get and CacheAll fill arrData one row at a time through
 * ReadRow, so each row is decoded once and then reused.
 */
using UnityEngine;

namespace Database
{
public class Cfggroup_buy_score {
	public const string fileName = "group_buy_score";
	
	
	static int readedRowCount = 0; 
	static Cfggroup_buy_score[] arrData;
	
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
	int m_group;
	public int group{
		get {
			return m_group;
		}
	}
	int m_score;
	public int score{
		get {
			return m_score;
		}
	}
	int m_reward1_id;
	public int reward1_id{
		get {
			return m_reward1_id;
		}
	}
	int m_reward1_num;
	public int reward1_num{
		get {
			return m_reward1_num;
		}
	}
	int m_reward2_id;
	public int reward2_id{
		get {
			return m_reward2_id;
		}
	}
	int m_reward2_num;
	public int reward2_num{
		get {
			return m_reward2_num;
		}
	}
	int m_reward3_id;
	public int reward3_id{
		get {
			return m_reward3_id;
		}
	}
	int m_reward3_num;
	public int reward3_num{
		get {
			return m_reward3_num;
		}
	}
	int m_reward4_id;
	public int reward4_id{
		get {
			return m_reward4_id;
		}
	}
	int m_reward4_num;
	public int reward4_num{
		get {
			return m_reward4_num;
		}
	}
	int m_reward5_id;
	public int reward5_id{
		get {
			return m_reward5_id;
		}
	}
	int m_reward5_num;
	public int reward5_num{
		get {
			return m_reward5_num;
		}
	}
	/// <summary>
	/// Searches the key index in order. The first position whose key equals v is decoded if still
	/// null and then returned: for keys {3, 7, 9}, Get(7) stops at position 1. An unknown key gives
	/// null. So does a table whose FillBinary never ran, because _rowCount is then zero.
	/// </summary>
	public static Cfggroup_buy_score Get(int v)
	{
		for(int i=0; i<_rowCount;i++){
			if(arrID[i] == v){				
				if(arrData[i]==null) ReadRow(arrID[i],i,arrRowDataPosition[i]);
				return arrData[i];
			}
		}
		return null;
	}
	
	public static Cfggroup_buy_score[] GetAll()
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
		// readedRowCount counts ReadRow calls, and once it reaches the row count the loop is
		// skipped. With 5 rows of which 2 were read by Get, the loop decodes the other 3, and the
		// next call returns at once.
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
		arrData = new Cfggroup_buy_score[_rowCount];
		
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
		readedRowCount++;
		ByteArray ba =ConfigManager.baAll;
		ba.position = tableDataOffset + dataPosition;
		Cfggroup_buy_score obj = new Cfggroup_buy_score();
		arrData[rowIndex] = obj;
		obj.m_id=id;
		obj.m_group=ba.Read_int();
		obj.m_score=ba.Read_int();
		obj.m_reward1_id=ba.Read_int();
		obj.m_reward1_num=ba.Read_int();
		obj.m_reward2_id=ba.Read_int();
		obj.m_reward2_num=ba.Read_int();
		obj.m_reward3_id=ba.Read_int();
		obj.m_reward3_num=ba.Read_int();
		obj.m_reward4_id=ba.Read_int();
		obj.m_reward4_num=ba.Read_int();
		obj.m_reward5_id=ba.Read_int();
		obj.m_reward5_num=ba.Read_int();
	}
}
}
