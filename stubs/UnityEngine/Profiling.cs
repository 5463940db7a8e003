// Stand-in for UnityEngine.Profiling.Profiler: memory figures read from the .NET runtime's garbage collector
// (the engine's native heaps do not exist here); per-object sizes are not known (0).
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetTotalAllocatedMemory() { return GC.GetTotalMemory(false); }
        public static long GetTotalReservedMemory() { return GC.GetGCMemoryInfo().TotalCommittedBytes; }
        public static long GetTotalUnusedReservedMemory() { return Math.Max(0L, GetTotalReservedMemory() - GetTotalAllocatedMemory()); }
        public static long GetRuntimeMemorySize(Object o) { return 0; }
    }
}
