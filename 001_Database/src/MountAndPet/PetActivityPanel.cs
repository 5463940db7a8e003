/*
 * Main pet activity window with PVE and PVP tabs. Open reuses an existing instance or loads the
 * prefab, then selects the requested tab. When resources load, the PVP tab is shown only if the
 * PetLand menu is active. On destroy it closes the buy-power, stand-sort and PVP battle panels, if
 * any of them is open.
 */
using Common;
using UnityEngine;

namespace MountAndPet
{
    public class PetActivityPanel : UIScene
    {
        /// <summary>
        /// A second call does not load the prefab again; it reactivates the found panel and only
        /// switches the tab.
        /// </summary>
        public static PetActivityPanel Open(bool isOpenPVP = false)
        {
            PetActivityPanel _p = UIManager.Instance.FindUISceneByType<PetActivityPanel>();
            if(null == _p)
            {
                _p = UIManager.Instance.OpenScene<PetActivityPanel>("UI/Panel/MountAndPet/PetActivityPanel");
            }
            else
            {
                _p.gameObject.SetActive(true);
            }
            _p.OpenPVPToggle(isOpenPVP);
            return _p;
        }

        protected override void OnUIResLoaded()
        {
            UIEventListener.Get(rootTransform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;
            Transform toggle = rootTransform.Find("Anchor/Option/PVE");
            if(toggle != null)
            {
                // PVE is selected by default whenever the resources load.
                toggle.GetComponent<UIToggle>().value = true;
            }
            Transform pvp = rootTransform.Find("Anchor/Option/PVP");
            if (pvp != null)
            {
                pvp.gameObject.SetActive(MainMenuPanel.IsMenuActive(TMenuType.PetLand));
            }
        }

        /// <summary>
        /// UIManager is checked first because the manager may already be gone during teardown.
        /// </summary>
        protected override void OnPreDestroy()
        {
            if (null != UIManager.Instance)
            {
                MAndPBuyPowerPanel gaPanel = UIManager.Instance.FindUISceneByType<MAndPBuyPowerPanel>();
                if (null != gaPanel)
                {
                    UIManager.Instance.CloseScene(gaPanel);
                }
                MAndPStandSortPanel gaPanel2 = UIManager.Instance.FindUISceneByType<MAndPStandSortPanel>();
                if (null != gaPanel2)
                {
                    UIManager.Instance.CloseScene(gaPanel2);
                }
                PetPVPBattlePanel gaPanel3 = UIManager.Instance.FindUISceneByType<PetPVPBattlePanel>();
                if (null != gaPanel3)
                {
                    UIManager.Instance.CloseScene(gaPanel3);
                }
            }
        }
        /// <summary>
        /// Selects exactly one tab by setting its toggle to true. It does not check the PVP node
        /// the way OnUIResLoaded does, so that node must exist when isOpenPVP is true.
        /// </summary>
        public void OpenPVPToggle(bool isOpenPVP)
        {
            if (isOpenPVP)
            {
                UIToggle pvp = rootTransform.Find("Anchor/Option/PVP").GetComponent<UIToggle>();
                if(null != pvp)
                {
                    pvp.value = true;
                }
            }
            else
            {
                UIToggle pve = rootTransform.Find("Anchor/Option/PVE").GetComponent<UIToggle>();
                if (null != pve)
                {
                    pve.value = true;
                }
            }
        }
        void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this);
        }
    }
}
