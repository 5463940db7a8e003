/*
 * Runs the home build mode: it opens over the scene, loads the furniture catalogue into tabs, and
 * lets the player move a cursor over room cells to place, move, rotate or remove furniture and
 * swap the floor and wall. Placements are not sent to the server right away; they collect in the
 * furniture data manager's pending add and change lists, and the furniture in hand is shared with
 * FurnitureManager through m_controlFurn. Clicks go through handlers that check bag stock, home
 * level and per-level caps, then either create or adjust furniture or offer to craft it. Saving
 * checks every pending cell, then asks the data manager to save. Returning without saving restores
 * the starting floor, wall and furniture. InitData must run before InitPanel and InitEvent, and
 * OnPreDestroy removes the handlers they added.
 */
using Common;
using Database;
using Furniture;
using Game;
using Goods;
using PelnoTra;
using Locale;
using Network;
using System;
using System.Collections.Generic;
using PelroTo;
using UnityEngine;

public class BuildRoomPanel : UIScene
{
	/// <summary>
	/// Filters for the catalogue. UptateAllClassPanel loops over the integers 0 and 1 and casts
	/// them to this enum, so that loop bound matches the member count.
	/// </summary>
	private enum TitleClass
	{
		All,
		CanMake
	}

	/// <summary>
	/// Holds the localized caption for each filter, filled in InitData. It is read both for the
	/// filter dropdown entries and for the label on the filter button.
	/// </summary>
	private Dictionary<BuildRoomPanel.TitleClass, string> m_TitleStringDic = new Dictionary<BuildRoomPanel.TitleClass, string>();

	/// <summary>
	/// Maps a catalogue sub_type to the furniture ids shown under that tab. UpdateClassPanel
	/// rebuilds it, and only with ids that pass the current filter.
	/// </summary>
	private Dictionary<int, List<int>> m_FurnitureClassDic = new Dictionary<int, List<int>>();

	/// <summary>
	/// The direction used by FurnSkinMove. OnClickDri and OnPressDir set it, and a button release
	/// resets it to Stop.
	/// </summary>
	private MoveDir m_moveDir;

	private Network.Messages.GS2U_HomeInfo homeInfo;

	/// <summary>
	/// Counts up only while building with a direction button held, and wraps back to zero after 2
	/// seconds. A single click also sets it back to zero.
	/// </summary>
	private float m_timer;

	private int m_MaxLv;

	private FurnitureDataManager m_dataManager;

	private FurnitureManager m_manager;

	private BaseScene m_scene;

	private int m_homeSize;

	private int m_unitlength;

	/// <summary>
	/// Furniture the cursor is resting on but that is not yet picked up. OnClickSelect turns it
	/// into m_controlFurn.
	/// </summary>
	private FurnitureBase m_curSelectFurn;

	private FurnitureCursor m_cursor;

	private BuildRoomPanel.TitleClass m_CurtileClass;

	private HomeFurListPanel m_furListPanel;

	/// <summary>
	/// Floor and wall ids captured when the panel opens. CloseEvent puts them back when the player
	/// leaves without saving.
	/// </summary>
	private int m_InitwallId;

	private int m_InitfloorId;

	/// <summary>
	/// Floor and wall currently chosen in this session. CloseEvent writes them to the data manager
	/// on save, and UpdateFurPanel uses them to adjust stock counts.
	/// </summary>
	private int m_CurwallId;

	private int m_CurfloorId;

	/// <summary>
	/// Sub_type of the open tab, with 0 meaning no tab. Refresh paths pass it back into
	/// UpdateFurPanel.
	/// </summary>
	private int m_curSubType;

	private Transform m_ReturnBtn;

	private Transform m_SaveBtn;

	private UILabel m_HomeLvLab;

	private UILabel m_HomeNameLab;

	private UILabel m_stylishLab;

	private Transform m_FurPanelOpenBtn;

	private Transform m_FurPanelCloseBtn;

	private Transform m_FurPanelTrans;

	private Transform m_moveBtnLeft;

	private Transform m_moveBtnRight;

	private Transform m_moveBtnTop;

	private Transform m_moveBtnDown;

	private Transform m_Allbtn;

	private Transform m_ALlClassClone;

	private UIPanel m_AllClassPanel;

	private Transform m_AllClassTrans;

	private Transform m_ClassClone;

	private UIPanel m_ClassPanel;

	private Transform m_FurClone;

	private UIPanel m_FurPanel;

	private Transform m_ClassRightBtn;

	private Transform m_ClassLeftBtn;

	private Transform m_FurInfoPanel;

	private Transform m_EidtorPanel;

	private Transform m_SureBtn;

	private Transform m_rotationBtn;

	private Transform m_DeleteBtn;

	private Transform m_SelectBtn;

	private Transform m_SavePanel;

	private Transform m_RecoverBtn;

	private Transform m_ConsiderBtn;

	private Transform m_SaveSureBtn;

	private Transform m_SaveCloseBtn;

	private Transform m_ReturnPanel;

	private Transform m_SaveReturnBtn;

	private Transform m_NoSaveReturnBtn;

	private Transform m_ReturnCloseBtn;

	private Transform m_EmialBtn;

	/// <summary>
	/// Horizontal drag amount of the tab strip, kept between 0 and 1 while the arrow buttons are
	/// held.
	/// </summary>
	private float m_CurScollowFloat;

	/// <summary>
	/// Handles of the repeating scroll timers for the arrow buttons. They are removed on release,
	/// on the next press, and in OnPreDestroy.
	/// </summary>
	private int m_timerRIndex;

	private int m_timerLIndex;

	private bool isDriPress;

	private List<Furniture.FurnitureBase> m_tmpAddList = new List<Furniture.FurnitureBase>();

	private List<Furniture.FurnitureBase> m_tmpChangeList = new List<Furniture.FurnitureBase>();

	/// <summary>
	/// The furniture in hand is stored on FurnitureManager, not on this panel, so reading or
	/// clearing this property changes what the manager controls as well.
	/// </summary>
	private FurnitureBase m_controlFurn
	{
		get
		{
			return this.m_manager.m_curContrlFurniture;
		}
		set
		{
			this.m_manager.m_curContrlFurniture = value;
		}
	}

	public override UISceneType sceneType
	{
		get
		{
			return UISceneType.PopUp;
		}
	}

	/// <summary>
	/// If the panel already exists it is shown again rather than loaded a second time. In both
	/// cases its box collider is turned off before it is returned.
	/// </summary>
	public static BuildRoomPanel Open()
	{
		BuildRoomPanel buildRoomPanel = UIManager.Instance.FindUISceneByType<BuildRoomPanel>(false);
		if (buildRoomPanel == null)
		{
			buildRoomPanel = UIManager.Instance.OpenScene<BuildRoomPanel>("UI/Panel/Home/BuildRoomPanel", true, true);
		}
		else
		{
			buildRoomPanel.rootGameObject.SetActive(true);
		}
		buildRoomPanel.SetPanelBoxCollider(false);
		return buildRoomPanel;
	}

	/// <summary>
	/// Does nothing if the panel is not open.
	/// </summary>
	public static void Close()
	{
		BuildRoomPanel buildRoomPanel = UIManager.Instance.FindUISceneByType<BuildRoomPanel>(false);
		if (buildRoomPanel != null)
		{
			UIManager.Instance.CloseScene(buildRoomPanel, true);
		}
	}

