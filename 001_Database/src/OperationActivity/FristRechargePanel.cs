/*
 * Shows the first-recharge offers as a panel the player can page through. Open checks the menu
 * gate and then reuses or loads the scene. OnUIResLoaded wires the arrow buttons, resets a
 * per-role, per-day PlayerPrefs key, subscribes to the activity manager and requests player
 * business info. When that info arrives, the static ReceivePlayerData stores it and the activity
 * list in static fields, clears the panel and calls IntiPanel. IntiPanel builds the sorted list of
 * unclaimed tiers and fills the background, awards, titles, money and button for the current tier.
 * Arrow clicks move CurPanelInfo to a neighbour and redraw the same sections, and a recharge
 * success clears the panel and requests the info again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using PelroTo;
using Locale;
using PelnoTra;
using Common;
using Network.Messages;
using Config;
using Database;

namespace OperationActivity
{
    public class FristRechargePanel : UIScene
    {
        /// <summary>
        /// Effects loaded with needCashVfx true; UnLoadAllVfx unloads them and empties the list at
        /// the start of every award redraw.
        /// </summary>
        private List<VFXBase> vfxBase = new List<VFXBase>();
        /// <summary>
        /// m_id of the tier on screen. It is set by GetCurPlayerIndex and ChangeCurPlayerIndex, and
        /// read by GetBGName and by the claim request.
        /// </summary>
        private int curid = 0;
        /// <summary>
        /// True when the player's m_claimGold reaches the shown tier's m_claimGold and that tier's
        /// id is not in m_claimNum; it picks both the button sprites and whether a click claims or
        /// buys.
        /// </summary>
        public bool state = false;
        /// <summary>
        /// Static so the static callbacks can set it; IntiPanel is reached only from
        /// ReceivePlayerData, after this has been assigned.
        /// </summary>
        public static GS2U_BusinessPlayerInfo PlayerInfo;
        private Transform Static;
        private Transform Award;
        private Transform Des;
        private Transform Money;
        private Transform Btn;

        private GameObject rightBtn;
        private GameObject leftBtn;

        /// <summary>
        /// Every first-recharge entry from the manager, unsorted and including claimed tiers.
        /// </summary>
        private static List<OperationActivityInfo> PanelInfo;
        /// <summary>
        /// The shown tier and its neighbours in infoList; a null neighbour hides the matching
        /// arrow.
        /// </summary>
        private static OperationActivityInfo CurPanelInfo;
        private static OperationActivityInfo FrontPanelInfo;
        private static OperationActivityInfo NextPanelInfo;

        /// <summary>
        /// PanelInfo sorted by ascending m_id with claimed tiers removed; it is null when nothing
        /// is left.
        /// </summary>
        private List<OperationActivityInfo> infoList;

        /// <summary>
        /// Returns null without opening anything when the first-charge menu entry is inactive.
        /// </summary>
        public static FristRechargePanel Open()
        {
            if (!MainMenuPanel.IsMenuActive(TMenuType.FirstCharge)) return null;

            FristRechargePanel panel = Common.UIManager.Instance.FindUISceneByType<FristRechargePanel>(true);
            if (panel == null)
            {
                panel = Common.UIManager.Instance.OpenScene<FristRechargePanel>(
                    "UI/Panel/OperationActivity/FristRechargePanel", true, true);
            }
            else
            {
                // An existing instance is reactivated rather than loaded again from the prefab.
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        public static void Close()
        {
            // Does nothing when no panel is found, so GetCurPlayerIndex can call it freely.
            FristRechargePanel panel = Common.UIManager.Instance.FindUISceneByType<FristRechargePanel>(false);
            if (panel != null)
            {
                Common.UIManager.Instance.CloseScene(panel, true);
            }
        }

        public override UISceneType sceneType
        {
            get { return UISceneType.Normal; }
        }

        /// <summary>
        /// Caches the section roots and points both arrows at ChangePanel, which tells them apart
        /// by comparing with leftBtn.
        /// </summary>
        protected override void OnUIResLoaded()
        {
            Static = rootTransform.FindChild("Static");
            Award = rootTransform.FindChild("Award");
            Des = rootTransform.FindChild("Des");
            Money = rootTransform.FindChild("Money");
            Btn = rootTransform.FindChild("Btn");

            rightBtn = rootTransform.FindChild("right").gameObject;
            UIEventListener.Get(rightBtn).onClick = ChangePanel;
            leftBtn = rootTransform.FindChild("left").gameObject;
            UIEventListener.Get(leftBtn).onClick = ChangePanel;

            // Button glow is loaded with needCashVfx false, so UnLoadAllVfx never removes it on
            // redraws.
            AddVfx(Btn, "VFX/ui/vfx_25_190", new Vector3(0, 7, 0), 180, false,Btn,true);

            // Writes 0 under the role id followed by today's yyMMdd string, then marks the
            // FirstRecharge red point as changed so it is evaluated again.
            PlayerPrefs.SetInt(LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.RoleID) + GameTime.GetCurDateTime.ToString("yyMMdd"), 0);
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.FirstRecharge);

            // Handlers are attached before the request so the reply is caught; OnPreDestroy
            // detaches them.
            Singleton<OperationActivityManager>.Instance.OnPlayerBusinessInfoBack += ReceivePlayerData;
            Singleton<OperationActivityManager>.Instance.OnActivitySuccessBack += ReSetPanel;
            Singleton<OperationActivityManager>.Instance.RequestBusinessInfo(OperationActivityType.FirstRecharge);
        }
        protected override void OnPreDestroy()
        {
            Singleton<OperationActivityManager>.Instance.OnPlayerBusinessInfoBack -= ReceivePlayerData;
            Singleton<OperationActivityManager>.Instance.OnActivitySuccessBack -= ReSetPanel;
        }

        /// <summary>
        /// Draws nothing when GetCurPlayerIndex finds every tier claimed, because it then nulls
        /// infoList and closes the panel.
        /// </summary>
        private void IntiPanel()
        {
            if (PanelInfo == null) return;

            GetCurPlayerIndex();
            if (infoList == null) return;
            IntiStatic();
            IntiAward();
            IntiDes();
            IntiMoney();
            IntiBtn();
        }

        private void IntiStatic()
        {
            // Texture names are resolved under Textures/Recharge/ by AddTextrue.
            AddTextrue("Title_3", Static.FindChild("BG1"));
            AddTextrue(GetBGName(), Static.FindChild("BG"));
            Static.FindChild("hint").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.bussiness_firstcharge_tips);

            // m_pic is split on '|': part 0 is Title1, part 1 is Title2, part 2 is BG (via
            // GetBGName), part 3 is modelBg and part 5 is Title3. For "a|b|c|d", Title3 stays
            // unset.
            string[] pic_path = CurPanelInfo.business.m_pic.Split('|');
            if (pic_path.Length >= 4)
            { AddTextrue(pic_path[3], Static.FindChild("modelBg")); }
        }

        /// <summary>
        /// Places itemList[0] as the large featured reward in BG0 and the remaining items as clones
        /// in the list. itemList must hold at least one entry, since [0] is read unconditionally.
        /// </summary>
        private void IntiAward()
        {
            // Effects from the previous tier are unloaded here; their host objects were already
            // destroyed by Clear.
            UnLoadAllVfx();
            Transform tmp0 = SetAwardItem(Static.FindChild("BG0"), CurPanelInfo.itemList[0].itemId, CurPanelInfo.itemList[0].itemNum,true);
            tmp0.localScale = Vector3.one * 1.2f;
            tmp0.FindChild("Icon").GetComponent<UISprite>().width = 85;
            tmp0.FindChild("Icon").GetComponent<UISprite>().height = 85;

            if(Cfgitem.Get(CurPanelInfo.itemList[0].itemId) != null)
                AddVfx(tmp0.parent, "VFX/ui/vfx_25_191", Vector3.zero, 80 , true);

            // Not cached, and drawn in front of the QualityBg widget through the render-queue call
            // in AddVfx.
            AddVfx(tmp0.parent, "VFX/ui/vfx_25_193", Vector3.zero, 80, false, tmp0.FindChild("QualityBg"), true);

            GameObject item = Award.FindChild("clone").gameObject;
            Transform list = Award.FindChild("list");
            // Uses items 1 to Count-1. With four items this makes three clones for indices 1, 2
            // and 3, and only the first clone (item 1) gets an effect.
            for (int i = 0; i < CurPanelInfo.itemList.Count - 1; i++)
            {
                GameObject tmp2 = NGUITools.AddChild(list.gameObject, item);
                SetAwardItem(tmp2.transform, CurPanelInfo.itemList[i + 1].itemId, CurPanelInfo.itemList[i + 1].itemNum);
                tmp2.gameObject.SetActive(true);
                if (i == 0 && Cfgitem.Get(CurPanelInfo.itemList[i + 1].itemId) != null)
                    AddVfx(tmp2.transform, "VFX/ui/vfx_25_192", Vector3.zero, 80, true);
            }

            // Reposition runs after all clones exist so the grid lays them out together.
            Award.FindChild("list").GetComponent<UIGrid>().Reposition();
        }

        private void IntiDes()
        {
            string[] pic_path = CurPanelInfo.business.m_pic.Split('|');
            if (pic_path.Length >= 1)
            { AddTextrue(pic_path[0], Des.FindChild("Title1")); }
            if (pic_path.Length >= 2)
            { AddTextrue(pic_path[1], Des.FindChild("Title2")); }
            if (pic_path.Length >= 6)
            { AddTextrue(pic_path[5], Des.FindChild("Title3")); }
        }

        private void IntiMoney()
        {
            // The format gets the player's m_claimMoney first and the tier's m_claimMoney second.
            Money.FindChild("value").GetComponent<UILabel>().text =
                string.Format(TextManager.GetText_S(TextDef.bussiness_firstcharge_money), PlayerInfo.m_claimMoney, CurPanelInfo.business.m_claimMoney);
        }

        private void IntiBtn()
        {
            Btn.GetComponent<UISprite>().spriteName = state ? "Btn_2" : "Btn_0";
            Btn.FindChild("checked").GetComponent<UISprite>().spriteName = state ? "Btn_3" : "Btn_1";
            // Assigning onClick replaces the delegate from the previous redraw, so a click never
            // fires twice.
            UIEventListener.Get(Btn.gameObject).onClick = delegate(GameObject go)
            {
                if (state)
                {
                    // Claim path: the gift request uses curid.
                    Singleton<OperationActivityManager>.Instance.RequestGetGift((uint)curid);
                }
                else
                {
                    // The recharge id stays "0" unless the current tier, or the tier before it,
                    // has m_claimGold above zero. For example, a tier with m_claimGold 0 and no
                    // front tier requests "0".
                    int id = 0;
                    if(CurPanelInfo.business.m_claimGold > 0)
                        id = 10001;
                    else if (FrontPanelInfo != null && FrontPanelInfo.business.m_claimGold > 0)
                        id = 10001;

                    RechargeData.RequstBuy(id.ToString(), TRechargeType.cash, true);
                }
            };

            UIEventListener.Get(Static.FindChild("Close").gameObject).onClick = delegate(GameObject go)
            {
                Close();
            };
        }

        /// <summary>
        /// Ignores other activity types and returns when the manager holds no first-recharge data.
        /// The data is stored even when no panel is open, and an open panel is cleared and redrawn.
        /// </summary>
        private static void ReceivePlayerData(OperationActivityType type, GS2U_BusinessPlayerInfo info)
        {
            if (type != OperationActivityType.FirstRecharge) return;
            if (Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.FirstRecharge) == null) return;

            PlayerInfo = info;
            PanelInfo = Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.FirstRecharge);
            if (Common.UIManager.Instance.FindUISceneByType<FristRechargePanel>() != null)
            {
                Common.UIManager.Instance.FindUISceneByType<FristRechargePanel>().Clear();
                Common.UIManager.Instance.FindUISceneByType<FristRechargePanel>().IntiPanel();
            }
        }

        /// <summary>
        /// Clears now and requests fresh info; the redraw happens later, when ReceivePlayerData
        /// gets the reply.
        /// </summary>
        private static void ReSetPanel(OperationActivityType type, GS2U_RechargeSuccess info)
        {
            if (type != OperationActivityType.FirstRecharge) return;
            Common.UIManager.Instance.FindUISceneByType<FristRechargePanel>().Clear();
            Singleton<OperationActivityManager>.Instance.RequestBusinessInfo(OperationActivityType.FirstRecharge);
        }

        /// <summary>
        /// Finds curid in PanelInfo and returns m_pic part 2. It returns "" when the id is not
        /// found or m_pic has fewer than three parts.
        /// </summary>
        private string GetBGName()
        {
            string path = "";
            foreach (var item in PanelInfo)
            {
                if (item.business.m_id == curid)
                {
                    string[] pic_path = item.business.m_pic.Split('|');
                    if (pic_path.Length >= 3)
                    {
                        path = pic_path[2];
                    }
                    break;
                }
            }
            return path;
        }

        private void ChangePanel(GameObject obj)
        {
            Common.UIManager.Instance.FindUISceneByType<FristRechargePanel>().Clear();
            // obj is the clicked arrow; anything other than leftBtn moves right.
            ChangeCurPlayerIndex(obj == leftBtn);
            // Redraws the same sections as IntiPanel but keeps infoList, so the list is not
            // rebuilt on paging.
            IntiStatic();
            IntiAward();
            IntiDes();
            IntiMoney();
            IntiBtn();
        }

        /// <summary>
        /// Moves to the chosen neighbour and then finds it again in infoList to recompute both
        /// neighbours. With ids [2,3,5] and current 3, a left click makes 2 current, FrontPanelInfo
        /// null and NextPanelInfo 3, which hides the left arrow.
        /// </summary>
        private void ChangeCurPlayerIndex(bool isLeft)
        {
            if (infoList == null) return;

            if (isLeft)
            {
                CurPanelInfo = FrontPanelInfo;
            }
            else
            {
                CurPanelInfo = NextPanelInfo;
            }

            curid = (int)CurPanelInfo.business.m_id;

            for (int i = 0; i < infoList.Count; i++)
            {
                if (infoList[i].business.m_id == curid)
                {
                    if (i == 0)
                    {FrontPanelInfo = null; }
                    else
                    {  FrontPanelInfo = infoList[i - 1]; }

                    if (i == infoList.Count - 1)
                    { NextPanelInfo = null; break; }
                    else
                    { NextPanelInfo = infoList[i + 1]; break; }
                }
            }

            // Hiding an arrow whose neighbour is null keeps ChangeCurPlayerIndex from taking a
            // null tier.
            leftBtn.SetActive(FrontPanelInfo != null);
            rightBtn.SetActive(NextPanelInfo != null);

            state = PlayerInfo.m_claimGold >= CurPanelInfo.business.m_claimGold;
            if (PlayerInfo.m_claimNum != null)
            {
                foreach (ActivityNum item in PlayerInfo.m_claimNum)
                {
                    if (curid == item.m_id)
                    {
                        state = false;
                    }
                }
            }
        }

        /// <summary>
        /// Copies PanelInfo, sorts it by m_id, removes claimed tiers and starts at the lowest
        /// remaining id. For ids [3,1,2] with 1 claimed, the result is [2,3]: curid is 2,
        /// FrontPanelInfo is null and NextPanelInfo is 3.
        /// </summary>
        public void GetCurPlayerIndex()
        {
            if (PanelInfo == null) PanelInfo = Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.FirstRecharge);

            // Sorting a copy leaves the static PanelInfo in its original order.
            List<OperationActivityInfo> temp = new List<OperationActivityInfo>(PanelInfo);
            temp.Sort((a, b) => { return (a.business.m_id < b.business.m_id) ? -1 : 1; });

            if (PlayerInfo.m_claimNum != null)
            {
                for (int j = 0; j < PlayerInfo.m_claimNum.Count; j++)
                {
                    for (int i = 0; i < temp.Count; i++)
                    {
                        if (PlayerInfo.m_claimNum[j].m_id == temp[i].business.m_id)
                        {
                            // Stopping at the first match removes one entry per claim record.
                            temp.Remove(temp[i]);
                            break;
                        }
                    }
                }
            }

            // With every tier claimed, the panel closes and IntiPanel stops at its infoList check.
            if (temp.Count <= 0) { infoList = null; Close(); return; }

            infoList = temp;
            // Because curid comes from temp[0], the loop below matches at index 0: FrontPanelInfo
            // becomes null and NextPanelInfo is the second entry, if any.
            curid = (int)temp[0].business.m_id;
            for (int i = 0; i < temp.Count; i++)
            {
                if (temp[i].business.m_id == curid)
                {
                    CurPanelInfo = temp[i];
                    if (i == 0)
                    { FrontPanelInfo = null; }
                    else
                    {  FrontPanelInfo = temp[i - 1]; }

                    if (i == temp.Count - 1)
                    { NextPanelInfo = null; break; }
                    else
                    { NextPanelInfo = temp[i + 1]; break; }
                }
            }

            leftBtn.SetActive(FrontPanelInfo != null);
            rightBtn.SetActive(NextPanelInfo != null);

            state = PlayerInfo.m_claimGold >= CurPanelInfo.business.m_claimGold;
            if (PlayerInfo.m_claimNum != null)
            {
                foreach (ActivityNum item in PlayerInfo.m_claimNum)
                {
                    if (curid == item.m_id)
                    {
                        state = false;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the texture asynchronously. If the panel is still alive when it arrives, the
        /// texture is recorded in m_dynaUsedTextures and shown on the UITexture of trans. Otherwise
        /// it is unloaded at once.
        /// </summary>
        private void AddTextrue(string path,Transform trans)
        {
            TextureLoader.AsyncLoadTexture("Textures/Recharge/" + path, new System.Action<UnityEngine.Object>(
                (retObject) =>
                {
                    Texture2D tex = retObject as Texture2D;
                    if (tex != null)
                    {
                        if ((m_dynaUsedTextures != null) && (this != null) && (rootTransform != null))
                        {
                            m_dynaUsedTextures.Add(tex);
                            if (trans != null)
                            {
                                UITexture textureFrame = trans.GetComponent<UITexture>();
                                if (textureFrame != null)
                                {
                                    textureFrame.mainTexture = tex;
                                }
                            }
                        }
                        else
                        {
                            TextureLoader.UnloadTexture(ref tex);
                        }
                    }
                }), 0
           );
        }

        /// <summary>
        /// Builds the item through ItemSet.SetTipsItem and sizes Icon and QualityBg at 100 for the
        /// featured item, or 70 and 80 otherwise. All other child sprites are disabled.
        /// </summary>
        private Transform SetAwardItem(Transform tran, int id, int num,bool isfrist = false)
        {
            GameObject go =  ItemSet.SetTipsItem(tran.gameObject, id, (uint)num);

            UISprite[] sprites = go.GetComponentsInChildren<UISprite>();
            foreach (var item in sprites)
            {
                if (item.gameObject.name == "Icon")
                { item.GetComponent<UISprite>().width = (isfrist ? 100 : 70); item.GetComponent<UISprite>().height = (isfrist ? 100 : 70); }
                else if (item.gameObject.name == "QualityBg")
                { item.width = (isfrist ? 100 : 80); item.height = (isfrist ? 100 : 80); }
                else
                    item.enabled = false;
            }

            go.GetComponent<UISprite>().enabled = true;
            // The root sprite stays enabled but draws no atlas.
            go.GetComponent<UISprite>().atlas = null;

            // Quantity labels are hidden when the count is 1.
            if (num == 1)
            {
                foreach (var item in go.GetComponentsInChildren<UILabel>())
                {
                    item.enabled = false;
                }
            }

            return go.transform;
        }

        private void Clear()
        {
            // Removes BG0 children from the last index down so none are skipped.
            for (int i = Static.FindChild("BG0").childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.DestroyImmediate(Static.FindChild("BG0").GetChild(i).gameObject);
            }

            // Runs while the list has children, each pass destroying the current last child.
            // DestroyImmediate lowers childCount at once, so the loop ends with the list empty.
            for (int i = 0; 0 < Award.FindChild("list").childCount; )
            {
                UnityEngine.Object.DestroyImmediate(Award.FindChild("list").GetChild(Award.FindChild("list").childCount - 1).gameObject);
                i++;
            }
        }

        private void UnLoadAllVfx()
        {
            for (int i = 0; i < vfxBase.Count; i++)
            {
                // Null entries are skipped but still dropped by the Clear below.
                if( vfxBase[i] != null)
                    Singleton<VFXManager>.Instance.Unload(vfxBase[i]); 

            }
            vfxBase.Clear();
        }

        /// <summary>
        /// Loads an effect asynchronously. If the panel still exists, the callback parents it under
        /// m_raceVfxRoot, resets it and copies the root's layer, then plays it with the given scale
        /// and position. It caches the effect only when needCashVfx is set, and orders its
        /// rendering against tagetTran's widget when one is given.
        /// </summary>
        private void AddVfx(Transform m_raceVfxRoot, string path, Vector3 pos, float scale = 1, bool needCashVfx = true,Transform tagetTran = null,bool isFront = false)
        {
            Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(
                path,
                false,
                delegate(VFXffect vfx, object[] arrobj)
                {
                    if (vfx != null && this != null)
                    {
                        vfx.transform.parent = m_raceVfxRoot;
                        UnityUtils.Reset(vfx.transform);

                        UnityUtils.SetLayerRecursively(vfx.transform, m_raceVfxRoot.gameObject.layer, true);
                        vfx.Play();

                        vfx.transform.localScale = Vector3.one * scale;
                        vfx.transform.localPosition = pos;

                        vfx.ResetScale();

                        if (needCashVfx)
                        vfxBase.Add(vfx);

                        if(tagetTran != null)
                        UIVFXRenderQueue.SetUIVFXRenderQueue(vfx, tagetTran.GetComponent<UIWidget>(), isFront);
                    }
                }
            );
        }
    }
}
