/*
 * Decodes guild level rows keyed by id, including two jagged int tables, shop_upgrade and reward,
 * from the shared config buffer. FillBinary records the string and row block offsets and the key
 * index. Rows are then decoded lazily by ReadRow on Get, or all at once by CacheAll. Clear drops
 * the decoded rows so that a later FillBinary can rebuild the table.
 */
using UnityEngine;

namespace Database
{
public class Cfgguild {
	public const string fileName = "guild";
	
	
	static int readedRowCount = 0; 
	static Cfgguild[] arrData;
	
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
	int m_max_res;
	public int max_res{
		get {
			return m_max_res;
		}
	}
	int m_max_liv;
	public int max_liv{
		get {
			return m_max_liv;
		}
	}
	int m_need_res;
	public int need_res{
		get {
			return m_need_res;
		}
	}
	int m_need_liv;
	public int need_liv{
		get {
			return m_need_liv;
		}
	}
	int m_member_number;
	public int member_number{
		get {
			return m_member_number;
		}
	}
	int m_leader_1;
	public int leader_1{
		get {
			return m_leader_1;
		}
	}
	int m_leader_2;
	public int leader_2{
		get {
			return m_leader_2;
		}
	}
	int[][] m_shop_upgrade;
	public int[][] shop_upgrade{
		get {
			return m_shop_upgrade;
		}
	}
	int[][] m_reward;
	public int[][] reward{
		get {
			return m_reward;
		}
	}
	int m_snowman;
	public int snowman{
		get {
			return m_snowman;
		}
	}
	public static Cfgguild Get(int v)
	{
		for(int i=0; i<_rowCount;i++){
			if(arrID[i] == v){				
				if(arrData[i]==null) ReadRow(arrID[i],i,arrRowDataPosition[i]);
				return arrData[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the cached array itself rather than a copy, so changes made by callers affect what
	/// later Get calls return.
	/// </summary>
	public static Cfgguild[] GetAll()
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
	
	
	
	/// <summary>
	/// Sets arrData to null while _rowCount keeps its old value. Get, GetAll and CacheAll therefore
	/// rely on FillBinary running again and reallocating the array.
	/// </summary>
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
		arrData = new Cfgguild[_rowCount];
		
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
		// dataPosition is relative to the row block, so the row is found at tableDataOffset plus
		// the offset taken from the index.
		ba.position = tableDataOffset + dataPosition;
		Cfgguild obj = new Cfgguild();
		arrData[rowIndex] = obj;
		obj.m_id=id;
		obj.m_max_res=ba.Read_int();
		obj.m_max_liv=ba.Read_int();
		obj.m_need_res=ba.Read_int();
		obj.m_need_liv=ba.Read_int();
		obj.m_member_number=ba.Read_int();
		obj.m_leader_1=ba.Read_int();
		obj.m_leader_2=ba.Read_int();
		obj.m_shop_upgrade=ba.Read_int_array_2d();
		obj.m_reward=ba.Read_int_array_2d();
		obj.m_snowman=ba.Read_int();
	}
}
}
