/*
 * Hosts the HUD as a UI scene. A static accessor finds or opens the panel through UIManager and
 * records it so ShutDownPanel can close it later. When its resources load, it creates the
 * warehouse, base, scheme and combat-UI modules and works out a width and height in UI-root units
 * from the panel's view aspect. OnUpdate advances DialogueManager, and LateUpdate refreshes
 * HUDManager, HUDWarehouse and HUDCombatUIMgr. Through the explicit IHUDUIModule interface it
 * hands out four named child nodes, each looked up once and cached, along with the computed size,
 * and lets callers hide or show the two display nodes together.
 */
using Common;
using UnityEngine;

namespace HUDSys
{
    /// <summary>
    /// HUD面板
    /// </summary>
    internal class HUDPanel : UIScene, IHUDUIModule
    {
        /// <summary>
        /// 2016/4/21:请使用帧率为30的数值，谢谢
        /// </summary>
        private float mFixedUpdateCount = 1;
        private float mFixedUpdateCountVar;
        private float mWidth;
        private float mHeight;


        /// <summary>
        /// Cached child transforms behind the IHUDUIModule node properties; they stay null until
        /// first requested.
        /// </summary>
        Transform mUINodeCache;
        Transform mUINodeRemovableShow;
        Transform mUINodeImmovableShow;
        Transform mUINodeTemplateLib;

        /// <summary>
        /// Holds the panel last returned by Instance or GetIns, and is what ShutDownPanel closes.
        /// While neither accessor has run it stays null, and ShutDownPanel then does nothing.
        /// </summary>
        private static HUDPanel mInstance = null;

        [SerializeField]
        public AnimationCurve mAC;

        //============================ Visitor ===============================


        public static IHUDUIModule Instance()
        {
            // Reuses an open HUDPanel scene if UIManager has one and re-activates its GameObject
            // in case it was hidden; otherwise it opens the panel from its prefab path.
            HUDPanel hudPanel = UIManager.Instance.FindUISceneByType<HUDPanel>();
            if (hudPanel == null)
                hudPanel = UIManager.Instance.OpenScene<HUDPanel>("UI/Panel/HUD/HUDPanel");
            else
                hudPanel.gameObject.SetActive(true);

            mInstance = hudPanel;

            return hudPanel;
        }

        /// <summary>
        /// Does the same lookup-or-open as Instance but returns the concrete HUDPanel type rather
        /// than the interface.
        /// </summary>
        public static HUDPanel GetIns()
        {
            HUDPanel chatManagerCommonPanel = UIManager.Instance.FindUISceneByType<HUDPanel>();
            if (chatManagerCommonPanel == null)
                chatManagerCommonPanel = UIManager.Instance.OpenScene<HUDPanel>("UI/Panel/HUD/HUDPanel");
            else
                chatManagerCommonPanel.gameObject.SetActive(true);

            mInstance = chatManagerCommonPanel;

            return chatManagerCommonPanel;
        }

        //=====================================================================

        public static void ShutDownPanel()
        {
            if (mInstance != null)
            {
                UIManager.Instance.CloseScene(mInstance);
            }
        }
        //=====================================================================

        protected override void OnUIResLoaded()
        {
            //模块初始化
            ModuleLoad();
            // The view size comes from the nearest UIPanel at or above the root transform.
            // ModuleLoad has already run at this point, so the modules exist even if this lookup
            // fails.
            Vector2 viewSize = rootTransform.GetComponentInParent<UIPanel>().GetViewSize();

            var root = UIManager.Instance.root.GetComponent<UIRoot>();
            mHeight = root.manualHeight;
            // Width keeps the view's aspect ratio at the UIRoot manual height. For example, a
            // manualHeight of 720 and a 1920x1080 view give 720 * 1.777… = 1279.99…, which the int
            // cast truncates to 1279.
            mWidth = (int)(mHeight * (viewSize.x / viewSize.y));
        }

        protected override void OnStart()
        {

        }

        protected override void OnPreDestroy()
        {

        }

        /// <summary>
        /// Drives DialogueManager's per-scene update from this panel; when no manager exists,
        /// nothing is updated.
        /// </summary>
        public override void OnUpdate()
        {
            if (DialogueManager.Instance != null)
            {
                DialogueManager.Instance.Update();
            }
        }

        /// <summary>
        /// Unity calls this after every Update of the frame, so the three refreshes see whatever
        /// state that frame's updates left.
        /// </summary>
        void LateUpdate()
        {
            HUDManager.Instance.Refrash();
            HUDWarehouse.Instance.Refrash();
            HUDCombatUIMgr.Instance.Refrash();
        }

        //模块初始化
        void ModuleLoad()
        {
            // HUDUnit constructors borrow their GameObjects from HUDWarehouse.Instance, so the
            // warehouse has to be created before any unit is built.
            HUDWarehouse.Create();
            HUDBase.Create();
            HUDSchemeManager.Create();
            HUDCombatUIMgr.Create();
        }
        //模块还原
        void ModuleUnLoad()
        {
            // Tears the modules down in the same order ModuleLoad created them.
            HUDWarehouse.Destroy();
            HUDBase.Destroy();
            HUDSchemeManager.Destroy();
            HUDCombatUIMgr.Destroy();
        }


        /// <summary>
        /// FindChild runs only while the cached field is null, so a missing child is searched for
        /// again on every access. The other three node properties work the same way.
        /// </summary>
        Transform IHUDUIModule.UINodeCache
        {
            get
            {
                if (mUINodeCache == null)
                    mUINodeCache = _rootTransform.FindChild("Cache");
                return mUINodeCache;
            }
        }

        Transform IHUDUIModule.UINodeRemovableShow
        {
            get
            {
                if (mUINodeRemovableShow == null)
                    mUINodeRemovableShow = _rootTransform.FindChild("RemovableShow");
                return mUINodeRemovableShow;
            }
        }

        Transform IHUDUIModule.UINodeImmovableShow
        {
            get
            {
                if (mUINodeImmovableShow == null)
                    mUINodeImmovableShow = _rootTransform.FindChild("ImmovableShow");
                return mUINodeImmovableShow;
            }
        }

        Transform IHUDUIModule.UINodeTemplateLib
        {
            get
            {
                if (mUINodeTemplateLib == null)
                    mUINodeTemplateLib = _rootTransform.FindChild("TemplateLib");
                return mUINodeTemplateLib;
            }
        }

        /// <summary>
        /// Width and Height read 0 until OnUIResLoaded has computed them.
        /// </summary>
        float IHUDUIModule.Width
        {
            get { return mWidth; }
        }

        float IHUDUIModule.Height
        {
            get { return mHeight; }
        }

        /// <summary>
        /// Passing true hides both display nodes and false shows them; Cache and TemplateLib are
        /// left as they are.
        /// </summary>
        void IHUDUIModule.ShutDown(bool value)
        {
            IHUDUIModule module = this;

            if (module.UINodeImmovableShow != null)
            {
                module.UINodeImmovableShow.gameObject.SetActive(!value);
            }
            if (module.UINodeRemovableShow != null)
            {
                module.UINodeRemovableShow.gameObject.SetActive(!value);
            }
        }
    }
}
