/*
 * Opens a scene that shows one mount or pet's details. Open puts the MAPNode in a static field and
 * then either opens the prefab or reactivates an existing instance. Once resources load, an
 * MAndPInfoPanel is attached to the InfoPanel child and given that node. Closing clears the node,
 * closes the show camera and makes RidePetPanel show its model again.
 */
using UnityEngine;

using Common;

namespace MountAndPet
{
    public class RidePetInfoPanel : UIScene
    {
        /// <summary>
        /// Shared by all instances. Open sets it and OnPreDestroy clears it.
        /// </summary>
        private static MAPNode m_data;
        //参考MAndPInfoPanel
        public MAndPInfoPanel m_infoPanel;
        public MAndPInfoPanel M_InfoPanel
        {
            get
            {
                return this.m_infoPanel;
            }
        }

        /// <summary>
        /// A newly opened scene fills itself later, in OnUIResLoaded, which calls UpdateUI.
        /// </summary>
        public static RidePetInfoPanel Open(MAPNode info)
        {
            m_data = info;
            // An existing instance is reused and reactivated. UpdateUI is rerun on that
            // path.
            RidePetInfoPanel script = UIManager.Instance.FindUISceneByType<RidePetInfoPanel>(false);
            if (script == null)
            {
                script = UIManager.Instance.OpenScene<RidePetInfoPanel>("UI/Panel/MountAndPet/RidePetInfoPanel", false, true);
            }
            else
            {
                script.gameObject.SetActive(true);
                script.UpdateUI();
            }
            return script;
        }

        private void UpdateUI()
        {
            // Does nothing until both the node and the info panel exist.
            if (m_data != null && m_infoPanel != null)
            {
                this.m_infoPanel.UpdataUI(m_data);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            // The callback can fire after the scene is gone. In that case the texture is unloaded
            // instead of being added to m_dynaUsedTextures.
            TextureLoader.AsyncLoadTexture("Textures/UI/Base_Bg_8", (UnityEngine.Object retObject) =>
            {
                Texture2D texture = retObject as Texture2D;
                if (texture != null)
                {
                    if (m_dynaUsedTextures != null && this != null && base.rootTransform != null)
                    {
                        m_dynaUsedTextures.Add(texture);
                        Transform bg1 = base.rootTransform.FindChild("Anchor/Offset/Static/Texture1");
                        if (bg1 != null)
                        {
                            UITexture bg1Tex = bg1.GetComponent<UITexture>();
                            if (bg1Tex != null)
                            {
                                bg1Tex.mainTexture = texture;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref texture);
                    }
                }
            }, 0);
        }

        protected override void OnUIResLoaded()
        {
            UIManager.Instance.OpenCamera(Common.CameraType.CT_UI_Show);

            UIEventListener.Get(base.rootTransform.Find("Anchor/Offset/ButtonClose").gameObject).onClick += OnClose;
            UIEventListener.Get(base.rootTransform.Find("Anchor/Offset/Static/mask").gameObject).onClick += OnClose;
            // The info component is added at runtime, not taken from the prefab.
            m_infoPanel = base.rootTransform.Find("Anchor/Offset/InfoPanel").gameObject.AddComponent<MAndPInfoPanel>();

            UpdateUI();
        }

        private void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this, true);
        }

        protected override void OnPreDestroy()
        {
            m_data = null;
            UIManager.Instance.CloseCamera(Common.CameraType.CT_UI_Show);

            // Lets an open RidePetPanel show its model again once this scene closes.
            RidePetPanel script = UIManager.Instance.FindUISceneByType<RidePetPanel>(false);
            if (script)
            {
                script.ShowModel(true);
            }
        }
    }
}
