/*
 * Keeps one lazily created registry that maps UIScene types to factory delegates, and caches the
 * scenes those factories build in a fixed set of groups. The first read of sharedInstance runs the
 * constructor, which builds the groups, and then fills the registry through SharedInitialize. The
 * Get methods look in the requested group first. They call a registered factory only when nothing
 * usable is cached, and store the new scene under the same group and index. Close and Destroy
 * calls go to the groups, either to all of them or to one chosen by GroupId, while registrations
 * can be removed or cleared at any time.
 */
using System;
using System.Collections.Generic;
using Common;
using PelroTo;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// GlobalUI是单例类
    /// </summary>
    public class GlobalUI
    {
        public enum ChainId
        {
           Default,
           ControlPad,
        }
        /// <summary>
        /// Each value below Max is used directly as an index into m_groups, so Default is 0 and
        /// Login is 1, which gives two groups; a value added before Max grows the array without
        /// other changes.
        /// </summary>
        public enum GroupId
        {
            /// <summary>
            /// 常规
            /// </summary>
            Default,

            Login,

            /// <summary>
            /// 枚举的最大值，GlobalUI内部使用，请勿手动引用
            /// </summary>
            Max
        }

        /// <summary>
        /// 单例
        /// </summary>
        private static GlobalUI m_sharedInstance;
        public static GlobalUI sharedInstance
        {
            get
            {
                if (m_sharedInstance == null)
                {
                    m_sharedInstance = new GlobalUI ();
                    // SharedInitialize runs only after the constructor has filled m_groups, so the
                    // instance is complete before the getter returns it; later reads skip this
                    // branch and get the same object.
                    m_sharedInstance.SharedInitialize ();
                }
                return m_sharedInstance;
            }    
        }

        /// <summary>
        /// 已经注册的窗口
        /// </summary>
        Dictionary<Type, Func<UIScene>> m_registeredUI = new Dictionary<Type, Func<UIScene>> ();

        /// <summary>
        /// 窗口组
        /// </summary>
        private UIGroup[] m_groups = new UIGroup[(int)GroupId.Max];

        /// <summary>
        /// Fills every slot of m_groups, whose length is GroupId.Max, so the group methods below
        /// never meet a null group.
        /// </summary>
        private GlobalUI()
        {
            for (int i = 0; i < m_groups.Length; i++)
            {
                m_groups[i] = new UIGroup();
            }
        }

        /// <summary>
        /// Visits the groups in index order and passes playAnime to each; CloseAll is the only way
        /// to close without animation, since CloseGroup always passes true.
        /// </summary>
        public void CloseAll(bool playAnime = true)
        {
            for (int i = 0; i < m_groups.Length; i++)
            {
                m_groups[i].CloseAll(playAnime);
            }
        }

        /// <summary>
        /// Destroys the scenes in every group but leaves the factory registry alone, so a later Get
        /// can build each scene again.
        /// </summary>
        public void DestroyAll()
        {
            for (int i = 0; i < m_groups.Length; i++)
            {
                m_groups[i].DestroyAll();
            }
        }

        /// <summary>
        /// The group value is an array index, so GroupId.Max, or any value past it, falls outside
        /// m_groups.
        /// </summary>
        public void CloseGroup(GroupId group = GroupId.Default)
        {
            m_groups[(int)group].CloseAll(true);
        }

        /// <summary>
        /// Destroys only the chosen group's scenes; the other groups and the registered factories
        /// stay as they are.
        /// </summary>
        public void DestroyGroup(GroupId group = GroupId.Default)
        {
            m_groups[(int)group].DestroyAll();
        }

        /// <summary>
        /// 不允许访问被销毁的UIScene, 返回的一定是存活的UIScene
        /// </summary>
        /// <param name="fullTypeName">类名</param>
        /// <param name="index">索引</param>
        public UIScene Get(string fullTypeName, GroupId group = GroupId.Default, int index = 0)
        {
            // A cached scene found by full type name and index in the chosen group is returned as
            // is, and no factory runs.
            var target = m_groups[(int)group].Get(fullTypeName, index);
            if (target != null)
            {
                return target;
            }
            Type type = null;
            // Only on a cache miss is the name turned into a Type, and that Type then keys the
            // factory lookup in GetCtor.
            TypeHelper.TryFindType(fullTypeName, out type);
            Func<UIScene> ctor = GetCtor(type);

            // A type with no registered factory gives null, and the group is left unchanged.
            if (ctor == null)
            {
                return null;
            }
            target = ctor.Invoke();
            // The new scene is cached only when its runtime type is exactly the resolved type, so
            // a factory result of a subclass or of another type is not stored; such a result goes
            // to UIManager.DestroyScene instead.
            if (target != null && type == target.GetType())
            {
                m_groups[(int)group].Add(type, target, index);
            }
            else
            {
                UIManager.Instance.DestroyScene(target);
            }
            return target;
        }

        /// <summary>
        /// Reads the group's entry for T at index and never calls a factory, so it gives null until
        /// that scene has been built in that group.
        /// </summary>
        public T TryGet<T>(GroupId group = GroupId.Default, int index = 0) where T : UIScene
        {
            return m_groups[(int)group].Get<T>(index);
        }

        /// <summary>
        /// 不允许访问被销毁的UIScene, 返回的一定是存活的UIScene
        /// </summary>
        /// <param name="index">索引</param>
        public T Get<T>(GroupId group = GroupId.Default, int index = 0) where T : UIScene 
        {
            // 从容器中查找
            T target = m_groups[(int)group].Get<T>(index);
            // A cached entry counts as alive only when it and its gameObject exist and the object
            // is not on LayerUtils.Destroyed; in any other case a new scene is built and added.
            if (target != null && target.gameObject != null && target.gameObject.layer != LayerUtils.Destroyed)
            {
                return target;
            }

            // 找不到，创建
            var ctor = GetCtor(typeof(T));
            if (ctor == null)
            {
                return null;
            }

            var scene = ctor.Invoke();
            target = scene as T;
            // The `as T` check accepts T or any subclass, which is looser than the exact-type
            // check in the string overload; a result that is not a T is destroyed, and the final
            // `as T` then returns null.
            if(target != null)
            {
                // The scene is stored under typeof(T) at the given index, so the next Get<T> with
                // the same group and index finds it instead of building another.
                m_groups[(int)group].Add(typeof(T), scene, index);
            }
            else
            {
                UIManager.Instance.DestroyScene(scene);
            }

            return scene as T;
        }

        /// <summary>
        /// 注册新的UIScene
        /// </summary>
        public bool RegisterUI(Type type, Func<UIScene> ctor)
        {
            Func<UIScene> _ctor = null;
            // The first registration for a type wins: a null factory or an existing key returns
            // false and keeps the stored factory.
            if (ctor == null || m_registeredUI.TryGetValue(type, out _ctor))
            {
                return false;
            }
            m_registeredUI.Add(type, ctor);
            return true;
        }

        public bool RegisterUI<T>(Func<T> ctor) where T : UIScene
        {
            Func<UIScene> _ctor = null;
            if (ctor == null || m_registeredUI.TryGetValue(typeof(T), out _ctor))
            {
                return false;
            }
            // The typed factory is wrapped in a lambda that casts its T result to UIScene, so both
            // overloads store the same delegate type, and GetCtor treats them alike.
            m_registeredUI.Add(typeof(T), () => (UIScene)ctor());
            return true;
        }

        /// <summary>
        /// Returns the factory stored for exactly this type, or null when there is none; RegisterUI
        /// refuses null factories, so a null entry cannot come from it.
        /// </summary>
        public Func<UIScene> GetCtor(Type type)
        {
            Func<UIScene> ctor = null;
            if (m_registeredUI.TryGetValue(type, out ctor) && ctor != null)
            {
                return ctor;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Removes only the factory and returns false when T was not registered; scenes already
        /// cached in the groups can still be returned by Get.
        /// </summary>
        public bool UnregisterUI<T>()
        {
            return m_registeredUI.Remove(typeof(T));
        }

        /// <summary>
        /// After this, every Get that misses its group cache returns null until factories are
        /// registered again.
        /// </summary>
        public void UnregisterAll()
        {
            m_registeredUI.Clear();
        }

       
        /// <summary>
        /// 多玩家模式和单玩家模式共用的窗口
        /// </summary>
        public void SharedInitialize()
        {
            // Each registration takes its key from the type argument inferred for OpenScene, so
            // the panel class is the key. The lambda, and with it OpenScene and its resource path,
            // runs only when Get finds no usable cached scene. Because duplicates are refused,
            // calling this method again adds nothing.
            RegisterUI(() => UIManager.Instance.OpenScene<MainPanel>("UI/Panel/MainPanel/MainPanel", false, true));
            RegisterUI(() => UIManager.Instance.OpenScene<NewBadgeItemPanel>("UI/Panel/AchievementPanel/NewBadgeItemPanel", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<AchievementPanel>("UI/Panel/AchievementPanel/AchievementPanel", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<NewAchievementPanel>("UI/Panel/AchievementPanel/NewAchievementPanel", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<BadgeObjectPanel>("UI/Panel/AchievementPanel/BadgeObjectPanel", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<NewNpcDialoguePanel>("UI/Panel/NpcDialogue/NewNpcDialoguePanel", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<NpcShowOnePanel>("UI/Panel/NpcDialogue/NpcShowOnePanel",false,true));
            RegisterUI(() => UIManager.Instance.OpenScene<NpcShowTwoPanel>("UI/Panel/NpcDialogue/NpcShowTwoPanel", true, true));


            RegisterUI(() => UIManager.Instance.OpenScene<NPCShopPanel>("UI/Panel/NPCShopPanel/NPCShopPanel",true,true));
            RegisterUI(() => UIManager.Instance.OpenScene<ResExchangePanel>("UI/Panel/ResExchangePanel/ResExchangePanel", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<ProgressBarPanel>("UI/Panel/UIToos/ProgressBarPanel", false, true));
			RegisterUI(() => UIManager.Instance.OpenScene<MainMenuPanel>("UI/Panel/MainMenuPanel/MainMenuPanel", false, true));
			RegisterUI(() => UIManager.Instance.OpenScene<WorldMap>("UI/Panel/WorldMapPanle/WorldMapPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<ImprovePanel>("UI/Panel/ImproveEquipPanel/ImproveEquipPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<MarqueePanel>("UI/Panel/UIToos/MarqueePanel", false, true));
            RegisterUI(() => UIManager.Instance.OpenScene<CameraSetting>("UI/Panel/CameraSettingPanel/CameraSettingPanel", false, true));
            RegisterUI(() => UIManager.Instance.OpenScene<MailPanel>("UI/Panel/MailPanel/MailPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<FixedEquipExchangePanel>("UI/Panel/FixedEquipExchange/FixedEquipExchangePanel", true, true));
			// CountDownPanel and GuardSkyCityPanel share one resource path, but they are separate
			// keys, so each has its own factory and its own cached scene.
			RegisterUI(() => UIManager.Instance.OpenScene<CountDownPanel>("UI/Panel/DuelPanel/DuelPanel", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<GuardSkyCityPanel>("UI/Panel/DuelPanel/DuelPanel", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<LuckyCoinPanel>("UI/Panel/LuckyCoinPanel/LuckyCoinPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<PersonalityPanel>("UI/Panel/PersonalityPanel/PersonalityPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<DarkLandSideTipPanel>("UI/Panel/DarkLand/DarkLandSideTip", false, true));
			RegisterUI(() => UIManager.Instance.OpenScene<PetRoundBattleResultPanel>("UI/Panel/PetRoundBattleResult/PetRoundBattleResultPanel", true, true));

			
            RegisterUI(() => UIManager.Instance.OpenScene<ResolvePanel>("UI/Panel/EquipExchange/ResolvePanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<LogoTexAnimation>("UI/Skin/LogoTexAnimation", false, true));
			RegisterUI(() => UIManager.Instance.OpenScene<GameSetting>("UI/Panel/GameSettingPanel/GameSettingPanel", true, false));
			// The global:: prefix makes HUDSys resolve from the root namespace and not from inside
			// Game.
			RegisterUI(() => UIManager.Instance.OpenScene<global::HUDSys.HUDPanel>("UI/Panel/HUD/HUDPanel", false, true));
			RegisterUI(() => UIManager.Instance.OpenScene<AutoUseItemPanel>("UI/Panel/RolePackagePanel/AutoUseItemPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<RPAttribute>("UI/Panel/CharacterAttributePanel/RemotePlayerAttribute", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<LoadingPanel>("UI/Panel/LoginProccessPanel/LoadingPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<CopyResultPanel>("UI/Panel/Copy/CopyResultPanel", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<CopyClearPanel>("UI/Panel/Copy/CopyClearPanel", true, true));		
            RegisterUI(() => UIManager.Instance.OpenScene<Guide.NewSystemGuidePanel>("UI/Panel/Guide/NewSystemGuidePanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<UpdatingPanel>("Default/UI/LoadingPage/UpdatingPanel", false, true));
			RegisterUI(() => UIManager.Instance.OpenScene<Guide.EquipmentGuidePanel>("UI/Panel/Guide/EquipmentGuidePanel", false, true));
			RegisterUI(() => UIManager.Instance.OpenScene<StartGameNoticePanel>("UI/Panel/LoginProccessPanel/StartGameNoticePanel", false, true));
			RegisterUI(() => UIManager.Instance.OpenScene<NoticePanel>("UI/Panel/NoticePanel/NoticePanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<ActivationCodeInputPanel>("UI/Panel/NoticePanel/ActivationCodeInputPanel", false, true));
			RegisterUI(() => UIManager.Instance.OpenScene<LoginPanel>("UI/Panel/LoginProccessPanel/LoginPanel", false, true));
			RegisterUI(() => UIManager.Instance.OpenScene<ItemTips>("UI/Panel/UIToos/ItemTipsPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<FurnitureTips>("UI/Panel/UIToos/FurnitureTipsPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<DescribeTips>("UI/Panel/UIToos/MiniTips", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<EquipTips>("UI/Panel/UIToos/EquipTipsPanel", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<FashionTips>("UI/Panel/UIToos/FashionTipsPanel", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<RuneTips>("UI/Panel/UIToos/RuneTipsPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<HelpPanel>("UI/Panel/UIToos/HelpPanel", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<RoleLookInfo>("UI/Panel/HeadPanel/RoleLookInfo", true, true));  
			RegisterUI(() => UIManager.Instance.OpenScene<EquipSelectPanel>("UI/Panel/ImproveEquipPanel/EquipSelectPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<Welfare.WelfarePanel>("UI/Panel/WelfarePanel/WelfarePanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<ManualSelectionPanel>("UI/Panel/ManualSelectionPanel/ManualSelectionPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<Treasure.TreasurePanel>("UI/Panel/Treasure/TreasurePanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<Daily.BattlePanel>("UI/Panel/Daily/BattlePanel", false, true));
            RegisterUI(() => UIManager.Instance.OpenScene<RiftPromptPanel>("UI/Panel/Daily/RiftPromptPanel", false, true));
            RegisterUI(() => UIManager.Instance.OpenScene<Daily.BattleRankPanel>("UI/Panel/Daily/BattleRankPanel", false, true));
			RegisterUI(() => UIManager.Instance.OpenScene<TransformPanel>("UI/Panel/Transform/TransformPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<ArenaChallengingPanel>("UI/Panel/ArenaPanel/ArenaChallengingPanel", false, true));
			RegisterUI(() => UIManager.Instance.OpenScene<WeaponImprovePanel>("UI/Panel/WeaponImprovePanel/WeaponImprovePanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<PetRoundBattlePanel>("UI/Panel/PetRoundBattlePanel/PetRoundBattlePanel", false, true));
			RegisterUI(() => UIManager.Instance.OpenScene<EscortPanel>("UI/Panel/EscortPanel/EscortPanel",true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<ReconnectTipsPanel>("UI/Panel/ReconnectTipsPanel/ReconnectTipsPanel",false,true));
			RegisterUI(() => UIManager.Instance.OpenScene<PlunderPanel>("UI/Panel/EscortPanel/PlunderPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<SlaveDrawPanel>("UI/Panel/SlaveDrawPanel/SlaveDrawPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<ForServantsPanel>("UI/Panel/ForServantsPanel/ForServantsPanel", true, true));
			RegisterUI(() => UIManager.Instance.OpenScene<SelectBtnPanel>("UI/Panel/SelectBtnPanel/SelectBtnPanel", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<WingPanel>("UI/Panel/wing/WingPanel", true, true));

            RegisterUI(() => UIManager.Instance.OpenScene<CrossServerStagePanel>("UI/Panel/Daily/CrossServerStagePanel", false, true));
            RegisterUI(() => UIManager.Instance.OpenScene<CrossServerRankPanel>("UI/Panel/Daily/CrossServerRankPanel", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<CrossServerExploitPanel>("UI/Panel/Daily/CrossServerExploitPanel", true, true));
            RegisterUI(() => UIManager.Instance.OpenScene<CrossServerBattleTipsPanel>("UI/Panel/Daily/CrossServerBattleTipsPanel", true, true));
		}
                
     }
}
