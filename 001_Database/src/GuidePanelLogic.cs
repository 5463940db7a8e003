using System.Collections.Generic;
using Common;

/// <summary>
/// Collects the skills the player has just got; Tick hands them, all that came since the last
/// frame, to the new-system guide panel once the player is in a scene. Tick must be called every
/// frame.
/// </summary>
public class GuidePanelLogic : Singleton<GuidePanelLogic>
{
    private List<uint> m_skillIdList = new List<uint>();

    public void AddSkillGuild(uint skillId)
    {
        if (!m_skillIdList.Contains(skillId))
        {
            m_skillIdList.Add(skillId);
        }
    }

    public void Tick(float deltaTime)
    {
        if (m_skillIdList.Count == 0 || WorldState.activeScene == null)
        {
            return;
        }
        Guide.NewSystemGuidePanel panel = Singleton<SinglePanelMgr>.Instance.GetNewSystemGuidePanel();
        if (panel == null)
        {
            return;
        }
        panel.WriteSkillTipContent(new List<uint>(m_skillIdList));
        m_skillIdList.Clear();
    }

    /// <summary>
    /// Drops the skills not yet shown when the player leaves the game.
    /// </summary>
    public void QuitGameData()
    {
        m_skillIdList.Clear();
    }
}
