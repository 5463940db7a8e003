/*
 * Drives one scene camera that follows a target transform each frame from a yaw, pitch and
 * distance orbit. It also has a close-up face view, a boss-encounter view and scripted tweens.
 * Settings flow from the camera_setting config and PlayerPrefs through ResetViewSetting into the
 * clamped pitch, yaw and followDistance properties. ResetDirT2C turns pitch and yaw into dirT2C,
 * the direction along which ResetPosition, InitializeFromConfig and follow view place the camera.
 * Update calls UpdateCamera, which picks one mode per frame: a running tween first, then face view
 * when the distance sits at its minimum, otherwise follow view.
 */
using System;
using UnityEngine;

/// <summary>
///   Camera control
/// </summary>
public class CameraControl : MonoBehaviour
{
    /// <summary>
    /// Selects the path in UpdateTween: MoveLine interpolates in a straight line, while MoveArc
    /// slerps positions taken relative to the look point.
    /// </summary>
    public enum TweenType {
        MoveLine,
        MoveArc
    }

    #region Fields
    /// <summary>
    /// Backing field for Instance; Awake sets it and OnDestroy clears it, so it refers to the most
    /// recently awakened camera control.
    /// </summary>
    private static CameraControl _inst;
    /// <summary>
    /// When left unassigned, UpdateCamera finds it lazily from a child Camera and does nothing else
    /// until then.
    /// </summary>
    public Transform transMainCamera;
    private Camera _mainCamera;

    public Camera mainCamera { get{return _mainCamera;} }

    /// <summary>
    /// Camera distance from the target along dirT2C. The property clamps it, but boss mode and
    /// ResetViewSetting write this field directly and skip the clamp.
    /// </summary>
    float _followDistance = 23f;
    public float minFollowDistance = 8f;
    public float maxFollowDistance = 45f;

    /// <summary>
    /// Caps maxPitch in the 3D+ view unless the VerticalView preference is 1.
    /// </summary>
    public float verticalMaxPitch = 80f;
    
    float _pitch = 45f;
    public float minPitch;
    public float maxPitch = 90f;
    
    float _yaw = 0f;
    public float mapYaw;
    /// <summary>
    /// When true, the yaw setter clamps into [minYaw, maxYaw] and AddYaw skips its 0–360 wrap.
    /// </summary>
    bool needCheckYawLimit = false;
    public float maxYaw;
    public float minYaw;

    /// <summary>
    /// Follow view turns toward the player's heading only while the yaw gap, after the shortest-way
    /// adjustment, is below this many degrees.
    /// </summary>
    float lockForwardAngle = 175f;

    public float offsetY = 2f;
    
    /// <summary>
    /// Unit vector from the target toward the camera, rebuilt by ResetDirT2C whenever pitch or yaw
    /// changes.
    /// </summary>
    Vector3 dirT2C = Vector3.zero;

    bool _locked = false;
    /// <summary>
    /// Blend factor from lastTargetPos toward the target for the look-at point. Vector3.Lerp clamps
    /// it, so any value of 1 or more looks straight at the target.
    /// </summary>
    float lookAtLerp = 1f;
    /// <summary>
    /// Base per-frame fraction of the yaw gap closed while the player moves. ResetViewSetting sets
    /// it to 0 for fixed views, which stops auto-turning.
    /// </summary>
    public float angleLerp = 2 / 100f;

    private ViewType _curViewType = ViewType.VIEW_3D;

    bool isTransform = false;

    public Transform targetTransform;

    /// <summary>
    /// Smoothed look-at point carried between frames and shared by follow view, face view and
    /// tweens.
    /// </summary>
    Vector3 lastTargetPos;

    /// <summary>
    /// 是否冻结镜头
    /// </summary>
    public bool isFreez = false;

    /// <summary>
    /// Exposed read-only through operationLerp; it is filled per view type from config or
    /// PlayerPrefs and is not read elsewhere in this class.
    /// </summary>
    public float _operationLerp = 0;
    #endregion

    #region Boss
    public Transform bossTrans;
    private GameObject bossTarget;

