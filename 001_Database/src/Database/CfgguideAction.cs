/*
 * Decodes guide step rows keyed by id from the shared config buffer and adds lookups that scan the
 * whole table. FillBinary indexes the keys and row offsets. ReadRow later decodes one row field by
 * field: it reads the localized content at once but keeps four text columns as string-block
 * offsets, which their properties resolve on first use. GetNextGuide and GetGuideIndex call
 * CacheAll so that arrData is filled before they scan it by position.
 */
using UnityEngine;

namespace Database
{
public class CfgguideAction {
	public const string fileName = "guideAction";
	
	
	static int readedRowCount = 0; 
	static CfgguideAction[] arrData;
	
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
	int m_trigger;
	public int trigger{
		get {
			return m_trigger;
		}
	}
	int m_triggerParam;
	public int triggerParam{
		get {
			return m_triggerParam;
		}
	}
	string m_triggerParam_UI;
	/// <summary>
	/// All four lazy text fields use the same rule: -2 means resolved, and -1 means empty. Anything
	/// else is an offset from stringDataOffset that is read once and then replaced by -2.
	/// </summary>
	int m_triggerParam_UI_ba_pos = -2;
	public string triggerParam_UI{
		get {
			if(m_triggerParam_UI_ba_pos!=-2){
				if(m_triggerParam_UI_ba_pos==-1) m_triggerParam_UI="";
				else{
				ByteArray ba =ConfigManager.baAll;
				ba.position=stringDataOffset+m_triggerParam_UI_ba_pos;
				m_triggerParam_UI=ba.Read_string();
				}
				m_triggerParam_UI_ba_pos=-2;
			}
			return m_triggerParam_UI;
		}
	}
	int[] m_guideType;
	public int[] guideType{
		get {
			return m_guideType;
		}
	}
	string m_uiTarget;
	int m_uiTarget_ba_pos = -2;
	public string uiTarget{
		get {
			if(m_uiTarget_ba_pos!=-2){
				if(m_uiTarget_ba_pos==-1) m_uiTarget="";
				else{
				ByteArray ba =ConfigManager.baAll;
				ba.position=stringDataOffset+m_uiTarget_ba_pos;
				m_uiTarget=ba.Read_string();
				}
				m_uiTarget_ba_pos=-2;
			}
			return m_uiTarget;
		}
	}
	int m_finishTrigger;
	public int finishTrigger{
		get {
			return m_finishTrigger;
		}
	}
	int m_watingtime;
	public int watingtime{
		get {
			return m_watingtime;
		}
	}
	string m_content;
	public string content{
		get {
			return m_content;
		}
	}
	int m_nextGuide;
	public int nextGuide{
		get {
			return m_nextGuide;
		}
	}
	int m_condition;
	public int condition{
		get {
			return m_condition;
		}
	}
	string m_resControl;
	int m_resControl_ba_pos = -2;
	public string resControl{
		get {
			if(m_resControl_ba_pos!=-2){
				if(m_resControl_ba_pos==-1) m_resControl="";
				else{
				ByteArray ba =ConfigManager.baAll;
				ba.position=stringDataOffset+m_resControl_ba_pos;
				m_resControl=ba.Read_string();
				}
				m_resControl_ba_pos=-2;
			}
			return m_resControl;
		}
	}
	int m_couldBeSkip;
	public int couldBeSkip{
		get {
			return m_couldBeSkip;
		}
	}
	int m_needWaitTarget;
	public int needWaitTarget{
		get {
			return m_needWaitTarget;
		}
	}
	int m_mainStep;
	public int mainStep{
		get {
			return m_mainStep;
		}
	}
	int m_module;
	public int module{
		get {
			return m_module;
		}
	}
	int m_closemsgpanle;
	public int closemsgpanle{
		get {
			return m_closemsgpanle;
		}
	}
	float[] m_ui_offset;
	public float[] ui_offset{
		get {
			return m_ui_offset;
		}
	}
	float[] m_box_offset;
	public float[] box_offset{
		get {
			return m_box_offset;
		}
	}
	float[] m_box_modification;
	public float[] box_modification{
		get {
			return m_box_modification;
		}
	}
	int m_is_Speacial;
	public int is_Speacial{
		get {
			return m_is_Speacial;
		}
	}
	int[] m_is_Spread;
	public int[] is_Spread{
		get {
			return m_is_Spread;
		}
	}
	int m_is_ContinueTask;
	public int is_ContinueTask{
		get {
			return m_is_ContinueTask;
		}
	}
	int m_is_SpaceControl;
	public int is_SpaceControl{
		get {
			return m_is_SpaceControl;
		}
	}
	string m_sound;
	int m_sound_ba_pos = -2;
	public string sound{
		get {
			if(m_sound_ba_pos!=-2){
				if(m_sound_ba_pos==-1) m_sound="";
				else{
				ByteArray ba =ConfigManager.baAll;
				ba.position=stringDataOffset+m_sound_ba_pos;
				m_sound=ba.Read_string();
				}
				m_sound_ba_pos=-2;
			}
			return m_sound;
		}
	}
	public static CfgguideAction Get(int v)
	{
		for(int i=0; i<_rowCount;i++){
			if(arrID[i] == v){				
				if(arrData[i]==null) ReadRow(arrID[i],i,arrRowDataPosition[i]);
				return arrData[i];
			}
		}
		return null;
	}
	
