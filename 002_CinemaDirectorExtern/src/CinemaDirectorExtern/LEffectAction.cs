/*
 * Spawns a named visual effect at location and eulerAngles for the action's span, and uses two
 * paths. In play mode the effect is requested through the registered _LoadVFX loader, played in
 * its callback, and handed back to _UnloadVFX on End. In edit mode the prefab is loaded from
 * Resources and instantiated. Its particle systems are stepped by hand in UpdateTime, and the
 * instance is destroyed on End.
 */
using UnityEngine;
using CinemaDirector;

namespace CinemaDirectorExtern
{
    [CutsceneItem("Effect", "Effect", CutsceneItemGenre.LEffectItem)]
    public class LEffectAction : CinemaGlobalAction
    {
        [SerializeField]
        public string effectName = string.Empty;

        [SerializeField]
        public Vector3 location;
        [SerializeField]
        public Vector3 eulerAngles;

        private VFXffect effect = null;
        private Object effectGo = null;
        private GameObject effectGoIns;
        private ParticleSystem[] ps;
        private float ptime = 0f;

        public override void Trigger()
        {
            // With no name nothing is spawned, and End then has no effect or instance to release.
            if (string.IsNullOrEmpty(effectName))
            {
                return;
            }

            if (Application.isPlaying)
            {
                ExMethodRegForCinema._LoadVFX.Invoke(effectName, false, delegate(VFXffect _vfx, object[] objs)
                {
                    if (_vfx == null)
                    {
                        return;
                    }
                    // effect is only set here, so End unloads only an effect the loader actually
                    // delivered.
                    effect = _vfx;
                    effect.transform.localPosition = location;
                    effect.transform.eulerAngles = eulerAngles;
                    effect.Play(true, true, true);
                }, null);
            }
            else
            {
                effectGo = Resources.Load(effectName, typeof(GameObject));
                effectGoIns = Instantiate(effectGo) as GameObject;
                effectGoIns.transform.localPosition = location;
                effectGoIns.transform.eulerAngles = eulerAngles;
                // Particle systems do not advance on their own outside play mode, so they are
                // collected here and driven from UpdateTime.
                ps = effectGoIns.GetComponentsInChildren<ParticleSystem>();
                ptime = 0f;
            }
        }

        public override void UpdateTime(float time, float deltaTime)
        {
            base.UpdateTime(time, deltaTime);
            if (!Application.isPlaying && ps != null && ps.Length > 0)
            {
                // ptime accumulates the action's deltas; for example, ticks of 0.1 give 0.1, 0.2
                // and 0.3. Each system is simulated up to that running total.
                ptime += deltaTime;
                foreach (ParticleSystem e in ps)
                {
                    e.Simulate(ptime);
                }
            }
        }

        public override void End()
        {
            if (Application.isPlaying)
            {
                if (effect != null)
                {
                    ExMethodRegForCinema._UnloadVFX.Invoke(effect);
                }
            }
            else
            {
                if (effectGoIns != null)
                {
                    DestroyImmediate(effectGoIns);
                }
                // Once the instance is gone, assets loaded through Resources.Load that nothing
                // still uses can be freed.
                Resources.UnloadUnusedAssets();
            }


        }
    }
}
