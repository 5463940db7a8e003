using Common.GameManager;

public class UpdateState : GameStateBase
{
    public UpdateState(IGameScene mgr)
        : base(mgr, GameStateId.Default)
    {
        m_module = new GameUpdateModule();
    }

    /// <summary>
    /// Runs the resume handler first so start music and the sound flag are applied before the
    /// update module starts with the enter argument.
    /// </summary>
    public override void Enter(StateCue cue)
    {
        var obj = cue.stateEnterArg;
        OnAppResume(0);
        if (m_module != null)
            m_module.InitModule(gameScene, obj);
    }

    /// <summary>
    /// Also called on entry with zero; music plays only when its switch is on, and sound play is
    /// set to 1 or 0 from the sound switch.
    /// </summary>
    public override void OnAppResume(float dt)
    {
        if (Singleton<GameSettingData>.Instance.GetMusicSwitchData())
        {
            SoundSystem.Instance.PlayBGMusic("start");
        }
        if (Singleton<GameSettingData>.Instance.GetSoundSwitchData() == false)
        {
            Singleton<GameSettingData>.Instance.SetSoundPlay(0);
        }
        else
        {
            Singleton<GameSettingData>.Instance.SetSoundPlay(1);
        }
    }

    public override bool OnUpdate(float deltaTime)
    {
        if (m_module != null)
            m_module.OnUpdateModule(deltaTime);
        return true;
    }

    public override void Leave(StateCue cue)
    {
        if (m_module != null)
            m_module.UnLoadModule();
    }
}
