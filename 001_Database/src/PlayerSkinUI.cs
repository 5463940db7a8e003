/*
 * Builds a player character model for UI display and face customization, and keeps it animated.
 * Each constructor gets a PlayerSkin from EntitySkinManager on the display layer and fills in its
 * equipment data. InitModel then turns that data into skin paths, and SetModelParent later
 * parents, scales and places the model. Each part load reports to OnSkinChange, which sets
 * materials, starts the first or idle clip, replays the current clip after a weapon swap and sets
 * up part idles. The owner must call Update every frame and Destroy when finished.
 */
using Common;
using UnityEngine;
using System.Collections.Generic;
using Network.Messages;
using PelnoTra;
using CinemaDirectorExtern;
using Common.CommonHelper;
using EquipmentDefine;
using PelroTo;
using System;


using Database;
/// <summary>
/// 玩家的模型。捏脸系统用到的模型，也用来给UI显示模型。
/// </summary>
public class PlayerSkinUI : IAnimEventInterface, ICinemaLocalPlayer
{
    /// <summary>
    /// Looping idle clip. Update and InitializeRoleModel fall back to it whenever the main player
    /// stops, and after a weapon swap a clip equal to it is replayed with Loop rather than Once.
    /// </summary>
    string m_normalAnim = "idle";
    /// <summary>
    /// Fallback height passed to the UI placement helper while the skin has no body.
    /// </summary>
    private const float ModelHeight = 4.4f;
    private int _weaponType = 0;
    // 用于拖拽的GameObject
    private GameObject m_dragModel = null;
    // 装载模型的父节点
    private GameObject m_point = null;

    public PlayerSkin skin;
    public string normalAnim { get { return m_normalAnim; } set { m_normalAnim = value; } }
    private Transform Shadow = null;

	// 自动Drag转动
	public bool canDrag = true;
    /// <summary>
    /// One-shot clip played on the first body load or on a later Update. It is cleared after it
    /// starts, so it plays only once.
    /// </summary>
    string m_firstAnim = string.Empty;
    /// <summary>
    /// Last clip started outside the idle fallback. Update returns to idle once both it and the
    /// idle clip have stopped.
    /// </summary>
    string m_preAnim = string.Empty;
    /// <summary>
    /// Rider clip taken from the mount skin config. Update loops it on the body while a mount is
    /// present.
    /// </summary>
    string m_mountAnim = string.Empty;

    /// <summary>
    /// 模型偏移位置
    /// </summary>
    Vector3 modelOutShowPos = new Vector3(10000.0f, 10000.0f, 10000.0f);
    /// <summary>
    /// Placement defaults until SetPTR or SetModelParent overwrite them. With usePTR false,
    /// SetModelParent replaces the scale with one times its argument, so scale 1 gives (1,1,1)
    /// instead of 300.
    /// </summary>
    Vector3 modelPos = new Vector3(0, 0f, 0);
    Vector3 modelAngle = new Vector3(0, -180, 0);
    Vector3 modelScale = new Vector3(300, 300, 300);
    /// <summary>
    /// Default display layer. Constructors keep it when they are passed layer 0.
    /// </summary>
    private int m_showLayer = 15;

