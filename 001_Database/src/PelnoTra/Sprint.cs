/*
 * Runs a dash toward a point: a fixed distance short of the skill target when there is a clear
 * straight line to it, or otherwise along the owner's facing. On enable, DisplaySprintEffect picks
 * that point and plays the charge animation, sound and effect. It then calls PlaySprintEffect,
 * which gets a navigator path, derives the dash duration from the path length and speed (or from a
 * fixed configured time) and builds a cumulative arrival time for each waypoint. Each OnTick
 * places the owner between the two waypoints that bracket the elapsed time. Uninitialize restores
 * the field defaults so the state can be initialized again.
 */
using UnityEngine;
using static PelroTo.SlotTool;
using System.Collections.Generic;
using UnityEngine.PlayerLoop;
using UnityEngine.Networking;
using PelroTo;
using System;
using PelroTo.VFX;
using Common;

namespace PelnoTra
{
    public class Sprint : SkillState
    {
        /// <summary>
        /// Loads speed, stop distance and fixed time from the skill tables as soon as the state is
        /// built.
        /// </summary>
        public Sprint(Skill si):base(si)
        {
            SetConfigData(si);
        }
        /// <summary>
        /// Re-reads the table values after the base reset, so each initialization uses the current
        /// skill's numbers.
        /// </summary>
        public override void Initialize(Skill si)
        {
            base.Initialize(si);

            SetConfigData(si);
        }
        /// <summary>
        /// Restores each changing field to its declared default; m_defaultDistance is never
        /// changed, so it is not reset.
        /// </summary>
        public override bool Uninitialize()
        {
            bool result = base.Uninitialize();

            m_sprintVfxId = 0;
            m_durationTime = 1.0f;
            targetLength = 0;
            m_plistPos.Clear();
            m_plistTime.Clear();

            skillToPosition = Vector2.zero;
            SprintSpeed = 15;
            SprintTime = -1f;
            targetDistance = 0f;
            m_excuted = false;
            m_playSprintSoundDistance = 0.5f;

            return result;
        }
        /// <summary>
        /// Id of the charge effect started in DisplaySprintEffect; 0 means none is playing.
        /// </summary>
        uint m_sprintVfxId;
        /// <summary>
        /// Dash length in seconds. Initial uses the default of 1 until PlaySprintEffect replaces it
        /// with the path-based value.
        /// </summary>
        float m_durationTime = 1.0f;
        /// <summary>
        /// Gap left to cover after the stop offsets are subtracted; SprintToPosition compares it
        /// with the sound threshold.
        /// </summary>
        float targetLength;
        /// <summary>
        /// Extra distance to stop short of the target, taken from effect Param1.
        /// </summary>
        float targetDistance;
        /// <summary>
        /// Waypoints and their cumulative arrival times. OnTick interpolates only while both lists
        /// have the same count; CalcTimeInterval skips repeated consecutive points, so a path that
        /// contains them leaves the two lists different in length.
        /// </summary>
        List<Vector2> m_plistPos = new List<Vector2>();
        List<float> m_plistTime = new List<float>();
        Vector2? skillToPosition = Vector2.zero;
        /// <summary>
        /// Units per second. A value of 0 selects fixed-time mode, which uses SprintTime instead.
        /// </summary>
        float SprintSpeed = 15;
        /// <summary>
        /// Fixed dash time in seconds, converted from the millisecond Param3. The default of -1
        /// means it is not set.
        /// </summary>
        public float SprintTime = -1f;
        /// <summary>
        /// Set by PlaySprintEffect so that it builds the path and times only once per activation.
        /// </summary>
        bool m_excuted = false;
        /// <summary>
        /// The charge sound is skipped when the remaining gap is below this value. It is
        /// overwritten from the global setup entry.
        /// </summary>
        float m_playSprintSoundDistance = 0.5f;
        float m_defaultDistance = 2f;
        /// <summary>
        /// Uses only the first effect entry of the skill. Example: Param2 = 0 and Param3 = 500 give
        /// SprintTime = 0.5 s.
        /// </summary>
        void SetConfigData(Skill si)
        {
            var cfg = Database.Cfgskill.Get((int)skill.skillId);
            if (cfg != null && cfg.Effects != null)
            {
                var effectCfg = Database.Cfgskill_effect.Get(cfg.Effects[0]);
                if (effectCfg != null)
                {
                    SprintSpeed = effectCfg.Param2;
                    targetDistance = effectCfg.Param1;
                    // SprintTime is set only in fixed-time mode; with a nonzero speed it keeps its
                    // earlier value.
                    if (SprintSpeed == 0)
                    {
                        SprintTime = effectCfg.Param3 / 1000f;
                    }
                }
            }

            var soundLimitCfg = Database.Cfgglobalsetup.Get("dash_soundlimit");

            if (soundLimitCfg != null && soundLimitCfg.setpara != null)
            {
                // Single.Parse throws when the setup text is not a number.
                m_playSprintSoundDistance =  Single.Parse(soundLimitCfg.setpara);
            }
        }
        /// <summary>
        /// Sets the period from the default duration; PlaySprintEffect resets it once the real path
        /// time is known.
        /// </summary>
        public override void Initial()
        {
            SetPeriod(GetDurationTime(this));
        }
        public override float GetDurationTime(SkillState skillState)
        {
            return m_durationTime;
        }
        public override void OnEnable()
        {
            base.OnEnable();
             
            DisplaySprintEffect();
        }
        public override void OnTick(float deltaTime)
        {
            if (m_plistPos.Count > 0 && owner != null)
            {
                // The dash ends early once the owner is within 0.1 units of the target result
                // position.
                if (owner.transform != null && owner.GetDistance2d(skill.targetResult.pos) <= 0.1f)
                {
                    FinishState();
                }
                else if (m_plistPos.Count == m_plistTime.Count)
                {
                    // Finds the first waypoint whose time has not yet passed and interpolates from
                    // the waypoint before it. Example: times [0, 0.2, 0.4] and runtime 0.3 choose
                    // index 2, giving t = (0.3 - 0.2) / 0.2 = 0.5, the midpoint of points 1 and 2.
                    for (int index = 1; index < m_plistTime.Count; ++index)
                    {
                        // Ends the state only at the last waypoint and only in speed mode
                        // (SprintTime not positive); in fixed-time mode this check never ends the
                        // state.
                        if (m_plistTime[index] <= runtime &&  m_plistTime.Count <= index+1 && SprintTime <= 0f)
                        {
                            FinishState();

                            break;
                        }
                        if (m_plistTime[index] >= runtime)
                        {
                            Vector2 p0 = m_plistPos[index - 1];
                            Vector2 p1 = m_plistPos[index];
                            float t0 = m_plistTime[index - 1];
                            float t1 = m_plistTime[index];

                            float t = (runtime - t0) / (t1 - t0);
                            t = Mathf.Clamp01(t);

                            Vector2 p = Vector2.Lerp(p0, p1, t);
                            owner.RayCastToGroundXOZ(p);
                            break;
                        }
                    }
                }
            }

            base.OnTick(deltaTime);
        }
        /// <summary>
        /// The effect is stopped here only when it was started unbound (ChargeSfxBind == 0, the
        /// same flag passed when it was played). The id is cleared in both cases.
        /// </summary>
        public override void OnDisable()
        {
            if (m_sprintVfxId > 0 && owner != null && owner.vfxPlayer != null)
            {
                if (skillDef.m_baseData.ChargeSfxBind == 0)
                {
                    owner.vfxPlayer.Stop(m_sprintVfxId);
                }
                m_sprintVfxId = 0;
            }
        }
        public override bool IsFinish()
        {
            return base.IsFinish();
        }

