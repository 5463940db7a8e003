namespace Common.GameManager
{
    /// <summary>
    /// Owns the scene being ticked: LaunchGameScene leaves the current scene and enters the new
    /// one at once, and Update runs the current scene's state stack.
    /// </summary>
    public class IGameSceneManager
    {
        public virtual void Initialize() { }

        public virtual void Uninitialize()
        {
            if (m_currentScene != null)
            {
                m_currentScene._Exit_Internal();
                m_currentScene = null;
            }
        }

        /// <summary>
        /// Returns false for a null scene; launching the current scene again changes nothing.
        /// </summary>
        public bool LaunchGameScene(IGameScene scene)
        {
            if (scene == null)
                return false;
            if (scene == m_currentScene)
                return true;
            if (m_currentScene != null)
            {
                m_currentScene._Exit_Internal();
            }
            m_currentScene = scene;
            m_currentScene._Enter_Internal();
            return true;
        }

        public IGameScene GetCurrentTickScene()
        {
            return m_currentScene;
        }

        /// <summary>
        /// Returns false when there is no scene to tick.
        /// </summary>
        public virtual bool Update(float deltaTime)
        {
            if (m_currentScene == null)
                return false;
            m_currentScene._Update_Internal(deltaTime);
            return true;
        }

        private IGameScene m_currentScene = null;
    }
}
