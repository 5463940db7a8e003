/*
 * Base state with empty virtual hooks. IGameScene calls Enter, Suspend, Resume and Leave around
 * stack changes, ticks OnUpdate while the cue is Running, and holds a transition until
 * OnProcessTransitionIn or Out returns true.
 */
namespace Common.GameManager
{
    public class IGameState
    {
        public IGameState() { }

        public virtual void LoadState()     { }
        public virtual void ReleaseState()  { }

        public virtual void Enter(StateCue cue) { }
        public virtual void Suspend(StateCue cue) { }
        public virtual void Resume(StateCue cue) { }
        public virtual void Leave(StateCue cue) { }
        /// <summary>
        /// Returning false makes the scene put this state's cue into TransOut.
        /// </summary>
        public virtual bool OnUpdate(float deltaTime) { return true; }
        public virtual bool OnRender() { return true; }

        public virtual bool OnProcessTransitionIn   (float dt) { return true; }
        public virtual bool OnProcessTransitionOut  (float dt) { return true; }

    }
}