    /// <summary>
    /// Player-to-boss distance below which CheckBossMode switches into boss view.
    /// </summary>
    private float bossModeDistance = 50f;
    private float bossViewFollowDistance = 18f;
    public float bossViewPitch = 30f;

    public float cameraRotateSpeed = 10f;
    /// <summary>
    /// Duration of the boss-view swing, computed as boss distance divided by cameraRotateSpeed;
    /// cameraRotateUseTime counts elapsed time against it.
    /// </summary>
    float cameraRotateTime = 0;
    float cameraRotateUseTime = 0;
    #endregion

    #region Tween
    private bool isPlayTween = false;
    private TweenType moveWay = TweenType.MoveLine;
    /// <summary>
    /// When false, the tween holds its final pose and keeps control until EndTween is called.
    /// </summary>
    bool autoEndTween = true;
    private Vector3 tweenTargetPos;
    private Vector3 tweenTargetLookPos;
    private Vector3 tweenStartPos;
    private Vector3 tweenStartLookPos;
    private float tweenTime = 0.1f;
    private float tweenCurrTime = 0f;
    private UIEventListener.VoidDelegate tweenEndCallback;
    #endregion
    
    public static CameraControl Instance { get { return _inst; } }

    public float pitch
	{
        get
        {
            return _pitch;
        }

        set
        {
            // Clamps into [minPitch, maxPitch]; with minPitch 10 and maxPitch 80, setting 95
            // stores 80. minPitch stays 0 until the 3D+ config sets it.
            _pitch = Math.Min(maxPitch, Math.Max(minPitch, value));
        }
    }

    public float yaw
    {
        get { return _yaw; }

        set
        {
            _yaw = needCheckYawLimit ? Math.Min(maxYaw, Math.Max(minYaw, value)) : value;
        }
    }

    public float followDistance
    {
        get { return _followDistance; }

        set
        {
            // Clamping to exactly minFollowDistance is what switches UpdateCamera into face view,
            // because it tests for equality.
            _followDistance = Math.Min(maxFollowDistance, Math.Max(minFollowDistance, value));
        }
    }

    public bool isLocked
    {
        get
        {
            // Reflects only the view type: true in boss view, which stops follow view from turning
            // yaw toward the player.
            return curViewType == ViewType.VIEW_BOSS_MODE;
        }
        
        set
        {
            _locked = value;
        }
    }

    public bool IsTransform
    {
        get
        {
            return isTransform;
        }

        set
        {
            isTransform = value;
        }
    }

    public ViewType curViewType
    {
        get
        {
            return _curViewType;
        }

        set
        {
            _curViewType = value;
        }
    }

    public float operationLerp
    {
        get
        {
            return _operationLerp;
        }
    }

    private void Start()
    {
        // Restores the saved lock choice, then loads the saved view type and its settings.
        isLocked = PlayerPrefs.GetInt("CameraLocked", 0) == 1;
        ResetViewSetting(true);
    }

    public Vector3 mainCamarePos {
        get {
            // Returns the origin while the camera transform has not yet been found.
            return transMainCamera != null ? transMainCamera.position : Vector3.zero;
        }
    }

    /// <summary>
    /// Returns true while the local player is within bossModeDistance of the boss and the view is
    /// not 2D. On entry it creates or reuses a helper object at the player facing the boss and
    /// makes it the follow target. It also sets distance 18 and pitch 30 and starts the swing
    /// timer. Later calls only move and re-aim the helper, which moves nowhere else.
    /// </summary>
    public bool CheckBossMode()
    {
        if (bossTrans == null)
        {
            return false;
        }
        
        var lp = Common.CommonHelper.EntityHelps.GetLP();
        if (lp != null)
        {
            var targetPos = lp.position - bossTrans.position;
            if (targetPos.magnitude < bossModeDistance && _curViewType != ViewType.VIEW_2D)
            {
                if (bossTarget == null)
                {
                    bossTarget = new GameObject();
                    bossTarget.name = "CameraFollowObject";
                }
                bossTarget.transform.position = lp.position;
                bossTarget.transform.LookAt(bossTrans);
                if (_curViewType != ViewType.VIEW_BOSS_MODE)
                {
                    cameraRotateUseTime = 0;
                    // For example, a boss 30 units away with cameraRotateSpeed 10 gives a 3-second
                    // swing.
                    cameraRotateTime = (bossTrans.position - bossTarget.transform.position).magnitude / cameraRotateSpeed;

                    // Written to the field, so this distance holds even if it lies outside the
                    // current min/max range.
                    _followDistance = bossViewFollowDistance;
                    // Goes through the clamped setter, so bossViewPitch is bounded by the current
                    // pitch range.
                    pitch = bossViewPitch;
                    
                    targetTransform = bossTarget.transform;
                    _curViewType = ViewType.VIEW_BOSS_MODE;
                }
                
                return true;
            }
            return false;
        }
        return false;
    }

