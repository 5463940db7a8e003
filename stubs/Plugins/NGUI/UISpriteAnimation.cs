// Stands in for the NGUI library: UISpriteAnimation, which flips the object's sprite through a list of
// sprite names (given, or the atlas sprites starting with namePrefix) at framesPerSecond.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected string mPrefix = "";
	[SerializeField] protected bool mLoop = true;
	[SerializeField] protected bool mSnap = true;

	protected UISprite mSprite;
	protected float mDelta = 0f;
	protected int mIndex = 0;
	protected bool mActive = true;
	protected List<string> mSpriteNames = new List<string>();
	bool mListGiven = false;
	int mLoopCount = 0;
	int mPasses = 0;

	public int frames { get { return mSpriteNames.Count; } }

	public int framesPerSecond
	{
		get { return mFPS; }
		set { mFPS = value; }
	}

	public string namePrefix
	{
		get { return mPrefix; }
		set
		{
			if (mPrefix != value)
			{
				mPrefix = value;
				mListGiven = false;
				RebuildSpriteList();
			}
		}
	}

	/// <summary>How many passes to play before stopping; 0 leaves it to isLoop.</summary>
	public int loop
	{
		get { return mLoopCount; }
		set { mLoopCount = value; mPasses = 0; }
	}

	public bool isLoop
	{
		get { return mLoop; }
		set { mLoop = value; }
	}

	public bool snap
	{
		get { return mSnap; }
		set { mSnap = value; }
	}

	public bool isPlaying { get { return mActive; } }

	/// <summary>Plays these sprite names instead of the atlas' prefixed ones.</summary>
	public void SetSprites(List<string> names)
	{
		mListGiven = true;
		mSpriteNames.Clear();
		if (names != null) mSpriteNames.AddRange(names);
		mIndex = 0;
		mDelta = 0f;
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		if (mSprite != null && mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[0];
	}

	protected virtual void Start() { RebuildSpriteList(); }

	protected virtual void Update()
	{
		if (mActive && mSpriteNames.Count > 1 && mFPS > 0)
		{
			mDelta += Time.deltaTime;
			float rate = 1f / mFPS;
			while (rate < mDelta && mActive)
			{
				mDelta -= rate;
				if (++mIndex >= mSpriteNames.Count)
				{
					mIndex = 0;
					++mPasses;
					mActive = mLoopCount > 0 ? mPasses < mLoopCount : mLoop;
				}
				if (mActive && mSprite != null)
				{
					mSprite.spriteName = mSpriteNames[mIndex];
					if (mSnap) mSprite.MakePixelPerfect();
				}
			}
		}
	}

	/// <summary>The atlas sprites whose names start with the prefix, in name order (unless a list was given).</summary>
	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		if (mListGiven) return;
		mSpriteNames.Clear();
		if (mSprite != null && mSprite.atlas != null)
		{
			List<UISpriteData> sprites = mSprite.atlas.spriteList;
			for (int i = 0; i < sprites.Count; ++i)
			{
				UISpriteData sprite = sprites[i];
				if (sprite != null && (string.IsNullOrEmpty(mPrefix) || sprite.name.StartsWith(mPrefix))) mSpriteNames.Add(sprite.name);
			}
			mSpriteNames.Sort();
		}
	}

	public void Play() { mActive = true; }

	public void Pause() { mActive = false; }

	public void ResetToBeginning()
	{
		mActive = true;
		mPasses = 0;
		mIndex = 0;
		mDelta = 0f;
		if (mSprite != null && mSpriteNames.Count > 0)
		{
			mSprite.spriteName = mSpriteNames[mIndex];
			if (mSnap) mSprite.MakePixelPerfect();
		}
	}
}
