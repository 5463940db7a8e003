/*
 * Tracks the local player's wing progression and keeps the open wing panel in step with attribute
 * changes. Two levels are read from persistent character properties on first access and cached,
 * with zero meaning not yet loaded. Initialize builds a deduplicated list of every item ID the
 * wing config accepts, and CheckCanAddExp uses it to total the experience those items in the bag
 * would give. WingLevelChange receives attribute events only between EnterGameCreateMsg and
 * QuitGameDestoryMsg, and it forwards each change to the wing panel only when the panel manager
 * returns one.
 */
using System.Collections.Generic;
using Goods;
using Common;

public class WingPanelLogic : Singleton<WingPanelLogic>
{
    private int m_nowLevel=0;
    public int nowLevel
    {
        get
        { 
            // Zero doubles as the unloaded marker, so a stored level of 0 is re-read from
            // persistent data on every get; BackToLoginClearData relies on this to force a reload
            // on the next read.
            if(m_nowLevel==0)
            {
                m_nowLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_ClosetLevel);
            }
            return m_nowLevel;
        }
        set
        {
            m_nowLevel = value;
        }
    }

    private int m_dressLevel=0;
    public int dressLevel
    {
        get
        {
            if (m_dressLevel == 0)
            {
                m_dressLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.WingLevel);
            }
            return m_dressLevel;
        }
        set
        {
            m_dressLevel = value;
        }
    }

    private List<int> m_UseItemID;

    public override void Initialize()
    {
        InitUseItem();
    }

    protected void InitUseItem()
    {
        if(m_UseItemID==null)
        {
            m_UseItemID = new List<int>();
        }
       Database.Cfgwing[] allFaOfType = Database.Cfgwing.GetAll();
        bool isNew = false;
        for (int i = 0; i < allFaOfType.Length; i++)
        {
            for (int m = 0; m < allFaOfType[i].use_itemID.Length; m++)
            {
                // Set when the current ID already appears in the list, so an ID listed by several
                // wing rows is added only once; each check is a linear scan of the list.
                isNew = false;
                for (int a = 0; a < m_UseItemID.Count; a++)
                {
                    if (m_UseItemID[a] == allFaOfType[i].use_itemID[m])
                    {
                        isNew = true;
                        break;
                    }
                }
                if (!isNew)
                {
                    m_UseItemID.Add(allFaOfType[i].use_itemID[m]);
                }
            }
        }
    }

    public override void Uninitialize()
    {
        if (m_UseItemID != null)
        {
            m_UseItemID.Clear();
            // Nulling the list lets CheckCanAddExp rebuild it on demand if called after teardown.
            m_UseItemID = null;
        }
    }

    public void EnterGameCreateMsg()
    {
        Game.Sig.property.slot_AttributeChange_int += WingLevelChange;
    }

    public void QuitGameDestoryMsg()
    {
        Game.Sig.property.slot_AttributeChange_int -= WingLevelChange;
    }

    public void EnterToLoginInitData()
    {

    }

    public void BackToLoginClearData()
    {
        nowLevel = 0;
    }
    /// <summary>
    /// 等级变化
    /// </summary>
    private void WingLevelChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        // Only the local player's changes matter; the type checks below are separate ifs, but the
        // tested types differ, so at most one branch runs per event.
        if (character != null && character.IsLocalPlayer())
        {
            // Comparing against nowLevel may load the cached value first, so an event carrying the
            // already known level does nothing.
            if (type == RolebaseAttribute.PriProp_ClosetLevel && value != nowLevel)
            {
                nowLevel = value;
                WingPanel temp = Singleton<SinglePanelMgr>.Instance.TryGetWingPanel();
                if(temp!=null)
                {
                    temp.PlayVFX();
                    temp.InitData();
                }
            }
            // Compares against the field directly, so while nothing is cached (0) any non-zero
            // value is accepted and stored.
            if (type == RolebaseAttribute.WingLevel && value != m_dressLevel)
            {
                m_dressLevel = value;
                WingPanel temp = Singleton<SinglePanelMgr>.Instance.TryGetWingPanel();
                if (temp != null)
                {
                    temp.ResetModelList(value);
                }
            }
            // Score changes only refresh the experience display, passing the cached level along
            // with the new score.
            if (type == RolebaseAttribute.PriProp_ClosetScore)
            {
                WingPanel temp = Singleton<SinglePanelMgr>.Instance.TryGetWingPanel();
                if (temp != null)
                {
                    temp.UpdateExp(value, nowLevel);
                }
            }
            // A change in either currency refreshes the money display for the current level.
            if(type ==RolebaseAttribute.Gold || type==RolebaseAttribute.BindGold)
            {
                WingPanel temp = Singleton<SinglePanelMgr>.Instance.TryGetWingPanel();
                if (temp != null)
                {
                    temp.UpdateMoney(nowLevel);
                }
            }
        }
    }
    /// <summary>
    /// 经验变化文字显示
    /// </summary>
    /// <param name="expChange"></param>
    public void WingExpChangeShow(int expChange)
    {
        WingPanel temp = Singleton<SinglePanelMgr>.Instance.TryGetWingPanel();
        if (temp != null)
        {
            // The wing red point is flagged for refresh only when the panel exists; without it
            // this method does nothing.
            Singleton<RedPointManager>.Instance.MarkRedPointChange(new RedPointType[] { RedPointType.Wing });
            temp.UpdateSelectItemNum();
            temp.ShowExpChange(expChange);
        }
    }
    /// <summary>
    /// 是否有足够的经验道具
    /// </summary>
    /// <returns></returns>
    public bool CheckCanAddExp()
    {
        // Returns false before any bag lookups when the wing menu isn't active.
        if(!MainMenuPanel.IsMenuActive(TMenuType.Wing))
        {
            return false;
        }
        if (m_UseItemID==null)
        {
            InitUseItem();
        }
        int exp=0;
        int iNum = 0;
        int nowExp = 0;
        // Without persistent props the current experience stays 0, so the items must cover the
        // whole level requirement.
        if(PelnoTra.LPersistentData.props!=null)
        {
            nowExp= PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_ClosetScore);
        }

        // Uses the field rather than nowLevel, so the row is looked up with whatever is cached,
        // which is 0 if the level was never read.
        Database.Cfgwing wingCfg = Database.Cfgwing.Get(m_nowLevel);
        for (int i = 0; i < m_UseItemID.Count; i++)
        {
            if (BackpackInfoManager.Instance.GetItemCountInBag(m_UseItemID[i]) > 0)
            {
                iNum = BackpackInfoManager.Instance.GetItemCountInBag(m_UseItemID[i]);
                Database.Cfgitem itemCfg = Database.Cfgitem.Get(m_UseItemID[i]);
                // Each item adds useParam1 per copy: 3 of an item worth 10 plus 2 of one worth 50
                // gives 130.
                exp += itemCfg.useParam1 * iNum;
            }
        }
       
        // Continuing the example, a requirement of 200 with 80 already earned leaves 120, so 130
        // returns true; a row whose exp is -1 never returns true.
        if (wingCfg != null && wingCfg.exp != -1 && exp>=(wingCfg.exp-nowExp))
        {
            return true;
        }
       return false;
    }

    #region 外部接口
    public void Tick(float deltaTime)
    {
    }
    /// <summary>
    /// 翅膀升级加成战斗力
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int GetWingFightValue(int level)
    {

        float props = 0;
        // Weights come from the config row for the player's career; with no row the result is 0.
        Database.CfgfightForce forceData = Database.CfgfightForce.GetByCareer(PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career));
        if (forceData != null)
        {
            Database.Cfgwing data = Database.Cfgwing.Get(level);
            if (data != null)
            {
                var properties = data.Property;
                int id = 0;
                for (int i = 0; i < properties.Length; i++)
                {
                    id = properties[i][0];
                    // Each Property entry is an [id, amount] pair: amounts 100 and 50 with weights
                    // 0.5 and 2 give 50 + 100 = 150, truncated to int on return.
                    props += properties[i][1] * forceData.GetAddProps(id);
                }
            }
        }
        return (int)props;
    }
    #endregion
}
