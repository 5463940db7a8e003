/*
 * Shows a detail popup for one skill. The popup reuses the open scene or loads it, then positions
 * itself next to a given object and fills in text and the icon from the skill config row. The
 * background sprite's size is read when the UI resources load. OnOpen uses that size to place the
 * popup and clamp it inside the screen. The close button and the background both close the scene.
 */
using Common;
using Locale;
using UnityEngine;

class SkillDetailPanel : UIScene
{
    /// <summary>
    /// m_width and m_height hold the background sprite size in UI units, read in InitEvent; m_cond
    /// overrides the level line when it is non-empty.
    /// </summary>
    int m_skillID;
    int m_width;
    int m_height;

    string m_cond;

    /// <summary>
    /// An already open instance is reactivated and refilled instead of being loaded again; lv above
    /// zero makes the description substitute skill data for that level.
    /// </summary>
    public static SkillDetailPanel Open(int skillID, string cond, GameObject go, int lv = 0)
    {
        SkillDetailPanel panel = Common.UIManager.Instance.FindUISceneByType<SkillDetailPanel>();
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<SkillDetailPanel>("UI/Panel/SkillPanel/SkillDetailPanel");
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        panel.OnOpen(skillID, cond, go, lv);
        return panel;
    }

    /// <summary>
    /// Does nothing when no instance is open.
    /// </summary>
    public static void Close()
    {
        SkillDetailPanel panel = Common.UIManager.Instance.FindUISceneByType<SkillDetailPanel>();
        if (panel != null)
        {
            panel.OnClose(null);
        }
    }

    protected override void OnUIResLoaded()
    {
        InitEvent();

    }

    private void OnOpen(int skillID,string cond, GameObject go, int lv)
    {
        m_cond = cond;
        if (go != null)
        {
            // UI sizes are divided by the pixel size adjustment to convert them into screen
            // pixels, so the offsets below match the screen point from WorldToScreenPoint.
            float scale = UIRoot.GetPixelSizeAdjustment(rootGameObject);
            Vector3 pos = UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
            float width = m_width / scale;
            float height = m_height / scale;
            // The popup centre goes to the left of an anchor on the right half of the screen, with
            // 90 extra UI units of gap, and otherwise to its right. Example: screen width 1280,
            // width 400, scale 1 and anchor x 1000 give 1000 - (400 + 90) / 2 = 755.
            if (pos.x > ScreenTool.width / 2)
            {
                pos.x -= (width + 90f / scale) * 0.5f;
            }
            else
            {
                pos.x += width * 0.5f;
            }
            pos.y -= height * 0.5f;

            // Each edge is clamped in turn, so the popup stays on screen when it is smaller than
            // the screen; the right and top clamps run last and win otherwise.
            if (pos.x - width / 2 < 0)
            {
                pos.x = width / 2;
            }

            if (pos.x + width / 2 > ScreenTool.width)
            {
                pos.x = ScreenTool.width - width / 2;
            }

            if (pos.y - height / 2 < 0)
            {
                pos.y = height / 2;
            }

            if (pos.y + height / 2 > ScreenTool.height)
            {
                pos.y = ScreenTool.height - height / 2;
            }

            rootTransform.position = UICamera.currentCamera.ScreenToWorldPoint(pos);
        }
        else
        {
            // With no anchor object, a fixed screen point is used.
            Vector3 pos = new Vector3(0.5f, 0.5f, 0);
            rootTransform.position = UICamera.currentCamera.ScreenToWorldPoint(pos);
        }
        m_skillID = skillID;

        Database.Cfgskill skill = Database.Cfgskill.Get(m_skillID);
        // With no config row, the popup is positioned but its labels and icon keep whatever the
        // last open set.
        if (skill != null)
        {
            Transform t = rootTransform.FindChild("Anchor/Name/Label");
            if (t)
            {
                UILabel label = t.GetComponent<UILabel>();
                if (label != null)
                {
                    label.text = skill.SkillName;
                }
            }
            // 基础等级之类的字
            t = rootTransform.FindChild("Anchor/Level/Label");
            if (t)
            {
                UILabel label = t.GetComponent<UILabel>();
                if (label != null)
                {
                    if (string.IsNullOrEmpty(m_cond))
                    {
                        label.text = skill.BaseLevel.ToString() + TextManager.GetText_S(TextDef.level) + TextManager.GetText_S(TextDef.skill_base_level);
                    }
                    else
                    {
                        label.text = m_cond;
                    }
                }
            }
            t = rootTransform.FindChild("Anchor/Desc/Label");
            if (t)
            {
                UILabel label = t.GetComponent<UILabel>();
                if (label != null)
                {
                    // A SkillInfo of "0" is treated as an empty template before level data is
                    // substituted; without a level, the raw text is shown as stored.
                    if (lv > 0)
                    {
                        label.text = SkillPanelLogic.NewReplaceString(skill.SkillInfo == "0" ? "" : skill.SkillInfo, skill.SkillData, lv, 0);
                    }
                    else
                    {
                        label.text = skill.SkillInfo;
                    }
                }
            }
            t = rootTransform.FindChild("Anchor/Icon/Icon");
            if (t)
            {
                UISprite sprite = t.GetComponent<UISprite>();
                if (sprite != null)
                {
                    // The icon id is numeric in the config and passed to the icon loader as a
                    // string.
                    UIResourPath.SetAllIcon(ResourceType.Skill, sprite, skill.SkillIcon.ToString());
                }
            }
        }
    }

    private void InitEvent()
    {
        Transform t = rootTransform.FindChild("Anchor/Close");
        if (t)
        {
            UIEventListener.Get(t.gameObject).onClick += OnClose;
        }
        t = rootTransform.FindChild("Anchor/Background");
        if (t)
        {
            // Clicking the background closes the popup, and the same sprite supplies the size
            // OnOpen uses for placement.
            UIEventListener.Get(t.gameObject).onClick += OnClose;

            UISprite sprite = t.GetComponent<UISprite>();
            if (sprite != null)
            {
                m_width = sprite.width;
                m_height = sprite.height;
            }
        }
    }

    void OnClose(GameObject go)
    {
        Common.UIManager.Instance.CloseScene(this);
    }
}
