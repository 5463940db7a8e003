/*
 * Drives a full-screen character panel with tabs for attributes, package, equipment intensify,
 * skills and an ID card. The static Open returns null when role data is missing or the player is
 * in the equipment-failure state; otherwise it reuses or opens the scene and records the requested
 * tab through SetOpenPage. OnLoadPanelUI attaches the per-tab components to child objects, and
 * ApplyOpenPage selects the tab once both loading and the request have happened, in either order.
 * Red point prompts on the Skill, Package and Intensify tabs are refreshed on load and on manager
 * callbacks. Attribute change events are forwarded to the base info and skill components.
 */
using System;
using UnityEngine;
using Game;
using PelnoTra;
using Common;
using Database;
using Goods;
using UICommon;

namespace PlayerInfo_Panel
{
    public class PlayerInfoPanel : MaximizeBasePanel
    {
        /// <summary>
        /// Tab last matched by OnClick_MainToggle; PageCount here means no toggle has been matched
        /// yet.
        /// </summary>
        private PageType m_curPage = PageType.PageCount;

        /// <summary>
        /// Member names must equal the names of the toggle children under m_mainToggleList, because
        /// ApplyOpenPage, OnClick_MainToggle and UpdateRedPoint look toggles up by ToString().
        /// PageCount is only the loop bound. Title has no case in CheckFunction, so it gets false
        /// there.
        /// </summary>
        public enum PageType
        {
            Attribute,
            Package,
            Intensify,
            Skill,
            IDCard,
            Title,
            PageCount,
        }

        private RoleBaseInfo m_roleBaseInfo;
        private RoleAttribute m_roleAttribute;
        private RoleSkill m_roleSkill;
        private RolePackage m_rolePackage;
        private RoleIntensify m_roleIntensify;
        private RoleIDCard m_roleIDCard;

        /// <summary>
        /// Requested tab and intensify sub-page stored by SetOpenPage. hasSetData stays false until
        /// the first request, so an ApplyOpenPage call during loading does nothing before Open has
        /// asked for a page.
        /// </summary>
        private PageType page;
        private RoleIntensify.IntensifyPage intensify;
        private bool hasSetData = false;

        /// <summary>
        /// Missing role data returns null without showing anything. The equipment-failure state
        /// shows a low-priority system prompt and also returns null. Otherwise an existing panel is
        /// re-activated or a new one is opened from its prefab path, and the page request is passed
        /// on either way, so calling Open on a visible panel just switches tabs. The intensify
        /// argument matters only for the Intensify tab.
        /// </summary>
        public static PlayerInfoPanel Open(PageType page, RoleIntensify.IntensifyPage intensify = RoleIntensify.IntensifyPage.Refining)
        {
            RolePropertyComponent props = LPersistentData.props;
            if (props == null)
            {
                return null;
            }
            if (props.owner.pfsm.IsExistState(PlayerState.WJEquipmentRSFail))
            {
                string text = Locale.TextManager.GetText_S(Locale.TextDef.prompt_equipFail);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, text, null, null, 0, MsgPriority.Low, true, true);
                return null;
            }

            PlayerInfoPanel playerPanel = UIManager.Instance.FindUISceneByType<PlayerInfoPanel>(true);
            if (playerPanel == null)
            {
                playerPanel = UIManager.Instance.OpenScene<PlayerInfoPanel>("UI/Panel/PlayerInfoPanel/PlayerInfoPanel", true, false);
            }
            else
            {
                playerPanel.gameObject.SetActive(true);
            }
            playerPanel.SetOpenPage(page, intensify);
            return playerPanel;
        }

        /// <summary>
        /// Does nothing when no panel is found.
        /// </summary>
        public static void Close()
        {
            PlayerInfoPanel playerPanel = UIManager.Instance.FindUISceneByType<PlayerInfoPanel>(false);
            if (playerPanel != null)
            {
                UIManager.Instance.CloseScene(playerPanel, true);
            }
        }