	/// <summary>
	/// The lookups depend on the prefab's hierarchy; a missing path gives a null that fails later
	/// on use. InitData comes first because InitPanel and InitEvent both use the data manager it
	/// caches.
	/// </summary>
	protected override void OnUIResLoaded()
	{
		this.m_ReturnBtn = this._rootTransform.FindChild("Anchor/TopRight/ReturnBtn");
		this.m_SaveBtn = this._rootTransform.FindChild("Anchor/TopRight/SaveBtn");
		this.m_HomeLvLab = this._rootTransform.FindChild("Anchor/TopLeft/RoomInfo/Level").GetComponent<UILabel>();
		this.m_HomeNameLab = this._rootTransform.FindChild("Anchor/TopLeft/RoomInfo/Name").GetComponent<UILabel>();
		this.m_stylishLab = this._rootTransform.FindChild("Anchor/TopLeft/RoomInfo/stylish").GetComponent<UILabel>();
		this.m_FurPanelOpenBtn = this._rootTransform.FindChild("Anchor/TopLeft/RoomInfo/Toggle/FurnitureBtn");
		this.m_FurPanelCloseBtn = this._rootTransform.FindChild("Anchor/TopLeft/RoomInfo/Toggle/Trans/CloseBtn");
		this.m_FurPanelTrans = this._rootTransform.FindChild("Anchor/TopLeft/RoomInfo/Toggle/Trans");
		this.m_moveBtnLeft = this._rootTransform.FindChild("Anchor/BottomLeft/ControlPanel/LBtn");
		this.m_moveBtnRight = this._rootTransform.FindChild("Anchor/BottomLeft/ControlPanel/RBtn");
		this.m_moveBtnTop = this._rootTransform.FindChild("Anchor/BottomLeft/ControlPanel/TBtn");
		this.m_moveBtnDown = this._rootTransform.FindChild("Anchor/BottomLeft/ControlPanel/BBtn");
		Transform furnPanel = this._rootTransform.FindChild("Anchor/BottomRight/FurnPanel");
		this.m_Allbtn = furnPanel.FindChild("BuildClass/ClassBtn");
		this.m_ALlClassClone = furnPanel.FindChild("BuildClass/ClassPanel/Clone");
		this.m_AllClassPanel = furnPanel.FindChild("BuildClass/ClassPanel/Panel").GetComponent<UIPanel>();
		this.m_AllClassTrans = furnPanel.FindChild("BuildClass/ClassPanel");
		this.m_ClassClone = furnPanel.FindChild("Class/ClassClone");
		this.m_ClassPanel = furnPanel.FindChild("Class/ClassPanel").GetComponent<UIPanel>();
		this.m_FurClone = furnPanel.FindChild("Class/FurClone");
		this.m_ClassRightBtn = furnPanel.FindChild("Class/RightBtn");
		this.m_ClassLeftBtn = furnPanel.FindChild("Class/LeftBtn");
		this.m_FurPanel = furnPanel.FindChild("Class/FurnPanel").GetComponent<UIPanel>();
		this.m_FurInfoPanel = this._rootTransform.FindChild("Anchor/BottomRight/InfoPanel");
		this.m_EidtorPanel = this._rootTransform.FindChild("Anchor/BottomRight/EditorPanel");
		this.m_SureBtn = this.m_EidtorPanel.FindChild("1");
		this.m_rotationBtn = this.m_EidtorPanel.FindChild("3");
		this.m_DeleteBtn = this.m_EidtorPanel.FindChild("2");
		this.m_SelectBtn = this.m_EidtorPanel.FindChild("4");
		this.m_SavePanel = this._rootTransform.FindChild("Anchor/Center/1");
		this.m_RecoverBtn = this.m_SavePanel.FindChild("LevelLine/ReplyBtn");
		this.m_ConsiderBtn = this.m_SavePanel.FindChild("LevelLine/ConsiderBtn");
		this.m_SaveSureBtn = this.m_SavePanel.FindChild("LevelLine/SureBtn");
		this.m_SaveCloseBtn = this.m_SavePanel.FindChild("CloseBtn");
		this.m_ReturnPanel = this._rootTransform.FindChild("Anchor/Center/2");
		this.m_SaveReturnBtn = this.m_ReturnPanel.FindChild("LevelLine/SureBtn");
		this.m_NoSaveReturnBtn = this.m_ReturnPanel.FindChild("LevelLine/ReplyBtn");
		this.m_ReturnCloseBtn = this.m_ReturnPanel.FindChild("CloseBtn");
		this.m_EmialBtn = this._rootTransform.FindChild("Anchor/BottomRight/Email");
		this.m_furListPanel = this._rootTransform.FindChild("Anchor/TopLeft/RoomInfo/Toggle/Trans/FurniturePanel").gameObject.AddComponent<HomeFurListPanel>();
		this.m_furListPanel.Init();
		this.InitData();
		this.InitPanel();
		this.InitEvent();
		UIMask.forceHide = true;
		base.SetPanelBoxCollider(false);
	}

	/// <summary>
	/// The timer advances only while build mode is on and a direction button is held down.
	/// </summary>
	public override void OnUpdate()
	{
		if (this.m_manager.Building && this.isDriPress)
		{
			this.m_timer += Time.deltaTime;
			if (this.m_timer > 2f)
			{
				this.m_timer = 0f;
			}
		}
	}

	/// <summary>
	/// Leaves build mode, shows the main panel's controls again, and detaches every handler added
	/// in InitData and InitEvent so that the singletons stop calling back into this destroyed
	/// panel.
	/// </summary>
	protected override void OnPreDestroy()
	{
		this.m_manager.Building = false;
		MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>(false);
		if (mainPanel != null && mainPanel.m_controlInput != null)
		{
			mainPanel.m_controlInput.isHideControl(true);
		}
		if (this.m_dataManager != null)
		{
			this.m_dataManager.CursorFindFurniture -= new FurnitureDataManager.CursorGetFurniture(this.GetFurnitureByCursor);
			this.m_dataManager.GetSaveResult -= new FurnitureDataManager.SaveResult(this.OnSaveResult);
			this.m_dataManager.FurnitureDeleteList -= new FurnitureDataManager.DeleteFurniture(this.DeleteFurHandle);
		}
		Sig.goods.slot_GoodsUpdateOne -= new SigDef.GoodsUpdateOne(this.UpdateItem);
		if (Singleton<RedPointManager>.Instance != null)
		{
			Singleton<RedPointManager>.Instance.RemoveRedPointUpdateUI(new RedPointManager.UpdateRedPointUI(this.UpdateRedPoint), new RedPointType[]
			{
				RedPointType.Email
			});
		}
		TimerUtil.RemoveTimeOut(this.m_timerLIndex);
		TimerUtil.RemoveTimeOut(this.m_timerRIndex);
	}

	/// <summary>
	/// Caches the data and furniture managers, records the starting floor and wall, and turns build
	/// mode on. It also subscribes to cursor hits and creates the cursor at the room's centre cell.
	/// </summary>
	private void InitData()
	{
		this.m_dataManager = Singleton<FurnitureDataManager>.Instance;
		this.m_manager = FurnitureManager.Instance;
		this.m_scene = WorldState.activeScene;
		this.m_homeSize = this.m_dataManager.m_homeSize;
		this.m_unitlength = 4;
		this.m_InitwallId = this.m_dataManager.houseWall;
		this.m_InitfloorId = this.m_dataManager.houseFloor;
		this.m_CurwallId = this.m_InitwallId;
		this.m_CurfloorId = this.m_InitfloorId;
		Cfghome_level[] all = Cfghome_level.GetAll();
		// The max level is taken from the last row of the level config, so that table is assumed
		// to be ordered by level.
		this.m_MaxLv = all[all.Length - 1].id;
		this.m_manager.Building = true;
		this.m_TitleStringDic.Clear();
		this.m_TitleStringDic.Add(BuildRoomPanel.TitleClass.All, TextManager.GetText_S(TextDef.home_type_all));
		this.m_TitleStringDic.Add(BuildRoomPanel.TitleClass.CanMake, TextManager.GetText_S(TextDef.home_type_cando));
		this.m_dataManager.CursorFindFurniture += new FurnitureDataManager.CursorGetFurniture(this.GetFurnitureByCursor);
		this.m_cursor = this.m_dataManager.CreateFurnitureCursor(this.m_dataManager.GetCenterCell(2), null);
	}