        /// <summary>
        /// Runs at most once per activation, guarded by m_excuted. The duration comes from the
        /// walked path length returned by the navigator.
        /// </summary>
        public void PlaySprintEffect(float m_x, float m_y)
        {
            if (m_excuted || owner == null || owner.transform == null)
            {
                return;
            }
            m_excuted = true;

            Vector2 dest = new Vector2(m_x, m_y);

            var resultPath = owner.scene.navigator.GetPath(owner.position2d, dest);
            if (resultPath != null)
            {
                // The navigator's waypoint list becomes the path that OnTick walks.
                m_plistPos = resultPath;

                float distance = CalcDistance();

                // Example: a path length of 6 and SprintSpeed = 15 give a duration of 0.4 s.
                if (SprintSpeed != 0f)
                {
                    m_durationTime = distance / SprintSpeed;
                }
                else
                {
                    m_durationTime = SprintTime;
                }

                // A duration this small, from a path of length zero or an unset SprintTime, ends
                // the dash at once.
                if (m_durationTime <= 0.001f)
                {
                    FinishState();
                    return;
                }

                CalcTimeInterval(distance, m_durationTime);

                // Turns the owner only when both coordinates differ, so a move along a single axis
                // keeps the current facing.
                if (dest.x != owner.position2d.x && dest.y != owner.position2d.y)
                {
                    owner.SetDirection2d(dest - owner.position2d, false);
                }

                // Resetting runtime makes OnTick start interpolating from waypoint 0.
                runtime = 0.0f;
                SetPeriod(m_durationTime);
            }
            else
            {
                FinishState();
            }

        }
        /// <summary>
        /// The order of steps is fixed: choose the destination, play the animation, sounds and
        /// effect, store the destination on the skill, send the request, and only then start
        /// moving.
        /// </summary>
        void DisplaySprintEffect()
        {
            var resLen = 0f;
            
            bool playSound = true;
            // With no target, SprintToPosition returns null and leaves playSound true, and
            // MoveToDir's result replaces it.
            skillToPosition = SprintToPosition(out playSound);
            if (skill.target == null)
            {
                skillToPosition = MoveToDir();
            }
                
            if (skillToPosition.HasValue)
            {
                //需要策划策划配置取的 charge 动作。
                if (SprintSpeed == 0f && SprintTime > 0f)
                {
                    resLen = skill.PlayAnimationWithCustomSpeedScale(this, skillDef.m_baseData.ChargeAction, WrapMode.Loop, SprintTime);
                }
                else
                {
                    resLen = skill.PlayAnimation(this, skillDef.m_baseData.ChargeAction, WrapMode.Loop);
                }
                skill.PlayerAttackSound();
                if (playSound)
                {
                    skill.PlayChargeSound(resLen);
                }
                //播放和动作绑定的特效，非绑定特效。
                if (!string.IsNullOrEmpty(skillDef.m_baseData.ChargeSfx))//技能的特效文件名。如果为空则特效不播发。
                {
                    VFXHelper.PlayEntitySlotVFX(owner, skillDef.m_baseData.ChargeSfx, skillDef.m_baseData.ChargeSfxSlots, out m_sprintVfxId, skillDef.m_baseData.ChargeSfxBind == 0, null, 1f, skillDef.m_baseData.ChargeSfxScal); //特效的挂载点对应的参数
                    // The effect id is also added to the skill's own list of effect ids.
                    skill.m_vfxIds.Add(m_sprintVfxId); 
                } 
                skill.m_toPosition = skillToPosition;
                // The request is sent only if the skill has not already been marked as used
                // successfully.
                if (!skill.m_isSkillUseSucc)
                    skill.SendRequest();

                float x = skillToPosition.Value.x;
                float y = skillToPosition.Value.y;
                PlaySprintEffect(x, y);
            }
            else
            {
                FinishState();
            }
        }
        
