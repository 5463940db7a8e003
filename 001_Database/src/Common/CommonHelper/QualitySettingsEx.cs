/*
 * Only writes the requested quality name to the running log; no Unity quality setting is changed.
 */
using UnityEngine;

namespace Common.CommonHelper
{
    public static class QualitySettingsEx
    {
        public static void SetQualitySettings(string qualityname)
        {
            ULogFile.sharedInstance.LogEx("RunningLog", "OLD SetQualitySettings Set.[" + qualityname + "]");
        }
    }
}
