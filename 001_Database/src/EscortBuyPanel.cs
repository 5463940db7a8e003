/*
 * Sets up the buy/revive panel for escort runs. When m_isDie is set, it shows the confirm button;
 * otherwise it shows the buy button. It then fills the item list from a global-setup key chosen by
 * the static m_EscortType. The static m_EscortMapid is also read by EscortPanel when it checks for
 * the scene asset.
 */
using UnityEngine;
using Locale;
using Database;
using Common;
using Goods;

public class EscortBuyPanel : BuyAttribute {
	public static ushort m_EscortType = 0;
	public static int m_EscortMapid = 6001;

	protected override void InitPanel ()
	{
		PelnoTra.Scene activeScene = WorldState.activeScene;
		if (activeScene != null) {
			int camp = activeScene.GetLocalPlayer ().props.GetBaseProp<int> (RolebaseAttribute.Camp);
			if (m_isDie) {
				m_sureButton.SetActive (true);
				m_BtnBuy.SetActive (false);
			} else {
				m_sureButton.SetActive (false);
				m_BtnBuy.SetActive (true);
			}
			// Type 1 uses the single-player buff list and type 2 the multi-player one. Type 3 also
			// shows what a revive costs. Any other type leaves the item list untouched.
			if(m_EscortType==1){
				SetItemList("escort_singleplayer_buf",1);
			}else if(m_EscortType==2){
				SetItemList("escort_multiplayer_buf",1);
			}else if(m_EscortType==3){
				m_text2.gameObject.SetActive(true);
				int [][] plunders = Database.Cfgglobalsetup.GetIntArray_2d("robbery_revive_item");
				if(plunders!=null)
				{
					// Only the first row is read: index 1 is the item count and index 2 is the
					// item id.
					int [] plunder=plunders[0];
					if(plunder!=null)
					{
						int itemCount=plunder[1];
						Database.Cfgitem item=Database.Cfgitem.GetFromDict(plunder[2]);
						if(item!=null)
						{
							string content= Locale.TextManager.GetText_S(Locale.TextDef.plunder_Consume);
							content=string.Format(content,itemCount,item.name);
							m_text2.text=content;
							if(m_isDie){
								// A dead player with none of the revive item in the bag can
								// neither confirm nor buy. Only the leave button (m_BtnOut) is
								// shown, and the cost text is replaced with a not-enough message.
								if (Singleton<BackpackInfoManager>.Instance.GetItemCountInBag (item.id)<=0) {
									m_sureButton.SetActive (false);
									m_BtnBuy.SetActive (false);
									m_BtnOut.SetActive(true);
									content= Locale.TextManager.GetText_S(Locale.TextDef.plunder_Consume_notEnough);
									content=string.Format(content,item.name);
									m_text2.text=content;
								}
							}
						}
					}
				}
				SetItemList("robbery_player_buf",1);
			}
		}
	}
}
