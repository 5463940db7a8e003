/*
 * Drives the main-screen goddess button. After OnUIResLoaded finds the child widgets and hooks the
 * click and signal handlers, UpdateProgress asks TransformManager for the first goddess whose
 * progress is at most 100. It then sets the icon, name, ring fill and the state field. DoClick
 * reads that state to choose which panel to open, and LoadVFX attaches a halo effect only while
 * the state is CanUnlock. The loaded effect and two timer ids are shared by loading, clicking and
 * OnPreDestroy, which releases the signal handlers, the effect and the pending timers.
 */
using UnityEngine;
using Common;
using Config;
using Game;
using PelnoTra;
using PelroTo;
using GameLogic;
using static PelnoTra.Skill;
using Database;
using Network;
using Network.Messages;
using GuideSys;

/*
 * 女神头像脚本
 */
public class Main_TaskTipsPanelGoddessFunc : MonoBehaviour
{
    private UILabel goddessName;
    private UISprite goddessIcon;
    private Vector3 goddessTo;              //女神头像移动到这里
    private Vector3 taskTo;                 //任务头像移动到这里
    private Vector3 goddessForm;
    private Vector3 taskForm;
    public enum GoddessProgressState : int
    {
        None,
        CantUnlock,     //解封进度不够
        CanUnlock,      //可以解锁专属
        UnlockAll,      //女神全部解锁完成
    }
    /// <summary>
    /// Stays None until UpdateProgress runs, and DoClick ignores clicks in that state.
    /// </summary>
    private GoddessProgressState state = GoddessProgressState.None;  //女神头像状态
    private float animDuration = 0.3f;

    /// <summary>
    /// Same object held in TransformManager's list, so server updates patched into it show up here,
    /// though the widgets only change on the next UpdateProgress.
    /// </summary>
    private WakeInfo info;                          //该女神解封信息
    private Cfgtransform curCardCfg;                //当前要展示的女神信息，依据cardId和女神的userLevel来
    private VFXffect      effect;            //特效脚本  
    /// <summary>
    /// Set while an asynchronous effect load is pending, so repeated LoadVFX calls do not start a
    /// second load.
    /// </summary>
    private bool       lockFlag;
    private string m_VFXPath = "ui/vfx_25_80";
    private const string m_VFXPathNew = "ui/vfx_25_92";
    private Vector3 offSet = new Vector3(-0.01f, -0.01f, 0f);

    private const string unlockAllIcon = "MenuIcon_18";

    private UISprite goddessProgress;       //解封进度的环形条
    private GameObject goddessProgressBg;       //女神进度条透气背景
    private float mLerp = 1f;
    private float mLerpFactor = -1f;
    public float speed = 1.5f;
    private Vector2 goddessSize = new Vector2(65, 65);
    private Vector2 menuSize = new Vector2(85, 85);

    //按钮UI
    public void OnUIResLoaded()
    {
        // Widgets must be found before UpdateProgress runs, because that method writes to the
        // icon, ring, background and label found here.
        InitComponent();
        BindListener();
    }

    public void OnPreDestroy()
    {
        // Removes the same signal handlers BindListener added, so the static signals stop calling
        // into a destroyed component; the effect and both pending timers are released too.
        Sig.property.slot_LevelUpTo -= OnPlayerLevelChange;
        Sig.scene.slot_EnterScene -= EnterScene;
        UnloadVFX();
        TimerUtil.RemoveTimeOut(timeID);
        TimerUtil.RemoveTimeOut(timeID2);
    }

    private void TweenAlpha()
    {
    }


    private void InitComponent()
    {
        // The goddess positions keep the object's current world y and z and only fix x, while the
        // task positions are fully fixed.
        goddessTo = new Vector3(-222.49f, gameObject.transform.position.y, gameObject.transform.position.z);
        taskTo = new Vector3(7f, -7.62f, 0f);
        goddessForm = new Vector3(7, gameObject.transform.position.y, gameObject.transform.position.z);
        taskForm = new Vector3(7f, -87.7f, 0f);
        lockFlag = false;
        // A missing child makes FindChild return null, and the following .gameObject access
        // throws.
        goddessIcon = transform.FindChild("Sprite").gameObject.GetComponent<UISprite>();
        goddessProgress = transform.FindChild("GoddessProgress").gameObject.GetComponent<UISprite>();
        goddessProgressBg = transform.FindChild("GoddessProgress_Bg").gameObject;
        goddessName = transform.FindChild("Name").gameObject.GetComponent<UILabel>();
    }

    private void BindListener()
    {
        UIEventListener.Get(gameObject).onClick += DoClick;
        Sig.scene.slot_EnterScene += EnterScene;
        Sig.property.slot_LevelUpTo += OnPlayerLevelChange;
    }

    void OnPlayerLevelChange(int level)
    {
        // When the goddess menu entry is active, the branch depends on whether every goddess is
        // unlocked; otherwise the unlock-all path runs whatever the state.
        if (MainMenuPanel.IsMenuActive(TMenuType.TransformP))
        {
            if (state == GoddessProgressState.UnlockAll)
            {
                AnimUnlockAllGoddess();
            }
            else
                AnimUnlockAllGoddessReverse();
        }
        else
        {
            AnimUnlockAllGoddess();
        }
    }
    public void EnterScene(int mapid)
    {
        // Falls back to level 0 when no player properties are cached yet.
        PelnoTra.RolePropertyComponent p = LPersistentData.props;
        if (p != null)
        {
            OnPlayerLevelChange(p.GetBaseProp<int>(RolebaseAttribute.Level));
        }
        else
        {
            OnPlayerLevelChange(0);
        }
    }

