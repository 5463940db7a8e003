/*
 * Lazily builds a cache around a synchronous UI asset load of the skill ring effect prefab, and
 * clones that prefab under a given parent for callers. The property getter creates the cache on
 * first read. AddSkillRingAsChild reads it through that getter, so no setup call is needed
 * beforehand.
 */
using Common.CommonHelper;
using Res;
using UnityEngine;
using Common;

namespace CommonTools
{
    /// <summary>
    /// UI 按钮的特殊效果
    /// </summary>
    public class UIBtnEffectTool: Singleton<UIBtnEffectTool>
    {
        /// <summary>
        /// 挂机槽与挂机球光效的资源
        /// </summary>
        const string HangUpSlotPrefabPath = "UI/Skin/SkillRing";
        /// <summary>
        /// 挂机槽与挂机球光效的预制件
        /// </summary>
        Common.CommonHelper.ContainerUtils.CacheDataByCommand<UnityEngine.GameObject> m_cacheSkillRingVFXPrefab;
        
        /// <summary>
        /// 获取缓存的挂机球光效预制件
        /// </summary>
        public GameObject getCacheSkillRingVFXPrefab
        {
            get
            {
                // Creates the cache object on the first access; later reads reuse the same cache
                // object.
                InitCacheRes();
                return m_cacheSkillRingVFXPrefab == null ? null : m_cacheSkillRingVFXPrefab.GetCacheData();
            }
        }
        
        /// <summary>
        /// 初始化缓存资源
        /// </summary>
        void InitCacheRes()
        {
            if(m_cacheSkillRingVFXPrefab == null)
            {
                // The first delegate loads the prefab from HangUpSlotPrefabPath; the second
                // delegate is passed alongside it and always returns true.
                m_cacheSkillRingVFXPrefab = new Common.CommonHelper.ContainerUtils.CacheDataByCommand<GameObject>(
                    () => { return ResManager.Instance.SyncLoadUIAsset<GameObject>(HangUpSlotPrefabPath); },
                    () => { return true; });
            }
        }
        
        /// <summary>
        /// 为父节点添加挂机球光效
        /// </summary>
        public GameObject AddSkillRingAsChild(GameObject parentObj, int effectDepth = 0, Vector2? effectSize = null)
        {
            // Returns null without creating anything when the parent is null, when the prefab
            // could not be obtained, or when NGUITools.AddChild returns null.
            if (parentObj != null)
            {
                var cacheChargedPrefab = getCacheSkillRingVFXPrefab;
                if (cacheChargedPrefab != null)
                {
                    GameObject effectObj = NGUITools.AddChild(parentObj, cacheChargedPrefab);
                    if (effectObj != null)
                    {
                        var effectTexture = effectObj.GetComponent<UITexture>();
                        // Depth and size are applied only when the clone carries a UITexture;
                        // otherwise the clone is returned unchanged. Size components are truncated
                        // to int, so (120.7, 64.2) gives width 120 and height 64.
                        if (effectTexture != null)
                        {
                            effectTexture.depth = effectDepth;
                            if (effectSize != null)
                            {
                                Vector2 size = (Vector2)effectSize;
                                effectTexture.width = (int)size.x;
                                effectTexture.height = (int)size.y;
                            }
                        }
                        return effectObj;
                    }
                }
            }
            
            return null;
        }
    }
}
