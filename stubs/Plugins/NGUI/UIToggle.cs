// Stands in for the NGUI library: UIToggle (a check box or a tab; toggles of one group switch each other
// off) and UIToggledObjects (shows objects while its toggle is on).
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group = 0;
	public UIWidget activeSprite;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[System.NonSerialized] bool mIsActive = true;
	[System.NonSerialized] bool mStarted = false;

	/// <summary>On or off. Before Start it only sets startsActive; a click on the active toggle of a
	/// group leaves it on unless optionCanBeNone.</summary>
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	/// <summary>Sets the state now (started or not), switching the group's others off and calling onChange.</summary>
	public void SetValue(bool state)
	{
		startsActive = state;
		if (!mStarted)
		{
			mIsActive = !state;
			mStarted = true;
		}
		Set(state);
	}

	/// <summary>The active toggle of the group, if any.</summary>
	public static UIToggle GetActiveToggle(int group)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			UIToggle toggle = list[i];
			if (toggle != null && toggle.group == group && toggle.mIsActive) return toggle;
		}
		return null;
	}

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }

	protected virtual void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	protected virtual void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mIsActive == state) return;

		if (group != 0 && state)
		{
			UIToggle[] others = list.ToArray();
			for (int i = 0; i < others.Length; ++i)
			{
				UIToggle cb = others[i];
				if (cb != this && cb != null && cb.group == group) cb.Set(false);
			}
		}

		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;

		if (current == null)
		{
			UIToggle tog = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = tog;
		}
	}
}

public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	void Awake()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
	}

	public void Toggle()
	{
		UIToggle toggle = UIToggle.current;
		if (toggle == null) toggle = GetComponent<UIToggle>();
		if (toggle == null || !enabled) return;
		bool val = toggle.value;
		for (int i = 0; i < activate.Count; ++i) if (activate[i] != null) NGUITools.SetActive(activate[i], val);
		for (int i = 0; i < deactivate.Count; ++i) if (deactivate[i] != null) NGUITools.SetActive(deactivate[i], !val);
	}
}
