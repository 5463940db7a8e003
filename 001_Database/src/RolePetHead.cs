/*
 * Drives the HUD head panel for the local player's system pet: its icon, name, health bar, revive
 * countdown, mount button and a pop-up list of pet behaviour states. OnUIResLoaded caches widgets
 * and wires clicks. When a scene is active, it also subscribes to pet, property, death and mission
 * signals and to the floating stone manager's new-piece handle, which OnPreDestroy removes again.
 * Signals flow into SetHighLighting, ChangeBlood and UpdateRecallUI, which tint the head, fill the
 * bar and set the recall text. The chosen behaviour state lives in PlayerPrefs under "PetState"
 * plus the role ID, defaulting to 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelnoTra;
using Common;
using MountAndPet;
using Common.CommonHelper;
using Game;
using Network;
using Network.Messages;

public class RolePetHead : UIScene
{
    public GameObject m_blood;
    public UILabel m_name;
    public UILabel m_reviveCD;
    private UILabel m_summButtonLabel;
    public UISprite m_headSp;
    public UIProgressBar m_bloodChange;
    /// <summary>
    /// Holds a health fraction that arrived before the bar existed. OnUIResLoaded applies it once
    /// and resets it to zero, so a pending value of exactly zero is never applied.
    /// </summary>
    public float m_curHp = 0;

    /// <summary>
    /// Captured from the layout at load; the panel is shown by moving it here and hidden by moving
    /// it to m_hidePos rather than deactivating it.
    /// </summary>
    private Vector3 m_showPos = Vector3.zero;
    private Vector3 m_hidePos = new Vector3(-1000, -1000, 0);
    private string m_up = "Pet_Up";
    private string m_down = "Pet_Down";

    public HeadBloodEff m_bloodEffect;

    /// <summary>
    /// Divided by 256 in SetHighLighting, giving a gray of about 0.35 on each channel.
    /// </summary>
    const float GrayColor = 90f;
    const float ReviveCDTime = 10f;
    GameObject m_mount;
    GameObject m_recallBtn;
    /// <summary>
    /// Static, so these are shared by every instance; InitPanel fills them from localized text the
    /// first time they are empty.
    /// </summary>
    private static string m_inCombat_str = "";
    private static string m_outCombat_str = "";
    Transform m_states;
    Transform m_stateList;
    UISprite m_mountUISprite;
    protected override void OnUIResLoaded()
    {
        Transform panel = rootTransform; //获取UI脚本所在go,及脚本的transfom信息,由于RolePetHead.cs绑定的go页面上的名字是panel
        m_showPos = rootTransform.localPosition;    //此处localPosition指本地坐标，即panel的坐标
        m_name = UIHelps.GetComponentInChild<UILabel>(panel, "Name");
        m_recallBtn = UIHelps.GetGameObject(panel, "RecallBtn");
        if (m_recallBtn != null)
        {
            UIEventListener.Get(m_recallBtn).onClick = null;
            UIEventListener.Get(m_recallBtn).onClick += OnButtonRecall;
        }

        m_states = panel.Find("States");//目标对象名字必须是字符串
        // Clicking the state list's background collapses the list by scaling it to zero.
        UIEventListener.Get(m_states.transform.Find("BG").gameObject).onClick = OnClick_HideStates;
        m_stateList = m_states.transform.Find("List");
        // Each list child gets OnSelectState, which parses the child's name as an integer state,
        // so the children must be named with numbers.
        for (int i = 0; i < m_stateList.childCount; i++)
        {
            UIEventListener.Get(m_stateList.GetChild(i).gameObject).onClick = OnSelectState;
        }

        m_blood = UIHelps.GetGameObject(panel, "BloodChange");
        if (m_blood != null)
        {
            Transform blood = m_blood.transform;
            m_bloodChange = UIHelps.GetComponentInChild<UIProgressBar>(blood, "Change");
            m_bloodEffect = UIHelps.RequireComponentInChild<HeadBloodEff>(blood, "Effect");
            if (m_curHp != 0)
            {
                m_bloodChange.value = m_curHp;
                m_bloodEffect.SetCurValue = m_bloodChange.value;
                m_curHp = 0;
            }
        }

        GameObject head = UIHelps.GetGameObject(panel, "Head");
        m_reviveCD = UIHelps.GetComponentInChild<UILabel>(panel, "Head/ReviveCD");
        if (m_reviveCD != null)
        {
            m_reviveCD.text = string.Empty;
        }
        m_headSp = UIHelps.GetComponentInChild<UISprite>(panel, "Head");
        // Opens the ride pet panel unless in cross mode or on a cross-server or wedding map; with
        // no active scene, null map data is passed to MapUtil.
        UIEventListener.Get(head).onClick += go =>
        {
            if (PanelTool.IsInCross(true))
            {
                return;
            }
            var scene = WorldState.activeScene;
            var data = scene == null ? null : Database.Cfgmapsetting.Get(scene.mapId);
            if (Database.MapUtil.MapIsInCross(data) || Database.MapUtil.MapIsWedding(data))
	        {
		        return;
	        }
            MountAndPet.RidePetPanel.Open();
        };
        m_summButtonLabel = UIHelps.GetComponentInChild<UILabel>(panel, "RecallBtn");
        m_mount = panel.FindChild("Mount").gameObject;
        m_mountUISprite = m_mount.GetComponent<UISprite>();
        if (m_mount != null)
        {
            UIEventListener.Get(m_mount).onClick += OnMountClick;
        }

        // Without an active scene the signal subscriptions are skipped; removing them later in
        // OnPreDestroy is still harmless, since removing an absent C# delegate does nothing.
        if (WorldState.activeScene == null)
        {
            return;
        }
        InitDelegate();
        Singleton<FloatingStoneManager>.Instance.m_newPieceHandle += UpdateStonePiece;
    }

    /// <summary>
    /// 根据当前伴侣状态值获取相应资源名
    /// </summary>
    /// <param name="state">状态</param>
    /// <returns>资源名</returns>
    private string SetPetStateIcon(int state)
    {
        // States 0 to 3 map to their own sprites; any other value falls back to the same icon as
        // state 1, the default stored state.
        switch (state)
        {
            case 0:
                return "Pet_Fight_1";
            case 1:
                return "Pet_Help_1";
            case 2:
                return "Pet_Follow_1";
            case 3:
                return "Pet_Rest_1";
            default:
                return "Pet_Help_1";
        }
    }

    protected override void OnPreDestroy()
    {
        UnInitDelegate();
        if (Singleton<FloatingStoneManager>.Instance != null)
        {
            Singleton<FloatingStoneManager>.Instance.m_newPieceHandle -= UpdateStonePiece;
        }
    }

    /// <summary>
    /// Runs when the floating stone manager raises its new-piece handle; UpdatePetPos runs last, so
    /// the Mount menu state alone settles the final position.
    /// </summary>
    void UpdateStonePiece()
    {
        InitPanel();
        InitMountBtn();
        UpdatePetPos();
    }

    public void Destroy()
    {
        OnPreDestroy();
    }

    void InitPanel()
    {
        if (string.IsNullOrEmpty(m_inCombat_str))
        {
            m_inCombat_str = Locale.TextManager.GetText_S(Locale.TextDef.common_pet_recall);
        }
        if (string.IsNullOrEmpty(m_outCombat_str))
        {
            m_outCombat_str = Locale.TextManager.GetText_S(Locale.TextDef.common_Pet_summ);
        }
        // Status is compared by enum order, so any status at or past BattleIn counts as the pet
        // being out; the panel is shown only if the Mount menu is also active.
        bool isOut = false;
        MAPNode info = Singleton<MAndPManager>.Instance.CurBattleInfo;

        if (info != null)
        {
            if (info.Status >= TState.BattleIn)
            {
                isOut = true;
                SetHighLighting(true);
            }
            else
            {
                SetHighLighting(false);
            }
            if (m_name != null)
            {
                m_name.text = info.Name;
            }
            // The head icon is an item sprite named "item_" plus the node's icon value, for
            // example icon 1203 gives "item_1203".
            UIResourPath.SetAllSprite(ResourceType.Item, m_headSp, "item_" + info.Icon);
            UpdateRecallUI(info);
        }
        else
        {
            SetHighLighting(false);
        }
        if (isOut && MainMenuPanel.IsMenuActive(TMenuType.Mount))
        {
            rootTransform.localPosition = m_showPos;
        }
        else
        {
            rootTransform.localPosition = m_hidePos;
        }
    }

    public void UpdatePetPos()
    {
        if (MainMenuPanel.IsMenuActive(TMenuType.Mount))
        {
            rootTransform.localPosition = m_showPos;
        }
        else
        {
            rootTransform.localPosition = m_hidePos;
        }
    }

    void InitDelegate()
    {
        Game.Sig.MountAndPet.slot_ChangePet += OnChangePet;
        Game.Sig.property.slot_AttributeChange_int += OnBloodChange;
        Game.Sig.property.slot_BattleProp += OnMaxHp;
        Game.Sig.MountAndPet.slot_OnUpdateOne += UpdateRecallUI;
        Game.Sig.pet.slot_EnterSleepState += OnPetDormancy;
        Game.Sig.scene.slot_RoleDead += OnRoleDead;
        // OnBloodChange and OnLpPropertyChanged both listen to the same int attribute signal, and
        // UnInitDelegate removes each one separately.
        Game.Sig.property.slot_AttributeChange_int += OnLpPropertyChanged;
        Game.Sig.mission.slot_AddNewCompleteTask += OnTaskChanged;//任务完成
        Game.Sig.mission.slot_AddNewAcceptTask += OnTaskChanged;//任务接取
        Game.Sig.mission.slot_SyncTaskWithServer += OnTaskChanged;//同步任务
    }

    void UnInitDelegate()
    {
        Game.Sig.pet.slot_EnterSleepState -= OnPetDormancy;
        Game.Sig.MountAndPet.slot_OnUpdateOne -= UpdateRecallUI;
        Game.Sig.property.slot_BattleProp -= OnMaxHp;
        Game.Sig.property.slot_AttributeChange_int -= OnBloodChange;
        Game.Sig.MountAndPet.slot_ChangePet -= OnChangePet;
        Game.Sig.scene.slot_RoleDead -= OnRoleDead;
        Game.Sig.property.slot_AttributeChange_int -= OnLpPropertyChanged;
        Game.Sig.mission.slot_AddNewCompleteTask -= OnTaskChanged;//任务完成
        Game.Sig.mission.slot_AddNewAcceptTask -= OnTaskChanged;//任务接取
        Game.Sig.mission.slot_SyncTaskWithServer -= OnTaskChanged;//同步任务
    }


    /// <summary>
    /// Counts down once per frame end while elapsed time is at most 10, showing the truncated
    /// seconds left: after 3.4 s it shows (int)6.6 = 6, and the last value shown is 0. The label is
    /// cleared afterwards, and each step re-checks it for null.
    /// </summary>
    IEnumerator BeginReviveDisplay()
    {
        if (m_reviveCD == null)
        {
            yield break;
        }

        float cdTime = 0;
        yield return new WaitForEndOfFrame();
        while (cdTime <= ReviveCDTime)
        {
            if (m_reviveCD != null)
            {
                m_reviveCD.text = ((int)(ReviveCDTime - cdTime)).ToString();
            }
            cdTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (m_reviveCD != null)
        {
            m_reviveCD.text = string.Empty;
        }
    }

    private void UpdateRecallUI(MAPNode info)
    {
        // Reacts only when info is the same object as the manager's current battle info; updates
        // for any other node are ignored.
        if (info != null && object.ReferenceEquals(info, Singleton<MAndPManager>.Instance.CurBattleInfo))
        {
            if (info.Status == TState.BattleIn)
            {
                if (m_summButtonLabel != null)
                {
                    m_summButtonLabel.text = m_inCombat_str;
                    // The label's first child is rotated 0 degrees in battle and 180 degrees
                    // otherwise, flipping it between the two states.
                    m_summButtonLabel.transform.GetChild(0).localRotation = Quaternion.Euler(0, 0, 0);
                }
                SetHighLighting(true);
            }
            else
            {
                if (m_summButtonLabel != null)
                {
                    m_summButtonLabel.text = m_outCombat_str;
                    m_summButtonLabel.transform.GetChild(0).localRotation = Quaternion.Euler(0, 0, 180);
                }
                SetHighLighting(false);
            }

            if (m_name != null)
            {
                m_name.text = info.Name;
            }
            OnMountedChange();
        }
    }

    public void OnMountedChange()
    {
        // Can be reached from signals before the widgets are cached, so it does nothing until the
        // UI has loaded.
        if (!hasLoaded)
        {
            return;
        }
        Scene scene = WorldState.activeScene;
        LocalPlayer player = scene == null ? null : scene.GetLocalPlayer();
        if (player != null)
        {
            m_mountUISprite.spriteName = player.mounted ? m_down : m_up;
            // The stored state is used directly as a child index in the list, so it must be a
            // valid index there.
            int state = PlayerPrefs.GetInt("PetState" + player.GetProp_RoleID(), 1);
            m_stateList.GetChild(state).GetComponent<UIToggle>().value = true;
            m_recallBtn.GetComponent<UISprite>().spriteName = SetPetStateIcon(state);
        }
    }

    public void OnChangePet(MAPNode to)
    {
        if (!MainMenuPanel.IsMenuActive(TMenuType.Mount) || to == null)
        {
            return;
        }

        if (rootTransform.localPosition != m_showPos)
        {
            rootTransform.localPosition = m_showPos;
        }

        SetHighLighting(true);
        ShowReCallAndMount(true);
        if (m_name != null)
        {
            m_name.text = to.Name;
        }
        UIResourPath.SetAllSprite(ResourceType.Item, m_headSp, "item_" + to.Icon);
        UpdateRecallUI(to);
    }
    private void OnRoleDead(Character character, Character.DeadInfo deadMsg)
    {
        // The countdown coroutine is started on Common.Root.coro rather than on this scene.
        Pet pet = character as Pet;
        if (pet != null && pet.IsLocal() && pet.petType == PetType.SystemPet)
        {
            SetHighLighting(false);
            ShowReCallAndMount(false);
            Common.Root.coro.StartCoroutine(BeginReviveDisplay());
        }
    }

    private void OnMaxHp(Character character, AllBattleProp type, float value)
    {
        Pet pet = character as Pet;
        if (pet != null && pet.IsLocal() && pet.petType == PetType.SystemPet && type == AllBattleProp.PriProp_HP && !pet.IsDead())
        {
            // HpPerecnt is a percent, scaled and clamped to 0..1: 75 becomes 0.75 and 120 becomes
            // 1.
            float hpPer = Mathf.Clamp(pet.props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt) / 100f, 0, 1);
            ChangeBlood(hpPer, false, true);
        }
    }

    private void OnBloodChange(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        // Only PerformanceHpPer changes move the bar; every other attribute on this signal is
        // ignored here.
        if (type == RolebaseAttribute.PerformanceHpPer)
        {
            Pet pet = character as Pet;
            if (pet != null && pet.IsLocal() && pet.petType == PetType.SystemPet && pet.props != null && !pet.IsDead())
            {
                float hpPer = Mathf.Clamp(pet.props.GetBaseProp<int>(RolebaseAttribute.PerformanceHpPer) / 100f, 0, 1);
                ChangeBlood(hpPer, false, true);
            }
        }
    }

    public void OnPetDormancy(Pet pet)
    {
        if (pet != null && pet.IsLocal() && pet.petType == PetType.SystemPet)
        {
            SetHighLighting(false);
            ShowReCallAndMount(false);
        }
    }

    public void SyncInfoPetInfo(Pet pet)
    {
        if (pet != null && pet.IsLocal() && pet.petType == PetType.SystemPet && !pet.IsDead())
        {
            SetHighLighting(true);
            ShowReCallAndMount(true);
            if (pet.props != null)
            {
                float max = pet.props.GetBattleProp(AllBattleProp.PriProp_HP);
                float hpPer = Mathf.Clamp(pet.props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt) / 100f, 0, 1);
                ChangeBlood(hpPer, false, true);
            }
        }
    }

    private void ShowReCallAndMount(bool isShow)
    {
        m_mount.SetActive(isShow);
        m_recallBtn.SetActive(isShow);
    }

    /// <summary>
    /// Highlighting gives white tints and sets the bar to Hp over the max HP battle property, for
    /// example 300 of 1200 gives 0.25. Graying uses the GrayColor tint and empties both the bar and
    /// its effect.
    /// </summary>
    private void SetHighLighting(bool isHighlight)
    {
        if (isHighlight)
        {
            if (m_headSp != null)
            {
                m_headSp.color = new Color(1f, 1f, 1f);
                m_name.color = new Color(1f, 1f, 1f);
            }

            LocalPlayer player = GameUtil.GetLocalPlayer();
            if (player != null)
            {
                Pet pet = player.FindSystemPet();
                if (pet != null)
                {
                    m_bloodChange.value = pet.props.GetBaseProp<int>(RolebaseAttribute.Hp) / pet.props.GetBattleProp(AllBattleProp.PriProp_HP);
                }
            }
        }
        else
        {
            if (m_headSp != null)
            {
                float gray = GrayColor / 256;
                m_headSp.color = new Color(gray, gray, gray);
                m_name.color = new Color(gray, gray, gray);
            }
            m_bloodChange.value = 0;
            m_bloodEffect.SetCurValueEffect(0);
        }
    }
    /// <summary>
    /// With no bar built yet, the value waits in m_curHp. Otherwise relativeValue adds to the bar
    /// instead of replacing it, and the effect is synced to the result.
    /// </summary>
    private void ChangeBlood(float hpPer, bool relativeValue, bool playEffect = true)
    {
        if (m_bloodChange == null)
        {
            m_curHp = hpPer;
            return;
        }
        if (relativeValue)
            m_bloodChange.value += hpPer;
        else
            m_bloodChange.value = hpPer;

        m_bloodEffect.SetCurValue = m_bloodChange.value;
    }

    private void OnClick_HideStates(GameObject go)
    {
        m_states.localScale = Vector3.zero;
    }

    private void OnButtonRecall(GameObject go)
    {
        // Toggles the state list between hidden and shown scale; when it opens, the stored state's
        // toggle is selected.
        m_states.localScale = m_states.localScale == Vector3.zero ? Vector3.one : Vector3.zero;

        var scene = WorldState.activeScene;
        if (scene == null)
        {
            return;
        }
        LocalPlayer player = scene.GetLocalPlayer();
        if (player == null)
        {
            return;
        }

        if (m_states.localScale == Vector3.one)
        {
            int state = PlayerPrefs.GetInt("PetState" + player.GetProp_RoleID(), 1);
            m_stateList.GetChild(state).GetComponent<UIToggle>().value = true;
        }
    }

    private void OnSelectState(GameObject go)
    {
        var scene = WorldState.activeScene;
        if (scene == null)
        {
            return;
        }
        var player = scene.GetLocalPlayer();
        if (player == null)
        {
            return;
        }

        // The clicked child's name becomes the state. The uint cast puts negative values in the
        // first branch too, so values outside 0..2 can only send a hide, and only for NONE while
        // the pet is in battle. Values 0..2 send a show when the pet is out of battle.
        PetState state = (PetState)int.Parse(go.name);
        MAPNode node = Singleton<MAndPManager>.Instance.CurBattleInfo;
        if (node == null)
        {
            return;
        }
        if ((uint)state > 2)
        {
            if (state == PetState.NONE && node.Status == TState.BattleIn)
            {
                var msg = new U2GS_HideMountPet();
                Networker.Instance.SendMessage(msg);
            }
        }
        else
        {
            if (node.Status == TState.BattleOut)
            {
                var msg = new U2GS_ShowMountPet();
                Networker.Instance.SendMessage(msg);
            }
        }

        PelnoTra.Pet pet = player.FindSystemPet();
        if (pet != null)
        {
            pet.props.petAttackState = state;
        }
        // The pet, PlayerPrefs and the recall icon are all updated even when no show or hide
        // message was sent; the icon takes the chosen child's sprite name plus "_1".
        PlayerPrefs.SetInt("PetState" + player.GetProp_RoleID(), (int)state);
        m_recallBtn.transform.GetComponent<UISprite>().spriteName = go.transform.GetChild(0).GetComponent<UISprite>().spriteName + "_1";
        go.transform.GetComponent<UIToggle>().SetValue(true);
        m_states.localScale = Vector3.zero;
    }

    private void OnLpPropertyChanged(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character != null && character.IsLocal())
        {
            if (type == RolebaseAttribute.Level)
            {
                // On a level change of the local character, the mount button's visibility follows
                // the Mount menu state again.
                m_mount.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Mount));
            }
        }
    }

    /// <summary>
    /// Two overloads let one handler serve mission signals both with and without a task id.
    /// </summary>
    private void OnTaskChanged(int id)
    {
        UpdatePetPos();
        m_mount.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Mount));
    }

    private void OnTaskChanged()
    {
        UpdatePetPos();
        m_mount.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Mount));
    }

    private void InitMountBtn()
    {
        if (m_mount != null)
        {
            var scene = WorldState.activeScene;
            if (scene != null && scene.GetLocalPlayer() != null)
            {
                m_mount.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Mount));
            }
        }
    }

    /// <summary>
    /// When already mounted, a click dismounts at once without the other checks. Otherwise combat,
    /// death, transform or awaken states are refused with prompts first, and then a sleeping,
    /// missing or fighting pet is refused.
    /// </summary>
    private void OnMountClick(GameObject go)
    {
        var scene = WorldState.activeScene;
        if (scene == null)
        {
            return;
        }

        LocalPlayer player = scene.GetLocalPlayer();
        Pet systemPet = player.FindSystemPet();

        if (player.mounted)
        {
            player.RequestMountDown(0);
            return;
        }

        if (player.props.IsInCombatState())
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.MountUpFailed_PLInBattle));
            return;
        }
        if (player.IsDead())
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.MountUpFailed_PLDead));
            return;
        }

        if (player.pfsm.IsExistState((uint)RoleState.TransformTo) || player.inAwaken)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.MountUpError_ChangedModel));
            return;
        }

        bool isUp = false;
        // A mount-up process still running is closed by this click instead of starting another.
        if (!MountUpProcess.IsEnd(out isUp))
        {
            MountUpProcess.Close(true);
            return;
        }

        if (systemPet == null || systemPet.isSleep)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.mount_sleep));
            return;
        }
        if (systemPet != null && systemPet.props != null &&
            systemPet.props.IsInCombatState())
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.pet_warning_1));
            return;
        }

        player.RequsetMountUpEquiped();
    }
}
