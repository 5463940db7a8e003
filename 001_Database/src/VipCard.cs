/*
 * Shows three VIP cards side by side, each with its name, remaining days or duration, price, up to
 * three effect lines and Detail and Buy buttons, all built from vip_card_eco config rows and the
 * player's VIP end-time properties. InitVipState builds every card and runs once the UI resources
 * load, then again on each character attribute change while the scene is started. Detail opens
 * VipDetailPanel with the card's config row, and Buy sends a purchase request for the matching
 * VipCard operation-activity business. Textures and effects load asynchronously, and the effects
 * are kept in per-card slots that OnPreDestroy unloads.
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

public class VipCard : UIScene
{
    /// <summary>
    /// Index i of this array and of vipNames describes card i. CheckLeftTime reads vipTime[i] as
    /// the card's end time, so both arrays must stay in step with the fixed count of 3 used by the
    /// loops.
    /// </summary>
    private RolebaseAttribute[] vipTime = new RolebaseAttribute[] { RolebaseAttribute.PriProp_Vip1, RolebaseAttribute.PriProp_Vip2, RolebaseAttribute.PriProp_Vip3 };
    private TextDef[] vipNames = new TextDef[] { TextDef.vip_card1_name, TextDef.vip_card2_name, TextDef.vip_card3_name };

    private UITexture m_title;
    private GameObject[] m_vipState;
    /// <summary>
    /// These are NGUI colour codes without brackets, placed inside "[..]" markup by InitVipState:
    /// the first for an active card, the second for one not owned or expired.
    /// </summary>
    private string activiceColor = "F6E833";
    private string defaultColor = "A6A6A6";
    /// <summary>
    /// Business entries of the VipCard activity type. The list is refreshed on every InitVipState,
    /// and OnClick_Buy searches it for the entry whose id matches the clicked card's config id.
    /// </summary>
    private List<OperationActivity.OperationActivityInfo> m_businessInfo;
    /// <summary>
    /// Each card has one slot. The load callbacks unload whatever a slot already holds before
    /// storing the new effect, so repeated InitVipState runs replace effects instead of stacking
    /// them.
    /// </summary>
    private VFXffect[] m_vipvfx = new VFXffect[3];
    private VFXffect[] m_vipvTitleVfx = new VFXffect[3];
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        m_title = rootTransform.Find("Title").GetComponent<UITexture>();
        LoadTexture(m_title, "Textures/UI/Base_Bg_68");

        // The scene root must contain children named Vip1, Vip2 and Vip3, matched to card indexes
        // 0 to 2.
        m_vipState = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            m_vipState[i] = rootTransform.Find("Vip" + (i + 1).ToString()).gameObject;
        }
        InitVipState();
    }

    protected override void OnStart()
    {
        base.OnStart();
        // This subscription is removed in OnPreDestroy. Without that removal, later attribute
        // changes would still call into a destroyed scene.
        Game.Sig.property.slot_AttributeChange_UInt64 += CharacterAttributeChanged;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        for (int i = 0; i < m_vipvTitleVfx.Length; ++i)
        {
            if (m_vipvTitleVfx[i] != null)
            {
                VFXManager.Instance.Unload(m_vipvTitleVfx[i]);
            }
        }
        for (int i = 0; i < m_vipvfx.Length; ++i)
        {
            if (m_vipvfx[i] != null)
            {
                VFXManager.Instance.Unload(m_vipvfx[i]);
            }
        }
        Game.Sig.property.slot_AttributeChange_UInt64 -= CharacterAttributeChanged;
    }

    private void LoadTexture(UITexture bgTexture, string path)
    {
        // The callback can run after the target widget is gone. If there is no target, or the
        // result is not a Texture2D, the loaded object is unloaded instead of being assigned.
        TextureLoader.AsyncLoadTexture(path, (retObject) =>
        {
            Texture2D tex = retObject as Texture2D;
            if (bgTexture != null && tex != null)
            {
                bgTexture.mainTexture = tex;
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        });
    }

    /// <summary>
    /// This can run many times: from OnUIResLoaded and again on each attribute change. Every run
    /// overwrites labels, listener parameters and click handlers rather than adding to them.
    /// </summary>
    private void InitVipState()
    {
        m_businessInfo = OperationActivity.OperationActivityManager.Instance.GetDataByType(OperationActivity.OperationActivityType.VipCard);
        for (int i = 0; i < 3; i++)
        {
            GameObject go = m_vipState[i];
            UITexture bg = go.transform.Find("BG").GetComponent<UITexture>();
            LoadTexture(bg, "Textures/UI/Base_Bg_" + (64 + i).ToString());
            UITexture icon = go.transform.Find("Icon").GetComponent<UITexture>();
            LoadTexture(icon, "Textures/UI/Base_Bg_" + (64 + i).ToString() + "_3");

            // Card i uses config id i + 50001; for example, the third card (i = 2) reads 50003.
            // OnClick_Buy compares business ids against this id, and VipDetailPanel subtracts
            // 50001 to get the index back.
            Database.Cfgvip_card_eco eco = Database.Cfgvip_card_eco.Get(i + 50001);

            int day = 0;
            bool activeVipCard = CheckLeftTime(i, out day);

            string col = activeVipCard ? activiceColor : defaultColor;
            // An active card shows its remaining whole days from CheckLeftTime. An inactive card
            // shows the duration eco.day that a purchase would grant.
            string leftDay = activeVipCard ? string.Format(TextManager.GetText_S(TextDef.vip_card_using), day) : string.Format(TextManager.GetText_S(TextDef.vip_card_day_effect), eco.day);

            // In the NGUI markup the name is always gray, and the status part takes the active or
            // default colour.
            go.transform.Find("Name").GetComponent<UILabel>().text = "[A6A6A6]" + TextManager.GetText_S(vipNames[i]) + "[-][" + col + "]" + leftDay + "[-]";
            go.transform.Find("Tips").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.vip_card_worth), eco.price);

            // Each card has exactly three rows, lab0 to lab2. A row past the end of vip_card_des,
            // or one whose effect id is unknown, is set to empty, which also clears text left from
            // an earlier run.
            for (int j = 0; j < 3; j++)
            {
                string desText = "";
                if (eco.vip_card_des.Length <=j)
                {
                    go.transform.Find("Info/lab" + j.ToString()).GetComponent<UILabel>().text = desText;
                    continue;
                }

                Database.Cfgvip_card_effect effect = Welfare.WelfareManager.Instance.GetVipCardEffect(eco.vip_card_des[j]);
                if (effect == null)
                {
                    go.transform.Find("Info/lab" + j.ToString()).GetComponent<UILabel>().text = desText;
                    continue;
                }

                // A value of 0 shows des as it is, and 1 puts Param1 into its placeholder. Any
                // other value shows Param1 as a percentage above 1: a Param1 of 2 gives "100%".
                if (effect.is_num_show == 0)
                {
                    desText = effect.des;
                }
                else if (effect.is_num_show == 1)
                {
                    desText = string.Format(effect.des, effect.Param1);
                }
                else
                {
                    desText = string.Format(effect.des, ((effect.Param1 - 1) * 100) + "%");
                }

                go.transform.Find("Info/lab" + j.ToString()).GetComponent<UILabel>().text = desText;
            }

            go.transform.Find("Detail/label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.vip_card_detail);
            // The config row is stored on the button's listener so that OnClick_Detatil and
            // OnClick_Buy can read it back without an index.
            UIEventListener.Get(go.transform.Find("Detail").gameObject).parameter = eco;
            UIEventListener.Get(go.transform.Find("Detail").gameObject).onClick = OnClick_Detatil;

            go.transform.Find("Buy/label").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.vip_card_buy), eco.rmb);
            UIEventListener.Get(go.transform.Find("Buy").gameObject).parameter = eco;
            UIEventListener.Get(go.transform.Find("Buy").gameObject).onClick = OnClick_Buy;

            // The card index is passed through so the callback can store the effect in that card's
            // slot. The title effect is loaded only while the card is active.
            LoadVFX("VFX/ui/vfx_25_208", go.transform.Find("Buy/VFX"), go.transform.Find("Buy/bg").GetComponent<UISprite>(), i);
            if (activeVipCard)
            {
                LoadTitleVFX("VFX/ui/vfx_25_210", go.transform.Find("VFXTrans"), go.transform.Find("BG").GetComponent<UITexture>(), i);
            }
        }
    }

    private void LoadVFX(string vfxpath, Transform trans, UISprite spri, int index)
    {
        // The trailing arguments trans, spri and index come back in arrobj in that order, which
        // the casts rely on. The effect is parented to trans, scaled to 80 and given a render
        // queue relative to the button's background sprite so that it draws with that sprite.
        VFXManager.Instance.LoadVFX<VFXffect>(vfxpath, false, (vfx, arrobj) =>
        {
            if(m_vipvfx[(int)arrobj[2]] != null)
            {
                VFXManager.Instance.Unload(m_vipvfx[(int)arrobj[2]]);
            }
            if (vfx != null && this != null)
            {
                vfx.transform.parent = arrobj[0] as Transform;
                Common.UnityUtils.SetLayerRecursively(vfx.transform, (arrobj[0] as Transform).gameObject.layer);
                vfx.transform.localPosition = Vector3.zero;
                vfx.ResetScale();
                vfx.transform.localScale = Vector3.one * 80;
                m_vipvfx[(int)arrobj[2]] = vfx;
                UIVFXRenderQueue.SetUIVFXRenderQueue(vfx, arrobj[1] as UISprite, true);
            }
        }, trans, spri, index);
    }
    /// <summary>
    /// This mirrors LoadVFX, but uses the title slots and orders rendering against the card's
    /// background texture instead of a sprite.
    /// </summary>
    private void LoadTitleVFX(string vfxpath, Transform trans, UITexture spri, int index)
    {
        VFXManager.Instance.LoadVFX<VFXffect>(vfxpath, false, (vfx, arrobj) =>
        {
            if (m_vipvTitleVfx[(int)arrobj[2]] != null)
            {
                VFXManager.Instance.Unload(m_vipvTitleVfx[(int)arrobj[2]]);
            }
            if (vfx != null && this != null)
            {
                vfx.transform.parent = arrobj[0] as Transform;
                Common.UnityUtils.SetLayerRecursively(vfx.transform, (arrobj[0] as Transform).gameObject.layer);
                vfx.transform.localPosition = Vector3.zero;
                vfx.ResetScale();
                vfx.transform.localScale = Vector3.one * 80;
                m_vipvTitleVfx[(int)arrobj[2]] = vfx;
                UIVFXRenderQueue.SetUIVFXRenderQueue(vfx, arrobj[1] as UITexture, true);
            }
        }, trans, spri, index);
    }
    private bool CheckLeftTime(int type, out int leftDay)
    {
        leftDay = 0;
        // A value of 0 means the card has no end time, so it is treated as inactive. Otherwise the
        // value is compared with the current server time and divided by 86400, so both are in
        // seconds.
        long preEnd = (long)(PelnoTra.LPersistentData.props.GetBaseProp<ulong>(vipTime[type]));
        if (preEnd > 0)
        {
            long curServerTime = (long)GameTime.GetCurServeTime;
            long leftTime = preEnd - curServerTime;
            if (leftTime <= 0)
            {
                return false;
            }

            // Integer division already floors here. For example, 200000 seconds left gives 2 days,
            // and anything under 86400 seconds shows 0 days while still counting as active.
            leftDay = Mathf.FloorToInt(leftTime / (24 * 60 * 60));
            return true;
        }
        return false;
    }

    private void OnClick_Detatil(GameObject go)
    {
        VipDetailPanel.Open(UIEventListener.Get(go).parameter as Database.Cfgvip_card_eco);
    }

    private void OnClick_Buy(GameObject go)
    {
        Database.Cfgvip_card_eco eco = UIEventListener.Get(go).parameter as Database.Cfgvip_card_eco;
        // The list is set by InitVipState. If no business id matches the card's config id, no
        // request is sent.
        if (m_businessInfo == null)
        {
            return;
        }
        Business business = null;
        for (int i = 0; i < m_businessInfo.Count; i++)
        {
            if (m_businessInfo[i].business.m_id == eco.id)
            {
                business = m_businessInfo[i].business;
                break;
            }
        }
        if (business != null)
        {
            OperationActivity.OperationActivityManager.Instance.RequstBuy(business);
        }
    }

    /// <summary>
    /// Any attribute change, not only a VIP one, rebuilds all three cards and refreshes the daily
    /// list, the secret shop refresh state and the treasure house VIP card for whichever of those
    /// panels are open.
    /// </summary>
    private void CharacterAttributeChanged(PelnoTra.Character character, RolebaseAttribute type, ulong value)
    {
        InitVipState();
        NewDailyPanel dailyPanel = UIManager.Instance.FindUISceneByType<NewDailyPanel>();
        if (dailyPanel && dailyPanel.dailyListPanel != null)
            dailyPanel.dailyListPanel.UpdateList();

        NewShopPanel shopPanel = UIManager.Instance.FindUISceneByType<NewShopPanel>();
        if (shopPanel && shopPanel.m_SecretShop != null)
            shopPanel.m_SecretShop.UpdateManualRefresh();

        TreasurehousePanel tpanel = UIManager.Instance.FindUISceneByType<TreasurehousePanel>();
        if(tpanel)
            tpanel.UpdateVipCard(true);

    }
}
