using Common;
using Selrifen.Update.Manager;

namespace BrameroResources
{
    /// <summary>
    /// Compares a platform type with the one the updater runs as.
    /// </summary>
    public static class PlatformTypeCompare
    {
        public static bool PlatformTypeIsSame(PlatformType type)
        {
            return Singleton<UpdateManager>.Instance.GetPlatformType() == type;
        }
    }
}
