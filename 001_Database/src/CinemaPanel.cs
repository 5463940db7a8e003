/*
 * UI panel shown during a cinema. Its skip controls call SkipCurrentCinema, and it keeps one
 * speech bubble label and one expression animation per actor, cloned from template children and
 * destroyed on request.
 */
using System.Collections.Generic;
using UnityEngine;
using CinemaDirectorExtern;

public class CinemaPanel : UIScene, ICinemaPanel
{
	/// <summary>
	/// Unlike CinemaLoadPanel.Open, an existing panel is returned without being reactivated.
	/// </summary>
	public static CinemaPanel Open()
	{
	    CinemaPanel panel = Common.UIManager.Instance.FindUISceneByType<CinemaPanel>();
		if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<CinemaPanel>("UI/Panel/Cinema/UICinemaPanel", false);
		}
		return panel;
	}

	public static void Close()
	{
		CinemaPanel panel = Common.UIManager.Instance.FindUISceneByType<CinemaPanel> ();
		if(panel!=null)
		{
            Common.UIManager.Instance.CloseScene(panel, true);
		}
	}

	Transform mSkipBtn;
	Transform mCinemaUIButton;
    UILabel mBubble;
    UISpriteAnimation mExpression;

    /// <summary>
    /// Keyed by actor GameObject and created in OnUIResLoaded, so the Create and Destory methods
    /// need the resources loaded first.
    /// </summary>
    private Dictionary<GameObject, UILabel> mBubbleDic;
    private Dictionary<GameObject, UISpriteAnimation> mExpressionDic;

    public UIEventListener CinemaUIButton
    {
        get
        {
            return mCinemaUIButton.GetComponent<UIEventListener>();
        }
    }

    /// <summary>
    /// Returns the first UILabel that GetComponentInChildren finds on the panel or its active
    /// children.
    /// </summary>
    public UILabel GetCaptionLabel()
    {
       return GetComponentInChildren<UILabel>();
    }

	protected override void OnUIResLoaded()
	{
		base.OnUIResLoaded ();

		mSkipBtn = rootTransform.FindChild("TopRight/Sprite").GetComponent<Transform>();
		Transform skipTxt =rootTransform.FindChild("TopRight/SpriteLabel").GetComponent<Transform>();
        mCinemaUIButton = rootTransform.FindChild("Left/Button").GetComponent<Transform>();
        mBubble = rootTransform.FindChild("Center/Bubble").GetComponent<UILabel>();
        mExpression = rootTransform.FindChild("Center/Expression").GetComponent<UISpriteAnimation>();

        if (mSkipBtn != null)
        {
            // ClearAll drops any handlers already on the listener before the click handler is set;
            // the skip label below gets the same handler.
            UIEventListener.Get(mSkipBtn.gameObject).ClearAll();
            UIEventListener.Get(mSkipBtn.gameObject).onClick = delegate(GameObject go)
            {
                CinemaManager.Instance.SkipCurrentCinema();
            };
        }

		if (skipTxt != null)
		{
			UIEventListener.Get(skipTxt.gameObject).ClearAll();
			UIEventListener.Get(skipTxt.gameObject).onClick = delegate(GameObject go)
			{
				CinemaManager.Instance.SkipCurrentCinema();
			};
		}

        mBubbleDic = new Dictionary<GameObject, UILabel>();
        mExpressionDic = new Dictionary<GameObject, UISpriteAnimation>();
	}

    /// <summary>
    /// Returns the existing clone for a known actor; otherwise it clones the template under the
    /// same parent, hides the clone and stores it. A null actor gives null.
    /// </summary>
    public UILabel CreateBubble(GameObject actor)
    {
        if (null == actor)
            return null;

        if (mBubbleDic.ContainsKey(actor))
            return mBubbleDic[actor];

        UILabel bubble = Instantiate(mBubble) as UILabel;
        bubble.transform.parent = mBubble.transform.parent;
        bubble.gameObject.SetActive(false);
        mBubbleDic.Add(actor, bubble);

        return bubble;
    }
    /// <summary>
    /// Returns false for a null or unknown actor; otherwise it forgets the actor, so a later
    /// CreateBubble makes a fresh clone.
    /// </summary>
    public bool DestoryBubble(GameObject actor)
    {
        if (null == actor)
            return false;

        if (!mBubbleDic.ContainsKey(actor))
            return false;

        // Destroys the bubble clone that was stored for the actor.
        Destroy(mBubbleDic[actor].gameObject);
        mBubbleDic.Remove(actor);

        return true;
    }
    /// <summary>
    /// Same per-actor caching as CreateBubble, using the expression template.
    /// </summary>
    public UISpriteAnimation CreateExpression(GameObject actor)
    {
        if (null == actor)
            return null;

        if (mExpressionDic.ContainsKey(actor))
            return mExpressionDic[actor];

        UISpriteAnimation expression = Instantiate(mExpression) as UISpriteAnimation;
        expression.transform.parent = mExpression.transform.parent;
        expression.gameObject.SetActive(false);
        mExpressionDic.Add(actor, expression);

        return expression;
    }
    public bool DestoryExpression(GameObject actor)
    {
        if (null == actor)
            return false;

        if (!mExpressionDic.ContainsKey(actor))
            return false;

        Destroy(mExpressionDic[actor].gameObject);
        mExpressionDic.Remove(actor);

        return true;
    }

    /// <summary>
    /// Closes through the static Close, which finds the panel by type.
    /// </summary>
    public void CloseSelf()
    {
        Close();
    }

    public UIEventListener GetCinemaUIButton()
    {
        return CinemaUIButton;
    }
}
