/*
 * Drives the end-of-dungeon result screen. SetCopyResult and SetPlayerHurt take the server's
 * result and damage-statistics messages, fill labels, rank art, experience state and the sorted
 * damage list, and stamp curTime. Each OnUpdate call then runs OpenPanel, LeaveTime, ChangeSun and
 * UpdateExpBar. After waitTime seconds OpenPanel reveals the content and schedules timers that
 * bring in the score, the damage rows, the drop items and finally the leave button, while the
 * experience bar fills once both the score tween and the damage-grid tween have finished. The
 * local player model and the goddess model load half a second after the result arrives, and
 * OnPreDestroy releases them along with the event subscriptions made at load.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using PelnoTra;
using Network.Messages;
using Friends;
using Locale;
using PelroTo;
using Object = UnityEngine.Object;
using Common;
using UICommon;

public class CopyResultPanel : UIScene
{
    const int lineNum = 5;
    /// <summary>
    /// Seconds between SetCopyResult stamping curTime and OpenPanel revealing the content.
    /// </summary>
    const float waitTime = 3f;
    /// <summary>
    /// Degrees per second that the two sun sprites turn in ChangeSun, in opposite directions.
    /// </summary>
    const float sunSpeed = 20f;
    /// <summary>
    /// Passed straight to the PlayerSkinUI constructor in LoadLocalPlayerModel.
    /// </summary>
    const int itemMinCount = 15;

    /// <summary>
    /// Effect placed on the score sprite when the score's scale tween finishes.
    /// </summary>
    private const string vfxPath_Perfect = "ui/vfx_25_104";
    /// <summary>
    /// Effect placed on the background texture once the win banner's scale tween finishes.
    /// </summary>
    private const string vfxPath_Win = "ui/vfx_25_51";
    private const string vfxPath_Point = "ui/vfx_25_105";
    private const string Texture_win_Path = "Textures/UI/Base_Bg_51";

    /// <summary>
    /// Map id from the last result; OnceAgain sends it back to the server and UpdateOnceMoreBtn
    /// reads its entry counts.
    /// </summary>
    private ushort curMapId;
    /// <summary>
    /// Seconds before the panel leaves the map on its own; replaced by the map setting's
    /// finish_time when that entry exists.
    /// </summary>
    private int leaveTime = 10;
    private int setHurtNum = 1;

    private Vector3 m_modelScale = new Vector3(140f, 140f, 140f);
    private Vector3 m_modelPos = Vector3.zero;
    private Vector3 m_goddessPos = Vector3.zero;
    /// <summary>
    /// Pairs of a team member id and the head texture that shows that member; OnPicDownloadHandler
    /// walks this list to fill the textures when pictures arrive.
    /// </summary>
    private List<NewFriendChatPanel.ChatInfoTrans> teamIconList = new List<NewFriendChatPanel.ChatInfoTrans>();

    /// <summary>
    /// Drop-item clones, one per drop, created by SetDropItemIEnumerator.
    /// </summary>
    private GameObject[] m_items;

    private Transform offsetTrs;
    private UILabel m_leavePrompt;
    private UILabel m_exp;
    private UILabel m_gold;

    private UISprite m_scorePic;
    private UISprite m_scoreBG;
    private UILabel m_Score1;
    private UILabel m_time;

    private Transform m_sunOne;
    private Transform m_sunTwo;

    /// <summary>
    /// Time.time when SetCopyResult ran; the reveal delay and the leave countdown both count from
    /// it.
    /// </summary>
    private float curTime;
    /// <summary>
    /// False until OpenPanel has revealed the content, so the reveal and its timers are scheduled
    /// once.
    /// </summary>
    private bool isOpen;

    private Texture m_BlueBg;
    private UITexture BlueBg;

    private Transform hurtParentTrs;
    private Transform pastTrs;

    private Transform m_playerRole;
    private GameObject m_playerWhirl;
    private PlayerSkinUI roleSkinUi;
    private Transform rolePosTrs;

    private Transform m_goddessRole;
    private Transform goddessPosTrs;
    private Transform transModel;
    private GameObject m_goddessWhirl;

    private UIProgressBar expBar;
    private UILabel addExp;

    /// <summary>
    /// Experience animation state: SetExp fixes the reward, the pre-reward experience and the level
    /// maximum, and UpdateExpBar advances addCount by speed per second while isStart is set.
    /// </summary>
    private uint addExpValue;
    private int oldExp;
    private int fullNum;
    private GameObject itemRoot;
    private float addCount;
    private bool isStart;
    private float speed;

    private Transform perfectVfxRoot;
    private Transform winVfxRoot;
    private Transform pointVfxRoot;
    private GameObject ScoreRoot;
    private GameObject TimeRoot;
    private GameObject LeaveBtn;
    private GameObject OnceMoreBtn;
    private GameObject WinGo;
    private TweenPosition offsetTween;
    private GameObject noAwardTips;
    /// <summary>
    /// Set from the result; when true, noAwardTips is shown and no drop items are built.
    /// </summary>
    private bool isAssit;
    private UIArrayTexture myHurt;
    /// <summary>
    /// Effect created by LoadPointVFX, kept so OnPreDestroy can unload it.
    /// </summary>
    private VFXffect pointVFX;

    /// <summary>
    /// Damage statistics sorted highest first by SetPlayerHurt; its count also sets the timer
    /// delays in OpenPanel.
    /// </summary>
    private List<Network.Messages.CopyMapStatHurt> hurtList = new List<Network.Messages.CopyMapStatHurt>();
    /// <summary>
    /// Target positions for the damage grid: one for a single entry, one for more than one.
    /// </summary>
    private Vector3 hurtGridPosForOne = new Vector3(-37f, -195.9f, 0f);
    private Vector3 hurtGridPosForMore = new Vector3(-71.3f, -195.9f, 0f);

    /// <summary>
    /// Layouts for the experience bar and the item row, chosen by ShowPlayerHurt: one row of damage
    /// entries for up to two players, two rows beyond that.
    /// </summary>
    private Vector3 expPosForOneRow = new Vector3(228f, -491.8f, 0f);
    private Vector3 expPosForTwoRow = new Vector3(228f, -570f, 0f);
    private Vector3 itemPosForOneRow = new Vector3(69.2f, -279.8f, 0f);
    private Vector3 itemPosForTwoRow = new Vector3(69.2f, -359.6f, 0f);
    private List<CopyMapDropItem> m_dropItems = new List<CopyMapDropItem>();

    private UILabel showLvl;

    /// <summary>
    /// Resolves child objects by path, hooks the buttons and events, and keeps the result content
    /// hidden until OpenPanel runs; OnPreDestroy removes the map-change and picture-download
    /// subscriptions made here.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        // Stays forced hidden while the panel lives; OnPreDestroy sets it back to false.
        UIMask.forceHide = true;
        offsetTrs = rootTransform.FindChild("Anchor/Offset");
        myHurt = offsetTrs.Find("myHurt/Value").GetComponent<UIArrayTexture>();
        offsetTween = offsetTrs.GetComponent<TweenPosition>();
        m_leavePrompt = offsetTrs.FindChild("LeavePrompt").GetComponent<UILabel>();

        pastTrs = offsetTrs.FindChild("Past");
        m_exp = pastTrs.FindChild("Exp").GetComponent<UILabel>();
        m_gold = pastTrs.FindChild("Gold").GetComponent<UILabel>();

        m_scorePic = pastTrs.FindChild("ScoreRoot/Score").GetComponent<UISprite>();
        m_scoreBG = pastTrs.FindChild("ScoreRoot/Score/BG").GetComponent<UISprite>();

        m_Score1 = pastTrs.FindChild("Score1").GetComponent<UILabel>();
        m_Score1.gameObject.SetActive(false);

        m_time = pastTrs.FindChild("TimeRoot/Time").GetComponent<UILabel>();

        m_sunOne = pastTrs.FindChild("ScoreRoot/Score/Sun0");
        m_sunTwo = pastTrs.FindChild("ScoreRoot/Score/Sun1");

        hurtParentTrs = offsetTrs.FindChild("TotalHurt");
        BlueBg = pastTrs.FindChild("BG").GetComponent<UITexture>();
        itemRoot = offsetTrs.FindChild("Items").gameObject;
        // The background loads asynchronously. If BG has been lost by the time the texture
        // arrives, the texture is unloaded instead of applied; otherwise BG and BG/Texture share
        // it and it is recorded in m_dynaUsedTextures.
        TextureLoader.AsyncLoadTexture(Texture_win_Path, delegate (Object texture)
        {
            Texture2D tmpTexture2D = texture as Texture2D;
            if (texture != null && BlueBg != null)
            {
                m_dynaUsedTextures.Add(tmpTexture2D);
                BlueBg.mainTexture = tmpTexture2D;
                pastTrs.FindChild("BG/Texture").GetComponent<UITexture>().mainTexture = tmpTexture2D;
            }
            else
            {
                TextureLoader.UnloadTexture(ref tmpTexture2D);
            }
        }, 0);

        UIEventListener.Get(m_leavePrompt.gameObject).onClick += LeaveCopyMap;
        UIEventListener.Get(offsetTrs.FindChild("OnceAgain").gameObject).onClick += OnceAgain;
        continueBG = offsetTrs.FindChild("OnceAgain/BG").GetComponent<UISprite>();

        // Must run after m_scorePic is found, because it uses the score sprite as the
        // perfect-effect root, and before OpenPanel, which needs WinGo.
        LoadLocalPlayerInit();

        Game.Sig.scene.slot_ChangeMap += MapChanged;
        // isOpen is still false at this point, so the whole Offset subtree starts hidden.
        offsetTrs.gameObject.SetActive(isOpen);

        Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler;
        // Requests the friend lists; the add-friend buttons built later ask FriendsManager whether
        // each team member is already a friend.
        Singleton<FriendsManager>.Instance.RequestAllListByType(0);

        ScoreRoot = pastTrs.FindChild("ScoreRoot").gameObject;
        TimeRoot = pastTrs.FindChild("TimeRoot").gameObject;
        LeaveBtn = m_leavePrompt.gameObject;
        OnceMoreBtn = offsetTrs.FindChild("OnceAgain").gameObject;
        noAwardTips = offsetTrs.Find("Items/noAwardTips").gameObject;

        // The offset tween stays off until OpenPanel's 1.5 second timer turns it on briefly.
        if (offsetTween != null)
        {
            offsetTween.enabled = false;
        }

        // Paired with CloseCamera in OnPreDestroy.
        Common.UIManager.Instance.OpenCamera(Common.CameraType.UIModel);
    }

    /// <summary>
    /// Runs for each downloaded head picture and is also called directly from SetHurtInfo. Every
    /// teamIconList entry whose id matches shows the picture when one is returned; otherwise it
    /// falls back to the sprite in the sibling object named icon.
    /// </summary>
    private void OnPicDownloadHandler(ulong id)
    {
        if (teamIconList.Count > 0)
        {
            for (int i = 0; i < teamIconList.Count; i++)
            {
                if (id == teamIconList[i].sendId)
                {
                    Texture2D headPic = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(teamIconList[i].sendId, true, true);
                    UITexture headTexture = teamIconList[i].trans.GetComponent<UITexture>();
                    GameObject iconObj = teamIconList[i].trans.parent.transform.FindChild("icon").gameObject;
                    if (headPic != null && headTexture != null)
                    {
                        iconObj.SetActive(false);
                        headTexture.gameObject.SetActive(true);
                        headTexture.mainTexture = headPic;
                    }
                    else
                    {
                        iconObj.SetActive(true);
                        headTexture.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each update runs the reveal check, the auto-leave countdown, the sun rotation and the
    /// experience bar animation, in that order.
    /// </summary>
    public override void OnUpdate()
    {
        OpenPanel();

        LeaveTime(Time.time);

        ChangeSun(Time.deltaTime);

        UpdateExpBar(Time.deltaTime);
    }

    /// <summary>
    /// Once more than waitTime seconds have passed since curTime, reveals the content and schedules
    /// the rest from that moment. The score comes at 1.5 s and the elapsed time with the damage
    /// rows at 2 s. Drops follow at 2 s plus 0.4 s per damage entry, and the leave button at 3 s
    /// plus 0.4 s per entry plus 0.2 s per drop. With 3 entries and 4 drops, the items appear at
    /// 3.2 s and the leave button at 5.0 s.
    /// </summary>
    void OpenPanel()
    {
        if (!isOpen)
        {
            if (Time.time - curTime > waitTime)
            {
                isOpen = true;
                offsetTrs.gameObject.SetActive(isOpen);
                // The sub-parts are hidden and the win banner is scaled to zero so that the tweens
                // and timers below can bring each one in.
                ScoreRoot.SetActive(false);
                TimeRoot.SetActive(false);
                LeaveBtn.SetActive(false);
                OnceMoreBtn.SetActive(false);
                WinGo.transform.localScale = Vector3.zero;

                // The win effect waits until the banner's scale tween has finished.
                TweenScale winTween = WinGo.GetComponent<TweenScale>();
                if (winTween != null)
                {
                    winTween.PlayForward();
                    SoundSystem.Instance.Play("pvp_success", 0f, false, 0f, 0f, 0f, 0.5f, false);
                    winTween.onFinished.Add(new EventDelegate(delegate ()
                    {
                        LoadVFX(winVfxRoot, vfxPath_Win, 180f, 0);
                    }));
                }

                // Turns the offset tween on for 0.3 s only, then snaps Offset back to the origin
                // so it always ends in the same place.
                TimerUtil.SetTimeOut(1.5f, delegate ()
                {
                    if (ScoreRoot != null)
                    {
                        ScoreRoot.SetActive(true);
                    }
                    if (offsetTween != null)
                    {
                        offsetTween.enabled = true;
                    }
                    TimerUtil.SetTimeOut(0.3f, delegate ()
                    {
                        // Returns early when the panel compares equal to null, so the delayed
                        // callback does not touch a panel that is gone.
                        if (this == null)
                        {
                            return;
                        }
                        if (offsetTween != null)
                        {
                            offsetTween.enabled = false;
                        }
                        offsetTrs.transform.localPosition = Vector3.zero;
                    });

                    TweenScale scoreTween = m_scorePic.GetComponent<TweenScale>();
                    if (scoreTween != null)
                    {
                        scoreTween.PlayForward();
                        scoreTween.onFinished.Add(new EventDelegate(delegate ()
                        {
                            LoadVFX(perfectVfxRoot, vfxPath_Perfect, 50f, 0);
                            // This is integer division on uint: a reward of 500 gives 100 per
                            // second, so the bar fills in about five seconds, while 123 gives 24.
                            // UpdateExpBar advances only after ShowPlayerHurt has also set
                            // isStart.
                            speed = (float)(addExpValue / 5u);
                        }));
                    }
                });

                TimerUtil.SetTimeOut(2f, delegate ()
                {
                    if (this == null)
                    {
                        return;
                    }
                    TimeRoot.SetActive(true);
                    ShowPlayerHurt();
                });

                // Drops wait for the damage rows, which take 0.4 s each; for an assist, the
                // no-award tip is shown instead.
                TimerUtil.SetTimeOut(hurtList.Count * 0.4f + 2f, delegate ()
                {
                    if (this == null)
                    {
                        return;
                    }
                    itemRoot.transform.localScale = Vector3.one;
                    if (isAssit)
                    {
                        noAwardTips.SetActive(true);
                        return;
                    }
                    StartCoroutine(SetDropItemIEnumerator(m_dropItems));
                });

                // A null list here counts as zero entries in the delay.
                TimerUtil.SetTimeOut((hurtList == null ? 0f : hurtList.Count * 0.4f) + 3f + (m_dropItems == null ? 0f : m_dropItems.Count * 0.2f), delegate ()
                {
                    if (this == null)
                    {
                        return;
                    }
                    LeaveBtn.SetActive(true);
                    TweenAlpha leaveTween = LeaveBtn.GetComponent<TweenAlpha>();
                    if (leaveTween != null)
                    {
                        leaveTween.PlayForward();
                    }
                });
            }
        }
    }

    /// <summary>
    /// Undoes what OnUIResLoaded set up: it restores UIMask.forceHide, drops the map-change and
    /// picture-download handlers, releases both models and the point effect, and closes the UIModel
    /// camera.
    /// </summary>
    protected override void OnPreDestroy()
    {
        UIMask.forceHide = false;
        Game.Sig.scene.slot_ChangeMap -= MapChanged;
        Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler;
        LoadLocalPlayerUninit();
        if (pointVFX != null)
        {
            Singleton<VFXManager>.Instance.Unload(pointVFX);
        }
        Common.UIManager.Instance.CloseCamera(Common.CameraType.UIModel);
    }

    /// <summary>
    /// Finds the model anchors, the experience widgets and the effect roots. The anchors' UI
    /// positions are converted with GetPositionFromUICameraTo3DCamera so that the 3D models can be
    /// placed over them later.
    /// </summary>
    void LoadLocalPlayerInit()
    {
        m_playerRole = pastTrs.FindChild("Player/Role");
        m_playerWhirl = pastTrs.FindChild("Player/Whirl").gameObject;
        rolePosTrs = pastTrs.FindChild("Player/RolePos");

        m_modelPos = Common.CommonHelper.UIHelps.GetPositionFromUICameraTo3DCamera(rolePosTrs.position);
        m_playerRole.localScale = m_modelScale;

        m_goddessRole = pastTrs.FindChild("PlayerGodsess/RoleGoddess");
        goddessPosTrs = pastTrs.FindChild("PlayerGodsess/RoleGoddessPos");
        m_goddessWhirl = pastTrs.FindChild("PlayerGodsess/RoleWhirl").gameObject;
        m_goddessPos = Common.CommonHelper.UIHelps.GetPositionFromUICameraTo3DCamera(goddessPosTrs.position);

        UIEventListener.Get(m_goddessWhirl).onDrag = delegate (GameObject _go, Vector2 delta)
        {
        };

        expBar = pastTrs.FindChild("ExpProgressBar").GetComponent<UIProgressBar>();
        addExp = pastTrs.FindChild("ExpProgressBar/progressValue").GetComponent<UILabel>();
        showLvl = pastTrs.FindChild("ExpProgressBar/lvlValue").GetComponent<UILabel>();

        // The perfect effect is parented to the score sprite, and the win effect to the BG
        // texture.
        perfectVfxRoot = m_scorePic.transform;
        winVfxRoot = pastTrs.FindChild("BG/Texture").gameObject.transform;
        WinGo = pastTrs.FindChild("BG/Sprite").gameObject;
    }

    /// <summary>
    /// Builds the local player's skin from the persistent role properties and places it at
    /// m_modelPos under m_playerRole at 0.8 scale. It starts the looping victory animation after
    /// 2.6 s. When role properties are unavailable, it returns without a model.
    /// </summary>
    void LoadLocalPlayerModel()
    {
        PelnoTra.RolePropertyComponent roleProp = PelnoTra.LPersistentData.props;
        if (roleProp == null)
        {
            return;
        }

        int[] equipIds = new int[4];
        int career = roleProp.GetBaseProp<int>(RolebaseAttribute.Career);
        int race = roleProp.GetBaseProp<int>(RolebaseAttribute.Race);
        int sex = roleProp.GetBaseProp<int>(RolebaseAttribute.Sex);
        int headId = roleProp.GetBaseProp<int>(RolebaseAttribute.BaseHeadID);

        equipIds[0] = roleProp.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin);
        equipIds[3] = roleProp.GetBaseProp<int>(RolebaseAttribute.Breastplate);
        int wingLv = roleProp.GetBaseProp<int>(RolebaseAttribute.WingLevel);

        roleSkinUi = new PlayerSkinUI(race, sex, career, headId, equipIds[0], equipIds[3], wingLv, itemMinCount, "");
        if (roleSkinUi.skin != null)
        {
            roleSkinUi.skin.SetChangeCallback(OnSkinChange);
            roleSkinUi.skin.root.parent = m_playerRole;
            Common.UnityUtils.Reset(roleSkinUi.skin.root);
            roleSkinUi.skin.root.position = m_modelPos;
            roleSkinUi.skin.root.transform.localScale = Vector3.one * 0.8f;

            // Fashion is applied when bit 0 of FashionFlag is clear.
            if ((roleProp.GetBaseProp<int>(RolebaseAttribute.FashionFlag) & 1) == 0)
            {
                roleSkinUi.SetFashion(LPersistentData.localPlayer.GetProp_FashionList());
            }
        }

        TimerUtil.SetTimeOut(2.6f, delegate ()
        {
            if (roleSkinUi != null)
            {
                roleSkinUi.Play("victory", WrapMode.Loop);
            }
        });
    }

    /// <summary>
    /// The skin reports changes through this callback; type 4 restarts the looping victory
    /// animation, and other types are ignored.
    /// </summary>
    private void OnSkinChange(int type, object param)
    {
        if (type == 4)
        {
            roleSkinUi.Play("victory", WrapMode.Loop);
        }
    }

    /// <summary>
    /// Looks up the goddess transform config by base career, goddess id and level, then loads its
    /// model asynchronously. It returns without a model when either role properties or the config
    /// entry are missing.
    /// </summary>
    void LoadPlayerGoddess()
    {
        PelnoTra.RolePropertyComponent roleProp = PelnoTra.LPersistentData.props;

        if (roleProp == null)
        {
            return;
        }

        int career = roleProp.GetBaseProp<int>(RolebaseAttribute.Career);
        int goddessId = roleProp.GetBaseProp<int>(RolebaseAttribute.GoddessId);
        int goddessLv = roleProp.GetBaseProp<int>(RolebaseAttribute.GoddessLevel);
        int goddessShapeId = roleProp.GetBaseProp<int>(RolebaseAttribute.GoddessShapeId);

        Database.Cfgtransform trans = Database.Cfgtransform.Get(Database.Cfgplayer_desc.GetBaseCareer(career), goddessId, goddessLv);
        if (trans == null)
        {
            return;
        }

        // goddessShapeId is used as 1-based: shape 1 selects Model[0].
        string prefabpath = "Prefab/role/monster/" + trans.Model[goddessShapeId - 1];

        // Replace turns each pair of backslashes into a forward slash before the load.
        GameAssetsLoader.LoadModelFromFileAsync(prefabpath.ToString().Replace("\\\\", "/"), delegate (Transform objHandler)
        {
            if (objHandler == null)
            {
                return;
            }

            // The panel may have closed before the load finishes; in that case the loaded model is
            // unloaded instead of attached.
            if (Common.UIManager.Instance.FindUISceneByType<CopyResultPanel>(false) != null)
            {

                transModel = objHandler;
                transModel.parent = m_goddessRole;
                UnityUtils.SetLayerRecursively(transModel, LayerUtils.UIRole, true);
                // The model is scaled by 70, turned 177 degrees about Y, placed at the converted
                // goddess anchor and set to loop its idle animation.
                transModel.localScale = Vector3.one * 70f;
                transModel.localRotation = Quaternion.Euler(0f, 177f, 0f);
                Animation actor = transModel.GetComponent<Animation>();
                transModel.position = m_goddessPos;
                if (actor != null)
                {
                    actor.Play("idle");
                    actor["idle"].wrapMode = WrapMode.Loop;
                }
            }
            else
            {
                GameAssetsLoader.Unload(ref objHandler);
            }
        });
    }

    /// <summary>
    /// Releases the player skin and the goddess model; called from OnPreDestroy.
    /// </summary>
    void LoadLocalPlayerUninit()
    {
        if (roleSkinUi != null)
        {
            roleSkinUi.Destroy();
            roleSkinUi = null;
        }

        if (transModel != null)
        {
            GameAssetsLoader.Unload(ref transModel);
        }
    }

    /// <summary>
    /// Rotates both models from a drag: the skin through its own drag handler, and the goddess
    /// model by minus the horizontal delta, in degrees about Y.
    /// </summary>
    private void OnDrag_whirl(GameObject go, Vector2 m)
    {
        if (roleSkinUi != null)
        {
            roleSkinUi.OnDrag_Role(null, m);
        }

        if (transModel != null)
        {
            transModel.transform.Rotate(0, -m.x, 0);
        }
    }

    /// <summary>
    /// 设置通用地图通关结果
    /// </summary>
    /// <param name="result">Result.</param>
    public void SetCopyResult(Network.Messages.GS2U_CopyMapResult result)
    {
        // Entry point for the result message; a null message is ignored. Order matters here:
        // curMapId must be set before UpdateOnceMoreBtn runs, and curTime starts both the reveal
        // delay and the leave countdown.
        if (result == null)
        {
            return;
        }

        isAssit = result.m_isAssist;
        Database.Cfgmapsetting mapInfo = Database.Cfgmapsetting.Get(result.m_copyMapID);
        this.curMapId = result.m_copyMapID;
        if (mapInfo != null)
        {
            leaveTime = mapInfo.finish_time;
        }
        SetResultInfo(result);

        // The previous list is emptied, and the field then refers to the message's own drop list.
        m_dropItems.Clear();
        m_dropItems = result.m_dropItems;

        // Broadcasts the map setting, which is null when the id has no entry.
        Game.Sig.scene.emit_CopyMapResult.Invoke(mapInfo);

        curTime = Time.time;

        // The models load 0.5 s later through Root.PostCall.
        Common.Root.PostCall(delegate ()
        {
            LoadLocalPlayerModel();
            LoadPlayerGoddess();
        }, 0.5f);

        SetExp(result.m_expReward);

        UpdateOnceMoreBtn();
    }

    /// <summary>
    /// Loads an effect asynchronously. The root, scale and layer travel in the object array and are
    /// unboxed in the callback. Layer 0 puts the effect on UITop and any other value puts it on UI.
    /// An effect that comes back without the array is unloaded.
    /// </summary>
    private void LoadVFX(Transform root, string path, float scale, int layer = 0)
    {
        Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(path, true, delegate (VFXffect vfx_halo, object[] arrObj)
        {
            if (vfx_halo == null)
            {
                return;
            }
            if (arrObj == null)
            {
                Singleton<VFXManager>.Instance.Unload(vfx_halo);
                return;
            }
            int vfxLayer = (int)arrObj[2] == 0 ? LayerUtils.UITop : LayerUtils.UI;
            UnityUtils.SetLayerRecursively(vfx_halo.transform, vfxLayer, true);
            vfx_halo.transform.SetParent((Transform)arrObj[0]);
            vfx_halo.transform.localPosition = new Vector3(0f, 0f, 0f);
            vfx_halo.transform.localScale = (float)arrObj[1] * Vector3.one;
        }, new object[] { root, scale, layer });
    }

    /// <summary>
    /// Places the effect the same way as LoadVFX, but keeps it in pointVFX and leaves it inactive.
    /// </summary>
    private void LoadPointVFX(Transform root, string path, float scale, int layer = 0)
    {
        Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(path, true, delegate (VFXffect vfx_halo, object[] arrObj)
        {
            if (vfx_halo == null)
            {
                return;
            }
            if (arrObj == null)
            {
                Singleton<VFXManager>.Instance.Unload(vfx_halo);
                return;
            }
            int vfxLayer = (int)arrObj[2] == 0 ? LayerUtils.UITop : LayerUtils.UI;
            UnityUtils.SetLayerRecursively(vfx_halo.transform, vfxLayer, true);
            vfx_halo.transform.SetParent((Transform)arrObj[0]);
            vfx_halo.transform.localPosition = new Vector3(0f, 0f, 0f);
            vfx_halo.transform.localScale = (float)arrObj[1] * Vector3.one;
            pointVFX = vfx_halo;
            pointVFX.gameObject.SetActive(false);
        }, new object[] { root, scale, layer });
    }

    /// <summary>
    /// The current experience in the role properties is treated as already including the reward, so
    /// the bar starts from the pre-reward value: a current value of 1100 and a reward of 200 give
    /// oldExp 900. When the current experience is lower than the reward, oldExp is negative.
    /// </summary>
    void SetExp(uint expReward)
    {
        addExpValue = expReward;

        PelnoTra.RolePropertyComponent rolePorp = PelnoTra.LPersistentData.props;

        if (rolePorp == null)
        {
            return;
        }

        int curExp = rolePorp.GetBaseProp<int>(RolebaseAttribute.Exp);
        fullNum = rolePorp.GetBaseProp<int>(RolebaseAttribute.MaxExp);

        oldExp = curExp - (int)addExpValue;

        float curExpPercent = MathLib.CalculateRatio(oldExp, fullNum);

        expBar.value = curExpPercent;

        int level = rolePorp.GetBaseProp<int>(RolebaseAttribute.Level);

        addExp.text = "+" + expReward;
        showLvl.text = "LV." + level;
    }

    /// <summary>
    /// While isStart is set, adds speed per second to addCount and shows oldExp plus addCount
    /// against fullNum. Once addCount reaches the reward, it shows the final value, clears isStart
    /// and resets addCount. With speed 40, oldExp 900 and a reward of 200, one second passes 940 to
    /// CalculateRatio, and the update after the fifth second ends on 1100.
    /// </summary>
    void UpdateExpBar(float timeDelta)
    {
        if (isStart)
        {
            float add = speed * timeDelta;

            if (addCount < addExpValue)
            {
                addCount += add;

                float curProgress = MathLib.CalculateRatio(oldExp + (int)addCount, fullNum);
                expBar.value = curProgress;
            }
            else
            {
                float curExpPercent = MathLib.CalculateRatio(oldExp + (int)addExpValue, fullNum);

                expBar.value = curExpPercent;
                isStart = false;
                addCount = 0;
            }
        }
    }

    /// <summary>
    /// Slides TotalHurt in from 500 units to the left and the other five parts from 500 units to
    /// the right, over 0.3 s. When the first slide ends, the score's child sprites fade in from
    /// zero alpha and the score shrinks from 2.5 to 1.
    /// </summary>
    private void StartAnimtion()
    {
        float timeCtrl = 0.3f;
        float addX = 500;
        Transform total = rootTransform.FindChild("Anchor/Offset/TotalHurt");
        Transform items = rootTransform.FindChild("Anchor/Offset/Items");
        Transform title = rootTransform.FindChild("Anchor/Offset/Title");
        Transform time = rootTransform.FindChild("Anchor/Offset/Past/TimeRoot/Time");
        Transform exp = rootTransform.FindChild("Anchor/Offset/Past/Exp");
        Transform gold = rootTransform.FindChild("Anchor/Offset/Past/Gold");
        Transform score = rootTransform.FindChild("Anchor/Offset/Past/ScoreRoot/Score");
        Transform[] slidingParts = new Transform[] { total, items, title, time, exp, gold };
        float[] addPosX = new float[] { -addX, addX, addX, addX, addX, addX };

        for (int i = 0; i < slidingParts.Length; i++)
        {
            Vector3 endPos = slidingParts[i].localPosition;
            Vector3 startPos = endPos;
            startPos.x += addPosX[i];
            slidingParts[i].localPosition = startPos;

            TweenPosition tpl = TweenPosition.Begin(slidingParts[i].gameObject, timeCtrl, endPos);
            tpl.PlayForward();

            if (i == 0 && score != null)
            {
                score.localScale = new Vector3(2.5f, 2.5f, 1f);
                UISprite[] sprs = score.GetComponentsInChildren<UISprite>(true);
                for (int j = 0; j < sprs.Length; j++)
                {
                    sprs[j].alpha = 0f;
                }

                tpl.onFinished.Add(new EventDelegate(delegate ()
                {
                    for (int j = 0; j < sprs.Length; j++)
                    {
                        TweenAlpha.Begin(sprs[j].gameObject, timeCtrl, 1);
                    }

                    TweenScale.Begin(score.gameObject, timeCtrl, Vector3.one);
                }));
            }
        }
    }

    /// <summary>
    /// Takes the message's list when the message, its list and the role properties are all present;
    /// otherwise the damage list stays empty. It then sorts the list in place by player plus pet
    /// damage, highest first. Because the field refers to the message's list, the message's own
    /// order changes too. The team head-icon list is cleared here so ShowPlayerHurt can rebuild it.
    /// </summary>
    public void SetPlayerHurt(Network.Messages.GS2U_CopyMapStatHurtList info)
    {
        teamIconList.Clear();
        hurtList.Clear();

        PelnoTra.RolePropertyComponent rolePorp = PelnoTra.LPersistentData.props;

        if (info != null && info.m_statList != null && rolePorp != null)
        {
            hurtList = info.m_statList;
        }

        hurtList.Sort((Network.Messages.CopyMapStatHurt a, Network.Messages.CopyMapStatHurt b) =>
         {
            int hurtA = (int)(a.m_playerHurt + a.m_petHurt);
            int hurtB = (int)(b.m_playerHurt + b.m_petHurt);
            return hurtB.CompareTo(hurtA);
        });
    }

    /// <summary>
    /// Runs from OpenPanel's 2 s timer and does nothing for an empty list. Grid children named by
    /// index, from 0 to n-1, are activated, laid out and filled. The grid then tweens to its
    /// target, and when the tween finishes the experience bar is shown and isStart is set.
    /// </summary>
    private void ShowPlayerHurt()
    {
        if (hurtList.Count > 0)
        {
            UIGrid grid = hurtParentTrs.FindChild("List/Grid").GetComponent<UIGrid>();

            Vector3 movePos;
            for (int i = 0; i < hurtList.Count; i++)
            {
                SetHurtItemActive(i);
            }

            grid.Reposition();

            if (hurtList.Count == 1)
            {
                movePos = hurtGridPosForOne;
            }
            else
            {
                movePos = hurtGridPosForMore;
            }

            if (hurtList.Count <= 2)
            {
                itemRoot.transform.localPosition = itemPosForOneRow;
                expBar.transform.localPosition = expPosForOneRow;
            }
            else
            {
                itemRoot.transform.localPosition = itemPosForTwoRow;
                expBar.transform.localPosition = expPosForTwoRow;
            }

            for (int i = 0; i < hurtList.Count; i++)
            {
                Network.Messages.CopyMapStatHurt player = hurtList[i];
                TeamMemberInfo memberInfo = Singleton<NewTeamManager>.Instance.GetMemberInfo(player.m_roleID);
                // Rows with no team record, and the local player's own row, use the local player's
                // name and head; only these rows update the myHurt digits.
                if (memberInfo == null || player.m_roleID == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
                {
                    uint hurt = player.m_petHurt + player.m_playerHurt;
                    // deci ends up as the format string 0.00.
                    string deci = "0.";
                    for (int j = 0; j < 2; j++)
                        deci += "0";
                    string hurtV = "";
                    // Values of at least 10^8, or at least 10^4, are scaled down and split at the
                    // decimal point into two digit groups with a separator and a trailing
                    // character that differs between the two ranges. For example, 123456 becomes
                    // 12.35 and shows as 12, separator, 35 and the 10^4-range character. Smaller
                    // values show as plain digits.
                    if (hurt >= Mathf.Pow(10, 8))
                    {
                        hurtV = ((float)hurt / Mathf.Pow(10, 8)).ToString(deci, System.Globalization.CultureInfo.InvariantCulture);
                        string[] parts = hurtV.Split('.');
                        UIArrayTexture.StrAndChar[] ss = {
                                new UIArrayTexture.StrAndChar(parts[0], '1'),
                                new UIArrayTexture.StrAndChar(":"),
                                new UIArrayTexture.StrAndChar(parts[1], '1'),
                                new UIArrayTexture.StrAndChar("=")
                            };
                        myHurt.SetStrContent(Color.white, ss);
                    }
                    else if (hurt >= Mathf.Pow(10, 4))
                    {
                        hurtV = ((float)hurt / Mathf.Pow(10, 4)).ToString(deci, System.Globalization.CultureInfo.InvariantCulture);
                        string[] parts = hurtV.Split('.');
                        UIArrayTexture.StrAndChar[] ss = {
                                new UIArrayTexture.StrAndChar(parts[0], '1'),
                                new UIArrayTexture.StrAndChar(":"),
                                new UIArrayTexture.StrAndChar(parts[1], '1'),
                                new UIArrayTexture.StrAndChar("<")
                            };
                        myHurt.SetStrContent(Color.white, ss);
                    }
                    else
                    {
                        hurtV = hurt.ToString();
                        UIArrayTexture.StrAndChar[] ss = {
                                new UIArrayTexture.StrAndChar(hurtV, '!')
                            };
                        myHurt.SetStrContent(Color.white, ss);
                    }

                    SetHurtInfo(LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name), player.m_playerHurt, hurt, i, null);
                }
                else if (memberInfo != null)
                {
                    uint hurt = player.m_petHurt + player.m_playerHurt;
                    SetHurtInfo(memberInfo.m_playerName, player.m_playerHurt, hurt, i, memberInfo);
                }
            }

            // The bar animation is gated on this tween: isStart is set only once the grid has
            // moved into place.
            UITweener tween = TweenPosition.Begin(grid.gameObject, 0.4f, movePos);
            tween.onFinished.Add(new EventDelegate(delegate ()
            {
                expBar.transform.localScale = Vector3.one;
                isStart = true;
            }));
            tween.PlayForward();
        }
    }

    /// <summary>
    /// Rows are looked up by using their index as the child name.
    /// </summary>
    private void SetHurtItemActive(int index)
    {
        hurtParentTrs.FindChild(string.Format("List/Grid/" + index.ToString())).gameObject.SetActive(true);
    }

    /// <summary>
    /// Fills one row's name and its total damage, formatted to two places by UIData.FormatNum. A
    /// team member gets a head icon, a picture slot registered in teamIconList and an add-friend
    /// button that shows when they are not yet a friend; clicking it sends the request and greys
    /// the button. A row without member info gets the local player's head and no add-friend button.
    /// </summary>
    private void SetHurtInfo(string playerName, ulong hurt, uint beHurt, int index, Network.Messages.TeamMemberInfo player = null)
    {
        Transform trans = hurtParentTrs.Find(string.Format("List/Grid/" + index));
        trans.gameObject.SetActive(true);
        UITexture headTexture = null;
        UISprite imgPlayerHead = null;
        GameObject addFriend = null;
        if (trans != null)
        {
            trans.Find("playerName").GetComponent<UILabel>().text = playerName;
            trans.Find("Hurt/Value").GetComponent<UILabel>().text = UIData.FormatNum(beHurt, 2);

            headTexture = trans.Find("playerHead/iconTexture").GetComponent<UITexture>();
            imgPlayerHead = trans.Find("playerHead/icon").GetComponent<UISprite>();
            addFriend = trans.Find("AddFriend").gameObject;
            if (player != null)
            {
                PlayerCareer.SetHeadIcon(player.m_race, player.m_sex, (int)player.m_career, player.m_head, imgPlayerHead);

                NewFriendChatPanel.ChatInfoTrans t = new NewFriendChatPanel.ChatInfoTrans(player.m_playerID, headTexture.transform);
                if (!teamIconList.Contains(t))
                {
                    teamIconList.Add(t);
                }

                // Calling the handler directly shows a picture that is already available, without
                // waiting for a download event.
                OnPicDownloadHandler(player.m_playerID);

                addFriend.SetActive(!Singleton<FriendsManager>.Instance.IsMyFriendByRoleId(player.m_playerID));
                UIEventListener.Get(addFriend).onClick = delegate (GameObject _go)
                {
                    Singleton<FriendsManager>.Instance.RequestAddFriend(player.m_playerID);
                    addFriend.GetComponent<UISprite>().color = Color.gray;
                };
                return;
            }

            PelnoTra.RolePropertyComponent rolePorp = PelnoTra.LPersistentData.props;
            int race = rolePorp.GetBaseProp<int>(RolebaseAttribute.Race);
            int sex = rolePorp.GetBaseProp<int>(RolebaseAttribute.Sex);
            int career = rolePorp.GetBaseProp<int>(RolebaseAttribute.Career);
            int headId = rolePorp.GetBaseProp<int>(RolebaseAttribute.BaseHeadID);

            PlayerCareer.SetHeadIcon(race, sex, career, headId, imgPlayerHead);

            addFriend.SetActive(false);
            headTexture.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Counts down the remaining whole seconds to curTime plus leaveTime; with curTime 100 and
    /// leaveTime 10, Time.time 104.6 shows 5. At zero or below, the panel leaves the map.
    /// </summary>
    void LeaveTime(float time)
    {
        int remainTime = (int)(curTime + leaveTime - time);

        if (remainTime <= 0)
        {
            LeaveCopyMap(null);
            return;
        }

        m_leavePrompt.text = string.Format(TextManager.GetText_S(TextDef.common_leave), remainTime.ToString());
    }

    void ChangeSun(float time)
    {
        m_sunOne.transform.localEulerAngles += new Vector3(0, 0, time * sunSpeed);
        m_sunTwo.transform.localEulerAngles -= new Vector3(0, 0, time * sunSpeed);
    }

    /// <summary>
    /// Fills the time, gold and experience labels, then picks the score display from the map
    /// setting. Subtype 1 uses the text score; otherwise a challenge entry selects a rank sprite by
    /// clear time. Maps without a setting keep the default score display.
    /// </summary>
    void SetResultInfo(Network.Messages.GS2U_CopyMapResult result)
    {
        m_time.text = GetFormatTimeStr(result.m_second);
        m_gold.text = result.m_goldReward.ToString();
        m_exp.text = result.m_expReward.ToString();

        Database.Cfgdungeonschallenge copyChallenge = Database.Cfgdungeonschallenge.Get(result.m_copyMapID);
        if (Database.Cfgmapsetting.Get(result.m_copyMapID) != null)
        {
            if (Database.Cfgmapsetting.Get(result.m_copyMapID).subtype == 1)
            {
                m_Score1.gameObject.SetActive(true);
                m_scorePic.gameObject.SetActive(false);
                // The label's current text is the format template and is replaced by the formatted
                // count; a point count of zero leaves the template untouched. When GetgoddessHP is
                // not above zero, one point less is shown.
                if (Daily.PalacePanel.m_pointNum != 0)
                {
                    if (Daily.PalacePanel.GetgoddessHP() > 0)
                    {
                        m_Score1.text = string.Format(m_Score1.text, Daily.PalacePanel.m_pointNum);
                    }
                    else
                    {
                        m_Score1.text = string.Format(m_Score1.text, Daily.PalacePanel.m_pointNum - 1);
                    }
                }
            }
            else if (copyChallenge != null)
            {
                m_Score1.gameObject.SetActive(false);
                m_scorePic.gameObject.SetActive(true);

                string picName = null;
                string bgName = null;
                // The thresholds are checked in rising order. With time_1 at 60, time_2 at 90 and
                // a clear in 75 s, the second test matches, giving rank_2 on the gold frame. Ranks
                // 1 to 3 use the gold frame and ranks 4 and 5 use silver; anything beyond time_4
                // is rank 5.
                if (result.m_second <= copyChallenge.time_1)
                {
                    picName = "rank_1";
                    bgName = "BaseFrame_RankGold";
                }
                else if (result.m_second <= copyChallenge.time_2)
                {
                    picName = "rank_2";
                    bgName = "BaseFrame_RankGold";
                }
                else if (result.m_second <= copyChallenge.time_3)
                {
                    picName = "rank_3";
                    bgName = "BaseFrame_RankGold";
                }
                else if (result.m_second <= copyChallenge.time_4)
                {
                    picName = "rank_4";
                    bgName = "BaseFrame_RankSilver";
                }
                else
                {
                    picName = "rank_5";
                    bgName = "BaseFrame_RankSilver";
                }

                m_scorePic.spriteName = picName;
                m_scoreBG.spriteName = bgName;
            }
        }
    }

    /// <summary>
    /// A time of 125 s becomes 2, the minute text, 5 and the second text. Under a minute, 45
    /// becomes 45 plus the second text.
    /// </summary>
    private string GetFormatTimeStr(int time)
    {
        string minuteStr = TextManager.GetText_S(TextDef.minute);
        string secondStr = TextManager.GetText_S(TextDef.B_4);
        if (time / 60 != 0)
        {
            return (time / 60).ToString() + minuteStr + (time % 60).ToString() + secondStr;
        }
        else
        {
            return time.ToString() + secondStr;
        }
    }

    /// <summary>
    /// Clones Items/DropItem/Clone once per drop, placing the clones 103 units apart on x, with 0.2
    /// s before the first and after each one. Each clone is tried as an item first and set up as
    /// equipment when SetItem returns null.
    /// </summary>
    IEnumerator SetDropItemIEnumerator(List<Network.Messages.CopyMapDropItem> dropItems)
    {
        GameObject m_itemParent = offsetTrs.FindChild("Items/DropItem").gameObject;
        int itemCount = dropItems == null ? 0 : dropItems.Count;
        GameObject cloneObj = offsetTrs.FindChild("Items/DropItem/Clone").gameObject;
        m_items = new GameObject[itemCount];
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < itemCount; i++)
        {
            m_items[i] = NGUITools.AddChild(m_itemParent, cloneObj);
            if (m_items[i] != null)
            {
                m_items[i].transform.localPosition = new Vector3(i * 103, 0, 0);
                if (m_items[i].gameObject.activeSelf == false)
                {
                    m_items[i].gameObject.SetActive(true);
                }
            }
            if (dropItems != null && i < dropItems.Count)
            {
                // temp is declared inside the loop, so each click handler shows tips for its own
                // drop.
                var temp = dropItems[i];
                if (temp != null)
                {
                    if (ItemSet.SetItem(m_items[i], (int)temp.m_itemID, (uint)temp.m_number, temp.m_isBind, false) == null)
                    {
                        ItemSet.SetEquip(m_items[i], (int)temp.m_itemID, false, temp.m_isBind, (int)temp.m_quality, false);
                    }
                    UIEventListener.Get(m_items[i].gameObject).onClick += delegate (GameObject _go)
                    {
                        Singleton<BaseTips>.Instance
                        .TipsPanelShow((int)temp.m_itemID, _go, false, null, null, null, true);
                    };
                }
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Closes the panel first, then asks the server to leave the map; used by the leave button and
    /// by the countdown.
    /// </summary>
    private void LeaveCopyMap(GameObject go)
    {
        ClosePanel();
        U2GS_LeaveCopyMap msg2 = new U2GS_LeaveCopyMap();
        Network.Networker.Instance.SendMessage(msg2);
    }

    /// <summary>
    /// Asks the server to re-enter curMapId when UpdateOnceMoreBtn has allowed it; otherwise shows
    /// a prompt.
    /// </summary>
    private void OnceAgain(GameObject go)
    {
        if (canContinue)
        {
            U2GS_GoonCopyMap msg = new U2GS_GoonCopyMap();
            msg.m_mapID = this.curMapId;
            Network.Networker.Instance.SendMessage(msg);
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_15),
                                                null, null, 0, MsgPriority.Low, true, true);
        }
    }

    /// <summary>
    /// Any map change closes the result panel.
    /// </summary>
    void MapChanged(Database.Cfgmapsetting mapInfo)
    {
        ClosePanel();
    }

    void ClosePanel()
    {
        Common.UIManager.Instance.CloseScene(this, true);
    }


    /// <summary>
    /// Set by UpdateOnceMoreBtn and left unchanged when the map has no setting; OnceAgain checks it
    /// before sending.
    /// </summary>
    bool canContinue;
    UISprite continueBG;
    /// <summary>
    /// Resets the colour to white before the check, so only a failing check greys the button. A
    /// daily_entercount of 9999 skips the counting and allows another run. Otherwise, the remaining
    /// runs are daily_entercount plus bought runs minus runs already entered: 3 + 1 - 4 = 0 greys
    /// the button and blocks OnceAgain.
    /// </summary>
    private void UpdateOnceMoreBtn()
    {
        continueBG.color = Color.white;

        Database.Cfgmapsetting temp = Database.Cfgmapsetting.Get(curMapId);

        if (temp == null)
        {
            return;
        }

        if (temp.daily_entercount == 9999)
        {
            canContinue = true;
            return;
        }

        int enterCount = Singleton<Daily.DailyManager>.Instance.GetMapEnterCount(curMapId, 1);
        int buyTimes = Singleton<Daily.DailyManager>.Instance.GetBuyMapEnterTimesCount(curMapId, 106);

        int surplusTimes = temp.daily_entercount + buyTimes - enterCount;

        if (surplusTimes > 0)
        {
            canContinue = true;
        }
        else
        {
            canContinue = false;
            continueBG.color = Color.gray;
        }

    }
}
