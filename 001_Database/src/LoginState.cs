/*
 * Login game state: entering starts the "start" background music when the music setting is on,
 * hands the enter argument to its login module and resets the forced-login counter; updates
 * forward to the module, and leaving clears daily counts, unloads the module and closes the start
 * background panel.
 */
using System;
using PelnoTra;
using Network;
using Common;

public class LoginState : GameStateBase
{
    public LoginState(Common.GameManager.IGameScene mgr)
        :base( mgr, GameStateId.Login )
    {
        m_module = new GameLoginModule();
    }
		

	public override void Enter (Common.GameManager.StateCue cue)
	{	
        Object data = cue.stateEnterArg;
        
		if(Singleton<GameSettingData>.Instance.GetMusicSwitchData())
		{
            SoundSystem.Instance.PlayBGMusic("start");
		}

        if(m_module != null)
        {
            m_module.InitModule( gameScene , data);
        }
		ForceChangePanel.forceOfLogin = 0;
	}
		
	public override void OnAppResume(float dt)
	{
        if (Singleton<GameSettingData>.Instance.GetMusicSwitchData())
        {
            SoundSystem.Instance.PlayBGMusic("start");
        }
	}

	public override void Leave (Common.GameManager.StateCue cue)
	{
        Singleton<Daily.DailyManager>.Instance.ClearDailyCount();

        if(m_module != null)
        {
            m_module.UnLoadModule();
        }
        StartBgPanel.Close();
	}

    public override bool OnUpdate(float deltaTime)
    {
        if (m_module != null)
        {
            m_module.OnUpdateModule(deltaTime);
        }
        // Always reports true, whether or not a module exists.
        return true;
    }
}
