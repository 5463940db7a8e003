/*
 * Shows the escort result sent by the server, then leaves the copy map when the player closes it
 * or the countdown ends. Open reuses an existing panel or loads a new one, then passes the message
 * to SetData. SetData shows the win or the fail block and picks texts from the escort type and end
 * reason. It also rebuilds one cloned row per plundering player through UpdateRewardPanel.
 * OnUpdate runs the countdown each frame, based on unscaled time. ClosePanel is the one exit and
 * always sends U2GS_LeaveCopyMap before closing the scene.
 */
using Common;
using Locale;
using UnityEngine;
using System.Collections.Generic;

public class EscortOverPanel : UIScene {
	GameObject m_normalMode;
	GameObject m_sureButton;
	GameObject m_WinPoint;
	GameObject m_FailPoint;
	GameObject m_EscortOverItem;
	GameObject m_EggsItem;
	GameObject m_AllEscortOverItem;
	GameObject m_EscortOverItemparent;
	UILabel m_normalCountDown;
	UILabel m_StaticLabel_0;
	/// <summary>
	/// Vertical spacing in UI units between cloned plunder rows.
	/// </summary>
	int m_EscorItemHight = 40;
	int m_curCount = 0;
	int m_endTime = 0;//单位秒
	Network.Messages.GS2U_EscortResult m_GS2U_EscortResult;
	string m_strReward=string.Empty;
	/// <summary>
	/// Keeps the cloned rows so a later SetData can destroy them before adding new ones.
	/// </summary>
	List<GameObject> m_itemRows = new List<GameObject>();