    /// <summary>
    /// 外面调用的接口，层级默认为UI.
    /// </summary>
    public PlayerSkinUI(UserPlayerData playerData, int layer = 15, string firstAnim = "")
    {
        // A layer of 0 means "keep 15", so layer 0 itself can never be chosen here.
        if (layer != 0)
            m_showLayer = layer;

        m_firstAnim = firstAnim;
        // The change callback is registered before any skin path is set, so loads started by
        // InitModel report to OnSkinChange.
        skin = EntitySkinManager.Instance.NewEntitySkin<PlayerSkin>(0, m_showLayer, false);
        skin.SetChangeCallback(OnSkinChange);
        skin.SetBaseInfo((Race)playerData.m_race, (Sex)playerData.m_sex, (Career)playerData.m_career);
        skin.equipDataForEntity._head = playerData.m_head;
        InitModel(playerData.m_visible_equips, playerData.m_fashionList, playerData.m_refine_levels, playerData.m_wingLevel);
    }
    /// <summary>
    /// Same setup as the first constructor, but from loose values instead of a UserPlayerData.
    /// </summary>
    public PlayerSkinUI(int race, int sex, int career, int head, List<visibleEquip> visibleEquips, List<ushort> fashionList, List<refineLevel> enhanceLvList, int wingStage, int layer = 15, string firstAnim = "")
    {
        if (layer != 0)
            m_showLayer = layer;
        m_firstAnim = firstAnim;
        skin = EntitySkinManager.Instance.NewEntitySkin<PlayerSkin>(0, m_showLayer, false);
        skin.SetChangeCallback(OnSkinChange);
        skin.SetBaseInfo((Race)race, (Sex)sex, (Career)career);
        skin.equipDataForEntity._head = head;
        InitModel(visibleEquips, fashionList, enhanceLvList, wingStage);
    }
    /// <summary>
    /// 外面调用的接口，层级默认为UI.
    /// </summary>
    public PlayerSkinUI(int race, int sex, int career, int head, int weapon, int body, int wing, int layer = 15, string firstAnim = "")
    {
        if (layer != 0)
            m_showLayer = layer;
        m_firstAnim = firstAnim;
        skin = EntitySkinManager.Instance.NewEntitySkin<PlayerSkin>(0, m_showLayer, false);
        skin.SetChangeCallback(OnSkinChange);
        skin.SetBaseInfo((Race)race, (Sex)sex, (Career)career);
        skin.equipDataForEntity._head = head;

        // Builds a two-entry list. SetEquips sorts each ID into weapon or body by its Cfgequipment
        // Type, so argument order does not pick the slot, and an ID with no config is ignored.
        List<visibleEquip> visibleEquips = new List<visibleEquip>();
        visibleEquip equip = new visibleEquip();
        equip.m_equipID = (uint)weapon;
        visibleEquips.Add(equip);
        equip = new visibleEquip();
        equip.m_equipID = (uint)body;
        visibleEquips.Add(equip);
        // The fashion and refine lists are null. SetFashion skips a null list.
        InitModel(visibleEquips, null, null, wing);
    }

    public void Destroy()
    {
        // Dropping the parent makes InitializeRoleModel a no-op from here on.
        if (m_point != null)
        {
            m_point = null;
        }

        if (m_dragModel != null)
        {
            // Unhooks the drag handler so the UI object can no longer rotate this model after
            // release.
            UIEventListener.Get(m_dragModel.gameObject).onDrag -= OnDrag_Role;
        }

        if (vfxName != null)
        {
            // Unloads every effect ID recorded by OnAnimEvent_PlayVFX.
            foreach (uint id in vfxName.Keys)
            {
                if (id != 0)
                    Singleton<VFXManager>.Instance.Unload(id);
            }
        }
        if (skin != null)
        {
            if (Shadow != null)
            {
                // Before the skin is unloaded, the shadow is activated and its effect client is
                // pointed back at the shadow itself, so it stops following a slot on the skin.
                Shadow.gameObject.SetActive(true);
                SetClientToShadow();
            }
            EntitySkinManager.Instance.UnLoad(skin);
            // Methods that check skin for null do nothing after this.
            skin = null;
        }
    }

    /// <summary>
    /// Optional listener. OnSkinChange calls it last, with the same type and parameter, unless the
    /// mount branch returned early.
    /// </summary>
    protected Action<int, object> skinChangedCallBack;
    public void SetSkinChanged(Action<int, object> action)
    {
        skinChangedCallBack = action;
    }

