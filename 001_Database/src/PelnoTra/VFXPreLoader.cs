/*
 * Warms up effect assets by briefly playing them at a fixed position and then unloading them.
 * PreLoadSkillVFX turns skill infos into ids. LoadSkillVFX gathers each non-public skill's effect
 * names from the skill config and starts the loadVFX coroutine. That coroutine plays every name
 * not yet in the VFX pool plus the common effects, waits 1.5 seconds, unloads them all and then
 * calls the callback. When no coroutine is started, LoadSkillVFX calls the callback itself.
 * AsyncRequireLoad loads one effect asynchronously and finishes it as soon as it arrives.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using PelroTo;
using Common;
using Database;
using Network.Messages;

namespace PelnoTra
{
    public static class VFXPreLoader
    {
        /// <summary>
        /// Position where preload effects are played; every preload shares it.
        /// </summary>
        public static Vector3 PreloadVFXPos
        {
            get { return preloadVFXPos; }
            set { preloadVFXPos = value; }
        }

        /// <summary>
        /// 预加载技能特效
        /// </summary>
        /// <param name="skillInfos">技能id列表</param>
        /// <param name="callBack">回调函数</param>
		public static void PreLoadSkillVFX(List<SkillInfo> skillInfos, Action callBack)
		{
			// A null or empty list skips loading and invokes callBack straight away.
			if (skillInfos != null && skillInfos.Count > 0)
			{
				List<int> ids = new List<int>();

				for (int i = 0; i < skillInfos.Count; i++)
				{
					ids.Add((int)skillInfos[i].m_id);
				}
				LoadSkillVFX(ids, callBack);
			}
			else
			{
				if (callBack != null)
				{
					callBack();
				}
			}
		}

        //加载技能特效
        private static List<string> GetSkillSfxNames(Database.Cfgskill skillInfo)
        {
            // Collects up to five names in a fixed order: attack, hit, missile, prepare and
            // charge, skipping empty ones. A null skill gives null rather than an empty list.
            if (skillInfo != null)
            {
                var sfxNameList = new List<string>();

                //1. 攻击特效
                string attackSfx = skillInfo.SkillAttackSfx;
                //2. 受击特效
                string beAttackedSfx = skillInfo.SkillBeAtkSfx;
                //3. 武器特效
                string missileSfx = skillInfo.SkillMissileSfx;
                //4. 技能喊话
                string skillCry = skillInfo.SkillPrepareSfx;
                //5. 技能吟唱特效
                string chargeSfx = skillInfo.ChargeSfx;

                if (!string.IsNullOrEmpty(attackSfx))
                {
                    sfxNameList.Add(attackSfx);
                }
                if (!string.IsNullOrEmpty(beAttackedSfx))
                {
                    sfxNameList.Add(beAttackedSfx);
                }
				if (!string.IsNullOrEmpty(missileSfx))
                {
                    sfxNameList.Add(missileSfx);
                }
                if (!string.IsNullOrEmpty(skillCry))
                {
                    sfxNameList.Add(skillCry);
                }
                if (!string.IsNullOrEmpty(chargeSfx))
                {
                    sfxNameList.Add(chargeSfx);
                }

                return sfxNameList;
            }

            return null;
        }

        /// <summary>
        /// Stays at the origin unless set through PreloadVFXPos.
        /// </summary>
        private static Vector3 preloadVFXPos = Vector3.zero;
        /// <summary>
        /// PlayCommonEffect plays these whenever loadVFX is asked to play the common set.
        /// </summary>
        private static List<string> ms_commonEffectList =
            new List<string>{
				"other/vfx_26_1",	//小怪出生特效
				"other/vfx_26_2",   //通用圈,模式1
				"other/vfx_26_3"	//角色出场特效
			}; 

        /// <summary>
        /// 特效调用间隔
        /// 这样设计的目的是为了预加载不会出现卡顿现象，可能出现的原因是某一帧同时加载多个（比如：20多个）特效，特效播完再销毁，这里一次加载就销毁了
        /// 为了优化，做成单个特效逐帧加载方式
        /// </summary>
        private const float ms_preloadVFXIntervalTime = 1.5f;

		/// <summary>
		/// 加载特效列表
		/// </summary>
		/// <param name="SfxList">Vfx list.</param>
		/// <param name="needPlayCommon">If set to <c>true</c> play common.</param>
		/// <param name="func">Func.</param>
        public static IEnumerator loadVFX(List<string> SfxList, bool needPlayCommon = false, Action func = null)
        {
            // Every id played here is collected so the whole batch can be unloaded together after
            // the wait.
            List<uint> vfxIDList = new List<uint>();
            try
            {
                /// ------------------分帧加载技能特效资源-------------------------------
                if (SfxList != null && SfxList.Count > 0)
                {
                    for (int sfxCount = 0; sfxCount < SfxList.Count; sfxCount++)
                    {
                        string sfxName = SfxList[sfxCount];
                        // Empty names and the literal "0" are skipped, as are names already in the
                        // VFX pool.
                        if (!string.IsNullOrEmpty(sfxName) && sfxName != "0")
                        {
                            if (!VFXManager.Instance.ExistsInPool(SfxList[sfxCount]))
                            {
                                if (!needPlayCommon)//如果是公共特效（进场特效），不需等帧数，否则画图会受影响
                                {
                                    // Without the common set, each new effect gets its own frame;
                                    // with it, all effects play in the same frame. LoadSkillVFX
                                    // passes true.
                                    yield return new WaitForEndOfFrame();
                                }
                                // Played at preloadVFXPos on layer 0; the returned id is kept for
                                // the unload below.
                                uint vfxID = VFXManager.Instance.PlayAt(SfxList[sfxCount],
                                                                        preloadVFXPos,
                                                                        0,  //layer
                                                                        null, //VFXCallback 滞空作为预下载
                                                                        1,
                                                                        1,
                                                                        true,
                                                                        true);

                                vfxIDList.Add(vfxID);
                            }
                        }
                    }
                }
                /// ------------------播放（加载）公共特效（进场特效，血条，光圈，等）-------------------------------
                if (needPlayCommon)
                {
                    PlayCommonEffect(vfxIDList);
                }

                ///---------------- 加载完成后卸载
                if (vfxIDList.Count > 0)
                {
                    // The effects stay live for ms_preloadVFXIntervalTime before unloading; when
                    // nothing new was played, the wait is skipped.
                    yield return new WaitForSeconds(ms_preloadVFXIntervalTime);

                    for (int i = 0, _len = vfxIDList.Count; i < _len; i++)
                    {
                        VFXManager.Instance.Unload(vfxIDList[i]);
                    }
                }

                ///---------------- 加载完成后等所有特效从vfxpool消失
                yield return new WaitForEndOfFrame();
            }
            finally
            {
                // Runs when the coroutine completes and also when an exception escapes the body,
                // so the caller's callback is still reached.
                if (func != null)
                {
                    func();
                }

                if (vfxIDList != null)
                {
                    vfxIDList.Clear();
                    vfxIDList = null;
                }
            }
        }

        private static void PlayCommonEffect(List<uint> vfxIDList)
        {
            if (ms_commonEffectList != null)
            {
                ms_commonEffectList.ForEach((_vfxName) =>
                {
                    // Common effects already in the pool are skipped. New ids go into the caller's
                    // list so they are unloaded with the rest.
                    if (!VFXManager.Instance.ExistsInPool(_vfxName))
                    {

                    uint vfxID = VFXManager.Instance.PlayAt(_vfxName, 
                                                            preloadVFXPos, 
                                                            0,  //layer
                                                            null, //VFXCallback 滞空作为预下载
                                                            1,
                                                            1,
                                                            true,
                                                            true
                                                            );
                    vfxIDList.Add(vfxID);
                    }
                });

                ms_commonEffectList.TrimExcess();
            }
        }

        /// <summary>
        /// 根据传入的技能IDs加载技能特效
        /// </summary>
        /// <param name="skillIDs">Skill I ds.</param>
        /// <param name="callBack">Call back.</param>
        private static void LoadSkillVFX(List<int> skillIDs, Action callBack)
        {
			bool hadOpenLoader = false;
            try
            {
                if (skillIDs != null && skillIDs.Count > 0)
                {
                    List<string> PreLoadSkillNames = new List<string>();
                    
                    //需要预加载的特效数据；
                    skillIDs.ForEach((_id)=>
                             {
                                Database.Cfgskill skill = Database.Cfgskill.Get(_id);
                                // Public skills contribute no effects and ids without a config row
                                // are ignored. Names shared by several skills are added once per
                                // skill.
                                if (skill != null && skill.SkillType != (int)SkillType.PublicSkill)
                                { 
                                    List<string> sfxNames = GetSkillSfxNames(skill);
                                    if (sfxNames != null)
                                    {
                                        PreLoadSkillNames.AddRange(sfxNames);
                                    }  
                                }
                             });

                    //第一步：首先加载技能特效
                    Common.Root.coro.StartCoroutine(loadVFX(PreLoadSkillNames, true, callBack));
                    
                    // From here the coroutine owns the callback, so the finally block below won't
                    // call it.
                    hadOpenLoader = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception while gathering names is logged as a warning, and the callback is
                // still invoked below.
                Common.ULogFile.sharedInstance.LogWarning("PreLoadSkillVFX Exception : " + ex.ToString());
				hadOpenLoader = false;
            }
            finally
            {
                // Covers an empty id list and any failure before the coroutine started.
                if (!hadOpenLoader)
                {
                    if (callBack != null)
                    {
                        callBack();
                    }
                }
            }
        }
        /// <summary>
        /// Requests an asynchronous load; when the effect arrives it is finished at once and
        /// detached from its parent. A null or empty path only logs an error.
        /// </summary>
        public static void AsyncRequireLoad(string resourcesPath)
        {
            if (!string.IsNullOrEmpty(resourcesPath))
            {
                Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(
                    resourcesPath,
                    true,	//asyncLoad
                    (VFXffect sfx, object[] arr) =>
                {
                    if (sfx != null)
                    {
                        sfx.Finish(true);
                        if (sfx.transform)
                        {
                            sfx.transform.parent = null;
                        }
                    }
                },
                new object[] { });
            }
            else
            {
                Common.ULogFile.sharedInstance.LogErrorEx("AssetsLog", "AsyncRequireLoad failed! file path is null");
            }
        }
	}
}
