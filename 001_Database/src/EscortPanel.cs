/*
 * Opens the escort start panel. It has two options: the A side, read from the single-player config
 * keys, and the S side, read from the multi-player keys. OnUIResLoaded finds the widgets, loads
 * the map background asynchronously, wires the buttons, then fills the labels once through
 * InitData. Each start button first checks that the scene asset for the map id in
 * EscortBuyPanel.m_EscortMapid is present. Only then does it send the solo or team request and
 * close. If the asset check fails, nothing is sent and the panel stays open.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Daily;
using Database;
using Goods;
using Locale;

public class EscortPanel : UIScene {
	Dictionary<GameObject,int> m_PlunderBarDic=new Dictionary<GameObject, int>();
	List<GameObject> m_PlunderBarList=new List<GameObject>();
	Transform m_Offset;
	GameObject m_EscortProperty;
	GameObject m_ASureButton;
	GameObject m_SSureButton;
	GameObject m_SItem;
	GameObject m_AItem;
	UILabel m_SDescription;
	UILabel m_Snum;//次数
	UILabel m_SConsumptionNum;
	UILabel m_Anum;
	UILabel m_ADescription;
	UILabel m_AConsumptionNum;
	public static int m_EscortNpcId = 397;
	public static int m_EscortShopNpcId = 402;

	protected override void OnUIResLoaded ()
	{
		m_Offset = rootTransform.Find ("Offset");
		m_EscortProperty = m_Offset.Find ("EscortProperty").gameObject;
		m_ASureButton = m_Offset.Find ("EscortProperty/AlevelEscort/ASureButton").gameObject;
		m_SSureButton = m_Offset.Find ("EscortProperty/SlevelEscort/SSureButton").gameObject;
		m_SDescription=m_Offset.Find("EscortProperty/SlevelEscort/SDescription").GetComponent<UILabel>();
		m_ADescription=m_Offset.Find("EscortProperty/AlevelEscort/ADescription").GetComponent<UILabel>();
		m_Snum=m_Offset.Find("EscortProperty/SlevelEscort/Snum").GetComponent<UILabel>();
		m_SConsumptionNum=m_Offset.Find("EscortProperty/SlevelEscort/SConsumptionNum").GetComponent<UILabel>();
		m_AConsumptionNum=m_Offset.Find("EscortProperty/AlevelEscort/AConsumptionNum").GetComponent<UILabel>();
		m_Anum=m_Offset.Find("EscortProperty/AlevelEscort/Anum").GetComponent<UILabel>();
		m_SItem=m_Offset.Find("EscortProperty/SlevelEscort/SItem").gameObject;
		m_AItem=m_Offset.Find("EscortProperty/AlevelEscort/AItem").gameObject;
		UITexture maptexture= m_Offset.FindChild("InnerPanel").GetComponent<UITexture>();
		
		TextureLoader.AsyncLoadTexture("Textures/map/map208", (UnityEngine.Object retObject) => {
			//贴图				
			Texture2D tempTexture = retObject as Texture2D;
			if (maptexture != null) {
				if (tempTexture != null) {
					maptexture.mainTexture = tempTexture;
					// 为保持图片本身的大小使用下面语句
					TextureLoader.ResizeUIByObj(maptexture, retObject);
					// The fixed 414x455 size is set after ResizeUIByObj, so it overrides the size
					// taken from the texture.
					maptexture.width=414;
					maptexture.height=455;
				}
				// The texture is kept in m_dynaUsedTextures whenever the target widget exists. It
				// is unloaded only when the widget is missing.
				m_dynaUsedTextures.Add(tempTexture);
			} else {
				TextureLoader.UnloadTexture(ref tempTexture);
			}
		}, 0);
		// Assigning with = replaces any earlier handler instead of adding another one.
		UIEventListener.Get(m_ASureButton).onClick = btnASureEscortHandler;
		UIEventListener.Get(m_SSureButton).onClick = btnSSureEscortHandler;

		UIEventListener.Get (m_Offset.Find("Btns/CloseBtn").gameObject).onClick = btnClosePanelHandler;
		InitData();
	}
	public void InitData(){
		int[][] plunders = Database.Cfgglobalsetup.GetIntArray_2d("escort_singleplayer_num");
		if(plunders!=null){
			int[] plunder=plunders[0];
			// Shows the DailyManager counter for the day, a slash, then index 1 of the first
			// config row, for example "1/3".
			m_Anum.text=string.Concat(Singleton<DailyManager>.Instance.m_escort_singleplayer_num,'/',plunder[1]);
		}
		plunders = Database.Cfgglobalsetup.GetIntArray_2d("escort_multiplayer_num");
		if (plunders != null) {
			int[] plunder=plunders[0];
			m_Snum.text=string.Concat(Singleton<DailyManager>.Instance.m_escort_multiplayer_num,'/',plunder[1]);
		}
		plunders = Database.Cfgglobalsetup.GetIntArray_2d("escort_singleplayer_reward");
		if (plunders != null) {
			int[] plunder=plunders[0];
			// Integer division shows the reward in units of 10000 with a 'W' suffix. For example,
			// 259999 gives 25 and "25W". The label's own text must hold the {0} slot, and after
			// this call that slot has been filled.
			int money=plunder[1]/10000;
			string content=string.Concat(money,'W');
			m_ADescription.text=string.Format(m_ADescription.text,content);
		}
		plunders = Database.Cfgglobalsetup.GetIntArray_2d("escort_multiplayer_reward");
		if (plunders != null) {
			int[] plunder=plunders[0];
			int money=plunder[1]/10000;
			string content=string.Concat(money,'W');
			m_SDescription.text=string.Format(m_SDescription.text,content);
		}
		plunders = Database.Cfgglobalsetup.GetIntArray_2d("escort_singleplayer_item");
		if (plunders != null) {
			SetItemData(plunders,m_AItem,m_AConsumptionNum);
		}
		plunders = Database.Cfgglobalsetup.GetIntArray_2d("escort_multiplayer_item");
		if (plunders != null) {
			SetItemData(plunders,m_SItem,m_SConsumptionNum);
		}
	}
	/// <summary>
	/// Reads the first config row, where index 0 is the item id and index 1 is the needed count. An
	/// icon is made only when the id is under 30000 and an item config exists. The count label is
	/// written in every case.
	/// </summary>
	void SetItemData(int[][] plunders,GameObject parent,UILabel txtNum){
		int[] plunder=plunders[0];
		int needCount=plunder[1];
		int itemId=plunder[0];
		Database.Cfgitem cfgItem=null;
		GoodGrid goodGrid=null;
		bool isexit = itemId<30000;
		if(isexit)//图标
		{
			cfgItem=Database.Cfgitem.GetFromDict(itemId);
		}
		if(isexit&&cfgItem!=null)
		{
			goodGrid=GoodGrid.Create(cfgItem,needCount);
		}
		if (goodGrid != null) {
			goodGrid.gameObject.name = itemId.ToString ();
			// The icon gets a higher depth than the background so it draws on top. The grid's own
			// number is hidden because txtNum shows the count.
			goodGrid.transform.Find ("Icon").GetComponent<UISprite> ().depth = 9;
			goodGrid.transform.Find ("Num").gameObject.SetActive (false);
			goodGrid.transform.Find ("BG").GetComponent<UISprite> ().depth = 8;
			Transform mRewardIcon = goodGrid.transform;
			mRewardIcon.parent = parent.transform;
			mRewardIcon.localPosition = Vector3.zero;
			mRewardIcon.localRotation = Quaternion.identity;
			mRewardIcon.localScale = Vector3.one;
			goodGrid.gameObject.layer = parent.layer; 
		}
		int count = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag (itemId);
		string tempStr=string.Empty;
		// An empty bag shows a red 0 using an NGUI colour tag. For example, owning 3 of 5 gives
		// "3/5", and owning none gives "[ff0000]0/5".
		if (count <= 0) {
			tempStr="[ff0000]0";
		}else{
			tempStr=count.ToString();
		}
		txtNum.text = tempStr+"/"+needCount;
	}
	void btnASureEscortHandler (GameObject go)
	{
		Database.Cfgmapsetting mc = Database.Cfgmapsetting.Get (EscortBuyPanel.m_EscortMapid);
		// The request is sent only if the scene asset for the escort map passes the check.
		if (ResourcePatch.CheckSceneAssetFile (mc.id, mc.GetLevelName ())) {
			Network.Messages.U2GS_RequestEscortSolo escortSolo = new Network.Messages.U2GS_RequestEscortSolo ();
			Network.Networker.Instance.SendMessage (escortSolo);
			ClosePanel ();
		}
	}
	void btnSSureEscortHandler (GameObject go)
	{
		Database.Cfgmapsetting mc = Database.Cfgmapsetting.Get (EscortBuyPanel.m_EscortMapid);
		if (ResourcePatch.CheckSceneAssetFile (mc.id, mc.GetLevelName ())) {
			// Same map asset check as the A option, but this sends the team escort request.
			Network.Messages.U2GS_RequestEscortTeam escortTeam = new Network.Messages.U2GS_RequestEscortTeam ();
			Network.Networker.Instance.SendMessage (escortTeam);
			ClosePanel ();
		}
	}
	void btnClosePanelHandler (GameObject go)
	{
		ClosePanel ();
	}
	public void ClosePanel ()
	{
		UIManager.Instance.CloseScene (this);
	}
}
