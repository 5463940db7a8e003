/*
 * Shows a horizontally paged list of VIP levels, together with the local player's current level
 * and progress toward the next one. Once resources load, it wires the buttons and subscribes to
 * attribute changes. It then loads background textures asynchronously and clones one template
 * entry per level config row, with entries spaced 450 units apart. RefreshPanel fills the top bar
 * from VipManager's level and springs the list to that level's entry. The Left and Right buttons
 * step the list one entry width at a time. The attribute subscription made on load is removed in
 * OnPreDestroy.
 */
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using PelnoTra;
using Database;
using Game;
using Locale;
using Common;

public class VipPanel : UIScene
{
    const string msr_npcBGTexturePath = "Textures/Image_instance/Image_instance_109";
    const string none_npcBGTexturePath = "Textures/Image_npc/NpcShow_4000_3";
    /// <summary>
    /// Serves both as the spacing between cloned entries and as the paging step in SetPanelPos, so
    /// changing it moves layout and paging together.
    /// </summary>
    const int itemWidth = 450;

    /// <summary>
    /// Selects the target that SetPanelPos computes: the current level's entry, or one entry left
    /// or right of the visible clip center.
    /// </summary>
    enum SetPanel
    {
        Cur,
        Left,
        Right,
    }

    /// <summary>
    /// Reactivates an existing instance if one is found instead of opening a second copy; otherwise
    /// it loads the prefab.
    /// </summary>
    public static VipPanel Open()
    {
        VipPanel panel = UIManager.Instance.FindUISceneByType<VipPanel>(false);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<VipPanel>("UI/Panel/VipRewardPanel/VipPanel", true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    /// <summary>
    /// Does nothing when no instance exists.
    /// </summary>
    public static void Close()
    {
        VipPanel panel = UIManager.Instance.FindUISceneByType<VipPanel>(false);
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel, true);
        }
    }

    /// <summary>
    /// Set by RefreshPanel and read by SetPanelPos as an entry index, so it must be refreshed
    /// before the Cur case runs.
    /// </summary>
    int curVipLv = 0;
    Transform offset;
    UILabel m_curVipName;
    UILabel m_moneyTips;
    UILabel m_barValue;
    UISprite m_barSpr;
    UIPanel m_uiPanel;
    SpringPanel m_springPanel;
    UIScrollView m_scrollView;

    /// <summary>
    /// The lookups come first because RefreshPanel at the end writes to these labels and drives the
    /// spring panel.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        offset = rootTransform.Find("Anchor/Offset");
        Transform topInfo = offset.FindChild("TopInfo");
        m_curVipName = topInfo.FindChild("CurName").GetComponent<UILabel>();
        m_moneyTips = topInfo.FindChild("MoneyTip").GetComponent<UILabel>();
        m_barSpr = topInfo.FindChild("Bar").GetComponent<UISprite>();
        m_barValue = topInfo.FindChild("Bar/Value").GetComponent<UILabel>();

        Transform vipInfo = offset.FindChild("VIPInfo");
        Transform vipList = vipInfo.FindChild("InfoList");
        m_uiPanel = vipList.GetComponent<UIPanel>();
        // The list object carries a SpringPanel for animated moves and a UIScrollView whose bounds
        // clamp Left and Right paging.
        m_springPanel = UnityUtils.RequireComponent<SpringPanel>(vipList.gameObject);
        m_scrollView = UnityUtils.RequireComponent<UIScrollView>(vipList.gameObject);

        UIEventListener.Get(topInfo.FindChild("RechargeButton").gameObject).onClick = delegate(GameObject _go)
        {
            RechargeData.RequstBuy("", TRechargeType.cash, true);
        };

        UIEventListener.Get(offset.FindChild("Close_Button").gameObject).onClick = delegate(GameObject _go)
        {
            UIManager.Instance.CloseScene(this, true);
        };

        UIEventListener.Get(vipInfo.FindChild("Left").gameObject).onClick += OnClick_Left;
        UIEventListener.Get(vipInfo.FindChild("Right").gameObject).onClick += OnClick_Right;

        // Any int attribute change on the local player triggers a full refresh of the top bar and
        // list position.
        Sig.property.slot_AttributeChange_int += OnReputationChange;

        InitBgPic();
        InitVIPInfoList(vipInfo);