	/// <summary>
	/// The direction buttons store their MoveDir as the listener parameter and share one click
	/// handler and one press handler. Those handlers are assigned with =, which replaces any
	/// earlier ones. Both "save" buttons (in the save dialog and in the return dialog) run
	/// OnClickSaveSure, and both "discard" buttons run OnClickReturn.
	/// </summary>
	private void InitEvent()
	{
		UIEventListener.Get(this.m_ReturnBtn.gameObject).onClick += delegate(GameObject _go)
		{
			this.m_ReturnPanel.gameObject.SetActive(true);
		};
		UIEventListener.Get(this.m_SaveBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClickSave);
		UIEventListener.Get(this.m_FurPanelOpenBtn.gameObject).onClick += delegate(GameObject _go)
		{
			this.m_FurPanelTrans.gameObject.SetActive(true);
		};
		UIEventListener.Get(this.m_FurPanelCloseBtn.gameObject).onClick += delegate(GameObject _go)
		{
			this.m_FurPanelTrans.gameObject.SetActive(false);
		};
		UIEventListener.Get(this.m_moveBtnLeft.gameObject).parameter = MoveDir.Left;
		UIEventListener.Get(this.m_moveBtnRight.gameObject).parameter = MoveDir.Right;
		UIEventListener.Get(this.m_moveBtnTop.gameObject).parameter = MoveDir.Up;
		UIEventListener.Get(this.m_moveBtnDown.gameObject).parameter = MoveDir.Down;
		UIEventListener.Get(this.m_moveBtnLeft.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickDri);
		UIEventListener.Get(this.m_moveBtnRight.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickDri);
		UIEventListener.Get(this.m_moveBtnTop.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickDri);
		UIEventListener.Get(this.m_moveBtnDown.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickDri);
		UIEventListener.Get(this.m_moveBtnLeft.gameObject).onPress = new UIEventListener.BoolDelegate(this.OnPressDir);
		UIEventListener.Get(this.m_moveBtnRight.gameObject).onPress = new UIEventListener.BoolDelegate(this.OnPressDir);
		UIEventListener.Get(this.m_moveBtnTop.gameObject).onPress = new UIEventListener.BoolDelegate(this.OnPressDir);
		UIEventListener.Get(this.m_moveBtnDown.gameObject).onPress = new UIEventListener.BoolDelegate(this.OnPressDir);
		UIEventListener.Get(this.m_SureBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClickSure);
		UIEventListener.Get(this.m_rotationBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClickRotate);
		UIEventListener.Get(this.m_DeleteBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClickDelete);
		UIEventListener.Get(this.m_SelectBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClickSelect);
		UIEventListener.Get(this.m_ClassRightBtn.gameObject).onPress += new UIEventListener.BoolDelegate(this.OnPressRightBtn);
		UIEventListener.Get(this.m_ClassLeftBtn.gameObject).onPress += new UIEventListener.BoolDelegate(this.OnPressLeftBtn);
		UIEventListener.Get(this.m_RecoverBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClickReturn);
		UIEventListener.Get(this.m_ConsiderBtn.gameObject).onClick += delegate(GameObject _go)
		{
			this.m_SavePanel.gameObject.SetActive(false);
		};
		UIEventListener.Get(this.m_SaveCloseBtn.gameObject).onClick += delegate(GameObject _go)
		{
			this.m_SavePanel.gameObject.SetActive(false);
		};
		UIEventListener.Get(this.m_SaveSureBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClickSaveSure);
		UIEventListener.Get(this.m_SaveReturnBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClickSaveSure);
		UIEventListener.Get(this.m_NoSaveReturnBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClickReturn);
		UIEventListener.Get(this.m_ReturnCloseBtn.gameObject).onClick += delegate(GameObject _go)
		{
			this.m_ReturnPanel.gameObject.SetActive(false);
		};
		UIEventListener.Get(this.m_EmialBtn.gameObject).onClick += delegate(GameObject _go)
		{
			NewFriendsPanel.Open(null, false, true).OpenPanel(NewFriendsPanel.PanelType.Email);
		};
		UIEventListener.Get(this.m_Allbtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClickAllClass);
		this.m_dataManager.GetSaveResult += new FurnitureDataManager.SaveResult(this.OnSaveResult);
		this.m_dataManager.FurnitureDeleteList += new FurnitureDataManager.DeleteFurniture(this.DeleteFurHandle);
		Sig.goods.slot_GoodsUpdateOne += new SigDef.GoodsUpdateOne(this.UpdateItem);
		Singleton<RedPointManager>.Instance.AddRedPointUpdateUI(new RedPointManager.UpdateRedPointUI(this.UpdateRedPoint), new RedPointType[]
		{
			RedPointType.Email
		});
	}

	/// <summary>
	/// Hides the main panel's controls while building. All dialogs start closed, and the Save
	/// button stays hidden until OnClickSure places something.
	/// </summary>
	private void InitPanel()
	{
		MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>(false);
		if (mainPanel != null && mainPanel.m_controlInput != null)
		{
			mainPanel.m_controlInput.isHideControl(false);
		}
		this.m_AllClassTrans.gameObject.SetActive(false);
		this.m_SaveBtn.gameObject.SetActive(false);
		this.m_SavePanel.gameObject.SetActive(false);
		this.m_ReturnPanel.gameObject.SetActive(false);
		this.m_FurInfoPanel.gameObject.SetActive(false);
		this.m_EmialBtn.GetComponent<Animation>().enabled = Singleton<MailPanelLogic>.Instance.UpdateRedPoint();
		this.UpdateHomeInfo();
		this.UpdateClassPanel();
	}

	/// <summary>
	/// Leaves the labels unchanged if there is no home info. Stylishness is shown against the
	/// level's limit; for example, m_stylish 12 with stylish_limit 50 displays "12/50".
	/// </summary>
	private void UpdateHomeInfo()
	{
		this.homeInfo = Singleton<HomeManager>.Instance.GetMyHomeInfo();
		if (this.homeInfo == null)
		{
			return;
		}
		Cfghome_level cfghome_level = Cfghome_level.Get((int)this.homeInfo.m_homeLvl);
		this.m_HomeLvLab.text = this.homeInfo.m_homeLvl.ToString();
		this.m_HomeNameLab.text = this.homeInfo.m_homeName;
		this.m_stylishLab.text = string.Format("{0}/{1}", this.homeInfo.m_stylish, cfghome_level.stylish_limit);
	}

