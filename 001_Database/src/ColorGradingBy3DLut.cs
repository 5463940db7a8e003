/*
 * Grades the camera image through a 3D colour lookup table. The table comes from a 2D strip
 * texture given to LoadLookUpTable and reordered by Convert, or, if none is set at render time,
 * from a 16x16x16 identity table. The shader and material are static and shared by all instances.
 * On hardware without 3D textures the image is copied unchanged.
 */
using UnityEngine;
using Common;

[ExecuteInEditMode]
public class ColorGradingBy3DLut : MonoBehaviour
{
  
    void OnDestroy()
    {
        TextureLoader.UnloadTexture(ref m_texture2d);
    }
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		if (!SystemInfo.supports3DTextures) {
			Graphics.Blit (source, destination);
			return;
		}

		CheckResources ();
		if (m_lookupTable == null) {
			SetIdentityLookupTable();
		}

		int lutSize = m_lookupTable.width;
		m_lookupTable.wrapMode = TextureWrapMode.Clamp;
		// Scale and offset move samples onto texel centres: for a 16-wide table, scale is 15/16 =
		// 0.9375 and offset is 1/32 = 0.03125.
		m_material.SetFloat("_Scale", (lutSize - 1) / (1.0f * lutSize));
		m_material.SetFloat("_Offset", 1.0f / (2.0f * lutSize));
		m_material.SetTexture ("_ClutTex", m_lookupTable);

		// Shader pass 1 is used in linear colour space and pass 0 in gamma.
		Graphics.Blit (source, destination, m_material, (QualitySettings.activeColorSpace == ColorSpace.Linear) ? 1 : 0);
	}
	
	void CheckResources () {
		if (m_shader == null) 
			m_shader = Shader.Find("Bramero/ColorGrading/ColorGradingBy3DLut");
        if (m_material == null)
            m_material = new Material(m_shader);
    }

	/// <summary>
	/// Builds a table that maps each colour to itself. The index is i + j*16 + k*256, with red
	/// i/15, green j/15 and blue k/15, so cell (15,0,0) holds pure red.
	/// </summary>
	void SetIdentityLookupTable() {
		int lutSize = 16;
        Color[] colors = new Color[lutSize * lutSize * lutSize];
        float invertSize = 1.0f / (1.0f * lutSize - 1.0f);

        for (int i = 0; i < lutSize; i++)
            for (int j = 0; j < lutSize; j++)
                for (int k = 0; k < lutSize; k++)
                {
                    colors[i + j * lutSize + k * lutSize * lutSize] = new Color((i * 1.0f) * invertSize, (j * 1.0f) * invertSize, (k * 1.0f) * invertSize, 1.0f);
                }
     
        if ( m_lookupTable != null)
			Destroy(m_lookupTable);

		m_lookupTable = new Texture3D(lutSize, lutSize, lutSize, TextureFormat.ARGB32, false);
        
        m_lookupTable.SetPixels(colors);
        m_lookupTable.Apply();
	}

	public void Convert(Texture2D temp2DTexture)
	{
		if (null == temp2DTexture)
			return;

		int lut_size = temp2DTexture.height;

		// The strip must be size slices of size x size laid side by side, so its height must equal
		// the floored square root of its width: 256x16 passes, while 256x8 is rejected with a
		// warning.
		if(temp2DTexture.height != Mathf.FloorToInt(Mathf.Sqrt(temp2DTexture.width)))
		{
			ULogFile.sharedInstance.LogWarning("The given 2D texture " + temp2DTexture.name + " cannot be used as a 3D look up table.");

        
			return;
		}


		Color[] colors = temp2DTexture.GetPixels();
		Color[] newArray = new Color[colors.Length];

		for(int i = 0; i < lut_size; ++i)
		{
			for(int j = 0; j < lut_size; ++j)
			{
				for(int k = 0; k < lut_size; ++k)
				{
					// GetPixels reads rows bottom-up, so the row is flipped. Destination (i,j,k)
					// reads source column k*size+i on row size-1-j: with size 16, (3,0,2) reads
					// index 35 + 15*256 = 3875.
					int reverseI = lut_size - j - 1;

					newArray[i + j * lut_size + k * lut_size * lut_size] = colors[k *lut_size + i + reverseI * lut_size * lut_size];
				}
			}
		}

		if ( m_lookupTable != null)
			DestroyImmediate(m_lookupTable);

		m_lookupTable = new Texture3D(lut_size, lut_size, lut_size, TextureFormat.ARGB32, false);
		
        m_lookupTable.SetPixels(newArray);
		m_lookupTable.Apply();
		
    }
    /// <summary>
    /// Static, so one instance's material serves every instance and is created once.
    /// </summary>
    private static Shader m_shader;
    private static Material m_material;
    private Texture3D m_lookupTable;
    private Texture2D m_texture2d;

    public void  LoadLookUpTable(string location)
    {
            m_texture2d = TextureLoader.SyncloadTexture(location);  
            Convert(m_texture2d);
    }
}
