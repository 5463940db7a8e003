/*
 * Decides when the battle result panel opens, since the result message and the battle-over signal
 * can arrive in either order. ShowResultPanel opens the panel if an unconsumed result exists;
 * otherwise it sets m_waitMsg so the next result message opens it. The panel reads the data
 * through the result property, which marks it deleted, so each result is shown once.
 */
using Network.Messages;
using MountAndPet;
using Network;
using Common;

public class PetRoundBattleResultLogic : Singleton<PetRoundBattleResultLogic>
{
    PetRoundBattleResult m_result = new PetRoundBattleResult();
    /// <summary>
    /// 结果数据
    /// </summary>
    public PetRoundBattleResult result
    {
        get
        {
            PetRoundBattleResult result = this.m_result;
            m_result.Delete();
            return result;
        }
    }
	/// <summary>
	/// True when the battle-over signal arrived before any result message.
	/// </summary>
	bool m_waitMsg;

    /// <summary>
    /// 登录初始化数据
    /// </summary>
    public void EnterToLoginInitData()
    {
        m_result.Delete();
        m_waitMsg = false;
    }
    /// <summary>
    /// 回到登录清除数据
    /// </summary>
    public void BackToLoginClearData()
    {
        m_result.Delete();
        m_waitMsg = false;
    }

    /// <summary>
    /// 进入游戏创建消息
    /// </summary>
    public void EnterGameCreateMsg()
    {
        // Must be paired with QuitGameDestoryMsg. Calling it twice would open the panel logic
        // twice per signal.
        Game.Sig.PetRoundBattle.slot_PetBattleOver += ShowResultPanel;
    }
    /// <summary>
    /// 退出游戏销毁消息
    /// </summary>
    public void QuitGameDestoryMsg()
    {
        Game.Sig.PetRoundBattle.slot_PetBattleOver -= ShowResultPanel;
    }

    /// <summary>
    /// 收到PVE结果,主动发消息
    /// </summary>
    /// <param name="result"></param>
    public void OnRecv_PVEReslut(GS2U_PVEBattleResult result)
    {
        m_result.SetPetRoundBattleResult(result);

        if (m_waitMsg)
        {
            m_waitMsg = false;
            ShowResultPanel();
        }
    }
    /// <summary>
    /// 收到PVP结果,被动接收消息
    /// </summary>
    /// <param name="result"></param>
    public void OnRecv_PVPResult(GS2U_PvpBattleResult result)
    {
        m_result.SetPetRoundBattleResult(result);

        PelnoTra.Scene activeScene = WorldState.activeScene;
        // For PVP, when a scene exists but its turn-based controller is not initialized, the panel
        // opens right away without waiting for battle-over. With no active scene, it falls back to
        // the waiting check.
        if (activeScene != null && !activeScene.turnbasedMultiController.initialized)
        {
            ShowResultPanel();
        }
        else if (m_waitMsg)
        {
            m_waitMsg = false;
            ShowResultPanel();
        }
    }

    /// <summary>
    /// 显示战斗结果界面
    /// </summary>
    void ShowResultPanel()
    {
        if (m_result.IsDelete)
        {
            m_waitMsg = true;
        }
        else
        {
            // BattleType 0 pairs with PVE and 1 with PVP. Example: a PVP result arriving while
            // BattleType is 0 is marked deleted and never shown.
            if ((m_result.isPVE && Singleton<PetActivityManager>.Instance.BattleType == 0) ||
                !m_result.isPVE && Singleton<PetActivityManager>.Instance.BattleType == 1)
            {
                PetRoundBattleResultPanel resultPanel = Singleton<SinglePanelMgr>.Instance.GetPetRoundBattleResultPanel();
                if (resultPanel != null)
                {
                    // Starts the asynchronous title texture load for the panel.
                    resultPanel.SetTexture();
                }
            }
            else
            {
                m_result.Delete();
            }
        }
    }
}