        /// <summary>
        /// Example: target 10 units away, targetDistance 1, both radii 0.5 and default gap 2 give
        /// targetLength = 10 - 1 - 0.5 - 0.5 - 2 = 6. The destination is 4 units back from the
        /// target toward the owner. Returns null when there is no target or no straight line to it,
        /// and also when the result lands exactly on (0, 0).
        /// </summary>
        Vector2? SprintToPosition(out bool playSound)
        {
            playSound = true;
            var m_toPosition = Vector2.zero;
            if (skill.target != null && skill.target.transform != null && owner.scene!=null && skill.owner.transform != null)
            {
                Vector2 targetPos = skill.target.position2d;
                Vector2 ownerPos = skill.owner.position2d;

                var navigator = owner.scene.navigator;

                if (navigator != null && navigator.CanGoDirect(ownerPos, targetPos))
                {
                    Vector2 temp = new Vector2(targetPos.x - ownerPos.x, targetPos.y - ownerPos.y);
                    float tempSqrt = Mathf.Sqrt(temp.sqrMagnitude);
                    if (tempSqrt != 0.0)
                    {
                        var radiusD = skill.target.logicBodyRadius;
                        var radiusS = skill.owner.logicBodyRadius;

                        targetLength = tempSqrt-targetDistance-radiusD - radiusS - m_defaultDistance;
                        if (targetLength > 0f)
                        {
                            Vector2 dir = temp;
                            dir.Normalize();
                            m_toPosition = targetPos + dir * (0 - targetDistance - radiusD - radiusS - m_defaultDistance);
                        }
                        else
                        {
                            // When the gap is already used up, the destination is the owner's own
                            // position.
                            m_toPosition = ownerPos;
                        }



                        // Sound is skipped below the threshold (0.5 by default), and this includes
                        // negative gaps.
                        if (targetLength < m_playSprintSoundDistance)
                        {
                            playSound = false;
                        }
                    }
                    else
                    {
                        m_toPosition = targetPos;
                    }
                }
            }

            if (m_toPosition == Vector2.zero)
            {
                return null;
            }

            return m_toPosition;
        }
        /// <summary>
        /// Aims m_skillMoveDistance ahead along the facing direction. If the straight line is
        /// blocked, it halves the remaining span five times: a reachable midpoint becomes the new
        /// start and a blocked one becomes the new end. Example: a distance of 8 with a wall at 5
        /// tests 4, then 6, then 5, and so on, closing in on the wall. It returns null only when
        /// the scene, transform or navigator is missing.
        /// </summary>
        Vector2? MoveToDir()
        {
            Vector2 toPosition = Vector2.zero;
            if(owner.scene !=null && skill.owner.transform != null)
            {
                Vector2 startPosition = skill.owner.position2d;

                //使用朝向
                Vector2 dirHeading = new Vector2(skill.owner.skin.root.forward.x, skill.owner.skin.root.forward.z);
                dirHeading.Normalize();
                toPosition = startPosition + dirHeading * skillDef.m_baseData.m_skillMoveDistance;

                var navigator = owner.scene.navigator;
                if (toPosition != null && navigator != null)
                {
                    if (navigator.CanGoDirect(startPosition, toPosition))
                    {
                        return toPosition;
                    }

                    Vector2 move = Vector2.Lerp(startPosition, toPosition, 0.5f);
                    for (int i = 0; i < 5; i++)
                    {
                        if (navigator.CanGoDirect(startPosition, move))
                        {
                            startPosition = move;
                        }
                        else
                        {
                            toPosition = move;
                        }
                        move = Vector2.Lerp(startPosition, toPosition, 0.5f);
                    }

                    if (navigator.CanGoDirect(startPosition, move))
                    {
                        return move;
                    }

                    // If the last midpoint is still blocked, the farthest point reached so far is
                    // returned.
                    return startPosition;

                }
            }
            return null;
        }

