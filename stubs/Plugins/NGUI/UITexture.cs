// Stands in for the NGUI library: UITexture, a widget showing a whole texture (or part of it by uvRect).
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	[SerializeField] Texture mTexture;
	[SerializeField] Shader mShader;

	public override Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			return mMat != null ? mMat.mainTexture : null;
		}
		set
		{
			if (mTexture != value)
			{
				mTexture = value;
				MarkAsChanged();
			}
		}
	}

	public override Material material
	{
		get { return mMat; }
		set
		{
			if (mMat != value)
			{
				mMat = value;
				MarkAsChanged();
			}
		}
	}

	public override Shader shader
	{
		get
		{
			if (mMat != null) return mMat.shader;
			return mShader;
		}
		set
		{
			if (mShader != value)
			{
				mShader = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>The part of the texture shown, in texture coordinates.</summary>
	public Rect uvRect
	{
		get { return mRect; }
		set
		{
			if (mRect != value)
			{
				mRect = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>Takes the size of the texture.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mType == Type.Tiled) return;
		Texture tex = mainTexture;
		if (tex == null) return;
		if (mType == Type.Simple || mType == Type.Filled)
		{
			int w = Mathf.RoundToInt(tex.width * uvRect.width);
			int h = Mathf.RoundToInt(tex.height * uvRect.height);
			if ((w & 1) == 1) ++w;
			if ((h & 1) == 1) ++h;
			width = w;
			height = h;
		}
	}
}
