/*
 * Reports device memory on iOS by forwarding each IMemoryInfo call to a native function linked
 * into the app binary.
 */
using System.Runtime.InteropServices;

namespace Selrifen.UpdateForm.Hardware
{
    public class IPhoneMemoryInfo : IMemoryInfo
    {
        /// <summary>
        /// "__Internal" binds to functions compiled into the iOS executable itself, so these calls
        /// resolve only in an iOS build.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MemoryStat_GetFreeMemoryMByte")]
        private static extern double MemoryStat_GetFreeMemoryMByte();

        [DllImport("__Internal", EntryPoint = "MemoryStat_GetAppUsedMemoryMByte")]
        private static extern double MemoryStat_GetAppUsedMemoryMByte();

        [DllImport("__Internal", EntryPoint = "MemoryStat_GetRAMByte")]
        private static extern double MemoryStat_GetRAMByte();

        public IPhoneMemoryInfo()
        {

        }

        public double GetFreeMemory()
        {
            return MemoryStat_GetFreeMemoryMByte();
        }

        public double GetSumMemory()
        {
            // Returns whatever the native RAM function reports; unlike the other two calls, its
            // entry point is not MByte-named.
            return MemoryStat_GetRAMByte();
        }

        public double GetAppUsedMemory()
        {
            return MemoryStat_GetAppUsedMemoryMByte();
        }
    }
}