	const string m_texturePath = "Textures/UI/Result_panel";
	public static EscortOverPanel Open(Network.Messages.GS2U_EscortResult msg){
		EscortOverPanel ecp = UIManager.Instance.FindUISceneByType<EscortOverPanel>();
		if (ecp == null) {
			ecp = UIManager.Instance.OpenScene<EscortOverPanel>("UI/Panel/EscortPanel/EscortOverPanel");
		}else{
			ecp.rootGameObject.SetActive(true);
			// A reused panel restarts its countdown here. A new panel starts it in OnUIResLoaded.
			ecp.SetTime ();
		}
		ecp.SetData(msg);
		return ecp;
	}
	protected override void OnUIResLoaded ()
	{
		SetTime ();
		m_normalMode = rootTransform.Find ("Anchor/Offset/NormalMode").gameObject;

		m_sureButton = rootTransform.Find ("Anchor/Offset/NormalMode/SureButton").gameObject;

		m_normalCountDown = rootTransform.Find ("Anchor/Offset/NormalMode/CountDown").GetComponent<UILabel> ();
		m_StaticLabel_0 = rootTransform.Find ("Anchor/Offset/NormalMode/Bg/StaticLabel_0").GetComponent<UILabel> ();
		m_strReward = m_StaticLabel_0.text;

		m_WinPoint = rootTransform.Find ("Anchor/Offset/NormalMode/Point/WinPoint").gameObject;
		m_FailPoint = rootTransform.Find ("Anchor/Offset/NormalMode/Point/FailPoint").gameObject;

		m_EscortOverItemparent = rootTransform.Find ("Anchor/Offset/NormalMode/EscortOverItemparent").gameObject;
		m_EscortOverItem = rootTransform.Find ("Anchor/Offset/NormalMode/EscortOverItemparent/EscortOverItem").gameObject;
		m_EscortOverItem.SetActive (false);
		m_EggsItem = rootTransform.Find ("Anchor/Offset/NormalMode/EggsItem").gameObject;
		m_AllEscortOverItem = rootTransform.Find ("Anchor/Offset/NormalMode/AllEscortOverItem").gameObject;
		UIEventListener.Get (m_sureButton).onClick += OnCloseHandler;
	}
	protected override void OnStart ()
	{
		base.OnStart ();
		// The callback finds the panel through UIManager again instead of using this. If the panel
		// is gone by the time the texture arrives, the texture is unloaded rather than kept.
		TextureLoader.AsyncLoadTexture (m_texturePath, (UnityEngine.Object retObject) => {
			Texture2D tempTexture = retObject as Texture2D;
			EscortOverPanel EscortPanelRef = UIManager.Instance.FindUISceneByType<EscortOverPanel>();
			if (EscortPanelRef != null && tempTexture != null) {
				UITexture  WinTitle_Texture= EscortPanelRef.rootTransform.FindChild("Anchor/Offset/NormalMode/Point/WinPoint/WinTitlePoint/Title_Texture").GetComponent<UITexture>();
				if(WinTitle_Texture != null)
				{
					WinTitle_Texture.gameObject.SetActive(true);
					WinTitle_Texture.mainTexture = tempTexture;
				}
				// The texture is stored in m_dynaUsedTextures, the list the map texture in
				// EscortPanel also goes into.
				EscortPanelRef.m_dynaUsedTextures.Add(tempTexture);
			}else
			{
				TextureLoader.UnloadTexture(ref tempTexture);
			}
		}, 0);
	}
	public void SetData(Network.Messages.GS2U_EscortResult msg){
		m_GS2U_EscortResult = msg;
		// Both result blocks are hidden first, so a reused panel never shows the previous result's
		// block alongside the new one.
		m_WinPoint.SetActive (false);
		m_FailPoint.SetActive (false);
		if (m_GS2U_EscortResult != null&&m_GS2U_EscortResult.m_rewards != null) {
			UILabel m_AllGoodsText=m_AllEscortOverItem.transform.Find("Value/Label").GetComponent<UILabel>();
			// Only the first reward entry is read. A value of zero or less is drawn red, and only
			// a positive value is drawn green.
			m_AllGoodsText.color=(m_GS2U_EscortResult.m_rewards[0].m_money > 0) ? Color.green : Color.red;
			m_AllGoodsText.text=m_GS2U_EscortResult.m_rewards[0].m_money.ToString();
			UILabel m_EggText=m_EggsItem.transform.Find("Value/Label").GetComponent<UILabel>();
			m_EggText.color=(m_GS2U_EscortResult.m_rewards[0].m_perValue > 0) ? Color.green : Color.red;
			m_EggText.text=m_GS2U_EscortResult.m_rewards[0].m_perValue.ToString();
		}
		UpdateRewardPanel (msg);
		if (m_GS2U_EscortResult != null && m_GS2U_EscortResult.m_isSuccess) {
			m_WinPoint.SetActive (true);
			UILabel WinText=m_WinPoint.transform.Find("WinTitlePoint/WinTitle").GetComponent<UILabel>();
			// Types 1 and 2 share the escort texts and type 3 uses the plunder texts. For a type 3
			// win, the footer changes only for end reasons 3 and 2. Any other reason keeps
			// whatever text the label already had.
			if(m_GS2U_EscortResult.m_escortType==1||m_GS2U_EscortResult.m_escortType==2){
				WinText.text = Locale.TextManager.GetText_S(Locale.TextDef.escort_success);
			}else if(m_GS2U_EscortResult.m_escortType==3){
				if(m_GS2U_EscortResult.m_endReason==3)//到时间
				{
					WinText.text = Locale.TextManager.GetText_S(Locale.TextDef.plunder_success);
					m_StaticLabel_0.text=Locale.TextManager.GetText_S(Locale.TextDef.Plunder_Failure_over);
				}else if(m_GS2U_EscortResult.m_endReason==2)
				{
					WinText.text = Locale.TextManager.GetText_S(Locale.TextDef.plunder_success);
					m_StaticLabel_0.text=Locale.TextManager.GetText_S(Locale.TextDef.Plunder_Success);
				}
			}
		} 
		else if (m_GS2U_EscortResult != null && !m_GS2U_EscortResult.m_isSuccess) {
			m_FailPoint.SetActive (true);
			UILabel FialText=m_FailPoint.transform.Find("FailTitle").GetComponent<UILabel>();
			// For a failed escort, end reason 3 or 2 picks the footer. For a failed plunder,
			// reason 3 or 1 picks it.
			if(m_GS2U_EscortResult.m_escortType==1||m_GS2U_EscortResult.m_escortType==2){
				FialText.text = Locale.TextManager.GetText_S(Locale.TextDef.escort_failure);
				if(m_GS2U_EscortResult.m_endReason==3){
					m_StaticLabel_0.text=Locale.TextManager.GetText_S(Locale.TextDef.Escort_Failure_over);
				}else if(m_GS2U_EscortResult.m_endReason==2){
					m_StaticLabel_0.text=Locale.TextManager.GetText_S(Locale.TextDef.Escort_Failure_die);
				}
			}else if(m_GS2U_EscortResult.m_escortType==3){
				FialText.text = Locale.TextManager.GetText_S(Locale.TextDef.plunder_failure);
				if(m_GS2U_EscortResult.m_endReason==3)//到时间
				{
					m_StaticLabel_0.text=Locale.TextManager.GetText_S(Locale.TextDef.Plunder_Failure_over);
				}else if(m_GS2U_EscortResult.m_endReason==1)
				{
					m_StaticLabel_0.text=Locale.TextManager.GetText_S(Locale.TextDef.Plunder_Failure_live);
				}
			}
		}
	}
	void UpdateRewardPanel(Network.Messages.GS2U_EscortResult msg){
		// Old rows are destroyed before new ones are added, so calling SetData again does not
		// stack rows.
		for (int i = 0; i < m_itemRows.Count; i++) {
			if (m_itemRows[i] != null)
				GameObject.Destroy (m_itemRows[i]);
		}
		m_itemRows.Clear ();
		if (msg != null && msg.m_plunder != null) {
			for (int i = 0; i < msg.m_plunder.Count; i++) {
				string tempName=Database.Cfgserverstrings.Localize(msg.m_plunder[i].m_roleName);
				LoadEscortItemBar(i, msg.m_plunder[i].m_plunderMoney,tempName);
			}
		}
	}

