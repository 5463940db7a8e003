// Stand-in for the game's Android utility plugin com.velbedor.plugin.utils.MemoryUtils (static
// Java methods reached through AndroidJavaClass): free storage of this machine's disk and memory
// figures of this process, in kilobytes as the Java side gives them.
using System;
using System.IO;
using UnityEngine;

namespace PlatformSdk
{
    static class MemoryUtils
    {
        public const string ClassName = "com.velbedor.plugin.utils.MemoryUtils";

        public static object Answer(string method, object[] args)
        {
            switch (method)
            {
                case "getAvailableMemoryByPath":
                    return FreeKilobytes(Convert.ToString(args[0]));
                case "getExternalStorageAvailableMemory":
                    return FreeKilobytes(Application.persistentDataPath);
                case "getSystemFreeMemory":
                    return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / 1024);
                case "getUsedMemoryBySelf":
                    return (int)(Environment.WorkingSet / 1024);
                default:
                    return null;
            }
        }

        static long FreeKilobytes(string path)
        {
            Directory.CreateDirectory(path);
            return new DriveInfo(Path.GetFullPath(path)).AvailableFreeSpace / 1024;
        }
    }
}
