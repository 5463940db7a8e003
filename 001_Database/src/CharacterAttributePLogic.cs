/*
 * Tracks the local player's level and PK mode from attribute-change signals. A level rise leads to
 * copy checks, a level-up effect and a level-up signal. A PK mode change leads to attack-priority
 * updates, an optional prompt and a main panel refresh. EnterGameCreateMsg subscribes both
 * handlers and QuitGameDestoryMsg removes them, so the two calls go in pairs. RequestChangePKMode
 * records the current mode and arms a one-shot prompt before sending the request; OnPKModeChanged
 * uses both when the resulting attribute change arrives.
 */
using PelnoTra;
using Network.Messages;
using Network;
using Locale;
using Common;

class CharacterAttributePLogic : Singleton<CharacterAttributePLogic>
{
    /// <summary>
    /// Mode before the latest change, used to detect leaving team or guild mode; Error means no
    /// mode is known yet.
    /// </summary>
    private PKFlag m_prePK = PKFlag.Error;
    private int m_level = 0;
    /// <summary>
    /// Set by RequestChangePKMode so that only the next local PK change shows a prompt; cleared
    /// after the prompt is shown and on login reset.
    /// </summary>
    public static bool m_showPKModeChangedMsg = false;

    public void EnterGameCreateMsg()
    {
        m_prePK = PKFlag.Error;
        Game.Sig.property.slot_AttributeChange_int += this.OnAttributeChangeInt;
        Game.Sig.property.slot_AttributeChange_int += this.OnPKModeChanged;
    }

    public void EnterToLoginInitData()
    {
        ClearData();
    }

    public void BackToLoginClearData()
    {
        ClearData();
    }

    private void ClearData()
    {
        m_showPKModeChangedMsg = false;
        m_level = 0;
    }

    public void QuitGameDestoryMsg()
    {
        Game.Sig.property.slot_AttributeChange_int -= this.OnAttributeChangeInt;
        Game.Sig.property.slot_AttributeChange_int -= this.OnPKModeChanged;
    }

    public void OnAttributeChangeInt(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character != null && character.IsLocalPlayer())
        {
            if (type == RolebaseAttribute.Level)
            {
                int newLevel = (int)value;
                // A zero level means none has been recorded since the last reset, so the first
                // report only records the level. For example, from 0, receiving 15 just stores 15;
                // receiving 16 next runs the copy check from 15 to 16, the effect and the signal.
                // A repeat of the same level does nothing.
                if (m_level != 0 && m_level != newLevel)
                {
                    Singleton<CopyManager>.Instance.CheckOpenCopy(m_level, newLevel);

                    ShowEffectNeedInfo showInfo = new ShowEffectNeedInfo();
                    showInfo.type = ShowType.LevelUp;
                    showInfo.character = character;
                    ShowEffectUIController.Instance.AddShowType(showInfo);
                    Game.Sig.property.emit_LevelUpTo(newLevel);
                }
                m_level = newLevel;
            }
        }
    }


    public void RequestChangePKMode(PKFlag tagPKMode)
    {
        U2GS_RequestChangePKMode req = new U2GS_RequestChangePKMode();
        if (req != null)
        {
            m_showPKModeChangedMsg = true;
            if (WorldState.activeScene != null)
            {
                LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
                if (localPlayer != null)
                {
                    // Captures the mode in force before the request, so OnPKModeChanged can tell a
                    // switch away from team or guild mode.
                    m_prePK = (PKFlag)localPlayer.props.GetBaseProp<int>(RolebaseAttribute.PKMode);
                }
            }
            req.m_pkMode = (int)tagPKMode;
            Networker.Instance.SendMessage(req);
        }
    }

    public void OnPKModeChanged(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (type == RolebaseAttribute.PKMode && character != null)
        {
            PelnoTra.Player player = character as PelnoTra.Player;
            if (player != null && player.props != null)
            {
                // The mode is read back from the player's properties rather than taken from value.
                PKFlag pkMode = (PKFlag)player.props.GetBaseProp<int>(RolebaseAttribute.PKMode);
                if (player is LocalPlayer)
                {
                    LocalPlayer localplayer = player as LocalPlayer;
                    if (localplayer != null)
                    {
                        PlayerController controller = localplayer.actionCmdController as PlayerController;
                        if (controller != null && controller.blackboard != null)
                        {
                            // Team and guild modes turn attack-player priority on, and leaving
                            // either turns it off. For example, TeamMode to another mode writes
                            // false, while changes between other modes leave the flag untouched.
                            if (pkMode == PKFlag.TeamMode || pkMode == PKFlag.GuildMode)
                            {
                                controller.blackboard.Write_AttackPlayerPriority(true);
                            }
                            else if ((m_prePK == PKFlag.TeamMode && pkMode != PKFlag.TeamMode)
                                || (m_prePK == PKFlag.GuildMode && pkMode != PKFlag.GuildMode))
                            {
                                controller.blackboard.Write_AttackPlayerPriority(false);
                            }
                        }
                    }
                    m_prePK = pkMode;
                    if (m_showPKModeChangedMsg == true)
                    {
                        string msg = string.Format(TextManager.GetText_S(TextDef.skill_pkTransTip), Common.CommonHelper.EntityHelps.FlagStrToCN(pkMode));
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, msg);
                        m_showPKModeChangedMsg = false;
                    }

                    //更新主界面角色属性上的决斗模式
                    MainPanel mp = UIManager.Instance.FindUISceneByType<MainPanel>(false);
                    if (mp != null && mp.m_roleAttribute != null)
                    {
                        mp.m_roleAttribute.AdjustPKModeUIByFlag(Common.CommonHelper.EntityHelps.GetLocalPlayerPKMode());
                    }
                }
            }
        }
    }
}
