/*
 * Lists the limited-time titles in a two-column grid, each cell named by its title id and labelled
 * with its state. It also shows the selected title's description, its remaining time and a dress
 * or undress button. Awake builds the grid from the config table sorted by rank, wires the button
 * to send a state change to the server, and listens for the local player's LimiteTitle attribute.
 * When the dressed title id changes, through that signal or through the static ChangeLimiteTitle,
 * the dressTitleId setter refreshes the cells of the old title and the new one. A static field
 * holds the live instance for that static method.
 */
using System.Collections.Generic;
using UnityEngine;

public class TitleLimitePanel : MonoBehaviour
{
    Color selectColor = Color.green;
    Color noGetColor = new Color(1, 0, 0);
    Color getColor = new Color(0, 1, 0);
    Color dressColor = new Color(1f, 0.8f, 0);

    const int maxLineCount = 2;
    static TitleLimitePanel titleLimitePanel;
    const int weightSpac = 345;//宽间距
    const int heightSpac = 125;//高间距

    UILabel m_timeLab;
    UILabel m_descLab;
    UILabel m_dresBtnLab;

    GameObject m_dresBtnObj;

    GameObject m_selectObj;
    GameObject m_parentObj;
    GameObject m_cloneObj;
    UISprite m_cloneBg;
    UISprite m_titlePic;
    UILabel m_titleState;

    bool isDressEd = false;
    /// <summary>
    /// The setter acts only on a real change and refreshes both cells, so the old title loses its
    /// dressed mark and the new one gains it.
    /// </summary>
    int dressTitleId 
    {
        get { return m_dressTitleId; }
        set 
        {
            if (m_dressTitleId != value)
            {
                int oldValue = m_dressTitleId;
                m_dressTitleId = value;
                ChangeState(oldValue);
                ChangeState(m_dressTitleId);
            }
        }
    }
    int m_dressTitleId = 0;
    int titleCount = 0;

    long endTime = 0;//结束时间时间

    void Awake()
    {
        // Set first so that ChangeLimiteTitle reaches this instance; OnDestroy clears it.
        titleLimitePanel = this;

        Transform detailTransform = transform.FindChild("Detail");
        m_timeLab = detailTransform.FindChild("Time/Info").GetComponent<UILabel>();
        m_descLab = detailTransform.FindChild("Desc/Info").GetComponent<UILabel>();
        m_dresBtnObj = detailTransform.FindChild("DressButton").gameObject;
        m_dresBtnLab = detailTransform.FindChild("DressButton/Name").GetComponent<UILabel>();

        m_parentObj = transform.FindChild("List/Grid").gameObject;
        Transform itemTransform = transform.FindChild("List/Grid/Item");
        m_cloneObj = itemTransform.gameObject;
        m_cloneBg = itemTransform.GetComponent<UISprite>();
        m_titlePic = itemTransform.FindChild("Pic").GetComponent<UISprite>();
        m_titleState = itemTransform.FindChild("State").GetComponent<UILabel>();


        // If the dressed title is selected, sending id 0 takes it off; otherwise the id parsed
        // from the cell name is sent unless that title is already dressed. Nothing is sent while
        // no cell is selected.
        UIEventListener.Get(m_dresBtnObj).onClick = (_go) =>
        {
            if (m_selectObj == null)
                return;

            if (isDressEd)
            {
                Network.Messages.U2GS_ChangeLimiteTitleState msgNoDress = new Network.Messages.U2GS_ChangeLimiteTitleState();
                msgNoDress.m_titleID = 0;
                Network.Networker.Instance.SendMessage(msgNoDress);
            }
            else
            {
                ushort id = 0;
                ushort.TryParse(m_selectObj.name, out id);
                if (id != dressTitleId)
                {
                    Network.Messages.U2GS_ChangeLimiteTitleState msg = new Network.Messages.U2GS_ChangeLimiteTitleState();
                    msg.m_titleID = id;
                    Network.Networker.Instance.SendMessage(msg);
                }
            }
        };

        InitAllTitle();

        // OnDestroy removes the handler with a new delegate of the same method and target, which
        // compares equal to this one, so the subscription ends with the panel.
        Game.Sig.property.slot_AttributeChange_int += new Game.SigDef.AttributeChange_int(OnLpAttrChanged_int);
    }

