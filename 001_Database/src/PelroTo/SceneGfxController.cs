using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// 场景画面效果：whether the screen is greyed (the local player is dead) and whether the blood
    /// edge shows and in what colour. The effects are kept as state; nothing is drawn.
    /// </summary>
    public class SceneGfxController
    {
        private BaseScene m_scene;
        private bool m_grayScreen = false;
        private bool m_bloodEffect = false;
        private Color m_bloodColor = Color.red;

        public bool grayScreenEnabled
        {
            get { return m_grayScreen; }
        }

        public bool bloodEffectEnabled
        {
            get { return m_bloodEffect; }
        }

        public Color bloodColor
        {
            get { return m_bloodColor; }
        }

        public void Initialize(BaseScene scene)
        {
            m_scene = scene;
            m_grayScreen = false;
            m_bloodEffect = false;
        }

        public void Uninitialize()
        {
            m_grayScreen = false;
            m_bloodEffect = false;
            m_scene = null;
        }

        public void EnableGrayScreen(bool enable)
        {
            m_grayScreen = enable;
        }

        public void EnableBloodEffect(bool enable, Color color)
        {
            m_bloodEffect = enable;
            m_bloodColor = color;
        }
    }
}