        RefreshPanel();
    }
   

    protected override void OnPreDestroy()
    {
        Sig.property.slot_AttributeChange_int -= OnReputationChange;
    }

    void InitBgPic()
    {
        VipPanel panel = this;
        // The panel reference is captured so the callback can hand the texture back to
        // TextureLoader instead of keeping it when the check fails; kept textures go into the
        // inherited m_dynaUsedTextures list.
        TextureLoader.AsyncLoadTexture(msr_npcBGTexturePath, retObject =>
        {
            Texture2D atlas = retObject as Texture2D;
            if (panel != null)
            {
                UITexture texture = offset.FindChild("TextureBG").GetComponent<UITexture>();
                if (texture != null && atlas != null)
                {
                    texture.mainTexture = atlas;
                }
                m_dynaUsedTextures.Add(atlas);
            }
            else
            {
                TextureLoader.UnloadTexture(ref atlas);
            }

        }, 0);
    }

    /// <summary>
    /// Uses the same load pattern as InitBgPic, but targets the Bg child of one entry's FirstPrompt
    /// and also checks that the transform still exists.
    /// </summary>
    void InitFirstPromptBg(Transform trs)
    {
        VipPanel panel = this;
        TextureLoader.AsyncLoadTexture(none_npcBGTexturePath, retObject =>
        {
            Texture2D atlas = retObject as Texture2D;
            if (panel != null && trs != null)
            {
                UITexture texture = trs.FindChild("Bg").GetComponent<UITexture>();
                if (texture != null && atlas != null)
                {
                    texture.mainTexture = atlas;
                }
                m_dynaUsedTextures.Add(atlas);
            }
            else
            {
                TextureLoader.UnloadTexture(ref atlas);
            }
        }, 0);
    }

    /// <summary>
    /// The template Info entry is filled in place on each pass and then cloned, so each clone takes
    /// the template's text at that moment. The template is hidden at the end so that only the
    /// clones show.
    /// </summary>
    void InitVIPInfoList(Transform vipInfoTrs)
    {
        GameObject grid = vipInfoTrs.FindChild("InfoList/Infos").gameObject;
        Transform tfInfo = vipInfoTrs.FindChild("InfoList/Infos/Info");
        GameObject info = tfInfo.gameObject;

        Cfgknighted_level[] vipInfoArr = Cfgknighted_level.GetAll();
        if (vipInfoArr != null)
        {
            int index = 0;
            StringBuilder strBulider = StringUtils.newStringBuilder;
            // Both prompts are hidden on the template so that every clone starts with neither
            // visible.
            tfInfo.FindChild("FirstPrompt").gameObject.SetActive(false);
            tfInfo.FindChild("LastPrompt").gameObject.SetActive(false);
            UILabel tit = tfInfo.FindChild("Name").GetComponent<UILabel>();
            UILabel txt = tfInfo.FindChild("Power/List/Desc").GetComponent<UILabel>();
            UIScrollView powerList = tfInfo.FindChild("Power/List").GetComponent<UIScrollView>();
            string buffTitle = TextManager.GetText_S(TextDef.vip_buffTittle);
            // index counts only the clones actually created, so null rows leave no gap; rows A,
            // null, B put A at x=0 and B at x=450.
            for (int i = 0; i < vipInfoArr.Length; i++)
            {
                Cfgknighted_level vipInfo = vipInfoArr[i];
                if (vipInfo != null)
                {
                    // The shared builder is cleared for each row.
                    strBulider.Length = 0;
                    tit.text = vipInfo.txt;
                    strBulider.AppendLine(buffTitle);
                    strBulider.AppendLine("[ff9900]" + vipInfo.vip_buff_explain + "[-]");
                    strBulider.AppendLine();
                    Dictionary<int, int> powerMap = Singleton<VipManager>.Instance.GetPowerLevel(vipInfoArr[i].level);
                    int powerLv = 0;
                    foreach (var kv in powerMap)
                    {
                        Cfgvip_power vipPower = Cfgvip_power.Get(kv.Key, kv.Value);
                        if (vipPower != null)
                        {
                            powerLv += 1;
                            strBulider.Append(powerLv);
                            strBulider.Append(".");
                            strBulider.AppendLine(vipPower.txt);
                        }
                    }

                    // A row with a negative id or empty text hides the description and shows
                    // FirstPrompt for a negative id, otherwise LastPrompt.
                    bool isPromptInfo = GetPromptStr(vipInfo);
                    txt.text = strBulider.ToString();
                    txt.enabled = isPromptInfo;
                    // Resets the template's description scroll before cloning, so clones start
                    // unscrolled.
                    powerList.ResetPosition();
                    GameObject go = NGUITools.AddChild(grid, info);
                    if (go != null)
                    {
                        if (!isPromptInfo)
                        {
                            if (vipInfo.id < 0)
                            {
                                Transform tf = go.transform.FindChild("FirstPrompt");
                                tf.gameObject.SetActive(true);
                                InitFirstPromptBg(tf);
                            }
                            else
                            {
                                go.transform.FindChild("LastPrompt").gameObject.SetActive(true);
                            }
                        }

                        AddVIPGoods(vipInfo, go);

                        go.transform.localPosition = new Vector3(itemWidth * index, 0f, 0f); ;
                        index++;
                    }
                }
            }
        }
        info.SetActive(false);
    }

    /// <summary>
    /// Returns true for null input; returns false only for a negative id or empty text.
    /// </summary>
    bool GetPromptStr(Cfgknighted_level info)
    {
        if(info != null)
        {
            if(info.id < 0 || string.IsNullOrEmpty(info.txt))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Reward icons go 95 units apart in the entry's grid, counting only the items that were
    /// created. Null or empty Rewards add nothing.
    /// </summary>
    void AddVIPGoods(Cfgknighted_level knight, GameObject go)
    {
        int count = (knight.Rewards == null ? 0 : knight.Rewards.Length);
        if (count <= 0)
        {
            return;
        }
        int index = 0;
        GameObject grid = go.transform.FindChild("Reward/List/Grid").gameObject;

        for (int i = 0; i < count; i++)
        {
            GameObject itemObj = ItemSet.SetTipsItem(grid, knight.Rewards[i].id, (uint)knight.Rewards[i].number, true, true, false);

            if (itemObj != null)
            {
                itemObj.transform.localPosition = new Vector3(95 * index, 0f, 0f);
                // Lets a drag that starts on an item still scroll the list.
                itemObj.AddComponent<UIDragScrollView>();
                index++;
            }
        }
    }

    void OnReputationChange(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character != null && character.IsLocalPlayer())
        {
            RefreshPanel();
        }
    }

    /// <summary>
    /// Level 0 maps to config id -1 for the current row, while the next row is always level+1;
    /// level 0 reads ids -1 and 1, and level 3 reads 3 and 4. If either row is missing, the labels
    /// keep their old values, but the list still moves.
    /// </summary>
    void RefreshPanel()
    {
        curVipLv = Singleton<VipManager>.Instance.VipLevel;
        Cfgknighted_level nextVipInfo = Cfgknighted_level.Get(curVipLv + 1);
        Cfgknighted_level curVipInfo = Cfgknighted_level.Get(curVipLv == 0 ? -1: curVipLv);

        if (curVipInfo != null && nextVipInfo != null)
        {
            m_curVipName.text = curVipInfo.txt;
            // Empty next-level text marks the max level, which shows a full bar and Max.
            if (!string.IsNullOrEmpty(nextVipInfo.txt))
            {
                int curPoint = 0;
                if (LPersistentData.props != null)
                {
                    curPoint = 0;
                }

                // Progress is measured from the current threshold. With points 150, current exp
                // 100 and next exp 300, the bar reads 50/200 at fill 0.25 and the tip shows 150.
                int curValue = curPoint - curVipInfo.exp;
                int maxValue = nextVipInfo.exp - curVipInfo.exp;
                m_moneyTips.text = string.Format(TextManager.GetText_S(TextDef.vip_nextPrompt), nextVipInfo.exp - curPoint);
                m_barSpr.fillAmount = (float)curValue / (float)maxValue;
                m_barValue.text = string.Format("{0}/{1}", curValue, maxValue);
            }
            else
            {
                m_moneyTips.text = TextManager.GetText_S(TextDef.vip_maxPrompt);
                m_barSpr.fillAmount = 1;
                m_barValue.text = "Max";
            }
        }

        SetPanelPos(SetPanel.Cur);
    }

    void OnClick_Left(GameObject go)
    {
        SetPanelPos(SetPanel.Left);
    }

    void OnClick_Right(GameObject go)
    {
        SetPanelPos(SetPanel.Right);
    }

    /// <summary>
    /// The target x is negated because content moves left to reveal entries further right. Cur at
    /// level 2 gives 900, so the target is -900.
    /// </summary>
    void SetPanelPos(SetPanel type)
    {
        float curx = 0f;
        switch(type)
        {
            case SetPanel.Cur:
                curx = (curVipLv* itemWidth);
            break;
            case SetPanel.Left:
                // The clip center is converted to an entry index, stepped, truncated and scaled
                // back; a center of 1000 gives 2.22-1, truncated to 1, so x=450.
                curx = (int)(m_uiPanel.finalClipRegion.x / itemWidth - 1) * itemWidth;
                float minx = m_scrollView.bounds.min.x;
                // A target past the left content bound is replaced by one entry inside that bound.
                curx = curx < minx ? minx + itemWidth : curx;
                break;
            case SetPanel.Right:
                // A center of 1000 gives 3.22, truncated to 3, so x=1350; targets past the right
                // bound are pulled back one entry.
                curx = (int)(m_uiPanel.finalClipRegion.x / itemWidth + 1) * itemWidth;
                float maxx = m_scrollView.bounds.max.x;
                curx = curx > maxx ? maxx - itemWidth : curx;
                break;
        }

        m_springPanel.target = new Vector3(-curx, 0f, 0f);
        // Enabling the spring starts the animation toward the new target.
        m_springPanel.enabled = true;
    }
}
