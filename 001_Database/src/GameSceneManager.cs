/*
 * Keeps one lazily created manager holding a single game scene; Initialize builds that scene,
 * stores it in the scene table and launches it through the base manager, after which curScene
 * returns it.
 */
using UnityEngine;
using Common;
using Common.GameManager;
using Network.Messages;
using PelnoTra;
using Network;


public class GameSceneManager: IGameSceneManager 
{
	public static GameScene curScene
    {
        get { return sharedInstance.m_gameScene; }
    }


    private static GameSceneManager _sharedInstance;
    public static GameSceneManager sharedInstanceUnsafe { get {return _sharedInstance;} }
    public static GameSceneManager sharedInstance
    {
        get 
        {
            if( _sharedInstance == null)
            {
                _sharedInstance = new GameSceneManager();
            }
            return _sharedInstance;
        }
    }
	
	private IGameScene[] m_scene;
    private GameScene m_gameScene;


    /// <summary>
    /// Indexes the scene table by the id's numeric value; the table has one slot, so only an id
    /// equal to 0 is in range, and before Initialize the table is null.
    /// </summary>
    public bool LaunchGameScene( GameSceneId id )
    {
        return base.LaunchGameScene(m_scene[(int)id]);
    }

    #region gamemanager
    public override void Uninitialize()
    {
        base.Uninitialize();
        
        m_scene = null;
    }
    public override void Initialize()
    {
        base.Initialize();

        m_scene = new IGameScene[1];
        m_gameScene = new GameScene();
        m_scene[0] = m_gameScene;

        LaunchGameScene(GameSceneId.Default);
    }

    public override bool Update( float deltaTime )
    {
        return base.Update(deltaTime);
    }
    #endregion 
}
