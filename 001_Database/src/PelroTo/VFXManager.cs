/*
 * Keeps the list of live visual effects drawn from the shared effect pool, ticks them each Update
 * and returns finished ones to the pool. Effects enter through synchronous or callback loading.
 * The path is prefixed with the effect root, and a prefab that fails to load is replaced by a
 * placeholder for the requested type. The component is added if absent and the effect is
 * registered by id. Update also measures FPS over one-second windows and moves the exposed effect
 * limit up above 30 FPS and down otherwise, within a configurable range.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace PelroTo
{
    /** 特效管理器 **/
    public class VFXManager : Singleton<VFXManager>
    {
        /// <summary>
        /// Prefix that FixPath joins with a slash, so "Hit/Spark" becomes "VFX/Hit/Spark".
        /// </summary>
        public const string Root = "VFX";
        public const string SecondaryRoot = "Prefab";

        /// <summary>
        /// Placeholders that LoadPrefab falls back to when the requested prefab fails to load,
        /// picked by the requested component type.
        /// </summary>
        public const string Empty_VFXEffectTraction = "Default/PlaceHolder/PlaceHolder_VFXEffectTraction";
        public const string Empty_VFXffect = "Default/PlaceHolder/PlaceHolder_VFXffect";
        public const string Empty_VFXMissile = "Default/PlaceHolder/PlaceHolder_VFXMissile";

        public const int DefaultMaxVFXNum_Min = 10;
        public const int DefaultMaxVFXNum_Max = 16;
        public const float DefaultFPSInterval = 1f;
        public const int DefaultVFXPoolCullAbove = 4;

        /// <summary>
        /// Parallel caches for FixPath: the same index holds a short path and its prefixed form.
        /// They are static, so every instance shares them, and they are capped at 200 entries.
        /// </summary>
        private static List<string> listPrefabPath = new List<string>();
        private static List<string> listPrefabFullPath = new List<string>();

        private int m_countLimitMin = DefaultMaxVFXNum_Min;
        private int m_countLimitMax = DefaultMaxVFXNum_Max;
        /// <summary>
        /// Current effect limit, moved by one after each FPS window and kept between the min and
        /// max fields.
        /// </summary>
        private int m_countLimit = 13;
        private int m_curPoolCullAbove = DefaultVFXPoolCullAbove;
        /// <summary>
        /// Seconds left in the current FPS window; it restarts at DefaultFPSInterval after each
        /// measurement.
        /// </summary>
        private float m_fpsCheckInterval = DefaultFPSInterval;
        private int m_frameCount = 0;
        private float m_fps = 30f;

        /// <summary>
        /// Effects currently ticked by Update; lookups by id scan this list linearly.
        /// </summary>
        private List<VFXBase> listVFX = new List<VFXBase>();

        public override void Initialize()
        {

        }

        public bool limitReached
        {
            // True once the live count reaches the current limit, for example 13 effects against a
            // limit of 13.
            get { return listVFX.Count >= m_countLimit; }
        }

        public int countLimitMax
        {
            get { return m_countLimitMax; }
            set
            {
                // A negative value is replaced with 16, then min and max are swapped if needed:
                // setting 5 while the minimum is 10 leaves min 5 and max 10. The current limit is
                // only reclamped at the next FPS check.
                m_countLimitMax = (value >= 0 ? value : DefaultMaxVFXNum_Max);
                int min = System.Math.Min(m_countLimitMin, m_countLimitMax);
                int max = System.Math.Max(m_countLimitMin, m_countLimitMax);
                m_countLimitMin = min;
                m_countLimitMax = max;
            }
        }

        /// <summary>
        /// 清缓存
        /// </summary>
        public void TrimUnusedPrefabPools()
        {
            GameObjectPool.vfxPool.TrimUnusedPools(null);
        }

        public void Sweep(bool all = false)
        {
            AssetsLoader.Sweep(GameObjectPool.vfxPool, all);
        }

        public override void Uninitialize()
        {
            if (GameObjectPool.vfxPool != null)
            {
                // Unload removes each entry it is given from the list, and null entries are
                // removed directly. The list therefore shrinks on every pass until it is empty.
                while (listVFX.Count > 0)
                {
                    if (listVFX[0] != null)
                    {
                        Unload(listVFX[0]);
                    }
                    else
                    {
                        listVFX.RemoveAt(0);
                    }
                }
            }

            listVFX.Clear();
        }

        private void LODUpdate(float deltaTime)
        {
            if (m_fpsCheckInterval > 0)
            {
                m_frameCount++;
                m_fpsCheckInterval -= deltaTime;
                if (m_fpsCheckInterval <= 0)
                {
                    // Elapsed time includes the overshoot past zero. Example: 63 frames at 0.016 s
                    // leave the counter at -0.008, so elapsed time is 1.008 s and fps is about
                    // 62.5, which raises the limit by one.
                    float deltaTimeTemp = DefaultFPSInterval - m_fpsCheckInterval;
                    m_fps = m_frameCount / deltaTimeTemp;
                    m_fpsCheckInterval = DefaultFPSInterval;
                    m_frameCount = 0;

                    if (m_fps > 30)
                    {
                        m_countLimit += 1;
                    }
                    else
                    {
                        m_countLimit -= 1;
                    }

                    // Keeps the limit in range even if min or max changed since the last check.
                    m_countLimit = Mathf.Clamp(m_countLimit, m_countLimitMin, m_countLimitMax);
                }
            }
        }

        public void Update(float deltaTime)
        {
            LODUpdate(deltaTime);

            if (GameObjectPool.vfxPool != null)
            {
                for (int i = 0; i < listVFX.Count; i++)
                {
                    VFXBase vfx = listVFX[i];
                    if (vfx != null)
                    {
                        vfx.Tick(deltaTime);
                    }
                    else
                    {
                        // Null entries are dropped and the index stepped back, so the next entry
                        // is not skipped.
                        listVFX.RemoveAt(i);
                        --i;
                    }

                    // An effect whose tick left it Completed goes straight back to the pool.
                    if (vfx != null && vfx.state == VFXState.Completed)
                    {
                        Unload(vfx);
                    }
                }
            }
        }

        public void Dump()
        {
            if (listVFX.Count > 0)
            {
                for (int i = 0; i < listVFX.Count; ++i)
                {
                    VFXBase vfx = listVFX[i];
                    VFXState state = vfx.state;
                }
            }
        }

        public VFXBase Get(uint id)
        {
            for (int i = 0; i < listVFX.Count; i++)
            {
                if (listVFX[i].id == id)
                {
                    return listVFX[i];
                }
            }
            return null;
        }

        private static T Require<T>(GameObject go) where T : VFXBase
        {
            // An existing component of the requested type is reused as it is; the spawn and
            // caching calls run only for a newly added one.
            T vfx = go.GetComponent<T>();
            if (vfx == null)
            {
                // For a subtype, any other VFXBase components are destroyed before the requested
                // kind is added.
                if (typeof(T) != typeof(VFXBase))
                {
                    var oldOnes = go.GetComponents<VFXBase>();
                    System.Array.ForEach(oldOnes, o => UnityEngine.Object.Destroy(o));
                }

                vfx = go.AddComponent<T>();
                vfx.OnSpawned();
                vfx.CacheComponents();
            }

            return vfx;
        }

        // 创建新的VFX并载入
        public T LoadVFXSync<T>(string prefabPath, bool needAddRootPath = true) where T : VFXBase
        {
            // Returns null only when neither the prefab nor its placeholder loads or no component
            // results; otherwise the effect is registered before it is returned.
            Transform vfxTransform = LoadPrefab(prefabPath, needAddRootPath, typeof(T));
            if (vfxTransform != null)
            {
                T vfx = Require<T>(vfxTransform.gameObject);
                if (vfx != null)
                {
                    EnCache(vfx);
                    return vfx;
                }
            }
            return null;
        }

        // 创建新的VFX并载入
        /// <param name="prefabPath">路径－可以带上".prefab"也可以不带，还有样式("{0}.prefab")／不带扩展名的("{0}")都可以</param>
        public void LoadVFX<T>(string prefabPath, bool needAddRootPath, System.Action<T, object[]> action, params object[] arrObj) where T : VFXBase
        {
            string strFixedPath = FixPath(prefabPath, needAddRootPath);
            Res.ResManager.Instance.LoadAssetsFromPool(strFixedPath, GameObjectPool.vfxPool,
                (vfxTransform, retPath, arr) =>
                {
                    if (vfxTransform != null)
                    {
                        if (action == null)
                        {
                            // Without a callback, the loaded instance goes straight back to the
                            // pool and is never registered.
                            GameObjectPool.vfxPool.Despawn(vfxTransform);
                            return;
                        }

                        T vfx = Require<T>(vfxTransform.gameObject);
                        if (vfx != null)
                        {
                            EnCache(vfx);
                        }
                        Common.Root.RunAction(action, vfx, arrObj);

                    }
                    else
                    {
                        // A failed load still runs the callback, with a null effect.
                        Common.Root.RunAction(action, null, arrObj);
                    }

                });
        }

        /// <summary>
        /// 手动创建特效指定位置播放
        /// </summary>
        /// <param name="prefabPath">prefabPath</param>
        public uint PlayAt(string prefabPath, Vector3 position,
            int layer = 0, IVFXStateListener listener = null, float speedScale = 1f, float scaleSize = 1f, bool async = false, bool needAddRootPath = true)
        {
            // Stays 0 when loading fails, so callers get 0 instead of an id.
            uint VFXid = 0;
            VFXffect vfx = LoadVFXSync<VFXffect>(prefabPath, needAddRootPath);
            if (vfx != null)
            {
                VFXid = vfx.id;
                if (vfx.gameObject.layer != layer)
                {
                    Common.UnityUtils.SetLayerRecursively(vfx.transform, layer);
                }
                vfx.transform.position = position;
                vfx.listener = listener;

                // After ResetLossyScale, the scale size is scaleSize times the local X scale; a
                // local X of 0.5 with scaleSize 2 gives 1.
                Common.UnityUtils.ResetLossyScale(vfx.transform);   //世界缩放默认是1
                vfx.SetScaleSize(scaleSize * vfx.transform.localScale.x);
                vfx.SetSpeedScale(speedScale);
                vfx.Play();
            }
            return VFXid;
        }

        public bool ExistsInPool(string prefabPath, bool withRootPath = true)
        {
            string strFixedPath = FixPath(prefabPath, withRootPath);
            // Applies the same root prefix as loading, so the path must be given in the same form.
            return AssetsLoader.IsInPool(strFixedPath, GameObjectPool.vfxPool);
        }

        public bool ExistsInPoolWithFullPath(string fullPath)
        {
            return AssetsLoader.IsInPool(fullPath, GameObjectPool.vfxPool);
        }

        public void PreloadPrefab(string prefabPath, bool needAddRootPath = true)
        {
            string strFixedPath = FixPath(prefabPath, needAddRootPath);
            Res.ResManager.Instance.LoadAssetsFromPool(strFixedPath, GameObjectPool.vfxPool,
                (vfxTransform, retPath, arr) =>
                {
                    // Warms the pool: the instance is given a VFXffect component and unloaded
                    // right away, without being registered.
                    if (vfxTransform != null)
                    {
                        VFXffect vfx = Require<VFXffect>(vfxTransform.gameObject);
                        if (vfx != null)
                        {
                            Unload(vfx);
                        }
                    }
                });
        }

        public void Unload(VFXBase vfx)
        {
            // Does nothing for a null effect or when the pool is gone. Removing the effect from
            // the list first keeps Update from ticking an effect that is already in the pool.
            if (vfx != null && GameObjectPool.vfxPool != null)
            {
                if (listVFX.Contains(vfx))
                {
                    listVFX.Remove(vfx);
                }
                vfx.gameObject.SetActive(false);
                // Reparented only when needed, so pooled objects sit under the pool's group.
                if (vfx.transform.parent != GameObjectPool.vfxPool.group)
                {
                    vfx.transform.parent = GameObjectPool.vfxPool.group;
                }
                GameObjectPool.vfxPool.Despawn(vfx.transform);
            }
        }

        public void Unload(Transform trans)
        {
            if (trans == null)
            {
                return;
            }

            // Transforms that carry an effect component take the full effect path; bare objects
            // are deactivated, reparented and despawned directly.
            VFXBase vfx = trans.GetComponent<VFXBase>();
            if (vfx != null)
            {
                Unload(vfx);
                return;
            }

            trans.gameObject.SetActive(false);
            if (trans.parent != GameObjectPool.vfxPool.group)
            {
                trans.parent = GameObjectPool.vfxPool.group;
            }
            GameObjectPool.vfxPool.Despawn(trans);
        }

        public bool Unload(uint vfxId)
        {
            VFXBase vfx = Get(vfxId);
            if (vfx != null)
            {
                // The effect is not despawned here; it stays in the list until Update sees its
                // state as Completed.
                vfx.Finish(true);

                if (vfx.transform != null)
                {
                    vfx.transform.parent = null; // 强行解除绑定，避免在池里还获取到位置等信息
                }

                return true;
            }

            return false;
        }

        private Transform LoadPrefab(string prefabPath, bool withPathRoot = true, System.Type type = null)
        {
            string strFixedPath = FixPath(prefabPath, withPathRoot);
            // 优先用菜单传进来的prefab，prefab不存在则用空以资区分
            Transform tPrefab = Res.ResManager.Instance.LoadAssetsFromPool(strFixedPath, GameObjectPool.vfxPool);
            if (tPrefab == null)
            {
                string strDefault = Empty_VFXffect;
                // Type matches are exact, so only VFXMissile and VFXEffectTraction get their own
                // placeholder. Every other type, subclasses included, uses the VFXffect one.
                if (type == typeof(VFXMissile))
                {
                    strDefault = Empty_VFXMissile;
                }
                else if (type == typeof(VFXEffectTraction))
                {
                    strDefault = Empty_VFXEffectTraction;
                }

                tPrefab = Res.ResManager.Instance.LoadAssetsFromPool(strDefault, GameObjectPool.vfxPool);
            }
            return tPrefab;
        }

        public static string FixPath(string prefabPath, bool needAddRootPath)
        {
            if (needAddRootPath)
            {
                for (int i = 0; i < listPrefabPath.Count; i++)
                {
                    if (listPrefabPath[i] == prefabPath)
                    {
                        return listPrefabFullPath[i];
                    }
                }
                string fixedPath = string.Format("{0}/{1}", Root, prefabPath);
                listPrefabPath.Add(prefabPath);
                listPrefabFullPath.Add(fixedPath);

                // Adding the 201st entry evicts the oldest pair, which keeps both lists the same
                // length.
                if (listPrefabPath.Count > 200)
                {
                    listPrefabPath.RemoveAt(0);
                    listPrefabFullPath.RemoveAt(0);
                }

                return fixedPath;
            }
            else
            {
                // Without the root flag, the path is returned unchanged and not cached.
                return prefabPath;
            }
        }

        private void EnCache(VFXBase vfx)
        {
            // ReGenInstId is called when Get already finds an effect with this id, before this one
            // is added.
            if (Get(vfx.id) != null)
            {
                vfx.ReGenInstId();
            }
            listVFX.Add(vfx);
        }
    }
}
