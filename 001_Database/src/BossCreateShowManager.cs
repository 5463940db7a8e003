/*
 * Plays a camera sequence that introduces a boss when the server reports a special schedule for
 * the current map. BossCreate loads a display-only boss model, works out two camera targets and
 * arms a wait flag. Update must be called every frame with the frame time. It waits until the
 * loading panel is hidden and then starts a straight camera move. That move's callback starts an
 * arc move, whose callback plays the born clip and starts a countdown. When the countdown ends,
 * AllOver stops the tween and unloads the model, provided a local player exists.
 */
using System.Resources;
using Common;
using Database;
using Network;
using Network.Messages;
using PelnoTra;
using UnityEngine;
using PelroTo;


/// <summary>
/// boss出生表现管理
/// </summary>
public class BossCreateShowManager : Singleton<BossCreateShowManager>
{
    /// <summary>
    /// A non-null value means BossCreate is already bound, so Initialize does not register it
    /// twice.
    /// </summary>
    protected NetMessageReg m_msgReg;
    private EntitySkin m_Boss;
    private AnimationPlayer m_bossAnimation;
    /// <summary>
    /// Seconds left of the born animation. Update counts it down only while it is positive and
    /// calls BossBornEnd once it reaches zero or below.
    /// </summary>
    private float m_idleLength;
    private string m_curAnimaName = "idle";

	private float m_camareMoveTime;
	private bool m_waitScenLoading;
    private float m_moveLineTime;
    private float m_moveArcTime;

    private Vector3 m_camareStarPos = Vector3.zero;
    private Vector3 m_lookAtPos = Vector3.zero;
    private Vector3 m_moveToPosLine = Vector3.zero;
    private Vector3 m_moveToPosArc = Vector3.zero;

	public override void Initialize()
	{
		if (m_msgReg == null) 
		{
            m_msgReg = new NetMessageReg(
                NetMessageReg.Bind<GS2U_CopySpecialSchedule>(this.BossCreate)
				);
		}
	}

	public void UnInitialize()
	{
		if (m_msgReg != null) {
			m_msgReg.Dispose ();
			m_msgReg = null;
		}

        if (m_Boss != null)
        {
            EntitySkinManager.Instance.UnLoad(m_Boss);
            m_Boss = null;
        }
		
	}

    /// <summary>
    /// Kept across messages. If the chosen config gives no position, the boss is placed where the
    /// previous boss was, or at the origin the first time.
    /// </summary>
    private Vector2 m_bossPos = Vector2.zero;

    private void BossCreate(GS2U_CopySpecialSchedule msg)
	{
        // Any boss from an earlier message is unloaded first, even when this message is then
        // ignored for being about another map.
        if (m_Boss != null)
        {
            EntitySkinManager.Instance.UnLoad(m_Boss);
            m_Boss = null;
        }
        Scene scene = WorldState.activeScene;
        if (msg.m_mapID != scene.mapId)
            return;

        Cfgmapsetting mapSettting = Cfgmapsetting.Get((int)msg.m_mapID);
        string bone = "";
        Vector3 cam_target = Vector3.zero;
        int bossId = 0;

        /// <summary>
        /// 勇士试炼
        /// </summary>
        if(mapSettting != null && mapSettting.type == 1 && mapSettting.subtype == 1007)
        {
            Cfgwarriortrial trialCfg = Cfgwarriortrial.Get(msg.m_schedule);
            if (trialCfg != null)
            {
                bone = trialCfg.bone;
                if (trialCfg.cam_target.Length == 3)
                {
                    cam_target = new Vector3(trialCfg.cam_target[0], trialCfg.cam_target[1], trialCfg.cam_target[2]);
                }
                // movetime is in milliseconds, so a value of 1500 gives a 1.5 second arc move.
                m_moveArcTime = (float)trialCfg.movetime / 1000f;

                bossId = trialCfg.bossid;

                // Only the first coordinate pair is used, and only if it holds exactly two values,
                // x and z.
                if (trialCfg.Coordinate.Length > 0 && trialCfg.Coordinate[0].Length == 2)
                {
                    m_bossPos = new Vector2(trialCfg.Coordinate[0][0], trialCfg.Coordinate[0][1]);
                }
            }
        }
        else if(mapSettting != null)
        {

            CfgcopymapScheduleInit copyInitCfg = CfgcopymapScheduleInit.Get(msg.m_schedule);
            if (copyInitCfg != null)
            {
                bone = copyInitCfg.bone;
                if (copyInitCfg.cam_target.Length == 3)
                {
                    cam_target = new Vector3(copyInitCfg.cam_target[0], copyInitCfg.cam_target[1], copyInitCfg.cam_target[2]);
                }
                m_moveArcTime = (float)copyInitCfg.movetime / 1000f;

                bossId = copyInitCfg.bossid;
                // Uses the first addmonster row whose first value is the boss id, reading its
                // third and fourth values as x and z. With no match, the position stays as it was.
                for (int i = 0; i < copyInitCfg.addmonster.Length; i++)
                {
                    if (bossId == copyInitCfg.addmonster[i][0])
                    {
                        m_bossPos = new Vector2(copyInitCfg.addmonster[i][2], copyInitCfg.addmonster[i][3]);
                        break;
                    }
                }
            }
        }


        RoleLoader.MonsterInitInfo info = new RoleLoader.MonsterInitInfo();
        info.m_x = m_bossPos.x;
        info.m_z = m_bossPos.y;
        info.m_id = (uint)bossId;
        info.m_code = msg.m_code;

        m_Boss = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(0, LayerUtils.Role, false);
        m_Boss.SetSkinPath(SkinComponentsType.Body, info.GetResourcePath());
        if (m_Boss == null)
            return;

        // The search includes inactive children. When no Animation is found, no new player is
        // created.
        Animation animation = UnityUtils.GetComponentInChildren_IgnoreActiveStatus<Animation>(m_Boss.root);
        if (animation != null)
        {
            m_bossAnimation = new AnimationPlayer();
            m_bossAnimation.Initialize(animation);
        }
        m_curAnimaName = "idle";
        if (m_bossAnimation != null)
            m_bossAnimation.Play(m_curAnimaName, WrapMode.Loop, true, 0.2f, 1f);

        LocalPlayer player = WorldState.activeScene.GetLocalPlayer();

        m_Boss.root.position = BaseScene.GetTerrainPosition(info.m_x, info.m_z);
        Transform tran = SlotTool.FindSlotTransform(m_Boss.root.transform, bone, null);
        m_lookAtPos = tran != null ? tran.position : m_Boss.root.position;
        CameraControl cameraController = Scene.GetCameraControl();
        Vector3 dir = Vector3.zero;
        // dir is the offset from the player to the boss, and the straight move shifts the camera
        // by that same offset, keeping its framing. For example, with the player at (0,0,0), the
        // boss at (10,0,0) and the camera at (0,8,-6), the line target is (10,8,-6).
        if (player != null)
            dir = m_Boss.root.position - player.position;

        // The boss faces the player only when a local player exists.
        if (player != null)
            m_Boss.root.LookAt(player.skin.root, Vector3.up);

        //1.视角移动移向镜头,看到boss后，切到近看.

        m_moveToPosLine = cameraController.mainCamarePos + dir;
        // cam_target is an offset in the boss's local space. TransformVector applies the boss's
        // rotation and scale, and the boss position is then added, so the arc ends at the same
        // spot relative to the boss's facing.
        m_moveToPosArc = m_Boss.root.TransformVector(cam_target);
        m_moveToPosArc += m_Boss.root.position;
        m_moveLineTime = 2.5f;
        m_waitScenLoading = true;
	}

