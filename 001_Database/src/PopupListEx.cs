/*
 * Turns a UI widget into a drop-down picker over the names in items. Clicking the widget loads a
 * panel prefab as a child named "Panel" and sizes it to the widest name. It then turns the
 * template row into one row per item, stacked downward. Picking a row writes its name to the
 * "Text" label, calls onSelectedDelegate and destroys the panel, and clicking outside the panel
 * background also destroys it. OrgIndex sets the initial choice: Start shows that name, and the
 * first panel build marks that row and then clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Res;

public class PopupListEx : MonoBehaviour
{
	#region Function
	void Awake()
	{
		UIEventListener.Get(gameObject).onClick = OnOpen;
	}

	void Start()
	{
		Transform textT = transform.Find("Text");
		if (textT == null) return;
		// m_Text is set only here, and CreatePopUpList and OnEnable do nothing while it is null.
		m_Text = textT.GetComponent<UILabel>();

		if (m_orgIndex != -1)
		{
			m_Text.text = items[m_orgIndex]._name;
		}
	}

	/// <summary>
	/// Unity runs OnEnable before Start, so the first enable returns early. Each later re-enable
	/// resets the label to the first item and reports index 0 to the delegate.
	/// </summary>
	void OnEnable()
    {
        if (m_Text == null)
            return;

		if (m_Text != null)
		{
			m_Text.text = "";
            if (items.Count > 0)
            {
                m_Text.text = items[0]._name;
                if (onSelectedDelegate != null)
                {
                    onSelectedDelegate(items[0], 0);
                }
            }
		}
	}

	void OnOpen(GameObject go)
	{
		CreatePopUpList();
	}

	void CreatePopUpList(List<string> ary = null,List<object> data = null)
	{
		UISprite background = transform.GetComponent<UISprite>();
		if (background == null)
			return;
		if (m_Text == null)
			return;

        UnityEngine.Object obj = ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/UIToos/PopupListPanel");
		if (obj == null)
			return;
		GameObject goPanel = (GameObject)Instantiate(obj);
		goPanel.name = "Panel";
		goPanel.transform.parent = transform;
		goPanel.transform.localScale = Vector3.one;
		goPanel.layer = gameObject.layer;

		int len = 0;
		// The visible height is capped at count rows. With height 50, offset 5 and count 5, seven
		// items give 275 and three items give 165.
		int hTotal = items.Count > count ? (height + offset) * count : items.Count * (height + offset);
		float localPos = background.transform.localPosition.y;
		if (expanding == Expanding.Up)
		{
			// This puts the panel just above or below the widget. For a background 40 high, 7
			// items and expanding Up, the offset is (40 + 275) / 2 + 15 = 157 + 15 = 172, using
			// integer division.
			localPos = localPos + (background.height + hTotal) / 2 + 15;
		}
		else
		{
			localPos = localPos - (background.height + hTotal) / 2 - 15;
		}
		goPanel.transform.localPosition = new Vector3(0, localPos, 0);

		Transform trans = goPanel.transform.Find("List/Node");
		UILabel templateLabel = trans.Find("Text").GetComponent<UILabel>();
		templateLabel.font = m_Text.font;

		// Measures each name with the template label's font so the panel fits the widest one.
		width = 0;
		for (int i = 0; i < items.Count; i++)
		{
			templateLabel.text = items[i]._name;
            templateLabel.UpdateNGUIText();
			len = (int)NGUIText.CalculatePrintedSize(items[i]._name).x;
			if (width < len)
			{
				width = len;
			}
		}

		// Example: a widest name of 100 becomes 100 + 20 + 37 (50 × 0.75 truncated) + 50 = 207,
		// and the background below gets 237.
		width += borderBack * 2;
		width += (int)((float)height * slotRate);
		width += borderText * 2;

		UISprite backg = goPanel.transform.Find("Back").GetComponent<UISprite>();
		UIEventListener.Get(backg.gameObject).onClick = OnClosePanel;

		len = width;
		hTotal = items.Count > count ? (height + offset) * count : items.Count * (height + offset);
		backg.width = len + 30;
		backg.height = hTotal + 30;

		Transform panelTrans = goPanel.transform.Find("List");
		UIPanel panel = panelTrans.GetComponent<UIPanel>();
		// The clip region matches the capped height, so rows past count fall outside it.
		panel.baseClipRegion = new Vector4(0, 0, len, hTotal);

		UISprite trans_background = trans.GetComponent<UISprite>();
		trans_background.width = width;
		trans_background.height = height;

		Transform selectedT = trans.Find("Selected");
		int selectedLen = (int)(height * slotRate);
		selectedT.GetComponent<UISprite>().width = selectedLen;
		selectedT.GetComponent<UISprite>().height = selectedLen;
		// This centres the marker and slot icons in the left area. With width 207 the x is -103 +
		// 10 + 18.75 = -74.25. The text starts one slot width (35) to the right of that.
		Vector3 pos = new Vector3(-width / 2 + borderBack + height * slotRate / 2, 0, 0);
		selectedT.localPosition = pos;
		selectedT.gameObject.SetActive(false);

		Transform bgT = trans.Find("BG");
		bgT.GetComponent<UISprite>().width = trans.GetComponent<UISprite>().width;
		bgT.GetComponent<UISprite>().height = trans.GetComponent<UISprite>().height;
		Vector3 bgPos = new Vector3(0, 0, 0);
		bgT.localPosition = bgPos;
		bgT.gameObject.SetActive(false);

		Transform slotT = trans.Find("Slot");
		int slotLen = (int)(height * selectedRate);
		slotT.GetComponent<UISprite>().width = slotLen;
		slotT.GetComponent<UISprite>().height = slotLen;
		slotT.localPosition = pos;
		templateLabel.transform.localPosition = new Vector3(slotT.localPosition.x + slotLen, 0, 0);

		if (items.Count == 0)
		{
			trans.gameObject.SetActive(false);
		}

		// Row 0 reuses the template itself and later rows are copies of it. Each row is named by
		// its index because OnSelected parses that name back into an index.
		for (int i = 0; i < items.Count; i++)
		{
			GameObject go = trans.gameObject;
			if (i != 0)
			{
				go = (GameObject)GameObject.Instantiate(trans.gameObject);
			}
			go.name = i.ToString();
			go.transform.parent = panelTrans;
			// Rows run down from the top of the clip area: with a clip height of 275, row 0 sits
			// at (275 - 55) / 2 = 110 and row i at 110 - 55i.
			go.transform.localPosition = new Vector3(0, ((panel.baseClipRegion.w - height - offset) / 2) - i * (height + offset), 0);
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			go.layer = gameObject.layer;
			// Without an initial index, the current row is found by matching the label text, so
			// duplicate names mark every row with that name.
			go.transform.Find("Selected").gameObject.SetActive(m_Text.text == items[i]._name);
			go.transform.Find("BG").gameObject.SetActive(m_Text.text == items[i]._name);
			UILabel label = go.transform.Find("Text").GetComponent<UILabel>();
			UILabel bgLabel = go.transform.Find("BG/TextBG").GetComponent<UILabel>();
			label.text = items[i]._name;
			bgLabel.text = items[i]._name;
            label.UpdateNGUIText();
            bgLabel.UpdateNGUIText();
			label.width = (int)NGUIText.CalculatePrintedSize(label.text).x;
			bgLabel.width = (int)NGUIText.CalculatePrintedSize(bgLabel.text).x;
			label.transform.localPosition = templateLabel.transform.localPosition;
			bgLabel.transform.localPosition = templateLabel.transform.localPosition;
			bgLabel.depth = 15;
			UIEventListener listener = UIEventListener.Get(go);
			listener.onClick += OnSelected;
			listener.parameter = items[i]._data;

			if (m_orgIndex != -1 && i == m_orgIndex)
			{
				go.transform.Find("Selected").gameObject.SetActive(true);
				go.transform.Find("BG").gameObject.SetActive(true);
				m_curSelected = go;
				// The initial index is used only once, and later opens fall back to the text match
				// above.
				m_orgIndex = -1;
			}
		}
	}

	void OnClosePanel(GameObject go)
	{
		UISprite backGro = go.GetComponent<UISprite>();
		Vector3 pos = UICamera.currentTouch.pos;

		// Converts the touch into an offset from the background centre in UI units. The panel
		// closes only when the offset is beyond half the width or height: with width 237, a touch
		// 130 units right gives 260 > 237 and closes it.
		pos -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(backGro.transform.position);
		pos *= UIRoot.GetPixelSizeAdjustment(gameObject);

		if (Math.Abs(pos.x) * 2 > backGro.width || Math.Abs(pos.y) * 2 > backGro.height)
		{
			Destroy(transform.Find("Panel").gameObject);
		}
	}

	void OnSelected(GameObject go)
	{
		// Clicking the row that is already current returns early and leaves the panel open.
		if (m_curSelected == go)
		{
			return;
		}

		if (m_curSelected != null)
		{
			m_curSelected.transform.Find("Selected").gameObject.SetActive(false);
		}

		m_curSelected = go;
		if (m_curSelected != null)
		{
			m_curSelected.transform.Find("Selected").gameObject.SetActive(true);
			m_curSelected.transform.Find("BG").gameObject.SetActive(true);
			int index = int.Parse(go.name);
			m_Text.text = items[index]._name;
			if (onSelectedDelegate != null)
			{
				onSelectedDelegate(items[index], index);
			}

			Destroy(transform.Find("Panel").gameObject);
		}
	}
	#endregion

	#region Members
	public delegate void SelectedDelegate(PopupData data, int index);
	public SelectedDelegate onSelectedDelegate;
	public enum Expanding
	{
		Up,
		Down,
	}

	private GameObject m_curSelected = null;
	private int m_orgIndex = -1;
	private UILabel m_Text;
	public int height = 50;
	public int offset = 5;
	public int count = 5;
	private int width = 150;
	private float slotRate = 0.75f;
	private float selectedRate = 0.7f;
	private int borderBack = 10;
	private int borderText = 25;
	public Expanding expanding = Expanding.Up;
	public List<PopupData> items = new List<PopupData>();

	public struct PopupData
	{
		public string _name;
		/// <summary>
		/// The extra constructor arguments are kept as one array and handed to each row's listener
		/// parameter.
		/// </summary>
		public object[] _data;
		public PopupData(string name, params object[] param)
		{
			_name = name;
            
			_data = param;
		}
	}
	#endregion

	#region Property
	public int OrgIndex
	{
		get { return m_orgIndex; }
		set	{ m_orgIndex = value; }
	}
	#endregion
}
