/*
 * A queue of event messages that slide in from the right edge of the screen, pause, then slide out
 * to the left, one at a time on a single reused panel. Open adds a text to m_listDesc. OnUpdate
 * takes the next text only while m_isMoving is false. Each text then runs through a chain of
 * callbacks: SetDesc, then OnMoveFinish, then MoveOutGame after m_waitTime, then RemoveThisPanel.
 * That last step clears m_isMoving, so the next text can start. The panel closes only once the
 * queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;

public class EggRewardPanel : UIScene {
	UILabel m_StaticLabel_0;
	List<string> m_listDesc=new List<string>();
	/// <summary>
	/// Looks up the escort event config by id and shows its event_name. Returns null when no config
	/// exists for the id.
	/// </summary>
	public static EggRewardPanel Open(int eventId=0){
		Database.Cfgescort_event ceevent = Database.Cfgescort_event.Get(eventId);
		if (ceevent != null) {
			return Open(ceevent.event_name);
		}
		return null;
	}
	/// <summary>
	/// Returns null for a null or empty text. An already open panel is reactivated rather than
	/// opened again, so its texts join the same queue.
	/// </summary>
	public static EggRewardPanel Open(string eventDesc){
		if (!string.IsNullOrEmpty(eventDesc)) {
			EggRewardPanel egg = UIManager.Instance.FindUISceneByType<EggRewardPanel>();
			if(egg==null){
				egg = UIManager.Instance.OpenScene<EggRewardPanel> ("UI/Panel/EscortPanel/EggRewardPanel");
			}else{
				egg.rootGameObject.SetActive(true);
			}
			egg.SetData(eventDesc);
			return egg;
		}
		return null;
	}
	float m_screenScaleSize;
	int m_screenWidth;
	Transform m_offest;
	protected override void OnUIResLoaded ()
	{
		m_offest = rootTransform.Find ("Anchor/Offset");
		// Converts screen pixels into UI units using the UIRoot's manual height. For example, a
		// 1920x1080 screen with manualHeight 720 gives a scale of 1.5 and m_screenWidth 1280.
		// Parking the offset at that x starts the panel just off the right edge.
		m_screenScaleSize = (float)ScreenTool.height / UIManager.Instance.root.transform.GetComponent<UIRoot>().manualHeight;
		m_screenWidth = (int)(ScreenTool.width / m_screenScaleSize);
		m_offest.localPosition = new Vector3 (m_screenWidth, 0, 0);
		m_StaticLabel_0 = rootTransform.Find ("Anchor/Offset/NormalMode/Bg/StaticLabel_0").GetComponent<UILabel> ();
	}
	public void SetData(string eventDesc){
		m_listDesc.Add(eventDesc);
	}
	void SetDesc(string eventDesc){
		m_StaticLabel_0.text = eventDesc;
		Vector3 fromPos = new Vector3(0, 0, 0);
		Vector3 toPos = new Vector3(m_screenWidth + 20, 0, 0);
		// The arguments are passed as (toPos, fromPos), so the tween runs from m_screenWidth + 20
		// to 0 and slides the text in from the right.
		SetTweenComponent (m_offest.gameObject, toPos, fromPos);
	}
	void SetTweenComponent (GameObject obj, Vector3 fromPos, Vector3 toPos)//需要挂载的物体
	{
		TweenPosition t = obj.AddComponent<TweenPosition> ();
		t.duration = 0.3f;              //持续时间
		t.from = fromPos;                      //开始位置，可以通过方向
		t.to   =  toPos;       //结束为止，可以通过方向
		t.onFinished.Clear ();
		// When the 0.3 s slide-in ends, OnMoveFinish starts the hold timer.
		t.onFinished.Add (new EventDelegate (OnMoveFinish));
	}
	bool m_isMoving;
	bool m_isMoveOut;
	float m_initTime;
	float m_waitTime = 1;
	/// <summary>
	/// The hold check runs before the dequeue. The dequeue cannot start a new text while one is
	/// showing, because m_isMoving stays true until RemoveThisPanel runs.
	/// </summary>
	public override void OnUpdate (){
		if (m_isMoveOut) {
			if (Time.time - m_initTime >= m_waitTime) {
				m_isMoveOut = false;
				MoveOutGame ();
			}
		}
		if(m_listDesc.Count>0&&!m_isMoving){
			m_isMoving = true;
			string temp = m_listDesc[0];
			m_listDesc.RemoveAt(0);
			SetDesc(temp);
		}
	}
	void OnMoveFinish(){
		m_initTime = Time.time;
		m_isMoveOut = true;
	}
	void MoveOutGame(){
		// Slides from the current position to -m_screenWidth, fully off the left edge, over 0.3 s.
		UITweener twearn = TweenPosition.Begin (m_offest.gameObject, 0.3f, new Vector3 (-m_screenWidth, 0f, 0f));
		twearn.onFinished.Clear ();
		twearn.onFinished.Add (new EventDelegate (RemoveThisPanel));
	}
	void RemoveThisPanel(){
		m_isMoving=false;
		if (m_listDesc.Count <= 0) {
			UIManager.Instance.CloseScene (this);
		}
	}
}