    public void CameraMoveToBossBegin()
    {
        CameraControl cameraController = Scene.GetCameraControl();
        m_camareStarPos = cameraController.mainCamarePos;
        cameraController.PlayTween(m_moveToPosLine, m_lookAtPos, m_moveLineTime, CameraMoveToBossLineEnd, CameraControl.TweenType.MoveLine, false);
    }

    /// <summary>
    /// This runs as the straight tween's completion callback and chains the arc tween, so the two
    /// moves always run in this order.
    /// </summary>
    public void CameraMoveToBossLineEnd(GameObject go)
    {
        CameraControl cameraController = Scene.GetCameraControl();
        m_camareStarPos = cameraController.mainCamarePos;
        cameraController.PlayTween(m_moveToPosArc, m_lookAtPos, m_moveArcTime, CameraMoveToBossArcEnd, CameraControl.TweenType.MoveArc, false);
    }

    /// <summary>
    /// Plays born once and times the countdown by its clip length. If the clip is missing, the
    /// countdown falls back to 5 seconds.
    /// </summary>
    public void CameraMoveToBossArcEnd(GameObject go)
    {
        if (m_Boss != null)
        {
            m_idleLength = 0f;
            m_curAnimaName = "born";
            if (m_bossAnimation != null && m_bossAnimation.CheckAnimation(m_curAnimaName))
            {
                m_idleLength = m_bossAnimation.GetClipLength(m_curAnimaName);

                m_bossAnimation.Play(m_curAnimaName, WrapMode.Once, true, 0.2f, 1f);
            }
        }

        if (m_idleLength == 0)
            m_idleLength = 5;
    }
	
    /// <summary>
    /// Without a local player nothing is torn down here. Since the countdown has already expired,
    /// the boss model stays loaded until the next message or UnInitialize.
    /// </summary>
    protected void BossBornEnd()
    {
        if (WorldState.activeScene.GetLocalPlayer() != null)
        {
            CameraControl cameraController = Scene.GetCameraControl();
            AllOver(null);
        }
    }
	public void AllOver(GameObject go)
	{
        CameraControl cameraController = Scene.GetCameraControl();
        cameraController.EndTween();
        if (m_Boss != null)
        {
            EntitySkinManager.Instance.UnLoad(m_Boss);
            m_Boss = null;
            m_bossAnimation = null;
            
        }
        
	}

    public void Update(float deltaTime)
    {
		// The sequence starts on the first frame the loading panel is absent or inactive. Clearing
		// the flag makes it start only once.
		if (m_waitScenLoading) {
			LoadingPanel panel = UIManager.Instance.FindUISceneByType<LoadingPanel>();
			if(panel != null && panel.gameObject.activeSelf) return ;
			m_waitScenLoading = false;
			CameraMoveToBossBegin();
		}

        if (m_idleLength > 0)
        {
            m_idleLength -= deltaTime;
            if (m_idleLength <= 0)
            {
                BossBornEnd();
            }
        }
    }
}