    /// <summary>
    /// 根据服务器的解封进度显示
    /// </summary>
    public void UpdateProgress()
    {
        // An empty wake list also takes this branch, because IsUnlockAllGoddess returns true when
        // no entry has progress at or below 100.
        if (Singleton<TransformManager>.Instance.IsUnlockAllGoddess())       //全女神解封时
        {
            state = GoddessProgressState.UnlockAll;
            // The all-unlocked view uses the larger 85x85 menu icon, an empty ring and the bare
            // label, and hides the ring background; returning here leaves info and curCardCfg as
            // they were.
            goddessIcon.width = (int)menuSize.x;
            goddessIcon.height = (int)menuSize.y;
            UIResourPath.SetAllIcon(ResourceType.MainMenu, goddessIcon, unlockAllIcon);
            goddessProgress.fillAmount = 0;
            goddessName.text = "女神";
            goddessProgressBg.SetActive(false);
            return;
        }
        info = Singleton<TransformManager>.Instance.GetNeedShowProgressGoddess();
        if (info != null)
        {
            // Career defaults to 101 when no properties are loaded; the config lookup uses its
            // base career plus the card id and current level.
            int career = 101;
            if(LPersistentData.props != null)
            {
                career = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
            }
            curCardCfg = Cfgtransform.Get(Cfgplayer_desc.GetBaseCareer(career),info.m_cardID, info.m_level);
            if(info.m_activeProgress == 100)
            {
                state = GoddessProgressState.CanUnlock;
                // LoadVFX rechecks the state itself, so the state must be set before this call.
                LoadVFX();
            }
            else
            {
                state = GoddessProgressState.CantUnlock;
            }
        }
        // If no goddess qualified, curCardCfg keeps the config from an earlier call, so the old
        // name and icon are drawn again while the state and ring stay unchanged.
        if(curCardCfg!=null)
        {
            goddessName.text = curCardCfg.Name.ToString() + "女神";
            if (info != null)
                goddessProgress.fillAmount = info.m_activeProgress / 100.0f;
            goddessIcon.width = (int)goddessSize.x;
            goddessIcon.height = (int)goddessSize.y;
            UIResourPath.SetAllIcon(ResourceType.Public, goddessIcon, curCardCfg.Icon.ToString());
        }
    }

    private void DoClick(GameObject go)
    {
        switch(state)
        {
            case GoddessProgressState.CantUnlock:
            case GoddessProgressState.UnlockAll:
                TransformPanel.Open(false, 0);         //女神进阶界面
                break;
            case GoddessProgressState.CanUnlock:
                GoddessUnlockShowPanel.Open(curCardCfg);        //打开女神解封面板
                // The halo is dropped once the unlock panel opens, and the guide system is paused
                // for this component.
                UnloadVFX();

                GuideSys.GuideSysManager.GetInstance().Pause(this);
                break;
            default:
                break;
        }
    }

    public void AnimUnlockAllGoddess()
    {
    }

    public void UnlockAll()
    {
        // Delayed by animDuration (0.3 seconds); the id is kept so OnPreDestroy can cancel the
        // timer.
        timeID2 = TimerUtil.SetTimeOut(animDuration, delegate () 
        { 
            // Unity's overloaded null check catches a destroyed component, and the state check
            // skips the animation if the state changed during the delay.
            if (this == null) 
                return;
            if (this.state != GoddessProgressState.UnlockAll)
                return;
            AnimUnlockAllGoddess();
        });
    }

    void AnimUnlockAllGoddessReverse()
    {
    }
    #region 特效相关
    int timeID;
    int timeID2;

    public void LoadVFX()
    {
        // Three guards: an effect already exists, the goddess is not ready to unlock, or a load is
        // still pending.
        if (effect != null)   //特效不为空，已经有一个存在
        {
            return;               
        }
        if (state != GoddessProgressState.CanUnlock)        
        {
            return;
        }
        if (lockFlag) 
        {
            return;
        }
        lockFlag = true;
        // 异步加载特效

        VFXManager.Instance.LoadVFX<VFXffect>(m_VFXPathNew, true,delegate(VFXffect vfx_halo, object[] arrObj) 
        {
            if (vfx_halo == null)
            {
                return;
            }
            if (arrObj == null)
            {
                VFXManager.Instance.Unload(vfx_halo);
                return;
            }
            UnityUtils.SetLayerRecursively(vfx_halo.transform, LayerUtils.UITop, true);
            vfx_halo.transform.SetParent((Transform)arrObj[0]);
            // The effect is centred on the button, scaled up 90 times and kept hidden, then shown
            // after 0.5 seconds by a timer whose id OnPreDestroy cancels.
            vfx_halo.transform.localPosition = new Vector3(0,0,0);
            vfx_halo.transform.localScale = Vector3.one * 90.0f;
            effect = vfx_halo;
            effect.gameObject.SetActive(false);

            timeID = TimerUtil.SetTimeOut(0.5f, delegate()
            {
                // The timer can fire after destruction or after UnloadVFX has cleared the field,
                // hence both checks.
                if (this != null && effect != null)
                {
                    effect.gameObject.SetActive(true);//特效激活

                }
            });

            
            // Cleared once the effect is attached; a later LoadVFX still returns early while
            // effect is set.
            lockFlag = false;
        }, new object[] { transform });
    }

    public void UnloadVFX()
    {
        if (effect != null)
        {
            // Clearing the field lets a later LoadVFX create a fresh effect.
            VFXManager.Instance.Unload(effect);
            effect = null;
        }
    }

    #endregion

    private int IsGuiding()
    {
        return GuideSysManager.GetInstance().IsDoingGuideAction();
    }

    public void UIEffectActive(bool active)
    {
        // Shows or hides the halo without unloading it, and does nothing when no effect is loaded.
        if (effect != null)
        {
            effect.gameObject.SetActive(active);
        }
    }
}