    /// <summary>
    /// For every type other than 4, parm is cast to SkinComponentsType, so callers must pass that
    /// enum for those types.
    /// </summary>
    void OnSkinChange(int type, object parm)
    {
        // 下面两种都会改变模型，所以需要统一处理一下
        // 穿装备和换部分外装属于这个改变
        if (type == 1 || type == 2 || type == 3)
        {
            SkinComponentsType smType = (SkinComponentsType)parm;
            // Body and mount roots get their normal materials reapplied after each load.
            if (smType == SkinComponentsType.Body || smType == SkinComponentsType.Mount)
            {
                Transform root = skin.GetSkin(smType);
                if (root != null)
                {
                    PelnoTra.RoleLoader.LoadNormalMaterial(root);
                }
            }
            if (smType == SkinComponentsType.Body)
            {
                // AlwaysAnimate keeps the body animating even when no camera sees its renderers.
                skin.mainAnimationPlayer.cullingType = AnimationCullingType.AlwaysAnimate;
                // Runs only on the first body load that has a pending clip. Because the field is
                // cleared, later body reloads go straight to the idle check.
                if (!string.IsNullOrEmpty(m_firstAnim))
                {
                    Play(m_firstAnim, WrapMode.Once);
                    m_preAnim = m_firstAnim;
                    m_firstAnim = string.Empty;
                }
                // Starts idle when nothing usable is running, for example when no first clip was
                // set, or when Play skipped it because CheckAnimation rejected it.
                if (!IsPlaying(m_normalAnim) && !IsPlaying(m_preAnim))
                {
                    Play(m_normalAnim, WrapMode.Loop);
                    m_preAnim = m_normalAnim;
                }
            }
        }

        // 切换武器，使用新的动作播放当前动作
        if (type != 4)
        {
            SkinComponentsType smType = (SkinComponentsType)parm;
            switch (smType)
            {
                case SkinComponentsType.LeftHand:
                case SkinComponentsType.RightHand:
                    // Replays the current clip only when the skin reports a weapon type change.
                    // Idle keeps looping, and any other clip plays once.
                    if (null != skin.mainAnimationPlayer && skin.weaponTypeChanged)
                    {
                        var animation = skin.mainAnimationPlayer.GetCurrentPlayingAnimation();
                        Play(animation, animation == m_normalAnim ? WrapMode.Loop : WrapMode.Once);
                    }
                    break;
                case SkinComponentsType.Head:
                    if (skin.HasSkinPath(smType) && skin.HasAnimationPlayer(smType))
                    {
                        // The head uses its own looping clip; the parts below all loop "idle".
                        skin.GetAnimationPlayer(smType).Play("head_idle", WrapMode.Loop, true);
                    }
                    break;
                case SkinComponentsType.Wing:
                case SkinComponentsType.GoddessShape:
                case SkinComponentsType.Hit:
                case SkinComponentsType.LeftFoot:
                case SkinComponentsType.RightFoot:
                    if (skin.HasSkinPath(smType) && skin.HasAnimationPlayer(smType))
                    {
                        skin.GetAnimationPlayer(smType).Play("idle", WrapMode.Loop, true);
                    }
                    break;
                case SkinComponentsType.Mount:
                    {
                        if (skin.HasSkinPath(smType) && skin.HasAnimationPlayer(smType))
                        {
                            // Looks up the pet config for the stored mount ID, then its mount
                            // skin. If either is missing, the method returns here and skips
                            // HandleAnimEvent and the listener.
                            Database.Cfgpet petTable = Database.Cfgpet.Get(skin.equipDataForEntity._mount);
                            if (petTable == null) return;
                            var cfgMountSkin = Database.CfgMountSkin.Get(petTable.MountModelID);
                            if (cfgMountSkin == null) return;
                            // Loops the rider clip on the body and stores it for Update. Both
                            // hands are hidden only when weapon_hiden is 1 and are shown
                            // otherwise.
                            skin.Play(SkinComponentsType.Body, cfgMountSkin.ownerMountAnim, WrapMode.Loop, true);
                            m_mountAnim = cfgMountSkin.ownerMountAnim;
                            skin.HideSkinPart(SkinComponentsType.LeftHand, cfgMountSkin.weapon_hiden == 1);
                            skin.HideSkinPart(SkinComponentsType.RightHand, cfgMountSkin.weapon_hiden == 1);
                        }
                    }
                    break;
            }
        }

        // Rebinds the skin's animation-event dispatcher to this object after each change.
        HandleAnimEvent();

        if (skinChangedCallBack != null)
            skinChangedCallBack(type, parm);
    }
    /// <summary>
    /// 模型赋值
    /// </summary>
    private void InitModel(List<visibleEquip> visibleEquips, List<ushort> fashionList, List<refineLevel> enhanceLvList, int wingStage)
    {
        // 模型、装备
        SetEquips(visibleEquips);

        // Set after SetEquips has written every part path, so the wing path comes from the wing
        // stage.
        SetEquip(EquipmentType.Wing, wingStage);

        // 时装
        SetFashion(fashionList);

        SetEnhance(enhanceLvList);

        // Constructors never set m_point, so placement waits for SetModelParent. The shadow client
        // is still set here.
        EnabelModel();
    }

    /// <summary>
    /// The stored pet ID is what OnSkinChange reads to find the mount's configs once the mount part
    /// loads.
    /// </summary>
    public void MountPet(int petID)
    {
        skin.equipDataForEntity._mount = petID;
        skin.SetSkinPath(SkinComponentsType.Mount, EntitySkinUtils.GetSkinPath(SkinComponentsType.Mount, skin.equipDataForEntity));
    }

