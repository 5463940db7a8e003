/*
 * The welfare window: a column of buttons, one per WelfareInfo from WelfareManager, next to a
 * content area whose pages are created on first use. InitConfig builds the table of pages: fixed
 * pages plus one per distinct operator-activity exchange type. InitDailyList creates or reuses the
 * buttons and wraps each one in a DailyObj that decides its visibility. UpdateDailyList stacks the
 * visible buttons and sets their highlight and effects. OnClickWelfare finds or clones the page
 * for a button, attaches the component type that m_types maps to it, and shows only that page.
 * GetScript maps a component type back to its welfare type to reach a live page, and the
 * state-change methods use it to pass updates on.
 */
using System.Collections.Generic;
using Database;
using UnityEngine;
using Common;
using Common.CommonHelper;
using Network.Messages;

namespace Welfare
{
	public class WelfarePanel : UIScene
	{
		/// <summary>
		/// Static switch for the mobile-bind button, which is shown only when the value is 1.
		/// </summary>
		public static uint showByCommand_mobileBind = 0;

		/// <summary>
		/// One content page: m_name is the child looked up under Content, m_template is the path
		/// cloned when that child is missing, and m_param tells operator-activity pages apart by
		/// exchange type.
		/// </summary>
		private class TContentConfig
		{
			public string          m_name      = "";
			public string          m_template  = "";
			public GameObject      m_content   = null;
			public WelfareType      m_type      = WelfareType.Undefine;
			public int             m_param  = 0;

			public TContentConfig(WelfareType type, string name, string template, int param = 0)
			{
				m_name = name;
				m_template = template;
				m_content = null;
				m_type = type;
				m_param = param;
			}
		}

		private class DailyObj {
			public bool          isShow;
			public Transform     btnTrs;
			public GameObject    vfxObj;
			public UISprite      backSpr;
			public UISprite      highSpr;
			public UILabel       label;
			public WelfareInfo   data;

			public DailyObj(WelfareInfo info, Transform self) {
				data = info;

				btnTrs = self;
				vfxObj = btnTrs.FindChild("Vfx").gameObject;
				backSpr = btnTrs.Find("Background").GetComponent<UISprite>();
				highSpr = btnTrs.Find("HighSprite").GetComponent<UISprite>();
				label = btnTrs.Find("Label").GetComponent<UILabel>();

				// Base visibility needs the menu's open conditions and a show type other than
				// NoShow. SevenDay and MobileBind add a further check only when that base test
				// passes.
				isShow = MainMenuPanel.IsMenuActive(info.openconditions, info.parameter) && info.showType != WelfareShowType.NoShow;
				switch (info.type) {
					case WelfareType.SevenDay:
						if (isShow) {
							isShow &= Singleton<WelfareManager>.Instance.NeedShowSevenDay();
						}
						break;
					case WelfareType.MobileBind:
						if (isShow) {
							isShow &= showByCommand_mobileBind == 1;
						}
						break;
				}
			}
		}

		private Dictionary<int, DailyObj> m_dailyObj = new Dictionary<int, DailyObj>();
		private Dictionary<WelfareType, GameObject> m_point = new Dictionary<WelfareType, GameObject>();
		private Dictionary<WelfareType, System.Type>    m_types     = new Dictionary<WelfareType, System.Type>();
		private List< TContentConfig>    m_contents  = new List< TContentConfig>();
		private List<WelfareInfo> m_dailyInfo;
		private int m_itemHeight = 75;
		private UIScrollView scroll;

		/// <summary>
		/// May return null when the singleton panel does not exist. Otherwise the panel is also
		/// switched to the requested page.
		/// </summary>
		public static WelfarePanel Open(WelfareType type = WelfareType.Undefine)
		{
			WelfarePanel panel = Singleton<SinglePanelMgr>.Instance.WelfarePanel;
			if(panel != null)
			{
				panel.ToPage(type);
			}

			return panel;
		}

