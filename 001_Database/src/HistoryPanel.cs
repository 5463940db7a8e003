/*
 * Lists the saved chat history as rows that can be clicked. OnUIResLoaded builds one row per
 * history entry, each holding its message list as the listener parameter. A click hands that list
 * to the callback given through SetPanel and then closes the panel. Clicking the background or the
 * close button also closes it.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;

class HistoryPanel : UIScene
{
	/// <summary>
	/// Receives the message nodes of the chosen history row.
	/// </summary>
	public delegate void DelegateOnSelect(List<ChatNode> nodes);

	public static HistoryPanel Open()
	{
		HistoryPanel scene = Common.UIManager.Instance.FindUISceneByType<HistoryPanel>();
		if (scene == null)
		{
			scene = Common.UIManager.Instance.OpenScene<HistoryPanel>("UI/Panel/ChatSystem/HistoryPanel");
		}
		else
		{
			scene.rootGameObject.SetActive(true);
		}
		return scene;
	}

	public static void Close()
	{
		HistoryPanel scene = Common.UIManager.Instance.FindUISceneByType<HistoryPanel>();
		if (scene != null)
		{
			scene.OnClose();
		}
	}

	/// <summary>
	/// Callers should call this after Open; with no callback a click on a row only closes the
	/// panel.
	/// </summary>
	public void SetPanel(DelegateOnSelect callback, GameObject refGo)
	{
		m_refGo = refGo;
		m_callback = callback;
	}

	protected override void OnUIResLoaded()
	{
		base.OnUIResLoaded();

		UIEventListener.Get(rootTransform.FindChild("Anchor/Close").gameObject).onClick += OnClickBg;

		Transform sv = rootTransform.FindChild("Anchor/List");
		Transform grid = sv == null ? null : sv.FindChild("Grid");
		UIScrollView scrollview = sv == null ? null : sv.GetComponent<UIScrollView>();
		UIGrid uigrid = grid == null ? null : grid.GetComponent<UIGrid>();
		List<List<ChatNode>> list = Singleton<ChatManager>.Instance.historyList;

		if (uigrid && list != null)
		{
			// Adds entries from last to first, so the grid shows the list in reverse. Each row
			// name keeps its index in the list.
			for (int i = list.Count - 1; i >= 0; --i)
			{
				AddHistory(list[i], uigrid, i);
			}
			uigrid.repositionNow = true;
		}
		if (scrollview)
		{
			scrollview.ResetPosition();
		}

		//点击背景关闭
		GameObject bg = rootTransform.FindChild("Anchor/Background").gameObject;
		// The collider is twice the screen size in UI units, so a click anywhere outside the list
		// reaches the background and closes the panel.
		BoxCollider bc = Common.UnityUtils.RequireComponent<BoxCollider>(bg);
		float fPixel = UIRoot.GetPixelSizeAdjustment(this.rootGameObject);
		bc.size = new Vector3(ScreenTool.width * fPixel * 2, ScreenTool.height * fPixel * 2);
		bc.isTrigger = true;
		UIEventListener.Get(bg).onClick += OnClickBg;
	}

	void ResetPosition()
	{
		// Attaches the panel's anchor to the reference object so it lines up with it.
		if (m_refGo)
		{
			UIAnchor ua = rootTransform.Find("Anchor").GetComponent<UIAnchor>();
			if (ua != null)
			{
				ua.container = m_refGo;
			}
		}
	}

	private void AddHistory(List<ChatNode> msg, UIGrid grid, int index)
	{
		GameObject go = NGUITools.AddChild(grid.gameObject);
		go.name = "history_" + index;
		go.AddComponent<UIDragScrollView>();
		UISprite sprite = go.AddComponent<UISprite>();
		sprite.atlas = UIResourPath.public1Atlas;
		sprite.spriteName = "Base_Bg4_5";
		sprite.type = UIBasicSprite.Type.Sliced;
		// Sized slightly inside the grid cell, and the collider is set by hand to match the
		// sprite.
		sprite.width = (int)grid.cellWidth - 3;
		sprite.height = (int)grid.cellHeight - 2;
		sprite.autoResizeBoxCollider = false;
		go.AddComponent<BoxCollider>().size = new Vector3(sprite.width, sprite.height);
		UIEventListener listener = UIEventListener.Get(go);
		listener.onClick += OnSelectHistory;
		listener.parameter = msg;

		GameObject textGo = NGUITools.AddChild(go);
		textGo.name = "text";
		UIAnchor anchor = textGo.AddComponent<UIAnchor>();
		anchor.container = go;
		anchor.side = UIAnchor.Side.Left;
		anchor.pixelOffset.x = 10;
		UILabel label = textGo.AddComponent<UILabel>();
		UIResourPath.SetNormalFont(label);
		label.color = new Color(0.65f, 0.65f, 0.65f);
		label.pivot = UIWidget.Pivot.Left;
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		label.depth = sprite.depth + 1;

		string str = "";
		for (int i = 0; i < msg.Count; ++i)
		{
			str += msg[i].GetDisplayText();
		}
		// Turns each newline or carriage return into "<br>" text.
		str = str.Replace("\n", "<br>").Replace("\r", "<br>");

		// Adds characters one at a time and checks the printed width before each one. Example:
		// with a cell width of 400, it stops once the printed width reaches 350 and appends "...".
		// Text that fits gets no ellipsis.
		for (int i = 0; i < str.Length; )
		{
			if (label.printedSize.x + 50 < grid.cellWidth)
			{
				label.text += str[i++];
			}
			else
			{
				label.text += "...";
				break;
			}
		}
	}

	private void OnClose()
	{
		Common.UIManager.Instance.CloseScene(this);
	}

	private void OnClickBg(GameObject go)
	{
		OnClose();
	}

	private void OnClick()
	{
		OnClose();
	}

	/// <summary>
	/// Closes the panel even when the row has no listener or no callback is set.
	/// </summary>
	private void OnSelectHistory(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener)
		{
			List<ChatNode> nodes = (List<ChatNode>)listener.parameter;
			if (m_callback != null)
			{
				m_callback(nodes);
			}
		}
		OnClose();
	}


	private DelegateOnSelect m_callback;

	private GameObject m_refGo;
}