    public void ClearBossView()
    {
        bossTrans = null;
        // ResetViewSetting(true) reloads the saved view type, which leaves boss view. Its
        // InitializeFromConfig call re-targets the local player's skin root when one exists.
        GameObject.Destroy(bossTarget);
        ResetViewSetting(true);
    }
    #region Public Method

    #region MonoBehaviour

    void Awake()
    {
        _inst = this;
    }

    void OnDestroy()
    {
        _inst = null;
    }
    /// <summary>
    /// Update is called by game engine.
    /// </summary>
    public void Update()
    {
        UpdateCamera();
    }
    #endregion


    #region Camera View And Follow Method


    /// <summary>
    /// 3D/2D 镜头参数地图配表初始化
    /// </summary>
    public void InitializeFromConfig(float _yaw, bool isMap = false, float yawLimit = 0)
    {
        // The parameter _yaw shadows the field, so here it is the requested yaw. With isMap true
        // it sets a window around it: yaw 90 and yawLimit 45 give [45, 135], while a limit of 180
        // turns limits off. With isMap false the previous limits stay.
        if (isMap)
        {
            if (yawLimit != 180)
            {
                mapYaw = _yaw;
                minYaw = _yaw - yawLimit;
                maxYaw = _yaw + yawLimit;
                needCheckYawLimit = true;
            }
            else
            {
                needCheckYawLimit = false;
            }
        }

        // Only these free-rotation views take the passed yaw; other views keep their current yaw.
        if (curViewType == ViewType.VIEW_3D
            || curViewType == ViewType.VIEW_3D_PLUS
            || curViewType == ViewType.VIEW_FURNITURE)
        {
            yaw = _yaw;
        }

        // Rebuilt here so the spawn placement below and later follow frames use the current pitch
        // and yaw.
        ResetDirT2C();

        // With no target yet, places the camera at its orbit offset from waypoint 0 on the
        // terrain, looking at that point.
        if (targetTransform == null && transMainCamera != null && WorldState.activeScene != null)
        {
            var spawn = WorldState.activeScene.FindWayPointById(0);

            if (spawn != null)
            {
                var targetPosition = PelroTo.BaseScene.GetTerrainPosition(spawn.pos.x, spawn.pos.z);
                transMainCamera.position = targetPosition + dirT2C * followDistance + Vector3.up * offsetY;
                transMainCamera.LookAt(targetPosition + Vector3.up * offsetY);
            }
        }

        var lp = Common.CommonHelper.EntityHelps.GetLP();
        // Re-targets the local player's skin root whenever it exists, replacing any previous
        // target.
        if (lp != null && lp.skin != null)
        {
            targetTransform = lp.skin.root;
        }
    }

    /// <summary>
    /// 寻找视角为可直视的yaw
    /// </summary>
    public void SearchNotHitYaw()
    {
        // Tries up to 10 yaw steps of 30 degrees (300 in all) while the line from above the target
        // to the camera hits a terrain-layer collider tagged Respawn.
        if (targetTransform == null || transMainCamera == null)
            return;
        this.ResetPosition();
        int checkCount = 0;
        Vector3 startPosition = targetTransform.position + Vector3.up * offsetY * 1.2f;
        RaycastHit hit;
        while (checkCount < 10
            && Physics.Linecast(startPosition, transMainCamera.position, out hit, PelroTo.LayerUtils.LayerToMask(PelroTo.LayerUtils.TerrainObj)))
        {
            // An obstacle with any other tag ends the search and leaves yaw where it is; a clear
            // line also ends the loop.
            if (hit.collider.gameObject.tag != "Respawn")
            {
                break;
            }
            this.AddYaw(30.0f);
            this.ResetPosition();
            checkCount++;
        }
    }

