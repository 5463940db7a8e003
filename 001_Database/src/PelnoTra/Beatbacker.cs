/*
 * Computes and plays a knockback for a monster killed by a local entity. InitDyingData checks the
 * killer, the monster's config and the killer's skill. It reads speed, spread and deceleration
 * from global settings, and casts a 2D navigation ray to stop short of walls. It stores the start,
 * target, direction and squared distance in the fields. RnnHitAway is then called each frame with
 * the same monster, moving it along that direction while its speed falls to zero; it does nothing
 * until InitDyingData sets hitingBack.
 */
using System;
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
    public class Beatbacker
    {
        /// <summary>
        /// 被击后退的初速度
        /// </summary>
        public float hitaway_speed = 0;

        /// <summary>
        /// Units per second squared. InitDyingData divides by it, so zero would give an infinite
        /// distance.
        /// </summary>
        public float hitaway_spdown = 1000f;//向后退的减速度，只能为正

        /// <summary>
        /// Compared against the squared distance from hitaway_startPos, so no square root is needed
        /// each frame.
        /// </summary>
        public float hitaway_maxDisSqr = 0;//被击后退的最大距离的平方
        public UnityEngine.Vector3 hitaway_dir;
        public UnityEngine.Vector3 hitaway_startPos;
        public UnityEngine.Vector3 hitaway_tagPos;

        public bool hitingBack = false;

        public void InitDyingData(Scene scene, ulong killerCode, int myID, int killerSkillID, UnityEngine.Vector2 myPos2d, UnityEngine.Vector3 myPos3d)
        {
            try
            {
                Entity killer = scene.Find<Entity>(killerCode);
                // Only a locally controlled killer starts the knockback; any other killer leaves
                // hitingBack unchanged.
                if (killer == null || !killer.IsLocal())
                {
                    return;
                }

                Database.Cfgmonster mst = Database.Cfgmonster.GetFromDict(myID);
                // A monster with no config, or whose config Hitaway is nonzero, is not knocked
                // back.
                if (mst == null || mst.Hitaway != 0)
                {
                    return;
                }

                Database.Cfgskill skill = Database.Cfgskill.Get(killerSkillID);
                if (skill == null || skill.hit_away == 0)
                {
                    return;
                }
                //-----被击后退相关代码----------
                if (killer != null)
                {
                    if (skill.hit_away == 0)
                    {
                        return;
                    }
                    hitaway_speed = skill.hit_away;

                    //------------------   被击后退的初速度的计算--------------
                    Database.Cfgglobalsetup rule = Database.Cfgglobalsetup.Get("hitaway_speed");
                    if (rule != null && rule.setpara != null)
                    {
                        // Base speed is multiplied by the global factor; e.g. skill hit_away 5
                        // with factor 10 gives 50.
                        hitaway_speed *= int.Parse(rule.setpara);
                    }
                    //------------------   被击后退的初速度的计算完毕--------------
                    //-----------策划提出了给被击速度加上波动的新要求所以需要下面这段---
                    rule = Database.Cfgglobalsetup.Get("hitaway_var");

                    if (rule != null && rule.setpara != null)
                    {
                        float var = float.Parse(rule.setpara);
                        // Spreads the speed randomly; with var 0.2 and speed 50 the new speed lies
                        // in 40..60. Abs keeps both bounds non-negative.
                        hitaway_speed = UnityEngine.Random.Range(Mathf.Abs(1 - var) * hitaway_speed, Mathf.Abs(1 + var) * hitaway_speed);//物理速度可以为负号，但是此处为正号
                        //--------------------波动代码完毕---------------

                    }
                    rule = Database.Cfgglobalsetup.Get("hitaway_spdown");
                    if (rule != null && rule.setpara != null)
                    {
                        hitaway_spdown = int.Parse(rule.setpara);
                    }

                    //-----------被击后退代码---与下面和RnnHitAway等一起封装===========
                    Vector2 dirvec = (myPos2d - killer.position2d).normalized;
                    //--------被击后退有物理减速度，所以退不了无限远，可能撞墙  所以要取得加速度
                    float disSqrt = hitaway_speed * (hitaway_speed / hitaway_spdown);
                    UnityEngine.Vector3 tag3d = (myPos2d + dirvec * disSqrt);
                    Navigator nav = scene.navigator;
                    Vector2 vec2 = new Vector2();
                    // If the ray hits a wall, the hit point becomes the target.
                    if (nav != null && nav.Raycast2d(myPos2d, tag3d, out vec2))
                    {
                        tag3d = vec2 - dirvec * 0.01f;//乘以个修正值，不然会卡在墙角处
                    }
                    hitaway_startPos = myPos3d;
                    // The Vector2 target was stored in a Vector3 with z zero; its x and y are
                    // turned into a point on the terrain.
                    hitaway_tagPos = BaseScene.GetTerrainPosition(tag3d.x, tag3d.y);
                    hitaway_dir = hitaway_tagPos - hitaway_startPos;
                    hitaway_maxDisSqr = hitaway_dir.sqrMagnitude;
                    hitaway_dir = hitaway_dir.normalized;
                    hitingBack = true;
                }
            }
            catch (System.Exception)
            {
                // Any exception, such as a setting that fails to parse, leaves the monster not
                // knocked back, though fields already set keep their values.
                hitingBack = false;
            }
        }

        public void RnnHitAway(float deltaTime, Monster me)
        {
            if (hitingBack && me != null)
            {
                // Steps from the current position, not from the start, so any other moves between
                // frames carry over.
                UnityEngine.Vector3 tmp_pos = me.position + hitaway_speed * hitaway_dir * deltaTime;
                //--------------检测怪物是否已经到达后退的终点位置------------
                if ((tmp_pos - hitaway_startPos).sqrMagnitude >= hitaway_maxDisSqr)
                {
                    // Snaps to the precomputed target once the travel reaches the stored distance,
                    // so the monster never overshoots it.
                    tmp_pos = hitaway_tagPos;
                }
                me.transform.position = tmp_pos;
                //-------------到达后退点位置代码------------------
                hitaway_speed -= hitaway_spdown * deltaTime;
                // Speed falls linearly; e.g. 50 with deceleration 1000 reaches zero after 0.05 s,
                // and from then on the monster stays put while hitingBack remains true.
                if (hitaway_speed < 0)
                {
                    hitaway_speed = 0;//有驻点所以必须把速度强制到驻点这里
                }
            }
        }

    }
}//namespace PelnoTra
