/*
 * Fills a grid with one icon per VIP power, masks powers the current VIP level has not unlocked,
 * and shows details and unlock requirements for the selected icon. Awake loads the current level's
 * power levels, builds the grid, selects the first item and then fills the level labels. Each grid
 * item's name encodes the power id and level, and OnClickIcon parses these back to pick the power
 * shown in the tips.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Locale;
using Database;

public class VipLevelPanel : MonoBehaviour {

    UIButton m_receiveButton;

    GameObject m_tipsPanel;
    GameObject m_gridItem_Copy;
    GameObject m_selectTag;

    UISprite m_itemIcon;
    UISprite m_itemMask;

    UISprite m_tipsIcon;
    
    UILabel m_levelName;
    UILabel m_currentNum;
    UILabel m_levelUpNum;

    UILabel m_tipsName;
    UILabel m_tipsLevel;
    UILabel m_tipsDescription;
    UILabel m_tipsEffect;
    UILabel m_tipsLevelRequire;

    UIGrid m_grid;

    /// <summary>
    /// Power levels unlocked at the player's current VIP level, keyed by power id; a missing key
    /// means the power is locked.
    /// </summary>
    Dictionary<int, int> m_currentPowerLevel;//powerID,powerlevel

    void Awake()
    {
        Initialize();
        m_currentPowerLevel = VipManager.Instance.GetPowerLevel(VipManager.Instance.VipLevel);
        int currentValue = 0;
        InitVipPowerInfo();
        UpdateLevelInfo(currentValue);
    }
    void Initialize()
    {
        
    }

    void InitVipPowerInfo()
    {
        Dictionary<int, Dictionary<int, Cfgvip_power>> storeInfo = VipManager.Instance.m_powerInfoStore;
        int count = 0;
        GameObject firstItem = null;
        if (storeInfo != null)
        {
            foreach (var powerID in storeInfo)
            {
                bool exsist = m_currentPowerLevel.ContainsKey(powerID.Key);
                
                // Locked powers are shown at level 1, the level whose unlock requirement the tips
                // then show.
                int powerLevel = 1;
                
                if (exsist)
                {
                    powerLevel = m_currentPowerLevel[powerID.Key];
                }
                
                m_itemIcon.spriteName = VipManager.Instance.GetPower(powerID.Key, powerLevel).icon;
                GameObject go = AddRightIconToGrid(m_gridItem_Copy);
                // A name such as item_5_2 stands for power 5 at level 2 and is parsed by
                // OnClickIcon; the Mask child is shown only for locked powers.
                go.name = string.Format("item_{0}_{1}",powerID.Key, powerLevel);
                go.transform.FindChild("Mask").gameObject.SetActive( !exsist);
                // Only the first generated item is kept, and it is selected once the grid is
                // built.
                if (count == 0)
                {
                    firstItem = go;
                    count++;
                }
            }
            OnClickIcon(firstItem);
        }
    }

    void UpdateLevelInfo(int current)
    {
        var info = VipManager.Instance.GetCurrentLevelInfo();
        m_levelName.text = info.txt;
        m_currentNum.text = current.ToString();
        m_levelUpNum.text = info.levelUpExp.ToString();
    }

    void OnClickReceive(GameObject go)
    {
        VipPanel.Open();
    }

    void OnClickIcon(GameObject go)
    {
        string[] names = go.name.Split('_');
        // A name without three parts skips the tips but still moves the selection marker. A
        // three-part name that fails to parse returns before the marker moves.
        if (names.Length == 3)
        {
            int powerid = 0;
            int powerLevel = 0;
            if (!int.TryParse(names[1], out powerid))
            {
                return;
            }
            if (!int.TryParse(names[2], out powerLevel))
            {
                return;
            }
            ShowPowerInfo(powerid, powerLevel);
        }
        m_selectTag.SetActive(true);
        m_selectTag.transform.localPosition = go.transform.localPosition;
    }

    void ShowPowerInfo(int id, int level)
    {
        Cfgvip_power po = VipManager.Instance.GetPower(id, level);
        if (po != null)
        {
            bool ison = m_currentPowerLevel.ContainsKey(id);
            
            m_tipsIcon.spriteName = po.icon;
            m_tipsName.text = po.name;
            m_tipsLevel.text = level.ToString();
            m_tipsDescription.text = po.khd;
            m_tipsEffect.text = po.txt;
            // For an unlocked power, the requirement line names the VIP level that unlocks level +
            // 1, or the max-level text if no next level exists. For a locked one, it names the
            // level that unlocks the shown level.
            if (ison)
            {
                var nextPo = VipManager.Instance.GetPower(id, level + 1);
                if (nextPo != null)
                {
                    m_tipsLevelRequire.text = string.Format(TextManager.GetText_S(TextDef.vip_powerEffectLevelUp), VipManager.Instance.FindLevelByPower(id, level + 1));
                }
                else
                {
                    m_tipsLevelRequire.text = TextManager.GetText_S(TextDef.vip_MaxLevel);
                }
            }
            else
            {
                m_tipsLevelRequire.text = string.Format(TextManager.GetText_S(TextDef.vip_powerEffectActivate), VipManager.Instance.FindLevelByPower(id, level));
            }
        }
    }
    GameObject AddRightIconToGrid(GameObject go)
    {
        GameObject item = NGUITools.AddChild(m_grid.gameObject, go);
        UIEventListener.Get(item).onClick += OnClickIcon;
        item.SetActive(true);
        return item;
    }
}
