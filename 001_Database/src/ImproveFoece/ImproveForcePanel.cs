/*
 * Runs the full-screen panel with three pages, switched by toggles, and shows the player's
 * fighting force. Open checks that the menu is active, stores the requested page in the static
 * m_openType, and then opens the scene or reactivates it. OnUIResLoaded wires up the parts,
 * subscribes to the signals, hides the GetMaterial toggle when no source is active, and selects
 * the stored page. Page components are attached the first time their toggle is clicked.
 * OpenOtherPanel jumps to another menu and records that menu's panel name. When a panel with that
 * name closes, OnClosePanel shows this panel again and refreshes its pages. The static thisPanel
 * links the static methods to the live instance.
 */
using System;
using UnityEngine;
using Database;
using Common;
using Locale;
using Game;
namespace ImproveFoece
{
    public class ImproveForcePanel : MaximizeBasePanel
    {
        private string forceDesc;
        /// <summary>
        /// Set in OnUIResLoaded and cleared in OnPreDestroy. While it is null, OpenOtherPanel
        /// records nothing.
        /// </summary>
        private static ImproveForcePanel thisPanel;
        private Transform offsetTrs;
        private UIArrayTexture m_forceLab;
        #region 变量
        /// <summary>
        /// Member names must match the toggle children under m_mainToggleList, because SetOpenType
        /// finds the toggle by m_openType.ToString().
        /// </summary>
        public enum PageType
        {
            BeStrong,
            GetMaterial,
            GetExp,
        }
        
