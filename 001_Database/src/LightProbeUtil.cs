using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Reads the baked light probes of the scene.
/// </summary>
public static class LightProbeUtil
{
    private static readonly Vector3[] s_upDirection = { Vector3.up };
    private static readonly Color[] s_result = new Color[1];

    /// <summary>
    /// The colour of the light the probes give at the position from above, as r, g, b.
    /// </summary>
    public static Vector3 SampleLightProbesUp(Vector3 position, Renderer renderer)
    {
        SphericalHarmonicsL2 probe;
        LightProbes.GetInterpolatedProbe(position, renderer, out probe);
        probe.Evaluate(s_upDirection, s_result);
        return new Vector3(s_result[0].r, s_result[0].g, s_result[0].b);
    }
}
