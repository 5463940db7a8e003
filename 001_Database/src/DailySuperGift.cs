/*
 * Shows the daily gift activity: one row per DailyGift business, with its reward items and a buy
 * button, plus a free daily gold gift icon. Init builds rows from the manager's data sorted by
 * business id, reusing rows named by index and hiding leftovers. The claim counts in activityNum
 * decide whether each buy button is enabled. Manager events either rebuild all rows or refresh a
 * single button, and a GameTime entry at 04:00:03 requests fresh business info. Clicking the free
 * gift sends a request, and the acknowledgement handler shows the gold reward and switches the
 * icon to its claimed state. OnPreDestroy releases the subscriptions, the timer, the message
 * binding and the tracked effects.
 */
using System;
using Common;
using Database;
using Goods;
using Locale;
using Network;
using Network.Messages;
using OperationActivity;
using System.Collections.Generic;
using UI;
using UICommon;
using UnityEngine;
using Welfare;

public class DailySuperGift : UIScene
{

    GameObject itemTmp;

    GameObject tmp;

    UIGrid grid;

    UITexture texture;

    /// <summary>
    /// Claim counts per business id from the server. While null, SetBtnState treats every button as
    /// available.
    /// </summary>
    List<ActivityNum> activityNum;

    OperationActivityManager mgr;

    const string texturePath = "Textures/Recharge/Recharge_Title_2";
    /// <summary>
    /// Effects loaded with needCashVfx set; UnLoadAllVfx releases them.
    /// </summary>
    List<VFXBase> vfxBase = new List<VFXBase>();

    UISprite dailyAward;

    Animation dailyAwardAni;

    GameObject dailyAwardGet;

    UITexture m_lowestTip;

    /// <summary>
    /// Routes the free gift acknowledgement to OnNetMessage; disposed in OnPreDestroy.
    /// </summary>
    NetMessageReg m_msgReg;

    /// <summary>
    /// The first Init uses whatever activityNum was set beforehand, possibly through
    /// SetActivityNum. The event handlers are attached only after that first build.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        mgr = OperationActivityManager.Instance;

        itemTmp = rootTransform.Find("itemTmp").gameObject;
        tmp = rootTransform.Find("tmp").gameObject;
        grid = rootTransform.Find("panel/grid").GetComponent<UIGrid>();
        texture = rootTransform.Find("texture").GetComponent<UITexture>();

        dailyAward = rootTransform.Find("dailyAward").GetComponent<UISprite>();
        dailyAwardAni = dailyAward.GetComponent<Animation>();
        UIEventListener.Get(dailyAward.gameObject).onClick = ClickDailyAward;

        dailyAwardGet = (rootTransform.FindChild("AwardGet")).gameObject;
        m_lowestTip = ((rootTransform.FindChild("LowestTip")).GetComponent<UITexture>());
        LoadTexture("Textures/Recharge/Recharge_Day_1", m_lowestTip);
        LoadTexture("Textures/Recharge/Recharge_Day_2", dailyAwardGet.GetComponent<UITexture>());
        LoadTexture(texturePath, texture);

        Init(activityNum);
        OperationActivityManager.Instance.OnPlayerBusinessInfoBack += UpdateUI;
        OperationActivityManager.Instance.OnActivitySuccessBack += UpdateButton;

        // The time string must match the one passed to RemoveFunc in OnPreDestroy, or the entry is
        // not removed.
        GameTime.AddFunc(ActionType.DailySuperGift, () =>
        {
            OperationActivityManager.Instance.RequestBusinessInfo(OperationActivityType.DailyGift);
        }, "04:00:03");

        UpdateDailyAwardBtn();