    /// <summary>
    /// Records the new parent and calls UnityUtils.Reset on the root, but does not reparent.
    /// InitializeRoleModel does that on its next run.
    /// </summary>
    public void ResetParent(Transform parent)
    {
        m_point = parent.gameObject;
        UnityUtils.Reset(skin.root);
    }
    #region 3D模型Load和模型键交互
    /// <summary>
    /// 设置模型的父节点，如果拖拽节点不为空，则拖拽旋转模型
    /// </summary>
    /// <param name="point">模型的父节点</param>
    /// <param name="drag">拖拽旋转模型的对象.如果你用PlayerAvatarUI的话，这个就直接传null了.</param>
    public void SetModelParent(GameObject point, GameObject drag, Vector3 angle, int scale = 1)
    {
        // The old drag handler is removed before a new one is added, so repeated calls do not
        // stack handlers. With drag null the previous object stays stored but unhooked.
        m_point = point;
        if (m_dragModel != null)
        {
            UIEventListener.Get(m_dragModel.gameObject).onDrag -= OnDrag_Role;
        }
		if (drag != null) // 窥视传null
		{
			m_dragModel = drag;
			UIEventListener.Get(m_dragModel.gameObject).onDrag += OnDrag_Role;
		}

        // After SetPTR, its angle and scale win and this method's angle and scale arguments are
        // ignored.
        if (!usePTR)
        {
            modelAngle = angle;
            modelScale = Vector3.one * scale;
        }
        InitializeRoleModel();
    }

    /// <summary>
    /// Set by SetPTR. Switches InitializeRoleModel to a local position and to scaling that matches
    /// world scale.
    /// </summary>
    bool usePTR = false;
    /// <summary>
    /// Only stores values. They take effect on the next InitializeRoleModel, so call this before
    /// SetModelParent or EnabelModel.
    /// </summary>
    public void SetPTR(Vector3 pos, Vector3 rotation, float scale = 1f) 
    {
        this.modelPos = pos;
        this.modelAngle = rotation;
        this.modelScale = Vector3.one * scale;
        usePTR = true;
    }

    /// <summary>
    /// Rotates directly without updating modelAngle, so the next InitializeRoleModel restores
    /// modelAngle.
    /// </summary>
    public void SetRotate(Vector3 angle)
    {
        if (skin != null)
        {
            skin.root.localEulerAngles = angle;
        }
    }

    public void EnabelModel()
    {
        InitializeRoleModel();
        SetShadowVFXClientUsingHitSlot();
    }

    /// <summary>
    /// Only weapon and breastplate IDs are recorded, and a later entry of the same type overwrites
    /// an earlier one. Fields not touched keep their previous values.
    /// </summary>
    private void SetEquips(List<visibleEquip> visibleEquips)
    {
        if (visibleEquips != null)
        {
            for (int i = 0; i < visibleEquips.Count; i++)
            {
                int equipID = (int)visibleEquips[i].m_equipID;
                Cfgequipment equipConfig = Cfgequipment.GetFromDict(equipID);
                if (equipConfig != null)
                {
                    var etype = (EquipmentType)equipConfig.Type;
                    switch (etype)
                    {
                        case EquipmentType.Weapon:
                            skin.equipDataForEntity._weapon = equipID;
                            break;
                        case EquipmentType.Breastplate:
                            skin.equipDataForEntity._body = equipID;
                            break;
                    }
                }
            }
        }
        // Uses whatever _weapon holds, even when the list had no weapon. All part paths are then
        // derived at once from the equipment data.
        skin.SetWeaponType(skin.equipDataForEntity._weapon);
        Dictionary<SkinComponentsType, string> bodyPath = PelroTo.EntitySkinUtils.GetSkinPath(skin.equipDataForEntity);
        skin.SetSkinPath(bodyPath, true);
    }