    /// <summary>
    /// 立即将镜头重置到设置位置
    /// </summary>
    public void ResetPosition()
    {
        if (targetTransform != null && transMainCamera != null)
        {
            // Same formula as follow view, but with no smoothing, collision pull-in or look-at.
            transMainCamera.position = targetTransform.position + dirT2C * followDistance + Vector3.up * offsetY;
        }
    }

    /// <summary>
    /// 添加俯视角度偏移量
    /// </summary>
    public void AddPitch(float offset)
    {
        // A zero offset returns early and skips rebuilding dirT2C.
        if (offset == 0)
        {
            return;
        }
        // Goes through the clamped setter, so pitch stops at the range ends rather than wrapping.
        pitch += offset;
        ResetDirT2C();
    }

    /// <summary>
    /// 添加水平偏转头
    /// </summary>
    public void AddYaw(float offset)
    {
        if (offset == 0)
        {
            return;
        }
        yaw += offset;
        // Without yaw limits, wraps once into [0, 360], so a single offset within ±360 stays in
        // range. For example, 350 + 30 = 380 becomes 20. With limits, yaw stays in the clamped
        // range around mapYaw.
        if (!needCheckYawLimit)
        {
            yaw = yaw > 360 ? yaw - 360 : yaw;
            yaw = yaw < 0 ? yaw + 360 : yaw;
        }
        ResetDirT2C();
    }
    #endregion
    #endregion

    #region Private Method
    /// <summary>
    /// 根据yaw pitch计算当前朝向
    /// </summary>
    public void ResetDirT2C()
    {
        // Rotating Vector3.back by pitch, then yaw, gives the target-to-camera direction. With
        // pitch 45 and yaw 0 it is about (0, 0.707, -0.707), above and behind along -Z. Distance
        // 23 and offsetY 2 then put the camera about 18.3 above and 16.3 behind the target.
        Quaternion rot = Quaternion.Euler(pitch, yaw, 0);
        dirT2C = rot * Vector3.back;
        dirT2C = dirT2C.normalized;
    }