        m_msgReg = new NetMessageReg(
            NetMessageReg.Bind<GS2U_BusinessSupperGift_Ack>(OnNetMessage));
    }

    /// <summary>
    /// The manager null check lets teardown run even after the manager has been destroyed.
    /// </summary>
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        if (OperationActivityManager.Instance != null)
        {
            OperationActivityManager.Instance.OnPlayerBusinessInfoBack -= UpdateUI;
            OperationActivityManager.Instance.OnActivitySuccessBack -= UpdateButton;
        }
        GameTime.RemoveFunc(ActionType.DailySuperGift, "04:00:03");
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
        }
        m_msgReg = null;
        UnLoadAllVfx();
    }

    /// <summary>
    /// Ignores other activity types. It stores the new counts and rebuilds every row with them.
    /// </summary>
    void UpdateUI(OperationActivityType type, GS2U_BusinessPlayerInfo info)
    {
        if (type == OperationActivityType.DailyGift && info != null)
        {
            activityNum = info.m_claimNum;
            Init(info.m_claimNum);
        }
    }

    /// <summary>
    /// Refreshes only the button whose stored id equals the purchased business id.
    /// </summary>
    void UpdateButton(OperationActivityType type, GS2U_RechargeSuccess msg)
    {
        if (type == OperationActivityType.DailyGift && msg != null)
        {
            UpdateBtnState((int)msg.m_id);
        }
    }

    /// <summary>
    /// Stores the counts without rebuilding; they take effect at the next Init.
    /// </summary>
    public void SetActivityNum(List<ActivityNum> num)
    {
        activityNum = num;
    }

    /// <summary>
    /// Rows are looked up by the name "0", "1", and so on, and created from tmp only when missing,
    /// so repeated calls reuse them. Sort reorders the manager's own list in place. For example, if
    /// a previous build made 3 rows and now there are 2, ResetGrid hides row "2".
    /// </summary>
    public void Init(List<ActivityNum> num)
    {
        activityNum = num;
        if (mgr.GetDataByType(OperationActivityType.DailyGift) == null)
        {
            return;
        }
        List<OperationActivityInfo> infoList = mgr.GetDataByType(OperationActivityType.DailyGift);
        if (infoList == null)
        {
            return;
        }
        infoList.Sort(SortItem);
        Transform activityFrame = null;
        OperationActivityInfo info;
        GameObject button = null;
        for (int i = 0; i < infoList.Count; i++)
        {
            info = infoList[i];
            activityFrame = grid.transform.Find(i.ToString());
            if (activityFrame == null)
            {
                activityFrame = NGUITools.AddChild(grid.gameObject, tmp).transform;
                activityFrame.name = i.ToString();
            }
            // A reused row may have been hidden by an earlier, shorter list.
            activityFrame.gameObject.SetActive(true);

            activityFrame.Find("name").GetComponent<UILabel>().text = info.business.m_name;
            activityFrame.Find("desc").GetComponent<UILabel>().text = info.business.m_des;
            activityFrame.Find("tips").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.bussiness_everyday_limit);
            CreatItem(activityFrame.Find("panel/grid").GetComponent<UIGrid>(), info.itemList);

            button = activityFrame.Find("btn").gameObject;
            
            // The button label is the localized buy text formatted with the business's claim
            // money.
            activityFrame.Find("btn/value").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.vip_card_buy), info.business.m_claimMoney);
            // The business id is stored as a string; SetBtnState, UpdateBtnState and ClickBuy
            // parse it back.
            UICustomDataHolder.Get(button).data = info.business.m_id.ToString();
            UIEventListener.Get(button).onClick = ClickBuy;
            SetBtnState(button);
        }
        ResetGrid(grid, infoList.Count);
    }

    /// <summary>
    /// Ascending by business id, so row i always holds the i-th smallest id.
    /// </summary>
    int SortItem(OperationActivityInfo o1, OperationActivityInfo o2)
    {
        return o1.business.m_id.CompareTo(o2.business.m_id);
    }

    /// <summary>
    /// 点击每日礼包
    /// </summary>
    /// <param name="obj"></param>
    void ClickDailyAward(GameObject obj)
    {
        // The request carries no fields. The icon changes only when the acknowledgement reaches
        // OnNetMessage.
        U2GS_BusinessSupperGift_Request req = new U2GS_BusinessSupperGift_Request();
        Networker.Instance.SendMessage(req);
    }
    /// <summary>
    /// 每日礼包回掉函数
    /// </summary>
    /// <param name="msg"></param>
    void OnNetMessage(GS2U_BusinessSupperGift_Ack msg)
    {
        // The acknowledgement's contents are not read. The popup shows the gold item with its
        // count taken from the global setup key daily_packs_box. The icon is then put into the
        // same claimed state that UpdateDailyAwardBtn sets when the counter is nonzero.
        EventSound.play(30);
        List<ShowItemInfo> infolist = new List<ShowItemInfo>();
        ShowItemInfo info = new ShowItemInfo();
        info.id = (uint)ItemSet.GetWealthyItemId(WealthType.Gold);
        info.num = (uint)Cfgglobalsetup.GetInt("daily_packs_box");
        infolist.Add(info);
        SpicalShowPanel.ItemShowOrdinary(() => { ItemShowPanel.OpenWithList(infolist); });

        dailyAward.spriteName = "Rward_Glod_1";
        dailyAward.GetComponent<BoxCollider>().enabled = false;
        dailyAwardAni.enabled = false;
        dailyAward.transform.localRotation = Quaternion.Euler(Vector3.zero);
        dailyAwardGet.SetActive(true);
        dailyAward.gameObject.SetActive(false);
    }

    /// <summary>
    /// 刷新页签获取礼包
    /// </summary>
    public void UpdateDailyAwardBtn()
    {
        // When the daily counter reads 0, the icon is shown, clickable and animated. Otherwise the
        // claimed marker shows. The rotation is reset because disabling the animation leaves the
        // icon wherever it stopped.
        bool getAward = Daily.DailyManager.Instance.GetDailyCounter(Daily.TDailyCounter.DailySuperGiftAwardCount, 0) == 0;
        dailyAward.gameObject.SetActive(getAward);
        dailyAward.spriteName = getAward ? "Rward_Glod" : "Rward_Glod_1";
        dailyAward.GetComponent<BoxCollider>().enabled = getAward;
        dailyAwardAni.enabled = getAward;
        dailyAwardGet.SetActive(!getAward);
        if (!getAward)
        {
            dailyAward.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }

    /// <summary>
    /// Item rows are reused by index name, as in Init. The last item gets an effect only if no
    /// child named "effect" exists yet; AddVfx gives the effect that name, so rebuilding does not
    /// stack a second one. The effect sits at x offset 67 with scale 50.
    /// </summary>
    void CreatItem(UIGrid itemGrid, List<OperationActivity.Item> items)
    {
        if (items == null)
        {
            return;
        }
        Cfgitem data = null;
        Transform awardItem = null;
        UISprite icon = null;
        for (int i = 0; i < items.Count; i++)
        {
            data = Cfgitem.Get(items[i].itemId);
            if (data != null)
            {
                awardItem = itemGrid.transform.Find(i.ToString());
                if (awardItem == null)
                {
                    awardItem = NGUITools.AddChild(itemGrid.gameObject, itemTmp).transform;
                    awardItem.name = i.ToString();
                }
                awardItem.gameObject.SetActive(true);
                awardItem.Find("num").GetComponent<UILabel>().text = items[i].itemNum.ToString();
                icon = awardItem.Find("icon").GetComponent<UISprite>();
                UIResourPath.SetAllIcon(ResourceType.Item, icon, data.iconPath.ToString());
                UISprite iconBg = awardItem.Find("iconBg").GetComponent<UISprite>();
                UIResourPath.SetQualityBgGrid(iconBg, data.quality);
                UICustomDataHolder.Get(iconBg.gameObject).data = data.id.ToString();
                UIEventListener.Get(iconBg.gameObject).onClick = ClickItem;

                //最后一个显示特效
                if (i == items.Count - 1 && awardItem.Find("effect") == null)
                {
                    AddVfx(awardItem, "VFX/ui/vfx_25_191", new Vector3(67, 0, 0), 50, true, awardItem, true);
                }
            }
        }
        ResetGrid(itemGrid, items.Count);
    }

    /// <summary>
    /// Hides children named by index from itemCount upward. For example, with 5 children and
    /// itemCount 3, rows "3" and "4" are hidden. The scroll view on the grid's parent is reset only
    /// when something was hidden, and the grid is repositioned every time.
    /// </summary>
    void ResetGrid(UIGrid mGrid, int itemCount)
    {
        Transform item = null;
        bool reset = false;
        if (itemCount < mGrid.transform.childCount)
        {
            for (int i = itemCount; i < mGrid.transform.childCount; i++)
            {
                item = mGrid.transform.Find(i.ToString());
                if (item != null)
                {
                    item.gameObject.SetActive(false);
                }
            }
            reset = true;
        }
        if (reset)
        {
            mGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }
        mGrid.Reposition();
    }

    /// <summary>
    /// 设置按钮状态
    /// </summary>
    /// <param name="btn"></param>
    void SetBtnState(GameObject btn)
    {
        // The button stays available when no counts are known, when this id has no count, or when
        // the claimed count is below the business limit. With a limit of 2, a claimed count of 1
        // keeps it enabled; a count of 2 shows "complete", disables the collider and greys the
        // background. If the business is not found, the button is left unchanged.
        int mId = int.Parse(Common.UICustomDataHolder.Get(btn).data as string);
        ActivityNum mActivityNum = GetActivityNum(mId);
        Business mBusiness = GetBusiness(mId);
        if (mBusiness == null)
        {
            return;
        }
        bool btnCanStar = activityNum == null || (mActivityNum == null || mActivityNum.m_claimNum < mBusiness.m_claimNum);
        btn.transform.Find("value").gameObject.SetActive(btnCanStar);
        btn.transform.Find("complete").gameObject.SetActive(!btnCanStar);
        btn.transform.GetComponent<BoxCollider>().enabled = btnCanStar;
        btn.transform.Find("bg").GetComponent<UISprite>().color = btnCanStar ? Color.white : Color.grey;
    }

    /// <summary>
    /// Scans rows by index name and stops at the first button whose stored id matches.
    /// </summary>
    public void UpdateBtnState(int id)
    {
        Transform boxTra = null;
        Transform btnTra = null;
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            boxTra = grid.transform.Find(i.ToString());
            if (boxTra == null)
            {
                continue;
            }
            btnTra = boxTra.Find("btn");
            if (btnTra != null && int.Parse(Common.UICustomDataHolder.Get(btnTra.gameObject).data as string) == id)
            {
                SetBtnState(btnTra.gameObject);
                break;
            }
        }
    }
    /// <summary>
    /// 通过id获取activitynume
    /// </summary>
    /// <param name="id">活动id</param>
    ActivityNum GetActivityNum(int id)
    {
        // Linear search that returns the first entry with the given id, or null.
        if (activityNum == null)
        {
            return null;
        }
        ActivityNum ret = null;

        for (int i = 0; i < activityNum.Count; i++)
        {
            if (activityNum[i].m_id == id)
            {
                return activityNum[i];
            }
        }
        return ret;
    }

    /// <summary>
    /// Searches the manager's current DailyGift list, so it reflects data loaded after Init too.
    /// </summary>
    Business GetBusiness(int id)
    {
        if (mgr.GetDataByType(OperationActivityType.DailyGift) == null)
        {
            return null;
        }
        List<OperationActivityInfo> infoList = mgr.GetDataByType(OperationActivityType.DailyGift);
        for (int i = 0; i < infoList.Count; i++)
        {
            if (infoList[i].business.m_id == id)
            {
                return infoList[i].business;
            }
        }
        return null;
    }

    /// <summary>
    /// A business with a nonzero m_claimVip requires that VIP level to be open. If the check fails,
    /// levels 1 to 3 produce a message naming the matching card; for example, m_claimVip 2 uses
    /// vip_card2_name. Higher levels return silently. In either case no purchase request is sent.
    /// </summary>
    void ClickBuy(GameObject obj)
    {
        EventSound.play(14);
        int id = int.Parse(Common.UICustomDataHolder.Get(obj).data as string);
        Business mBusiness = GetBusiness(id);
        if (mBusiness != null)
        {
            int vipLevel = 0;
            if (mBusiness.m_claimVip != 0 && !Singleton<WelfareManager>.Instance.CheckVipOpen(mBusiness.m_claimVip, out vipLevel))
            {
                TextDef[] vipTextDef = new TextDef[] { TextDef.vip_card1_name, TextDef.vip_card2_name, TextDef.vip_card3_name };
                if (mBusiness.m_claimVip - 1 < vipTextDef.Length)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.vip_yet_activate_tips), Locale.TextManager.GetText_S(vipTextDef[mBusiness.m_claimVip - 1])));
                }
                return;
            }
            OperationActivityManager.Instance.RequstBuy(mBusiness);
        }
    }

    void ClickItem(GameObject obj)
    {
        EventSound.play(13);
        int mid = int.Parse(Common.UICustomDataHolder.Get(obj).data as string);

        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(mid, obj);
    }

    /// <summary>
    /// If the panel and the target are still alive, the texture is assigned when non-null and
    /// registered in m_dynaUsedTextures; otherwise it is unloaded.
    /// </summary>
    void LoadTexture(string path, UITexture trans)
    {
        TextureLoader.AsyncLoadTexture(path,
            delegate (UnityEngine.Object retObject)
            {
                UnityEngine.Texture2D tex = retObject as UnityEngine.Texture2D;
                if (this != null && trans != null)
                {
                    if (tex != null)
                    {
                        trans.mainTexture = tex;
                    }
                    m_dynaUsedTextures.Add(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
            }
        );
    }

    /// <summary>
    /// Releases only the effects tracked in vfxBase, then empties the list.
    /// </summary>
    void UnLoadAllVfx()
    {
        for (int i = 0; i < vfxBase.Count; i++)
        {
            if (vfxBase[i] != null)
            {
                Singleton<PelroTo.VFXManager>.Instance.Unload(vfxBase[i]);
            }
        }
        vfxBase.Clear();
    }

    /// <summary>
    /// The effect is named "effect" so that CreatItem's lookup finds it. Its position is set after
    /// Reset so the reset does not clear the offset.
    /// </summary>
    void AddVfx(Transform m_raceVfxRoot, string path, Vector3 pos, float scale = 1, bool needCashVfx = true,
        Transform tagetTran = null, bool isFront = false)
    {
        Singleton<PelroTo.VFXManager>.Instance.LoadVFX<VFXffect>(path, false, (vfx, arrobj) =>
        {

            if (vfx != null && this != null)
            {
                VFXBase vfxbase = (VFXBase)vfx;
                vfxbase.transform.parent = m_raceVfxRoot;
                vfxbase.transform.name = "effect";
                vfxbase.transform.Reset();
                vfxbase.transform.SetLayerRecursively(m_raceVfxRoot.gameObject.layer, true);
                vfxbase.Play();
                vfxbase.transform.localScale = Vector3.one * scale;
                vfxbase.transform.localPosition = pos;
                vfxbase.ResetScale();

                if (needCashVfx)
                {
                    vfxBase.Add(vfxbase);
                }

                if (tagetTran != null)
                {
                    UIVFXRenderQueue.SetUIVFXRenderQueue(vfx, tagetTran.GetComponent<UIWidget>(), isFront);
                }
            }
        });
    }
}