    void Update()
    {
        // Refreshed every frame so the countdown keeps moving; SelectTitle sets endTime for the
        // selected title, or 0 when the player has no info for it.
        if (endTime > 0)
        {
            m_timeLab.text = UICommon.BaseTips.GetTimeDesc(endTime);
        }
        else
        {
            m_timeLab.text = Locale.TextManager.GetText_S(Locale.TextDef.characters_countdown1);
        }
    }

    void OnDestroy()
    {
        titleLimitePanel = null;
        Game.Sig.property.slot_AttributeChange_int -= new Game.SigDef.AttributeChange_int(OnLpAttrChanged_int);
    }

    private void OnLpAttrChanged_int(PelnoTra.Character owner, RolebaseAttribute attr, int value, bool relativeValue)
    {
        if (owner != null && owner.IsLocal() && attr == RolebaseAttribute.LimiteTitle)
        {
            dressTitleId = value;
        }
    }

    /// <summary>
    /// Finds the cell by name, so nothing changes when no cell is named after titleId. For the
    /// selected cell it also redoes the details, which updates isDressEd and the button label.
    /// </summary>
    void ChangeState(int titleId)
    {
        Transform infoObj = m_parentObj.transform.FindChild(titleId.ToString());
        if (infoObj != null)
        {
            Network.Messages.TitleInfo infoMsg = null;
            TitleSystemPanel.s_limiyeInfo.TryGetValue(titleId, out infoMsg);
            UILabel state = infoObj.FindChild("State").GetComponent<UILabel>();
            if (state != null)
            {
                GetStateDesc(infoMsg, state);
            }
            if (infoObj.gameObject == m_selectObj)
            {
                SelectTitle(infoObj.gameObject, Database.Cfgtitlesystem.Get(titleId), infoMsg);
            }
        }
    }

    void InitAllTitle()
    {
        // Read before any cell exists, so the setter's ChangeState finds no cell; each cell's
        // state is set instead as the cell is built.
        InitDressTitleId();//称号显示ID
        List<Database.Cfgtitlesystem> listInfo = Database.Cfgtitlesystem.GetByType((int)Database.eTitle.Limite);
        // Sorted by ascending rank; the first title after sorting is the one selected at start.
        listInfo.Sort((a, b) => { return a.rank - b.rank; });//排序

        // The prototype is active while cloning so the clones start active, then it is hidden so
        // it does not show in the grid itself.
        m_cloneObj.SetActive(true);

        titleCount = 0;
        for (int i = 0; i < listInfo.Count; i++)
        {
            InitTitleInfo(listInfo[i], i == 0);
        }
        m_cloneObj.SetActive(false);

        transform.FindChild("List").GetComponent<UIScrollView>().ResetPosition();
    }

    //初始胡称号显示标志
    void InitDressTitleId()
    {
        PelnoTra.Scene scene = WorldState.activeScene;
        PelnoTra.LocalPlayer player = scene == null ? null : scene.GetLocalPlayer();

        if (player != null && player.props != null)
            dressTitleId = player.props.GetBaseProp<int>(RolebaseAttribute.LimiteTitle);
    }

