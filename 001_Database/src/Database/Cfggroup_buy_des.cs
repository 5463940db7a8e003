/*
 * Holds one table of rows keyed by group, decoded on demand from a shared binary buffer.
 * FillBinary runs first: it records where the table's string block and row block start, reads the
 * index of row keys and row offsets, and skips both blocks. Get and GetAll then decode rows
 * through ReadRow, which seeks ConfigManager.baAll to a row's offset and fills one instance. The
 * image text is read only when its property is first used.
 */
using UnityEngine;

namespace Database
{
public class Cfggroup_buy_des {
	public const string fileName = "group_buy_des";
	
	
	static int readedRowCount = 0; 
	static Cfggroup_buy_des[] arrData;
	
	static int tableDataOffset = -1;
	static int stringDataOffset = -1;
	static int _rowCount;
	static bool hasKeyColumn;
	static int[] arrID;
	static int[] arrRowDataPosition;
	
	int m_group;
	public int group{
		get {
			return m_group;
		}
	}
	int m_ver;
	public int ver{
		get {
			return m_ver;
		}
	}
	string m_image;
	/// <summary>
	/// -2 means the value in m_image is final, and -1 means an empty string. Any other value is an
	/// offset into the string block: 12 reads the string at stringDataOffset + 12 once, then
	/// becomes -2.
	/// </summary>
	int m_image_ba_pos = -2;
	public string image{
		get {
			if(m_image_ba_pos!=-2){
				if(m_image_ba_pos==-1) m_image="";
				else{
				// Reading here moves the position of the shared ConfigManager.baAll cursor as a
				// side effect.
				ByteArray ba =ConfigManager.baAll;
				ba.position=stringDataOffset+m_image_ba_pos;
				m_image=ba.Read_string();
				}
				m_image_ba_pos=-2;
			}
			return m_image;
		}
	}
	int[] m_open_y_m_d;
	public int[] open_y_m_d{
		get {
			return m_open_y_m_d;
		}
	}
	int m_limit_time;
	public int limit_time{
		get {
			return m_limit_time;
		}
	}
	int m_score_add_time;
	public int score_add_time{
		get {
			return m_score_add_time;
		}
	}
	public static Cfggroup_buy_des Get(int v)
	{
		for(int i=0; i<_rowCount;i++){
			if(arrID[i] == v){				
				if(arrData[i]==null) ReadRow(arrID[i],i,arrRowDataPosition[i]);
				return arrData[i];
			}
		}
		return null;
	}
	
	public static Cfggroup_buy_des[] GetAll()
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
		// The string block starts right after its size. Its start is kept and the block skipped,
		// so the string offsets stored in rows are relative to this point.
		stringDataOffset = ba.position;
		ba.position+=dataBlockSize;
		hasKeyColumn = ba.Read_int()==1;
		ba.Read_int();
		arrID= new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfggroup_buy_des[_rowCount];
		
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
		Cfggroup_buy_des obj = new Cfggroup_buy_des();
		arrData[rowIndex] = obj;
		obj.m_group=id;
		obj.m_ver=ba.Read_int();
		obj.m_image_ba_pos=ba.Read_int();
		obj.m_open_y_m_d=ba.Read_int_array();
		obj.m_limit_time=ba.Read_int();
		obj.m_score_add_time=ba.Read_int();
	}
}
}
