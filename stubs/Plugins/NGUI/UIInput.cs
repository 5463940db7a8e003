// Stands in for the NGUI library: UIInput, a text field. It keeps its value (shown on its label, or the
// default text when empty), calls onChange when the value changes and onSubmit on Submit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public int characterLimit = 0;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnValidate onValidate;
	/// <summary>Called with the new state when the field is selected or deselected.</summary>
	public System.Action<bool> SelectCallBack;
	/// <summary>Kept for callers that set it before assigning a value.</summary>
	public bool needStartReplace = true;

	[SerializeField] protected string mValue;
	[System.NonSerialized] protected string mDefaultText = "";
	[System.NonSerialized] protected bool mDoInit = true;

	/// <summary>The older name of value.</summary>
	public string text { get { return value; } set { this.value = value; } }

	public string defaultText
	{
		get
		{
			if (mDoInit) Init();
			return mDefaultText;
		}
		set
		{
			if (mDoInit) Init();
			mDefaultText = value;
			UpdateLabel();
		}
	}

	public string value
	{
		get
		{
			if (mDoInit) Init();
			return mValue ?? "";
		}
		set
		{
			if (mDoInit) Init();
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			ExecuteOnChange();
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value == isSelected) return;
			UIInput before = selection;
			selection = value ? this : null;
			if (before != null && before != this && before.SelectCallBack != null) before.SelectCallBack(false);
			if (SelectCallBack != null) SelectCallBack(value);
		}
	}

	protected void Init()
	{
		if (!mDoInit || label == null) return;
		mDoInit = false;
		mDefaultText = label.text;
		if (mValue == null) mValue = "";
		UpdateLabel();
	}

	protected virtual void Start() { Init(); }

	public void UpdateLabel()
	{
		if (label == null) return;
		if (mDoInit) Init();
		label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}

	protected void ExecuteOnChange()
	{
		if (current == null && EventDelegate.IsValid(onChange))
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}

	/// <summary>Enter: runs onSubmit while UIInput.current is this field.</summary>
	public void Submit()
	{
		if (NGUITools.GetActive(gameObject))
		{
			current = this;
			EventDelegate.Execute(onSubmit);
			current = null;
		}
	}

	void OnSelect(bool isSelected) { this.isSelected = isSelected; }
}