        /// <summary>
        /// Sums the segment lengths and skips repeated points. A path of fewer than two points
        /// gives 0, which makes PlaySprintEffect end the dash in speed mode.
        /// </summary>
        float CalcDistance()
        {
            float distance = 0;
            if (m_plistPos == null || m_plistPos.Count < 2)
            {
                return distance;
            }

            Vector2 p0 = m_plistPos[0];
            for (int i = 1; i < m_plistPos.Count; ++i)
            {
                Vector2 p1 = m_plistPos[i];

                if (p1 != p0)
                {
                    distance += MathLib.GetDistance(p0, p1);
                }
                p0 = p1;
            }
            return distance;
        }
        /// <summary>
        /// Spreads lastTime over the waypoints in proportion to distance. Example: segments of 2
        /// and 4 with a duration of 0.4 give times 0, 0.133 and 0.4. It appends to m_plistTime,
        /// which Uninitialize clears. It adds nothing when distance is 0 or less.
        /// </summary>
        bool CalcTimeInterval(float distance, float lastTime)
        {
            if (distance <= 0.0f || m_plistPos == null || m_plistTime == null || m_plistPos.Count == 0)
            {
                return false;
            }
            m_plistTime.Add(0f);
            Vector2 p0 = m_plistPos[0];
            Vector2 p1 = Vector2.zero;

            float currentDistance = 0;
            for (int index = 1; index < m_plistPos.Count; ++index)
            {
                p1 = m_plistPos[index];
                if (p1 != p0)
                {
                    currentDistance += MathLib.GetDistance(p0, p1);
                    float t = currentDistance / distance * lastTime;
                    m_plistTime.Add(t);
                }
                p0 = p1;
            }
            return true;
        }
    }
}