		#region Override Method
		protected override void OnUIResLoaded()
		{
			UIManager.Instance.OpenCamera(Common.CameraType.UI);

			Singleton<WelfareManager>.Instance.RefreshOperatorAct();

			// Dictionary.Add throws on a duplicate key, so this registration can run only once per
			// panel instance.
			m_types.Add(WelfareType.EveryDay,      typeof(NewEveryDayPanel));
			m_types.Add(WelfareType.SevenDay,      typeof(SevenDayPanel));
			m_types.Add(WelfareType.MobileBind,    typeof(MobileBind));
			m_types.Add(WelfareType.FriedsLottery, typeof(LuckyCoinWelfare));
			m_types.Add(WelfareType.MonthCard, typeof(RechargeMonthCard));
			m_types.Add(WelfareType.LeavedExp, typeof(LeavedExp));
			m_types.Add(WelfareType.ResUpdate, typeof(ResUpdateReward));
			m_types.Add(WelfareType.GrowGift, typeof(GrowGift));
			m_types.Add(WelfareType.OnlineReward, typeof(OnlineRewardPanel));
			m_types.Add(WelfareType.SevendayTarget, typeof(SevendayTargetPanel));
			m_types.Add(WelfareType.OperatorActivity, typeof(OperatorActivity));
			m_types.Add(WelfareType.GoddessRefindRes, typeof(GoddessRefindRespanel));
			m_types.Add(WelfareType.MoneyTree, typeof(MoneyTreePanel));

			UIEventListener.Get(this.rootTransform.FindChild("Anchor/Offset/CloseButton").gameObject).onClick = (GameObject _go) =>
			{
				UIManager.Instance.CloseScene(this);
			};
			// Paired with the removal in OnPreDestroy, so the callback does not outlive the panel.
			Singleton<RedPointManager>.Instance.AddRedPointUpdateUI(UpdatePoint, RedPointType.Welfare, RedPointType.GoddessRes);
			// Passing false prepares the page table without building the button list. That list is
			// built later by ToPage, through Open.
			ResetUI(false);
		}
		
