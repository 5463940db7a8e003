// Stand-in for UnityEngine.ParticleSystem, its modules (main, emission, velocityOverLifetime) and
// ParticleSystemRenderer: settings and play state are kept (the module structs write through to their system,
// as in the engine); no particle is simulated or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        class Settings
        {
            public float startSpeedMultiplier = 5f, startSizeMultiplier = 1f, gravityModifierMultiplier;
            public float startLifetimeMultiplier = 5f, simulationSpeed = 1f;
            public bool emissionEnabled = true;
            public float velocityYMultiplier;
        }

        readonly Settings m_Settings = new Settings();
        bool m_Playing, m_Paused;

        public float time;

        public struct MainModule
        {
            readonly Settings m_S;
            internal MainModule(object s) { m_S = (Settings)s; }
            public float startSpeedMultiplier { get { return m_S.startSpeedMultiplier; } set { m_S.startSpeedMultiplier = value; } }
            public float startSizeMultiplier { get { return m_S.startSizeMultiplier; } set { m_S.startSizeMultiplier = value; } }
            public float gravityModifierMultiplier { get { return m_S.gravityModifierMultiplier; } set { m_S.gravityModifierMultiplier = value; } }
            public float startLifetimeMultiplier { get { return m_S.startLifetimeMultiplier; } set { m_S.startLifetimeMultiplier = value; } }
            public float simulationSpeed { get { return m_S.simulationSpeed; } set { m_S.simulationSpeed = value; } }
        }

        public struct EmissionModule
        {
            readonly Settings m_S;
            internal EmissionModule(object s) { m_S = (Settings)s; }
            public bool enabled { get { return m_S.emissionEnabled; } set { m_S.emissionEnabled = value; } }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly Settings m_S;
            internal VelocityOverLifetimeModule(object s) { m_S = (Settings)s; }
            public float yMultiplier { get { return m_S.velocityYMultiplier; } set { m_S.velocityYMultiplier = value; } }
        }

        public MainModule main { get { return new MainModule(m_Settings); } }
        public EmissionModule emission { get { return new EmissionModule(m_Settings); } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(m_Settings); } }

        public float playbackSpeed { get { return m_Settings.simulationSpeed; } set { m_Settings.simulationSpeed = value; } }
        public bool enableEmission { get { return m_Settings.emissionEnabled; } set { m_Settings.emissionEnabled = value; } }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isStopped { get { return !m_Playing; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            m_Playing = true;
            m_Paused = false;
            if (withChildren)
                foreach (ParticleSystem child in Children())
                    child.Play(false);
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            m_Playing = false;
            m_Paused = false;
            if (withChildren)
                foreach (ParticleSystem child in Children())
                    child.Stop(false);
        }

        /// <summary>Removes every particle; there are none to remove.</summary>
        public void Clear() { }
        /// <summary>
        /// Both arguments are ignored, and no particles are kept, so this system and its children
        /// are left unchanged; Unity removes the live particles, and those of child systems too
        /// when withChildren is true.
        /// </summary>
        public void Clear(bool withChildren) { }

        /// <summary>Moves the system's time on; nothing is simulated.</summary>
        public void Simulate(float t) { time += t; }

        ParticleSystem[] Children()
        {
            ParticleSystem[] all = GetComponentsInChildren<ParticleSystem>(true);
            return System.Array.FindAll(all, p => p != this);
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float maxParticleSize = 0.5f;
    }
}