    void InitTitleInfo(Database.Cfgtitlesystem info, bool isFist)
    {
        if (info == null)
            return;

        // The prototype's picture and state label are set before cloning so the new cell copies
        // them.
        UIResourPath.SetAllSprite(ResourceType.Tittle, m_titlePic, info.param);
        m_titlePic.MakePixelPerfect();

        Network.Messages.TitleInfo  ret = null;
        TitleSystemPanel.s_limiyeInfo.TryGetValue(info.id, out ret);
        GetStateDesc(ret, m_titleState);

        GameObject NewObj = NGUITools.AddChild(m_parentObj, m_cloneObj);
        if (NewObj != null)
        {
            NewObj.name = info.id.ToString();

            if (isFist)
                SelectTitle(NewObj, info, ret);

            // Integer division truncates toward zero, so cell 0 sits at (0, 0), cell 1 at (345,
            // 0), cell 2 at (0, -125) and cell 3 at (345, -125).
            NewObj.transform.localPosition = new Vector3((titleCount % maxLineCount) * weightSpac,
                (-titleCount / maxLineCount) * heightSpac);
            titleCount++;
            // The click handler keeps the TitleInfo read at build time, while ChangeState reads
            // the current one instead.
            UIEventListener.Get(NewObj).onClick = (_go) =>
            {
                SelectTitle(_go, info, ret);
            };
        }
    }

    /// <summary>
    /// A title with no info shows the countdown text in red, the dressed title shows the dressed
    /// text in yellow-orange, and any other owned title gets an empty label.
    /// </summary>
    void GetStateDesc(Network.Messages.TitleInfo info, UILabel lab)
    {
        if (lab == null)
            return;

        string desc = string.Empty;
        Color color = noGetColor;
        if (info == null)
        {
            desc = Locale.TextManager.GetText_S(Locale.TextDef.characters_countdown1);
            color = noGetColor;
        }
        else if (info.m_titleID == dressTitleId)
        {
            desc = Locale.TextManager.GetText_S(Locale.TextDef.common_dressed);
            color = dressColor;
        }

        lab.text = desc;
        lab.color = color;
    }

    /// <summary>
    /// The details and the button refresh on every call, even for the cell already selected; only
    /// the highlight swap is skipped then. The dress button is shown only for titles with server
    /// info.
    /// </summary>
    void SelectTitle(GameObject obj, Database.Cfgtitlesystem infoDb, Network.Messages.TitleInfo infoMsg)
    {
        if (infoDb != null)
        {
            m_descLab.text = infoDb.describe;
            m_timeLab.text = GetTimeDesc(infoDb.id);
        }

        m_dresBtnObj.SetActive(infoMsg != null);
        if (infoMsg != null)
        {
            endTime = infoMsg.m_endTime;
            isDressEd = infoMsg.m_titleID == dressTitleId;
            m_dresBtnLab.text = isDressEd ? Locale.TextManager.GetText_S(Locale.TextDef.fashion_down) : Locale.TextManager.GetText_S(Locale.TextDef.G_8);
        }
        else
        {
            endTime = 0;
        }
        
        if (m_selectObj == obj)
            return;

        if (m_selectObj != null)
        {
            m_selectObj.GetComponent<UISprite>().color = Color.white;
        }
        m_selectObj = obj;
        obj.GetComponent<UISprite>().color = selectColor;
    }

    string GetTimeDesc(int titleId)
    {
        string desc = string.Empty;
        Network.Messages.TitleInfo info = null;
        TitleSystemPanel.s_limiyeInfo.TryGetValue(titleId, out info);

        if (info != null && info.m_endTime > 0)
        {
            desc = UICommon.BaseTips.GetTimeDesc(info.m_endTime);
        }
        else
        {
            desc = Locale.TextManager.GetText_S(Locale.TextDef.characters_countdown1);
        }

        return desc;
    }

    /// <summary>
    /// Does nothing while no panel is alive; a panel built later picks up the dressed id through
    /// InitDressTitleId.
    /// </summary>
    public static void ChangeLimiteTitle(int id, Network.Messages.TitleInfo info)
    {
        if (titleLimitePanel != null)
        {
            titleLimitePanel.dressTitleId = id;
        }
    }
}