	/// <summary>
	/// Clones the hidden template row and stacks each copy below the template by index times
	/// m_EscorItemHight. For example, index 2 sits 80 units lower. The amount is green when
	/// positive and red otherwise. The name label is set only when a non-empty name is given, so
	/// otherwise the template's own text stays.
	/// </summary>
	void LoadEscortItemBar(int index, long Num=0,string name = "")
	{
		GameObject ItemObj = GameObject.Instantiate (m_EscortOverItem) as GameObject;
		m_itemRows.Add (ItemObj);
		ItemObj.SetActive (true);
		ItemObj.transform.parent = m_EscortOverItemparent.transform;
		ItemObj.transform.localScale = Vector3.one;
		ItemObj.transform.localPosition = new Vector3 (m_EscortOverItem.transform.localPosition.x, m_EscortOverItem.transform.localPosition.y - index * m_EscorItemHight, 0);
		UILabel mItemText=ItemObj.transform.Find("Value/Label").GetComponent<UILabel>();
		mItemText.color = (Num>0) ? Color.green : Color.red;
		mItemText.text=Num.ToString();
		if(name!="")
		{
			UILabel wName=ItemObj.transform.Find("Describel/Label").GetComponent<UILabel>();
			wName.text=name;
		}
	}
	void SetTime ()
	{
		//策划要求显示10秒
		int closeCount = 10;
		SetEndTime (closeCount);
	}
	void SetEndTime (int addEndTime)
	{
		// Time.unscaledTime keeps the countdown running even when Time.timeScale is paused or
		// slowed. The deadline is stored in whole seconds.
		m_endTime = (int)Time.unscaledTime;
		m_endTime += addEndTime;//到时关闭界面
	}
	public override void OnUpdate ()
	{
		CountDown ();
	}
	void CountDown ()
	{
		// Displays the whole seconds left. Once the deadline passes, the value is clamped to 0 and
		// the panel closes, which also sends the leave-map message.
		m_curCount = m_endTime - (int)Time.unscaledTime;
		if (m_curCount <= 0) {
			m_curCount = 0;
			ClosePanel ();
		}

		if (m_normalCountDown != null)
			m_normalCountDown.text = m_curCount.ToString ();

	}
	public void OnCloseHandler(GameObject go){
		ClosePanel ();
	}
	/// <summary>
	/// Both the confirm button and the timeout come here. Closing the result panel therefore always
	/// asks the server to leave the copy map.
	/// </summary>
	public void ClosePanel(){
		Network.Messages.U2GS_LeaveCopyMap leaveCopyMap = new Network.Messages.U2GS_LeaveCopyMap ();
		Network.Networker.Instance.SendMessage(leaveCopyMap);
		UIManager.Instance.CloseScene(this);
		m_GS2U_EscortResult = null;
	}
}
