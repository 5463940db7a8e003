namespace PelnoTra
{
    /// <summary>
    /// 本地玩家的行为控制器：the player's input (through the blackboard the behaviour tree reads)
    /// becomes queued actions; FreezeInput shuts the input out for a while. It owns the input
    /// (PlayerInput: the gestures, the control pad and the behaviour tree's run each frame).
    /// </summary>
    public class PlayerController : QActionCmdController
    {
        // The selection ring shown under the role the player has selected (one at a time).
        public static uint selectedVfxId = 0;

        private float m_freezeTime = 0f;
        private readonly PlayerInput m_input = new PlayerInput();

        public PlayerController(LocalPlayer host)
            : base(host)
        {
            SetActionCmdTranslator(host);
        }

        public PlayerBT.Blackboard blackboard
        {
            get { return LPersistentData.backboard; }
        }

        public bool isFreezed
        {
            get { return m_freezeTime > 0f; }
        }

        /// <summary>
        /// Shuts the player's input out for period seconds; 0 lets it in again at once.
        /// </summary>
        public void FreezeInput(float period)
        {
            m_freezeTime = period > 0f ? period : 0f;
        }

        /// <summary>
        /// The control command the input wrote last frame is dropped before this frame's input,
        /// unless an action wrote it.
        /// </summary>
        public void ClearCtrlCmd()
        {
            if (!IsActionExecuting())
                m_cmd.Clear();
        }

        public override void Initialize()
        {
            base.Initialize();
            m_input.Initialize(m_host.scene);
            m_input.SetController(this);
        }

        public override void Uninitialize()
        {
            m_input.Uninitialize();
            base.Uninitialize();
        }

        public override bool QueueAction(PelroTo.ActionCmd act)
        {
            if (isFreezed)
                return false;
            return base.QueueAction(act);
        }

        public override bool Update(float deltaTime)
        {
            if (m_freezeTime > 0f && m_freezeTime != float.MaxValue)
                m_freezeTime -= deltaTime;
            m_input.Update(deltaTime);
            return base.Update(deltaTime);
        }
    }
}