	/// <summary>
	/// Lists every filter except the active one; with two filters that is exactly one entry.
	/// Existing children are reused in index order, and new ones are cloned only when the panel has
	/// too few.
	/// </summary>
	private void UptateAllClassPanel()
	{
		int reusedCount = 0;
		for (int i = 0; i < 2; i++)
		{
			if (i != (int)this.m_CurtileClass)
			{
				Transform classItem = null;
				if (reusedCount < this.m_AllClassPanel.transform.childCount)
				{
					classItem = this.m_AllClassPanel.transform.GetChild(reusedCount);
					reusedCount++;
				}
				else
				{
					classItem = NGUITools.AddChild(this.m_AllClassPanel.gameObject, this.m_ALlClassClone.gameObject).transform;
				}
				string className = "";
				this.m_TitleStringDic.TryGetValue((BuildRoomPanel.TitleClass)i, out className);
				classItem.GetComponent<UILabel>().text = className;
				UIEventListener.Get(classItem.gameObject).parameter = i;
				UIEventListener.Get(classItem.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickCheckClass);
			}
		}
	}

	/// <summary>
	/// Groups every catalogue entry with a nonzero sub_type that passes the filter, then shows one
	/// tab per group. Tabs are named after their sub_type so that later rebuilds find and reuse
	/// them.
	/// </summary>
	private void UpdateClassPanel()
	{
		Cfghome_furniture[] all = Cfghome_furniture.GetAll();
		this.m_FurnitureClassDic.Clear();
		for (int i = 0; i < all.Length; i++)
		{
			if (all[i].sub_type != 0 && this.CheckClass(all[i].id))
			{
				if (this.m_FurnitureClassDic.ContainsKey(all[i].sub_type))
				{
					this.m_FurnitureClassDic[all[i].sub_type].Add(all[i].id);
				}
				else
				{
					List<int> list = new List<int>();
					list.Add(all[i].id);
					this.m_FurnitureClassDic.Add(all[i].sub_type, list);
				}
			}
		}
		// Every existing tab is hidden first, so groups emptied by the new filter disappear.
		for (int j = 0; j < this.m_ClassPanel.transform.childCount; j++)
		{
			this.m_ClassPanel.transform.GetChild(j).gameObject.SetActive(false);
		}
		GameObject firstTab = null;
		foreach (KeyValuePair<int, List<int>> subTypeEntry in this.m_FurnitureClassDic)
		{
			Transform classTab = null;
			classTab = this.m_ClassPanel.transform.FindChild(subTypeEntry.Key.ToString());
			if (classTab == null)
			{
				classTab = NGUITools.AddChild(this.m_ClassPanel.gameObject, this.m_ClassClone.gameObject).transform;
			}
			classTab.gameObject.SetActive(true);
			// The caption comes from the TextDef member named "furniture_type_" plus the sub_type;
			// Enum.Parse throws if a sub_type has no such member.
			string arg = "furniture_type_" + subTypeEntry.Key;
			classTab.name = subTypeEntry.Key.ToString();
			classTab.transform.FindChild("Label").GetComponent<UILabel>().text = TextManager.GetText_S((TextDef)Enum.Parse(typeof(TextDef), arg));
			classTab.transform.FindChild("Clone/Label").GetComponent<UILabel>().text = TextManager.GetText_S((TextDef)Enum.Parse(typeof(TextDef), arg));
			classTab.GetComponent<UIToggle>().value = false;
			UIEventListener.Get(classTab.gameObject).parameter = subTypeEntry.Key;
			UIEventListener.Get(classTab.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickFurClass);
			if (firstTab == null)
			{
				firstTab = classTab.gameObject;
			}
		}
		// The first tab produced by the dictionary enumeration is opened and marked as selected.
		// When no group survives the filter, the item list is cleared and the sub_type is set to
		// 0.
		if (firstTab != null)
		{
			this.OnClickFurClass(firstTab);
			firstTab.transform.GetComponent<UIToggle>().SetValue(true);
		}
		else
		{
			this.UpdateFurPanel(0, true);
			this.m_curSubType = 0;
		}
		this.m_ClassPanel.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Hides every item, then shows one per id in the sub_type's group, creating items named by id
	/// only when none exists yet. Subtype 0 leaves the list empty; any other value must be a key of
	/// m_FurnitureClassDic or the indexer throws.
	/// </summary>
	private void UpdateFurPanel(int subtype, bool needUpdate = true)
	{
		// Children are gathered into a list before they are deactivated, instead of being changed
		// while walking the hierarchy.
		List<GameObject> list = new List<GameObject>();
		for (int i = this.m_FurPanel.transform.childCount - 1; i >= 0; i--)
		{
			list.Add(this.m_FurPanel.transform.GetChild(i).gameObject);
		}
		for (int j = 0; j < list.Count; j++)
		{
			list[j].SetActive(false);
		}
		if (subtype == 0)
		{
			return;
		}
		List<int> furnitureIds = this.m_FurnitureClassDic[subtype];
		for (int k = 0; k < furnitureIds.Count; k++)
		{
			Cfgitem cfgitem = Cfgitem.Get(furnitureIds[k]);
			Transform furItem = null;
			furItem = this.m_FurPanel.transform.FindChild(furnitureIds[k].ToString());
			if (furItem == null)
			{
				furItem = NGUITools.AddChild(this.m_FurPanel.gameObject, this.m_FurClone.gameObject).transform;
				furItem.name = furnitureIds[k].ToString();
			}
			furItem.gameObject.SetActive(true);
			UISprite iconSprite = furItem.transform.FindChild("Icon").GetComponent<UISprite>();
			UIResourPath.SetAllIcon(ResourceType.Item, iconSprite, cfgitem.iconPath.ToString());
			UILabel countLabel = furItem.transform.FindChild("Count").GetComponent<UILabel>();
			// The displayed count is bag stock minus the copies already committed in this session.
			// For example, 3 in the bag with 2 in the pending add list shows 1. At 0 or below the
			// count label is hidden.
			int bagCount = BackpackInfoManager.GetItemNum(0, cfgitem.id, false);
			int usedCount = 0;
			for (int l = 0; l < this.m_dataManager.m_tmpAddList.Count; l++)
			{
				if (this.m_dataManager.m_tmpAddList[l].m_id == cfgitem.id)
				{
					usedCount++;
				}
			}
			// A floor or wall chosen here that differs from the saved one uses a copy. The saved
			// one it replaces gives a copy back. For example, with saved floor A, current floor B
			// and one B in the bag, B shows nothing and A gains 1.
			if ((cfgitem.id == this.m_CurfloorId && this.m_CurfloorId != this.m_dataManager.m_houseFloor) || (cfgitem.id == this.m_CurwallId && this.m_CurwallId != this.m_dataManager.m_houseWall))
			{
				usedCount++;
			}
			if ((cfgitem.id == this.m_dataManager.m_houseFloor && this.m_CurfloorId != this.m_dataManager.m_houseFloor) || (cfgitem.id == this.m_dataManager.m_houseWall && this.m_CurwallId != this.m_dataManager.m_houseWall))
			{
				usedCount--;
			}
			if (bagCount - usedCount <= 0)
			{
				countLabel.gameObject.SetActive(false);
			}
			else
			{
				countLabel.gameObject.SetActive(true);
				countLabel.text = (bagCount - usedCount).ToString();
			}
			UIEventListener.Get(furItem.gameObject).parameter = furnitureIds[k];
			UIEventListener.Get(furItem.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickFur);
		}
		// Only a tab change repositions the grid and scrolls it back to the start. Refreshes pass
		// false, so the scroll position is kept.
		if (needUpdate)
		{
			this.m_FurPanel.GetComponent<UIGrid>().Reposition();
			this.m_FurPanel.GetComponent<UIScrollView>().ResetPosition();
		}
	}

	/// <summary>
	/// An id of 0 hides the panel. An id with no config row leaves the panel as it was. The level
	/// shown is the crafting skill level, or "0" when the furniture has no skill entry.
	/// </summary>
	private void UpdateInfoPanel(int FurID)
	{
		if (FurID == 0)
		{
			this.m_FurInfoPanel.gameObject.SetActive(false);
			return;
		}
		Cfghome_furniture cfghome_furniture = Cfghome_furniture.Get(FurID);
		if (cfghome_furniture == null)
		{
			return;
		}
		Cfglifeskill_info cfglifeskill_info = Cfglifeskill_info.Get(cfghome_furniture.poolid);
		this.m_FurInfoPanel.gameObject.SetActive(true);
		UILabel nameLabel = this.m_FurInfoPanel.FindChild("Name").GetComponent<UILabel>();
		UILabel levelLabel = this.m_FurInfoPanel.FindChild("Level").GetComponent<UILabel>();
		UILabel stylishLabel = this.m_FurInfoPanel.FindChild("Info/stylish").GetComponent<UILabel>();
		UILabel infoLabel = this.m_FurInfoPanel.FindChild("Info/Info").GetComponent<UILabel>();
		UILabel descLabel = this.m_FurInfoPanel.FindChild("Info/Desc").GetComponent<UILabel>();
		nameLabel.text = cfghome_furniture.name;
		levelLabel.text = ((cfglifeskill_info != null) ? cfglifeskill_info.level.ToString() : "0");
		stylishLabel.text = "+" + cfghome_furniture.stylish.ToString();
		infoLabel.text = Singleton<HomeManager>.Instance.GetFurnitureDesByFunction(cfghome_furniture.function);
		// The level requirement line appears only when the furniture needs a home level above 0.
		if (cfghome_furniture.home_level > 0)
		{
			descLabel.gameObject.SetActive(true);
			descLabel.text = ((cfghome_furniture.home_level == 0) ? "" : string.Format(TextManager.GetText_S(TextDef.furniture_function_desc4), cfghome_furniture.home_level));
			return;
		}
		descLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// The All filter lets everything through. CanMake lets through only furniture whose materials
	/// are in the bag right now.
	/// </summary>
	private bool CheckClass(int FurID)
	{
		if (this.m_CurtileClass != BuildRoomPanel.TitleClass.All)
		{
			return this.m_CurtileClass == BuildRoomPanel.TitleClass.CanMake && this.CanMake(FurID);
		}
		return true;
	}

	/// <summary>
	/// Needs furniture in hand. It fails at the first of its cells that will not accept it.
	/// </summary>
	private bool CheckCanPut()
	{
		for (int i = 0; i < this.m_controlFurn.m_cellList.Count; i++)
		{
			if (!this.m_controlFurn.m_cellList[i].CheckCanPutInCurCell(this.m_controlFurn))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Called by the data manager whenever the cursor finds furniture or leaves it. It shows or
	/// hides the editor panel to match and records the furniture as the selection.
	/// </summary>
	private void GetFurnitureByCursor(FurnitureBase furn)
	{
		if (furn != null)
		{
			this.m_EidtorPanel.gameObject.SetActive(true);
			this.m_curSelectFurn = furn;
		}
		else
		{
			this.m_EidtorPanel.gameObject.SetActive(false);
			this.m_curSelectFurn = null;
		}
		this.UpdateEidtorBtnState();
	}

	/// <summary>
	/// On success the stock counts are refreshed without scrolling and the info panel is closed. On
	/// failure only a prompt appears.
	/// </summary>
	private void OnSaveResult(bool isSuccess, bool noChange)
	{
		if (isSuccess)
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.home_saveok), null, null, 0, MsgPriority.Low, true, true);
			this.UpdateFurPanel(this.m_curSubType, false);
			this.m_FurInfoPanel.gameObject.SetActive(false);
		}
		else
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.home_savefail), null, null, 0, MsgPriority.Low, true, true);
		}
	}

	/// <summary>
	/// Runs on each backpack slot change. If the changed item is the one in hand, or, with nothing
	/// in hand, the current floor or wall, OnClickSure runs again with that stock. The counts are
	/// refreshed either way.
	/// </summary>
	private void UpdateItem(byte bagType = 0, byte sortId = 0)
	{
		GoodsInfoBase goodsByIndex = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex((ContainerType)bagType, sortId);
		if (goodsByIndex != null)
		{
			if (this.m_controlFurn != null)
			{
				if ((long)goodsByIndex.m_id == this.m_controlFurn.m_id)
				{
					this.OnClickSure(null);
				}
			}
			else if ((int)goodsByIndex.m_id == this.m_CurwallId || (int)goodsByIndex.m_id == this.m_CurfloorId)
			{
				this.OnClickSure(null);
			}
		}
		this.UpdateFurPanel(this.m_curSubType, false);
	}

	/// <summary>
	/// Only email red points matter here. They switch the mail button's animation and also refresh
	/// the stock counts.
	/// </summary>
	private void UpdateRedPoint(RedPointType type)
	{
		if (type == RedPointType.Email)
		{
			this.m_EmialBtn.GetComponent<Animation>().enabled = Singleton<MailPanelLogic>.Instance.UpdateRedPoint();
			this.UpdateFurPanel(this.m_curSubType, false);
		}
	}

	/// <summary>
	/// With furniture in hand, Sure, rotate and delete are shown. With only a selection they are
	/// hidden, and with neither they stay as they were. Select appears only for a selection while
	/// nothing is in hand.
	/// </summary>
	private void UpdateEidtorBtnState()
	{
		if (this.m_controlFurn != null)
		{
			this.m_SureBtn.gameObject.SetActive(true);
			this.m_rotationBtn.gameObject.SetActive(true);
			this.m_DeleteBtn.gameObject.SetActive(true);
		}
		else if (this.m_curSelectFurn != null)
		{
			this.m_SureBtn.gameObject.SetActive(false);
			this.m_rotationBtn.gameObject.SetActive(false);
			this.m_DeleteBtn.gameObject.SetActive(false);
		}
		if (this.m_controlFurn == null && this.m_curSelectFurn != null)
		{
			this.m_SelectBtn.gameObject.SetActive(true);
		}
		else
		{
			this.m_SelectBtn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Called when the data manager deletes furniture. The uid is not used; the cursor is simply
	/// re-anchored on its own main cell.
	/// </summary>
	private void DeleteFurHandle(ulong uid)
	{
		this.m_cursor.ResetCursorToCell(this.m_cursor.MainCell, null);
	}

	/// <summary>
	/// Follows the furniture's poolid to its crafting recipe. Each non-empty material row is read
	/// as [itemId, count], and the bag must hold at least that count. For example, a row [m, 3]
	/// with 2 of m in the bag returns false. A missing recipe or empty material list also returns
	/// false. The furniture id must exist in the config, because its row is used without a null
	/// check.
	/// </summary>
	private bool CanMake(int furID)
	{
		Cfghome_furniture cfghome_furniture = Cfghome_furniture.Get(furID);
		Cfglifeskill_info cfglifeskill_info = Cfglifeskill_info.Get(cfghome_furniture.poolid);
		if (cfglifeskill_info == null)
		{
			return false;
		}
		int[][] stuff = cfglifeskill_info.stuff;
		if (stuff == null || stuff.Length == 0 || stuff[0].Length == 0)
		{
			return false;
		}
		for (int i = 0; i < stuff.Length; i++)
		{
			if (stuff[i].Length != 0)
			{
				Cfgitem cfgitem = Cfgitem.Get(stuff[i][0]);
				if (BackpackInfoManager.GetItemNum(0, cfgitem.id, false) < stuff[i][1])
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// True only when bag stock exceeds the copies already in the pending add list. For example, 2
	/// in the bag with 2 pending returns false. Ids 0 and 1 always return false. Unlike
	/// UpdateFurPanel, floor and wall swaps are not counted here.
	/// </summary>
	private bool CanPutByBag(int furID)
	{
		Cfghome_furniture cfghome_furniture = Cfghome_furniture.Get(furID);
		if (cfghome_furniture == null)
		{
			return false;
		}
		if (cfghome_furniture.id != 0 && cfghome_furniture.id != 1)
		{
			int bagCount = BackpackInfoManager.GetItemNum(0, cfghome_furniture.id, false);
			int usedCount = 0;
			for (int i = 0; i < this.m_dataManager.m_tmpAddList.Count; i++)
			{
				if (this.m_dataManager.m_tmpAddList[i].m_id == cfghome_furniture.id)
				{
					usedCount++;
				}
			}
			if (bagCount - usedCount <= 0)
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shared exit path for saving and discarding. The cursor is unloaded and the furniture in hand
	/// is released before the save request or the reset runs.
	/// </summary>
	private void CloseEvent(bool isSave = false)
	{
		if (this.m_cursor != null)
		{
			this.m_dataManager.UnloadCursor(this.m_cursor);
			this.m_cursor = null;
		}
		// Existing furniture in hand with a server uid and no change entry goes into the change
		// list. Anything else in hand is unloaded. After that the save, or the reset, covers every
		// piece.
		if (this.m_controlFurn != null)
		{
			if (!this.m_dataManager.m_tmpChangeList.Contains(this.m_controlFurn) && this.m_dataManager.m_houseFurnitureList.Contains(this.m_controlFurn))
			{
				if (this.m_controlFurn.m_uid != 0UL)
				{
					this.m_dataManager.m_tmpChangeList.Add(this.m_controlFurn);
				}
			}
			else
			{
				this.m_dataManager.UnloadFurniture(this.m_controlFurn);
			}
			this.m_controlFurn = null;
		}
		if (isSave)
		{
			this.m_dataManager.m_curWall = this.m_CurwallId;
			this.m_dataManager.m_curFloor = this.m_CurfloorId;
			this.m_dataManager.ReqSaveFurnitureInfo();
		}
		else
		{
			this.m_dataManager.RefreshFloorOrWall(true, this.m_InitfloorId, false);
			this.m_dataManager.RefreshFloorOrWall(false, this.m_InitwallId, false);
			this.m_dataManager.ResetAllFurniture();
		}
		BuildRoomPanel.Close();
	}

	/// <summary>
	/// Steps by m_moveDir, which OnClickDri sets to dir just before calling. With nothing in hand,
	/// or no skin loaded, only the cursor moves; otherwise the furniture and the cursor move
	/// together.
	/// </summary>
	private void FurnSkinMove(MoveDir dir)
	{
		if (this.m_controlFurn == null || this.m_controlFurn.m_skin == null)
		{
			this.m_cursor.UpdatePos(this.m_moveDir, true);
			return;
		}
		this.m_controlFurn.UpdatePos(this.m_moveDir, false);
		this.m_cursor.UpdatePos(this.m_moveDir, false);
	}

	private void OnClickReturn(GameObject go)
	{
		this.CloseEvent(false);
	}

	private void OnClickAllClass(GameObject go)
	{
		this.m_AllClassTrans.gameObject.SetActive(true);
		this.UptateAllClassPanel();
	}

	/// <summary>
	/// The parameter is the filter index stored by UptateAllClassPanel. Changing the filter
	/// rebuilds the tabs, which then reopen their first tab.
	/// </summary>
	private void OnClickCheckClass(GameObject go)
	{
		this.m_AllClassTrans.gameObject.SetActive(false);
		this.m_CurtileClass = (BuildRoomPanel.TitleClass)((int)UIEventListener.Get(go).parameter);
		string className = "";
		this.m_TitleStringDic.TryGetValue(this.m_CurtileClass, out className);
		this.m_Allbtn.FindChild("Label").GetComponent<UILabel>().text = className;
		this.UpdateClassPanel();
	}

	private void OnClickSave(GameObject go)
	{
		this.m_SavePanel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Commits the furniture in hand where it stands. It must fit every cell, and it needs spare
	/// bag stock unless it is already pending or already in the house.
	/// </summary>
	private void OnClickSure(GameObject go)
	{
		if (this.m_controlFurn != null)
		{
			if (this.CheckCanPut())
			{
				// New furniture with no spare stock is not placed. When the FurnitureTips pref
				// holds today's short date, crafting starts straight away if the materials are
				// there, and the tip appears if not. Otherwise the tip appears.
				if (!this.m_dataManager.m_tmpAddList.Contains(this.m_controlFurn) && !this.CanPutByBag(this.m_controlFurn.m_id) && !this.m_dataManager.m_houseFurnitureList.Contains(this.m_controlFurn))
				{
					string @string = UnityEngine.PlayerPrefs.GetString(FurnitureTips.furnitureStr);
					if (GameTime.GetCurDateTime.ToString("d").Equals(@string))
					{
						if (this.CanMake(this.m_controlFurn.m_id))
						{
							Singleton<LifeSkillManager>.Instance.UseLifeSkill(LifeSkillType.Making, 0UL, this.m_controlFurn.m_lifeSkillId, 1);
						}
						else
						{
							Singleton<UICommon.BaseTips>.Instance.FurnitureTipsShow(this.m_controlFurn.m_id, null, true);
						}
					}
					else
					{
						Singleton<UICommon.BaseTips>.Instance.FurnitureTipsShow(this.m_controlFurn.m_id, null, true);
					}
				}
				else
				{
					// Existing house furniture replaces any change entry with the same uid.
					// Furniture already pending is moved to the end of the add list. Anything else
					// is added as new.
					if (this.m_dataManager.m_houseFurnitureList.Contains(this.m_controlFurn))
					{
						FurnitureBase furnitureBase = this.m_dataManager.m_tmpChangeList.Find((FurnitureBase _a) => _a.m_uid == this.m_controlFurn.m_uid);
						if (furnitureBase == null)
						{
							this.m_dataManager.m_tmpChangeList.Add(this.m_controlFurn);
						}
						else
						{
							this.m_dataManager.m_tmpChangeList.Remove(furnitureBase);
							this.m_dataManager.m_tmpChangeList.Add(this.m_controlFurn);
						}
					}
					else if (this.m_dataManager.m_tmpAddList.Contains(this.m_controlFurn))
					{
						FurnitureBase queuedFurniture = this.m_dataManager.m_tmpAddList.Find((FurnitureBase _a) => this.m_controlFurn == _a);
						this.m_dataManager.m_tmpAddList.Remove(queuedFurniture);
						this.m_dataManager.m_tmpAddList.Add(this.m_controlFurn);
					}
					else
					{
						this.m_dataManager.m_tmpAddList.Add(this.m_controlFurn);
					}
					// After the put, control is released and the cursor stays on the cell where
					// the furniture landed. The Save button becomes available from this point on.
					this.m_controlFurn.OnFurniturePut();
					CellData mainCell = this.m_controlFurn.m_mainCell;
					this.m_controlFurn = null;
					this.m_manager.m_curContrlFurniture = null;
					this.m_cursor.ResetCursorToCell(mainCell, null);
					this.m_SaveBtn.gameObject.SetActive(true);
					this.m_FurInfoPanel.gameObject.SetActive(false);
				}
			}
			else
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.home_cantset), null, null, 0, MsgPriority.Low, true, true);
				if (this.m_controlFurn.m_uid != 0UL)
				{
					this.m_dataManager.ResetFurnitureToUid(this.m_controlFurn);
				}
				else
				{
					this.m_dataManager.UnloadFurniture(this.m_controlFurn);
				}
				this.m_cursor.ResetCursorToCell(this.m_controlFurn.m_mainCell, null);
				this.m_controlFurn = null;
				this.m_FurInfoPanel.gameObject.SetActive(false);
			}
			this.UpdateFurPanel(this.m_curSubType, false);
		}
		else
		{
			// With nothing in hand, Sure re-applies the current floor and wall (the saved ones
			// until others are chosen). An id of 0 is skipped.
			if (this.m_CurfloorId != 0)
			{
				this.m_dataManager.RefreshFloorOrWall(true, this.m_CurfloorId, false);
			}
			if (this.m_CurwallId != 0)
			{
				this.m_dataManager.RefreshFloorOrWall(false, this.m_CurwallId, false);
			}
		}
	}

	/// <summary>
	/// Only furniture whose Part is 2 rotates, in 90 degree steps. The cursor then rebuilds its
	/// cell list so that the fit checks follow the new footprint.
	/// </summary>
	private void OnClickRotate(GameObject go)
	{
		if (this.m_controlFurn != null && this.m_controlFurn.Part == 2)
		{
			this.m_controlFurn.Direction += 90;
			this.m_cursor.UpdateCellList();
		}
	}

	/// <summary>
	/// Unloads the furniture in hand when it has a skin, and releases control in any case. The
	/// cursor stays on its own main cell.
	/// </summary>
	private void OnClickDelete(GameObject go)
	{
		if (this.m_controlFurn != null)
		{
			if (this.m_controlFurn.m_skin != null)
			{
				this.m_dataManager.UnloadFurniture(this.m_controlFurn);
			}
			this.m_controlFurn = null;
			this.m_cursor.ResetCursorToCell(this.m_cursor.MainCell, null);
		}
		this.UpdateFurPanel(this.m_curSubType, false);
	}

	/// <summary>
	/// Picks up the selected furniture. The cursor is attached to it at its main cell, and the
	/// selection is cleared so that only the control state remains.
	/// </summary>
	private void OnClickSelect(GameObject go)
	{
		if (this.m_curSelectFurn != null)
		{
			this.m_controlFurn = this.m_curSelectFurn;
			CellData mainCell = this.m_controlFurn.m_mainCell;
			this.m_cursor.ResetCursorToCell(mainCell, this.m_controlFurn);
			this.m_manager.m_curContrlFurniture = this.m_controlFurn;
			this.m_curSelectFurn = null;
			this.UpdateEidtorBtnState();
		}
	}

	/// <summary>
	/// Holding the right arrow starts a timer at 0.05 seconds whose callback adds 0.01 to the tab
	/// strip's drag amount, capped at 1. Going from 0 to 1 takes 100 ticks. Any earlier timer is
	/// removed first so that only one runs, and releasing the button removes it.
	/// </summary>
	private void OnPressRightBtn(GameObject go, bool press)
	{
		if (press)
		{
			TimerUtil.RemoveTimeOut(this.m_timerRIndex);
			this.m_timerRIndex = TimerUtil.SetTimeOut(0.05f, delegate
			{
				// Stops the callback when the panel or its tab strip is gone before the timer
				// fires.
				if (this == null)
				{
					return;
				}
				if (this.m_ClassPanel == null)
				{
					return;
				}
				this.m_CurScollowFloat = this.m_ClassPanel.GetComponent<UIScrollView>().curDragAmountX;
				this.m_CurScollowFloat += 0.01f;
				this.m_CurScollowFloat = ((this.m_CurScollowFloat > 1f) ? 1f : this.m_CurScollowFloat);
				this.m_ClassPanel.GetComponent<UIScrollView>().SetDragAmount(this.m_CurScollowFloat, 0f, false);
			}, -1, null);
		}
		else
		{
			TimerUtil.RemoveTimeOut(this.m_timerRIndex);
		}
	}

	/// <summary>
	/// Mirror of the right arrow: each tick takes 0.01 from the drag amount, which cannot go below
	/// 0.
	/// </summary>
	private void OnPressLeftBtn(GameObject go, bool press)
	{
		if (press)
		{
			TimerUtil.RemoveTimeOut(this.m_timerLIndex);
			this.m_timerLIndex = TimerUtil.SetTimeOut(0.05f, delegate
			{
				if (this == null)
				{
					return;
				}
				if (this.m_ClassPanel == null)
				{
					return;
				}
				this.m_CurScollowFloat = this.m_ClassPanel.GetComponent<UIScrollView>().curDragAmountX;
				this.m_CurScollowFloat -= 0.01f;
				this.m_CurScollowFloat = ((this.m_CurScollowFloat < 0f) ? 0f : this.m_CurScollowFloat);
				this.m_ClassPanel.GetComponent<UIScrollView>().SetDragAmount(this.m_CurScollowFloat, 0f, false);
			}, -1, null);
		}
		else
		{
			TimerUtil.RemoveTimeOut(this.m_timerLIndex);
		}
	}

	/// <summary>
	/// Before saving, the furniture in hand is put back (existing furniture with a uid) or unloaded
	/// (new furniture). Then every cell of every pending add and change must accept its furniture.
	/// If all fit, the panel saves and closes.
	/// </summary>
	private void OnClickSaveSure(GameObject go)
	{
		if (this.m_controlFurn != null && this.m_controlFurn.m_skin != null)
		{
			this.m_cursor.ResetCursorToCell(this.m_controlFurn.m_mainCell, null);
			if (this.m_dataManager.m_houseFurnitureList.Contains(this.m_controlFurn))
			{
				if (this.m_controlFurn.m_uid != 0UL)
				{
					this.m_dataManager.ResetFurnitureToUid(this.m_controlFurn);
				}
			}
			else
			{
				this.m_dataManager.UnloadFurniture(this.m_controlFurn);
			}
			this.m_controlFurn = null;
		}
		bool allCellsFree = true;
		for (int i = 0; i < this.m_dataManager.m_tmpAddList.Count; i++)
		{
			for (int j = 0; j < this.m_dataManager.m_tmpAddList[i].m_cellList.Count; j++)
			{
				if (!this.m_dataManager.m_tmpAddList[i].m_cellList[j].CheckCanPutInCurCell(this.m_dataManager.m_tmpAddList[i]))
				{
					allCellsFree = false;
				}
			}
		}
		for (int k = 0; k < this.m_dataManager.m_tmpChangeList.Count; k++)
		{
			for (int l = 0; l < this.m_dataManager.m_tmpChangeList[k].m_cellList.Count; l++)
			{
				if (!this.m_dataManager.m_tmpChangeList[k].m_cellList[l].CheckCanPutInCurCell(this.m_dataManager.m_tmpChangeList[k]))
				{
					allCellsFree = false;
				}
			}
		}
		if (allCellsFree)
		{
			this.CloseEvent(true);
		}
		else
		{
			ButtonInformation confirmButton = new ButtonInformation();
			confirmButton.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
			confirmButton.buttonFunc = delegate
			{
				for (int i = 0; i < this.m_dataManager.m_tmpChangeList.Count; i++)
				{
					if (this.m_dataManager.m_houseFurnitureList.Contains(this.m_dataManager.m_tmpChangeList[i]))
					{
						if (this.m_dataManager.m_tmpChangeList[i].m_uid != 0UL)
						{
							this.m_dataManager.ResetFurnitureToUid(this.m_dataManager.m_tmpChangeList[i]);
						}
					}
					else
					{
						this.m_dataManager.UnloadFurniture(this.m_dataManager.m_tmpChangeList[i]);
					}
				}
				for (int j = 0; j < this.m_dataManager.m_tmpAddList.Count; j++)
				{
					if (this.m_dataManager.m_houseFurnitureList.Contains(this.m_dataManager.m_tmpAddList[j]))
					{
						if (this.m_dataManager.m_tmpAddList[j].m_uid != 0UL)
						{
							this.m_dataManager.ResetFurnitureToUid(this.m_dataManager.m_tmpAddList[j]);
						}
					}
					else
					{
						this.m_dataManager.UnloadFurniture(this.m_dataManager.m_tmpAddList[j]);
					}
				}
			};
			ButtonInformation cancelButton = new ButtonInformation();
			cancelButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.home_levelrequire), confirmButton, cancelButton, 0, MsgPriority.Low, true, true);
		}
	}

	/// <summary>
	/// The parameter is the sub_type stored on the tab by UpdateClassPanel.
	/// </summary>
	private void OnClickFurClass(GameObject go)
	{
		this.m_curSubType = (int)UIEventListener.Get(go).parameter;
		this.UpdateFurPanel(this.m_curSubType, true);
	}

	/// <summary>
	/// Handles a click on a catalogue item. It needs a config row and a high enough home level,
	/// then drops whatever is in hand.
	/// </summary>
	private void OnClickFur(GameObject go)
	{
		int furnitureId = (int)UIEventListener.Get(go).parameter;
		int homeLevel = (int)Singleton<HomeManager>.Instance.GetMyHomeInfo().m_homeLvl;
		Cfghome_furniture cfghome_furniture = Cfghome_furniture.Get(furnitureId);
		if (cfghome_furniture == null || homeLevel < cfghome_furniture.home_level)
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.home_levelrequire), null, null, 0, MsgPriority.Low, true, true);
			return;
		}
		// The cap is level times limit[0] plus limit[1]; for example, level 3 with limit {2, 1}
		// allows 7. A missing or malformed limit leaves the cap at 0, which means no cap.
		int maxCount = 0;
		if (cfghome_furniture.limit != null && cfghome_furniture.limit.Length == 2)
		{
			maxCount = homeLevel * cfghome_furniture.limit[0] + cfghome_furniture.limit[1];
		}
		this.UpdateInfoPanel(furnitureId);
		if (this.m_controlFurn != null && this.m_controlFurn.m_skin != null)
		{
			this.m_cursor.ResetCursorToCell(this.m_controlFurn.m_mainCell, null);
			if (this.m_dataManager.m_houseFurnitureList.Contains(this.m_controlFurn))
			{
				if (this.m_controlFurn.m_uid != 0UL)
				{
					this.m_dataManager.ResetFurnitureToUid(this.m_controlFurn);
				}
			}
			else
			{
				this.m_dataManager.UnloadFurniture(this.m_controlFurn);
			}
		}
		this.m_controlFurn = null;
		this.m_manager.m_curContrlFurniture = null;
		// Types 1 and 2 are floor and wall. They are applied at once when there is spare stock;
		// otherwise crafting or the tip is offered, using the same date-pref rule as OnClickSure.
		// The chosen id is stored as current even without stock.
		if (cfghome_furniture.type == 1 || cfghome_furniture.type == 2)
		{
			if (!this.CanPutByBag(cfghome_furniture.id))
			{
				string @string = UnityEngine.PlayerPrefs.GetString(FurnitureTips.furnitureStr);
				if (GameTime.GetCurDateTime.ToString("d").Equals(@string))
				{
					if (this.CanMake(cfghome_furniture.id))
					{
						Singleton<LifeSkillManager>.Instance.UseLifeSkill(LifeSkillType.Making, 0UL, cfghome_furniture.poolid, 1);
					}
					else
					{
						Singleton<UICommon.BaseTips>.Instance.FurnitureTipsShow(cfghome_furniture.id, null, true);
					}
				}
				else
				{
					Singleton<UICommon.BaseTips>.Instance.FurnitureTipsShow(cfghome_furniture.id, null, true);
				}
			}
			else
			{
				this.m_dataManager.RefreshFloorOrWall(cfghome_furniture.type == 1, cfghome_furniture.id, false);
			}
			if (cfghome_furniture.type == 1)
			{
				this.m_CurfloorId = cfghome_furniture.id;
			}
			else
			{
				this.m_CurwallId = cfghome_furniture.id;
			}
			this.UpdateFurPanel(this.m_curSubType, false);
		}
		else
		{
			// Counts copies pending this session plus those already in the house. Reaching the cap
			// shows a prompt and creates nothing.
			if (maxCount > 0)
			{
				int placedCount = 0;
				for (int i = 0; i < this.m_dataManager.m_tmpAddList.Count; i++)
				{
					if (this.m_dataManager.m_tmpAddList[i].m_id == furnitureId)
					{
						placedCount++;
					}
				}
				for (int j = 0; j < this.m_dataManager.m_houseFurnitureList.Count; j++)
				{
					if (this.m_dataManager.m_houseFurnitureList[j].m_id == furnitureId)
					{
						placedCount++;
					}
				}
				if (maxCount <= placedCount)
				{
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.home_maxcount), null, null, 0, MsgPriority.Low, true, true);
					return;
				}
			}
			CellData cellData = null;
			bool cellAccepts = true;
			// The cursor's cell must accept this furniture's put type. If it does not, the cursor
			// is re-anchored there and no furniture is created.
			cellData = this.m_cursor.m_mainCell;
			if (this.m_cursor != null && !this.m_dataManager.CanPutFurnitureIntoCurCell(this.m_cursor.m_mainCell, (FurniturePutType)cfghome_furniture.type))
			{
				this.m_cursor.ResetCursorToCell(cellData, null);
				cellAccepts = false;
			}
			if (cellData != null && cellAccepts)
			{
				// New furniture gets uid 0, which is why the cancel paths unload it instead of
				// resetting it. It is attached to the cursor and put in hand for moving.
				this.m_controlFurn = this.m_dataManager.CreateFurniture(cfghome_furniture.id, LPersistentData.lpRoleId, 0UL, 0, cellData, false);
				if (this.m_controlFurn != null)
				{
					this.m_cursor.ResetCursorToCell(this.m_controlFurn.m_mainCell, this.m_controlFurn);
					this.m_manager.m_curContrlFurniture = this.m_controlFurn;
					this.m_EidtorPanel.gameObject.SetActive(true);
				}
			}
		}
		this.UpdateEidtorBtnState();
	}

	/// <summary>
	/// One step in the button's direction, and the hold timer is restarted.
	/// </summary>
	private void OnClickDri(GameObject go)
	{
		this.m_moveDir = (MoveDir)((int)UIEventListener.Get(go).parameter);
		this.FurnSkinMove(this.m_moveDir);
		this.m_timer = 0f;
	}

	/// <summary>
	/// Pressing records the direction and lights the button's Sprite child. Releasing sets the
	/// direction back to Stop and hides the highlight.
	/// </summary>
	private void OnPressDir(GameObject go, bool bol)
	{
		if (bol)
		{
			this.isDriPress = true;
			this.m_moveDir = (MoveDir)((int)UIEventListener.Get(go).parameter);
			go.transform.FindChild("Sprite").gameObject.SetActive(true);
		}
		else
		{
			this.isDriPress = false;
			this.m_moveDir = MoveDir.Stop;
			go.transform.FindChild("Sprite").gameObject.SetActive(false);
		}
	}
}
