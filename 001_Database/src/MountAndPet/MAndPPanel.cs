/*
 * Shows the mount-and-pet main panel, a tab bar of five toggles whose layout follows the selected
 * pet. Open reuses a hidden instance or loads the prefab. Once resources load, OnUIResLoaded
 * caches the toggles, records the preview toggle's starting x and subscribes ChangePet to the
 * pet-change signal. It then lays out the tabs for the current battle pet, or for the first sorted
 * pet if there is none. OnPreDestroy undoes the camera and signal setup and closes the skill-up,
 * up-star and rename panels if they are open, and OnStart loads the background texture
 * asynchronously.
 */
using Common;
using Game;
using Network;
using Network.Messages;

using PelroTo;
using UnityEngine;

namespace MountAndPet
{
    public class MAndPPanel : UIScene
    {

        private UIToggle m_infoToggle;
        private UIToggle m_previewToggle;
        private UIToggle m_equipToggle;
        private UIToggle m_assistToggle;
        private UIToggle m_spiriteToggle;
        /// <summary>
        /// Preview toggle's x as placed in the prefab, read once in OnUIResLoaded so ChangePet can
        /// move the toggle back after shifting it left.
        /// </summary>
        private float m_previewToggleX;


        /// <summary>
        /// Returns the existing instance, reactivated, when one is found; otherwise it opens the
        /// prefab at this path, so repeated calls reactivate rather than reopen.
        /// </summary>
        public static MAndPPanel Open()
        {
            MAndPPanel scene = UIManager.Instance.FindUISceneByType<MAndPPanel>(false);

            if (scene == null)
            {
                scene = UIManager.Instance.OpenScene<MAndPPanel>("UI/Panel/MountAndPet/MAndPPanel", true, true);
            }
            else
            {
                scene.gameObject.SetActive(true);
            }

            return scene;
        }

        protected override void OnUIResLoaded()
        {
            // The UI_MAP camera opened here is closed in OnPreDestroy; the two calls stay paired.
            UIManager.Instance.OpenCamera(CameraType.UI_MAP);
            UIEventListener.Get(rootTransform.Find("Anchor/Offset/ButtonClose").gameObject).onClick += OnClose;
            m_infoToggle = rootTransform.Find("Anchor/Offset/Option/Info").GetComponent<UIToggle>();
            m_previewToggle = rootTransform.Find("Anchor/Offset/Option/Preview").GetComponent<UIToggle>();
            m_equipToggle = rootTransform.Find("Anchor/Offset/Option/Equip").GetComponent<UIToggle>();
            m_assistToggle = rootTransform.Find("Anchor/Offset/Option/Assist").GetComponent<UIToggle>();
            m_spiriteToggle = rootTransform.Find("Anchor/Offset/Option/Spirite").GetComponent<UIToggle>();
            m_previewToggleX = m_previewToggle.transform.localPosition.x;
            // Removed again in OnPreDestroy, so a destroyed panel stops receiving pet changes.
            Sig.MountAndPet.slot_ChangePet += ChangePet;

            // With no battle pet the code reads sorted[0], so GetSortPet must return at least one
            // entry at this point.
            if (Singleton<MAndPManager>.Instance.CurBattleInfo == null)
            {
                var sorted = Singleton<MAndPManager>.Instance.GetSortPet();
                ChangePet(sorted[0]);
            }
            else
            {
                ChangePet(Singleton<MAndPManager>.Instance.CurBattleInfo);
            }

        }

        protected override void OnPreDestroy()
        {
            UIManager.Instance.CloseCamera(CameraType.UI_MAP);
            Sig.MountAndPet.slot_ChangePet -= ChangePet;
            // Child panels that may have been opened from this one are closed with it, each only
            // if it is found.
            RideablePetSkillUpPanel p1 = UIManager.Instance.FindUISceneByType<RideablePetSkillUpPanel>(false);
            if (p1 != null)
            {
                UIManager.Instance.CloseScene(p1);
            }
            MAndPUpStarPanel p2 = UIManager.Instance.FindUISceneByType<MAndPUpStarPanel>(false);
            if (p2 != null)
            {
                UIManager.Instance.CloseScene(p2);
            }

            MAndPReNamePanel p3 = UIManager.Instance.FindUISceneByType<MAndPReNamePanel>(false);
            if (p3 != null)
            {
                UIManager.Instance.CloseScene(p3);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak", (retObject) =>
            {
                Texture2D tex = retObject as Texture2D;
                if (tex != null)
                {
                    // The callback can run after the panel is gone; this != null uses Unity's
                    // destroyed-object check, and when any check fails the texture is unloaded
                    // instead of kept.
                    if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                    {
                        m_dynaUsedTextures.Add(tex);
                        Transform trans = rootTransform.FindChild("Anchor/Offset/Static/Texture1");
                        if (trans != null)
                        {
                            UITexture textrue = trans.GetComponent<UITexture>();
                            if (textrue != null)
                            {
                                textrue.mainTexture = tex;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref tex);
                    }
                }
            });
        }

        void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this);
        }


        /// <summary>
        /// A null pet leaves only the preview tab, selected and moved to the info tab's x.
        /// Otherwise the info, assist and spirit tabs show, and the equip tab depends on the
        /// PetEquip menu.
        /// </summary>
        private void ChangePet(MAPNode to)
        {
            if (to == null)
            {
                m_previewToggle.value = true;
                m_infoToggle.gameObject.SetActive(false);
                m_assistToggle.gameObject.SetActive(false);
                m_equipToggle.gameObject.SetActive(false);
                m_spiriteToggle.gameObject.SetActive(false);
                m_previewToggle.transform.localPosition = new Vector3(m_infoToggle.transform.localPosition.x, m_previewToggle.transform.localPosition.y, 0);

            }
            else
            {
                m_infoToggle.gameObject.SetActive(true);
                m_assistToggle.gameObject.SetActive(true);
                m_spiriteToggle.gameObject.SetActive(true);
                if (MainMenuPanel.IsMenuActive(TMenuType.PetEquip))
                {
                    m_equipToggle.gameObject.SetActive(true);
                    // Equip tab visible, so preview goes back to the x recorded in OnUIResLoaded.
                    m_previewToggle.transform.localPosition = new Vector3(m_previewToggleX, m_previewToggle.transform.localPosition.y, 0);
                }
                else
                {
                    m_equipToggle.gameObject.SetActive(false);
                    // Equip tab hidden, so preview takes the equip tab's x and leaves no gap in
                    // the row.
                    m_previewToggle.transform.localPosition = new Vector3(m_equipToggle.transform.localPosition.x, m_previewToggle.transform.localPosition.y, 0);
                }
            }
        }

    }
}