		/// <summary>
		/// Only GoddessRes changes toggle a marker here. Welfare notifications arrive too but
		/// change nothing.
		/// </summary>
		private void UpdatePoint(RedPointType type)
		{
			if (type == RedPointType.GoddessRes)
			{
				if (m_point.ContainsKey(WelfareType.GoddessRefindRes))
				{
					m_point[WelfareType.GoddessRefindRes].SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.GoddessRes));
				}
			}
		}

		protected override void OnPreDestroy()
		{
			if (UIManager.Instance != null)
			{
				UIManager.Instance.CloseCamera(Common.CameraType.UI);
			}
			if (Singleton<RedPointManager>.Instance != null)
			{
				Singleton<RedPointManager>.Instance.RemoveRedPointUpdateUI(UpdatePoint, RedPointType.Welfare, RedPointType.GoddessRes);
			}
		}
		#endregion

		/// <summary>
		/// Finds the first welfare type whose registered component is T, then the page with that
		/// type and param. Returns null while that page has not been created, because Unity objects
		/// that are null or destroyed test false.
		/// </summary>
		public T GetScript<T>(int param = 0) where T : MonoBehaviour
		{
			WelfareType type = WelfareType.Undefine;
			foreach (var pair in m_types)
			{
				if (pair.Value == typeof(T))
				{
					type = pair.Key;
					break;
				}
			}
			TContentConfig info = m_contents.Find(o => o.m_type == type && o.m_param == param);
			if (info.m_content)
			{
				return info.m_content.GetComponent<T>();
			}

			return null;
		}

		private void InitConfig()
		{
			// Keeps the manager's list itself, so the buttons follow whatever that list holds when
			// they are built.
			m_dailyInfo = Singleton<WelfareManager>.Instance.m_dailyInfo;
			m_contents.Clear();
			m_contents.Add(new TContentConfig(WelfareType.EveryDay,       "NewEveryDay",      ""));
			m_contents.Add(new TContentConfig(WelfareType.SevenDay,       "SevenDay",         ""));
			m_contents.Add(new TContentConfig(WelfareType.MobileBind,     "MobileCheck",      ""));
			m_contents.Add(new TContentConfig(WelfareType.FriedsLottery,  "FriendsLottery",   ""));
			m_contents.Add(new TContentConfig(WelfareType.MonthCard,      "MonthCard",        ""));
			m_contents.Add(new TContentConfig(WelfareType.LeavedExp,      "LeavedExp",        ""));
			m_contents.Add(new TContentConfig(WelfareType.ResUpdate,      "ResUpdate",        ""));
			m_contents.Add(new TContentConfig(WelfareType.GrowGift,      "GrowingGift",        ""));
			m_contents.Add(new TContentConfig(WelfareType.OnlineReward,      "OnlineReward",        ""));
			m_contents.Add(new TContentConfig(WelfareType.SevendayTarget,      "SevendayTarget",        ""));
			m_contents.Add(new TContentConfig(WelfareType.GoddessRefindRes, "GoddessRefindRes",        ""));
			m_contents.Add(new TContentConfig(WelfareType.MoneyTree,      "MoneyTree",        ""));

			// Removes duplicate exchange types, so types 3, 5, 3 give two pages, OptAct_3 and
			// OptAct_5. Each is cloned from the OptActivity template with its type as the param.
			List<int> existList = new List<int>();
			List<GS2U_OperateAct_Exchange> optActs = Singleton<WelfareManager>.Instance.m_operatorActivity;
			for (int i = 0; i < optActs.Count; i++)
			{
				if (!existList.Exists(t => t == optActs[i].m_exchangeType))
				{
					existList.Add(optActs[i].m_exchangeType);
				}
			}
			
			for (int i = 0; i < existList.Count; i++)
			{
				m_contents.Add(new TContentConfig(WelfareType.OperatorActivity, "OptAct_" + existList[i] , "Anchor/Offset/Template/OptActivity" , existList[i]));
			}
		}

		private GameObject InitDailyList()
		{
			Transform temp = this.rootTransform.FindChild("Anchor/Offset/ChangeButton");
			// The first child of the button column serves as the template for extra buttons.
			Transform Template = (temp == null) ? null : temp.GetChild(0);
			if (temp == null || Template == null)
			{
				return null;
			}

			int count = 0;
			scroll = temp.GetComponent<UIScrollView>();
			UISprite background = Template.FindChild("Background").GetComponent<UISprite>();
			GameObject btn;
			// Each row is the background's height plus a 3 unit gap.
			m_itemHeight = background.height + 3;
			for (; count < m_dailyInfo.Count; count++)
			{
				btn = null;
				// Existing children are reused by index and the template is cloned for the rest.
				// Six infos over four children reuse four and clone two. Children left over are
				// hidden by the loop after this one.
				if( count < temp.childCount )
				{
					btn = temp.GetChild( count ).gameObject;
				}
				else
				{
					btn = NGUITools.AddChild(temp.gameObject, Template.gameObject);
				}

				// Enum-plus-string concatenation gives names such as "LeavedExp", or
				// "OperatorActivity5" when param is positive. OpenMusePanel finds its buttons by
				// these names.
				btn.name = m_dailyInfo[count].type + (m_dailyInfo[count].param > 0 ? m_dailyInfo[count].param.ToString() : "");
				btn.SetActive(true);
				UILabel name1 = btn.transform.FindChild("Label").GetComponent<UILabel>();
				UILabel name2 = btn.transform.FindChild("HighSprite/Label").GetComponent<UILabel>();
				if (name1 && name2)
				{
					name1.text = name2.text = m_dailyInfo[count].name;
				}

				UIEventListener listener = UIEventListener.Get(btn);
				listener.onClick = OnClickWelfare;
				listener.parameter = m_dailyInfo[count];
				DailyObj obj = new DailyObj(m_dailyInfo[count], btn.transform);
				// Dictionary.Add throws on a repeated id, so m_dailyObj must be cleared before the
				// list is built again, as ToPage and ResetUI do.
				m_dailyObj.Add(m_dailyInfo[count].id, obj);

				// The first button of each type holds that type's red-point marker, which
				// UpdatePoint toggles.
				if (!m_point.ContainsKey(m_dailyInfo[count].type))
				{
					m_point[m_dailyInfo[count].type] = obj.vfxObj;
				}
			}
			for( ; count < temp.childCount; count++ )
			{
				temp.GetChild( count ).gameObject.SetActive( false );
			}

			return UpdateDailyList(true);
		}

		/// <summary>
		/// Hidden buttons are skipped in the layout, so visible buttons stack without gaps. With a
		/// 75 unit row, visible rows get y = 0, -75, -150. Returns the first visible button.
		/// </summary>
		private GameObject UpdateDailyList(bool isFirst)
		{
			GameObject selected = null;
			int index = 0;
			for (int i = 0; i < m_dailyInfo.Count; i++)
			{
				DailyObj obj = null;
				if (m_dailyObj.TryGetValue(m_dailyInfo[i].id, out obj))
				{
					WelfareInfo info = m_dailyInfo[i];
					obj.btnTrs.gameObject.SetActive(obj.isShow);
					if (obj.isShow)
					{
						if (selected == null)
					    {
						    selected = obj.btnTrs.gameObject;
					    }

						obj.btnTrs.localPosition = new Vector3(0, -index * m_itemHeight, 0);

						// On the first build, the first visible button is selected. On later
						// refreshes, the highlight follows each toggle's current state.
						if (isFirst)
						{
							UIToggle toggle = obj.btnTrs.GetComponent<UIToggle>();
							toggle.value = index == 0 ? true : false;

							obj.highSpr.alpha = index == 0 ? 1 : 0;
						}
						else
						{
							obj.highSpr.alpha = obj.btnTrs.GetComponent<UIToggle>().value ? 1 : 0;
						}

						// The effect comes from the info by default. LeavedExp and
						// GoddessRefindRes overwrite it from their own managers.
						obj.vfxObj.SetActive(info.showType == WelfareShowType.ShowAndVfx && info.needVfx);
						if (info.type == WelfareType.LeavedExp)
						{
							bool vfx = Singleton<WelfareManager>.Instance.IsLeaveExpHalfFull();
							obj.vfxObj.SetActive(vfx);
						}
						if (info.type == WelfareType.GoddessRefindRes)
						{
							bool vfx1 = Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.GoddessRes);
							Singleton<TransformManager>.Instance.RetrieveResAble();
							obj.vfxObj.SetActive(vfx1);
						}

						index++;
					}
				}
			}

			if (isFirst)
			{
				// Scroll position is reset only on the first build, so later refreshes keep the
				// user's place.
				scroll.ResetPosition();
			}
			return selected;
		}

		/// <summary>
		/// Hides every content page and rebuilds the page table. The button list is rebuilt and its
		/// first button opened only when needSelFist is true.
		/// </summary>
		public void ResetUI( bool needSelFist = true )
		{
			this.m_dailyObj.Clear();
			Transform content = this.rootTransform.FindChild( "Anchor/Offset/Content" );
			for( int i = 0; i < content.childCount; i++ )
			{
				content.GetChild( i ).gameObject.SetActive( false );
			}
			
			this.InitConfig();

			if( needSelFist )
			{
				GameObject first = InitDailyList();
				OnClickWelfare(first);
			}
		}

		public void SevenDayCheckState(int index, CheckState state)
		{
			SevenDayPanel comp = this.GetScript<SevenDayPanel>();
			{
				// Only days 1 through 7 are passed on, and only when the seven-day page exists.
				if (index >= 1 && index <= 7 && comp != null)
				{
					comp.ChangeBtnState(index, state);
				}
			}
		}

		public void MoneyTreeCheckState(GS2U_MoneyTreeAck msg)
		{
			MoneyTreePanel comp = this.GetScript<MoneyTreePanel>();
			{
				if (comp != null)
				{
					comp.UpdatePanel(msg);
				}
			}
		}

		/// <summary>
		/// Sends the change to the page for the info's type if that page exists, then refreshes the
		/// button states without changing the selection.
		/// </summary>
		public void ChangeCheckState(WelfareInfo info)
		{
			if (info == null)
			{
				return;
			}

			switch (info.type)
			{
				case WelfareType.EveryDay:
					break;
				case WelfareType.MobileBind:
					{
						MobileBind comp = this.GetScript<MobileBind>();
						if (comp)
						{
							comp.ChangeBtnState();
						}
						break;
					}
				case WelfareType.LeavedExp:
					{
						LeavedExp comp = this.GetScript<LeavedExp>();
						if (comp)
						{
							comp.UpdateLeavedInfo();
						}
						break;
					}
			}

			UpdateDailyList(false);
		}

		/// <summary>
		/// Undefine rebuilds the list and opens the first visible button. Any other page builds the
		/// list if it is empty, then selects and opens the button whose type and param match. If
		/// none match, nothing changes.
		/// </summary>
		public void ToPage(WelfareType page, int param = 0)
		{
			if (page == WelfareType.Undefine)
			{
				m_dailyObj.Clear();
				GameObject first = InitDailyList();
				OnClickWelfare(first);
				return;
			}

			if (m_dailyObj.Count == 0)
			{
				InitDailyList();
			}

			foreach (DailyObj obj in m_dailyObj.Values)
			{
				if (obj.data.type == page && obj.data.param == param && obj.btnTrs != null)
				{
					UIToggle toggle = obj.btnTrs.GetComponent<UIToggle>();
					if (toggle != null)
					{
						toggle.SetValue(true);
					}
					OnClickWelfare(obj.btnTrs.gameObject);
					return;
				}
			}
		}
	
		public ResUpdateReward resUpdateReward
		{
			get
			{
				return this.GetScript<ResUpdateReward>();
			}
		}

		public RechargeMonthCard monthCard
		{
			get
			{
				return this.GetScript<RechargeMonthCard>();
			}
		}

		/// <summary>
		/// The WelfareInfo comes from the listener parameter set in InitDailyList. A page child is
		/// found or cloned, given its component, and made the only visible page.
		/// </summary>
		private void OnClickWelfare(GameObject go)
		{
			if (go == null)
			{
				return;
			}

			UIEventListener listener = go.GetComponent<UIEventListener>();
			WelfareInfo info = (WelfareInfo)listener.parameter;
		    TContentConfig config = null;
			if (info != null)
			{
				if ((config = m_contents.Find(o => info.type == o.m_type && info.param == o.m_param)) != null)
				{
					// 加载客户端静态界面
					Transform parent = this.rootTransform.FindChild("Anchor/Offset/Content");
				    Transform child = parent.FindChild(config.m_name);
				    Transform template = null;
				    if (child == null
				     && (template = this.rootTransform.FindChild(config.m_template)) != null)
				    {
					    child = NGUITools.AddChild(parent.gameObject, template.gameObject).transform;
						child.name = config.m_name;
				    }

					if (child != null)
					{
						System.Type comName;
						if (m_types.TryGetValue(info.type, out comName))
						{
							Component com = child.GetComponent(comName);
							if (com == null)
							{
								com = child.gameObject.AddComponent(comName);
							}

							if (info.type == WelfareType.OperatorActivity)
							{
								(com as OperatorActivity).type = info.param;
							}
						}

						config.m_content = child.gameObject;
					}

					// Only pages created so far are toggled. Pages never opened stay untouched.
					for (int i = 0; i < this.m_contents.Count; i++)
					{
						if (this.m_contents[i].m_content != null)
						{
							this.m_contents[i].m_content.SetActive(child.gameObject == this.m_contents[i].m_content);
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens the LeavedExp page as if its button were clicked, then moves the toggle from
		/// EveryDay to LeavedExp and refreshes the highlights. Both buttons must already exist
		/// under ChangeButton.
		/// </summary>
		public void OpenMusePanel()
		{
			Transform parent = this.rootTransform.FindChild("Anchor/Offset/ChangeButton");
			Transform Leaveitem = parent.FindChild(WelfareType.LeavedExp.ToString());
			Transform Everyitem = parent.Find(WelfareType.EveryDay.ToString());
			Leaveitem.GetComponent<UIEventListener>().onClick(Leaveitem.gameObject);
			Everyitem.GetComponent<UIToggle>().value = false;
			Leaveitem.GetComponent<UIToggle>().value = true;
			UpdateDailyList(false);
		}
	}
}
