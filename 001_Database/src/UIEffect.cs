/*
 * UIEffect is an NGUI widget that lets plain renderers, such as particle effects, sort among UI
 * widgets. It fills one nearly transparent quad at GameUtil.Impossible_Position_UIDimensions so
 * that NGUI places it in a draw call. Whenever that draw call's render queue changes, it copies
 * the queue onto the shared materials of the child renderers found in Awake. Its material is
 * created lazily from a shader looked up by name, and the widget removes itself if that shader
 * cannot be found.
 */
using System;
using UnityEngine;
using Common;

public class UIEffect : UIWidget
{
	public GameObject basedRenderQueueUIWidget;

	private Material m_material;

	private Renderer[] childrenRenderers;

	/// <summary>
	/// The last queue copied to the children; it starts at 1000 and is compared against the draw
	/// call's queue every update.
	/// </summary>
	private int m_renderQueue = 1000;

	private const bool msr_debug = false;

	public override Material material
	{
		get
		{
			// The material is created at most once; if Shader.Find fails it stays null and the
			// getter keeps retrying on each access.
			if (m_material == null)
			{
				Shader shader = Shader.Find("Bramero/VertexLit/Diffuse");
				if (shader != null)
				{
					m_material = new Material(shader);
				}
			}
			return m_material;
		}
		set
		{
			m_material = value;
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		base.color = new Color(1f, 1f, 1f, 0.01f);
		// Without a material the widget destroys itself; otherwise it caches its child renderers
		// once, so renderers added later are not updated.
		if (material == null)
		{
			DestroyObj(this);
		}
		else if (childrenRenderers == null)
		{
			childrenRenderers = base.transform.GetComponentsInChildren<Renderer>();
		}
	}

	protected override void OnStart()
	{
		// The alpha is lowered again before the base start, keeping the quad almost invisible.
		base.color = new Color(1f, 1f, 1f, 0.005f);
		base.OnStart();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		// The render queue is copied again only when the draw call's queue differs from the last
		// value applied.
		if (drawCall != null && drawCall.renderQueue != m_renderQueue)
		{
			SetRenderQueueToObject();
		}
	}

	/// <summary>
	/// Destroys the material this widget created or was given, then runs the base cleanup.
	/// </summary>
	protected override void OnFinish()
	{
		DestroyObj(m_material);
		base.OnFinish();
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		// Adds one quad: four corners at (x,y), (x,w), (z,w), (z,y) of the impossible-position
		// rectangle, all with zero UVs and the widget's color, then reports the vertex count to
		// onPostFill.
		Vector4 impossible_Position_UIDimensions = GameUtil.Impossible_Position_UIDimensions;
		Vector4 vector = new Vector4(0f, 0f, 0f, 0f);
		Color32 color = base.color;
		verts.Add(new Vector3(impossible_Position_UIDimensions.x, impossible_Position_UIDimensions.y));
		verts.Add(new Vector3(impossible_Position_UIDimensions.x, impossible_Position_UIDimensions.w));
		verts.Add(new Vector3(impossible_Position_UIDimensions.z, impossible_Position_UIDimensions.w));
		verts.Add(new Vector3(impossible_Position_UIDimensions.z, impossible_Position_UIDimensions.y));
		uvs.Add(new Vector2(vector.x, vector.y));
		uvs.Add(new Vector2(vector.x, vector.w));
		uvs.Add(new Vector2(vector.z, vector.w));
		uvs.Add(new Vector2(vector.z, vector.y));
		cols.Add(color);
		cols.Add(color);
		cols.Add(color);
		cols.Add(color);
		if (onPostFill != null)
		{
			onPostFill(this, verts.size, verts, uvs, cols);
		}
	}

	private void SetRenderQueueToObject()
	{
		if (drawCall != null)
		{
			m_renderQueue = drawCall.renderQueue;
		}
		Log(string.Format("Name[{0}] Queue[{1}] --Frame[{2}]", base.gameObject.name, m_renderQueue, Time.frameCount));
		if (childrenRenderers != null)
		{
			for (int i = 0; i < childrenRenderers.Length; i++)
			{
				Renderer renderer = childrenRenderers[i];
				if (!(renderer != null))
				{
					continue;
				}
				// Changing renderQueue on a shared material affects every renderer that uses that
				// material, not only these children.
				Material[] sharedMaterials = renderer.sharedMaterials;
				if (sharedMaterials != null)
				{
					for (int j = 0; j < sharedMaterials.Length; j++)
					{
						sharedMaterials[j].renderQueue = m_renderQueue;
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses Destroy while playing and DestroyImmediate in the editor, because Unity does not allow
	/// Destroy outside play mode.
	/// </summary>
	private void DestroyObj(UnityEngine.Object o)
	{
		if (o != null)
		{
			if (Application.isPlaying)
			{
				UnityEngine.Object.Destroy(o);
			}
			else
			{
				UnityEngine.Object.DestroyImmediate(o);
			}
		}
	}

	private void Print()
	{
		if (childrenRenderers != null)
		{
			for (int i = 0; i < childrenRenderers.Length; i++)
			{
				Material[] sharedMaterials = childrenRenderers[i].sharedMaterials;
				if (sharedMaterials == null)
				{
					continue;
				}
				for (int j = 0; j < sharedMaterials.Length; j++)
				{
					Material material = sharedMaterials[j];
					Log(string.Format("GameObj[{0}] Mat[{1}] , Level[{2}]", base.gameObject.name, material.name, material.renderQueue));
				}
			}
		}
		if (drawCall != null)
		{
			Log(string.Format("DrawCall Level [{0}] , saved Level [{1}]", drawCall.renderQueue, m_renderQueue));
		}
	}

	private void Log(string str)
	{
	}
}
