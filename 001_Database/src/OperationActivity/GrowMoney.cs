/*
 * Shows the growth fund: a buy button for the fund and a scrolling list of level rewards to claim
 * after buying. OnUIResLoaded reads the reward tiers (sorted by m_id) and the purchase entry from
 * the manager, subscribes GetInfo and builds the panel at once, so both static player infos must
 * already be set. GetInfo stores the reply for its activity type and rebuilds through IntiPanel.
 * IntiPanel derives isbuy, fills or reuses list rows, sets the buy button and loads the
 * backgrounds. Each row's state comes from the purchase, the role level and the claim records.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Locale;
using Network.Messages;
using Common;
using PelnoTra;

namespace OperationActivity
{
    public class GrowMoney : UIScene
    {
        /// <summary>
        /// Reward tiers sorted by ascending m_id; row i of the grid shows entry i.
        /// </summary>
        private List<OperationActivityInfo> PanelinfoGet;
        /// <summary>
        /// Only entry [0] is used, for the price text and the buy request.
        /// </summary>
        private List<OperationActivityInfo> PanelinfoBuy;

        /// <summary>
        /// Purchase record; a non-null m_claimNum counts as bought.
        /// </summary>
        public static GS2U_BusinessPlayerInfo PlayerinfoForBuy;
        /// <summary>
        /// Claim records; a tier id found in m_claimNum counts as claimed.
        /// </summary>
        public static GS2U_BusinessPlayerInfo PlayerinfoForGet;

        Transform Static;
        Transform Panel;
        Transform BuyBtn;

        bool isbuy = false;

        protected override void OnUIResLoaded()
        {
            PanelinfoGet = Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.GrowthFundGet);
            PanelinfoGet.Sort((a, b) => { return (a.business.m_id < b.business.m_id) ? -1 : 1; });

            PanelinfoBuy = Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.GrowthFundActive);

            Static = rootTransform.FindChild("Static");
            Panel = rootTransform.FindChild("panel");
            BuyBtn = rootTransform.FindChild("buybtn");

            Singleton<OperationActivityManager>.Instance.OnPlayerBusinessInfoBack += GetInfo;

            // Builds immediately, reading PlayerinfoForBuy and PlayerinfoForGet, which other code
            // must have filled first.
            IntiPanel();
        }

        public void IntiCom()
        { 

        
        }

        protected override void OnPreDestroy()
        {
            Singleton<OperationActivityManager>.Instance.OnPlayerBusinessInfoBack -= GetInfo;
        }

        private void IntiStatic()
        {
            AddTextrue("GrowMoney_Bg_3", Static.FindChild("BG0"));
            AddTextrue("GrowMoney_Bg_2", Static.FindChild("BG1"));
            AddTextrue("GrowMoney_Title_1", Static.FindChild("BG2"));
            AddTextrue("GrowMoney_Title_2", Static.FindChild("BG4"));
        }

        public void IntiPanel()
        {
            rootTransform.gameObject.SetActive(true);
            // A non-null list counts as bought even when it is empty.
            isbuy = (PlayerinfoForBuy.m_claimNum != null);
            IntiList();
            IntibuyBtn();
            IntiStatic();
        }

        /// <summary>
        /// Reuses existing grid children by index and clones the tmp row only for extra entries.
        /// Surplus old rows are left as they are.
        /// </summary>
        private void IntiList()
        {   
            for (int i = 0; i < PanelinfoGet.Count; i++)
			{
                GameObject go;
                if (i < Panel.FindChild("grid").childCount)
                {
                    go = Panel.FindChild("grid").GetChild(i).gameObject;
                }
                else
                {
                    go = NGUITools.AddChild(Panel.FindChild("grid").gameObject, Panel.FindChild("tmp").gameObject);
                }

                SetItemInfo(go.transform,i);
			}

            Panel.FindChild("grid").GetComponent<UIGrid>().Reposition();
        }

        private void IntibuyBtn()
        {
            GameObject des = BuyBtn.FindChild("label").gameObject;
            GameObject name = BuyBtn.FindChild("money").gameObject;

            // The handler is reassigned on every rebuild, so only the latest one runs.
            UIEventListener.Get(BuyBtn.gameObject).onClick = delegate(GameObject go)
                {
                    if (isbuy)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                            TextManager.GetText_S(TextDef.bussiness_grow_money_buied), null, null, 0, MsgPriority.Low, true, true);
                    }
                    else
                    {
                        Singleton<OperationActivityManager>.Instance.RequstBuy(PanelinfoBuy[0].business);
                    }
                };

            // The price text is set even when the purchased branch then hides it.
            name.GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.bussiness_grow_money),PanelinfoBuy[0].business.m_claimMoney);

            // Bought: the price is hidden, the label is centred and the button turns grey. Not
            // bought: the price shows and the label is shifted 57 units right, beside it.
            if (isbuy)
            {
                des.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.bussiness_grow_money_buied);
                name.SetActive(false);
                des.transform.localPosition = Vector3.zero;
                BuyBtn.GetComponent<UISprite>().color = Color.grey;
            }
            else
            {
                name.SetActive(true);
                des.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.loginPromotion_BuyNow);
                des.transform.localPosition = new Vector3(57,0,0);
                BuyBtn.GetComponent<UISprite>().color = Color.white;
            }
        }

        /// <summary>
        /// The checks override one another in order: no claim record gives 2 (claimable), a record
        /// gives 3 (claimed), a level below m_claimLevel gives 1, and not bought gives 0. Not
        /// bought with a low level ends as 0.
        /// </summary>
        private void SetItemInfo(Transform tran, int index)
        {
            OperationActivityInfo panel_info = PanelinfoGet[index];

            ActivityNum play_info = GetPlayerInfo(PlayerinfoForGet, (int)panel_info.business.m_id);

            ItemSet.SetTipsItem(tran.FindChild("item").gameObject, ItemSet.GetWealthyItemId((WealthType)panel_info.business.m_rewardCoinType), panel_info.business.m_rewardCoinNum);

            // Only even rows show a background, which stripes the list.
            tran.FindChild("bg").GetComponent<UISprite>().enabled = (index % 2 == 0);
            tran.FindChild("des").GetComponent<UILabel>().text = panel_info.business.m_des;
            int type = -1;
            if (play_info == null)
                type = 2;
            else
                type = 3;
            if (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) < panel_info.business.m_claimLevel)
                type = 1;
            if (!isbuy)
                type = 0;

            // Each case then renames the row by id offset. Id 7 becomes "107" when not bought,
            // "-43" when level-locked, "-93" when claimable and "57" when claimed.
            tran.gameObject.name = type.ToString();

            GameObject no = tran.FindChild("noget").gameObject;
            GameObject get = tran.FindChild("get").gameObject;


            switch (type)
            {
                case 0:
                    get.SetActive(false);
                    no.SetActive(true);
                    no.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.fashion_unbuy);
                    tran.gameObject.name = ((int)panel_info.business.m_id + 100).ToString();
                    break;
                case 1:
                    get.SetActive(false);
                    no.SetActive(true);
                    no.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.bussiness_grow_money_not_get); 
                    tran.gameObject.name = ((int)panel_info.business.m_id - 50).ToString();
                    break;
                case 2:
                    no.SetActive(false);
                    get.SetActive(true);
                    get.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.checkIn_sevenBtn);
                    // The claim handler is attached only in the claimable state.
                    UIEventListener.Get(tran.FindChild("get").gameObject).onClick = delegate(GameObject go)
                        {
                            Singleton<OperationActivityManager>.Instance.RequestGetGift(panel_info.business.m_id);
                        };
                    get.GetComponent<UIButtonScale>().enabled = true;
                    tran.gameObject.name = ((int)panel_info.business.m_id - 100).ToString();
                    break;
                case 3:
                    get.SetActive(false);
                    no.SetActive(true);
                    no.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.checkIn_sevenGot);
                    tran.gameObject.name = ((int)panel_info.business.m_id + 50).ToString();
                    break;
                default:
                    break;
            }

            // Dragging a row's background scrolls the panel's scroll view.
            tran.FindChild("bg").GetComponent<UIDragScrollView>().scrollView = Panel.GetComponent<UIScrollView>();
            tran.gameObject.SetActive(true);
        }

        /// <summary>
        /// Returns the last record matching id, or null when there is none; info itself must not be
        /// null.
        /// </summary>
        private ActivityNum GetPlayerInfo(GS2U_BusinessPlayerInfo info, int id)
        {
            ActivityNum ret = null;
            if (info.m_claimNum != null)
            {
                foreach (ActivityNum item in info.m_claimNum)
                {
                    if (id == item.m_id)
                    {
                        ret = item;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Other activity types are ignored; either fund type triggers a full rebuild.
        /// </summary>
        private void GetInfo(OperationActivityType type, GS2U_BusinessPlayerInfo info)
        {
            if (type == OperationActivityType.GrowthFundActive)
            {
                PlayerinfoForBuy = info;
            }
            else if (type == OperationActivityType.GrowthFundGet)
            {
                PlayerinfoForGet = info;
            }
            else
            {
                return;
            }

            IntiPanel();
        }


        /// <summary>
        /// Loads the texture asynchronously. If the scene is still alive, the texture is tracked in
        /// m_dynaUsedTextures and set on trans's UITexture; otherwise it is unloaded.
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
    }
}
