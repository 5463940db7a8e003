/*
 * Configures and periodically drives the shared block pool's power-of-two allocators, sizes 1
 * through 32768. The static constructor runs before Sweep's first use and gives each existing
 * allocator a sweeper closure. Sizes up to 256 trim excess at most once every 7200 frames, and
 * larger sizes clear entirely at most once every 3600 frames. Sweep throttles itself to once per
 * 600 frames, then calls Sweep on every allocator found and on the 2D path pool.
 */
using System;
using Common;
using UnityEngine;

namespace Game
{
    public static class MemoryPoolSettings
    {
        const int SweepIntervalFrame = 60 * 10;
        static int m_lastSweepFrame = 0;
        static MemoryPoolSettings()
        {
            BlockPool pool = BlockPool.sharedInstance;
            for (int i = 0; i < 16; ++i)
            {
                int maxCount = 1 << i;
                BlockAllocator allocator = pool.TryGet(maxCount);
                if (allocator != null)
                {
                    if (maxCount <= 256)
                    {
                        // The immediately invoked Func gives each closure its own lastSweepFrame.
                        // The allocator variable is declared inside the loop, so each closure also
                        // captures its own allocator.
                        allocator.sweeper = new Func<BlockAllocator.SweepAction>(() =>
                        {
                            int lastSweepFrame = 0;
                            return () =>
                            {
                                // Because the counter starts at 0, the first trim can happen only
                                // after frame 7200.
                                if (Time.frameCount - lastSweepFrame > 60 * 60 * 2)
                                {
                                    lastSweepFrame = Time.frameCount;
                                    allocator.TrimExcess();
                                }
                            };
                        })();
                    }
                    else
                    {
                        allocator.sweeper = new Func<BlockAllocator.SweepAction>(() =>
                        {
                            int lastSweepFrame = 0;
                            return () =>
                            {
                                if (Time.frameCount - lastSweepFrame > 60 * 60)
                                {
                                    lastSweepFrame = Time.frameCount;
                                    allocator.Clear();
                                }
                            };
                        })();
                    }
                }
            }
        }

        public static void Sweep()
        {
            int curFrame = Time.frameCount;
            // Example: a last sweep at frame 1000 allows the next one at frame 1601, the first
            // frame past the 600-frame gap.
            if ((curFrame - m_lastSweepFrame) > SweepIntervalFrame)
            {
                m_lastSweepFrame = curFrame;
                BlockPool blockPool = BlockPool.sharedInstance;
                for (int i = 0; i < 16; ++i)
                {
                    int size = 1 << i;
                    BlockAllocator allocator = blockPool.TryGet(size);
                    if (allocator != null)
                    {
                        allocator.Sweep();
                    }
                }
                PelroTo.Path2dPool.sharedInstance.Sweep();
            }
        }
    }
}