        #endregion
        #region BaseUIView接口
        /// <summary>
        /// Returns null without changing m_openType when the menu is inactive. m_openType is set
        /// before the scene opens because OnUIResLoaded reads it. An existing panel is only
        /// reactivated here; this method does not select a page again.
        /// </summary>
        public static ImproveForcePanel Open(PageType type)
        {
            if (!MainMenuPanel.IsMenuActive(TMenuType.ImproveForcePanel))
            {
                return null;
            }
            m_openType = type;
            ImproveForcePanel panel = UIManager.Instance.FindUISceneByType<ImproveForcePanel>();

            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<ImproveForcePanel>("UI/Panel/ImprovForcePanel/ImprovForcePanel");
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        public static void Close()
        {
            ImproveForcePanel panel = UIManager.Instance.FindUISceneByType<ImproveForcePanel>(false);
            if (panel != null)
            {
                UIManager.Instance.CloseScene(panel);
            }
        }
        /// <summary>
        /// Sets the toggle and then calls OnClick_MainToggle directly, so the page's component is
        /// attached.
        /// </summary>
        private void SetOpenType()
        {
            var trans = m_mainToggleList.Find(m_openType.ToString());
            trans.GetComponent<UIToggle>().SetValue(true);
            OnClick_MainToggle(trans.gameObject);
        }
        protected override void OnUIResLoaded()
        {
            base.OnUIResLoaded();
            forceDesc = TextManager.GetText_S(TextDef.common_FightingForce) + ": ";
            
            // The static link is set before the signals are subscribed, because OnClosePanel
            // checks thisPanel.
            thisPanel = this;
            offsetTrs = rootTransform.FindChild("PanelOffset/ImprovForcePanel/Anchor/Offset");
            m_forceLab = offsetTrs.FindChild("Force").GetComponent<UIArrayTexture>();

            InitButtons();
            InitForce();

            // Both subscriptions are removed in OnPreDestroy.
            Sig.property.slot_AttributeChange_UInt64 += OnAttributeChange_UInt64;
            Sig.scene.slot_ClosePanel += OnClosePanel;

            // The GetMaterial toggle's visibility is settled before the stored page is selected.
            HidePageBtn();
            SetOpenType();
        }

        protected override void OnPreDestroy()
        {
            thisPanel = null;
            m_openType = PageType.BeStrong;
            Sig.property.slot_AttributeChange_UInt64 -= OnAttributeChange_UInt64;
            Sig.scene.slot_ClosePanel -= OnClosePanel;
        }
        #endregion

        #region 页面流转
        /// <summary>
        /// Static so that Open can set it before any instance exists. OnPreDestroy puts it back to
        /// BeStrong.
        /// </summary>
        private static PageType m_openType = PageType.BeStrong;
        private GameObject beStrongBtn, getMaterialBtn, getExpBtn;
        private Transform contentTrs;
        private BeStrong m_beStrong = null;
        private GetMaterial m_getMaterial = null;
        private EquipShow m_equipShow = null;
        private GetExp m_getExp = null;

        private void InitButtons()
        {
            contentTrs = offsetTrs.FindChild("Content");
            // BeStrong is attached right away; the other pages are attached in OnClick_MainToggle.
            m_beStrong = contentTrs.FindChild("BeStrong").gameObject.RequireComponent<BeStrong>();
            beStrongBtn = rootTransform.FindChild("PublicUI/TogglesOffset/Toggles/BeStrong").gameObject;
            getMaterialBtn = rootTransform.FindChild("PublicUI/TogglesOffset/Toggles/GetMaterial").gameObject;
            getExpBtn = rootTransform.FindChild("PublicUI/TogglesOffset/Toggles/GetExp").gameObject;
        }

        /// <summary>
        /// A page's component is looked up only while its field is still null, and then kept.
        /// Clicks after the first reuse the stored component.
        /// </summary>
        protected override void OnClick_MainToggle(GameObject go)
        {
            base.OnClick_MainToggle(go);
            if (go == getMaterialBtn)
            {
                if (m_getMaterial == null)
                {
                    m_getMaterial = contentTrs.FindChild("GetMaterial").gameObject.RequireComponent<GetMaterial>();
                }
            }
            else if (go == beStrongBtn)
            {
                if (m_beStrong == null)
                {
                    m_beStrong = contentTrs.FindChild("BeStrong").gameObject.RequireComponent<BeStrong>();
                }
            }
            else if (go == getExpBtn)
            {
                if (m_getExp == null)
                {
                    m_getExp = contentTrs.FindChild("GetExp").gameObject.RequireComponent<GetExp>();
                }
            }
        }
        #endregion
        #region 力量计算
        /// <summary>
        /// Shows 0 when there is no active scene or no local player.
        /// </summary>
        private void InitForce()
        {
            UInt64 strength = 0;
            PelnoTra.Scene thisScene = WorldState.activeScene;
            if (thisScene != null)
            {
                PelnoTra.LocalPlayer lplayer = thisScene.GetLocalPlayer();
                if (lplayer != null)
                {
                    strength = lplayer.GetForce();
                }
            }

            m_forceLab.SetStrContent(strength.ToString(), Color.white, 'Q');
        }
        /// <summary>
        /// Reacts only to player force and pet force changes on the local player. The value
        /// argument is not used; the total is read again from GetForce.
        /// </summary>
        private void OnAttributeChange_UInt64(PelnoTra.Character owner, RolebaseAttribute type, UInt64 value)
        {
            if (type == RolebaseAttribute.PriProp_PlayerForce || type == RolebaseAttribute.PriProp_PetForce)
            {
                PelnoTra.LocalPlayer oplayer = owner as PelnoTra.LocalPlayer;
                if (oplayer != null)
                    m_forceLab.SetStrContent(oplayer.GetForce().ToString(), Color.white, 'Q');
            }
        }
        #endregion
        #region 界面相关回调
        /// <summary>
        /// Acts only when the closed panel's name matches the one OpenOtherPanel recorded. It then
        /// shows the root again and refreshes BeStrong and GetMaterial. GetExp is not refreshed.
        /// </summary>
        private void OnClosePanel(string panelName)
        {
            if (thisPanel != null && thisPanel.openPanelName == panelName)
            {
                rootGameObject.SetActive(true);
                if (m_beStrong != null)
                {
                    m_beStrong.UpdateAll();
                }
                if (m_getMaterial != null)
                {
                    m_getMaterial.UpdateAll();
                }
            }
        }

        /// <summary>
        /// Shows the GetMaterial toggle if any entry's exRelation_UI menu is active. The check does
        /// not apply the new_rule and daily conditions that GetMaterial uses for its rows.
        /// </summary>
        private void HidePageBtn()
        {
            CfgAccessresources[] keys = Database.CfgAccessresources.GetAll();
            bool isShow = false;
            foreach (CfgAccessresources dbInfo in keys)
            {
                if (dbInfo != null && MainMenuPanel.IsMenuActive((TMenuType)dbInfo.exRelation_UI))
                {
                    isShow = true;
                    break;
                }
            }
            rootTransform.FindChild("PublicUI/TogglesOffset/Toggles/GetMaterial").gameObject.SetActive(isShow);
        }
        #endregion

        #region 打开相关界面
        private string openPanelName = string.Empty;
        /// <summary>
        /// Always calls MainMenuFunc. Mount and PetPackage request territory info and return
        /// without recording a name, so closing those panels does not trigger OnClosePanel's
        /// refresh.
        /// </summary>
        public static void OpenOtherPanel(TMenuType type, int sonType = 0)
        {
            MainMenuPanel.MainMenuFunc(type, sonType);
            if (thisPanel != null)
            {
                if (type == TMenuType.Mount || type == TMenuType.PetPackage)
                {
                    Singleton<MountAndPet.MAndPManager>.Instance.RequestQueryTerritoryInfo(true);
                    return;
                }

                thisPanel.openPanelName = MainMenuPanel.GetPanelNameByType(type).ToString();
            }
        }
        #endregion
    }
}
