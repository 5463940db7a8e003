/*
 * Lets the player choose a chat text colour from the colour config table. Loading builds one
 * ChatColorInfo per config row, restores the choice saved in PlayerPrefs under the role id, and
 * clones one clickable label per colour into a grid. A click stores the choice in a static field
 * and updates the preview. When the panel is destroyed, the choice is applied to the chat manager
 * and saved, with an empty string for colours whose VIP level is 0 or less. The close button or a
 * click on the root closes the panel.
 */
using UnityEngine;
using Common;

public class ChatColorSelectPanel : UIScene
{
    /// <summary>
    /// Static, so it outlives the panel; it is reloaded from PlayerPrefs on each load and read in
    /// OnPreDestroy.
    /// </summary>
    private static ChatColorInfo curChatColorInfo = null;

    /// <summary>
    /// Parallel to the config rows; a null row leaves a null entry that later loops skip.
    /// </summary>
    ChatColorInfo[] allColorInfo;

    private Transform offsetTrs;
    private UILabel m_curChatColorLab;
    private UILabel m_curChatColorName;

    #region public method
    public static ChatColorSelectPanel Open()
    {
        ChatColorSelectPanel uiScene = UIManager.Instance.FindUISceneByType<ChatColorSelectPanel>();
        if (uiScene == null)
        {
            uiScene = UIManager.Instance.OpenScene<ChatColorSelectPanel>("UI/Panel/MainPanel/ChatColorSelectPanel", true, true);
        }
        else
        {
            uiScene.rootGameObject.SetActive(true);
        }

        return uiScene;
    }

    public static void Close()
    {
        ChatColorSelectPanel uiScene = UIManager.Instance.FindUISceneByType<ChatColorSelectPanel>();
        if (uiScene != null)
        {
            UIManager.Instance.CloseScene(uiScene, true);
        }
    }
    #endregion

    #region protected method
    protected override void OnUIResLoaded()
    {
        offsetTrs = rootTransform.FindChild("Anchor/Offset");

        m_curChatColorLab = offsetTrs.FindChild("CurColor/Color").GetComponent<UILabel>();
        m_curChatColorName = offsetTrs.FindChild("CurColor/Name").GetComponent<UILabel>();

        InitAllColor();

        UIEventListener.Get(offsetTrs.FindChild("Close_Button").gameObject).onClick = (GameObject _go) =>
        {
            UIManager.Instance.CloseScene(this, true);
        };

        UIEventListener.Get(rootTransform.gameObject).onClick = (GameObject _go) =>
        {
            UIManager.Instance.CloseScene(this, true);
        };
    }

    protected override void OnPreDestroy()
    {
        // With no selection, nothing is applied or saved.
        if(curChatColorInfo != null)        
        {
            if(ChatManager.Instance != null)
            {
                ChatManager.Instance.curColor = curChatColorInfo.colorValue;
                // Saving an empty string for colours with no VIP level makes the next load pick
                // the first such colour again.
                PlayerPrefs.SetString(PelnoTra.LPersistentData.lpRoleId.ToString(), curChatColorInfo.vipLv > 0 ? curChatColorInfo.colorValue
                                                                                                               : string.Empty);
            }
        }
    }
    #endregion

    private void SetSelectColorInfo(ChatColorInfo info)
    {
        curChatColorInfo = info;
        ShowColorInfo(info);
    }

    private void ShowColorInfo(ChatColorInfo info)
    {
        if (info == null)
        {
            m_curChatColorLab.text = string.Empty;
            m_curChatColorLab.color = Color.white;
        }
        else
        {
            m_curChatColorLab.text = info.colorName;
            // The colour code is parsed as 24-bit hex starting at offset 0.
            m_curChatColorLab.color = NGUIText.ParseColor24(info.colorValue, 0);
        }
    }

    private void InitAllColor()
    {
        var infos = Database.CfgVIP_color.GetAll();
        allColorInfo = new ChatColorInfo[infos.Length];
        for (int ix = 0; ix < infos.Length; ix++)
        {
            var dbInfo = infos[ix];
            if (dbInfo != null)
            {
                ChatColorInfo info = new ChatColorInfo();
                info.vipLv = dbInfo.vip_level;
                info.colorName = dbInfo.colour_name;
                info.colorValue = dbInfo.colour_code;

                allColorInfo[ix] = info;
            }
        }
        InitCurChatColor();
        ShowAllColor();
    }

    private void InitCurChatColor()
    {
        string value = PlayerPrefs.GetString(PelnoTra.LPersistentData.lpRoleId.ToString(), string.Empty);
        curChatColorInfo = GetChatColorInfoByValue(value);
        ShowColorInfo(curChatColorInfo);
    }

    private void ShowAllColor()
    {
        GameObject parent = offsetTrs.FindChild("AllColor/Offset").gameObject;
        GameObject clone = parent.transform.FindChild("Clone").gameObject;
        UILabel cloneLabel = clone.GetComponent<UILabel>();
        UILabel cloneLineLabel = clone.transform.FindChild("Line").GetComponent<UILabel>();

        // Shrinking the template keeps it invisible while it is still active and serving as the
        // clone source.
        clone.transform.localScale = Vector3.zero;
        if (allColorInfo != null)
        {
            for (int ix = 0; ix < allColorInfo.Length; ix++)
            {
                if (allColorInfo[ix] != null)
                {
                    // The template's labels are set before each clone, so each copy gets that
                    // entry's name and colour.
                    cloneLabel.text = allColorInfo[ix].colorName;
                    cloneLabel.color = NGUIText.ParseColor24(allColorInfo[ix].colorValue, 0);
                    cloneLineLabel.color = NGUIText.ParseColor24(allColorInfo[ix].colorValue, 0);

                    GameObject go = NGUITools.AddChild(parent, clone);
                    if (go != null)
                    {
                        go.SetActive(true);
                        UIEventListener uiEvLis = UIEventListener.Get(go);
                        // The info object is stored on the listener and read back in
                        // OnClick_ColorInfo.
                        uiEvLis.parameter = allColorInfo[ix];
                        uiEvLis.onClick += OnClick_ColorInfo;
                    }
                }
            }
            // Only after every clone is made is the template deactivated, then the grid lays out
            // the clones.
            clone.SetActive(false);
            parent.transform.GetComponent<UIGrid>().Reposition();
        }
    }

    private void OnClick_ColorInfo(GameObject go)
    {
        ChatColorInfo info = UIEventListener.Get(go).parameter as ChatColorInfo;
        if (info != null)
        {
            SetSelectColorInfo(info);
        }
    }

    private ChatColorInfo GetChatColorInfoByValue(string value)
    {
        ChatColorInfo info = null;
        if (allColorInfo != null)
        {
            for (int ix = 0; ix < allColorInfo.Length; ix++)
            {
                if (allColorInfo[ix] != null)
                {
                    // An empty saved value selects the first entry with a VIP level of 0 or less;
                    // otherwise the first exact code match is used, and null is returned if
                    // nothing matches.
                    if (string.IsNullOrEmpty(value) && allColorInfo[ix].vipLv <= 0)
                    {
                        info = allColorInfo[ix];
                        break;
                    }
                    else if (string.Equals(allColorInfo[ix].colorValue, value))
                    {
                        info = allColorInfo[ix];
                        break;
                    }
                }
            }
        }
        return info;
    }

    /// <summary>
    /// One colour row: the VIP level it needs, its display name and its hex code.
    /// </summary>
    private class ChatColorInfo
    {
        public int vipLv = 0;
        public string colorName = string.Empty;
        public string colorValue = string.Empty;
    }
}
