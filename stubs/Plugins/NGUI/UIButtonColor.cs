// Stands in for the NGUI library: UIButtonColor, UIButton and UIButtonScale. A button answers the engine's
// OnClick message by running its onClick list; hover and press change the target's color or scale.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	public float duration = 0.2f;

	protected Color mDefaultColor;
	protected bool mInitDone = false;
	protected State mState = State.Normal;

	/// <summary>The color of the target when nothing happens to it.</summary>
	public Color defaultColor
	{
		get
		{
			if (!mInitDone) OnInit();
			return mDefaultColor;
		}
		set
		{
			if (!mInitDone) OnInit();
			mDefaultColor = value;
			if (mState == State.Normal) ApplyColor(value);
		}
	}

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = widget != null ? widget.color : Color.white;
	}

	protected virtual void Awake() { if (!mInitDone) OnInit(); }

	void ApplyColor(Color c)
	{
		if (tweenTarget == null) return;
		if (duration > 0f) TweenColor.Begin(tweenTarget, duration, c);
		else
		{
			UIWidget widget = tweenTarget.GetComponent<UIWidget>();
			if (widget != null) widget.color = c;
		}
	}

	/// <summary>Changes the state and the target's color with it.</summary>
	public virtual void SetState(State state, bool instant)
	{
		// The instant flag is ignored here, so even OnDisable's reset tweens over duration. NGUI's
		// UIButtonColor jumps straight to the target color when instant is true.
		if (!mInitDone) OnInit();
		if (mState == state) return;
		mState = state;
		if (state == State.Hover) ApplyColor(hover);
		else if (state == State.Pressed) ApplyColor(pressed);
		else if (state == State.Disabled) ApplyColor(disabledColor);
		else ApplyColor(mDefaultColor);
	}

	protected virtual void OnHover(bool isOver)
	{
		if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false);
	}

	protected virtual void OnPress(bool isPressed)
	{
		// Release always goes back to Normal here. NGUI's UIButtonColor goes back to Hover when
		// the pointer is still over the button.
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	protected virtual void OnDisable()
	{
		if (mInitDone && tweenTarget != null) SetState(State.Normal, true);
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	UISprite mSprite;

	/// <summary>Enabled, and its collider (if any) accepts touches.</summary>
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	/// <summary>The sprite shown normally (the object's sprite takes it).</summary>
	public string normalSprite
	{
		get
		{
			if (!mInitDone) OnInit();
			return mNormalSprite;
		}
		set
		{
			if (!mInitDone) OnInit();
			mNormalSprite = value;
			if (mSprite != null && mState == State.Normal) mSprite.spriteName = value;
		}
	}

	protected override void OnInit()
	{
		base.OnInit();
		mSprite = tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : null;
		if (mSprite != null && string.IsNullOrEmpty(mNormalSprite)) mNormalSprite = mSprite.spriteName;
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		if (mSprite == null) return;
		string name = mNormalSprite;
		if (state == State.Hover && !string.IsNullOrEmpty(hoverSprite)) name = hoverSprite;
		else if (state == State.Pressed && !string.IsNullOrEmpty(pressedSprite)) name = pressedSprite;
		else if (state == State.Disabled && !string.IsNullOrEmpty(disabledSprite)) name = disabledSprite;
		if (!string.IsNullOrEmpty(name)) mSprite.spriteName = name;
	}

	/// <summary>The click: runs onClick while UIButton.current is this button.</summary>
	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	Vector3 mScale;
	bool mStarted = false;

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	void OnDisable()
	{
		if (mStarted && tweenTarget != null) tweenTarget.localScale = mScale;
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		Start();
		// Release returns to the rest scale here, even with the pointer still over the object, and
		// the tween keeps its default method. NGUI's UIButtonScale returns to the hover scale in
		// that case and eases in and out.
		TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Mul(mScale, pressed) : mScale);
	}

	static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

	void OnHover(bool isOver)
	{
		if (!enabled) return;
		Start();
		TweenScale.Begin(tweenTarget.gameObject, duration, isOver ? Mul(mScale, hover) : mScale);
	}
}
