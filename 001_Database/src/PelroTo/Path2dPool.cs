/*
 * Hands out List<Vector2> buffers from sub-pools keyed by power-of-two capacity, shared through
 * one static instance. Allocate rounds the requested capacity up and, on first use, creates the
 * matching Path2dSubPool from DefaultSettings or from a fallback of 8 lists. Free returns a list
 * to the sub-pool matching its current Capacity.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelroTo
{
    public class Path2dPool
    {
        private static Path2dPool m_sharedInstance = null;

        public class Settings
        {
            public int pathLength;
            public int maxPathNum;
            public bool extendAble;
            public Settings(int s, int n, bool e) { pathLength = s; maxPathNum = n; extendAble = e; }
        }

        /// <summary>
        /// Built-in sub-pool sizes: capacities 2 and 4 hold 32 lists, 8 and 16 hold 8, and 32 holds
        /// 4, all extendable.
        /// </summary>
        static Dictionary<int, Settings> DefaultSettings;

        static Path2dPool()
        {  
            m_sharedInstance = null;
            DefaultSettings = new Dictionary<int, Settings>();
            DefaultSettings.Add(2, new Settings(2, 32, true));
            DefaultSettings.Add(4, new Settings(4, 32, true));
            DefaultSettings.Add(8, new Settings(8, 8, true));
            DefaultSettings.Add(16, new Settings(16, 8, true));
            DefaultSettings.Add(32, new Settings(32, 4, true));

            m_sharedInstance = new Path2dPool();
        }

        public static Path2dPool sharedInstance { get { return m_sharedInstance; } }

        private Path2dSubPool CreateAllocator(int size)
        {
            size = AlignToBlock(size);
            Settings bset = null;
            // Any capacity not listed in DefaultSettings gets a sub-pool of 8 extendable lists.
            if (DefaultSettings.TryGetValue(size, out bset))
            {
                return new Path2dSubPool(bset.pathLength, bset.maxPathNum, bset.extendAble);
            }
            else
            {
                // just alloc
                return new Path2dSubPool(size, 8, true);
            }
        }

        private Dictionary<int, Path2dSubPool> m_bPool = new Dictionary<int, Path2dSubPool>();
   
        public static int AlignToBlock(int capacity)
        {
            // A power of two has one bit set, so capacity & (capacity-1) is zero for it. For
            // example, 5 becomes 8, 8 stays 8, and 0 stays 0.
            if ((capacity & (capacity-1)) != 0)
            {
                capacity = NextPowerOf2(capacity);
            }
            return capacity;
        }  

        public static int NextPowerOf2(int value)
        {
            // Doubles from 1 until reaching value; for example, 20 gives 32, and any value of 1 or
            // less gives 1.
            int power = 1;
            while (power < value) power *= 2;
            return power;
        }

        public List<Vector2> Allocate(int capacity)
        {  
            capacity = AlignToBlock(capacity);   // 确保对齐
            Path2dSubPool selectPool = null;
            if (!m_bPool.TryGetValue(capacity, out selectPool))
            {
                selectPool = CreateAllocator(capacity);
                m_bPool.Add(capacity, selectPool);
            }
            return selectPool.Allocate();
        }

        public void Free(ref List<Vector2> p)
        {
            if (p != null)
            {
                Path2dSubPool selectPool = null;
                // A list whose Capacity matches no sub-pool, such as one that grew after
                // allocation, is not returned to any pool. The caller's reference is set to null
                // either way.
                if (m_bPool.TryGetValue(p.Capacity, out selectPool))
                {
                    selectPool.Free(ref p);
                }
                p = null;
            }
        }

        /// <summary>
        /// Returns null when no sub-pool of that size exists, without creating one.
        /// </summary>
        public Path2dSubPool TryGet(int capacity)
        {
            capacity = AlignToBlock(capacity);   // 确保对齐
            Path2dSubPool selectPool = null;
            m_bPool.TryGetValue(capacity, out selectPool);
            return selectPool;
        }

        /// <summary>
        /// The given settings apply only if no sub-pool of that size exists yet; otherwise the
        /// existing one is returned unchanged.
        /// </summary>
        public Path2dSubPool AddPool(int capacity, int maxnum, bool extendAble = true)
        {
            capacity = AlignToBlock(capacity);   // 确保对齐
            Path2dSubPool selectPool = null;
            if (!m_bPool.TryGetValue(capacity, out selectPool))
            {
                selectPool = new Path2dSubPool(capacity, maxnum, extendAble);
                m_bPool.Add(capacity, selectPool);
            }
            return selectPool;
        }
        public int GetTotalSize()
        {
            int size = 0;
            foreach(var p in m_bPool)
            {
                size += p.Value.GetTotalSize();
            }
            return size;
        }

        public void Sweep()
        {
            foreach(var v in m_bPool)
            {
                v.Value.Sweep();
            }
        }
    };
}