    /// <summary>
    /// 设置整体部分的装备。切换部件的时候请参考SetSkinPath(SkinComponentsType smType, string skinPath)
    /// </summary>
    /// <param name="eType">装备类型</param>
    /// <param name="id">装备ID</param>
    public void SetEquip(EquipmentType eType, int id)
    {
        // Weapon, breastplate and wing are handled; any other type does nothing. A weapon change
        // refreshes both hand paths, and the weapon type is set before the ID is stored.
        if (eType == EquipmentType.Weapon)
        {
            skin.SetWeaponType(id);
            skin.equipDataForEntity._weapon = id;
            skin.SetSkinPath(SkinComponentsType.LeftHand, EntitySkinUtils.GetSkinPath(SkinComponentsType.LeftHand, skin.equipDataForEntity));
            skin.SetSkinPath(SkinComponentsType.RightHand, EntitySkinUtils.GetSkinPath(SkinComponentsType.RightHand, skin.equipDataForEntity));
        }
        else if (eType == EquipmentType.Breastplate)
        {
            skin.equipDataForEntity._body = id;
            skin.SetSkinPath(SkinComponentsType.Body, EntitySkinUtils.GetSkinPath(SkinComponentsType.Body, skin.equipDataForEntity));
        }
        else if (eType == EquipmentType.Wing)
        {
            skin.equipDataForEntity._wing = id;
            skin.SetSkinPath(SkinComponentsType.Wing, EntitySkinUtils.GetSkinPath(SkinComponentsType.Wing, skin.equipDataForEntity));
        }
    }

    /// <summary>
    /// 设置头部
    /// </summary>
    public void SetHead(int id, int expression = 0)
    {
        // Head and face paths both come from the head ID and expression, so both are refreshed
        // together.
        if (skin != null)
        {
            skin.equipDataForEntity._head = id;
            skin.equipDataForEntity._fashionExpression = expression;
            skin.SetSkinPath(SkinComponentsType.Head, EntitySkinUtils.GetSkinPath(SkinComponentsType.Head, skin.equipDataForEntity));
            skin.SetSkinPath(SkinComponentsType.Face, EntitySkinUtils.GetSkinPath(SkinComponentsType.Face, skin.equipDataForEntity));
        }
    }

    /// <summary>
    /// Stores the sprite ID and refreshes only the GoddessShape part path.
    /// </summary>
    public void SetSprite(int id)
    {
        if (skin != null)
        {
            skin.equipDataForEntity._fashionSprite = id;
            skin.SetSkinPath(SkinComponentsType.GoddessShape, EntitySkinUtils.GetSkinPath(SkinComponentsType.GoddessShape, skin.equipDataForEntity));
        }
    }

    /// <summary>
    /// 初始化模型
    /// </summary>
    private void InitializeRoleModel()
    {
        // Does nothing until the skin root and a parent exist.
        if (skin != null && skin.root != null && m_point != null)
        {
            skin.root.parent = m_point.transform;
            // Resets the local transform before applying the angle and scale, so values from an
            // earlier parent do not carry over.
            UnityUtils.Reset(skin.root);
            skin.root.localEulerAngles = modelAngle;
            if (usePTR)
            {
                // Scales so the world x scale equals modelScale.x. Example: local 1, lossy 0.01
                // and target 1 give local 1 × (1 / 0.01) = 100.
                skin.root.localScale = skin.root.localScale * (modelScale.x / skin.root.lossyScale.x);
            }
            else 
            {
                skin.root.localScale = modelScale;
            }
            // Body height drives the UI placement; without a body, 4.4 is used.
            float height = ModelHeight;
            if (skin.body != null)
                height = skin.body.height;
            skin.root.position = modelOutShowPos;

            if (usePTR)
            {
                skin.root.localPosition = modelPos;
            }
            else 
            {
                // World position comes from the parent's position adjusted by the model height.
                skin.root.position = Common.CommonHelper.UIHelps.GetTargetObjectWorldPosAdjustedByUISize(m_point.transform.position, height);
            }

            // If the main player is idle after placement, the idle clip loops.
            var player = skin.mainAnimationPlayer;
            if (player != null)
                if (!player.IsPlaying())
                {
                    Play(m_normalAnim, WrapMode.Loop);
                }
        }
    }

    /// <summary>
    /// Keeps only IDs that have a Cfgfashion config. A list with none still passes an empty list to
    /// the equipment data before the fashion paths are set.
    /// </summary>
    public void SetFashion(List<int> fashionList)
    {
        if (fashionList != null && skin != null)
        {
            List<int> contents = new List<int>();
            for (int i = 0; i < fashionList.Count; i++)
            {
                int fashionID = fashionList[i];
                Cfgfashion fashion = Cfgfashion.Get(fashionID);
                if (fashion != null)
                {
                    contents.Add(fashionID);
                }
            }
            skin.equipDataForEntity.SetFashion(contents);
            skin.SetSkinPath(EntitySkinUtils.GetFashionPath(skin.equipDataForEntity), false);
        }
    }

