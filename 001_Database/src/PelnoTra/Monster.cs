/*
 * Client-side monster entity built from a monster config row and an init packet. LoadSkin picks a
 * player-style or plain skin from the config's monster type; InitializeCustom then calls SyncInfo
 * to copy packet values into props and dress or path the skin, and sets up facing and skill VFX
 * preloads. Update drives two visual effects each frame: a fade-in that raises alpha to 1 over
 * FadeInTime, and a hit blink that tints colour along a configured curve. Both write per-renderer
 * values through one shared MaterialPropertyBlock. Bosses with the camera flag register their skin
 * root with the camera and clear it in Uninitialize.
 */
using UnityEngine;
using System;
using Common;
using PelroTo;
using static PelroTo.SlotTool;
using System.Collections.Generic;
using GameLogic;
using Database;
using MountAndPet;
using Network.Messages;

namespace PelnoTra
{
    public class Monster : Character
    {
        /// <summary>
        /// Reference speed for rotation scaling in OnBattlePropertyChanged, and the fallback used
        /// when a non-positive move speed arrives.
        /// </summary>
        public const float BaseMoveSpeed = 2f;
        public const float DefaultAttackDelay = 1.5f;

        private const string ShaderPropId_TintColor = "_TintColor";
        private const string ShaderPropId_ExpandAmount = "_ExpandAmount";
        private const string VFX_SpawnInPlanes = "eternal/ef_chuansong03";
        private const ModelComponent RoleModelComponents = (ModelComponent)55;

        private static float BlinkCurveTime
        {
            get
            {
                // Lazy cache of the blink curve's last key time: 0 means not yet computed, and an
                // empty curve yields 1. Example: keys at 0, 0.2 and 0.5 give 0.5.
                if (_BlinkCurveTime != 0f)
                {
                    return _BlinkCurveTime;
                }
                var curve = UniSingleton<UGameConfig>.Instance.m_monsterBlinkCurve;
                if (curve.length > 0)
                {
                    _BlinkCurveTime = curve.keys[curve.length - 1].time;
                }
                else
                {
                    _BlinkCurveTime = 1.0f;
                }
                return _BlinkCurveTime;
            }
        }
        private static float ShakeCurveTime
        {
            get
            {
                // Same lazy caching as BlinkCurveTime, applied to the shake curve.
                if (_ShakeCurveTime != 0f)
                {
                    return _ShakeCurveTime;
                }
                var curve = UniSingleton<UGameConfig>.Instance.m_monserShakeCurve;
                if (curve.length > 0)
                {
                    _ShakeCurveTime = curve.keys[curve.length - 1].time;
                }
                else
                {
                    _ShakeCurveTime = 1.0f;
                }
                return _ShakeCurveTime;
            }
        }
        private static AnimationCurve BlinkCurve { get { return UniSingleton<UGameConfig>.Instance.m_monsterBlinkCurve; } }
        private static AnimationCurve ShakeCurve { get { return UniSingleton<UGameConfig>.Instance.m_monserShakeCurve; } }

        private static float ShakeTime { get { return UniSingleton<UGameConfig>.Instance.m_monsterShakeTime; } }
        private static float ShakePower { get { return UniSingleton<UGameConfig>.Instance.m_monsterShakePower; } }
        private static float BlinkTime { get { return UniSingleton<UGameConfig>.Instance.m_monsterBlinkTime; } }
        private static float BlinkPower { get { return UniSingleton<UGameConfig>.Instance.m_monsterBlinkPower; } }
        private static float FadeInTime { get { return UniSingleton<UGameConfig>.Instance.m_monsterFadeInTime; } }

        private static float _BlinkCurveTime = 0f;
        private static float _ShakeCurveTime = 0f;

        /// <summary>
        /// Counts down from FadeInTime in Update; DisableFading sets -1, which stops the fade.
        /// </summary>
        private float m_fadeTime = Monster.FadeInTime;
        /// <summary>
        /// Remaining blink time; a negative value means no blink is running. Blink sets it and
        /// Update counts it down.
        /// </summary>
        private float m_blinkTime = -1.0f;
        private List<Renderer> m_renderers = null;
        /// <summary>
        /// Static and shared by every monster; each write first fetches the target renderer's own
        /// block into it, so values from a previous renderer are replaced rather than mixed in.
        /// </summary>
        private static MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();

