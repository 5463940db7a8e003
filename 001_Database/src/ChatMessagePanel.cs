/*
 * Queues broadcast chat messages and shows them one at a time on two content boards that take
 * turns. Open finds or creates the panel and adds a TMsgInfo to m_htmlCache, which retains its
 * nodes. OnUpdate takes the oldest message when no board is showing or the current one has been up
 * longer than m_maxDispTime. It draws the message into the board Prepare picks, releases the nodes
 * and tweens the container upward. OnMoveFinish makes the prepared board current, clears the old
 * board and plays the effect. When the queue runs dry the swap leaves no current board, and Reset
 * hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;

using Locale;
using Common;
using Database;

// 吆喝内容
class ChatMessagePanel : UIScene
{
	// 类成员
	class TMsgInfo
	{
		public List<ChatNode> m_content;
		public sbyte m_channel;
		public ulong m_playerID;
		public ulong m_playerCode;
		public string m_textColor;

		/// <summary>
		/// Retains every node at once so ChatManager does not recycle them while they wait in the
		/// queue; OnUpdate calls Release once after drawing to balance it.
		/// </summary>
		public TMsgInfo(List<ChatNode> content, sbyte channel, ulong playerID, ulong playerCode,string textColor)
		{
			m_content = content;
			m_channel = channel;
			m_playerCode = playerCode;
			m_playerID = playerID;
			m_textColor = textColor;
			Retain();
		}
		
		void Retain()
		{
			if(null != m_content)
			{
				for(int i = 0; i < m_content.Count; ++i)
				{
					m_content[i].Retain();
				}
			}
		}
		
		public void Release()
		{
			if(null != m_content)
			{
				for(int i = 0; i < m_content.Count; ++i)
				{
					m_content[i].Release();
				}
			}
		}
	}
	
	/// <summary>
	/// Boards alternate, so one can slide out while the next slides in.
	/// </summary>
	const int KHtmlCount = 2;	// 显示内容板数量
	const string KEffectPrefab = "VFX/ui/g_19";
	
	// 成员变量
	List<TMsgInfo> m_htmlCache = new List<TMsgInfo>();	// 缓存的吆喝消息数据
	float		   m_maxDispTime = 5; // 单条吆喝消息显示时长（单位：秒）
	/// <summary>
	/// Any index outside 0..KHtmlCount-1 means no board, including the -1 that OnMoveFinish stores
	/// in m_preparedDispIndex.
	/// </summary>
	int			   m_curDispIndex = KHtmlCount; //当前显示内容板下标, KHtmlCount为无效下标
	int			   m_preparedDispIndex = KHtmlCount; //准备显示内容板下标, KHtmlCount为无效下标
	CNGUIHTML []		m_html;
	Vector3			m_off = Vector3.zero;

	Transform			m_msgTransform;
	Transform			m_effect;
	float			   m_curDispTime;
	bool			   m_processing;	// 显示状态处理中
	float			   m_offEx;		// 额外y轴向偏移
	
	// 打开:返回是否可打开
	static public ChatMessagePanel Open(List<ChatNode> content, sbyte channel, ulong playerID, ulong playerCode,string textColor)
	{
		// Reuses a live instance, so each call queues one more message rather than replacing the
		// one shown.
		ChatMessagePanel win = UIManager.Instance.FindUISceneByType<ChatMessagePanel>(false);
		if (null == win)
			win = UIManager.Instance.OpenScene<ChatMessagePanel>("UI/Panel/ChatSystem/ChatMessagePanel", false);
		else
			win.rootGameObject.SetActive(true);
		win.OnOpen (content, channel, playerID, playerCode, textColor);
		
		return win;
	}
	
	protected override void OnUIResLoaded()
	{
		// The config value replaces the field's default of 5 seconds.
		m_maxDispTime = Cfgglobalsetup.GetFloat("horn_seetime");
		
		m_html = new CNGUIHTML[KHtmlCount];
		
		m_html[0] = rootTransform.FindChild("Anchor/Offset/List/Msg/Content1").GetComponent<CNGUIHTML>();
		m_html[1] = rootTransform.FindChild("Anchor/Offset/List/Msg/Content2").GetComponent<CNGUIHTML>();
		// Only the vertical gap between the boards is kept as the scroll step; for example,
		// Content1 at y 0 and Content2 at y -40 give m_off.y = 40.
		m_off = m_html[0].transform.localPosition - m_html[1].transform.localPosition;
		m_off.x = 0;
		m_off.z = 0;
		
		m_msgTransform = rootTransform.FindChild("Anchor/Offset/List/Msg");
		
		// Text wraps at 98% of the enclosing UIPanel's width.
		int reflowWidth = (int)(NGUITools.FindInParents<UIPanel>(m_msgTransform).width * 0.98f);
		for(int i = 0; i < m_html.Length; ++i)
		{
			m_html[i].maxLineWidth = reflowWidth;
		}
		
		// Starts empty and hidden until a message is drawn.
		Reset();
	}
	
	protected override void OnPreDestroy()
	{
		base.OnPreDestroy();
	}
	
	void OnOpen(List<ChatNode> content, sbyte channel, ulong playerID, ulong playerCode,string textColor)
	{
		TMsgInfo info = new TMsgInfo(content, channel, playerID, playerCode,textColor);
		m_htmlCache.Add(info);
	}
	
	// 关闭
	void Reset()
	{		
		m_curDispTime = 0;
		m_curDispIndex = KHtmlCount;
		m_preparedDispIndex = KHtmlCount;
		m_processing = false;
		
		for(int i = 0; i < m_html.Length; ++i)
		{
			// Each child is detached before Destroy because Destroy runs at frame end; without
			// that, childCount never drops and the loop never ends.
			while (m_html[i].transform.childCount > 0)
			{
				Transform c = m_html[i].transform.GetChild(0);
				c.parent = null;
				Destroy(c.gameObject);
			}
		}
		rootGameObject.SetActive(false);
	}
	
	// 获得当前显示面板
	CNGUIHTML Current()
	{
		if (m_curDispIndex < 0 || m_curDispIndex >= KHtmlCount)
			return null;
		return m_html[m_curDispIndex];
	}
	
	// 获得应该显示的目标面板
	CNGUIHTML Prepare()
	{
		// The first message goes to board 0, and later ones alternate 1, 0, 1…
		int curIndex = 0; //首次显示，默认第一个用来显示
		if (m_curDispIndex < 0 || m_curDispIndex >= KHtmlCount)
			curIndex = 0;
		else
			curIndex = (m_curDispIndex + 1) % KHtmlCount; //准备显示下一个
		
		m_preparedDispIndex = curIndex;
		return m_html[curIndex];
	}
	
	public override void OnUpdate()
	{
		// While a tween runs the timer is frozen and the queue is not read.
		if(m_processing)
		{
			return ;
		}
		else
		{
			m_curDispTime += Time.deltaTime;
			// Fires when nothing is shown (first message, or after Reset) or when the current
			// message's time is up, whether or not a new message waits.
			if(m_curDispIndex < 0 || m_curDispIndex >= KHtmlCount || m_curDispTime > m_maxDispTime)
			{
				if(m_htmlCache.Count > 0)
				{
					TMsgInfo info = m_htmlCache[0];
					m_htmlCache.RemoveAt(0);
					
					CNGUIHTML target = Prepare();
					if(target)
					{
						HTMLUtilities.Draw(target.transform, info.m_content, 1000, 0, OnClickContent, false, false, info.m_textColor);
						// Places the new board one step (m_off.y) below, so the container tween
						// brings it to where the old one was.
						target.transform.localPosition = new Vector3(target.transform.localPosition.x, -m_off.y, target.transform.localPosition.z);
						
						m_offEx = 0;
						if(target.transform.childCount > 0)
						{
							// The first child's own y offset is added to the tween target here and
							// undone in OnMoveFinish, so the content lines up at the top.
							m_offEx = target.transform.GetChild(0).localPosition.y;
						}
					}
					
					info.Release();
					
					rootGameObject.SetActive(true);
				}

				// With a board showing, the container scrolls for 0.5 s even if the queue was
				// empty, which slides the old message out. With none showing, the swap happens at
				// once with no animation.
				if(m_curDispIndex >= 0 && m_curDispIndex < KHtmlCount)
				{
					m_processing = true;
					Vector3 off = m_off;
					off.y = off.y + m_offEx;
					UITweener tw = TweenPosition.Begin(m_msgTransform.gameObject, 0.5f, off);
					// Clearing first keeps only one OnMoveFinish callback on a reused tween.
					tw.onFinished.Clear();
					tw.onFinished.Add(new EventDelegate(OnMoveFinish));
				}
				else
				{	
					OnMoveFinish();
				}
			}
		}
	}
	
	void OnMoveFinish()
	{
		// Read before the index changes, so this is the board that is leaving.
		CNGUIHTML hideTarget = Current();
		
		m_curDispIndex = m_preparedDispIndex;
		m_curDispTime = 0;
		m_processing = false;
		// -1 makes the next Prepare pick board 0 only if Current was invalid; here it marks that
		// no further board is prepared, so an empty queue leads to close.
		m_preparedDispIndex = -1;
		
		// Snaps the container back, cancelling the scroll, now that the new board is moved to y 0.
		m_msgTransform.localPosition = new Vector3(0, -m_offEx, 0);
		
		CNGUIHTML target = Current();
		if(null != target)
		{
			target.transform.localPosition = new Vector3(target.transform.localPosition.x, 0, target.transform.localPosition.z);
			PlayEffect();
		}
		
		if(hideTarget)
		{
			while (hideTarget.transform.childCount > 0)
			{
				Transform c = hideTarget.transform.GetChild(0);
				c.parent = null;
				Destroy(c.gameObject);
			}
		}
		
		// Nothing took over, so the panel resets and hides.
		if(null == target)
		{
			OnClosing();
		}
	}
	
	void OnClosing()
	{
		Reset();
	}
	
	/// <summary>
	/// Recurses through every descendant so the whole effect renders on the panel's layer.
	/// </summary>
	void ModifyModelLayer(Transform trans, int layer)
	{
		if(null != trans)
		{
			trans.gameObject.layer = layer;
			for(int i = 0; i < trans.childCount; ++i)
			{
				ModifyModelLayer(trans.GetChild(i), layer);
			}
		}
	}
	
	void PlayEffect()
	{
		// The prefab is loaded and parented only once; later calls just reactivate it and replay
		// its particle systems.
		if(null == m_effect)
		{
			Object obj = Res.ResManager.Instance.LoadAsset(KEffectPrefab);
			if(null != obj)
			{
				Transform offset = rootTransform.FindChild("Anchor/Offset");
				GameObject go = Object.Instantiate(obj) as GameObject;
				m_effect = go.transform;
				m_effect.name = "effect";
				ModifyModelLayer(m_effect, rootGameObject.layer);
				m_effect.parent = offset;
				m_effect.localPosition = Vector3.zero;
				m_effect.localScale = Vector3.one;
			}
		}
		
		if(null != m_effect)
		{
			m_effect.gameObject.SetActive(true);
			ParticleSystem[] uis = m_effect.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem ui in uis)
			{
				ui.Play();
			}
		}
	}
	
	void OnClickContent(GameObject go)
	{
		Singleton<ChatManager>.Instance.OnClickContent(go);
	}
}
