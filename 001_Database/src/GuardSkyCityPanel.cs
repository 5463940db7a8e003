using Common;
using UnityEngine;

/// <summary>
/// Shows the time left of the sky-city guard (and the battle that opens at a set time) on the
/// duel panel's number label. The time lives in GuardSkyCityPanelLogic.
/// </summary>
public class GuardSkyCityPanel : UIScene
{
    private UILabel m_numLabel;

    protected override void OnUIResLoaded()
    {
        Transform t = rootTransform.Find("Anchor/Offset");
        m_numLabel = t.Find("Num").GetComponent<UILabel>();
        t.Find("Result").gameObject.SetActive(false);
    }

    /// <summary>
    /// Whole seconds as minutes and seconds, e.g. 125 shows 02:05.
    /// </summary>
    public void ShowRemainSeconds(int seconds)
    {
        m_numLabel.text = string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
    }
}
