/*
 * Pools HUDCombat instances in two lists. BorrowCombatUI hands out a valid idle instance, or
 * builds a new one, and puts it in the work list. ReplayCombatUI is called by an instance when its
 * play clock finishes; it moves the instance to the unused list and arms its recycle clock.
 * Refrash runs once per frame over both lists, advancing working items and releasing idle ones
 * until they report Recycle, at which point they leave the pool.
 */
using Common;
namespace HUDSys
{
    using System.Collections.Generic;

    internal class HUDCombatUIMgr : Singleton<HUDCombatUIMgr>
    {
        private List<HUDCombat> mUnusedHeap = new List<HUDCombat>();
        private List<HUDCombat> mWorkHeap = new List<HUDCombat>();

        public void Clear()
        {
            this.mWorkHeap.Clear();
            this.mUnusedHeap.Clear();
        }

        public HUDCombat BorrowCombatUI()
        {
            HUDCombat item = null;
            if (this.mUnusedHeap.Count == 0)
            {
                item = new HUDCombat();
            }
            else
            {
                // Takes the first idle instance that still holds its GameObject. The break right
                // after Remove ends the foreach before List's enumerator would throw on the
                // changed list.
                foreach (HUDCombat combat2 in this.mUnusedHeap)
                {
                    if (combat2.IsVailded)
                    {
                        this.mUnusedHeap.Remove(combat2);
                        item = combat2;
                        break;
                    }
                }
                if (item == null)
                {
                    item = new HUDCombat();
                }
            }
            this.mWorkHeap.Add(item);
            return item;
        }

        public override void Initialize()
        {
        }

        public void Refrash()
        {
            if (this.mWorkHeap.Count > 0)
            {
                // Walks backwards because an item's Refrash can finish its play, and
                // ReplayCombatUI then removes that item from this list in the middle of the loop.
                for (int i = this.mWorkHeap.Count - 1; i >= 0; i--)
                {
                    if (this.mWorkHeap[i] != null)
                    {
                        this.mWorkHeap[i].Refrash();
                    }
                    else
                    {
                        this.mWorkHeap.RemoveAt(i);
                    }
                }
            }
            if (this.mUnusedHeap.Count > 0)
            {
                for (int j = this.mUnusedHeap.Count - 1; j >= 0; j--)
                {
                    // A true result means the GameObject is back in the warehouse, so the instance
                    // is removed from the pool entirely.
                    if (this.mUnusedHeap[j].Release())
                    {
                        this.mUnusedHeap.RemoveAt(j);
                    }
                }
            }
        }

        public void ReplayCombatUI(HUDCombat combatUI)
        {
            this.mWorkHeap.Remove(combatUI);
            this.mUnusedHeap.Add(combatUI);
            combatUI.Reset();
        }

        public override void Uninitialize()
        {
        }
    }
}
