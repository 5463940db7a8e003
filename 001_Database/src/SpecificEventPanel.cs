/*
 * Shows a one-use skill button during a scheduled event in a copy map, driven by a
 * GS2U_SpecificEvent_Sync message. Open stores the message's init flag, schedule ID and event ID
 * in static fields before showing the panel, because InitSkill reads them once the UI resources
 * load. The schedule config and the event ID choose the skill and its button. Update then moves
 * the anchor to match the main panel's bottom-right block once. A click casts the skill and
 * disables the button. A map change closes the panel, and teardown resets the used skill's
 * cooldown.
 */
using UnityEngine;
using Common;
using Network.Messages;
using PelnoTra;
using Network;
using PelroTo;
using Database;

public class SpecificEventPanel : UIScene
{
    public static SpecificEventPanel Open(GS2U_SpecificEvent_Sync msg)
    {
        // The statics are written before the panel is found or opened, so a newly loaded panel
        // sets itself up from this message.
        m_initOrSettle  = msg.m_initOrSettle ;
        m_scheduleID = msg.m_scheduleID;
        m_eventID = msg.m_eventID;
        SpecificEventPanel panel = UIManager.Instance.FindUISceneByType<SpecificEventPanel>(false);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<SpecificEventPanel>("UI/Panel/SpecificEventPanel/SpecificEventPanel", false, true);
        }
        else
        {
            // An existing panel is only reactivated here; its skill button is not rebuilt from the
            // new message.
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    public static void Close()
    {
        SpecificEventPanel panel = UIManager.Instance.FindUISceneByType<SpecificEventPanel>(false);
        if(panel!=null)
            UIManager.Instance.CloseScene(panel, true);
    }
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        anchorTrans = this.rootTransform.FindChild("UIAchor");
        // The UIAnchor is disabled so it does not override the position Update copies from the
        // main panel.
        anchorTrans.GetComponent<UIAnchor>().enabled = false;
        InitSkill();
        Game.Sig.scene.slot_ChangeMap += Scene_slot_ChangeMap;
    }
    Transform anchorTrans;
    private void Update()
    {
        // This is a one-shot alignment. Once the camera is enabled and the main panel's
        // BottomRight node exists, the anchor takes its local position and anchorTrans is nulled,
        // so the check stops running.
        if (anchorTrans != null && UIManager.Instance.camera != null && UIManager.Instance.camera.enabled)
        {
            var main = UIManager.Instance.FindUISceneByType<MainPanel>(false);
            if (main == null)
            {
                return;
            }
            var skill = main.rootTransform.FindChild("BottomRight");
            if (skill == null)
            {
                return;
            }
            anchorTrans.localPosition = skill.localPosition;
            anchorTrans = null;
        }
    }
    string mEquipName = "";
    int preWeaponSkillLevel = 0;
    bool mIsActivePretendSkill = false;
    VFXBase mEffect = null;
    UISprite mMask;
    UISprite mIcon;
    GameObject mLock;
    GameObject mBtn;
    protected override void OnPreDestroy()
    {
        Game.Sig.scene.slot_ChangeMap -= Scene_slot_ChangeMap;
        if (mEffect != null)
        {
            VFXManager.Instance.Unload(mEffect);
            mEffect = null;
        }
        // m_skillID is only set when the button is clicked, so the cooldown reset applies only to
        // a skill that was cast.
        if (m_skillID != 0)
        {
            var scene = WorldState.activeScene;
            if (scene != null)
            {
                var character = scene.GetLocalPlayer();
                if (character != null)
                {
                    character.skills.SetSkillNowCD(m_skillID,0);
                }
            }
        }
    }

