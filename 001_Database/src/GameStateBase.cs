/*
 * Shared base for game states: it stores the owning scene and the state's GameStateId given at
 * construction, and supplies an empty OnAppResume that states may override.
 */
using Common;
using GameLogic;


public class GameStateBase : Common.GameManager.IGameState
{
    public GameStateBase(Common.GameManager.IGameScene mgr, GameStateId id)
    {
        m_gameStateManager = mgr;
        m_gameStateId = id;
    }
	
	public Common.GameManager.IGameScene gameScene
	{ 
		get { return m_gameStateManager; }
	}
	
	public GameStateId GetStateId()
	{
		return m_gameStateId;
	}

    public virtual void OnAppResume(float dt)
    {
    }
	
	private Common.GameManager.IGameScene m_gameStateManager;
	private GameStateId m_gameStateId = GameStateId.None;
	public LoginModule m_module;
}
