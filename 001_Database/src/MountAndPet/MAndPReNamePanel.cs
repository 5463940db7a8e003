/*
 * Shows a rename dialog for a mount or pet node. Open reuses an existing scene of this type or
 * opens a new one, stores the node and puts its current name in the input. When resources load,
 * the buttons are wired and the "pet_name" global setting supplies the cost item and its count,
 * shown as an icon and an owned/needed label. Confirm checks the new name, sends a rename message
 * carrying the node's ID and closes the panel. Clicking the background closes it only when the
 * touch lands outside the background sprite.
 */
using System;
using Database;
using UnityEngine;
using Common;

namespace MountAndPet 
{
	public class MAndPReNamePanel : UIScene
	{
		private int m_costItemID = 0;
		private int m_costItemNum = 0;
		private UISprite m_costIcon;
		private UILabel m_costNum;
		private UILabel m_inputName;
		public MAPNode m_data;
		private UISprite m_back;

		public static MAndPReNamePanel Open( MAPNode info )
		{
			MAndPReNamePanel rn = Common.UIManager.Instance.FindUISceneByType<MAndPReNamePanel>();
			if( rn == null ) 
			{
				rn = Common.UIManager.Instance.OpenScene<MAndPReNamePanel>("UI/Panel/MountAndPet/MAndPReNamePanel");
			} 
			else 
			{
				rn.gameObject.SetActive( true );
			}
			// m_data must be set before SetDefaultName, which reads its Name.
			rn.m_data = info;
			rn.SetDefaultName();
			return rn;
		}

		protected override void OnUIResLoaded()
		{
			UIEventListener.Get( rootTransform.Find("Anchor/Offset/ButtonConfirm").gameObject ).onClick += OnComfirm;
			UIEventListener.Get( rootTransform.Find("Anchor/Offset/BackGround").gameObject ).onClick = OnScreenClose;
			UIEventListener.Get( rootTransform.Find("Anchor/Offset/Close").gameObject ).onClick += OnClose;

			m_costIcon = rootTransform.Find("Anchor/Offset/Cost/Icon").GetComponent<UISprite>();
			m_costNum = rootTransform.Find("Anchor/Offset/Cost/Num").GetComponent<UILabel>();
			m_back = rootTransform.Find("Anchor/Offset/BackGround").GetComponent<UISprite>();
			m_inputName = rootTransform.Find("Anchor/Offset/InputName/Label").GetComponent<UILabel>();

			// Read as [item ID, count]; if the setting is absent both stay 0.
			int[] it = Cfgglobalsetup.GetIntArray("pet_name");
			if( it != null )
			{
				m_costItemID = it[0];
				m_costItemNum = it[1];
			}

			Cfgitem item = Cfgitem.GetFromDict(m_costItemID);
			if( m_costIcon != null )
			{
				UIResourPath.SetAllIcon(ResourceType.Item, m_costIcon, item==null?"":item.iconPath.ToString());
				UIEventListener.Get(m_costIcon.gameObject).onClick = OnClickItem;
			}
			UpdateCostNum();
		}

		void UpdateCostNum()
		{
			int ownNum = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag( m_costItemID );
			if( m_costNum )
			{
				m_costNum.text = m_costItemNum+"/"+ownNum;
				// Shows owned/needed, with the owned count in red when short: owning 1 of 2 gives
				// a red 1 followed by /2.
				m_costNum.text = string.Format(ownNum < m_costItemNum ? "[ff0000]{0}[-]/{1}" : "{0}/{1}", ownNum, m_costItemNum);
			}
		}

		void OnComfirm( GameObject go )
		{
			string newName = m_inputName.text;
			// An empty or unchanged name gets a prompt instead of a request.
			if(newName.Length == 0 || newName == m_data.Name)
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.common_inputName_Message), null, null, 0, MsgPriority.Low, true);
				return;
			}
			
			// newName is passed by ref, so whatever the length check leaves in it is what gets
			// sent.
			if(!Common.StringUtils.ValidStringLength(ref newName, 1, 12))
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.pet_rename_lenght_limit), null, null, 0, MsgPriority.Low,true);
				return;
			}
			
			if(Cfgoffstringingame.IsContainsSensitiveWord(newName))
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.pet_rename_has_invalid_word), null, null, 0, MsgPriority.Low,true);
				return;
			}

			Network.Messages.PetReName m = new Network.Messages.PetReName();
			m.m_petID = m_data.ID;
			m.m_name = newName;
			Network.Networker.Instance.SendMessage( m );

			// Closes without waiting for any reply to the rename message.
			Common.UIManager.Instance.CloseScene( this );
		}

		void OnClickItem(GameObject go)
		{
			Singleton<UICommon.BaseTips>.Instance.TipsPanelShow( m_costItemID, go, false );
		}

		void OnClose( GameObject go )
		{
			Common.UIManager.Instance.CloseScene( this );
		}

		void OnScreenClose( GameObject go )
		{
			// The touch becomes an offset from the background's screen centre, scaled to UI
			// pixels; with width 400, an x offset of 250 gives 500 > 400, so the panel closes.
			Vector3 pos = UICamera.currentTouch.pos;
			pos -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(m_back.transform.position);
			pos *= UIRoot.GetPixelSizeAdjustment( rootGameObject );
			if(Math.Abs(pos.x)*2 > m_back.width || Math.Abs(pos.y)*2 > m_back.height)
				OnClose( go );
		}

		public void SetDefaultName()
		{
			m_inputName.text = m_data.Name;
		}
	}
}