        /// <summary>
        /// Taken from the config's BornAnimation; when empty, SetupFSM starts the state machine in
        /// Idle.
        /// </summary>
        public string m_bornAnim = "";
        public ulong m_usercode;
        public bool m_playDeadAction = true;
        public MonsterType m_monsterType;
        /// <summary>
        /// Set in LoadSkin for bosses without forceshow whose config camera_sign is 1. It gates
        /// both the camera boss target in OnSkinChange and its clearing in Uninitialize.
        /// </summary>
        private bool needBossView = false;

        private byte _shaderType;

        /// <summary>
        /// 0 未知，1 老模型shader，2新模型shader
        /// </summary>
        public byte shaderType
        {
            get
            {
                // Detected from the first renderer's shared material: 2 when its shader name
                // contains Boss_Bumped_Specular, otherwise 1. It stays 0 while renderers or the
                // material are missing, so later reads check again.
                if (_shaderType == 0 && m_renderers != null && m_renderers.Count > 0 && m_renderers[0].sharedMaterial != null
                    && m_renderers[0].sharedMaterial.shader != null)
                {
                    _shaderType = 1;
                    if (m_renderers[0].sharedMaterial.shader.name.Contains("Boss_Bumped_Specular"))
                        _shaderType = 2;
                }
                return _shaderType;
            }
        }

        public static void PostLoadModelInit(Transform model)
        {
            // Static helper for a freshly loaded model; null is ignored.
            if (model != null)
            {
                UnityUtils.Reset(model);
                GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.Role, RoleModelComponents);
            }
        }

        protected override void OnSkinChange(int type, object param)
        {
            // refresh hints
            CopyHintPanel.Add(this);

            // A boss with the camera flag hands its skin root to the camera and skips base
            // handling. Player-like types run base handling, and all other types run neither.
            if(m_monsterType == MonsterType.Boss && needBossView)   // Boss
            {
                CameraControl camera = Scene.GetCameraControl();
                if (camera != null)
                {
                    camera.bossTrans = skin.root;
                }
            }
            else if(m_monsterType == MonsterType.AsPlayer || m_monsterType == MonsterType.WorldDefender)    // 模拟玩家
            {
                base.OnSkinChange(type, param);
            }
            // param is cast to SkinComponentsType only for add, remove and material changes; for
            // the pet-reborn VFX component, the effect scale is reapplied from the PetReborn prop.
            if(type == (int)SkinChangeType.Add || type == (int)SkinChangeType.Remove || type == (int)SkinChangeType.ChangeMaterial)
            {
                if((SkinComponentsType)param == SkinComponentsType.VFXPetRebornHit)
                {
                    Singleton<MAndPManager>.Instance.SetPetRebornEffectScale(this.id, this.props.GetBaseProp<int>(RolebaseAttribute.PetReborn), this.skin);
                }
            }
        }
		
        protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            EntitySkin skin = null;
            // Returns null when the info is not monster info or the config id is not found.
            RoleLoader.MonsterInitInfo initInfo = baseInfo as RoleLoader.MonsterInitInfo;

            if (initInfo != null)
            {
                var monster = Cfgmonster.GetFromDict((int)initInfo.m_id);

                if (monster != null)
                {
                    m_monsterType = (MonsterType)monster.MonsterType;
                    m_bornAnim = monster.BornAnimation;

                    Vector2 pos = new Vector2(initInfo.m_x, initInfo.m_z);

                    // Only bosses without forceshow go through the scene's NRP LOD init and can
                    // need the boss camera view.
                    if (m_monsterType == MonsterType.Boss && monster.forceshow == 0)
                    {
                        // NRP
                        this.scene.GetNRPRoleInitLOD(initInfo.m_code, pos);

                        needBossView = (monster.camera_sign == 1);
                    }
					
					if (m_monsterType == MonsterType.AsPlayer)
                    {
						Debug.LogError("MonsterID = " + initInfo.m_id.ToString() + "HP = " + initInfo.m_hpPer.ToString());
						// AsPlayer monsters take their display name from a locally stored
						// preference, overwriting the name carried in the init info.
						initInfo.m_name = PlayerPrefs.GetString("ArenaMonsterName");

						// Player-like types get a PlayerSkin so SyncInfo can set race, sex, career
						// and equipment on it; every other type gets a plain EntitySkin.
						skin = EntitySkinManager.Instance.NewEntitySkin<PlayerSkin>(entityId, LayerUtils.Role);
					}
                    else if(m_monsterType == MonsterType.WorldDefender)
                    {
                        skin = EntitySkinManager.Instance.NewEntitySkin<PlayerSkin>(entityId, LayerUtils.Role);
                    }
                    
                    else
                    {
                        skin = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(entityId, LayerUtils.Role);
                    }

                    skin.SetChangeCallback(OnSkinChange);
                }
            }

