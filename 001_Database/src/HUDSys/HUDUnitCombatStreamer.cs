/*
 * Spawns floating combat numbers over a HUD object. Each SetString borrows a HUDCombat from
 * HUDCombatUIMgr and plays it offset from the root unit's local position. Ordinary messages and
 * buff-effect messages are kept in separate lists, capped at three and one entries, and the oldest
 * entry is stopped once a cap is exceeded. Refrash prunes entries that are null, have no
 * StreamerStyle, or are no longer InThePlay, so the caps count only live numbers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HUDSys
{
    /// <summary>
    /// 角色战斗数值跳动单元
    /// </summary>
    internal class HUDUnitCombatStreamer : HUDUnit
    {
        private HUDUnitRoot mRoot;

        private Vector3 mMoveDis = Vector3.zero;
        private List<HUDCombat> mCombatList = new List<HUDCombat>();
        private List<HUDCombat> mBuffEffectList = new List<HUDCombat>();
        public HUDUnitCombatStreamer(HUDUnitRoot root, HUDUnitScheme scheme)
            : base(eHUDUnit.CombatStreamer, scheme)
        {
            // This unit's own object stays inactive; the numbers themselves are positioned through
            // the borrowed HUDCombat objects.
            mHUDUnitObj.SetActive(false);
            mRoot = root;
        }

        public override bool SetString(string var, Color color, eHUDCombatMsgType combatMsgType)
        {
            if (string.IsNullOrEmpty(var))
                return false;

            var combat = HUDCombatUIMgr.Instance.BorrowCombatUI();

            var pos = mRoot.GetLocalLocation();
            // BuffEffect is tested as a bit flag, so a message carrying it plus other flags still
            // goes 40 units below the root; every other message goes 40 above.
            if ((combatMsgType & eHUDCombatMsgType.BuffEffect) == eHUDCombatMsgType.BuffEffect)
            {
                pos.y -= 40;
                mBuffEffectList.Add(combat);
            }

            else
            {
                pos.y += 40;
                // Only the newest ordinary message is checked. With the root at y 100 the new
                // number sits at 140; if the previous one is at 145 the gap of 5 is under 10, so
                // it moves to 180.
                if (mCombatList.Count > 0 && (Mathf.Abs(mCombatList[mCombatList.Count - 1].ArrayTexture.transform.localPosition.y - pos.y) < 10))
                {
                    pos.y += 40;
                }
                mCombatList.Add(combat);
            }

            combat.Play(DealStreamerContent(var, combatMsgType), color, pos, combatMsgType);
            // When a fourth ordinary number (or a second buff number) is added, the oldest one is
            // stopped and dropped from tracking.
            if (mCombatList.Count > 3)
            {
                mCombatList[0].Stop();
                mCombatList.RemoveAt(0);
            }
            if (mBuffEffectList.Count > 1)
            {
                mBuffEffectList[0].Stop();
                mBuffEffectList.RemoveAt(0);
            }
            return true;
        }

        public override void Refrash()
        {
            base.Refrash();
            RefrashCombat(mCombatList);
            RefrashCombat(mBuffEffectList);
        }

        private void RefrashCombat(List<HUDCombat> list)
        {
            if (list.Count > 0)
            {
                // Walks backwards so RemoveAt does not shift the entries still to be checked.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (list[i] == null)
                    {
                        list.RemoveAt(i);
                    }
                    else
                    {
                        if (list[i].StreamerStyle == null)
                        {
                            list.RemoveAt(i);
                        }
                        else
                        {
                            if (list[i].Status != eHUDCombatStatus.InThePlay)
                            {
                                list.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 2016/1/16 开始对飘血飘字做处理
        /// </summary>
        private string DealStreamerContent(string content, eHUDCombatMsgType combatMsgType)
        {
            // For CombatOnEnemy messages, every "f" in the text is replaced with "h" before
            // playing; all other messages pass through unchanged.
            if ((combatMsgType & eHUDCombatMsgType.CombatOnEnemy) == eHUDCombatMsgType.CombatOnEnemy)
            {
                content = content.Replace("f", "h");
            }
            return content;
        }
    }
}