    public void ResetViewSetting(bool needGetPrefs = true)
    {
        if (needGetPrefs)
        {
            // Falls back to view-type value 2 when no preference is saved.
            _curViewType = (ViewType)PlayerPrefs.GetInt("ViewType", 2);
        }

        // In each branch the distance and angle arrays are read as [0] the value applied, [1] the
        // maximum and [2] the minimum.
        Database.Cfgcamera_setting cfg = Database.Cfgcamera_setting.Get((int)_curViewType);
        // Fixed views: yaw 0, and angleLerp 0 so the camera never turns toward the player.
        // Distance bounds stay as they were.
        if (_curViewType == ViewType.VIEW_2D || _curViewType == ViewType.VIEW_DATE_LINK || _curViewType == ViewType.VIEW_DATE_BOX || _curViewType == ViewType.VIEW_DATE_POOL || _curViewType == ViewType.VIEW_DATE_TREASURE)
        {
            _followDistance = cfg.distance[0];
            yaw = 0;
            pitch = cfg.angle[0];
            angleLerp = 0;
            _operationLerp = 0;
        }
        else if (_curViewType == ViewType.VIEW_FURNITURE_BUILDING)
        {
            minFollowDistance = cfg.distance[2];
            maxFollowDistance = cfg.distance[1];
            _followDistance = cfg.distance[0];
            // The building view uses a fixed yaw of 270; the furniture view below reuses mapYaw
            // from the last map initialisation.
            yaw = 270;
            pitch = cfg.angle[0];
            angleLerp = 0;
            _operationLerp = cfg.operation_sensitivity[0];
        }
        else if (_curViewType == ViewType.VIEW_FURNITURE)
        {
            minFollowDistance = cfg.distance[2];
            maxFollowDistance = cfg.distance[1];
            _followDistance = cfg.distance[0];
            yaw = mapYaw;
            pitch = cfg.angle[0];
            angleLerp = 0;
            _operationLerp = cfg.operation_sensitivity[0];
        }
        else if (_curViewType == ViewType.VIEW_3D)
        {
            minFollowDistance = cfg.distance[2];
            maxFollowDistance = cfg.distance[1];
            _followDistance = cfg.distance[0];
            pitch = cfg.angle[0];
            // 3D keeps the current yaw and pitch bounds and reads its sensitivities from
            // PlayerPrefs, with config values as defaults.
            angleLerp = PlayerPrefs.GetFloat("3DFollowSensitivity", cfg.lens_following_sensitivity[0]);
            _operationLerp = PlayerPrefs.GetFloat("3DTransSensitivity", cfg.operation_sensitivity[0]);
        }
        else if (_curViewType == ViewType.VIEW_3D_PLUS)
        {
            minFollowDistance = cfg.distance[2];
            maxFollowDistance = cfg.distance[1];
            _followDistance = PlayerPrefs.GetFloat("3D+CameraDistance", cfg.distance[0]);
            // Pitch bounds are set before the pitch setter runs, so the saved or default pitch is
            // clamped to this view's range.
            minPitch = cfg.angle[2];
            maxPitch = cfg.angle[1];
            // Unless VerticalView is saved as 1, caps maxPitch at verticalMaxPitch; a config
            // maximum of 90 becomes 80 with the default cap.
            if (PlayerPrefs.GetInt ("VerticalView") != 1)
            {
                maxPitch = Mathf.Min (maxPitch, verticalMaxPitch);
            }
            pitch = PlayerPrefs.GetFloat("3D+Pitch", cfg.angle[0]);
            angleLerp = PlayerPrefs.GetFloat("3D+FollowSensitivity", cfg.lens_following_sensitivity[0]);
            _operationLerp = PlayerPrefs.GetFloat("3D+TransSensitivity", cfg.operation_sensitivity[0]);
        }

        // The date views switch follow view to transform behaviour: the look-at snaps to the
        // target and height changes apply without smoothing.
        isTransform = _curViewType == ViewType.VIEW_DATE_LINK || _curViewType == ViewType.VIEW_DATE_BOX || _curViewType == ViewType.VIEW_DATE_POOL || _curViewType == ViewType.VIEW_DATE_TREASURE;

        // Re-applies the current yaw, keeps existing yaw limits (isMap is false), rebuilds dirT2C
        // and re-targets the local player.
        InitializeFromConfig(yaw);
    }

