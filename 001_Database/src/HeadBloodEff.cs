/*
 * Animates a progress bar falling to a new value. After a 0.3 s wait, the bar drains toward the
 * target at a speed that grows over time, while rises and non-animated changes are applied at
 * once.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class HeadBloodEff : MonoBehaviour
{
	private float from;
	private float to;
	private bool isBloods;
	private int m_newCount;
	private int m_oldCount;
	private float runTime;
	private bool needUpdate;
	private const float showEffWaitTime = 0.3f;
	private UIProgressBar mProgressBar;

	public UIProgressBar cachedProgressBar
	{
		get
		{
			if (mProgressBar == null)
			{
				mProgressBar = GetComponent<UIProgressBar>();
			}
			return mProgressBar;
		}
	}

	private void Update()
	{
		if (needUpdate)
		{
			if (runTime > showEffWaitTime)
			{
				// from is rewritten each frame, so each frame removes (runTime - 0.3)/20 from the
				// current value, e.g. 0.01 per frame at runTime 0.5, clamped at to.
				float value = from - (runTime - showEffWaitTime) / 20f;
				setFormValue = value < to ? to : value;
				if (from - to < 0.001)
				{
					needUpdate = false;
					runTime = 0f;
				}
			}
			runTime += Time.deltaTime;
		}
	}

	public float SetCurValue
	{
		set
		{
			to = value;
			needUpdate = to < from;
			if (!needUpdate)
			{
				setFormValue = to;
				runTime = 0f;
			}
		}
	}

	public void SetCurValueEffect(float value, bool isPlayEffect = false)
	{
		to = value;
		needUpdate = isPlayEffect;
		if (!needUpdate)
		{
			setFormValue = to;
			runTime = 0f;
		}
	}

	private float setFormValue
	{
		set
		{
			if (cachedProgressBar != null)
			{
				from = value;
				cachedProgressBar.value = value;
			}
		}
	}
}
