/*
 * Shows a tip panel for one monster's extra target and its reward, and opens at most one copy of
 * it. Open either finds the existing scene and reactivates it or opens a new one. The caller then
 * fills it with SetPanel using a monster id. SetPanel depends on the widgets that OnUIResLoaded
 * caches, so resource loading must finish first. The panel's only button closes it through the
 * static Close.
 */
using Common;
using Locale;
using UnityEngine;

public class MHBTipPanel : UIScene
{
    public static MHBTipPanel Open()
    {
        // An existing instance is reused instead of opening a second copy. It is reactivated
        // because it may have been hidden.
        MHBTipPanel panel = UIManager.Instance.FindUISceneByType<MHBTipPanel>(false);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<MHBTipPanel>("UI/Panel/MonsterHandbook/MHBTipPanel", false, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    public static void Close()
    {
        // Closing does nothing when no instance of this panel is found.
        MHBTipPanel panel = UIManager.Instance.FindUISceneByType<MHBTipPanel>(false);
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel, true);
        }
    }

    private Transform m_offset;
    private GameObject m_background;
    private GameObject m_button;
    private UILabel m_buttonText;
    private GameObject m_mask;
    private UILabel m_informationTitle;
    private UILabel m_informationDescribe;
    private UILabel m_informationReward;
    private UISprite m_head;

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        // Every path here must exist in the prefab, because each lookup is chained without a null
        // check. "Decribe" must match the child's name exactly as spelled.
        m_offset = this.rootGameObject.transform.FindChild("Anchor/Offset");
        m_background = m_offset.FindChild("Background").gameObject;
        m_button = m_offset.FindChild("ButtonOne").gameObject;
        m_head = m_offset.FindChild("Head").GetComponent<UISprite>();
        m_buttonText = m_button.transform.FindChild("Text").GetComponent<UILabel>();
        m_informationTitle = m_offset.FindChild("InformationText/Title").GetComponent<UILabel>();
        m_informationDescribe = m_offset.FindChild("InformationText/Decribe").GetComponent<UILabel>();
        m_informationReward = m_offset.FindChild("InformationText/Reward").GetComponent<UILabel>();
        m_mask = m_offset.FindChild("Mask").gameObject;
    }

    protected override void OnStart()
    {
        UIEventListener.Get(m_button).onClick += OnClick_Close;

        base.OnStart();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
    }

    public void SetPanel(int monsterId)
    {
        m_informationTitle.text = TextManager.GetText_S(TextDef.monster_extra_reach);
        var manamager = Database.Cfgmonster_file.Get(monsterId);

        // The format text gets the extra target twice, then the monster name as its third
        // argument.
        m_informationDescribe.text = string.Format(TextManager.GetText_S(TextDef.monster_extra),
            manamager.extra_target, manamager.extra_target, manamager.monster_name);

        string tempStr = "";
        // extra_bonus is read as a pair: [0] is a battle property id and [1] is the amount. For
        // example, a property whose desc is "Attack" with amount 50 shows "Attack+50". Any other
        // length, or an unknown property, leaves the reward label empty.
        if (manamager.extra_bonus != null && manamager.extra_bonus.Length == 2)
        {
            var attr = Database.CfgbattlePropInfo.Get(manamager.extra_bonus[0]);

            if (attr != null)
            {
                tempStr = string.Format("{0}+{1}",
                        attr.desc, manamager.extra_bonus[1]);
            }
        }
        m_informationReward.text = tempStr;

        // The icon comes from the Cfgmonster table, not the Cfgmonster_file entry used above. The
        // sprite name is "m_" followed by that icon value.
        m_head.spriteName = "m_" + Database.Cfgmonster.Get(monsterId).Icon;

    }

    void OnClick_Close(GameObject go)
    {
        Close();
    }
}