    static bool m_initOrSettle = true;
    static uint m_scheduleID = 0;
    static uint m_eventID = 0;
    TweenPosition m_skillTween;
    /// <summary>
    /// The tween is only found for event 1. For event 2 it stays null and this call does nothing.
    /// </summary>
    public void HidePanel(bool ishide)
    {
        if (m_skillTween!=null)
        {
            if (ishide)
            {
                m_skillTween.PlayForward();
            }
            else
            {
                m_skillTween.PlayReverse();
            }
        }
    }
    uint m_skillID = 0;
    private void InitSkill()
    {
        PelnoTra.LocalPlayer lp = GameUtil.GetLocalPlayer();
        if (lp == null)
        {
            return;
        }
        uint skillID = 0;
        // Only event IDs 1 and 2 set mBtn; any other ID, a settle message or a missing schedule
        // leaves it null, and the setup below is then skipped.
        if (m_initOrSettle)
        {
            var schedule = CfgcopymapScheduleInit.Get((int)m_scheduleID);
            int career = (int)lp.GetProp_Career();
            if (schedule != null)
            {
                if (m_eventID == 1)
                {
                    // Each eventParam1 row holds a career and a skill ID. If several rows match
                    // the career, the last one wins, and no match leaves skillID at 0.
                    for (int i=0;i<schedule.eventParam1.Length;++i)
                    {
                        if (schedule.eventParam1[i][0]== career)
                        {
                            skillID = (uint)schedule.eventParam1[i][1];
                        }
                    }
                    mBtn = this.rootTransform.FindChild("UIAchor/WeaponSkill/Button").gameObject;
                    m_skillTween = this.rootTransform.FindChild("UIAchor/WeaponSkill").GetComponent<TweenPosition>();
                }
                else if (m_eventID == 2)
                {
                    // Event 2 takes the first entry of the first row as the skill ID for every
                    // career.
                    skillID = (uint)schedule.eventParam1[0][0];
                    mBtn = this.rootTransform.FindChild("UIAchor/Skill_Goddess/Button").gameObject;
                }
            }
        }
        if (mBtn == null)
        {
            return;
        }
        mBtn.transform.parent.gameObject.SetActive(true);
        var btnListener = UIEventListener.Get(mBtn);
        btnListener.parameter = skillID;
        mMask = mBtn.transform.FindChild("Foreground").GetComponent<UISprite>();
        mIcon = mBtn.transform.FindChild("Background").GetComponent<UISprite>();
        mLock = mBtn.transform.FindChild("Lock").gameObject;

        bool noWeapon = lp.props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin) == 0;
        bool noCareerWeapon = !lp.skills.getShowSkillIcon;
        // The lock covers the button when the first equipment slot is empty or the skill icon is
        // not allowed to show.
        mLock.SetActive(noWeapon | noCareerWeapon);
        // The handler captures the two flags as they were at setup, and the empty-slot message
        // takes precedence.
        UIEventListener.Get(mLock).onClick += (go) => {
            string str = "";
            if (noWeapon)
                str = Locale.TextManager.GetText_S(Locale.TextDef.skill_weapon_limit2);
            else if (noCareerWeapon)
                str = Locale.TextManager.GetText_S(Locale.TextDef.skill_weapon_limit);
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, str, null, null, 0, MsgPriority.Low);
        };

        // The same skill icon goes on both the background and the foreground mask sprite, so the
        // mask's fill can show the cooldown.
        var skill = Singleton<SkillManager>.Instance.GetSkillProto(skillID);
        UIResourPath.SetAllIcon(ResourceType.Skill, mIcon, skill.m_baseData.SkillIcon.ToString());
        UIResourPath.SetAllIcon(ResourceType.Skill, mMask, skill.m_baseData.SkillIcon.ToString());
        btnListener.onClick += OnClick_UseSkill;
        if (mEffect != null)
        {
            VFXManager.Instance.Unload(mEffect);
            mEffect = null;
        }
        // The effect is loaded asynchronously. The callback puts it on the button's layer, parents
        // it under the button and scales it up twelve times.
        VFXManager.Instance.LoadVFX<VFXffect>("ui/vfx_25_93", true, (vfx, arrObj) =>
        {
            if (vfx != null)
            {
                mEffect = vfx;
                Common.UnityUtils.SetLayerRecursively(mEffect.transform, mBtn.layer);
                mEffect.transform.parent = mBtn.transform;
                Common.UnityUtils.Reset(mEffect.transform);
                mEffect.transform.localScale = new Vector3(12, 12, 12);
                mEffect.ResetScale();
            }
        }, mBtn.transform);
    }
    void OnClick_UseSkill(GameObject go)
    {
        UIEventListener btnListener = UIEventListener.Get(go);
        // The skill ID travels on the listener's parameter set in InitSkill, and storing it lets
        // OnPreDestroy reset its cooldown.
        m_skillID = (uint)btnListener.parameter;
        WorldState.activeScene.GetLocalPlayer().skills.UseSkill(m_skillID);
        mMask.GetComponent<UISprite>().fillAmount = 1;
        // Clearing onClick removes every click handler, so the button works once per panel; the
        // glow effect is dropped too.
        btnListener.onClick = null;
        if (mEffect != null)
        {
            VFXManager.Instance.Unload(mEffect);
            mEffect = null;
        }
        if (m_eventID == 2)
        {
            GameUtil.SwitchToAutoAttack(true);
        }
    }
    void Scene_slot_ChangeMap(Cfgmapsetting map)
    {
        PelnoTra.LocalPlayer lp = GameUtil.GetLocalPlayer();
        if (lp == null)
        {
            return;
        }
        if (m_eventID == 1)
        {
            // For event 1, writes preWeaponSkillLevel back into the wake skill level property
            // before the panel closes.
            lp.props.SetBaseProp(RolebaseAttribute.PubProp_WakeSkillLv, preWeaponSkillLevel);
        }
        Close();
    }
}