            return skin;
        }

        protected override bool InitializeCustom(EntityInitInfo baseInfo)
        {
            var initInfo = baseInfo as RoleLoader.MonsterInitInfo;

            base.InitializeCustom(baseInfo);
            
            // After base initialization, a command controller is created with this monster as its
            // own command translator.
            m_controller = new QActionCmdController(this);
            m_controller.SetActionCmdTranslator(this);
            this.m_blinkTime = -1.0f;
            // Starts hidden for VFX LOD; SyncInfo raises it to Default for bosses and forceshow
            // monsters.
            this.m_vfxLODLevel = VFXLODLevel.Hide;
            SyncInfo(initInfo);

            // enable fade
            if (m_monsterType != MonsterType.AsPlayer && m_monsterType != MonsterType.WorldDefender)
            {
                Transform trans = this.skin.GetSkin(SkinComponentsType.Body);

                m_renderers = RoleLoader.GetMainRenderers(trans);
            }
            ResetMaterials();
            // Begins fully transparent; the fade in Update then raises alpha to 1.
            SetAlpha(0.0f);

            InitFacing(initInfo);
            this.StartAssociatedLoad();

            return true;
        }

        private void InitFacing(RoleLoader.MonsterInitInfo initInfo)
        {
            // Play the born vfx or some thing
            var mapSetting = Cfgmapsetting.Get(m_scene.mapId);
            // On maps with a known map type, Planes or weapon-material maps also play the spawn
            // VFX; a zero m_quatW means face the local player, and any other value uses the packet
            // direction. On other maps, a zero m_quatW is replaced with a random yaw from 0 to 358
            // degrees, since the int Random.Range excludes its upper bound.
            if (mapSetting != null && mapSetting.GetMapType() != TMapType.NONE)
            {
                if (mapSetting.GetMapType() == TMapType.Planes || Singleton<Daily.DailyManager>.Instance.IsWeaponMaterialMap(mapSetting))
                {
                    Singleton<VFXManager>.Instance.PlayAt(VFX_SpawnInPlanes, transform.position, 0, null);
                }
                if (initInfo.m_quatW == 0)
                {
                    LocalPlayer localPlayer = scene.GetLocalPlayer();
                    if (localPlayer != null)
                    {
                        this.SetTargetPosition(localPlayer.position);
                    }
                }
                else
                {
                    this.SetDirection(initInfo.GetDirection());
                }
            }
            else
            {
                float yRotation = initInfo.m_quatW;
                if (yRotation == 0)
                {
                    yRotation = UnityEngine.Random.Range(0, 359);
                }
                this.SetDirection(RoleLoader.EntityInfo.GetDirection(yRotation));
            }
        }

        private void StartAssociatedLoad()
        {
            Cfgmonster data = Cfgmonster.GetFromDict(m_id);
            if (data == null)
 	            return;
            // Preloads only for config MonsterType 1. The first element of each MonsterExSkill
            // entry is the skill id, and that skill's prepare, missile and attack effects are
            // preloaded when they are named.
            if (data.MonsterType != 1)
            {
                return;
            }
            if (data.MonsterExSkill != null)
            {
                int numSkill = data.MonsterExSkill.Length;
                for (int i = 0; i < numSkill; ++i)
                {
                    int[] skillData = data.MonsterExSkill[i];
                    if (skillData != null && skillData.Length > 0)
                    {
                        Cfgskill skillSetting = Cfgskill.Get(skillData[0]);
                        if (skillSetting != null)
                        {
                            if (!string.IsNullOrEmpty(skillSetting.SkillPrepareSfx))
                                Singleton<VFXManager>.Instance.PreloadPrefab(skillSetting.SkillPrepareSfx, true);
                            if (!string.IsNullOrEmpty(skillSetting.SkillMissileSfx))
                                Singleton<VFXManager>.Instance.PreloadPrefab(skillSetting.SkillMissileSfx, true);
                            if (!string.IsNullOrEmpty(skillSetting.SkillAttackSfx))
                                Singleton<VFXManager>.Instance.PreloadPrefab(skillSetting.SkillAttackSfx, true);
                            if (!string.IsNullOrEmpty(skillSetting.SkillAttackSfx))
                                Singleton<VFXManager>.Instance.PreloadPrefab(skillSetting.SkillAttackSfx, true);
                        }
                    }
                }
            }
        }

        public int GetMapId()
        {
            // A nonzero plane id overrides the scene map id. Example: scene map 10 with PlaneID 0
            // gives 10; with PlaneID 25 it gives 25.
            int mapId = m_scene.mapId;
            if (props != null)
            {
                int planeId = props.GetBaseProp<int>(RolebaseAttribute.PlaneID);
                if (planeId != 0)
                {
                    mapId = planeId;
                }
            } 
            return mapId;
        }

        public void SyncMoveSpeedStatus(byte flag, float speed)
        {
            // Flag 0 moves the physics machine to OnGroundFly and flag 1 to OnGroundFly_Slow; any
            // other flag changes no state. In every case the speed is stored as the move-speed
            // prop.
            if (flag == 0)  // reset
            {
                this.pfsm.TryTransTo((uint)PhysicsState.OnGroundFly, speed);
            }
            else if (flag == 1)    // slow
            {
                this.pfsm.TryTransTo((uint)PhysicsState.OnGroundFly_Slow, speed);
            }
            props.SetBattleProp(AllBattleProp.PriProp_MoveSpeed, speed);
        }

        public void SyncInfo(RoleLoader.MonsterInitInfo initInfo)
        {
            // Set first because config lookups here, StartAssociatedLoad, id and DisplayRebornRing
            // all read it.
            m_id = (int)initInfo.m_id;
            
            var config = Cfgmonster.GetFromDict(m_id);
            if (config != null)
                m_monsterType = (MonsterType)(config.MonsterType);

            if (config != null)
            {
                this.bodyScale = config.ModelScal;
                this.m_logicBodyRadius = config.Radius;
                if (m_skin != null)
                    m_skin.ResetShadowSize();

                // Bosses and forceshow monsters get Default VFX LOD and are marked LOD-immutable,
                // replacing the Hide level set in InitializeCustom.
                if (m_monsterType == MonsterType.Boss || config.forceshow != 0)
                {
                    this.m_vfxLODLevel = VFXLODLevel.Default;
                    this.lodImmutable = true;
                }


                this.m_playDeadAction = (config.Isplaydeadaction == 1);
            }

            if (props != null)
            {
                // m_hpPer is written to both Hp and HpPerecnt. PetReborn is derived as level minus
                // one, so level 3 gives 2, which DisplayRebornRing uses as its scale and effect
                // index.
                props.SetBaseProp(RolebaseAttribute.Hp, (int)initInfo.m_hpPer);
                props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)initInfo.m_hpPer);
                props.SetBaseProp(RolebaseAttribute.RoleID, initInfo.m_id);
                props.SetBaseProp(RolebaseAttribute.Camp, initInfo.m_camp);
                props.SetBaseProp(RolebaseAttribute.PlaneID, initInfo.m_planeId);
                props.SetBaseProp(RolebaseAttribute.GroupID, initInfo.m_groupId);
                props.SetBaseProp(RolebaseAttribute.Name, initInfo.m_name);
                props.SetBaseProp(RolebaseAttribute.Level, initInfo.m_level);
                props.SetBaseProp(RolebaseAttribute.GuildID, initInfo.m_guildId);
                props.SetBaseProp(RolebaseAttribute.PetReborn, initInfo.m_level - 1);
                props.SetBattleProp(AllBattleProp.Attackspeed, initInfo.m_attackSpeed);
                props.EmitHpPerMesg(200);
                props.EmitHpMesg(int.MaxValue);
                props.id = initInfo.m_id;
            }

            // Buffs and movement state come straight from the packet.
            buffCache.InitCharacteBuffs(initInfo.m_buffs);

            SyncMoveSpeedStatus(initInfo.m_moveStatus, initInfo.m_speed);

            // AsPlayer dresses the PlayerSkin from the monster config: body as breastplate, then
            // head, weapon, and wing level as the wing entry.
            if (m_monsterType == MonsterType.AsPlayer)
            {
                props.SetBaseProp(RolebaseAttribute.Race, config.race);
                props.SetBaseProp(RolebaseAttribute.Sex, config.sex);
                props.SetBaseProp(RolebaseAttribute.Career, config.career);
                props.SetBaseProp(RolebaseAttribute.BaseHeadID, config.head);

                var playerSkin = skin as PlayerSkin;

                playerSkin.SetBaseInfo((Race)config.race, (Sex)config.sex, (Career)config.career);
                playerSkin.SetWeaponType(config.weapon);

                Equip(EquipmentDefine.EquipmentType.Breastplate, config.body);

                SetHead(config.head);

                Equip(EquipmentDefine.EquipmentType.Weapon, config.weapon);
                Equip(EquipmentDefine.EquipmentType.Wing, config.wingLv);
            }
            else if (m_monsterType == MonsterType.WorldDefender && Singleton<KingWarWorldPanelLogic>.Instance.m_marrorInfo != null)
            {
                GS2U_MarrorInfoAck marrorInfo = Singleton<KingWarWorldPanelLogic>.Instance.m_marrorInfo;

                props.SetBaseProp(RolebaseAttribute.Race, (int)marrorInfo.m_race);
                props.SetBaseProp(RolebaseAttribute.Sex, (int)marrorInfo.m_sex);
                props.SetBaseProp(RolebaseAttribute.Career, (int)marrorInfo.m_career);
                props.SetBaseProp(RolebaseAttribute.BaseHeadID, marrorInfo.m_head);

                var playerSkin = skin as PlayerSkin;

                playerSkin.SetBaseInfo((Race)marrorInfo.m_race, (Sex)marrorInfo.m_sex, (Career)marrorInfo.m_career);

                if(marrorInfo.m_equipIDList!=null && marrorInfo.m_equipIDList.Count >0)
                {
                    for (int index = 0; index < marrorInfo.m_equipIDList.Count; index++)
                    {
                        int equipId = (int)marrorInfo.m_equipIDList[index].m_equipID;
                        Cfgequipment equip = Cfgequipment.GetFromDict(equipId);

                        if(equip != null)
                        {
                            EquipmentDefine.EquipmentType type = (EquipmentDefine.EquipmentType)equip.Type;

                            if (type == EquipmentDefine.EquipmentType.Weapon || type == EquipmentDefine.EquipmentType.Breastplate)
                            {
                                Equip(type, equipId);
                            }
                        }
                        
                    }
                }

                Equip(EquipmentDefine.EquipmentType.Wing, marrorInfo.m_wingLevel);
                SetHead(marrorInfo.m_head);

                if (marrorInfo.m_fashionIDs != null && marrorInfo.m_fashionIDs.Count > 0)
                {
                    for (int index = 0; index < marrorInfo.m_fashionIDs.Count; index++)
                    {
                        int fashionID = (int)marrorInfo.m_fashionIDs[index];
                        Cfgfashion fashionEquip = Cfgfashion.Get(fashionID);

                        if (fashionEquip != null)
                        {

                            EquipmentDefine.FashionEquipType type = (EquipmentDefine.FashionEquipType)fashionEquip.SubType;

                            if (type == EquipmentDefine.FashionEquipType.Body || type == EquipmentDefine.FashionEquipType.Weapon || type == EquipmentDefine.FashionEquipType.Head)
                            {
                                EquipFashion(type, fashionEquip.Id);
                            }
                        }
                    }
                }
                CheckComponents();
            }
            else
            {
                // Plain monsters load a single body resource path taken from the init info.
                skin.SetSkinPath(SkinComponentsType.Body, initInfo.GetResourcePath());
            }
            // Passes the start position (m_x, m_z) and the target (m_targetx, m_targetz) from the
            // packet.
            NetCmd.InitStartPose(this, initInfo.m_x, initInfo.m_z, initInfo.m_targetx, initInfo.m_targetz);
        }

        // Alpha 渐变消融的材质设置
        public void ResetMaterials()
        {
            // Without renderers, as for player-like monsters, nothing is reset.
            if (this.m_renderers == null)
            {
                return;
            }

            // Type-2 materials keep their shader and only get dissolve reset. Others have their
            // shared material switched to the Bramero/Monster shader, then receive dissolve 0, a
            // white tint and alpha 0 through the property block.
            if (shaderType == 2)    // 新Shader
            {
                SetDissolvingTime(0);
                return;
            }
            for (int i = 0; i < m_renderers.Count; i++)
            {
                m_renderers[i].sharedMaterial.shader = Shader.Find("Bramero/Monster");
            }
            this.SetDissolvingTime(0.0f);
            this.SetColor(Vector3.one);
            this.SetAlpha(0.0f);
        }

        private void SetFloat(string key, float value)
        {
            if (m_renderers == null)
            {
                return;
            }
            for (int i = 0; i < m_renderers.Count; i++)
            {
                // Null entries are skipped.
                if (m_renderers[i] == null)
                {
                    continue;
                }
                m_renderers[i].GetPropertyBlock(propertyBlock);
                propertyBlock.SetFloat(key, value);
                m_renderers[i].SetPropertyBlock(propertyBlock);
            }
        }

        public void SetDissolvingTime(float time)
        {
            // Type-2 materials scale dissolve by 0.2, so time 1 writes 0.2; other materials write
            // the time unchanged.
            if (shaderType == 2)    // 新的Boss 材质
            {
                SetFloat("_Dissolve", time * 0.2f);
                return;
            }
            SetFloat("_Dissolve", time);
        }
        public void SetAlpha(float value)
        {
            if (m_renderers == null)
            {
                return;
            }
            for (int i = 0; i < m_renderers.Count; i++)
            {
                // Colour is read from the shared material rather than the property block, so the
                // tint written back carries the material's RGB with the new alpha.
                Color c = m_renderers[i].sharedMaterial.GetColor(ShaderPropId_TintColor);
                c.a = value;
                m_renderers[i].GetPropertyBlock(propertyBlock);

                propertyBlock.SetColor(ShaderPropId_TintColor, c);
                m_renderers[i].SetPropertyBlock(propertyBlock);
            }
        }
        public void SetColor(Vector3 color)
        {
            if (m_renderers == null)
            {
                return;
            }
            for (int i = 0; i < m_renderers.Count; i++)
            {
                // As in SetAlpha, the base colour comes from the shared material, so the written
                // tint has the material's alpha with the new RGB.
                Color c = m_renderers[i].sharedMaterial.GetColor(ShaderPropId_TintColor);
                c.r = color.x;
                c.g = color.y;
                c.b = color.z;
                m_renderers[i].GetPropertyBlock(propertyBlock);

                propertyBlock.SetColor(ShaderPropId_TintColor, c);
                
                m_renderers[i].SetPropertyBlock(propertyBlock);
            }
        }

        public void DisableFading()
        {
            // A negative fade time fails the range check in Update, so alpha stays at 1.
            this.m_fadeTime = -1.0f;
            SetAlpha(1.0f);
        }

        public void Blink()
        {
            // Restarts the countdown and applies the curve value at time 0 immediately; unlike
            // Update, this first value is not multiplied by BlinkPower.
            this.m_blinkTime = Monster.BlinkTime;
            float blinkValue = Monster.BlinkCurve.Evaluate(0.0f);
            SetColor(Vector3.one * (blinkValue));
        }

        public int id 
        {
            get
            {
                return m_id;
            }
        }
        /// <summary>
        /// Config id set in SyncInfo and exposed through id.
        /// </summary>
        protected int m_id;
        
        public void ActDyingAction(float deltaTime)
        {
            if (m_beatbacker != null)
            {
                m_beatbacker.RnnHitAway(deltaTime, this);
            }
        }

        private Beatbacker m_beatbacker;
        public void InitDyingAction()
        {
            // Reuses any existing Beatbacker and resets its hit-back flag. Dying data is set up
            // only when there is a death detail, a scene and a nonzero killer code.
            m_beatbacker = m_beatbacker ?? new Beatbacker();
            m_beatbacker.hitingBack = false;

            if (m_deadDetail != null && scene != null)
            {
                ulong killMasterId = m_deadDetail.m_killerCode;
                if (killMasterId != 0)
                {
                    m_beatbacker.InitDyingData(scene, killMasterId, m_id, (int)m_deadDetail.m_killerSkillID, this.position2d, this.position);
                }
            }
        }

        public void DisplayRebornRing()
        {
            var rb = this.props.GetBaseProp<int>(RolebaseAttribute.PetReborn);
            if (this.skin != null)
            {
                Cfgpet pet = Cfgpet.GetPetByMonsterID(id);
                // Needs a pet config for this monster id and a nonzero reborn count. Scale is the
                // pet model scale times reborn_scale[rb-1], and the effect path appends _rb; for
                // example, rb 2 uses reborn_scale[1] and suffix _2.
                if (pet == null || rb == 0)
                    return;
                this.bodyScale = pet.PetModelScale * (rb == 0 ? 0 : pet.reborn_scale[rb - 1]);
                this.skin.SetSkinPath(this.skin.GetSkinComponentsTypeBySlot((Slot)pet.reborn_effect_bone), "VFX/" + pet.reborn_effect + "_" + rb);
            }
        }

        protected override void OnBattlePropertyChanged(AllBattleProp type, float value)
        {
            if (type == AllBattleProp.PriProp_MoveSpeed)
            {
                // Rotation speed scales with move speed relative to BaseMoveSpeed, and a
                // non-positive speed counts as base. Example: speed 3 gives 1.5 times
                // BaseRotationSpeed. All other properties go to base handling.
                if (value <= 0)
                {
                    value = BaseMoveSpeed;
                }
                this.SetRotationSpeed(value / BaseMoveSpeed * BaseRotationSpeed);
            }
            else
            {
                base.OnBattlePropertyChanged (type, value);
            }
        }

        public override void Uninitialize()
        {
            // Clears the boss camera view only under the same Boss and needBossView test that set
            // it in OnSkinChange.
            if (m_monsterType == MonsterType.Boss && needBossView)
            {
                CameraControl camera = Scene.GetCameraControl();
                if (camera != null)
                {
                    camera.ClearBossView();
                }
            }

            base.Uninitialize();
        }
        public override bool SelfLODUpdateEnabled()
        {
            // LOD self-updates stop once the monster is dead.
            return !this.IsDead();
        }

        public override void ReflushSelfLODLevel()
        {
            scene.GetLocalPlayer();
        }

        protected override void OnSelect()
        {
            // Ring size is the body radius (1 if there is no body) times the root's world x-scale.
            // The VFX id is kept in a static on PlayerController so OnDeselect can stop it.
            float r = (this.m_skin.body == null ? 1f : this.m_skin.body.radius);
            float sc = this.m_skin.root.lossyScale.x;
            PlayerController.selectedVfxId = this.vfxPlayer.Play("other/vfx_26_3", true, null, null, LayerUtils.SceneObject, 1f, r * sc);
            
            MainPanel.SetTargetHead(this);
            Game.Sig.player.emit_PlayerTargetChanged(this.code);
        }

        protected override void OnDeselect()
        {
            this.vfxPlayer.Stop(PlayerController.selectedVfxId);
            var player = this.scene.GetLocalPlayerController() as PlayerController;
            if (player != null)
            {
                var blackboard = player.blackboard;
                // Clears the target head and broadcasts 0 only if the blackboard still selects
                // this monster, leaving any other selected target untouched.
                if (blackboard.selectCode == this.code)
                {
                    MainPanel.SetTargetHead(null);
                    Game.Sig.player.emit_PlayerTargetChanged(0);
                }
            }
        }

        //***************************
        // FSM
        protected override bool SetupFSM()
        {
            m_controller = null;
            m_physicsState.AddState(new PhxState_OnGround(this));
            m_physicsState.SetDefaultStateId(PhysicsState.OnGround);
            m_physicsState.Init(null);

            ResetDirection();

            m_fsm = new EntityFSM(this);
            m_fsm.AddState(new Born());
            m_fsm.AddState(new MonsterFSM.Idle());
            m_fsm.AddState(new Wait());
            m_fsm.AddState(new MonsterFSM.Move());
            m_fsm.AddState(new BeAttacked());
            m_fsm.AddState(new Casting());
            m_fsm.AddState(new UseSkill());
            m_fsm.AddState(new MonsterFSM.Dead());
            m_fsm.AddState(new OutControl());
            m_fsm.AddState(new Prepare());
            m_fsm.AddState(new AnimPlay());
            m_fsm.AddState(new ComboCheck());
            m_fsm.AddState(new MonsterFSM.Sleep());
            
            // Monsters without a born animation start in Idle; others start at _Begin.
            m_fsm.SetDefaultStateId(string.IsNullOrEmpty(this.m_bornAnim) ? EntityState.Idle : EntityState._Begin);
            m_fsm.Init(this);
            return true;
        }

        public override float GetMinAttackIntervalTime(float skillGlobalCD)
        {
            float attackSpeed = this.props.GetBattleProp (AllBattleProp.Attackspeed);
            // Attack speed below -1 counts as 0, and a non-positive global cooldown gives 0.
            // Example: cooldown 2 with attack speed 0.5 gives 2 / 1.5 ≈ 1.33.
            if(attackSpeed < -1)
                attackSpeed = 0;
            float baseTime = (skillGlobalCD > 0) ? skillGlobalCD : 0;
            return baseTime / (1.0f + attackSpeed);
        }

        public override void OnBeAttackedResponse (uint flags)
        {
            // Every hit restarts the blink before base handling runs.
            this.Blink ();
            base.OnBeAttackedResponse (flags);
        }


        //***************************
        // Update
        public override void Update(float elapsedTime)
        {
            // The fade runs only while m_fadeTime is within [0, FadeInTime], and each step is
            // clamped to 0.1s, so one long frame advances it at most that much. Example:
            // FadeInTime 1 with 0.25 remaining gives alpha 0.75.
            if (m_fadeTime >= 0.0f 
                && m_fadeTime <= Monster.FadeInTime)
            {
                float deltaTime = Mathf.Clamp(elapsedTime, 0.0f, 0.1f);
                m_fadeTime -= deltaTime;
                if (m_fadeTime < 0.0f)
                {
                    SetAlpha(1.0f);
                }
                else
                {
                    SetAlpha(Mathf.Clamp01(1.0f - m_fadeTime / Monster.FadeInTime));
                }
            }

            if (m_blinkTime >= 0.0f)
            {
                // t runs from 0 to 1 as m_blinkTime counts down from BlinkTime, and is mapped onto
                // the curve's full length and scaled by BlinkPower. Example: BlinkTime 0.4 with
                // 0.1 remaining gives t 0.75. Unlike the fade, the countdown step is unclamped,
                // and at or below 0 the tint returns to white.
                float t = Mathf.Clamp((Monster.BlinkTime - m_blinkTime), 0.0f, Monster.BlinkTime) / Monster.BlinkTime;
                
               float blinkValue = Monster.BlinkCurve.Evaluate(t * Monster.BlinkCurveTime) * Monster.BlinkPower;
               SetColor(Vector3.one * (blinkValue));
               m_blinkTime -= elapsedTime;
                if (m_blinkTime <= 0.0f)
                {
                    SetColor(Vector3.one);
                }
            }
            base.Update(elapsedTime);
        }

        public override void OnHandleDeadMessage(GS2U_Dead msg)
        {
            base.OnHandleDeadMessage(msg);

            // Dead monsters are removed from the copy hint panel, undoing the Add done in
            // OnSkinChange.
            CopyHintPanel.Remove(this);
        }
    }
}
