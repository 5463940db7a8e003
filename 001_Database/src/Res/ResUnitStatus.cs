/*
 * Load stages of a resource unit, from Wait through AssetLoaded, plus Failed.
 */
using UnityEngine;

namespace Res
{
    internal enum ResUnitStatus
    {
        Wait,
        UpdateSystemLoading,
        BundleLoaded,
        AssetLoading,
        AssetLoaded,
        Failed,
    }
}
