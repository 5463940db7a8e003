using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Reads the scene's baked light probes: the light a renderer at a position gets from above.
/// </summary>
public static class LightProbeUtil
{
    private static readonly Vector3[] s_up = new Vector3[] { Vector3.up };
    private static readonly Color[] s_result = new Color[1];

    public static Vector3 SampleLightProbesUp(Vector3 position, Renderer renderer)
    {
        SphericalHarmonicsL2 probe;
        LightProbes.GetInterpolatedProbe(position, renderer, out probe);
        probe.Evaluate(s_up, s_result);
        return new Vector3(s_result[0].r, s_result[0].g, s_result[0].b);
    }
}
