/*
 * Shows rewards for completing resource updates and lets the player claim them. Server state
 * arrives through the static OnRecvInfo and is kept in s_data. Both the static queries and every
 * page instance read s_data, and OnRecvInfo also refreshes whichever page is open on WelfarePanel
 * or NewWelfarePanel. UpdateUI sorts unclaimed entries first, then by update count, and rebuilds
 * one row per entry. Progress comes from LocalVersion.pkgLevel: a Get click sends a claim request
 * when that count has been reached, and otherwise runs the update check in OnClickUpdate.
 */
using UnityEngine;
using Common;
using Network;
using Network.Messages;
using Locale;
using System.Collections.Generic;
using Welfare;
using Database;
using System;

public class ResUpdateReward : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives any page and is still available when a page is created later. It
    /// stays null until the first message arrives.
    /// </summary>
    public static GS2U_GetRewardUpdateResource s_data = null;
    private UILabel m_current;
    private Transform m_update;
    private Transform m_curDesc;

    #region ResUpdateReward

    /// <summary>
    /// True when at least one entry still has m_flag false; false when there is no data.
    /// </summary>
    public static bool Getable()
    {
        if (s_data != null && s_data.m_resultList != null)
        {
            for (int i = 0; i < s_data.m_resultList.Count; i++)
            {
                if (s_data.m_resultList[i].m_flag == false)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 是否都领取了
    /// </summary>
    /// <returns></returns>
    public static bool IsAllGeted()
    {
        // Starts as true, so missing data or an empty list counts as all claimed.
        bool ret = true;
        if (s_data != null && s_data.m_resultList != null)
        {
            for (int i = 0; i < s_data.m_resultList.Count; i++)
            {
                ret = ret && s_data.m_resultList[i].m_flag;
            }
        }
        return ret;
    }

    public static void OnRecvInfo(GS2U_GetRewardUpdateResource msg)
    {
        s_data = msg;

        if (s_data != null && s_data.m_resultList != null)
        {
            // Sorts ascending by m_count; UpdateUI sorts again with claimed entries moved last.
            s_data.m_resultList.Sort((a, b) => { return (a.m_count < b.m_count) ? (-1) : ((a.m_count > b.m_count) ? 1 : 0); });
        }

        WelfarePanel welfarepanel = UIManager.Instance.FindUISceneByType<WelfarePanel>(false);
        ResUpdateReward resUpdateReward = welfarepanel == null ? null : welfarepanel.resUpdateReward;
        // The function menu opens NewWelfarePanel, whose page is the same script.
        NewWelfarePanel newWelfare = UIManager.Instance.FindUISceneByType<NewWelfarePanel>(false);
        // A page opened from the function menu lives on NewWelfarePanel and is refreshed only when
        // WelfarePanel has no page.
        if (resUpdateReward == null && newWelfare != null) resUpdateReward = newWelfare.resUpdateReward;
        if (resUpdateReward != null)
        {
            resUpdateReward.UpdateUI();
        }
        // The welfare manager is notified whether or not a page is open.
        WelfareManager.Instance.ChangeDailyInfo(WelfareType.ResUpdate);
    }

    #endregion

    void Awake()
    {
        Transform explaining = transform.FindChild("Cur");
        m_current = explaining == null ? null : explaining.GetComponent<UILabel>();
        m_curDesc = transform.FindChild("CurDesc");
        m_update = transform.FindChild("Update");

        if (m_update)
        {
            UIEventListener evt = UIEventListener.Get(m_update.gameObject);
            evt.onClick = OnClickUpdate;
        }
        // Because Awake builds the rows, a newly created page shows whatever s_data held before it
        // existed.
        UpdateUI();
    }

    #region NGUIMgr

    void Start()
    {
        // The page is found again through TryWelfarePanel. When there is none, the texture is
        // unloaded instead of applied.
        TextureLoader.AsyncLoadTexture("Textures/UI/QianDao_bak", delegate(UnityEngine.Object retObject)
        {
            Texture2D dynaTex = retObject as Texture2D;
            WelfarePanel panel = SinglePanelMgr.sharedInstance.TryWelfarePanel();
            ResUpdateReward resUpdateReward = panel == null ? null : panel.resUpdateReward;
            if (resUpdateReward != null)
            {
                Transform bg = resUpdateReward.transform.FindChild("Bgbak");
                UITexture dynaSp = bg == null ? null : bg.GetComponent<UITexture>();
                if (dynaSp != null && dynaTex != null)
                {
                    dynaSp.mainTexture = dynaTex as Texture;
                }
                panel.AddDynaUsedTextures(dynaTex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref dynaTex);
            }
        });
    }

    private void OnDestroy()
    {
    }
    #endregion

    #region UI

    public void UpdateUI()
    {
        if (s_data != null && s_data.m_resultList != null)
        {
            s_data.m_resultList.Sort(new Comparison<RewardUpdateResource>(CompareInfo));
            SetupUI();
        }
    }

    /// <summary>
    /// Unclaimed entries come before claimed ones, and ties are broken by ascending m_count. For
    /// example, (claimed,1), (unclaimed,2), (unclaimed,1) sorts to (unclaimed,1), (unclaimed,2),
    /// (claimed,1).
    /// </summary>
    private int CompareInfo(RewardUpdateResource a, RewardUpdateResource b)
    {
        if (a.m_flag == b.m_flag)
        {

            if (a.m_count >= b.m_count)
            {
                return a.m_count > b.m_count ? 1 : 0;
            }
            else
            {
                return -1;
            }
        }
        else if (!a.m_flag)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    bool IsPanelExist()
    {
        return UIManager.Instance.FindUISceneByType<WelfarePanel>(false)!=null;
    }

    void SetupUI()
    {
        bool canUpdate =CanUpdate();

        if (m_update)
        {
            m_update.gameObject.SetActive(canUpdate);
        }
        if (m_current)
        {
            // For example, pkgLevel 2 gives GetDescription(1), the text for "one". A pkgLevel of
            // 99 counts as 3, so the Update button is hidden and the finish text is shown.
            m_current.text = canUpdate ? GetDescription(GetCurrentUpdated() - 1) : TextManager.GetText_S(TextDef.reward_for_res_update_finish);
        }
        Transform grid = transform.FindChild("List/Grid");
        UIGrid uiGrid = grid == null ? null : grid.GetComponent<UIGrid>();
        // The first child is the template for cloned rows, so the grid needs at least one child.
        Transform gridExp = grid == null ? null : grid.GetChild(0);
        GameObject gridExpGo = gridExp == null ? null : gridExp.gameObject;

        if (uiGrid)
        {
            for (int i = 0; i < grid.childCount; i++)
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }

            // Rows beyond the list length were hidden above and stay hidden.
            for (int i = 0; i < s_data.m_resultList.Count; i++)
            {
                GameObject go = null;
                if (i < grid.childCount)
                {
                    go = grid.GetChild(i).gameObject;
                }
                else
                {
                    go = NGUITools.AddChild(grid.gameObject, gridExpGo);
                }
                go.SetActive(true);
                SetupRewards(go, s_data.m_resultList[i]);
            }

            UIScrollView scll = grid.parent.GetComponent<UIScrollView>();
            if (uiGrid)
            {
                uiGrid.repositionNow = true;
            }

            if (scll)
            {
                scll.ResetPosition();
            }
        }
    }

    string GetDescription(int count)
    {
        // Counts 1 and 2 select index count-1; any other count, including 0, gives the "none"
        // text.
        if (count >= 1 && count <= 2)
        {
            string[] str = new string[]{
                TextManager.GetText_S(TextDef.one),
                TextManager.GetText_S(TextDef.two)
            };
            return string.Format(TextManager.GetText_S(TextDef.reward_for_res_update_count), str[count - 1] );
        }
        else
        {
            return TextManager.GetText_S(TextDef.reward_for_res_update_none);
        }
    }

    void SetupRewards(GameObject go, RewardUpdateResource config)
    {
        bool alreadyGet = config.m_flag;
       
        if (go != null && config != null)
        {
            Transform trans = go.transform.FindChild("Name");
            UILabel nameLabel = trans == null ? null : trans.GetComponent<UILabel>();
            if (nameLabel)
            {
                string[] str = new string[]
                {
                    TextManager.GetText_S(TextDef.one),
                    TextManager.GetText_S(TextDef.two)
                };

                // Only counts 1 and 2 get a name; any other count leaves the label empty.
                if(config.m_count > 0 && config.m_count < 3){
                    string tempstr = TextManager.GetText_S(TextDef.reward_for_res_update_name);
                    tempstr = string.Format(tempstr, str[(config.m_count - 1)]);
                    nameLabel.text =  tempstr;
                }else{
                    nameLabel.text = "";
                }
            }
            trans = go.transform.FindChild("Get");
            UIEventListener evt = trans == null ? null : UIEventListener.Get(trans.gameObject);
            if(evt)
            {
                BoxCollider btn = trans.GetComponent<BoxCollider>();
                if(btn)
                {
                    btn.isTrigger = true;
                }
                // The row's update count rides with the button and is read back in OnClickGet.
                evt.parameter = config.m_count;
                evt.onClick = OnClickGet;
                // A claimed row hides Get and shows its sibling Geted; an unclaimed row does the
                // reverse.
                SetButtonGet(trans,alreadyGet);
            }
            trans = go.transform.FindChild("List/Grid");
            if (trans != null && config.m_rewardList != null)
            {
                for (int i = 0; i < config.m_rewardList.Count; i++)
                {
                    SetupGrid(trans, i,config.m_rewardList[i].m_itemid, config.m_rewardList[i].m_number,false);
                }
                UIGrid uiGrid = trans.GetComponent<UIGrid>();
                UIScrollView scrollView = trans.parent.GetComponent<UIScrollView>();
                if (uiGrid)
                {
                    uiGrid.repositionNow = true;
                }
                if(scrollView)
                {
                    scrollView.ResetPosition();
                }
            }
        }
    }

    /// <summary>
    /// Places one reward item in a slot, reusing the child at idx or creating a new one. Unlike the
    /// counterpart in OperatorActivity, it never changes the number colour.
    /// </summary>
    bool SetupGrid(Transform parent, int idx, int id, int param,bool effect)
    {
        if (parent == null)
        {
            return false;
        }
        Cfgitem data = Cfgitem.GetFromDict(id);
        GoodGrid grid = null;

        if (parent.childCount > idx)
        {
            grid = parent.GetChild(idx).GetComponent<GoodGrid>();
            grid.Set(data, param);
            grid.gameObject.name = id.ToString();
        }
        else
        {
            grid = GoodGrid.Create(data, param);
            grid.gameObject.name = id.ToString();
            Transform ctrans = grid.transform;
            ctrans.parent = parent.transform;
            ctrans.localPosition = Vector3.zero;
            ctrans.localRotation = Quaternion.identity;
            ctrans.localScale = Vector3.one;
            grid.gameObject.layer = parent.gameObject.layer;
        }
        grid.SetEffect(effect ? "UI/Skin/ItemEffect" : "");
        return true;
    }

    void SetButtonGet(Transform trans,bool isgeted)
    {
        if (trans)
        {
            trans.gameObject.SetActive(!isgeted);
            Transform btn = trans.parent.FindChild("Geted");
            if(btn)
            {
                btn.gameObject.SetActive(isgeted);
            }
        }
    }
    #endregion

    #region  check_resupdate
    
    private bool CanUpdate()
    {
        return GetCurrentUpdated() < 3;
    }

    private int GetCurrentUpdated()
    {
        // A pkgLevel of 99 is reported as 3; any other value is returned unchanged.
        int pkgLevel = Singleton<LocalVersion>.Instance.pkgLevel;
        ULogFile.sharedInstance.Log("GetCurrentUpdated:" + pkgLevel);
        if (pkgLevel == 99)
        {
            return 3;
        }
        else
        {
            return pkgLevel;
        }
    }

    private bool CanGet(int resUpdateCount)
    {
        bool canGet = false;
        int pkgLevel = Singleton<LocalVersion>.Instance.pkgLevel;
        // With pkgLevel 1, count 0 gives 1 <= 1, which is claimable, while count 1 gives 2 <= 1,
        // which is not. A pkgLevel of 99 allows every count.
        if (pkgLevel == 99)
            canGet = true;
        else
            canGet = (resUpdateCount + 1) <= pkgLevel;

        ULogFile.sharedInstance.Log(canGet.ToString() +" CanGet: "+ pkgLevel);
        return canGet;
    }

    #endregion

    #region Event
    void OnClickGet(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener)
        {
            // Unboxes the value that SetupRewards stored in the listener's parameter.
            byte resUpdateCount = (byte)listener.parameter;
            if (CanGet(resUpdateCount))
            {
                U2GS_GetUpdateReward req = new U2GS_GetUpdateReward();
                req.m_count = resUpdateCount;
                Networker.Instance.SendMessage(req);
            }
            else
            {
                // When the required update count has not been reached, the click runs the update
                // check instead of a claim.
                OnClickUpdate(go);
            }
        }
    }

    void OnClickUpdate(GameObject go)
    {
        // The update check runs only while this server setting reads false; when it is true, the
        // click does nothing.
        if (!GameSettingData.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673610u))
        {
            ResourcePatch.checkWhetherCanUpdateToNextRes(go);
        }
    }
    #endregion
}