    /// <summary>
    /// Same filter as the int overload, for ushort IDs.
    /// </summary>
    public void SetFashion(List<ushort> fashionList) 
    {
        if (fashionList != null && skin != null)
        {
            List<int> contents = new List<int>();
            for (int i = 0; i < fashionList.Count; i++)
            {
                int fashionID = fashionList[i];
                Cfgfashion fashion = Cfgfashion.Get(fashionID);
                if (fashion != null)
                {
                    contents.Add(fashionID);
                }
            }
            skin.equipDataForEntity.SetFashion(contents);
            skin.SetSkinPath(EntitySkinUtils.GetFashionPath(skin.equipDataForEntity), false);
        }
    }

    /// <summary>
    /// Same filter, with each uint cast to int before the config lookup.
    /// </summary>
    public void SetFashion(List<UInt32> fashionList)
    {
        if (fashionList != null && skin != null)
        {
            List<int> contents = new List<int>();
            for (int i = 0; i < fashionList.Count; i++)
            {
                int fashionID = (int)fashionList[i];
                Cfgfashion fashion = Cfgfashion.Get(fashionID);
                if (fashion != null)
                {
                    contents.Add(fashionID);
                }
            }
            skin.equipDataForEntity.SetFashion(contents);
            skin.SetSkinPath(EntitySkinUtils.GetFashionPath(skin.equipDataForEntity), false);
        }
    }

    /// <summary>
    /// 穿一件
    /// </summary>
    public void SetFashion(SkinComponentsType skinType, int id, int headID = 0)
    {
        // The part ID is stored even when it is 0, but then no path is set. The part path also
        // stays unchanged when the fashion path is empty.
        skin.equipDataForEntity.SetFashionPartEquip(skinType, id);
        if (id == 0)
        {
            return;
        }
        string path = EntitySkinUtils.GetFashionPath(skinType, skin.equipDataForEntity);
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        skin.SetSkinPath(skinType, path);
    }

    private void SetEnhance(List<refineLevel> enhanceLvList)
    {
        int minEnhanceLevel = 0;
        if (enhanceLvList != null && enhanceLvList.Count >= 8)
        {
            minEnhanceLevel = int.MaxValue;
            for (int i = 0; i < enhanceLvList.Count; i++)
            {
                int level = enhanceLvList[i].m_level;
                if (level < minEnhanceLevel)
                    minEnhanceLevel = level;
            }
        }   
    }

    /// <summary>
    /// Maps each effect ID returned by vfxPlayer.Play to its name-plus-slot key. Used to skip
    /// duplicate effects and to unload effects in Destroy.
    /// </summary>
    protected Dictionary<uint, string> vfxName = new Dictionary<uint, string>();

    /// <summary>
    /// Searches for "slot_hit" on the mount first, then the body, then the root, so a mounted
    /// model's shadow follows the mount.
    /// </summary>
    private void SetShadowVFXClientUsingHitSlot()
    {
        if (skin != null && skin.root != null)
        {
            Transform source = skin.GetSkin(SkinComponentsType.Mount);
            if (source == null)
                source = skin.GetSkin(SkinComponentsType.Body);
            if (source == null)
                source = skin.root;
            Transform slot = SlotTool.FindSlotTransform(source, "slot_hit", null);
            if (slot != null)
            {
                SetShadowVFXClient(slot);
            }
        }
    }

    private void SetShadowVFXClient(Transform clientTrans)
    {
        if (clientTrans != null && Shadow != null)
        {
            Xft.EffectLayer effect = Shadow.GetComponent<Xft.EffectLayer>();
            if (effect != null)
            {
                // SetClient is used only once both node lists exist; before that only
                // ClientTransform is assigned.
                if (effect.ActiveENodes != null && effect.AvailableENodes != null)
                {
                    effect.SetClient(clientTrans);
                }
                else
                {
                    effect.ClientTransform = clientTrans;
                }
                
            }
        }
    }

    /// <summary>
    /// 取消影子影响client
    /// </summary>
    private void SetClientToShadow()
    {
        // Gives the shadow effect back its own transform as client. Destroy calls this before the
        // skin is unloaded.
        if (Shadow != null)
        {
            Xft.EffectLayer effect = Shadow.GetComponent<Xft.EffectLayer>();
            if (effect != null)
            {
                effect.SetClient(Shadow);
            }
        }
    }
    #endregion

    #region 角色控制

