/*
 * Blends each lightmap of one set into its partner from a second set over MaxChangeTime seconds,
 * then leaves the scene on the second set. m_lightMaps must hold both sets before BeginChange is
 * called: the first half are the starting maps and the second half the targets, paired by
 * position. On the High setting, a shader renders each pair into a RenderTexture, and an external
 * Texture2D wraps that texture so LightmapSettings can use the result directly. Lower settings, a
 * map change, EndMerge or the end of the blend destroy the component, and OnDestroy then frees
 * what it created.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using System.Linq;
using Common;

namespace DayNightSwitch
{
    //两个光照图一起渲染（字典序靠前的是Dark场景的，字典序靠后的是Slight场景的）
    public class LightMapsMerge : MonoBehaviour
    {
        public enum PerformanceSetting
        {
            Low = 1,
            Normal = 2,
            High = 3
        }

        const int LightMapCount = 3;
        public const float MaxChangeTime = 3;

        RenderTexture[] m_rt;
        public List<Texture2D> m_lightMaps;

        Shader m_renderShader;
        Material[] m_mats;
        Texture2D[] m_textures;

        /// <summary>
        /// Render-texture width and height per setting; a setting missing here falls back to 512 by
        /// 512 in Initialize.
        /// </summary>
        static Dictionary<int, int[]> m_settingDict = new Dictionary<int, int[]>()
        {
            {(int)PerformanceSetting.High ,new int[] {512,512}},
            {(int)PerformanceSetting.Normal ,new int[] {256,256}},
            {(int)PerformanceSetting.Low ,new int[] {128,128}},
        };

        void Awake()
        {
            Game.Sig.scene.slot_ChangeMap += OnChangeMap;
        }

        /// <summary>
        /// Frees every render texture, material and wrapper texture, walking up to the longest of
        /// the three arrays so each one is cleared even if their sizes differ.
        /// </summary>
        void OnDestroy()
        {
            Game.Sig.scene.slot_ChangeMap -= OnChangeMap;
            int length = 0;
            if (m_rt != null)
            {
                length = Math.Max(length, m_rt.Length);
            }
            if (m_mats != null)
            {
                length = Math.Max(length, m_mats.Length);
            }
            if (m_textures != null)
            {
                length = Math.Max(length, m_textures.Length);
            }
            for (int i = 0; i < length; i++)
            {
                if (m_rt != null && m_rt.Length > i)
                {
                    // A render texture that is still the active target is left in place.
                    if (m_rt[i] != null && RenderTexture.active != m_rt[i])
                    {
                        m_rt[i].Release();
                        Destroy(m_rt[i]);
                        m_rt[i] = null;
                    }
                }
                if (m_mats != null && m_mats.Length > i)
                {
                    Material mat = m_mats[i];
                    m_mats[i] = null;
                    if (mat != null)
                    {
                        Destroy(mat);
                    }
                }
                if (m_textures != null && m_textures.Length > i)
                {
                    Texture2D texture = m_textures[i];
                    m_textures[i] = null;
                    if (texture != null)
                    {
                        Destroy(texture);
                    }
                }
            }
            if (m_lightMaps != null)
            {
                m_lightMaps.Clear();
            }
            GCUtils.RunUnloadAssets();
        }

        /// <summary>
        /// Allocates one render texture and one material per lightmap pair; any setting other than
        /// High, or a map change in progress, leaves both arrays unset.
        /// </summary>
        void Initialize(PerformanceSetting setting)
        {
            if (setting == PerformanceSetting.Low || setting == PerformanceSetting.Normal || Singleton<DayNightManager>.Instance.IsChangeMap)
            {
                return;
            }
            // Half the list, one per pair; for example, 6 lightmaps give 3.
            int realCnt = m_lightMaps.Count >> 1;

            //初始化RenderTarget
            if (m_rt == null && m_lightMaps != null)
            {
                m_rt = new RenderTexture[realCnt];
                int[] arr = null;
                m_settingDict.TryGetValue((int)setting, out arr);
                for (int i = 0; i < m_rt.Length; i++)
                {
                    if (arr != null && arr.Length > 1)
                    {
                        m_rt[i] = new RenderTexture(arr[0], arr[1], 0, RenderTextureFormat.Default);
                    }
                    else
                    {
                        m_rt[i] = new RenderTexture(512, 512, 0, RenderTextureFormat.Default);
                    }
                    m_rt[i].filterMode = FilterMode.Point;
                    m_rt[i].wrapMode = TextureWrapMode.Clamp;
                    m_rt[i].Create();
                }
            }

            //初始化材质
            m_renderShader = Shader.Find("Bramero/lightmapped/LightMapMerge");
            // If the shader is not found, no materials are made and BeginChange skips the blending
            // setup, so the coroutine only waits before the target maps are applied.
            if (m_mats == null && m_lightMaps != null && m_renderShader != null)
            {
                m_mats = new Material[realCnt];
                for (int i = 0; i < m_mats.Length; i++)
                {
                    m_mats[i] = new Material(m_renderShader);
                }
            }
        }

        /// <summary>
        /// 开始光照扫描
        /// </summary>
        public void BeginChange(PerformanceSetting setting = PerformanceSetting.High)
        {
            // Any setting other than High, or a map change, applies the target lightmaps straight
            // away and removes this component.
            if (setting == PerformanceSetting.Low || setting == PerformanceSetting.Normal || Singleton<DayNightManager>.Instance.IsChangeMap)
            {
                SetToRealLightMap(m_lightMaps);
                Destroy(this);
                return;
            }
            Initialize(setting);
            int realCnt = m_lightMaps.Count >> 1;

            //合并两个光照图
            if (m_lightMaps != null && m_mats != null && m_lightMaps.Count >= 2)
            {
                // An odd count returns before the coroutine starts, so the scene lightmaps stay as
                // they were and the component stays attached.
                if (m_lightMaps.Count % 2 != 0)
                {
                    //添加保护
                    return;
                }
                // Pairs index i with i + realCnt; with 4 lightmaps, 0 blends into 2 and 1 into 3.
                for (int i = 0; i < realCnt; i++)
                {
                    if (m_mats.Length > i && m_lightMaps.Count > i + realCnt)
                    {
                        m_mats[i].SetTexture("_FromTex", m_lightMaps[i]);
                        m_mats[i].SetTexture("_ToTex", m_lightMaps[i + realCnt]);
                    }
                }

                //创建LightMap的中间贴图
                m_textures = new Texture2D[realCnt];
                for (int i = 0; i < m_textures.Length && i < m_lightMaps.Count && i < m_rt.Length; i++)
                {
                    // Each wrapper shares the render texture's native pointer, so every Blit into
                    // m_rt[i] shows up through m_textures[i] without a copy; the wrapper's size is
                    // taken from the starting lightmap.
                    m_textures[i] = Texture2D.CreateExternalTexture(m_lightMaps[i].width, m_lightMaps[i].height,
                        TextureFormat.ARGB32, false, false, m_rt[i].GetNativeTexturePtr());
                }
            }
            // Only High gets this far, so the blend is redrawn every 0.05 s.
            float changeInterval = setting == PerformanceSetting.High ? 0.05f : 0.1f;
            StartCoroutine(ChangeLightMaps(false, changeInterval));
        }

        /// <summary>
        /// Steps the blend factor until MaxChangeTime seconds of Time.time have passed, reassigning
        /// the lightmap array each step so the new render results are used.
        /// </summary>
        System.Collections.IEnumerator ChangeLightMaps(bool changeByFrame, float interval = 0.1f)
        {
            try
            {
                if (m_lightMaps != null)
                {
                    float curPra = 0f;
                    LightmapData[] newLightData = new LightmapData[m_lightMaps.Count / 2];

                    float startTime = Time.time;
                    float endTime = startTime + MaxChangeTime;
                    float delta = 0;
                    while (Time.time <= endTime)
                    {
                        if (Singleton<DayNightManager>.Instance.IsChangeMap)
                        {
                            break;
                        }
                        delta = Time.time - startTime;
                        // Progress is the elapsed time over MaxChangeTime, clamped to 0..1 and
                        // then eased; for example, 1.5 s in gives an input of 0.5.
                        curPra = EasyMath.easeOutCubic(0, 1, Mathf.Clamp01(delta / MaxChangeTime));

                        if (m_mats != null && newLightData != null && newLightData.Length > 0 && m_textures != null && m_rt != null)
                        {
                            for (int i = 0; i < newLightData.Length && i < m_mats.Length && i < m_textures.Length && i < m_rt.Length; i++)
                            {
                                m_mats[i].SetFloat("_LerpPra", curPra);
                                newLightData[i] = new LightmapData();
                                newLightData[i].lightmapLight = m_textures[i];
                                GraphicsUtils.Blit(m_rt[i], m_mats[i]);
                            }


                            // Assigned after every Blit pass; the array holds the wrapper
                            // textures, not the source lightmaps.
                            LightmapSettings.lightmaps = newLightData;
                        }
                        if (changeByFrame)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        else
                        {
                            yield return new WaitForSeconds(interval);
                        }
                    }
                }
            }
            finally
            {
                // During a map change the target maps are not applied; on every other exit they
                // are. The component is destroyed either way, which runs OnDestroy.
                if (!Singleton<DayNightManager>.Instance.IsChangeMap)
                {
                    SetToRealLightMap(m_lightMaps);
                }
                Destroy(this);
            }
        }

        /// <summary>
        /// Applies only the second half of the list. For example, 6 maps set entries 3, 4 and 5;
        /// with 5 maps only 2 and 3 are used and the last is left out; a single map gives an empty
        /// array.
        /// </summary>
        public static void SetToRealLightMap(List<Texture2D> lightMaps)
        {
            if (lightMaps != null)
            {
                int realCnt = lightMaps.Count / 2;
                LightmapData[] newLightData = new LightmapData[realCnt];
                for (int i = 0; i < newLightData.Length && lightMaps != null && i + realCnt < lightMaps.Count; i++)
                {
                    newLightData[i] = new LightmapData();
                    newLightData[i].lightmapLight = lightMaps[Math.Min(i + realCnt, lightMaps.Count - 1)];
                }
                LightmapSettings.lightmaps = newLightData;
            }
        }

        /// <summary>
        /// Called through the scene's change-map signal; stops the blend, applies the target maps
        /// and removes the component.
        /// </summary>
        void OnChangeMap(Database.Cfgmapsetting map)
        {
            StopAllCoroutines();
            SetToRealLightMap(m_lightMaps);
            Destroy(this);
        }

        /// <summary>
        /// 结束Merge流程
        /// </summary>
        public void EndMerge()
        {
            // Stops the blend without calling SetToRealLightMap itself, unlike OnChangeMap.
            StopAllCoroutines();
            Destroy(this);
        }
    }
}