    void UpdateFollowTarget()
    {
        if (isFreez)
            return;

        Vector3 smoothPos = Vector3.zero;
        smoothPos = targetTransform.position;

        bool isMoving = false;
        var lp = Common.CommonHelper.EntityHelps.GetLP();
        if (lp != null)
        {
            // The player counts as moving only when its state machine's current state id equals
            // the Move state.
            isMoving = lp.fsm.GetCurrentState().GetId() == (uint)PelroTo.EntityState.Move;
        }

        float currCameraY = transMainCamera.position.y;
        Vector3 lookAtPos = Vector3.zero;
        if (isTransform)
        {
            // Grows past 1 each frame; the lerp clamp then makes the look point equal the target.
            lookAtLerp++;
        }
        //转换涌用转换的跟随速度
        else if (isMoving && !isLocked)//玩家移动时，做插值，俯视角 
            //为了避免定位的抖动，插值角度可控
        {
            // Brings the player's heading into [0, 360], then shifts it by 360 when needed so the
            // gap to yaw is at most 180. For example, yaw 10 and heading 350 differ by 340, so the
            // heading becomes -10 and the gap is 20.
            float playerYaw = targetTransform.eulerAngles.y;
            while (playerYaw > 360)
            {
                playerYaw -= 360;
            }
            while (playerYaw < 0)
            {
                playerYaw += 360;
            }
            if (Mathf.Abs(yaw - playerYaw) > 180)
            {
                if (yaw > playerYaw)
                {
                    playerYaw += 360;
                }
                else
                {
                    playerYaw -= 360;
                }
            }
            float angleDetal = Mathf.Abs(yaw - playerYaw);
            if (angleDetal < lockForwardAngle)
            {
                // Gaps up to 60 degrees use the full angleLerp, and larger gaps scale it down; a
                // 120-degree gap uses half. Gaps at or beyond lockForwardAngle skip turning.
                float newAngleLerp = 60 / System.Math.Max(60, angleDetal) * angleLerp;
                yaw = Mathf.Lerp(yaw, playerYaw, newAngleLerp);

                ResetDirT2C();
            }

            // Resets look-at smoothing while moving. Once movement stops, the else branch adds 0.1
            // per frame until the look point catches up.
            lookAtLerp = 0.2f;
        }
        else
        {
            lookAtLerp += 0.1f;
        }

        lookAtPos = Vector3.Lerp(lastTargetPos, smoothPos, lookAtLerp);
        lastTargetPos = lookAtPos;
        // Horizontal position snaps to the orbit point; height is smoothed below.
        Vector3 worldTarget = smoothPos + dirT2C * followDistance + Vector3.up * offsetY;

        transMainCamera.position = worldTarget;
        // Keeps the previous height and blends 5% toward the new one each frame, or fully when
        // isTransform is set; old y 10 and target y 20 give 10.5. Both vectors share x and z, so
        // only height is blended.
        if (worldTarget.y != currCameraY)
        {
            worldTarget.y = currCameraY;
            transMainCamera.position = Vector3.Lerp(worldTarget, transMainCamera.position, isTransform ? 1 : 0.05f);
        }

        RaycastHit hit;
        // If a Respawn-tagged terrain-layer collider lies between a point above the target and the
        // camera, the camera is pulled in to the hit point.
        if (Physics.Linecast(smoothPos + Vector3.up * offsetY * 1.2f, transMainCamera.position, out hit, PelroTo.LayerUtils.LayerToMask(PelroTo.LayerUtils.TerrainObj)) && hit.collider.gameObject.tag == "Respawn")
        {
            transMainCamera.position = hit.point;
        }

        if (_curViewType == ViewType.VIEW_BOSS_MODE && bossTrans != null && bossTarget != null)
        {
            // Boss view overrides the placement above: the goal lies on the player's side away
            // from the boss, followDistance out and followDistance up.
            worldTarget = lp.position + (lp.position - bossTrans.position).normalized * followDistance + Vector3.up * followDistance;

            cameraRotateUseTime += Time.deltaTime;

            // Lerp and Slerp clamp the rate to [0, 1], so once cameraRotateUseTime reaches
            // cameraRotateTime the camera sits on the goal and looks at the boss.
            float curRate = cameraRotateUseTime / cameraRotateTime;
            lookAtPos = Vector3.Lerp(bossTarget.transform.position, bossTrans.position, curRate);
            transMainCamera.position = Vector3.Slerp(transMainCamera.position, worldTarget, curRate);

            transMainCamera.LookAt(lookAtPos + Vector3.up * 2);
        }
        else
        {
            transMainCamera.LookAt(lookAtPos + Vector3.up * offsetY);
        }
    }

    /// <summary>
    /// One-shot placement with the same offsets as UpdateFaceTarget: 5.5 units in front of the
    /// target, 3 up, looking at 2.8 up.
    /// </summary>
    public void SetFaceTarget()
    {
        if (targetTransform == null)
        {
            return;
        }
        Vector3 smoothPos = targetTransform.position;
        transMainCamera.position = smoothPos + targetTransform.forward * 5.5f + Vector3.up * 3;
        transMainCamera.LookAt(smoothPos + Vector3.up * 2.8f);
    }
    
    void UpdateFaceTarget()
    {
        if (isFreez)
            return;

        Vector3 smoothPos = targetTransform.position;

        // Snaps when the target moved since the last frame. When it is still, such as after
        // turning in place, the camera eases 10% per frame toward the front point.
        bool isChange = lastTargetPos != smoothPos;
        lastTargetPos = smoothPos;

        Vector3 worldTarget = smoothPos + targetTransform.forward * 5.5f + Vector3.up * 3;
        if (isChange)
        {
            transMainCamera.position = worldTarget;
        }
        else
            transMainCamera.position = Vector3.Lerp(transMainCamera.position, worldTarget, 0.1f);

        transMainCamera.LookAt(smoothPos + Vector3.up * 2.8f);
    }
    
