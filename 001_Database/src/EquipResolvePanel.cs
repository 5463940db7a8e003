/*
 * Drives the equipment resolve screen: it shows the player's purple essence and the expected gain,
 * and it sends the resolve request for the selected equipment. When its UI resources load, it
 * finds its widgets, attaches an EquipResolveItem to the equipment grid and hands it a
 * back-reference. It also wires the buttons and the goods-deleted signal, then reads the
 * auto-select settings from PlayerPrefs. The grid reports selection totals back through
 * SetResolveGet, SetResolveBtn, SetGetOtherTip and SetResult, and its SelectAll reads
 * m_selectQuality and m_selectHightPowerEquip. The goods-deleted subscription stays in place until
 * DestroyBroadcast is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Locale;
using UICommon;
using Goods;
using Database;
using Network.Messages;
using Common;

//装备分解界面

//当游戏启动，第一次打开分解面板的时候，清除本地保存的自动选择品质信息
//否则，老玩家会在第一次打开分解面板的时候悲剧
public class EquipResolvePanel : UIScene
{
    private UILabel m_purpleEssence;
    private UILabel m_resolveGet;
    private GameObject m_resolveBtn;
    private EquipResolveItem equipResolveItem;

    /// <summary>
    /// Bit mask of the equipment qualities that SelectAll picks, with bit n standing for quality n.
    /// </summary>
    public int m_selectQuality;
    public bool m_selectHightPowerEquip;

    /// <summary>
    /// Static, so once the first panel has loaded it stays false for the rest of the process.
    /// </summary>
    static bool isFirstOpen = true;

    private GameObject m_resolveIcon;
    private UILabel m_resolveValue;
	private UILabel m_getOther;

	/// <summary>
	/// Maps item id to count, taken from the grid's last recompute, and is used to list the extra
	/// yields in the confirmation text.
	/// </summary>
	private Dictionary<int, int> m_resultInfo;

    protected override void OnUIResLoaded()
    {
        if (isFirstOpen)
        {
            PlayerPrefs.DeleteKey("LocalSetting_AutoSelectQuality");
            PlayerPrefs.DeleteKey("LocalSetting_ResolveHigthPowerEquip");
            isFirstOpen = false;
        }

        base.OnUIResLoaded();
        // ComponentStart must run before InitWealth, which writes to the labels that
        // ComponentStart finds.
        ComponentStart();
        InitWealth();
        SetResolveSetting();

        //设置背景
        _LoadTexture(_rootTransform.Find("Left/Texture1").GetComponent<UITexture>(), "Textures/UI/Base_Bg_17");
        _LoadTexture(_rootTransform.Find("Left/Texture2").GetComponent<UITexture>(), "Textures/UI/Base_Bg_16");
    }

    private void InitWealth()
    {
        PelnoTra.RolePropertyComponent props = PelnoTra.LPersistentData.props;
        if (props != null)
        {
            // The essence value is read as an int and cast to uint for display.
            uint myPurText = (uint)props.GetBaseProp<int>(RolebaseAttribute.PurpleEssence);
            WealthInitialize(myPurText);
        }
        // Starts the gain label at "+0" before anything is selected.
        SetResolveGet(0);
    }

    public void ComponentStart()
    {
        m_purpleEssence = rootTransform.FindChild("Material/Purple").GetComponent<UILabel>();
		m_getOther = rootTransform.FindChild("Material/GetOther").GetComponent<UILabel>();
        m_getOther.text = TextManager.GetText_S(TextDef.equip_resolve_tips);
        m_resolveGet = _rootTransform.Find("ResolveGet").GetComponent<UILabel>();
        m_resolveBtn = rootTransform.FindChild("ResolveBtn").gameObject;
        m_resolveIcon = _rootTransform.Find("Left/Item/Icon").gameObject;
        m_resolveIcon.SetActive(false);
        m_resolveValue = _rootTransform.Find("Left/Item/Value").GetComponent<UILabel>();
        m_resolveValue.gameObject.SetActive(false);

        // The grid component is added at runtime and given this panel before any of its click
        // handlers can fire.
        equipResolveItem = rootTransform.FindChild("EquipPanel/Item").gameObject.AddComponent<EquipResolveItem>();
        if (equipResolveItem != null)
        {
            equipResolveItem.equipResolvePanel = this;
        }
        if (m_resolveBtn != null)
        {
            UIEventListener.Get(m_resolveBtn).onClick += OnClick_Resolve;
        }
        UIEventListener _listener1 = UIEventListener.Get(rootTransform.FindChild("SelectAll").gameObject);
        _listener1.onClick += delegate(GameObject _go)
        {
            if (equipResolveItem != null)
            {
                equipResolveItem.SelectAll();
            }
        };

        UIEventListener _listener2 = UIEventListener.Get(rootTransform.Find("Setting").gameObject);
        _listener2.onClick += delegate(GameObject _go)
        {
            // Each opening subscribes SetResolveSetting to the new settings panel, so changed
            // settings are re-read into the fields SelectAll uses.
            ResolveSettingPanel.Open().OnResolveChanged += SetResolveSetting;
            //打开分解设置panel
        };
        UIEventListener _listener3_exchange = UIEventListener.Get(rootTransform.Find("ExChange").gameObject);
        _listener3_exchange.onClick += delegate(GameObject _go)
        {
            // The exchange panel opens only while the resolve menu is active; otherwise a system
            // prompt is shown.
            if (MainMenuPanel.IsMenuActive(TMenuType.Resolve))
            {
                SinglePanelMgr.sharedInstance.GetResExchangePanel(ResExchangeType.Normal);
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.zhuangbei_feijie_duihuan));
            }
        };

        // Uids of deleted goods are passed to the grid's UpdateOne so they leave the slot map and
        // the selection. DestroyBroadcast removes this handler.
        Game.Sig.goods.slot_GoodsDelete += OnGoodsUpdateOne;
    }

    //获取分解设置/重新计算分解获得值
    private void SetResolveSetting()
    {
        // Missing keys fall back to mask 3 (qualities 0 and 1) with high-power equipment excluded,
        // and the first-open key deletion makes these defaults apply.
        m_selectQuality = PlayerPrefs.GetInt("LocalSetting_AutoSelectQuality", 3);
        m_selectHightPowerEquip = (PlayerPrefs.GetInt("LocalSetting_ResolveHigthPowerEquip", 0) == 1);
    }

    private void SetName()
    {
        rootTransform.FindChild("Title").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.resource_equipResolveLabel);
        rootTransform.FindChild("ResolveBtn/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.resource_resolve);
        rootTransform.FindChild("InfoBtn/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.resource_detailedInfo);
        rootTransform.FindChild("NeedMoney/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.resource_resolveExpend);
    }

    public void SetResolveBtn(bool show)
    {
        // When nothing is selected the button is grayed out, and disabling its collider and scale
        // effect stops clicks.
        m_resolveBtn.GetComponent<UISprite>().color = show ? Color.white : Color.gray;
        m_resolveBtn.GetComponent<BoxCollider>().enabled = show;
        m_resolveBtn.GetComponent<UIButtonScale>().enabled = show;
    }

	public void SetGetOtherTip( bool isShow )
	{
		m_getOther.gameObject.SetActive( isShow );
	}

	public void SetResult( Dictionary<int, int> dic )
	{
		m_resultInfo = dic;
	}

    //分解装备获得灾厄晶
    public void SetPurpleEssence(uint value)
    {
        m_purpleEssence.text = value.ToString();
    }

    public void WealthInitialize(uint purple)
    {
        m_purpleEssence.text = purple.ToString();
    }

    public void SetResolveGet(int valse)
    {
        // Shown with a leading plus, e.g. 30 becomes "+30". The resolve action later copies this
        // text to the result value label.
        m_resolveGet.text = "+" + valse;
    }

    public void DestroyBroadcast()
    {
        Game.Sig.goods.slot_GoodsDelete -= OnGoodsUpdateOne;
    }

    void OnClick_Resolve(GameObject go)
    {
        List<EquipInfo> equips = equipResolveItem.mresolveEquip;
        // Nothing is sent for an empty selection.
        if (equips == null || equips.Count == 0)
            return;

        int maxEquipQuality = 0;
        EquipInfo forceUpEquipInfo = null;
        List<ulong> resolveUid = new List<ulong>();
        for(int i=0;i<equips.Count;++i)
        {
            resolveUid.Add(equips[i].m_uid);
            if(equips[i].m_quality > maxEquipQuality)
                maxEquipQuality = equips[i].m_quality;

            if(forceUpEquipInfo == null 
                && equips[i].equipForce > BackpackInfoManager.equipForce[Cfgequipment.GetFromDict((int)equips[i].m_id).Type]) 
                forceUpEquipInfo = equips[i];
        }
        // Sends all selected uids in one message, then shows the result icon with the gain text as
        // it stood when the request was sent.
        System.Action sendMsg = delegate()
        {
            U2GS_EquipResolve msg = new U2GS_EquipResolve();
            msg.m_equipUIDs = resolveUid;
            Network.Networker.Instance.SendMessage(msg);

            //显示灵魂特效
            m_resolveIcon.SetActive(true);
            m_resolveValue.gameObject.SetActive(true);
            m_resolveValue.text = m_resolveGet.text;
        };

        // A selection containing quality 3 or higher needs confirmation; lower-quality selections
        // are sent at once.
        if (maxEquipQuality >= 3)
        {
			string itemName = "";
			int countPram = 0;
			if( m_resultInfo != null )
			{
				// Builds "namexcount" pieces joined by commas from the non-zero totals, e.g. {a:2,
				// b:1} gives "Ax2,Bx1" with names taken from Cfgitem. countPram only flags that a
				// first piece exists.
				foreach( KeyValuePair<int, int> it in m_resultInfo )
				{
					if( 0 != it.Value )
					{
						if( 0 == countPram )
						{
							itemName = Cfgitem.Get( it.Key ).name + "x" + it.Value;
							countPram += 1;
						}
						else
						{
							itemName += ( "," + Cfgitem.Get( it.Key ).name + "x" + it.Value );
						}
					}
				}
			}

			string showStr = TextManager.GetText_S( TextDef.equip_resolve_show );
			// With no extra yields the text without a list is used; otherwise the built list fills
			// the format string.
			string text = ( countPram == 0 ) ? TextManager.GetText_S( TextDef.equip_resolve_show_noWash ): string.Format( showStr, itemName );

			ButtonInformation btn = new ButtonInformation();
			ButtonInformation btn2 = new ButtonInformation();
			btn.buttonName = TextManager.GetText_S( TextDef.C_4 );
			btn.buttonFunc = delegate()
			{
				sendMsg();
			};
			// The cancel button has no action, so cancelling sends nothing.
			btn2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
			//eg：是否确定要分解出洗练石x1, 增益道具xx个？
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, btn,btn2);
        }
        else
        {
            sendMsg();
        }
    }
    void OnGoodsUpdateOne(ulong uid)
    {
        equipResolveItem.UpdateOne(uid);
    }

    void OnClick_Info(GameObject go)
    {
        BaseTips.Instance.TipsPanelShow(equipResolveItem.ClickEquip, equipResolveItem.ClickObj);
    }

    void _LoadTexture(UITexture bgTexture, string path)
    {
        // On success the texture is assigned and recorded in m_dynaUsedTextures. If the load
        // failed or the target widget is gone, the loaded object is unloaded instead.
        TextureLoader.AsyncLoadTexture(path, (UnityEngine.Object retObject) =>
        {
            Texture2D bgTexture2D = retObject as Texture2D;
            if (bgTexture != null && bgTexture2D != null)
            {
                bgTexture.mainTexture = bgTexture2D;
                m_dynaUsedTextures.Add(bgTexture2D);
            }
            else
            {
                TextureLoader.UnloadTexture(ref bgTexture2D);
            }
        });
    }
}