    /// <summary>
    /// Checks run in order: a pending first clip, then a return to idle after the previous clip,
    /// then idle whenever nothing plays. Mount, head, wing and sprite parts are restarted
    /// separately.
    /// </summary>
    public void Update()
    {
        if (skin != null && skin.root != null)
        {
            // IsPlaying(name) is true while there is no main player, so the first clip waits until
            // a body exists.
            if (!string.IsNullOrEmpty(m_firstAnim) && !IsPlaying(m_firstAnim))
            {
                Play(m_firstAnim, WrapMode.Once);
                m_preAnim = m_firstAnim;
                m_firstAnim = string.Empty;
            }
            else if (!string.IsNullOrEmpty(m_preAnim) && !IsPlaying(m_preAnim) && !IsPlaying(m_normalAnim))
            {
                Play(m_normalAnim, WrapMode.Loop);
            }
            else
            {
                if (!IsPlaying())
                {
                    Play(m_normalAnim, WrapMode.Loop);
                }
            }

            //坐骑播放loop动作
            if (skin.HasSkin(SkinComponentsType.Mount)) //是骑乘状态
            {
                // The mount loops the idle clip name, and the body loops the stored rider clip.
                if (skin.HasAnimationPlayer(SkinComponentsType.Mount) && !skin.GetAnimationPlayer(SkinComponentsType.Mount).IsPlaying())
                {
                    skin.GetAnimationPlayer(SkinComponentsType.Mount).Play(m_normalAnim, WrapMode.Loop, true);
                }
                if (skin.HasAnimationPlayer(SkinComponentsType.Body) && !skin.GetAnimationPlayer(SkinComponentsType.Body).IsPlaying())
                {
                    skin.GetAnimationPlayer(SkinComponentsType.Body).Play(m_mountAnim, WrapMode.Loop, true);
                }
            }

            // Each part restarts its looping clip whenever it has stopped.
            if (skin.HasSkin(SkinComponentsType.Head) && skin.HasAnimationPlayer(SkinComponentsType.Head)
                && !skin.GetAnimationPlayer(SkinComponentsType.Head).IsPlaying())
            {
                skin.GetAnimationPlayer(SkinComponentsType.Head).Play("head_idle", WrapMode.Loop, true);
            }
            if (skin.HasSkin(SkinComponentsType.Wing) && skin.HasAnimationPlayer(SkinComponentsType.Wing)
                && !skin.GetAnimationPlayer(SkinComponentsType.Wing).IsPlaying())
            {
                skin.GetAnimationPlayer(SkinComponentsType.Wing).Play("idle", WrapMode.Loop, true);
            }
            if (skin.HasSkin(SkinComponentsType.GoddessShape) && skin.HasAnimationPlayer(SkinComponentsType.GoddessShape)
                && !skin.GetAnimationPlayer(SkinComponentsType.GoddessShape).IsPlaying())
            {
                skin.GetAnimationPlayer(SkinComponentsType.GoddessShape).Play("idle", WrapMode.Loop, true);
            }
        }
    }

    /// <summary>
    /// 拖拽模型旋转
    /// </summary>
    public void OnDrag_Role(GameObject go, Vector2 m)
    {
        // Horizontal drag turns the model about Y in the opposite sign: a drag of +10 on x rotates
        // it by -10 degrees.
        if (canDrag)
        {
            if (skin != null && skin.root != null)
            {
                skin.root.transform.Rotate(0, -m.x, 0);
            }
        }
    }
    /// <summary>
    /// 设置模型颜色
    /// </summary>
    public void SetModelColor(Color curColor)
    {
        if (skin != null)
        {
            skin.SetColor(curColor);
        }
    }
    /// <summary>
    /// 设置模型特效
    /// </summary>
    public void SetModelParticleShow(bool isShow)
    {
        if (skin != null)
        {
            skin.SetParticleShow(isShow);
        }
    }
    /// <summary>
    /// 播放动画状态查询
    /// </summary>
    public bool IsPlaying()
    {
        // Reports true when there is no main player, so callers that start idle on false do
        // nothing until a body has loaded.
        bool playing = true;
        if (skin.mainAnimationPlayer != null)
            playing &= skin.mainAnimationPlayer.IsPlaying();
        return playing;
    }

    public bool IsPlaying(string animName)
    {
        bool playing = true;
        if (skin.mainAnimationPlayer != null)
            playing &= skin.mainAnimationPlayer.IsPlaying(animName);
        return playing;
    }

