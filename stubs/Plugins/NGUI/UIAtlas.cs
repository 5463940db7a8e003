// Stands in for the NGUI library: UIAtlas, a named list of sprites on one material.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[SerializeField] float mPixelSize = 1f;

	public Material spriteMaterial
	{
		get { return material; }
		set { material = value; }
	}

	public Texture texture { get { return material != null ? material.mainTexture : null; } }

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
		set { mSprites = value; }
	}

	public float pixelSize
	{
		get { return mPixelSize; }
		set { mPixelSize = value; }
	}

	/// <summary>
	/// There is no replacement atlas here. NGUI's UIAtlas hands GetSprite and its other lookups to
	/// the replacement atlas when one is set.
	/// </summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < mSprites.Count; ++i)
		{
			UISpriteData s = mSprites[i];
			if (s != null && s.name == name) return s;
		}
		return null;
	}

	public BetterList<string> GetListOfSprites()
	{
		BetterList<string> list = new BetterList<string>();
		for (int i = 0; i < mSprites.Count; ++i)
			if (mSprites[i] != null && !string.IsNullOrEmpty(mSprites[i].name)) list.Add(mSprites[i].name);
		return list;
	}
}
