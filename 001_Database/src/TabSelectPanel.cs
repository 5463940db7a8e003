/*
 * A panel that offers a random set of identity tags, lets the player toggle some of them and
 * submits the picks to FriendsManager. OnUIResLoaded reads the tag limit, wires the buttons and
 * calls InitTab. InitTab draws tag ids through GetTags and GetID and builds one grid cell per tag.
 * The change button rebuilds the cells with a fresh draw, and the sure button checks the selection
 * against the limit before sending it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using Locale;

public class TabSelectPanel : UIScene
{
    public static TabSelectPanel Open() 
    {
        // An existing instance is reused by reactivating its root instead of opening a second
        // scene.
        TabSelectPanel m_StaticPanel = UIManager.Instance.FindUISceneByType<TabSelectPanel>();
        if (m_StaticPanel == null)
        {
            m_StaticPanel = UIManager.Instance.OpenScene<TabSelectPanel>("UI/Panel/PlayerInfoPanel/TabSelectPanel", true, true);
        }
        else
        {
            //  存在則重新再開
            m_StaticPanel.rootGameObject.SetActive(true);
        }
        return m_StaticPanel;
    }
    public static void Close() 
    {
        TabSelectPanel m_StaticPanel = UIManager.Instance.FindUISceneByType<TabSelectPanel>();
        if (m_StaticPanel != null)
            UIManager.Instance.CloseScene(m_StaticPanel, true);
    }
    #region Private Field
    //  Tran
    private Transform mTran;

    //  關閉按鈕
    private GameObject closeBtn;
    private GameObject sureBtn;
    private GameObject changeBtn;

    private UIGrid grid;
    private GameObject tmp;

    private List<int> currentIDs = new List<int>();
    private System.Random rand = new System.Random();

    private List<byte> selectIDs = new List<byte>();

    /// <summary>
    /// Read from the first element of the config array; used both as the number of tags offered per
    /// draw and as the most tags a player may hold.
    /// </summary>
    private int limitCount;
    #endregion
    #region Event
    #endregion
    #region Public Method
    protected override void OnUIResLoaded()
    {
        limitCount = Database.Cfgglobalsetup.GetIntArray("identity_tag_count")[0];

        mTran = _rootTransform;
        //  關閉按鈕
        closeBtn = mTran.Find("Anchor/Title/Close").gameObject;
        if (closeBtn != null)
        {
            UIEventListener.Get(closeBtn).onClick = OnClose;
        }

        sureBtn = mTran.Find("Anchor/sure").gameObject;
        if (sureBtn != null)
        {
            UIEventListener.Get(sureBtn).onClick = ClickSure;
        }

        changeBtn = mTran.Find("Anchor/change").gameObject;
        if (changeBtn != null)
        {
            UIEventListener.Get(changeBtn).onClick = ClickChange;
        }

        grid = mTran.Find("Anchor/grid").GetComponent<UIGrid>();
        tmp = mTran.Find("Anchor/tmp").gameObject;
        
        InitTab();
    }

    private void InitTab()
    {
        // Selection is reset on every draw, matching the select markers hidden below, so toggles
        // stay in step with the list.
        selectIDs.Clear();
        GetTags();
        for (int i = 0; i < currentIDs.Count; i++)
        {
            Database.Cfgidentity_tag t = Database.Cfgidentity_tag.Get(currentIDs[i]);

            if (t == null)
                continue;

            // Cells are named by index and reused across draws, so a refresh creates no new
            // children once enough exist.
            Transform tTran = grid.transform.Find(i.ToString());

            if (tTran == null)
                tTran = NGUITools.AddChild(grid.gameObject, tmp).transform;

            tTran.name = i.ToString();
            tTran.gameObject.SetActive(true);
            tTran.Find("select").gameObject.SetActive(false);

            tTran.Find("value").GetComponent<UILabel>().text = t.tag;
            UISprite item = tTran.Find("Background").GetComponent<UISprite>();
            // rand.Next(0, 3) yields 0, 1 or 2, so one of three backgrounds is picked per cell.
            item.spriteName = "TitleBg_" + rand.Next(0, 3);

            // Assigned with = rather than +=, so a reused cell keeps only the handler for its
            // current tag.
            UIEventListener.Get(item.gameObject).onClick = (item_go)=> {
                GameObject GoSelect = tTran.Find("select").gameObject;
                GoSelect.SetActive(!GoSelect.activeSelf);
                if (!selectIDs.Contains((byte)t.id))
                {
                    selectIDs.Add((byte)t.id);
                }
                else
                {
                    selectIDs.Remove((byte)t.id);
                }
            };
        }

        

        grid.Reposition();
        grid.transform.GetComponent<UIScrollView>().ResetPosition();
    }

    private void ClickSure(GameObject obj)
    {
        if (selectIDs != null && selectIDs.Count > 0)
        {
            Network.Messages.GS2U_Identity_Ack info = Singleton<FriendsManager>.Instance.playerCardInfo;
            if (info != null)
            {
                int count = info.m_idi_listTag == null ? 0 : info.m_idi_listTag.Count;
                // For example, with limitCount 5, 3 tags held and 3 selected, 6 > 5 blocks the
                // submit and the tip reports 2 slots left. If exactly 5 are held, the full-list
                // text is shown instead.
                if (count + selectIDs.Count > limitCount)
                {
                    string tip =  count == limitCount ? TextManager.GetText_S(TextDef.friend_22) : string.Format(TextManager.GetText_S(TextDef.friend_23), (limitCount - count).ToString());
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip, null, null);
                    return;
                }
            }
            
            // This is also reached when playerCardInfo is null, in which case the limit is not
            // checked.
            Singleton<FriendsManager>.Instance.AddTab(selectIDs);
        }
    }

    private void ClickChange(GameObject obj) 
    {
        InitTab();
    }

    private void GetTags() 
    {
        // The first draw adds straight into currentIDs. Later draws exclude the previous set as
        // well, so a change never repeats a tag just shown.
        if (currentIDs.Count == 0)
        {
            for (int i = 0; i < limitCount; i++)
            {
                GetID(currentIDs, currentIDs);
            }
        }
        else
        {
            List<int> tagList = new List<int>();
            for (int i = 0; i < limitCount; i++)
            {
                GetID(currentIDs, tagList);
            }
            currentIDs = tagList;
        }
    }

    private void GetID(List<int> list, List<int> newList) 
    {
        // The int overload of Range excludes the upper bound, so ids run from 1 to rowCount - 1.
        int id = UnityEngine.Random.Range(1, Database.Cfgidentity_tag.rowCount);
        Network.Messages.GS2U_Identity_Ack info = Singleton<FriendsManager>.Instance.playerCardInfo;
        // A duplicate in either list, or a tag the player already holds, is redrawn by calling
        // GetID again until an unused id comes up.
        if (newList.Contains(id) || list.Contains(id) || (info != null && info.m_idi_listTag != null && info.m_idi_listTag.Contains((byte)id))) 
        {
            GetID(list, newList);
        }
        else
        {
            newList.Add(id);
        }
    }
    protected override void OnPreDestroy()
    {
    }
    #endregion
    #region Private Method
    private void OnClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this, true);
    }
    #endregion
}
