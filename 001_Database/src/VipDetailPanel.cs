/*
 * Shows the detail view of one VIP card: a title, background and icon chosen by the card's config
 * id, plus one row per effect, each copied from a hidden template row. Open reuses an open
 * instance or creates one, then calls SetData. Both SetData and OnUIResLoaded call Init, and Init
 * draws only once the resources have loaded and data has been set, so the panel renders whichever
 * of the two happens last.
 */
using UnityEngine;
using Config;
using Common;
using System.Collections.Generic;
using Welfare;
using Network;
using Network.Messages;
using Locale;
using PelroTo;

public class VipDetailPanel : UIScene {

    /// <summary>
    /// The four arrays are indexed by config id minus 50001, so their order must follow the card
    /// ids.
    /// </summary>
    private string[] vipNames = new string[] { "Base_Bg_64_2", "Base_Bg_65_2", "Base_Bg_66_2" };
    private string[] iconName = new string[] { "Base_Bg_64_3", "Base_Bg_65_3", "Base_Bg_66_3" };
    private string[] CrownName = new string[] { "Crown_0", "Crown_1", "Crown_2" };
    private string[] BgName = new string[] { "Base_Bg_64_1", "Base_Bg_65_1", "Base_Bg_66_1" };

    private Transform m_offset;
    private UITexture m_icon;
    private UITexture m_title;
    private UILabel m_detail;
    private Transform m_list;
    private GameObject m_clone;
    private GameObject m_closeBtn;

    private Database.Cfgvip_card_eco eco;
    
    /// <summary>
    /// This is true only after SetData. Init needs both this flag and hasLoaded before it draws.
    /// </summary>
    bool setData;

    private VFXffect m_btnVfx;
    /// <summary>
    /// If the panel already exists it is reactivated instead of being opened again, and the new
    /// config row then replaces the displayed card.
    /// </summary>
    public static VipDetailPanel Open(Database.Cfgvip_card_eco info)
    {
        VipDetailPanel panel = UIManager.Instance.FindUISceneByType<VipDetailPanel>();
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<VipDetailPanel>("UI/Panel/WelfarePanel/VipDetailPanel", false, true);
        }
        else
        {
            panel.rootGameObject.SetActive(true);
        }

        panel.SetData(info);

        return panel;
    }

    public static void Close()
    {
        VipDetailPanel panel = UIManager.Instance.FindUISceneByType<VipDetailPanel>();
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel, true);
        }
    }

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        m_offset = _rootTransform.FindChild("Anchor/Offset");
        m_icon = m_offset.Find("Icon").GetComponent<UITexture>();
        m_title = m_offset.Find("Title").GetComponent<UITexture>();
        m_detail = m_offset.Find("Detail").GetComponent<UILabel>();
        m_list = m_offset.Find("List");
        m_clone = m_offset.Find("List/tmp").gameObject;
        m_closeBtn = m_offset.Find("ButtonClose").gameObject;

        _LoadTexture(m_offset.Find("BG2").GetComponent<UITexture>(), "Base_Bg_92");

        // When SetData ran before the resources finished loading, eco is already set and this call
        // is the one that draws the panel.
        Init(eco);

        LoadVFX(m_closeBtn.transform);
    }

    protected override void OnStart()
    {
        base.OnStart();
        m_detail.text = TextManager.GetText_S(TextDef.vip_card_detail);
        m_clone.SetActive(false);
        UIEventListener.Get(m_closeBtn).onClick = OnClick_Close;

    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
    }

    public void SetData(Database.Cfgvip_card_eco info)
    {
        eco = info;
        setData = true;
        Init(eco);
    }

    void Init(Database.Cfgvip_card_eco info)
    {
        if(info == null) { return; }
        // hasClosed stops drawing into a panel that has already been closed.
        if (!hasLoaded || !setData || hasClosed)
            return;

        // For example, id 50002 gives index 1, which picks Base_Bg_65_2, Base_Bg_65_1,
        // Base_Bg_65_3 and the sprite Crown_1.
        int index = info.id - 50001;
        _LoadTexture(m_title, vipNames[index]);
        _LoadTexture(m_offset.Find("BG").GetComponent<UITexture>(), BgName[index]);
        _LoadTexture(m_icon, iconName[index]);

        // Existing rows are cleared on every Init before new rows are added, so reopening with
        // new data replaces the list. Rendering stops at the first unknown effect id.
        for (int c = m_list.childCount - 1; c >= 0; c--)
        {
            GameObject child = m_list.GetChild(c).gameObject;
            // The template row lives under List, so it is skipped while clearing to keep it
            // available for cloning.
            if (child != m_clone)
            {
                GameObject.Destroy(child);
            }
        }
        for (int i = 0; i < info.vip_card_des.Length; i++)
        {
            int effectId = info.vip_card_des[i];
            Database.Cfgvip_card_effect effect = Welfare.WelfareManager.Instance.GetVipCardEffect(effectId);
            string desText = "";
            
            if (effect == null) { return; }
            if (effect.is_num_show == 0)
            {
                desText += effect.des;
            }
            else if (effect.is_num_show == 1)
            {
                desText += string.Format(effect.des, effect.Param1);
            }
            else
            {
                // A Param1 of 2 gives "100%", the same formatting VipCard uses for its rows.
                desText += string.Format(effect.des, ((effect.Param1 - 1) * 100) + "%");
            }

            // The template is hidden in OnStart, so each copy must be activated explicitly.
            GameObject go =  NGUITools.AddChild(m_list.gameObject, m_clone);
            go.SetActive(true);
            go.GetComponent<UILabel>().text = desText;
            go.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = CrownName[index];
        }
    }

    void _LoadTexture(UITexture bgTexture, string path)
    {
        TextureLoader.AsyncLoadTexture("Textures/UI/" + path,
            (retObject) =>
            {
                Texture2D tex = retObject as Texture2D;
                if (bgTexture != null && tex != null)
                {
                    bgTexture.mainTexture = tex;
                    // Textures assigned here are also recorded in the base class list
                    // m_dynaUsedTextures.
                    m_dynaUsedTextures.Add(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
            }
        );
    }

    private void LoadVFX(Transform trans)
    {
        VFXManager.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_208", false, (vfx, arrobj) =>
        {
            // An earlier effect is unloaded first, so only one close-button effect is kept.
            if (m_btnVfx != null)
            {
                VFXManager.Instance.Unload(m_btnVfx);
            }
            if (vfx != null && this != null)
            {
                vfx.transform.parent = arrobj[0] as Transform;
                Common.UnityUtils.SetLayerRecursively(vfx.transform, (arrobj[0] as Transform).gameObject.layer);
                vfx.transform.localPosition = Vector3.zero;
                vfx.ResetScale();
                vfx.transform.localScale = Vector3.one * 80;
                m_btnVfx = vfx;
                // The render queue is set relative to the UISprite on the close button that the
                // effect is parented to.
                UIVFXRenderQueue.SetUIVFXRenderQueue(vfx, (arrobj[0] as Transform).GetComponent<UISprite>(), true);
            }
        }, trans);
    }
    private void OnClick_Close(GameObject go)
    {
        Close();
    }
}