        /// <summary>
        /// Adds each tab component to its child under m_panelOffset. A missing path makes Find
        /// return null and .gameObject throw. The package sub-panel event hooked here is unhooked
        /// in OnPreDestroy. ApplyOpenPage runs last so that a page requested before loading
        /// finished is applied now.
        /// </summary>
        protected override void OnLoadPanelUI()
        {
            GameObject go = m_panelOffset.Find("Left/RoleBaseInfo").gameObject;
            m_roleBaseInfo = go.AddComponent<RoleBaseInfo>();

            go = m_panelOffset.Find("Right/AttributeInfo").gameObject;
            m_roleAttribute = go.AddComponent<RoleAttribute>();

            go = m_panelOffset.Find("Center/Skill").gameObject;
            m_roleSkill = go.AddComponent<RoleSkill>();

            go = m_panelOffset.Find("Right/Package").gameObject;
            m_rolePackage = go.AddComponent<RolePackage>();
            if (m_rolePackage != null)
            {
                m_rolePackage.OnSubPanelOpen_Closed += SubPanelOpen_OR_Closed;
            }

            go = m_panelOffset.Find("Center/Intensify").gameObject;
            m_roleIntensify = go.AddComponent<RoleIntensify>();

            go = m_panelOffset.Find("Center/IDCard").gameObject;
            m_roleIDCard = go.AddComponent<RoleIDCard>();

            ApplyOpenPage();
        }
        /// <summary>
        /// Sets every prompt from the current manager state once resources are ready, so the
        /// prompts are correct without waiting for a manager callback.
        /// </summary>
        protected override void OnUIResLoaded()
        {
            base.OnUIResLoaded();
            UpdateRedPoint(RedPointType.Skill);
            UpdateRedPoint(RedPointType.Package);
            UpdateRedPoint(RedPointType.EquipRefining);
            UpdateRedPoint(RedPointType.EquipUpStar);
            UpdateRedPoint(RedPointType.EquipInlay);
            UpdateRedPoint(RedPointType.EquipSmelt);
            UpdateRedPoint(RedPointType.EquipRecast);
        }

        protected override void InitData()
        {
            base.InitData();
        }

        protected override void InitEvent()
        {
            base.InitEvent();

            // Keep this type list identical to the one passed to RemoveRedPointUpdateUI in
            // OnPreDestroy so that every registration is undone.
            Singleton<RedPointManager>.Instance.AddRedPointUpdateUI(UpdateRedPoint, 
                                                                RedPointType.Skill,
                                                                RedPointType.Package,
                                                                RedPointType.EquipRefining,
                                                                RedPointType.EquipUpStar,
                                                                RedPointType.EquipInlay,
                                                                RedPointType.EquipSmelt,
                                                                RedPointType.EquipRecast);
        }

        /// <summary>
        /// Reports whether a main tab is available. Attribute and Package always are. Skill depends
        /// on its menu unlock, Intensify on any one of five equipment menus, and IDCard on a server
        /// setting flag. Any other name, such as Title, and every sub toggle get false.
        /// </summary>
        protected override bool CheckFunction(bool isMain, GameObject go)
        {
            if (isMain)
            {
                switch (go.name)
                {
                    case "Attribute":
                        return true;
                    case "Skill":
                        return MainMenuPanel.IsMenuActive(TMenuType.Skill);
                    case "Package":
                        return true;
                    case "Intensify":
                        return (MainMenuPanel.IsMenuActive(TMenuType.EquipRefining) ||
                            MainMenuPanel.IsMenuActive(TMenuType.EquipUpStar) ||
                            MainMenuPanel.IsMenuActive(TMenuType.EquipInlayGem) ||
                            MainMenuPanel.IsMenuActive(TMenuType.EquipReplace) ||
                            MainMenuPanel.IsMenuActive(TMenuType.EquipSmelt) );
                    case "IDCard":
                        return Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673637u);
                    default:
                        break;
                }
            }
            return false;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected override void OnPreDestroy()
        {
            base.OnPreDestroy();

            if (m_rolePackage != null)
            {
                m_rolePackage.OnSubPanelOpen_Closed -= SubPanelOpen_OR_Closed;
            }
            if(Singleton<RedPointManager>.Instance != null)
            {
                Singleton<RedPointManager>.Instance.RemoveRedPointUpdateUI(UpdateRedPoint, 
                                                                RedPointType.Skill,
                                                                RedPointType.Package,
                                                                RedPointType.EquipRefining,
                                                                RedPointType.EquipUpStar,
                                                                RedPointType.EquipInlay,
                                                                RedPointType.EquipSmelt,
                                                                RedPointType.EquipRecast);
            }
        }

        private void SetOpenPage(PageType _page, RoleIntensify.IntensifyPage _intensify)
        {
            hasSetData = true;
            this.page = _page;
            this.intensify = _intensify;
            ApplyOpenPage();
        }

