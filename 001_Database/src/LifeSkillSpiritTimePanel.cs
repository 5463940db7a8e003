/*
 * Fills the panel once its resources load, reading the spirit value and the level from the
 * player's base properties.
 */
using Common;
using UnityEngine;

/// <summary>
/// Opened from the life-skill panel's spirit value: shows the player's spirit and the two spirit
/// limits of the player's level. A click anywhere closes it.
/// </summary>
public class LifeSkillSpiritTimePanel : UIScene
{
    public static LifeSkillSpiritTimePanel Open()
    {
        LifeSkillSpiritTimePanel panel = UIManager.Instance.FindUISceneByType<LifeSkillSpiritTimePanel>();
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<LifeSkillSpiritTimePanel>("UI/Panel/LifeSkill/LifeSkillSpiritTimePanel");
        }
        return panel;
    }

    protected override void OnUIResLoaded()
    {
        Transform offset = rootTransform.Find("Anchor/Offset");
        int level = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        // The two limits come from the growth row for the player's current level. A level with no
        // row leaves both limit labels empty.
        Database.CfgIndexGrowth growth = Database.CfgIndexGrowth.Get(level);
        offset.Find("Value").GetComponent<UILabel>().text = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_SpiritValue).ToString();
        offset.Find("Limit1").GetComponent<UILabel>().text = growth == null ? string.Empty : growth.Energy_limit1.ToString();
        offset.Find("Limit2").GetComponent<UILabel>().text = growth == null ? string.Empty : growth.Energy_limit2.ToString();
        // The close handler sits on the panel's own root object, so a click anywhere on it closes
        // the scene.
        UIEventListener.Get(this.gameObject).onClick = OnClickClose;
    }

    private void OnClickClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }
}