	public static CfgguideAction[] GetAll()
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
	/// <summary>
	/// Skips the string block, reads the key-column flag and one further int that is discarded,
	/// then reads one (key, offset) pair per row. It leaves ba positioned just past this table's
	/// row block.
	/// </summary>
	internal static void FillBinary(ByteArray ba){
		_rowCount = ba.Read_int();
		int dataBlockSize = ba.Read_int();
		stringDataOffset = ba.position;
		ba.position+=dataBlockSize;
		hasKeyColumn = ba.Read_int()==1;
		ba.Read_int();
		arrID= new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new CfgguideAction[_rowCount];
		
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
		// tableDataOffset stays -1 until FillBinary runs. Returning here leaves the slot null and
		// the counter unchanged, so Get then returns null.
		if(tableDataOffset == -1){
			return;
		}
		readedRowCount++;
		ByteArray ba =ConfigManager.baAll;
		ba.position = tableDataOffset + dataPosition;
		CfgguideAction obj = new CfgguideAction();
		arrData[rowIndex] = obj;
		obj.m_id=id;
		// The key comes from the index, not from the row bytes. Each Read call consumes the next
		// column, so these reads must stay in the column order the binary was written with.
		obj.m_trigger=ba.Read_int();
		obj.m_triggerParam=ba.Read_int();
		obj.m_triggerParam_UI_ba_pos=ba.Read_int();
		obj.m_guideType=ba.Read_int_array();
		obj.m_uiTarget_ba_pos=ba.Read_int();
		obj.m_finishTrigger=ba.Read_int();
		obj.m_watingtime=ba.Read_int();
		// Content is read through Read_localize here, unlike the offset-based text fields that
		// their getters resolve.
		obj.m_content=ba.Read_localize();
		obj.m_nextGuide=ba.Read_int();
		obj.m_condition=ba.Read_int();
		obj.m_resControl_ba_pos=ba.Read_int();
		obj.m_couldBeSkip=ba.Read_int();
		obj.m_needWaitTarget=ba.Read_int();
		obj.m_mainStep=ba.Read_int();
		obj.m_module=ba.Read_int();
		obj.m_closemsgpanle=ba.Read_int();
		obj.m_ui_offset=ba.Read_float_array();
		obj.m_box_offset=ba.Read_float_array();
		obj.m_box_modification=ba.Read_float_array();
		obj.m_is_Speacial=ba.Read_int();
		obj.m_is_Spread=ba.Read_int_array();
		obj.m_is_ContinueTask=ba.Read_int();
		obj.m_is_SpaceControl=ba.Read_int();
		obj.m_sound_ba_pos=ba.Read_int();
	}

    /// <summary>
    /// Returns the first row whose nextGuide equals id, that is, the step that leads to guide id,
    /// or null if no row points to it. With rows 10→11 and 11→12, GetNextGuide(12) returns row 11.
    /// </summary>
    public static CfgguideAction GetNextGuide(int id) {

        CacheAll();

        for (int i = 0; i < rowCount; i++) {

            if (arrData[i].nextGuide == id) {
                return arrData[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the zero-based position of id in table order, or -1 when it is absent. The result is
    /// the index into the arrays, not the key.
    /// </summary>
    public static int GetGuideIndex(int id) {
        CacheAll();

        for (int i = 0; i < rowCount; i++) {

            if (arrData[i].id == id) {
                return i;
            }
        }
        return -1;
    }

}
}
