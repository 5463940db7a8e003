/*
 * Tints an object by its baked lighting, in the editor as well as in play. Each frame it samples
 * light probes at a point above the object and writes a clamped tint into _SHLight on selected
 * child renderers. Start collects those renderers, and RebindRenders must be called again after
 * children change. OnDisable resets every collected renderer to a fixed default tint.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class LightProbeSampler : MonoBehaviour
{
    private const string ShaderPropertyName = "_SHLight";

    [SerializeField]
    public Color m_colorOffset = Color.gray;
    [SerializeField, Range(-10.0f, 10.0f)]
    public float m_intensity = 1.0f;
    [SerializeField]
    public float m_heightOffset = 2;

    private List<Renderer> m_renders;
    private Transform m_transform;
    private MaterialPropertyBlock m_propertyBlock;
    Vector4 m_output = Vector4.one;
    static Vector4 DefaultColor = new Vector4(0.64f, 0.486f, 0.167f, 1.0f);

    void Start()
    {
         RebindRenders();
         m_transform = GetComponent<Transform>();
    }

    public void RebindRenders()
    {
        m_renders = null;
        // Only renderers whose shared material has _SHLight are kept. If none match, m_renders
        // stays null and Update does nothing.
        var renders = GetComponentsInChildren<Renderer>();
        if (renders != null && renders.Length > 0)
        {
            for (int i = 0; i < renders.Length; ++i)
            {
                // The tint is applied per renderer through a property block, so it does not
                // leak into shared materials.
                if (renders[i].sharedMaterial && renders[i].sharedMaterial.HasProperty(ShaderPropertyName))
                {
                    if (m_renders == null)
                        m_renders = new List<Renderer>();
                    m_renders.Add(renders[i]);
                }
            }
        }
    }

    void OnDisable()
    {
        if (m_renders != null && m_renders.Count > 0)
        {
            for (int i = 0; i < m_renders.Count; ++i)
            {
                if (m_renders[i] != null && m_renders[i].sharedMaterial != null)
                {
                    // Resets each renderer to DefaultColor so the last sampled tint does not stay
                    // on screen.
                    SetTint(m_renders[i], DefaultColor);
                }
            }
        }
    }

    void Update()
    {
       if (m_renders != null && m_renders.Count > 0 && enabled)
        {
            var worldPosition = m_transform.position;
            worldPosition.y += m_heightOffset;

            // Only the first collected renderer is given to the probe sampler, and its result is
            // applied to all of them.
            Vector3 tmpColor = LightProbeUtil.SampleLightProbesUp(worldPosition, m_renders[0]) * m_intensity;

            // Each channel is the sample times intensity, less one minus the offset, clamped to
            // -0.5..1.5. With the default grey offset (0.5), a sample of 0.8 at intensity 1 gives
            // 0.3. The w part stays 1.
            m_output.x = Mathf.Clamp(tmpColor.x - (1.0f - m_colorOffset.r), -0.5f, 1.5f);
            m_output.y = Mathf.Clamp(tmpColor.y - (1.0f - m_colorOffset.g), -0.5f, 1.5f);
            m_output.z = Mathf.Clamp(tmpColor.z - (1.0f - m_colorOffset.b), -0.5f, 1.5f);

            for (int i = 0; i < m_renders.Count; ++i)
            {
                if (m_renders[i] != null && m_renders[i].sharedMaterial != null)
                {
                    SetTint(m_renders[i], m_output);
                }
            }
       }
    }

    private void SetTint(Renderer render, Vector4 color)
    {
        if (m_propertyBlock == null)
            m_propertyBlock = new MaterialPropertyBlock();
        // The block is read back before writing, so other values already set on the renderer's
        // block are kept. One block object is reused for every renderer.
        render.GetPropertyBlock(m_propertyBlock);
        m_propertyBlock.SetVector(ShaderPropertyName, color);
        render.SetPropertyBlock(m_propertyBlock);
    }
}