    /// <summary>
    /// 播放某个命名的动画
    /// </summary>
    /// <param name="animation">动画名称</param>
    /// <param name="mode">动画模式：Loop, Once</param>
    public void Play(string animation, WrapMode mode = WrapMode.Once)
    {
        // Skipped when the skin lacks the clip, as judged by CheckAnimation.
        if (skin != null && skin.CheckAnimation(animation))
            skin.Play(animation, mode);
    }

    /// <summary>
    /// Most animation event handlers are empty virtual hooks that a subclass can override; only the
    /// VFX event does work here.
    /// </summary>
    public virtual void OnAnimEvent_ActionBegin() { }
    public virtual void OnAnimEvent_ActionEnd() { }
    public virtual void OnAnimEvent_CameraShake() { }
    public virtual void OnAnimEvent_Hit(int index) { }
    public virtual void OnAnimEvent_Missile(int index) { }
    public virtual void OnAnimEvent_BladeBegin() { }
    public virtual void OnAnimEvent_BladeEnd() { }
    public virtual void OnAnimEvent_PlaySFX(string name) { }
    public virtual void OnAnimEvent_PlayVFX(string name, string slot)
    {
        // Uses the named body slot. Without one, the effect plays at the root.
        Transform tran = skin.GetSlot(SkinComponentsType.Body, slot);
        if (tran == null)
        {
            tran = skin.root; //表示没有场景部分的特效，只播放武器，身体特效
        }
        // The key joins name and slot, so "fx" on "slot_a" gives "fxslot_a". The same effect at
        // another slot counts as distinct.
        string saveName = name + slot;

        bool canPlay = true;

        List<uint> invalids = new List<uint>();
        // Collects IDs whose effect is gone and removes them after the loop, because a Dictionary
        // cannot be changed while its keys are enumerated. A match breaks early, so any stale
        // entries after it stay until the next call.
        foreach (uint vfxID in vfxName.Keys)
        {
            if (Singleton<VFXManager>.Instance.Get(vfxID) == null)//表示特效已经被卸载
            {
                invalids.Add(vfxID);
            }
            else
            {
                if (vfxName[vfxID] == saveName)//表示特效已经已经播放了，并且是使用相同位置播放的
                {
                    canPlay = false;
                    break;
                }
            }
        }
        for (int i = 0; i < invalids.Count; i++)
        {
            vfxName.Remove(invalids[i]);
        }
        if (canPlay)
        {
            // The loaded instance is unloaded right away, and the effect is played by name through
            // the skin's vfxPlayer at the slot, on the root's layer, scaled by the slot's lossy z.
            // Only a nonzero ID is recorded.
            Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(name, true, (VFXffect vfx, object[] arrObj) =>
            {
                if (vfx != null)
                    Singleton<VFXManager>.Instance.Unload(vfx);

                uint vfxEffectID = skin.vfxPlayer.Play(name, true, tran, null, skin.root.gameObject.layer, 1, tran.lossyScale.z, Vector3.zero);
                if (vfxEffectID != 0) vfxName.Add(vfxEffectID, saveName);
            });
        }
    }
    public virtual void OnAnimEvent_FootStep() { }
    public virtual void OnAnimEvent_SetComboState() { }
    public virtual void OnAnimEvent_MoveBegin() { }
    public virtual void OnAnimEvent_MoveEnd() { }
    public virtual void OnAnimEvent_Command(string cmd) { }

    /// <summary>
    /// Points the dispatcher at this object so animation events reach the handlers above.
    /// </summary>
    public void HandleAnimEvent()
    {
        if (skin != null && skin.animEventDispatcher != null)
        {
            skin.animEventDispatcher.target = (IAnimEventInterface)this;
        }
    }

    /// <summary>
    /// Calls the dispatcher's HandleEventQueue. Nothing in this class calls this method, so the
    /// owner must.
    /// </summary>
    public void UpdateSkinAnimEvent()
    {
        if (skin != null && skin.animEventDispatcher != null)
        {
            skin.animEventDispatcher.HandleEventQueue();
        }
    }

    #endregion

    #region 摄像机播放动画接口实现
    /// <summary>
    /// Cinema playback goes through Play with its default Once mode.
    /// </summary>
    public void PlayAnim(string animName)
    {
        this.Play(animName);
    }

    /// <summary>
    /// Returns null after Destroy.
    /// </summary>
    public Transform GetTransform()
    {
        return (skin != null) ? skin.root : null;
    }
    #endregion
}