        /// <summary>
        /// Runs from both OnLoadPanelUI and SetOpenPage. The guard makes whichever call comes
        /// second do the switch, because before loading the toggles and components do not exist,
        /// and before SetOpenPage there is no request.
        /// </summary>
        private void ApplyOpenPage()
        {
            if (!hasLoaded || hasClosed || !hasSetData)
            {
                return;
            }

            GameObject toggle = null;
            string page = (this.page).ToString();
            // Example: page Intensify finds the child named "Intensify"; if no child has that
            // name, Find returns null and this line throws.
            toggle = m_mainToggleList.Find(page).gameObject;
            toggle.GetComponent<UIToggle>().value = true;
            // The click handler is called directly so that m_curPage and the base info visibility
            // update the same way as for a user click.
            OnClick_MainToggle(toggle);

            // The sub-page is reset only when it differs, so reopening on the same intensify page
            // keeps its current view.
            if (this.page == PageType.Intensify && m_roleIntensify.m_curPage != intensify)
            {
                m_roleIntensify.m_curPage = intensify;
                m_roleIntensify.ResetPage();
            }
        }

        /// <summary>
        /// Handler for the package component's event: it hides the player model while a package
        /// sub-panel is open and shows it again on close, but only while the base info is active.
        /// </summary>
        public void SubPanelOpen_OR_Closed(bool isOpen)
        {
            if (m_roleBaseInfo.isActiveAndEnabled)
            {
                m_roleBaseInfo.ShowPlayerModel(!isOpen);
            }
        }

        /// <summary>
        /// Forwards to the two components that react to attribute changes. The null checks cover
        /// events that arrive before OnLoadPanelUI has added them.
        /// </summary>
        protected override void CharacterAttributeChanged(Character owner, RolebaseAttribute type, int value, bool relativeValue)
        {
            base.CharacterAttributeChanged(owner, type, value, relativeValue);
            if (m_roleBaseInfo != null)
            {
                m_roleBaseInfo.CharacterAttributeChanged(owner, type, value, relativeValue);
            }
            if (m_roleSkill != null)
            {
                m_roleSkill.CharacterAttributeChanged(owner, type, value, relativeValue);
            }
        }
        protected override void CharacterAttributeChanged(Character owner, RolebaseAttribute type, ulong value)
        {
            base.CharacterAttributeChanged(owner, type, value);
            if (m_roleBaseInfo != null)
            {
                m_roleBaseInfo.CharacterAttributeChanged(owner, type, value);
            }
            if (m_roleSkill != null)
            {
                m_roleSkill.CharacterAttributeChanged(owner, type, value);
            }
        }

        protected override void OnClick_MainToggle(GameObject go)
        {
            base.OnClick_MainToggle(go);
            // Maps the toggle name back to a PageType; if no name matches, m_curPage keeps its
            // previous value.
            for (int i = 0; i < (int)PageType.PageCount; ++i)
            {
                if (go.name == ((PageType)i).ToString())
                {
                    m_curPage = (PageType)i;
                    break;
                }
            }
            // The left-side role info and model are shown only for Attribute and Package; for
            // example, clicking Skill sets m_curPage to Skill and hides them.
            m_roleBaseInfo.gameObject.SetActive(m_curPage == PageType.Attribute || m_curPage == PageType.Package);
        }

        protected override void OnClick_SubToggle(GameObject go)
        {
            base.OnClick_SubToggle(go);
        }

        /// <summary>
        /// Sets the Prompt child of a tab's toggle from the manager state for the given type; types
        /// outside these cases are ignored.
        /// </summary>
        private void UpdateRedPoint(RedPointType type)
        {
            switch (type)
            {
                case RedPointType.Skill:
                    m_mainToggleList.Find(PageType.Skill.ToString()).Find("Prompt").gameObject.SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Skill));
                    break;
                case RedPointType.Package:
                    m_mainToggleList.Find(PageType.Package.ToString()).Find("Prompt").gameObject.SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Package));
                    break;
                case RedPointType.EquipRefining:
                case RedPointType.EquipUpStar:
                case RedPointType.EquipInlay:
                case RedPointType.EquipSmelt:
                case RedPointType.EquipRecast:
                    // Any of the five equipment types refreshes the single Intensify prompt. The
                    // prompt is hidden while RoleIntensify.m_panelOpened is set, and otherwise
                    // follows the manager's combined state for all five types.
                    m_mainToggleList.Find(PageType.Intensify.ToString()).Find("Prompt").gameObject.SetActive((!RoleIntensify.m_panelOpened)&&Singleton<RedPointManager>.Instance.GetRedPointState(
                        RedPointType.EquipRefining,
                        RedPointType.EquipUpStar,
                        RedPointType.EquipInlay,
                        RedPointType.EquipSmelt,
                        RedPointType.EquipRecast));
                    break;
                default:
                    break;
            }
        }
    }
}
