using Common;
using Database;
using UnityEngine;

/// <summary>
/// The tip of a furniture piece that isn't in the bag: its name and style points, with the
/// buttons the caller gives (craft it, buy it at the market). Ticking "not again today" before
/// a button stores today's date under furnitureStr, and the room builder then crafts without
/// asking for the rest of the day.
/// </summary>
public class FurnitureTips : UIScene
{
    /// <summary>
    /// PlayerPrefs key of the day (in the short "d" date format) on which the player asked not to
    /// be shown this tip again.
    /// </summary>
    public const string furnitureStr = "FurnitureTipsNotAgainDay";

    private Transform m_offset;
    private UISprite m_background;
    private UILabel m_name;
    private UILabel m_stylish;
    private UIToggle m_notAgainToggle;
    private Transform[] m_buttons = new Transform[3];

    protected override void OnUIResLoaded()
    {
        m_offset = rootTransform.Find("Anchor/Offset");
        m_background = m_offset.Find("Background").GetComponent<UISprite>();
        m_name = m_offset.Find("Name").GetComponent<UILabel>();
        m_stylish = m_offset.Find("Stylish").GetComponent<UILabel>();
        m_notAgainToggle = m_offset.Find("NotAgain").GetComponent<UIToggle>();
        m_buttons[0] = m_offset.Find("btns/ButtonOne");
        m_buttons[1] = m_offset.Find("btns/ButtonTwo");
        m_buttons[2] = m_offset.Find("btns/ButtonThree");

        // A click outside the tip closes it.
        UIEventListener.Get(this.gameObject).onClick = OnClickClose;
    }

    public void SetInfo(FurnitureTipsModel m, ButtonInformation one, ButtonInformation two, ButtonInformation three)
    {
        if (m == null)
        {
            return;
        }
        Cfghome_furniture cfg = Cfghome_furniture.Get(m.id);
        if (cfg != null)
        {
            m_name.text = cfg.name;
            m_stylish.text = cfg.stylish.ToString();
        }
        m_notAgainToggle.value = false;
        SetButton(m_buttons[0], one);
        SetButton(m_buttons[1], two);
        SetButton(m_buttons[2], three);
        TipsSet.SetPos(m.clickObj, m_offset, m_background);
    }

    /// <summary>
    /// Each press remembers the "not again today" choice, runs the caller's action and closes
    /// the tip.
    /// </summary>
    private void SetButton(Transform button, ButtonInformation info)
    {
        button.gameObject.SetActive(info != null);
        if (info == null)
        {
            return;
        }
        button.Find("Text").GetComponent<UILabel>().text = info.buttonName;
        UIEventListener.Get(button.gameObject).onClick = delegate(GameObject go)
        {
            if (m_notAgainToggle.value)
            {
                PlayerPrefs.SetString(furnitureStr, GameTime.GetCurDateTime.ToString("d"));
            }
            if (info.buttonDelegate != null)
            {
                info.buttonDelegate(go);
            }
            if (info.buttonFunc != null)
            {
                info.buttonFunc();
            }
            UIManager.Instance.CloseScene(this, true);
        };
    }

    private void OnClickClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this, true);
    }
}
