/*
 * Shows the recharge popup. Open stores the category and pay list and then opens or reactivates
 * the panel; once the UI resources load, the panel builds one RCItem per pay entry in a
 * four-column grid. Each RCItem pairs its entry with the RechargeMoney activity whose platform
 * item id names it, fills in title, price, amount, icon and effect, and shows a bonus while the
 * player's claim count is below the activity's limit. Items are rebuilt when player business info
 * arrives and refreshed when gift data arrives; buying goes through RechargeData.Pay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Network.Messages;
using PelroTo;
/// <summary>
/// 充值
/// </summary>
class RechargePanel : MaximizeBasePanel
{
    public override UISceneType sceneType
    {
        get { return UISceneType.PopUp; }
    }

    private RCItem m_selectRC = null;
    /// <summary>
    /// Cells currently built in the grid; OnGetRCList destroys and rebuilds them.
    /// </summary>
    private List<RCItem> m_items = new List<RCItem>();
    /// <summary>
    /// Last list built, reused when business info arrives.
    /// </summary>
    private List<TPayData> m_rcData;
    
    /// <summary>
    /// These are static so Open can hand the category and list to an instance whose resources
    /// finish loading later in OnUIResLoaded.
    /// </summary>
    private static TRechargeType mRechargeType = TRechargeType.cash;
    private static List<TPayData> mData = new List<TPayData>();

    /// <summary>
    /// Refuses with a system prompt and returns null while a server setting flag is off. Otherwise
    /// it stores the arguments first (a null list becomes empty), then shows the existing panel
    /// again or opens a new one. This method does not rebuild the items of an existing panel.
    /// </summary>
    public static RechargePanel Open(TRechargeType rechargeType = TRechargeType.cash, List<TPayData> payData = null)
    {
        if (!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673665u))
        {
            (Singleton<SinglePanelMgr>.Instance as SinglePanelMgr).MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.personality_noPicFunc),null,null,0,MsgPriority.Low,true,true);
            return null;
        }
        mRechargeType = rechargeType;
        mData = payData == null ? new List<TPayData>() : payData;
        RechargePanel rc = Common.UIManager.Instance.FindUISceneByType<RechargePanel>(true);
        if (rc == null)
        {
            rc = Common.UIManager.Instance.OpenScene<RechargePanel>("UI/Panel/Shop/Recharge", true, true) as RechargePanel;
        }
        else
        {
            rc.rootGameObject.SetActive(true);
        }
        return rc;
    }

    /// <summary>
    /// Requests business info for the RechargeMoney activity, wires the close button, loads the
    /// background and builds items from the stored list. It then listens for business info so the
    /// items are rebuilt with current claim counts.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        Singleton<OperationActivity.OperationActivityManager>.Instance.RequestBusinessInfo(OperationActivity.OperationActivityType.RechargeMoney);//监听购买场景 获取已购买破个数
        UIEventListener.Get(_rootTransform.FindChild("PublicUI/TopLeft/Close").gameObject).onClick += OnClickClose;
        UITexture bgTex = _rootTransform.FindChild("PanelOffset/Bg").GetComponent<UITexture>();
        LoadTexture(bgTex, "Textures/UI/Base_Bg_76");

        for (int i = 0; i < mData.Count; ++i)
        {
            Log("" + mData[i].item + "  " + mData[i].item_code);
        }
        ShowRechargeItems(mRechargeType, mData);
        Singleton<OperationActivity.OperationActivityManager>.Instance.OnPlayerBusinessInfoBack += updateInfoList;
    }

    /// <summary>
    /// Ignores its arguments and rebuilds from the last list, so SetupUI reads the new claim
    /// counts.
    /// </summary>
    void updateInfoList(OperationActivity.OperationActivityType type, GS2U_BusinessPlayerInfo info)
    {
        OnGetRCList(m_rcData);
    }

    /// <summary>
    /// A null list or a missing root leaves the existing items untouched.
    /// </summary>
    private void OnGetRCList(List<TPayData> rcData)
    {
        if (rootTransform == null || rcData == null)
        {
            return;
        }
        m_rcData = rcData;
        if (m_items != null)
        {
            for (int i = m_items.Count - 1; i >= 0; --i)
            {
                if (m_items[i].gameObject != null)
                {
                    GameObject.Destroy(m_items[i].gameObject);
                }
            }
        }
        m_items.Clear();

        Transform parentNode = rootTransform.FindChild("PanelOffset/List/Grid");
        GameObject itemclone = rootTransform.FindChild("PanelOffset/ItemClone").gameObject;

        if (parentNode != null && m_rcData != null)
        {
            for (int i = 0; i < m_rcData.Count; ++i)
            {
                GameObject ngo = NGUITools.AddChild(parentNode.gameObject,itemclone);

                ngo.AddComponent<RCItem>();
                // Four columns 235 apart, with rows 347 apart going down. For example, index 5
                // sits at column 1, row 1, position (235, -347).
                ngo.transform.localPosition = new Vector3(235 * (i % 4), -347 * (i / 4), 0);
                RCItem rc = ngo.GetComponent<RCItem>();
                // The index also selects the cell's visual effect.
                rc.SetupUI(m_rcData[i], i);
                m_items.Add(rc);
            }
            // The scroll view on the grid's parent is reset so the rebuilt list starts at its
            // beginning.
            var panel = parentNode.parent.GetComponent<UIScrollView>();
            if (panel)
            {
                panel.ResetPosition();
            }
        }
        m_selectRC = null;
    }

    void OnClose()
    {
        // Unsubscribing before closing stops a closed panel from rebuilding when business info
        // arrives.
        Singleton<OperationActivity.OperationActivityManager>.Instance.OnPlayerBusinessInfoBack -= updateInfoList;//取消监听购买场景 获取已购买破个数
        Common.UIManager.Instance.CloseScene(this, true);
    }

    void OnClickClose(GameObject go)
    {
        OnClose();
    }


    private void LoadTexture(UITexture bgTexture, string path)
    {
        // Loads asynchronously. If the target is gone or the load fails, the result is handed back
        // to the loader to unload.
        TextureLoader.AsyncLoadTexture(path, retObject =>
        {
            Texture2D texture2d = retObject as Texture2D;
            if (bgTexture != null && texture2d != null)
            {
                bgTexture.mainTexture = texture2d;
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture2d);
            }
        });
    }

    public void OnGetRechargeHasGiftIDList(GS2U_RequestRechargeHasGiftIDListAck msg)
    {
        // Re-runs SetupUI on every cell with its own data and index, which refreshes the bonus
        // display.
        for(int i=0; i<m_items.Count; ++i)
        {
            m_items[i].SetupUI(m_items[i].data, i);
        }
    }

    /// <summary>
    /// One grid cell, added at runtime to a clone of the template item.
    /// </summary>
    class RCItem : MonoBehaviour
    {
        private TPayData m_data;
        public TPayData data
        {
            get
            {
                return m_data;
            }
        }
        private OperationActivity.OperationActivityInfo m_BuinessInfo;
        private GS2U_BusinessPlayerInfo m_playerbuinessInfo;//玩家运营库活动已刷列表数据

        /// <summary>
        /// One effect path per grid position; positions past the last reuse the last path.
        /// </summary>
        private string[] m_vfxPathList = new string[] { "ui/vfx_25_181_1", "ui/vfx_25_181_2", "ui/vfx_25_181_3", "ui/vfx_25_181_4", "ui/vfx_25_181_5", "ui/vfx_25_181_6", "ui/vfx_25_181_7", "ui/vfx_25_181_8" };

        private VFXffect vfxEffect;
        /// <summary>
        /// When RechargeMoney activity data exists, the entry is matched to the activity whose
        /// platform item id has the pay item name as its third part, and a later match overwrites
        /// an earlier one. With activity data but no match, the cell is hidden. The cell is filled
        /// only once an activity is known.
        /// </summary>
        public void SetupUI(TPayData data,int vfxindex)
        {
            m_data = data;
            RechargePanel.Log("RechargeMoney是否是空的"+(Singleton<OperationActivity.OperationActivityManager>.Instance.GetDataByType(OperationActivity.OperationActivityType.RechargeMoney) != null).ToString());
            if (Singleton<OperationActivity.OperationActivityManager>.Instance.GetDataByType(OperationActivity.OperationActivityType.RechargeMoney) != null)
            {
                List<OperationActivity.OperationActivityInfo> listData = Singleton<OperationActivity.OperationActivityManager>.Instance.GetDataByType(OperationActivity.OperationActivityType.RechargeMoney);
                for (int i = 0; i < listData.Count; i++)
                {
                    string[] tmp = listData[i].business.m_platformItemID.Split('/');
                    // The third slash-separated part of the platform item id must equal the item
                    // name.
                    if (tmp[2] == data.item)
                    {
                        m_BuinessInfo = listData[i];
                        RechargePanel.Log("商城数据中找到了" + m_BuinessInfo);
                    }

                }
                if (m_BuinessInfo == null)
                {
                    RechargePanel.Log("商城数据中未找到"+data.item);
                    gameObject.SetActive(false);
                    return;
                }
            }

            m_playerbuinessInfo = Singleton<OperationActivity.OperationActivityManager>.Instance.GetPlayerInfoByType(OperationActivity.OperationActivityType.RechargeMoney);
            RechargePanel.Log("m_data"+m_data+" m_BuinessInfo"+m_BuinessInfo+"transform"+transform);
            

            if (m_data != null && m_BuinessInfo!=null)
            {
                transform.FindChild("Title").GetComponent<UILabel>().text = m_BuinessInfo.business.m_name;
                UITexture icon = transform.FindChild("IconTex").GetComponent<UITexture>();
 
                GameObject goGive = transform.FindChild("Give").gameObject;
                goGive.gameObject.SetActive(false);
                UILabel giveGiveLabel = transform.FindChild("Give/Give").GetComponent<UILabel>();

                

                UILabel rmb = transform.FindChild("Diammond").GetComponent<UILabel>();
                UILabel buyPrice = transform.FindChild("BuyBtn/Label").GetComponent<UILabel>();
                // Assigned rather than added, so repeated SetupUI calls leave exactly one click
                // handler.
                UIEventListener.Get(transform.Find("BuyBtn").gameObject).onClick = OnClickRecharge;
                if (buyPrice)
                {
                    // The shown price is the cash sign plus the discount price, e.g. 4.99 gives
                    // "$4.99".
                    string priceStr = RechargeData.GetCashFlag() + m_data.discount_price.ToString();
                    int num = 0;
                    // The claim count comes from the player's business info; no info, or no entry
                    // for this activity, counts as zero. The bonus with reward coins shows while
                    // the count is below the activity's limit: 0 of 1 shows it, 1 of 1 hides it.
                    if (m_playerbuinessInfo != null && m_playerbuinessInfo.m_claimNum != null)
                    {
                        ActivityNum activityNum = (m_playerbuinessInfo.m_claimNum).Find((ActivityNum _a) =>
                        {
                            if (_a.m_id == m_BuinessInfo.business.m_id)
                            {
                                return true;
                            }
                            return false;
                        });
                        if (activityNum != null)
                        {
                            num = (int)activityNum.m_claimNum;
                        }
                    }
                    if (num < m_BuinessInfo.business.m_claimNum)
                    {
                        goGive.gameObject.SetActive(true);
                        giveGiveLabel.text = m_BuinessInfo.business.m_rewardCoinNum.ToString();
                    }

                    buyPrice.text = priceStr;
                }



                // The picture field may hold several names separated by '|'; the first one drives
                // the final icon, and picType 1 reads it as a local file path.
                string[] pics = m_BuinessInfo.business.m_pic.Split('|');

                LoadTexture(icon, "Textures/Recharge/" + m_BuinessInfo.business.m_pic);
                if (m_BuinessInfo.business.m_picType == 1)
                {
                    StartCoroutine(LoadLocalTexture(icon, pics[0]));       
                }
                else
                {
                    LoadTexture(icon, "Textures/Recharge/" + pics[0]);
                }
                if (rmb)
                {
                    rmb.text = m_data.amount.ToString();
                }
                // Clamps the index so cells past the eighth reuse the last effect.
                if (vfxindex >= m_vfxPathList.Length)
                    vfxindex = m_vfxPathList.Length - 1;
                LoadVFX(m_vfxPathList[vfxindex], transform.FindChild("vfx"), LayerUtils.UITop); 
                RechargePanel.Log("创建完成" + m_BuinessInfo.business.m_name);
            }
        }

        //购买
        private void OnClickRecharge(GameObject go)
        {
            // Checks the same server flag as Open, so switching it off also blocks purchases from
            // a panel that is already open.
            if (!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673665u))
            {
                (Singleton<SinglePanelMgr>.Instance as SinglePanelMgr).MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.personality_noPicFunc), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            
            if (m_data != null)
            {
                RechargeData.Pay(m_data);
            }
        }

        private void LoadVFX(string path, Transform parent, int Layer)
        {
            // Loads only when no effect is held. The callback unloads the result if the cell was
            // destroyed in the meantime (Unity's null check on this), and replaces any effect
            // loaded in between. It then parents the result under the transform in arrObj at ten
            // times scale.
            if (null == vfxEffect)
            {
                Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(path, true, (vfx_halo, arrObj) =>
                {
                    if (null == vfx_halo)
                    {
                        return;
                    }

                    if (null == this)
                    {
                        Singleton<VFXManager>.Instance.Unload(vfx_halo);
                        return;
                    }

                    if (null != vfxEffect)
                    {
                        Singleton<VFXManager>.Instance.Unload(vfxEffect);
                        vfxEffect = null;
                    }

                    UnityUtils.SetLayerRecursively(vfx_halo.transform, Layer, true);

                    vfx_halo.transform.SetParent((Transform)arrObj[0]);
                    vfx_halo.transform.localPosition = Vector3.zero;
                    vfx_halo.transform.localScale = Vector3.one * 10f;
                    vfxEffect = vfx_halo;
                }, parent);
            }
        }

        public IEnumerator LoadLocalTexture(UITexture mTexture, string filePath)
        {
            WWW www = new WWW("file://" + filePath);
            yield return www;

            if (mTexture != null)
            {
                mTexture.mainTexture = www.texture;
            }
            else
            {
                GameObject.Destroy(www.texture);
            }
        }

        /// <summary>
        /// Unloads the held effect when the cell is destroyed, provided the effect manager still
        /// exists.
        /// </summary>
        private void OnDestroy()
        {
            OnDestory();
        }

        private void OnDestory()
        {
            if (Singleton<VFXManager>.Instance != null)
            {
                Singleton<VFXManager>.Instance.Unload(vfxEffect);
            }
        }

        private void LoadTexture(UITexture bgTexture, string path)
        {
            // Same unloading rule as the panel's own loader: a failed load or a missing target
            // returns the texture to the loader.
            TextureLoader.AsyncLoadTexture(path, retObject =>
            {
                Texture2D texture2d = retObject as Texture2D;
                if (bgTexture != null && texture2d != null)
                {
                    bgTexture.mainTexture = texture2d;
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture2d);
                }
            });
        }
    }

    private void ShowRechargeItems(TRechargeType type, List<TPayData> rcData)
    {
        OnGetRCList(rcData);
    }

    public static void Log(string str)
    {
        // Writes to the Recharge log channel; RCItem logs through this too.
        Common.ULogFile.sharedInstance.LogEx("Recharge", str);
    }

}