    private void UpdateCamera()
    {
        if (transMainCamera == null)
        {
            // Retries each frame until a child Camera is found; the frame that finds it does not
            // move the camera.
            _mainCamera = GetComponentInChildren<Camera>();

            if (_mainCamera != null)
            {
                transMainCamera = _mainCamera.transform;
            }

            return;
        }

        if (targetTransform == null)
        {
            return;
        }
        if (isPlayTween)//tween 动画过程中直接返回
        {
            // A tween holding its end pose (autoEndTween false) keeps follow and face view off
            // until EndTween runs.
            UpdateTween();
            return;
        }

        if (followDistance == minFollowDistance)//最小距离时变为First Person相机模式
        {
            UpdateFaceTarget();
        }
        else
        {
            UpdateFollowTarget();
        }
    }

    /// <summary>
    /// 播放镜头过渡动画
    /// </summary>
    /// <param name="targetPos">目标位置点</param>
    /// <param name="targetLookPos">目标镜头朝向</param>
    /// <param name="time">播放时长</param>
    /// <param name="endCallback">动画结束回调</param>
    public void PlayTween(Vector3 targetPos, Vector3 targetLookPos, float time, UIEventListener.VoidDelegate endCallback, TweenType _moveWay = TweenType.MoveLine, bool _autoEndTween = true)
    {
        tweenTargetPos = targetPos;
        tweenTargetLookPos = targetLookPos;
        // A non-positive duration becomes 0.1 seconds, so UpdateTween never divides by zero.
        tweenTime = time <= 0 ? 0.1f : time;
        tweenEndCallback = endCallback;
        moveWay = _moveWay;
        autoEndTween = _autoEndTween;

        isPlayTween = true;
        tweenCurrTime = 0;

        tweenStartPos = transMainCamera == null ? Vector3.zero : transMainCamera.position;
        // Starts looking from the last smoothed look point at eye height, so the tween continues
        // from where follow view was aiming.
        tweenStartLookPos = lastTargetPos + Vector3.up * offsetY;

        // For arcs, both ends are made relative to the look point. UpdateTween adds it back after
        // Slerp, so the camera swings around that point, blending direction and distance.
        if(moveWay == TweenType.MoveArc)
        {
            tweenStartPos -= tweenTargetLookPos;
            tweenTargetPos -= tweenTargetLookPos;
        }
    }

    private void UpdateTween()
    {
        // Once finished, nothing advances and the camera stays at the end pose.
        if (tweenCurrTime >= tweenTime)
        {
            return;
        }

        tweenCurrTime += Time.deltaTime;

        float rate = Mathf.Clamp(tweenCurrTime / tweenTime, 0, 1);

        if(moveWay == TweenType.MoveLine)
        {
            transMainCamera.position = Vector3.Lerp(tweenStartPos, tweenTargetPos, rate);
        }
        else if(moveWay == TweenType.MoveArc)
        {
            transMainCamera.position = tweenTargetLookPos + Vector3.Slerp(tweenStartPos, tweenTargetPos, rate);
        }
        
        transMainCamera.LookAt(Vector3.Lerp(tweenStartLookPos, tweenTargetLookPos, rate));
        
        if (tweenCurrTime >= tweenTime)
        {
            // Stores the end look point back at ground level, so follow view resumes smoothing
            // from where the tween looked.
            lastTargetPos = tweenTargetLookPos - Vector3.up * offsetY;
            if (tweenEndCallback != null)
            {
                // The callback receives null as its argument.
                tweenEndCallback(null);
            }

            if (autoEndTween)
            {
                EndTween();
            }
        }

    }

    /// <summary>
    /// 结束镜头过渡动画
    /// </summary>
    public void EndTween()
    {
        // Clearing the callback means a tween ended early never fires it.
        isPlayTween = false;
        tweenEndCallback = null;
    }
    #endregion
}
