/*
 * Registers handlers for two server messages when the singleton initializes and disposes of them
 * on uninitialize. A specific-event sync opens SpecificEventPanel, and a wake sync makes the local
 * player use the given skill.
 */
using UnityEngine;
using Network;
using Network.Messages;
using Common;

public class SpecificEvent : Singleton<SpecificEvent>
{
    protected NetMessageReg m_msgReg;
    public override void Initialize()
    {
        base.Initialize();
        // The null check keeps a repeated Initialize from binding the handlers twice.
        if (m_msgReg == null)
        {
            m_msgReg = new NetMessageReg(new[]
            {
                NetMessageReg.Bind<GS2U_SpecificEvent_Sync>(OnNetMessage),
                NetMessageReg.Bind<GS2U_SpiritArea_Wake_Sync>(OnNetMessage),
            });
        }
    }

    public override void Uninitialize()
    {
        base.Uninitialize();
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

    private void OnNetMessage(GS2U_SpecificEvent_Sync msg)
    {
        SpecificEventPanel.Open(msg);
    }

    private void OnNetMessage(GS2U_SpiritArea_Wake_Sync msg)
    {
        // The message is dropped when there is no active scene or no local player.
        PelnoTra.LocalPlayer player = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
        if (player == null)
            return;
        player.skills.UseSkill(msg.m_skillID, false);
    }
}
