// Stand-in for UnityEngine.Profiling.Profiler: memory figures from the .NET garbage collector and the process.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetTotalAllocatedMemory()
        {
            return GC.GetTotalMemory(false);
        }

        public static long GetTotalReservedMemory()
        {
            return Environment.WorkingSet;
        }

        public static long GetTotalUnusedReservedMemory()
        {
            return Math.Max(0, GetTotalReservedMemory() - GetTotalAllocatedMemory());
        }
    }
}
