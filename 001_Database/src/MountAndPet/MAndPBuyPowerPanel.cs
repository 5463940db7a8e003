/*
 * Popup for buying pet PVE power. Display prices the next purchase from today's purchase count and
 * shows a VIP-based allowance. Buy opens a confirm dialog, and confirming sends U2GS_BuyPower and
 * closes the popup.
 */
using UnityEngine;
using Common;
using Database;
using Locale;
using Daily;			

namespace MountAndPet
{
	public class MAndPBuyPowerPanel : UIScene
	{
		/// <summary>
		/// Reuses an existing instance instead of opening a second one, and refreshes it with
		/// Display on every call.
		/// </summary>
		public static MAndPBuyPowerPanel Open()
		{
			MAndPBuyPowerPanel scene = UIManager.Instance.FindUISceneByType<MAndPBuyPowerPanel>(false);
            if(scene == null)
            {
				scene = UIManager.Instance.OpenScene<MAndPBuyPowerPanel>("UI/Panel/MountAndPet/MAndPBuyPowerPanel", true, true);
            }
            else
            {
                scene.gameObject.SetActive(true);
            }
			scene.Display();

			return scene;
		}

		UILabel m_content;
		UILabel m_countTip;
		UILabel m_vipTip;
		int m_money;

		public void Display()
		{
			int vipLevel = Singleton<VipManager>.Instance.VipLevel; 
			int buyCount = Singleton<DailyManager>.Instance.GetMapEnterCount(0, (int)TDailyCounter.PetPvePurc);
			// The power amount shown is fixed in code rather than read from config.
			int maxPower = 50; 
			m_money = 0;
			int[] itable = Cfgglobalsetup.GetIntArray("petwar_addgold");
			if (itable != null)
			{
				// Counts past the end of the price table use the last price; e.g. three prices and
				// 5 purchases give index 2.
				int index = buyCount < itable.Length ? buyCount : itable.Length - 1;
				m_money = itable[index];
			}

			int addCount = 0; 
			int[][] table = Cfgglobalsetup.GetIntArray_2d("petwar_add");
			if (table != null)
			{
				int v = 0;
				// Later rows override earlier ones, so with ascending VIP thresholds such as
				// {0,1},{3,2},{6,4}, VIP 4 gets 2.
				for (int _idx = 0, _max = table.Length - 1; _idx <= _max; ++_idx)
				{
					int[] vitem = table[_idx];
					if (vitem != null && vitem.Length == 2)
					{
						v = vitem[0];
						if (vipLevel >= v)
						{
							addCount = vitem[1];
						}
					}
				}
			}

			m_content.text = string.Format(TextManager.GetText_S(TextDef.pet_buyTip), m_money, maxPower);
			m_countTip.text = string.Format(TextManager.GetText_S(TextDef.pet_buyCount), buyCount, addCount);
		}

		protected override void OnUIResLoaded()
		{
			m_content = rootTransform.Find("Anchor/Tip").GetComponent<UILabel>();
			m_countTip = rootTransform.Find("Anchor/BuyCount").GetComponent<UILabel>();
			m_vipTip = rootTransform.Find("Anchor/VipTip").GetComponent<UILabel>();
			UIEventListener.Get(rootTransform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;
			UIEventListener.Get(rootTransform.Find("Anchor/ButtonBuy").gameObject).onClick += OnBuy;
		}

		private void OnClose(GameObject go)
		{
			UIManager.Instance.CloseScene(this, true);
		}

		private void OnBuy(GameObject go)
		{


			ButtonInformation okButton = new ButtonInformation();
			okButton.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
			okButton.buttonFunc = ComfirmBuyHandle;
			
			ButtonInformation cannleButton = new ButtonInformation();
			cannleButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
			cannleButton.buttonFunc = null;

			string text = string.Format(TextManager.GetText_S(TextDef.petpve_buyTip),m_money);
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, okButton, cannleButton, 0, MsgPriority.Low, true, true);
		}

		private void ComfirmBuyHandle()
		{
			Network.Messages.U2GS_BuyPower message = new Network.Messages.U2GS_BuyPower();
			Network.Networker.Instance.SendMessage(message);
			// Closes immediately without waiting for the server's reply.
			OnClose(null);
		}
    }
}
