/*
 * Drives the map screen, which shows a world map with one tile per city map and a zoomable panel
 * for a single map. OnUIResLoaded builds the teleport permission table from the map-convey config.
 * OnStart then finds the widgets and builds the world-map tiles. When the world-map texture
 * finishes loading, the tile for the active map is opened in the current-map panel. From there
 * FillCurrentMapInfo reads the map extents into static fields and loads that map's texture. Its
 * callback sizes the texture, converts players, monsters, NPCs and teleporters from world to panel
 * coordinates and places markers. OnUpdate then moves player markers, tracks live monsters in
 * instance and phase maps, redraws the route arrows and refreshes the teleport cooldown button.
 */
using Common;
using Common.CommonHelper;
using Game;
using Locale;
using MapElement;
using Network;
using Network.Messages;
using System.Collections.Generic;
using PelroTo;
using UnityEngine;
using Database;

/// <summary>
/// WorldMap是一个UI场景
/// 定义了所有有关小地图的方法函数
/// </summary>
public class WorldMap : UIScene
{
	#region 常量
	/// <summary>
	/// Cached root transform, assigned in OnUIResLoaded. FindChildGameObject resolves every widget
	/// path under it, so OnUIResLoaded has to run before OnStart does any lookup.
	/// </summary>
	private Transform tempTran;
	//ui路径
	public static readonly string msr_worldMapName = "WorldMap";					//大地图名
	/// <summary>
	/// Compared in AddPlayerModeInfo with each team member's map instance id. A member on a
	/// different value gets a line tag added to the end of their name label.
	/// </summary>
	public static uint m_worldLine = 0;						//当前z世界线
	/// <summary>
	/// Id of the map drawn in the current-map panel. It can differ from the active scene's map
	/// while the user browses another tile. SameCurrentMap compares the two, and player markers,
	/// route arrows, click-to-move and teleporting all depend on that result.
	/// </summary>
	public int m_currentMapID = 0;
	/// <summary>
	/// Taken from the Belongto row of the shown map's config. If that row is missing, the value
	/// from the previous map is kept.
	/// </summary>
	public int m_baseMapID = 0;
	private string m_currentMapSrcName = string.Empty;								//当前地图所使用的地图名
	/// <summary>
	/// Used by DrawWorldMaps as the cell size of the world-map grid.
	/// </summary>
	public readonly int mr_maxMapWindowWidth = 1366;								//地图窗口最大宽度
	public readonly int mr_maxMapWindowHeight = 768;								//地图窗口最大高度
	/// <summary>
	/// Passed to SetMapSzie as the minimum size. The current-map texture is scaled up until both
	/// sides reach at least this width and the height below.
	/// </summary>
	public readonly int mr_maxCurrentMapWindowWidth = 894;							//地图窗口最大宽度
	public readonly int mr_maxCurrentMapWindowHeight = 568;							//地图窗口最大高度
	public static readonly string msr_allMapInWorldMapInfoPath = "MiniMapInWorldMap.json"; //世界大地图中包含的地图信息

	//小地图图标目录
	public const string ms_worldAtlasCommonPath = "Textures/map/";
	public const string ms_main_city = "main_city";
	public const string ms_back_city_level = "back_city_level";
	/// <summary>
	/// Sprite for route segments. DrawArrowBetweenTwoPoint draws it tiled, so a longer segment
	/// repeats the pattern instead of stretching it.
	/// </summary>
	public const string ms_autoPath_Line = "World_Line";
	/// <summary>
	/// The four monster sprite names below are chosen through ms_monsterType_picName, keyed by the
	/// MonsterType value from the monster config.
	/// </summary>
	public const string ms_monsterResName = "Sign_Mster";							//怪物
	public const string ms_elite_monsterResName = "Sign_Mster_E";					//精英怪
	public const string ms_boss_monsterResName = "Sign_Boss";						//boss
	public const string ms_panel_monsterResName = "Sign_Mster_P";					//怪物面板
	public const string ms_playerResName = "Sign_Player";							//玩家
	public const string ms_teamMemberResName = "Sign_TeamMember";					//队员
	public const string ms_teleportResName = "Sign_Transmit";						//传送门	
	//场景
	public const string ms_instanceResName = "";									//副本
	public const string ms_sceneResName = "";										//场景
	/// <summary>
	/// FillSceneInfo gives the active map's world-map tile this background. Every other tile gets
	/// the one on the next line.
	/// </summary>
	public const string ms_mainCityResName = "Map_Bg_1";							//主城小框
	public const string ms_otherCityResName = "Map_Bg_0";							//首都以外的小框
	//npc
    public const string ms_npcResName_normal = "Sign_NPC";       //npc 通用
    /// <summary>
    /// Several NPC categories share one sprite name. ms_npcType_picName maps each NPCType to one of
    /// these names.
    /// </summary>
    public const string ms_npcResName_po = "Sign_NPC"; //npc 药剂 为了和nguipacker兼容 暂时复制一份
    public const string ms_npcResName_eq = "Sign_NPC"; //npc 装备 为了和nguipacker兼容 暂时复制一份
    public const string ms_npcResName_gd = "Sign_NPC"; //npc 公会
    public const string ms_npcResName_par = "Sign_NPC_Active"; //npc 活动
    public const string ms_npcResName_bank = "Sign_NPC"; //npc 银行 为了和nguipacker兼容 暂时复制一份
    public const string ms_npcResName_fish = "Sign_NPC_Fish"; //npc 钓鱼
    public const string ms_npcResName_null = ""; //无
    //特殊场景标记
    public const string ms_sceneSpecailMark = "map_tp";
	public const string ms_mapChangeMark = "c_enter";


	/// <summary>
	/// Teleport button caption, loaded in InitPanelObjFonts. While the cooldown runs,
	/// SetTeleportCoolDownUIRepresentation shows it with a seconds suffix.
	/// </summary>
	private static string teleportStr;		//小地图传送技能cd描述

	//地图尺寸与相机区域
	public static float map_x_size = 0f;
	/// <summary>
	/// World-space extents of the shown map, written by GetConfigMapSize; both are 100 when the
	/// minimap read fails. Together with curMap_x_size and curMap_y_size they give the
	/// world-to-panel scale. While either extent is zero, both coordinate conversions return zero
	/// vectors.
	/// </summary>
	public static float map_z_size = 0f;
	/// <summary>
	/// World point drawn at the centre of the current-map texture. Both conversion methods measure
	/// offsets from it.
	/// </summary>
	private static Vector3 camera_domain_center = Vector3.zero;
	/// <summary>
	/// Rotation about the up axis applied to world offsets before scaling. FillCurrentMapInfo sets
	/// it back to 0 each time a map's info is read.
	/// </summary>
	private static float camera_domain_curYaw = 0f;
	/// <summary>
	/// Pixel size of the current-map texture after SetMapSzie. It is set in
	/// DrawCurrentMap_SyncComponent only when the texture loaded, and any WorldPosToMapPos call
	/// made before that uses the previous value.
	/// </summary>
	public static float curMap_x_size = 0f;
	public static float curMap_y_size = 0f;
	/// <summary>
	/// UI scale factor, refreshed on every tap. OnClick_Currentmap divides panel positions by it to
	/// get screen pixels, and multiplies the touch offset by it to get back to UI units.
	/// </summary>
	private static float m_uiScale = 1f;
	/// <summary>
	/// World-map canvas size and scale, all static. SetSceneInfo drops tiles whose configured
	/// position lies outside the canvas. DrawWorldMaps_SyncComponent sizes the widget from them.
	/// Both run before FillCurrentMapInfo reads this open's values, so they use the values left by
	/// an earlier read, or 1366 × 768 at scale 1.
	/// </summary>
	private static int ms_worldmap_setting_x = 1366;
	private static int ms_worldmap_setting_y = 768;
	private static float ms_worldmap_scale = 1f;
	/// <summary>
	/// SetPlayerModeInfoMark uses this colour for remote players and for members with no visible
	/// entity, and the next colour for the local player.
	/// </summary>
	private static Color ms_otherPlayerNameColor = new Color(0f, 0.75686276f, 1f);
	private static Color ms_myNameColor = new Color(0f, 1f, 0f);
	#endregion

	#region 变量
	/// <summary>
	/// World-map scroll panel. DrawSceneComponent binds every tile's drag component to its
	/// UIScrollView, so dragging a tile scrolls the map.
	/// </summary>
	private GameObject m_mapPanel;							//世界地图的小窗口
	private GameObject m_closeBtn;							//世界地图关闭按钮
	private GameObject m_informationBtn;
	private GameObject m_teleportBtn;

	private GameObject m_worldMap;							//世界地图
	private GameObject m_worldMapComponent;					//世界地图的组件

	/// <summary>
	/// Direction arrow under the local player's marker. DrawPlayerDriection creates it only while
	/// this field compares equal to null. A destroyed Unity object compares equal to null, so after
	/// ClearCurrentMapNode destroys the marker container the next redraw builds a new arrow.
	/// </summary>
	private GameObject m_playerDriction;
	private GameObject m_playerDrictionFather;
	/// <summary>
	/// UpdateModPosInMap rotates this transform only while its parent is the marker being moved.
	/// </summary>
	private Transform m_playerDriTransform;

	private Transform m_mapOffset;							//大地图偏移

	private GameObject m_currentMapTrans;					//当前地图	
	private GameObject m_currentMapPanel;					//当前地图的窗口
	private GameObject m_currentMapCloseBtn;				//当前地图的关闭按钮

	/// <summary>
	/// Current-map texture object and the target of map taps. Its collider is resized to the
	/// texture in DrawCurrentMap_SyncComponent so that taps anywhere on the map register.
	/// </summary>
	private GameObject m_currentMap;						//当前地图组件	
	private Transform m_currentMapOffset;					//当前地图组件偏移
	/// <summary>
	/// Container for every marker and route arrow on the current map. ClearCurrentMapNode destroys
	/// it and creates a new one, which clears all drawn content at once.
	/// </summary>
	private GameObject m_currentMapMod;						//当前地图组件模块（传送门，怪物，玩家，npc)
	
	/// <summary>
	/// Template row for the line list. It is hidden in OnStart, and ShowCurrentMapLine clones it
	/// whenever the grid has fewer children than there are lines.
	/// </summary>
	private GameObject m_popUpBtn;					

	private UIGrid m_popUpBtnGrid;

	private GameObject m_currentMask;

    /// <summary>
    /// Open and close animation of the current-map panel. Its finished callback shows the mask
    /// after playing forward and hides it after playing in reverse.
    /// </summary>
    private TweenScale m_panelTweenScale;

	private UITexture m_curMapTexture = null;				//当前地图用到的图
	private UITexture m_worldMapTexture = null;				//世界地图用到的图

	private UILabel m_pkModeLabel = null;
	private UILabel m_currentPanelTitleLabel = null;		//当前地图窗口的标题

	private bool m_isWorldMap = false;						//打开的是不是大地图窗口
	private static bool ms_buttonCanUse = true;							//当前地图窗口的关闭button是否可用
	float m_touchScale = 1.0f;
	/// <summary>
	/// Set to true by GetPlayerInfo. OnClick_Currentmap ignores taps until the current map has been
	/// drawn at least once.
	/// </summary>
	bool m_autoPath = false;
	/// <summary>
	/// Set together in FillCurrentMapInfo from the map type; other map types leave both false.
	/// Either flag switches FillModInfo and UpdateModPosInMap from configured spawn points to live
	/// monster tracking.
	/// </summary>
	private bool m_isInPhase = false;							//当前地图是不是位面
	private bool m_isInInstance = false;						//当前地图是不是副本
	/// <summary>
	/// False from OnStart until DrawCurrentMap_SyncComponent finishes. OnUpdate moves markers and
	/// checks route arrows only while it is true, because the size fields and marker container are
	/// not ready before then.
	/// </summary>
	private bool m_mapInited = false;
	/// <summary>
	/// True while the panel shows a map other than the active scene's. OnUpdate then stops moving
	/// markers, and DrawCurrentMap_SyncComponent picks a different way to centre the view.
	/// </summary>
	private bool m_forceUnShowPlayer = false;
	/// <summary>
	/// Makes sure the map tap handler, the route signal and the team-change event are hooked up
	/// once per instance. UnInitDelegate removes the two subscriptions in OnPreDestroy.
	/// </summary>
	private bool m_currentMapBtn_delegated = false;
    /// <summary>
    /// When true, FillModInfo sorts the monster, collection and usable-object markers by id and
    /// merges nearby markers with the same id.
    /// </summary>
    public static bool ms_useMonsterGroup = true;

    /// <summary>
    /// Teleport button widgets, added in a fixed order in OnStart: index 0 is the sprite and index
    /// 1 is the label. InitPanelObjFonts and SetTeleportCoolDownUIRepresentation depend on these
    /// positions.
    /// </summary>
    private PassData_UIData m_teleportBtnUIs;
    #endregion


    #region Timer
	private float m_lastBaseLength = 0;
	private float m_currentBaseLength = 0;
	/// <summary>
	/// Interval of the route-arrow timer. Arrows drawn by DrawLinkedPos are removed only after this
	/// timer reports OverTime and the player no longer has a move-to path.
	/// </summary>
	private const float ms_commonClockIntervalTime = 3f;
	//绘制层级
	private const int m_commonModLevel = 3;
	private const int m_commonModLowerLevel = 2;
	private const int m_commonModHigherLevel = 4;
	//更新位置
	private Common.CommonHelper.Clocks m_monsterTracetimer = null;
	/// <summary>
	/// Shared 1-second clock. OnUpdate refreshes the teleport button whenever it is over time and
	/// then re-arms it, so the countdown label changes about once a second.
	/// </summary>
	public static Common.CommonHelper.Clocks ms_teleportCDShowTimer = null;
	#endregion
    #region 寻路坐标点组
    //怪物分组距离
    public static float ms_monsterGroupDis = 150.0f;
    #endregion

    #region 怪物，npc，玩家
    #region 怪物，npc坐标组
    /// <summary>
    /// These five lists are cleared or recreated by LoadSceneMsg before each load. GroupMod can
    /// replace a list with null, and RestTempData recreates it on the next load.
    /// </summary>
    private List<ModInfo> m_monsterInfoList = new List<ModInfo>();              //怪物的坐标组
    private List<ModInfo> m_npcInfoList = new List<ModInfo>();                  //npc的坐标组
    private List<ModInfo> m_triggerInfoList = new List<ModInfo>();              //传送门的坐标组
    private List<ModInfo> m_collectionInfoList = new List<ModInfo>();           //采集物的坐标组
    private List<ModInfo> m_useObjInfoList = new List<ModInfo>();               //可交互物体
    #endregion
    /// <summary>
    /// Live monster markers, keyed by entity code. Used only in instance and phase maps, and
    /// FillModInfo recreates it for each draw.
    /// </summary>
    private Common.CommonHelper.ContainerUtils.DictionaryOptimised<ulong, GameObject> m_monsterMovableList = null;      //可以变动的怪物key:Pelnotra里怪物code,value:在MiniMap上显示的对象
    private MapElement.MapInfoData.MapBody m_mapObjs = null;
    /// <summary>
    /// Player markers keyed by role id. Each value's id field holds the entity code that is used to
    /// find the live entity every frame.
    /// </summary>
    private Common.CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<ulong, ModInfo> m_playerInfoList = new Common.CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<ulong, ModInfo>();		//玩家列表的信息

    /// <summary>
    /// Shared scratch for the ForEach callbacks, which have a fixed signature and cannot take the
    /// scene as an argument. It is set just before each ForEach and cleared after it, and the
    /// callbacks do nothing while it is null.
    /// </summary>
    private static PelnoTra.Scene tempMainScene = null;
    /// <summary>
    /// Scratch for RepositionCurrentMapForMe: the local player's code goes in, and the matching
    /// marker comes back out through PlayerListForEachFunc_ResetObjReference.
    /// </summary>
    private ulong myCode;
    private GameObject myObj;
    /// <summary>
    /// Scratch for the monster re-scan. mIDs holds the code of each entry in monsters at the same
    /// index, and both lists are shortened together so the indexes stay aligned.
    /// </summary>
    private List<PelnoTra.Monster> monsters;
    private PelnoTra.Monster curMonster;
    private List<ulong> mIDs = new List<ulong>();

    /// <summary>
    /// Cached delegates, created on first use by the action_ properties. Converting a method group
    /// allocates a new delegate on each use, so the per-frame ForEach calls reuse these instead.
    /// </summary>
    private System.Action<ulong, GameObject> _action_MonsterMovableListForEachFunc_DeleteMobInMap;
    private System.Action<ulong, ModInfo> _action_PlayerListForEachFunc_ResetObjReference;
    private System.Action<ulong, ModInfo> _action_PlayerListForEachFunc_UpdateModPosInMap;
    private System.Action<ulong, GameObject> _action_MonsterMovableListForEachFunc_UpdatePosDeleteNonExists;
    private System.Action<PelnoTra.Monster> _action_MonsterListForEachFunc_InitMobInMap;
    private System.Action<ulong, ModInfo> _action_PlayerListForEachFunc_SetPlayerModeInfoMark;
    private System.Action<ulong, ModInfo> _action_PlayerListForEachFunc_ClearPlayerList;
    private System.Action<ulong, ModInfo> _action_PlayerListForEachFunc_MarkModAtMap;
    private System.Action<ulong, GameObject> _action_MonsterMovableListForEachFunc_DestroyMobInMap;
    #endregion
    #region 合并
    /// <summary>
    /// Label template cloned by DrawLabel for marker names and notes.
    /// </summary>
    GameObject m_cacheLabel = null;
	/// <summary>
	/// Tile template for the active map. The next field is the template for every other tile.
	/// DrawSceneComponent draws no tiles if either is missing.
	/// </summary>
	GameObject m_cacheSceneComponent = null;
	GameObject m_otherSceneComponent = null;		//其他的支线场景（根据mapsetting表中是不是支线场景tp字段查看）
	/// <summary>
	/// Position recorded from certain markers while DoDrawMods and DrawModsInCurrentMap draw them,
	/// with later markers overwriting earlier ones. DrawCurrentMap_SyncComponent centres on it when
	/// the shown map is not the active one and players are not forced hidden.
	/// </summary>
	public Vector2 m_epicMissPos = Vector2.zero;
	#endregion			
	#region 传送管理类
	/// <summary>
	/// Teleport permissions keyed by map id, built by InitPlayerTeleportInfo. Only config rows
	/// marked ALLOW with a LEVEL or QUEST condition get an entry. Having an entry makes the
	/// teleport button eligible, the entry's toggle becomes the tile's specialMark, and
	/// CheckTeleportConveryEnable checks the condition again at click time.
	/// </summary>
	private Dictionary<int, PassData_TeleportPermission> ms_canTeleportMapIDs = new Dictionary<int ,PassData_TeleportPermission>();
		/// <summary>
		/// Cast directly from the config's IsConvey integer, so the config must use 0 and 1.
		/// </summary>
		public enum MapTeleportIsConvey
		{
			FORBID = 0,		//不可传送
			ALLOW = 1,		//可传送
		}
		/// <summary>
		/// Cast from the config's Opencondition. OTHER is the default in
		/// PassData_TeleportPermission and is never granted by CheckTeleportConveryEnable.
		/// </summary>
		public enum MapTeleportOpencondition
		{
			OTHER = -1,		//其他
			LEVEL = 0,		//等级限制
			QUEST = 1,		//任务限制
		}

		/// <summary>
		/// Values match the NPC config's mini-icon number. NPC_Null (100) means the NPC gets no
		/// marker at all.
		/// </summary>
		public enum NPCType
		{
			NPC_Normal,             //普通
			NPC_Potion,             //药
			NPC_Equipment,          //装备
			NPC_Event,              //活动
			NPC_Bank,               //银行
			NPC_Group,              //组队
			NPC_Guild,              //公会
			NPC_Fish,               //钓鱼
			NPC_Null = 100,         //无
		}

		/// <summary>
		/// Values match the monster config's MonsterType, including the gaps at 7 and 8. NPC_Null
		/// (100) hides the monster. Any other value missing from ms_monsterType_picName throws
		/// KeyNotFoundException where the dictionary indexer is used.
		/// </summary>
		public enum MonsterType
		{
			Monster_Normal,         //普通
			Monster_Boss,           //Boss
			Monster_Elite = 7,          //精英怪
			Monster_Panel = 8,          //全图怪
			NPC_Null = 100,         //无
		}

        /// <summary>
        /// Read with TryGetValue in FillMod_NPC. A missing key sets the out value to null, and the
        /// caller then falls back to the generic NPC sprite.
        /// </summary>
        private static Dictionary<int, string> ms_npcType_picName = new Dictionary<int, string>()
		{
            {(int)NPCType.NPC_Normal, ms_npcResName_normal},
            {(int)NPCType.NPC_Potion, ms_npcResName_po},
            {(int)NPCType.NPC_Equipment, ms_npcResName_eq},
            {(int)NPCType.NPC_Event, ms_npcResName_par},
            {(int)NPCType.NPC_Bank, ms_npcResName_bank},
            {(int)NPCType.NPC_Group, ms_npcResName_normal},
            {(int)NPCType.NPC_Guild, ms_npcResName_null},
            {(int)NPCType.NPC_Fish, ms_npcResName_fish},
            {(int)NPCType.NPC_Null, ms_npcResName_null},
		};
        /// <summary>
        /// Read with the indexer in FillModInfo, FillMod_Monster and
        /// MonsterListForEachFunc_InitMobInMap. Those callers first skip unknown monsters and
        /// NPC_Null, but any other unmapped type throws.
        /// </summary>
        private static Dictionary<int, string> ms_monsterType_picName = new Dictionary<int, string>()
		{
			{(int)MonsterType.Monster_Normal, ms_monsterResName},
			{(int)MonsterType.Monster_Boss, ms_boss_monsterResName},
			{(int)MonsterType.Monster_Elite, ms_elite_monsterResName},
			{(int)MonsterType.Monster_Panel, ms_panel_monsterResName},
			{(int)MonsterType.NPC_Null, ms_npcResName_null},
		};

		/// <summary>
		/// Lazy cache of the global map_convey setting. It stays null, and is read again on the
		/// next access, while the lookup returns null.
		/// </summary>
		private System.Nullable<float> ms_map_convey = null;
		/// <summary>
		/// Cooldown in seconds: 0 for any VIP level above 0, otherwise the configured value. For
		/// example, 90 makes the confirm prompt show 1.5 minutes and the button count down from 90
		/// s.
		/// </summary>
		private float teleportCD		//传送技能cd
		{
			get
			{
				if (VipManager.Instance.VipLevel > 0)
					return 0;
				if (ms_map_convey == null)
					ms_map_convey = Database.Cfgglobalsetup.GetFloat("map_convey");
				if (ms_map_convey == null)
					return 0;
				return (float)ms_map_convey;
			}
		}

		/// <summary>
		/// Returns false and shows a prompt when the active map's config has no minimap resource
		/// name. Callers use it to decide whether the map may open.
		/// </summary>
		public static bool OpenCheck()
		{
			if (string.IsNullOrEmpty(Database.Cfgmapsetting.Get(WorldState.activeScene.mapId).useminimap))
			{
				SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.map_NoMinimap), null, null);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Set when the user confirms a teleport. It is cleared on cancel, when the scene is still
		/// on teleport cooldown, on quit to login, or once AutoCheckTeleportRequesting consumes it.
		/// </summary>
		private static bool m_teleportRequestingMark = false;
		public static bool teleportRequestingMark
		{
			set
			{
				m_teleportRequestingMark = value;
			}
		}

		/// <summary>
		/// Creates the shared 1-second clock if it does not exist. While that clock has not reached
		/// OverTime, it raises the requesting mark and consumes it right away, which saves the
		/// current server time as the last teleport time.
		/// </summary>
		public static void UpdateTepeleteTime()
		{
			if (ms_teleportCDShowTimer == null)
			{
				ms_teleportCDShowTimer = new Common.CommonHelper.Clocks(1f, false, null, null);
				ms_teleportCDShowTimer.SetAlarm();
			}
			if (ms_teleportCDShowTimer != null)
			{
				if (!ms_teleportCDShowTimer.OverTime())
				{
					teleportRequestingMark = true;
					AutoCheckTeleportRequesting();
				}
			}
		}

		/// <summary>
		/// Clears the mark before saving, so repeated calls save the time only once per request.
		/// The saved time is what GetTeleportCoolDownSecond measures elapsed seconds from.
		/// </summary>
		public static void AutoCheckTeleportRequesting()
		{
			if (m_teleportRequestingMark)
			{
				m_teleportRequestingMark = false;
                GameSettingData.Instance.SaveLastTeleportTime(GameSettingData.Instance.GetCurrentServerTime());
                PelnoTra.Scene s = WorldState.activeScene;
				if (s != null)
				{
					s.GetLocalPlayerController();
				}
			}
		}

		/// <summary>
		/// Checks the condition against the player's current state instead of the toggle cached at
		/// load, and shows the reason when it fails. For example, with a level requirement of 30 a
		/// level 25 player gets false and a prompt formatted with 30. Maps with no entry, or whose
		/// condition is OTHER, always return false.
		/// </summary>
		bool CheckTeleportConveryEnable(int mapID)
		{
			bool enable = false;
			PassData_TeleportPermission permission = null;
			if (ms_canTeleportMapIDs != null && ms_canTeleportMapIDs.TryGetValue(mapID, out permission) && permission != null && permission.conveyType == MapTeleportIsConvey.ALLOW)
			{
				switch (permission.conditionType)
				{
					case MapTeleportOpencondition.LEVEL:
						{
							PelnoTra.LocalPlayer localPlayer = GameUtil.GetLocalPlayer();
							if (localPlayer != null && localPlayer.props != null)
							{
								enable = localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Level) >= permission.data;
								if (!enable)
								{
									string msg = string.Format(TextManager.GetText_S(TextDef.map_teleportFailed_level), permission.data);
									SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, msg, null, null);
								}
							}
						}
						break;
					case MapTeleportOpencondition.QUEST:
						{
							enable = TaskManager.GetInstance().QueryTaskState(permission.data) == TaskSys.eTaskState.Completed;
							if (!enable)
							{
								Database.Cfgtask_new task = Database.Cfgtask_new.Get(permission.data);
								if (task != null)
								{
									string msg = string.Format(TextManager.GetText_S(TextDef.map_teleportFailed_quest), task.task_name);
									SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, msg, null, null);
								}
							}
						}
						break;
				}
			}
			return enable;
		}

		/// <summary>
		/// Turns one map-convey row into a permission entry. It reads playerLv, so
		/// InitPlayerTeleportInfo sets the level before looping over the rows. The toggle reflects
		/// the level or quest state only at that moment.
		/// </summary>
		void MapConveySettingKeysFunc(Database.CfgmapConvey _key)
		{
			if (_key != null)
			{
				MapTeleportIsConvey conveyType = (MapTeleportIsConvey)_key.IsConvey;
				if (conveyType == MapTeleportIsConvey.ALLOW)
				{
					MapTeleportOpencondition condition = (MapTeleportOpencondition)_key.Opencondition;
					if (condition == MapTeleportOpencondition.LEVEL)
					{
						PassData_TeleportPermission permission = new PassData_TeleportPermission();
						int needLevel = _key.Sparameter;
						permission.toggle = playerLv >= needLevel;
						permission.conveyType = MapTeleportIsConvey.ALLOW;
						permission.conditionType = MapTeleportOpencondition.LEVEL;
						permission.data = needLevel;
						Common.CommonHelper.ContainerUtils.DictionaryAdd(ms_canTeleportMapIDs, _key.MapId, permission);
					}
					else if (condition == MapTeleportOpencondition.QUEST)
					{
						PassData_TeleportPermission permission = new PassData_TeleportPermission();
						int questID = _key.Sparameter;
						permission.toggle = TaskManager.GetInstance().QueryTaskState(_key.Sparameter) == TaskSys.eTaskState.Completed;
						permission.conveyType = MapTeleportIsConvey.ALLOW;
						permission.conditionType = MapTeleportOpencondition.QUEST;
						permission.data = questID;
						Common.CommonHelper.ContainerUtils.DictionaryAdd(ms_canTeleportMapIDs, _key.MapId, permission);
					}
				}
			}
		}

    #endregion

    /// <summary>
    /// Runs before OnStart. It caches the root for later lookups, builds the permission table that
    /// FillSceneInfo reads, and creates the shared cooldown clock if this is the first open.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        tempTran = rootTransform;
        tempTran.localPosition = Vector3.zero;


        InitPlayerTeleportInfo();
        if (ms_teleportCDShowTimer == null)
        {
            ms_teleportCDShowTimer = new Common.CommonHelper.Clocks(1f, false, null, null);
            ms_teleportCDShowTimer.SetAlarm();
        }
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    protected override void OnStart()
    {
        // Sets m_mapInited to false so that OnUpdate does not touch markers before the new current
        // map has been drawn.
        tempTran.localPosition = Vector3.zero;
        m_mapInited = false;
        //当前地图窗口					
        m_mapPanel = FindChildGameObject("CenterAnchor/Maps_Ossfet/Map_Panel");

        //当前地图窗口关闭按钮
        m_closeBtn = FindChildGameObject("CenterAnchor/Close_Btn");
        m_mapOffset = FindChildGameObject("CenterAnchor/Maps_Ossfet").transform;
        //大地图
        m_worldMap = FindChildGameObject("CenterAnchor/Maps_Ossfet/Map_Panel/WorldMap");
        //大地图组件
        m_worldMapComponent = UIHelps.GetGameObject(m_worldMap.transform, "MapComponent");
        
		//传送实例中心点列表弹出框
		m_popUpBtn = UIHelps.GetGameObject(tempTran, "CenterAnchor/CurrentMapPanel/Offect/PopList_Offset/PopUpBtn");
		// Only the template is hidden here. Clones made in ShowCurrentMapLine are activated one by
		// one.
		m_popUpBtn.gameObject.SetActive(false);
		m_popUpBtnGrid = FindChildGameObject("CenterAnchor/CurrentMapPanel/Offect/PopList_Offset/PopUpList_ChangeLine").GetComponent<UIGrid>();
        //地图pk模式显示标签
        m_pkModeLabel = UIHelps.GetComponentInChild<UILabel>(tempTran, "CenterAnchor/CurrentMapPanel/Offect/Maps_Ossfet/MapPKFlag_Label");
        //当前地图
        m_currentMapTrans = FindChildGameObject("CenterAnchor/CurrentMapPanel");
        m_panelTweenScale = FindChildGameObject("CenterAnchor/CurrentMapPanel/Offect").GetComponent<TweenScale>();
        m_currentMask = FindChildGameObject("CenterAnchor/CurrentMapPanel/Mask");
        m_currentMask.gameObject.SetActive(false);
        // Enables the mask after the open animation ends and disables it after the close
        // animation, so the mask never stays visible over a closed panel.
        EventDelegate.Add(m_panelTweenScale.onFinished, delegate()
        {
            if (m_panelTweenScale.direction == AnimationOrTween.Direction.Forward)
            {
                m_currentMask.gameObject.SetActive(true);
            }
            else
            {
                m_currentMask.gameObject.SetActive(false);
            }
        });

        m_currentMapOffset = FindChildGameObject("CenterAnchor/CurrentMapPanel/Offect/Maps_Ossfet").transform;
        //当前地图窗口
        m_currentMapPanel = FindChildGameObject("CenterAnchor/CurrentMapPanel/Offect/Maps_Ossfet/Map_Panel");
        //当前地图窗口的关闭按钮
        m_currentMapCloseBtn = FindChildGameObject("CenterAnchor/CurrentMapPanel/Offect/Close_Btn").gameObject;
        //当前地图组件
        m_currentMap = FindChildGameObject("CenterAnchor/CurrentMapPanel/Offect/Maps_Ossfet/Map_Panel/CurrentMap");
        m_currentMapMod = UIHelps.GetGameObject(tempTran, "CenterAnchor/CurrentMapPanel/Offect/Maps_Ossfet/Map_Panel/CurrentMap/CurrentMap_Mod");
        m_informationBtn = FindChildGameObject("CenterAnchor/CurrentMapPanel/Offect/PopList_Offset/Information_Btn"); //公告按钮
        m_teleportBtn = FindChildGameObject("CenterAnchor/CurrentMapPanel/Offect/PopList_Offset/Teleport_Btn");

        // Widgets are added sprite first and label second. Other methods find them by those
        // indexes.
        if (m_teleportBtn != null)
        {
            UIHelps.SetUIEventVoidDelegate(m_teleportBtn, OnClick_Teleport, true);
            if (m_teleportBtnUIs == null)
                m_teleportBtnUIs = new PassData_UIData();
            m_teleportBtnUIs.owner = m_teleportBtn;
            m_teleportBtnUIs.AddUIWidget(UIHelps.GetComponentInChild<UISprite>(tempTran, "CenterAnchor/CurrentMapPanel/Offect/PopList_Offset/Teleport_Btn"));
            m_teleportBtnUIs.AddUIWidget(UIHelps.GetComponentInChild<UILabel>(tempTran, "CenterAnchor/CurrentMapPanel/Offect/PopList_Offset/Teleport_Btn/BaseLabel"));
        }

        // This close button only plays the panel animation in reverse. The scene itself stays open
        // until the main close button is used.
        UIEventListener.Get(m_currentMapCloseBtn).onClick = (GameObject _go) =>
        {
            m_panelTweenScale.PlayReverse();
        };
        //当前地图的标题
        m_currentPanelTitleLabel = UIHelps.GetComponentInChild<UILabel>(tempTran, "CenterAnchor/CurrentMapPanel/Offect/Sign");

        UIHelps.SetUIEventVoidDelegate(m_closeBtn, OnClick_Close_Btn, true);
        UIHelps.SetUIEventVoidDelegate(m_informationBtn, OnClick_Information_Btn, true);
        // InitPanel must come before FillSceneInfo. It caches the tile and label templates and
        // creates the marker container; without the templates DrawSceneComponent draws nothing.
        InitPanel();
        FillSceneInfo();
        InitDelegate();
        // Asks for team member positions while the map is open. OnPreDestroy sends the matching
        // request to stop.
        if (TeamManager.Instance.isInTeam())
            TeamManager.Instance.RequireForTeamMemberPos(true);
    }

    /// <summary>
    /// Marker and route updates are skipped until the current map is ready, and while the panel
    /// shows another map. The cooldown button refresh runs regardless, about once a second.
    /// </summary>
    public override void OnUpdate()
    {
        if (m_mapInited && !m_forceUnShowPlayer)
        {
            UpdateModPosInMap();
            CheckAutoPathWayPointShow();
        }
        if (ms_teleportCDShowTimer != null && ms_teleportCDShowTimer.OverTime())
        {
            SetTeleportCoolDownUIRepresentation();
            ms_teleportCDShowTimer.SetAlarm();
        }
    }

    public void OpenGuildMap()
    {
    }

    /// <summary>
    /// 初始化面板
    /// </summary>
    void InitPanel()
    {
        // Caches the UI scale and templates, starts with an empty marker container, and then fills
        // in the static texts.
        m_uiScale = UIHelps.activeScale;
        UIHelps.CreateMaskCollider(UIHelps.GetGameObject(tempTran, "CenterAnchor/Background"));
        m_cacheLabel = UIHelps.GetGameObject(rootTransform, "CenterAnchor/TemplatePrefab/Label_sample");
        m_cacheSceneComponent = UIHelps.GetGameObject(rootTransform, "CenterAnchor/TemplatePrefab/SceneComponent");
        m_otherSceneComponent = UIHelps.GetGameObject(rootTransform, "CenterAnchor/TemplatePrefab/OhterSceneComponent");

        ClearCurrentMapNode();
        InitPanelObjFonts();
    }
    /// <summary>
    /// Writes the teleport caption into the label at index 1 only when both button widgets were
    /// registered.
    /// </summary>
    void InitPanelObjFonts()
    {
        teleportStr = TextManager.GetText_S(TextDef.map_transTo);
        SetTitleMapName(GetMapNameByID());
        UIHelps.WriteLabel(GetChildComponent<UILabel>("CenterAnchor/PopList_Offset/PopUpList_ChangeLine/PopUpBtn/msg_label"), TextManager.GetText_S(TextDef.map_showGSLine));

        if (m_teleportBtnUIs != null && m_teleportBtnUIs.uiWidgets.Count >= 2)
        {
            UILabel l = m_teleportBtnUIs.uiWidgets[1] as UILabel;
            if (l != null)
                UIHelps.WriteLabel(l, teleportStr);
        }
    }

    /// <summary>
    /// Rebuilds the current-map panel for one map. It sets the title and PK label, closes the scene
    /// if the map has no config, derives the instance and phase flags, reads the map extents into
    /// the static fields, and then starts the asynchronous texture load that leads to drawing the
    /// markers.
    /// </summary>
    void FillCurrentMapInfo(int mapID)
    {
        m_currentMapID = mapID;
        //设置title
        SetTitleMapName(GetMapNameByID(m_currentMapID));
        ShwoPKMode_CurrentMap();
        Database.Cfgmapsetting dest_map = Database.Cfgmapsetting.Get(mapID);
        if (dest_map == null)
        {
            OnClick_Close_Btn(rootGameObject);
            return;
        }
        Database.TMapType tmap = dest_map.GetMapType();
        // Both flags are reset first, so map types other than phase and copy count as an ordinary
        // map.
        m_isInPhase = false;
        m_isInInstance = false;
        switch (tmap)
        {
            case Database.TMapType.Planes:
                m_isInPhase = true;
                m_isInInstance = false;
                break;
            case Database.TMapType.Copy:
                m_isInPhase = false;
                m_isInInstance = true;
                break;
        }
		Database.Cfgmapsetting baseMapSetting = Database.Cfgmapsetting.Get(dest_map.Belongto);
        if (baseMapSetting != null)
        {
            m_baseMapID = baseMapSetting.id;
        }
        // The monster tracking clock is needed only when live monsters are followed. Ordinary maps
        // leave any earlier clock unused.
        if(m_isInInstance || m_isInPhase)
        {
            m_monsterTracetimer = new Common.CommonHelper.Clocks(0.1f, false, null, null);
        }

        CheckPopShow();
        //获取当前地图的信息
        if (GetConfigMapSize(GetMapResName((int)(m_currentMapID)), out map_x_size, out map_z_size, out camera_domain_center, out ms_worldmap_setting_x, out ms_worldmap_setting_y, out ms_worldmap_scale))
        {
            camera_domain_curYaw = 0;
        }
        else
        {
            //读取mapinfo出现错误
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.map_readMapInfoFailed), null, null);
            ULogFile.sharedInstance.LogError(TextManager.GetText_S(TextDef.map_readMapInfoFailed) + "Please Check MiniMapInWorldMapInfo.json");
        }

        m_allWorldMapNames.Add(msr_worldMapName);
        //画地图
        DrawCurrentMap();
    }

    /// <summary>
    /// Adds only the local player's marker data. Used when there is no team, or when the team has
    /// no members.
    /// </summary>
    void GetMyInfo()
    {
        PelnoTra.LocalPlayer p = WorldState.activeScene.GetLocalPlayer();
        if (p != null)
        {
            AddPlayerModeInfo(p);
        }
    }
    /// <summary>
    /// Rebuilds the player marker data. Old markers are destroyed first because switching maps
    /// leaves stale objects. When the panel shows a map other than the active one, the list is left
    /// empty, so no players appear there.
    /// </summary>
    void GetPlayerInfo()
    {
        m_autoPath = true;
        //每次切图的时候会Destory掉副本的玩家
        //所以在这里的时候需要进行判断 将所有的object置为空
        ClearPlayerList();
        if (m_playerInfoList == null)
        {
            m_playerInfoList = new Common.CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<ulong, ModInfo>();
        }

        if (!SameCurrentMap())
            return;
        List<TeamMemberInfo> teamMemberInfos = null;
        if (null != NewTeamManager.Instance && null != NewTeamManager.Instance.myTeamInfo)
        {
            teamMemberInfos = NewTeamManager.Instance.myTeamInfo.m_infos;
        }
        // With a team, each member is added through InitTeamMember, and the local player is
        // included as a member. Markers are then created and coloured in one pass.
        if (null != teamMemberInfos && teamMemberInfos.Count > 0)
        {
            for (int i = 0; i < teamMemberInfos.Count; i++)
                InitTeamMember(teamMemberInfos[i]);
            SetPlayerModeInfoMark();
        }
        else
        {
            GetMyInfo();
        }
    }

	/// <summary>
	/// Sets playerLv from the local player's level, or leaves it at 1 when there is no player or no
	/// properties, and then turns every map-convey row into a permission entry.
	/// </summary>
	void InitPlayerTeleportInfo()
	{
		if (ms_canTeleportMapIDs == null)
			ms_canTeleportMapIDs = new Dictionary<int, PassData_TeleportPermission>();
		playerLv = 1;
		PelnoTra.LocalPlayer p = WorldState.activeScene.GetLocalPlayer();
		if (p != null)
		{
			if (p.props != null)
                playerLv = p.props.GetBaseProp<int>(RolebaseAttribute.Level);
		}
		{
			CfgmapConvey[] mapConvey = CfgmapConvey.GetAll();

			if (mapConvey != null)
			{
				for (int i = 0; i < mapConvey.Length; ++i)
				{
					MapConveySettingKeysFunc(mapConvey[i]);
				}
			}
        }
    }

    /// <summary>
    /// Fills the non-player markers. On the active map in an instance or phase, live monsters are
    /// drawn at once and tracked by code, and instances also load NPC spawn points; that path
    /// returns before grouping. Otherwise the live markers are destroyed, nothing more is added for
    /// instances and phases, and ordinary maps load their configured points.
    /// </summary>
    void FillModInfo()
    {
        if (SameCurrentMap())
        {
            if (m_isInPhase || m_isInInstance)
            {
                m_monsterMovableList = new Common.CommonHelper.ContainerUtils.DictionaryOptimised<ulong, GameObject>();
                List<PelnoTra.Monster> m_monsterList = GetMainScene().entities.listMonster;
                if(m_monsterList!=null)
                for (int i = 0,mlen = m_monsterList.Count; i < mlen; i++)
                {
                    curMonster = m_monsterList[i];
                    if (curMonster != null)
                    {
                        Database.Cfgmonster dest_monster = Database.Cfgmonster.GetFromDict(curMonster.id);
                        if (dest_monster == null || dest_monster.MonsterType == (int)MonsterType.NPC_Null)
                            continue;
                        string appendMsg = dest_monster.ShowName;
                        // Live monsters are drawn here straight into the container instead of
                        // being queued in a list. They carry no labels and use the lower depth, so
                        // NPC markers draw above them.
                        GameObject markObj = MarkModAtMap(m_currentMapMod, CreateModInfo(curMonster.code, appendMsg, curMonster.position, ms_monsterType_picName[dest_monster.MonsterType]), drawAppend : false, drawingLevel : m_commonModLowerLevel);
                        if (markObj != null)
                        {
                            m_monsterMovableList.Add(curMonster.code, markObj);
                        }
                    }
                }
                if (m_isInInstance)
                {
                    m_mapObjs = LoadSceneMsg(m_currentMapID);
                    if (m_mapObjs != null)
                    {
                        FillMod_NPC();
                    }
                }
                return;
            }
        }
        // Destroys the live monster markers left from an earlier instance or phase draw before the
        // configured points are loaded.
        if (m_monsterMovableList != null)
        {
            m_monsterMovableList.ForEach(action_MonsterMovableListForEachFunc_DestroyMobInMap);
            m_monsterMovableList.Clear();
        }
        if (m_isInInstance || m_isInPhase)
            return;
        m_mapObjs = LoadSceneMsg(m_currentMapID);
        if (m_mapObjs != null)
        {
            FillMod_Trigger();
            FillMod_NPC();
            FillMod_Monster();
            FillMod_Collection();
            FillMod_UseableObjs();
        }
        // Sorting by id first is required, because GroupMod merges only neighbouring entries that
        // share an id. An empty list comes back as null, and DoDrawMods treats null as nothing to
        // draw.
        if (ms_useMonsterGroup)
        {
            m_monsterInfoList = GroupMod(SortModPos(m_monsterInfoList));
            m_collectionInfoList = GroupMod(SortModPos(m_collectionInfoList));
            m_useObjInfoList = GroupMod(SortModPos(m_useObjInfoList));
        }
    }

    /// <summary>
    /// Adds a marker for each spawned NPC whose config exists and whose mini icon is not NPC_Null.
    /// The NPC's display name becomes the label text.
    /// </summary>
    private void FillMod_NPC()
    {
        List<MapElement.NpcStubData> mapNpcStubs = m_mapObjs.mapNpcStubs;
        if (mapNpcStubs != null)
        {
            for (int i = 0; i < mapNpcStubs.Count; ++i)
            {
                MapElement.NpcStubData curNpcStub = mapNpcStubs[i];
                Database.Cfgnpc dest_npc = Database.Cfgnpc.Get(curNpcStub.m_id);
				if (dest_npc != null)
				{
					string appendMsg = "Sign_NPC";
					if (dest_npc.ncp_miniicon != (int)NPCType.NPC_Null)
					{
						ms_npcType_picName.TryGetValue(dest_npc.ncp_miniicon, out appendMsg);
                        if (appendMsg == null)
                            appendMsg = "Sign_NPC";
						m_npcInfoList.Add(CreateModInfo((ulong)dest_npc.id, dest_npc.name, curNpcStub.m_pos, appendMsg));
					}
				}
            }
        }
    }
    /// <summary>
    /// The trigger name is used as both the name and the note. DrawModsInCurrentMap later draws
    /// teleporters at a fixed width of 50 without labels.
    /// </summary>
    private void FillMod_Trigger()
    {
        List<TriggerData> mapTrigers = m_mapObjs.mapTriggers;
        if(mapTrigers!=null)
        {
            for(int i = 0,ilen = mapTrigers.Count;i<ilen;++i)
            {
                MapElement.TriggerData curTrigger = mapTrigers[i];
                if (curTrigger != null)
                    m_triggerInfoList.Add(CreateModInfo((ulong)curTrigger.m_id, curTrigger.m_name, curTrigger.m_pos, ms_teleportResName, curTrigger.m_name));
            }
        }
    }
    /// <summary>
    /// Uses the config id, not a per-spawn id, so every spawn of the same monster shares an id and
    /// GroupMod can merge nearby spawns into one marker.
    /// </summary>
    private void FillMod_Monster()
    {
        List<MapElement.MonsterStubData> mapMonsters = m_mapObjs.mapMonsterStubs;
        if(mapMonsters != null)
        {
            for (int i = 0; i < mapMonsters.Count; ++i)
            {
                MapElement.MonsterStubData curMonsterStub = mapMonsters[i];
                Database.Cfgmonster dest_monster =  Database.Cfgmonster.GetFromDict(curMonsterStub.m_id);
				if (dest_monster != null)
				{
					if (dest_monster.MonsterType != (int)MonsterType.NPC_Null)
					{
						m_monsterInfoList.Add(CreateModInfo((ulong)dest_monster.ID, dest_monster.ShowName, curMonsterStub.m_pos, ms_monsterType_picName[dest_monster.MonsterType]));
					}
				}
            }
        }
    }

    /// <summary>
    /// Adds a marker for each collectable whose object config exists, with no sprite name, and
    /// named after the config.
    /// </summary>
    private void FillMod_Collection()
    {
        List<MapElement.CollectionData> mapColls = m_mapObjs.mapCollections;
        if (mapColls!=null)
        {
            for (int i=0;i<mapColls.Count;++i)
            {
                MapElement.CollectionData curCol = mapColls[i];
                Database.Cfgobject dest_col = Database.Cfgobject.Get(curCol.m_id);
				if (null != dest_col)
				{
					m_collectionInfoList.Add(CreateModInfo((ulong)dest_col.id, dest_col.name, curCol.m_pos, ""));
				}

            }
        }
    }

    /// <summary>
    /// Same as FillMod_Collection, but reads the map's usable objects.
    /// </summary>
    private void FillMod_UseableObjs()
    {
        List<MapElement.UseableObjData> mapUseObjs = m_mapObjs.mapUseableObjs;
        if (mapUseObjs != null)
        {
            for (int i = 0; i < mapUseObjs.Count; ++i)
            {
                MapElement.UseableObjData curObj = mapUseObjs[i];
                Database.Cfgobject destObj = Database.Cfgobject.Get(curObj.m_id);
                if (null != destObj)
                {
                    m_useObjInfoList.Add(CreateModInfo((ulong)destObj.id, destObj.name, curObj.m_pos, ""));
                }
            }
        }
    }

    /// <summary>
    /// 临时ModInfo清零
    /// </summary>
    /// <param name="tempInfo"></param>
    private void RestTempData(ref List<ModInfo> tempInfo)
    {
        // Recreates a list that GroupMod replaced with null, so the Add calls in the FillMod
        // methods always have a list to write to.
        if (tempInfo == null)
            tempInfo = new List<ModInfo>();
        tempInfo.Clear();
    }
    /// <summary>
    /// 读取某个场次内部的物体信息
    /// </summary>
    /// <param name="mapID"></param>
    /// <returns></returns>
    MapElement.MapInfoData.MapBody LoadSceneMsg(int mapID)
    {
        // All five lists are reset before loading. If the map body fails to load, the lists stay
        // empty instead of keeping the previous map's markers.
        RestTempData(ref m_triggerInfoList);
        RestTempData(ref m_monsterInfoList);
        RestTempData(ref m_collectionInfoList);
        RestTempData(ref m_useObjInfoList);
        RestTempData(ref m_npcInfoList);
        Database.Cfgmapsetting dest_map = Database.Cfgmapsetting.Get(m_currentMapID);
        return MapInfoData.LoadSceneMsg_ForWorldMap(dest_map != null ? dest_map.res2 : string.Empty, null);
    }

    /// <summary>
    /// 初始化大的地图框块 主城和其他支线地图
    /// </summary>
    void FillSceneInfo()
    {
        // SetSceneInfo builds two lists that share indexes: map ids and tile positions. The loop
        // below reads a position by the same index as its id, so both lists must always be added
        // to together.
        SetSceneInfo();
        if (m_allSceneUIDs != null && m_allSceneUIDs.Count > 0)
        {
            int mapId = WorldState.activeScene.mapId;
            for (int i = 0; i < m_allSceneUIDs.Count; i++)
            {
                int ID = m_allSceneUIDs[i];
                Database.Cfgmapsetting dest_mapsetting = Database.Cfgmapsetting.Get(ID);
                if (dest_mapsetting != null)
                {
                    string name = dest_mapsetting.show_name;
                    SceneComponentInfo sceneInfo = new SceneComponentInfo();
                    sceneInfo.mapSetting = dest_mapsetting;
                    sceneInfo.name = string.Format("Scene_{0}", name);
                    sceneInfo.level = dest_mapsetting.playerEnter_MinLevel;
                    // The tile for the map the player is standing in gets the city background, and
                    // every other tile gets the plain one.
                    sceneInfo.resName = (dest_mapsetting.id == mapId) ? ms_mainCityResName : ms_otherCityResName;
                    sceneInfo.pos = m_allSceneAtWorldMapPos[i];
                    sceneInfo.worldMapName = msr_worldMapName;
                    sceneInfo.currentMapName = name;
                    sceneInfo.lightSize = dest_mapsetting.worldMapHighlight;
					sceneInfo.refID = ID;
					{
						PassData_TeleportPermission passData = null;
						// A map with a permission entry marks its tile with the toggle that was
						// computed when the table was built.
						if (ms_canTeleportMapIDs.TryGetValue(dest_mapsetting.id, out passData))
						{
							if(passData != null)
								sceneInfo.specialMark = passData.toggle;
						}
					}
                    m_sceneInfo.Add(sceneInfo);
                }
            }
        }
        //画大地图
        DrawWorldMaps();
    }

    /// <summary>
    /// Lists the tiles for the world map. Entries whose configured position lies beyond the canvas
    /// are skipped, and the others are scaled. For example, with a canvas of 1366 × 768 at scale
    /// 0.8, an entry at (1400, 100) is dropped and one at (400, 300) is placed at (320, 240).
    /// </summary>
    void SetSceneInfo()
    {
        Cfgmapsetting[] mapsettings = Cfgmapsetting.GetAll();
        m_allSceneUIDs = new List<int>();
        m_allSceneAtWorldMapPos = new List<Vector2>();

        for (int i = 0; i < mapsettings.Length; i++)
        {
            Cfgmapsetting setting = mapsettings[i];
            if (setting == null)
                continue;
            if (setting.WorldMapx > ms_worldmap_setting_x || setting.WorldMapy > ms_worldmap_setting_y)
                continue;
            Vector2 vect = new Vector2(setting.WorldMapx * ms_worldmap_scale, setting.WorldMapy * ms_worldmap_scale);

            //对于特殊地图进行处理
            if ((int)(setting.GetMapType()) == (int)Database.TMapType.Map && setting.subtype == 0)	//男主城写死0，暂时取出男主城。
            {
                m_allSceneUIDs.Add(setting.id);
                m_allSceneAtWorldMapPos.Add(vect);
            }
        }
    }
    void SetTitleMapName(string mapName)
    {
        if (m_currentPanelTitleLabel != null)
        {
            m_currentPanelTitleLabel.text = mapName;
        }
    }
    #region 核心迷你混排的函数，包括画模块，画当前地图
    #region 画模块
    /// <summary>
    /// 根据ModInfo画出其他的东西
    /// </summary>
    GameObject MarkModAtMap(GameObject go, ModInfo modInfo, float? resizeX = null, bool drawAppend = false, bool drawPixelOffset = false, int drawingLevel = m_commonModLevel)
    {
        if (go != null)
        {
            GameObject newObj = NGUITools.AddChild(go);
            int objHeightPos = 0;
            if (newObj != null)
            {
                //更改名字
                Transform newTrans = newObj.transform;
                newObj.name = string.Format("Component_{0}", modInfo.name);
                //画图，图下标为0
                Vector2 srcSize = UIHelps.DrawSpriteExpert(newObj, modInfo.resName, setDepth: drawingLevel);
                //调整图片大小
                if (resizeX != null)
                {
                    Vector2 modSize = new Vector2((float)(resizeX), (float)((float)(resizeX) * srcSize.y / srcSize.x));
                    UIHelps.DrawSpriteExpertResize(newObj, modInfo.resName, modSize, setDepth: drawingLevel);
                    srcSize = modSize;
                    if (string.IsNullOrEmpty(modInfo.resName))
                        newObj.gameObject.SetActive(false);
                }
                objHeightPos = (int)srcSize.y / 2;
                //设置场景大地图点
                newTrans.localPosition = new Vector3(modInfo.pos.x, modInfo.pos.y, 0);
                // The direction value goes straight into the z component of the quaternion. A
                // direction of 0 gives no rotation, which is what every caller here passes.
                newTrans.rotation = new Quaternion(0, 0, modInfo.direction, 1);
                if (drawAppend)
                {
                    //画名字
                    if (!string.IsNullOrEmpty(modInfo.name))
                        DrawLabel(newObj, modInfo.name + "_Name", new Vector3(0, -objHeightPos * 1.5f - 10, 0), modInfo.name, 41);
                    //画注释
                    if (!string.IsNullOrEmpty(modInfo.appendMsg))
                    {
                        DrawLabel(newObj, modInfo.name + "_Info", new Vector3(0, objHeightPos, 0), modInfo.appendMsg, 41);
                    }
                }
                //画箭头
                //画自己的箭头
                DrawPlayerDriection(newObj, modInfo, depth: drawingLevel);
                //为了把玩家先画的好看一点，先画脚点
                if (drawPixelOffset)
                {
                    UISprite l_sprite = newTrans.GetComponentInChildren<UISprite>();
                    if (l_sprite != null)
                    {
                        newTrans.localPosition += new Vector3(0, (float)objHeightPos * 0.5f, 0);
                    }
                    else
                    {
                        l_sprite.width = l_sprite.height = 2;
                    }
                }
                return newObj;
            }
        }
        return null;
    }
    /// <summary>
    /// Adds the arrow 20 units to the side of the local player's marker, turned 90 degrees, using a
    /// nested child. UpdateModPosInMap later rotates the outer child to follow the player's facing.
    /// </summary>
    private void DrawPlayerDriection(GameObject m_Obj, ModInfo modInfo, UIAtlas uiAtlas = null, int depth = 0)
    {
        PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
        if (localPlayer != null && m_playerDriction == null)
        {
            if (modInfo.uID == localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
            {
                m_playerDriction = NGUITools.AddChild(m_Obj);
                m_playerDriction.name = "Driction";
                m_playerDriTransform = m_playerDriction.transform;
                m_playerDrictionFather = NGUITools.AddChild(m_playerDriction);
                m_playerDrictionFather.name = "m_Driction";
                m_playerDrictionFather.transform.localPosition = new Vector3(20, 0, 0);
                m_playerDrictionFather.transform.eulerAngles = new Vector3(0, 0, 90);
                m_playerDrictionFather.AddComponent<UISprite>();
                UIHelps.DrawSpriteExpert(m_playerDrictionFather, "Sign_MapDirection", setDepth: depth);
                m_playerDrictionFather.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Clones the label template under go. The world rotation is set to none and the scale to one,
    /// so the text stays upright and unscaled whatever transform the marker has. The depth is
    /// applied only when setDepth is 0 or more.
    /// </summary>
    void DrawLabel(GameObject go, string ObjName, Vector3 labelPos, string labelText, int setDepth = -1)
    {
        if (m_cacheLabel != null && go != null)
        {
            GameObject newLabel = NGUITools.AddChild(go, m_cacheLabel);
            if (newLabel != null)
            {
                Transform labelTrans = newLabel.transform;
                newLabel.name = ObjName;
                labelTrans.localPosition = labelPos;
                labelTrans.localScale = Vector3.one;
                labelTrans.rotation = new Quaternion(0, 0, 0, 1);
                UILabel label = labelTrans.GetComponentInChildren<UILabel>();
                if (label != null)
                {
                    label.text = labelText;
                    if (setDepth >= 0)
                        label.depth = setDepth;
                }
            }
        }
    }
    #endregion
    #region 画当前地图
    /// <summary>
    /// 画当前地图
    /// </summary>
    /// 
    void DrawCurrentMap()
    {
        //异步加载
        if (m_currentMap != null)
        {
            // Loads the texture asynchronously. Markers are drawn only in the callback, once the
            // texture, and so the map's pixel size, is known.
            UIHelps.DrawTexture_Async(m_currentMap, ms_worldAtlasCommonPath + GetMapResName(m_currentMapID), 1, DrawCurrentMap_SyncReadTexture);
        }
    }
    //dynaDraw的同步读取
    void DrawCurrentMap_SyncReadTexture(UnityEngine.Object _texture)
    {
        // If the panel object is gone by the time loading finishes, the texture is released right
        // away so it is not left loaded without an owner.
        if (m_currentMap == null)
        {
            Texture2D tex = _texture as Texture2D;
            TextureLoader.UnloadTexture(ref tex);
        }
        else
        {
            m_curMapTexture = _texture as UITexture;
            //画底
            DrawCurrentMap_SyncComponent();
        }
    }

    /// <summary>
    /// Scales the texture up, keeping its aspect ratio, until both sides reach the minimum; it
    /// never shrinks. For example, with a 894 × 568 minimum, 600 × 400 uses the larger ratio 1.49
    /// and becomes 894 × 596, and 1000 × 500 uses 1.136 and becomes 1136 × 568. A texture already
    /// large enough on both sides is left unchanged.
    /// </summary>
    public static void SetMapSzie(UITexture map, int maxWidth, int maxHeight)
    {
        if (map != null)
        {
            if (map.width < maxWidth || map.height < maxHeight)
            {
                float x = ((float)maxWidth) / ((float)map.width);
                float y = ((float)maxHeight) / ((float)map.height);
                float scale = x > y ? x : y;
                map.width = (int)(map.width * scale);
                map.height = (int)(map.height * scale);
            }
        }
    }
/// <summary>
/// The texture size must be stored before players and markers are added, because WorldPosToMapPos
/// scales by curMap_x_size and curMap_y_size. After drawing, the view is centred on the player
/// (active map) or on the recorded or middle position (another map), input is hooked up once, and
/// m_mapInited is set for OnUpdate.
/// </summary>
void DrawCurrentMap_SyncComponent()
    {
        if (m_currentMap != null)
        {
            //修改当前地图宽长
            if (m_curMapTexture != null)
            {
                SetMapSzie(m_curMapTexture, mr_maxCurrentMapWindowWidth, mr_maxCurrentMapWindowHeight);
                curMap_x_size = m_curMapTexture.width;
                curMap_y_size = m_curMapTexture.height;
            }

            //更改碰撞盒大小
            BoxCollider l_boxCollider = Common.UnityUtils.RequireComponent<BoxCollider>(m_currentMap);
            if (l_boxCollider != null)
            {
                l_boxCollider.center = Vector3.zero;
                l_boxCollider.size = new Vector3(curMap_x_size, curMap_y_size, 0);
            }
            //画玩家
            GetPlayerInfo();
            //画怪物,npc,传送门
            FillModInfo();
            DrawModsInCurrentMap();

            //根据玩家层级微调整大地图
            if (SameCurrentMap())
            {
                // On the active map, the view is centred on the local player and any route the
                // player is already following is drawn at once, instead of waiting for the next
                // route signal.
                OnClick_Currentmap_Show(rootGameObject);
                PreInitAutoPathWayPoint();
            }
            else if (m_currentMapPanel != null)
            {
                if (!m_forceUnShowPlayer)
                {
                    SetMapPosition(m_epicMissPos);
                }
                else
                {
                    // With players hidden there is nothing to follow, so the scroll view is moved
                    // back to its centre.
                    UIScrollView sView = m_currentMapPanel.GetComponent<UIScrollView>();
                    if (sView != null)
                    {
                        sView.movement = UIScrollView.Movement.Unrestricted;
                        sView.relativePositionOnReset = new Vector2(0.5f, 0.5f);
                        sView.MoveRelative(-m_currentMapPanel.transform.localPosition);
                        sView.SetDragAmount(0, 0, false);
                    }
                }
            }

            if (!m_currentMapBtn_delegated)
            {
                UIHelps.SetUIEventVoidDelegate(m_currentMap, OnClick_Currentmap, true);
                Sig.Map.slot_PlayerMoveToWayPointInfo += InitAutoPathWayPoint;
                NewTeamManager.Instance.OnTeamInfoChanged += OnTeamMemberChanged;
                m_currentMapBtn_delegated = true;
            }

            m_mapInited = true;
        }
    }
    /// <summary>
    /// 当前地图画出mod
    /// </summary>
    void DrawModsInCurrentMap()
    {
        if (m_currentMapMod == null)
            m_currentMapMod = UIHelps.GetGameObject(m_currentMap.transform, "CurrentMap_Mod");
        if (m_currentMapMod != null)
        {
            DoDrawMods(m_monsterInfoList, drawAppend: true, drawingLevel : m_commonModLevel);
            DoDrawMods(m_useObjInfoList, drawingLevel: m_commonModLevel);
            if (m_npcInfoList != null)
            {
                for (int i = 0; i < m_npcInfoList.Count; ++i)
                {
                    ModInfo modInfo = m_npcInfoList[i];
                    int npcDepth = m_commonModLevel;
                    // NPCs with a category-specific sprite are raised one depth level so they stay
                    // visible over generic markers.
                    if (modInfo.resName != ms_npcResName_normal)
                        npcDepth = m_commonModHigherLevel;

                    #region find sys npc
                    if (string.IsNullOrEmpty(modInfo.resName) || modInfo.resName.Contains(ms_npcResName_null))
                    {
                        m_epicMissPos = modInfo.pos;
                    }
                    #endregion
                    #region 特别执行npc绘制，为了处理 - 公会旗帜
                    // These two NPC ids get a sprite from the guild manager's sign list: index 0
                    // for the id the manager reports as owner, index 1 for the other. Their name
                    // is taken from the matching NPC config, and the sprite is fixed at 70 × 70.
                    if (modInfo.id == 30027 || modInfo.id == 30028)
                    {
                        List<byte> l_flagIDs = Guild.GuildManager.Instance.GetT_Oguildsignid();
                        uint flagID = Guild.GuildManager.Instance.GetOwnerBaseNpc;
                        string imageName = modInfo.id == flagID ? l_flagIDs[0].ToString() : l_flagIDs[1].ToString();
                        modInfo.name = modInfo.id == flagID ? Database.Cfgnpc.Get(30027).refname : Database.Cfgnpc.Get(30028).refname;
                        GameObject flagIcon = MarkModAtMap(m_currentMapMod, modInfo, drawAppend:true, drawPixelOffset:true, drawingLevel: npcDepth);
                        UIResourPath.SetAllIcon(ResourceType.Guild, flagIcon.transform.GetComponent<UISprite>(), "ArmySign_"+imageName);
                        flagIcon.transform.GetComponent<UISprite>().width = 70;
                        flagIcon.transform.GetComponent<UISprite>().height = 70;
                        continue;
                    }
                    #endregion

                    MarkModAtMap(m_currentMapMod, modInfo, drawPixelOffset: true, drawingLevel: npcDepth);
                }
            }
            if (m_triggerInfoList != null)
            {
                for (int i = 0; i < m_triggerInfoList.Count; ++i)
                {
                    // Teleporters use the fixed width 50 through MarkModAtMap's aspect-preserving
                    // resize, and get no labels.
                    MarkModAtMap(m_currentMapMod, m_triggerInfoList[i], 50, drawingLevel: m_commonModLevel);
                }
            }
            if (m_playerInfoList != null)
            {
                // Players that already have a marker from SetPlayerModeInfoMark are skipped by the
                // callback, so no marker is created twice.
                m_playerInfoList.ForEach(action_PlayerListForEachFunc_MarkModAtMap);
            }
        }
    }

    void PlayerListForEachFunc_MarkModAtMap(ulong _roleID, ModInfo _playerInfo)
    {
		if (_playerInfo.rootObj == null)
            _playerInfo.rootObj = MarkModAtMap(m_currentMapMod, _playerInfo, drawAppend: true, drawingLevel: m_commonModLevel);
    }

    /// <summary>
    /// Draws a list of markers with shared options. Entries with id 11003 are skipped. Entries with
    /// ids 11000 to 11002 get labels when the active map is 7002, and the text of the UILabel on
    /// the marker's first child is replaced with the guild manager's string for that id.
    /// </summary>
    void DoDrawMods(List<ModInfo> tagModList, float? resizeX = null, bool drawAppend = false, bool drawPixelOffset = false, int drawingLevel = m_commonModLevel)
    {
        if (tagModList != null)
        {
            for (int i = 0; i < tagModList.Count; ++i)
            {
                ModInfo curMod = tagModList[i];
                if (curMod.resName.Contains(ms_npcResName_null))
                {
                    m_epicMissPos = curMod.pos;
                }
                if (tagModList[i].id == 11003)
                {
                    continue;
                }

                // 创建出生据点标识
                if (tagModList[i].id >= 11000 && tagModList[i].id <= 11002 && WorldState.activeScene.mapId == 7002)
                {
                    GameObject markObj = MarkModAtMap(m_currentMapMod, curMod, resizeX, drawAppend: true, drawPixelOffset: drawPixelOffset, drawingLevel: drawingLevel);
                    Guild.GuildManager m_instance = Guild.GuildManager.Instance;
                    if (m_instance != null)
                    {
                        markObj.transform.GetChild(0).GetComponent<UILabel>().text = m_instance.GetMapStringById((uint)tagModList[i].id);
                    }
                    continue;
                }

                MarkModAtMap(m_currentMapMod, curMod, resizeX, drawAppend: drawAppend, drawPixelOffset: drawPixelOffset, drawingLevel: drawingLevel);
            }
        }
    }
    #endregion
    #endregion

    #region 画大地图
    /// <summary>
    /// 画大地图
    /// </summary>
    void DrawWorldMaps()
    {
        if (m_allWorldMapNames != null)
        {
            if (m_worldMap != null)
            {
                UIGrid l_worldMapGrid = UnityUtils.RequireComponent<UIGrid>(m_worldMap);
                if (l_worldMapGrid != null)
                {
                    //设定大地图，多张地图像素设定
                    l_worldMapGrid.maxPerLine = 0;
                    l_worldMapGrid.cellWidth = mr_maxMapWindowWidth;
                    l_worldMapGrid.cellHeight = mr_maxMapWindowHeight;

                    if (m_worldMapComponent != null)
                    {
                        GameObject m_mapSpriteObj = UIHelps.GetGameObject(m_worldMapComponent.transform, "MapSprite");
                        if (m_mapSpriteObj != null)
                        {
                            UIHelps.DrawTexture_Async(m_mapSpriteObj, ms_worldAtlasCommonPath + msr_worldMapName, 1, delegate(UnityEngine.Object _texture)
                            {
                                if (m_worldMap != null)
                                {
                                    m_worldMapTexture = _texture as UITexture;
                                    DrawWorldMaps_SyncComponent(msr_worldMapName);
                                }
                            });
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sizes the world-map widget and texture to the canvas times the scale. For example, 1366 ×
    /// 768 at scale 0.75 gives 1024 × 576. The collider is then matched to the widget so the whole
    /// map can be dragged, and the tiles are added under a new SceneComponent child.
    /// </summary>
    void DrawWorldMaps_SyncComponent(string worldMapNameStr)
    {
        if (m_worldMap != null && m_worldMapComponent != null)
        {
            if (m_worldMapTexture != null)
            {
                
                UIWidget l_widget = UnityUtils.RequireComponent<UIWidget>(m_worldMapComponent);
                if (l_widget != null)
                {
                    int _tempWidth = (int)(ms_worldmap_setting_x * ms_worldmap_scale);
                    int _tempHeight = (int)(ms_worldmap_setting_y * ms_worldmap_scale);
                    l_widget.autoResizeBoxCollider = true;
                    l_widget.width = (int)_tempWidth;
                    l_widget.height = (int)_tempHeight;
                    m_worldMapTexture.width = _tempWidth;
                    m_worldMapTexture.height = _tempHeight;
                    Common.CommonHelper.UIHelps.AdjustColliderToMatch(m_worldMapComponent);
                }
            }
            GameObject newObj = NGUITools.AddChild(m_worldMapComponent);
            if (newObj != null)
            {
                //设置名字
                newObj.name = "SceneComponent";
                DrawSceneComponent(worldMapNameStr, newObj);
            }
        }
    }
    /// <summary>
    /// 画支线传送点
    /// </summary>
    /// <param name="mapName"></param>
    /// <param name="targetMap"></param>
    void DrawSceneComponent(string mapName, GameObject targetMap)
    {
        List<SceneComponentInfo> tagInfo = m_sceneInfo;
        if ((tagInfo != null && tagInfo.Count > 0) && (m_cacheSceneComponent!= null && m_otherSceneComponent!=null))
        {
            _sceneComponentDepth = 10;
            for (int i = 0; i < tagInfo.Count; ++i)
            {
                SceneComponentInfo sceneInfo = tagInfo[i];
                if (sceneInfo != null)
                {
                    bool isCurrentMap = (sceneInfo.mapSetting.id == WorldState.activeScene.mapId);
                    GameObject newObj = NGUITools.AddChild(targetMap, isCurrentMap ? m_cacheSceneComponent : m_otherSceneComponent);
                    if (newObj != null)
                    {
                        UIWidget sceneWidget = newObj.GetComponent<UIWidget>();
                        if (sceneWidget != null)
                        {
                            sceneWidget.depth = _sceneComponentDepth++;
                        }
                        newObj.name = string.Format("Scene_{0}", sceneInfo.mapSetting.id);

                        Transform newTrans = newObj.transform;
                        newTrans.localPosition = new Vector3(sceneInfo.pos.x, sceneInfo.pos.y, 0);
                        //画场景地图
                        PassData pass = new PassData();
                        pass.strData = sceneInfo.currentMapName;
                        pass.unityObj = newObj;
                        pass.mapSetting = sceneInfo.mapSetting;
                        UICustomDataHolder.Get(newObj).data = pass;
                        UIHelps.SetUIEventVoidDelegate(newObj, OnClick_SceneComponent_ShowTagMap, false);
                        UIResourPath.SetAllSprite(ResourceType.Public, UIHelps.GetComponentInChild<UISprite>(newObj, "Bg"), sceneInfo.resName);

                        //画场景名
                        newObj.transform.FindChild("SceneName/NameInfo").GetComponent<UILabel>().text = GetMapNameByID(sceneInfo.refID);
                        //画等级
                        newObj.transform.FindChild("SceneLevel/LevelInfo").GetComponent<UILabel>().text = sceneInfo.level.ToString();
                        //画传送光芒
                        UITexture glow = newObj.transform.FindChild("Light").GetComponent<UITexture>();
                        // lightSize must have at least two entries, for width and height.
                        glow.width = sceneInfo.lightSize[0];
                        glow.height = sceneInfo.lightSize[1];
                        if (isCurrentMap)
                        {
                            DrawLightMiniMap(string.Format("Textures/UI/Highlight_{0}", sceneInfo.mapSetting.name), glow);
                        }
                        //强行绑定dragscrollview
                        UIDragScrollView dragScrollView = UnityUtils.RequireComponent<UIDragScrollView>(newObj);
                        if (dragScrollView != null && m_mapPanel != null)
                        {
                            dragScrollView.scrollView = m_mapPanel.GetComponent<UIScrollView>();
                        }
                        if (sceneInfo.mapSetting != null && m_sceneList != null)
                        {
                            // Dictionary.Add throws if a map id is added twice, so each map may
                            // have only one tile per instance.
                            m_sceneList.Add(sceneInfo.mapSetting.id, newObj);
                        }
                        sceneInfo.rootObj = newObj;
                    }
                }
            }
            //此时有标记的传送点
            SceneComponent_ShowTagMap(WorldState.activeScene.mapId);
        }
        SetTeleportCoolDownUIRepresentation();
    }
    void DrawLightMiniMap(string path,UITexture texObj)
    {
        // Keeps the highlight texture only if the scene is still alive when loading finishes. It
        // is then added to m_dynaUsedTextures and assigned to the tile; otherwise it is unloaded
        // at once.
        TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object _tex)
        {
            Texture2D tex = _tex as Texture2D;
            if (tex != null)
            {
                if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                {
                    m_dynaUsedTextures.Add(tex);

                    if (texObj != null)
                    {
                        texObj.mainTexture = tex;
                    }
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
            }
        }, 0);
    }

    #endregion

    #region 动态函数
    /// <summary>
    /// Runs every frame once the map is ready. Player markers move every frame. In instance and
    /// phase maps, live monsters are re-scanned on the 0.1 s clock: tracked codes still present are
    /// moved and removed from the scratch lists, tracked codes no longer present have their markers
    /// destroyed, and monsters left in the list are new and get markers. For example, tracked {A,
    /// B} against live {B, C} moves B, removes A and adds C.
    /// </summary>
    void UpdateModPosInMap()
    {
        float deltaTime = Time.deltaTime;
        if (m_playerInfoList != null)
        {
            tempMainScene = GetMainScene();
            m_playerInfoList.ForEach(action_PlayerListForEachFunc_UpdateModPosInMap);
            tempMainScene = null;
        }
        if (m_isInInstance || m_isInPhase)
        {
            if (m_monsterTracetimer != null && m_monsterTracetimer.TimesUp(deltaTime))
            {
                PelnoTra.Scene curScene = GetMainScene();
                if (curScene != null)
                {
                    monsters = curScene.FindAll<PelnoTra.Monster>();
                    if (monsters!=null && monsters.Count>0)
                    {
                        mIDs.Clear();
                        for (int i = 0,ilen = monsters.Count; i < ilen;i ++)
                        {
                            mIDs.Add(monsters[i].code);
                        }
                        m_monsterMovableList.ForEach(action_MonsterMovableListForEachFunc_UpdatePosDeleteNonExists);
                        m_monsterMovableList.Trim();
                        monsters.ForEach(action_MonsterListForEachFunc_InitMobInMap);
                        monsters = null;
                    }
                    else
                    {
                        // No live monsters at all, so every tracked marker is destroyed and the
                        // table is emptied.
                        if (m_monsterMovableList != null)
                        {
                            m_monsterMovableList.ForEach(action_MonsterMovableListForEachFunc_DeleteMobInMap);
                            m_monsterMovableList.Clear();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Seconds since the last saved teleport. If the server clock reads earlier than the saved
    /// time, the result is clamped to 0 so the unsigned subtraction cannot wrap around.
    /// </summary>
    private uint GetTeleportCoolDownSecond()
    {
        uint lastTeleportTime = GameSettingData.Instance.GetLastTeleportTime();
        uint serverTime = GameSettingData.Instance.GetCurrentServerTime();
        if (serverTime >= lastTeleportTime)
            return serverTime - lastTeleportTime;
        else
            return 0;
    }
    /// <summary>
    /// Remaining seconds are the cooldown minus elapsed time, with a floor of 0. For example, a 60
    /// s cooldown with 45 s elapsed leaves 15: the sprite turns grey, the collider is disabled and
    /// the label reads caption(15s). At 0 remaining the sprite turns white, clicks are enabled
    /// again and the plain caption returns.
    /// </summary>
    private void SetTeleportCoolDownUIRepresentation()
    {
        if (m_teleportBtnUIs != null)
        {
            if (m_teleportBtnUIs.uiWidgets != null)
            {
                int cnt = m_teleportBtnUIs.uiWidgets.Count;
                if (cnt >= 1)
                {
                    uint alreadySeconds = GetTeleportCoolDownSecond();
                    uint needSeconds = (uint)teleportCD;
                    uint valueSeconds = 0;
                    if (needSeconds > alreadySeconds)
                        valueSeconds = needSeconds - alreadySeconds;
                    UISprite teleportCoolDownSprite = m_teleportBtnUIs.uiWidgets[0] as UISprite;
                    if (teleportCoolDownSprite != null)
                    {
                        teleportCoolDownSprite.fillAmount = 1.0f;
                        teleportCoolDownSprite.color = (valueSeconds <= 0) ? Color.white : Color.gray;
						if (m_teleportBtn != null)
						{
							BoxCollider collider = m_teleportBtn.GetComponent<BoxCollider>();
							if (collider != null)
							{
								collider.enabled = (valueSeconds <= 0);
							}
						}
                    }
                    if (cnt >= 2)
                    {
                        UILabel teleportCoolDownLabel = m_teleportBtnUIs.uiWidgets[1] as UILabel;
                        if (teleportCoolDownLabel != null)
                        {
                            teleportCoolDownLabel.text = (valueSeconds > 0) ? string.Format("{0}({1}s)", teleportStr, valueSeconds.ToString()) : teleportStr;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves one player marker to its entity's current position and raises it by 30% of the sprite
    /// height. Members with no visible entity keep the position from the team data. The arrow angle
    /// is 90 minus the player's yaw plus the map yaw: with a map yaw of 0, a player facing 30
    /// degrees gets an arrow at 60 degrees.
    /// </summary>
    void PlayerListForEachFunc_UpdateModPosInMap(ulong _uID, ModInfo _playerInfo)
    {
        if (_playerInfo != null && _playerInfo.rootObj != null && tempMainScene != null)
        {
            PelroTo.Entity entity = tempMainScene.Find<PelroTo.Entity>(_playerInfo.id);
            if (entity != null)
            {
                _playerInfo.pos = WorldPosToMapPos(entity.position);
                if (_playerInfo.rootObj != null)
                {
                    Transform rootTrans = _playerInfo.rootObj.transform;
                    rootTrans.localPosition = new Vector3(_playerInfo.pos.x, _playerInfo.pos.y, 0);
                    UISprite sprite = rootTrans.GetComponent<UISprite>();
                    if (sprite != null)
                    {
                        rootTrans.localPosition += new Vector3(0, sprite.height * 0.3f, 0);
                        if (m_playerDriTransform != null && m_playerDriTransform.parent == rootTrans)
                        {
                            Quaternion yawRot = Quaternion.AngleAxis(-camera_domain_curYaw, Vector3.up);
                            m_playerDriTransform.eulerAngles = new Vector3(0, 0, 90f - (entity.transform.eulerAngles.y + yawRot.eulerAngles.y));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A match removes the entry from mIDs and monsters at the same index, so the monsters still in
    /// the list after the pass are exactly those without a marker. An unmatched marker object is
    /// destroyed, and its table entry is left for Trim.
    /// </summary>
    void MonsterMovableListForEachFunc_UpdatePosDeleteNonExists(ulong _id, GameObject _obj)
    {
        int index = mIDs == null ? -1 : mIDs.IndexOf(_id);
        if (index > -1)
        {
            curMonster = monsters[index];
            if (curMonster != null && _obj != null)
            {
                _obj.transform.localPosition = WorldPosToMapPos(curMonster.position);
            }
            mIDs.RemoveAt(index);
            monsters.RemoveAt(index);
            curMonster = null;
            return;
        }
        GameObject markObj = null;
        if (m_monsterMovableList.TryGetValue(_id, out markObj) && markObj != null)
        {
            GameObject.Destroy(markObj);
        }
    }

    void MonsterMovableListForEachFunc_DeleteMobInMap(ulong _id, GameObject _obj)
    {
        if (_obj != null)
            GameObject.Destroy(_obj);
    }

    /// <summary>
    /// Creates a marker for a monster that appeared since the last scan, with the same rules as the
    /// initial fill in FillModInfo: unknown and NPC_Null types are skipped.
    /// </summary>
    void MonsterListForEachFunc_InitMobInMap(PelnoTra.Monster _curMonster)
    {
        if (_curMonster != null)
        {
            Database.Cfgmonster dest_monster = Database.Cfgmonster.GetFromDict(_curMonster.id);
            if (dest_monster == null || dest_monster.MonsterType == (int)MonsterType.NPC_Null)
                return;
            GameObject markObj = MarkModAtMap(m_currentMapMod, CreateModInfo(_curMonster.code, dest_monster.ShowName, _curMonster.position, ms_monsterType_picName[dest_monster.MonsterType]), drawingLevel: m_commonModLowerLevel);
            if (markObj != null)
            {
                m_monsterMovableList.Add(_curMonster.code, markObj);
            }
        }
    }

    void MonsterMovableListForEachFunc_DestroyMobInMap(ulong _id, GameObject _Obj)
    {
        if (_Obj != null)
            GameObject.Destroy(_Obj);
    }

    /// <summary>
    /// Finds the marker whose entity code matches the local player's code and stores it in myObj
    /// for RepositionCurrentMapForMe.
    /// </summary>
    void PlayerListForEachFunc_ResetObjReference(ulong _uID, ModInfo _playerInfo)
    {
        if (_playerInfo != null && _playerInfo.id == myCode)
            myObj = _playerInfo.rootObj;
    }

    /// <summary>
    /// Creates a player marker if it does not exist yet, moves it to the live entity when one is
    /// found, and colours the name: remote players and members with no entity get the team colour,
    /// and the local player gets the own colour.
    /// </summary>
    void PlayerListForEachFunc_SetPlayerModeInfoMark(ulong _roleID, ModInfo _playerInfo)
    {
        if (_playerInfo != null && tempMainScene != null)
        {
            if (_playerInfo.rootObj == null)
                _playerInfo.rootObj = MarkModAtMap(m_currentMapMod, _playerInfo, drawAppend: true, drawingLevel: m_commonModLevel);
            PelroTo.Entity entity = tempMainScene.Find<PelroTo.Entity>(_playerInfo.id);
            if (entity != null)
                _playerInfo.pos = WorldPosToMapPos(entity.position);
            if (_playerInfo.rootObj != null)
            {
                Transform rootTrans = _playerInfo.rootObj.transform;
                rootTrans.localPosition = new Vector3(_playerInfo.pos.x, _playerInfo.pos.y, 0);
                UISprite sprite = rootTrans.GetComponent<UISprite>();
                if (sprite != null)
                {
                    rootTrans.localPosition += new Vector3(0, sprite.height * 0.3f, 0);
                    UILabel nameLabel = rootTrans.GetComponentInChildren<UILabel>();
                    if (nameLabel != null)
                    {
                        //不在视野内或其他玩家用队友颜色
                        nameLabel.color = (entity == null || entity is PelnoTra.RemotePlayer) ? ms_otherPlayerNameColor : ms_myNameColor;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys the marker object. ClearPlayerList then empties the table itself.
    /// </summary>
    void PlayerListForEachFunc_ClearPlayerList(ulong _roleID, ModInfo _playerInfo)
    {
        if (_playerInfo != null)
            _playerInfo.UnLoad();
    }

    /// <summary>
    /// Each action_ property below creates its delegate once and then returns that same instance,
    /// so the ForEach calls in the frame loop do not allocate.
    /// </summary>
    System.Action<ulong, GameObject> action_MonsterMovableListForEachFunc_DeleteMobInMap
    {
        get
        {
            if (_action_MonsterMovableListForEachFunc_DeleteMobInMap == null)
                _action_MonsterMovableListForEachFunc_DeleteMobInMap = MonsterMovableListForEachFunc_DeleteMobInMap;
            return _action_MonsterMovableListForEachFunc_DeleteMobInMap;
        }
    }
    System.Action<ulong, ModInfo> action_PlayerListForEachFunc_ResetObjReference
    {
        get
        {
            if (_action_PlayerListForEachFunc_ResetObjReference == null)
                _action_PlayerListForEachFunc_ResetObjReference = PlayerListForEachFunc_ResetObjReference;
            return _action_PlayerListForEachFunc_ResetObjReference;
        }
    }
    System.Action<ulong, ModInfo> action_PlayerListForEachFunc_UpdateModPosInMap
    {
        get
        {
            if (_action_PlayerListForEachFunc_UpdateModPosInMap == null)
                _action_PlayerListForEachFunc_UpdateModPosInMap = PlayerListForEachFunc_UpdateModPosInMap;
            return _action_PlayerListForEachFunc_UpdateModPosInMap;
        }
    }
    System.Action<ulong, GameObject> action_MonsterMovableListForEachFunc_UpdatePosDeleteNonExists
    {
        get
        {
            if (_action_MonsterMovableListForEachFunc_UpdatePosDeleteNonExists == null)
                _action_MonsterMovableListForEachFunc_UpdatePosDeleteNonExists = MonsterMovableListForEachFunc_UpdatePosDeleteNonExists;
            return _action_MonsterMovableListForEachFunc_UpdatePosDeleteNonExists;
        }
    }
    System.Action<PelnoTra.Monster> action_MonsterListForEachFunc_InitMobInMap
    {
        get
        {
            if (_action_MonsterListForEachFunc_InitMobInMap == null)
                _action_MonsterListForEachFunc_InitMobInMap = MonsterListForEachFunc_InitMobInMap;
            return _action_MonsterListForEachFunc_InitMobInMap;
        }
    }
    System.Action<ulong, ModInfo> action_PlayerListForEachFunc_SetPlayerModeInfoMark
    {
        get
        {
            if (_action_PlayerListForEachFunc_SetPlayerModeInfoMark == null)
                _action_PlayerListForEachFunc_SetPlayerModeInfoMark = PlayerListForEachFunc_SetPlayerModeInfoMark;
            return _action_PlayerListForEachFunc_SetPlayerModeInfoMark;
        }
    }
    System.Action<ulong, ModInfo> action_PlayerListForEachFunc_ClearPlayerList
    {
        get
        {
            if (_action_PlayerListForEachFunc_ClearPlayerList == null)
                _action_PlayerListForEachFunc_ClearPlayerList = PlayerListForEachFunc_ClearPlayerList;
            return _action_PlayerListForEachFunc_ClearPlayerList;
        }
    }
    System.Action<ulong, ModInfo> action_PlayerListForEachFunc_MarkModAtMap
    {
        get
        {
            if (_action_PlayerListForEachFunc_MarkModAtMap == null)
                _action_PlayerListForEachFunc_MarkModAtMap = PlayerListForEachFunc_MarkModAtMap;
            return _action_PlayerListForEachFunc_MarkModAtMap;
        }
    }
    System.Action<ulong, GameObject> action_MonsterMovableListForEachFunc_DestroyMobInMap
    {
        get
        {
            if (_action_MonsterMovableListForEachFunc_DestroyMobInMap == null)
                _action_MonsterMovableListForEachFunc_DestroyMobInMap = MonsterMovableListForEachFunc_DestroyMobInMap;
            return _action_MonsterMovableListForEachFunc_DestroyMobInMap;
        }
    }
    #endregion
    #region button按键事件处理
    void OnClick_Close_Btn(GameObject go)
    {
        Common.UIManager.Instance.CloseScene(this);
    }

    void OnClick_Information_Btn(GameObject go)
    {
    }

    /// <summary>
    /// Recentres on the local player, then makes sure the panel shows the map the player is on. If
    /// the active map differs from the shown one, the panel is rebuilt for the active map;
    /// otherwise only the title and PK label are refreshed. The teleport button is updated in both
    /// cases.
    /// </summary>
    void OnClick_Currentmap_Show(GameObject go)
    {
        if (ms_buttonCanUse && m_isWorldMap)
        {
            m_isWorldMap = false;
            m_currentMap.transform.position = Vector3.zero;
        }
        //顶部标题栏
        if (!m_isWorldMap)
        {
            CheckPopShow();
        }
        RepositionCurrentMapForMe();
        if (m_currentMap != null)
        {
            m_currentMap.transform.localPosition = Vector3.zero;
        }
        PelnoTra.Scene mainScene = GetMainScene();
        if (mainScene != null && mainScene.mapId != m_currentMapID)
        {
            m_isWorldMap = false;
            ClearCurrentMapNode();
            m_forceUnShowPlayer = false;
            FillCurrentMapInfo(mainScene.mapId);
        }
        else
        {
            //重画标签
            SetTitleMapName(GetMapNameByID(m_currentMapID));
            ShwoPKMode_CurrentMap();
        }
        CheckTeleportBtnShow(m_currentMapID);
    }

    /// <summary>
    /// Converts a tap on the current map into a move order. The panel centre in screen pixels is
    /// the panel and offset position divided by the scale, plus half the screen. The tap offset
    /// from it, multiplied by the scale, is a map position. For example, at scale 1 on a 1366 × 768
    /// screen with the panel at (-100, 0), a tap at (683, 484) gives (100, 100). Taps count only on
    /// the active map and only where terrain height can be found.
    /// </summary>
    void OnClick_Currentmap(GameObject go)
    {
        m_uiScale = UIHelps.activeScale;
        Vector2 touchPos = new Vector2((float)UICamera.currentTouch.pos.x, (float)UICamera.currentTouch.pos.y);
        if (m_autoPath && m_currentMapPanel != null)
        {
            Vector2 curMapCPoint = new Vector2((m_currentMapPanel.transform.localPosition.x + m_currentMapOffset.localPosition.x) / m_uiScale + ScreenTool.width / 2, (m_currentMapPanel.transform.localPosition.y + m_currentMapOffset.localPosition.y) / m_uiScale + ScreenTool.height / 2);
            Vector2 mapPos = (touchPos - curMapCPoint)*m_uiScale;
            Vector3 wPos = MapPosToWorldPos(mapPos);
            if (SameCurrentMap() && PelroTo.BaseScene.GetHeightOnTerrain(wPos.x, wPos.z, out wPos.y))
            {
                PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
                if (localPlayer != null)
                {
                    // Asks to mount up when the target is farther than the configured minimum
                    // distance. The existing commands are then erased and replaced by a single
                    // move-to, and the current task's route data is dropped so the task does not
                    // take over movement.
                    if (Vector2.Distance(localPlayer.transform.localPosition, wPos) > MountDatas.datas.GetMinDistanceForMountUp())
                        localPlayer.RequsetMountUpEquiped();
                    var lpc = localPlayer.actionCmdController as PelnoTra.PlayerController;
                    if (lpc != null)
                    {
                        var bb = lpc.blackboard;
                        if (bb != null)
                        {
                            bb.EraseAll();
                            bb.Write_MoveTo(wPos);
                            bb.TerminateLockedPos();

                            //任务的寻路事件结束
                            TaskManager.GetInstance().ClearTaskRunningData();
                        }
                    }
                }
            }
        }
    }
    #region 场景标识触发响应函数
    /// <summary>
    /// Reads the map config stored on the tile. It then shows that map, updates the teleport button
    /// for it and asks the server for its line list.
    /// </summary>
    void OnClick_SceneComponent_ShowTagMap(GameObject sender)
    {
        PassData pass = UICustomDataHolder.Get(sender).data as PassData;
        if (pass != null && pass.mapSetting != null)
        {
            TeleportFunc_ShowTargetMap(pass.mapSetting.id);
            CheckTeleportBtnShow(pass.mapSetting.id);
			RequestCurrentMapLine(pass.mapSetting.id);
        }
    }
    void SceneComponent_ShowTagMap(int mapId)
    {
        TeleportFunc_ShowTargetMap(mapId);
        CheckTeleportBtnShow(mapId);
        RequestCurrentMapLine(mapId);
    }

	/// <summary>
	/// The map id is cast to ushort, so only ids up to 65535 are sent unchanged. The reply is
	/// handled by ShowCurrentMapLine.
	/// </summary>
	public static void RequestCurrentMapLine(int mapId)
	{
		U2GS_RequestMapLineList sendMsg = new U2GS_RequestMapLineList();
		sendMsg.m_mapID = (ushort)mapId;
		Networker.Instance.SendMessage(sendMsg);
	}

	/// <summary>
	/// Remaining line-change cooldown is the player property minus the current time. The minutes
	/// are computed with integer division before rounding: 150 s shows 2 minutes and 119 s shows 1.
	/// Under 60 s the prompt shows seconds instead. With no cooldown the request is still refused
	/// during combat, and silently refused while dead.
	/// </summary>
	void RequestChangeLine(int mapId, uint lineId)
	{
		long time = PelnoTra.LPersistentData.localPlayer.props.GetBaseProp<int>(RolebaseAttribute.PriProp_ChangeLineCD) - (long)GameTime.GetCurTime;
		PelnoTra.Scene s = GetMainScene();
		if (time > 0)
		{
			if (time >= 60)//剩余时间大于等于1分钟提示x分钟后可切线
			{
				int minute = Mathf.RoundToInt(time / 60);
				SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.changeChannel_strings_4), minute.ToString()), null, null);
			}
			else//提示x秒后可切线
			{
				SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.changeChannel_strings_5), time.ToString()), null, null);
			}
		}
		else
		{
			if (s != null)
			{
				PelnoTra.LocalPlayer p = WorldState.activeScene.GetLocalPlayer();
				if (p != null)
				{
					if (p.props != null)
					{
						if (p.props.IsInCombatState())
						{
							SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.changeChannel_strings_1), null, null);
							return;
						}
					}
					if (p.IsDead())
					{
						return;
					}

					U2GS_RequestEnterMapLine reqMsg = new U2GS_RequestEnterMapLine();
					reqMsg.m_lineID = lineId;
					reqMsg.m_mapID = (ushort)mapId;
					Networker.Instance.SendMessage(reqMsg);
				}
			}
		}
	}

	/// <summary>
	/// Fills the line list only for the active map; any other reply hides every row. Lines are
	/// sorted by id, existing rows are reused before new ones are cloned, and extra rows are
	/// hidden. Each row's click handler captures that loop iteration's line, but reads
	/// m_currentMapID at click time.
	/// </summary>
	public void ShowCurrentMapLine(GS2U_MapLineList msg)
	{

		if (msg.m_lineList != null && msg.m_mapID == WorldState.activeScene.mapId)
		{
			msg.m_lineList.Sort(((_a, _b) => { return _a.m_lineID > _b.m_lineID ? 1 : -1; }));
			for (int i = 0; i < msg.m_lineList.Count; i++)
			{
				//创建线控件
				MapLineInfo lineInfo = msg.m_lineList[i];
				if (lineInfo != null)
				{
					GameObject currlineGO;

					Cfgmapsetting map = Cfgmapsetting.Get(m_currentMapID);
					if (i + 1 > m_popUpBtnGrid.transform.childCount)
					{
						currlineGO = NGUITools.AddChild(m_popUpBtnGrid.gameObject, m_popUpBtn);
					}
					else
					{
						currlineGO = m_popUpBtnGrid.transform.GetChild(i).gameObject;
					}
					currlineGO.SetActive(true);
					UISprite chatState = currlineGO.transform.FindChild("Chatstate").GetComponent<UISprite>();
					GameObject select = currlineGO.transform.FindChild("Select").gameObject;
					UILabel lineLabel = currlineGO.transform.FindChild("Chatlabel").GetComponent<UILabel>();
					int currCount = lineInfo.m_number;
					// Load rules with maxnum 100: the 80% mark is ceil(80) = 80. So 79 players
					// shows fluent, 85 shows crowded, and 100 or more shows full.
					int Count80 = currCount - (int)System.Math.Ceiling(map.maxnum * 0.8f);
					int max = currCount - map.maxnum;
					if (Count80 < 0) //人数小于80%，流畅
					{
						UIResourPath.SetAllSprite(ResourceType.Public, chatState, "Server_Fluent");
					}
					else if (Count80 >= 0 && max < 0)   //人数大于80%，小于最大值，拥挤
					{
						UIResourPath.SetAllSprite(ResourceType.Public, chatState, "Server_Crow");
					}
					else   //人数大于最大值，爆满
					{
						UIResourPath.SetAllSprite(ResourceType.Public, chatState, "Server_Full");
					}

					select.SetActive(lineInfo.m_inStates == 1);
					lineLabel.text = string.Format(TextManager.GetText_S(TextDef.map_changeChannel), lineInfo.m_lineID.ToString());
					UIEventListener.Get(currlineGO).onClick = (_go) =>
					{
						RequestChangeLine(m_currentMapID, lineInfo.m_lineID);
					};
				}
			}
			if (m_popUpBtnGrid.transform.childCount > msg.m_lineList.Count)
			{
				for (int i = msg.m_lineList.Count; i < m_popUpBtnGrid.transform.childCount; i++)
				{
					m_popUpBtnGrid.transform.GetChild(i).gameObject.SetActive(false);
				}
			}
			m_popUpBtnGrid.Reposition();
		}
		else
		{
			for (int i = 0; i < m_popUpBtnGrid.transform.childCount; i++)
			{
				m_popUpBtnGrid.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
    }
    #endregion
    /// <summary>
    /// 试图传送的函数
    /// </summary>
    /// <param name="tagMapID"></param>
    void TeleportFunc(int tagMapID)
    {
        Database.Cfgmapsetting destMap = Database.Cfgmapsetting.Get(tagMapID);
        if(destMap != null)
		{
			if (ResourcePatch.CheckSceneAssetFile(destMap.id, destMap.GetLevelName()))
			{
				if (!SameCurrentMap())
				{
					if (CheckTeleportConveryEnable(destMap.id))
					{
						ButtonInformation confirmButtonInfo = new ButtonInformation();
						ButtonInformation cancelButtonInfo = new ButtonInformation();
						UIHelps.ShowConfirmMessageBox(ref confirmButtonInfo, TextManager.GetText_S(TextDef.C_4), (_go) =>
						{
							m_teleportRequestingMark = true;
							PelnoTra.Scene curScene = GetMainScene();
							if (curScene != null)
							{
								if (curScene.isTeleportCDing)
								{
									m_teleportRequestingMark = false;
									return;
								}
							}
							TeleportToMap(Database.Cfgmapsetting.Get(destMap.id));
						}, ref cancelButtonInfo, TextManager.GetText_S(TextDef.D_4), (_go) =>
						{
							m_teleportRequestingMark = false;
						});
						if (VipManager.Instance.VipLevel < 1)
						{
							SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, string.Format(TextManager.GetText_S(TextDef.map_teleport_interval), (float.Parse((teleportCD / 60.0f).ToString("#0.0")))), confirmButtonInfo, cancelButtonInfo);
						}
						else
						{
							SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.map_teleport_teleConfirm), confirmButtonInfo, cancelButtonInfo);
						}
					}
				}
				else
				{
					SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.map_teleport_tip1), null, null);
				}
			}
		}
    }
    /// <summary>
    /// Rebuilds the panel for the chosen map and plays the open animation. Player markers are
    /// hidden when that map is not the active one, and in that case the scroll view is also reset,
    /// since there is no player to centre on.
    /// </summary>
    public void TeleportFunc_ShowTargetMap(int tagMapID)
    {
        PelnoTra.Scene mainScene = GetMainScene();
        if (mainScene != null)
        {
            m_isWorldMap = false;
            ClearCurrentMapNode();
            m_forceUnShowPlayer = tagMapID != mainScene.mapId;
            m_panelTweenScale.PlayForward();
            FillCurrentMapInfo(tagMapID);
            if (!SameCurrentMap())
            {
                m_currentMapPanel.GetComponent<UIScrollView>().ResetPosition();
            }
        }
    }

    /// <summary>
    /// 传送到目标地图
    /// </summary>
    public void TeleportToMap(Database.Cfgmapsetting mapsetting, string wayPointName = null)
    {
        if (mapsetting != null)
        {
            PelnoTra.Scene mainScene = GetMainScene();
            if (mainScene != null)
            {
                PelnoTra.LocalPlayer p = WorldState.activeScene.GetLocalPlayer();
                if (p != null)
                {
                    if (p.props != null && p.props.IsInCombatState())
                    {
                        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.map_checkChangeMap), null, null);
                        return;
                    }
                    if (p.IsDead())
                        return;
                }
                mainScene.FreezeLocalPlayer(0.1f);
            }
            U2GS_TransferMap transferMsg = new U2GS_TransferMap();
            transferMsg.m_mapId = (uint)mapsetting.id;
            transferMsg.m_waypointName = "StartPoint1";
            Networker.Instance.SendMessage(transferMsg);
        }
    }

    /// <summary>
    /// Blocks teleporting while the active map is one of the listed daily-activity maps. Otherwise
    /// it drops the current task's route data and tries to teleport to the map the panel shows.
    /// </summary>
    void OnClick_Teleport(GameObject go)
    {
        if (WorldState.activeScene != null)
        {
            Database.Cfgmapsetting cfgMapSetting = Cfgmapsetting.Get(WorldState.activeScene.mapId);
            if (cfgMapSetting != null)
            {
                if (Daily.DailyManager.Instance.IsBikeRaceMap(cfgMapSetting) || Daily.DailyManager.Instance.IsGuildBattle(cfgMapSetting) || Daily.DailyManager.Instance.IsGuildSnowmanMap(cfgMapSetting))
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.needforspeedtext13), null, null);
                    return;
                }
            }
        }
        TaskManager.GetInstance().ClearTaskRunningData();

        TeleportFunc(m_currentMapID);
    }

    /// <summary>
    /// The button is shown only for maps with a permission entry that are not the active map.
    /// SetOwnerActive also requires the server-side flag.
    /// </summary>
    public void CheckTeleportBtnShow(int tagMapID)
    {
        bool show = false;
        if (m_teleportBtnUIs != null)
        {
            if (ms_canTeleportMapIDs != null && ms_canTeleportMapIDs.ContainsKey(tagMapID))
            {
                PelnoTra.Scene mainScene = GetMainScene();
                show = mainScene != null && mainScene.mapId != tagMapID;
            }
            m_teleportBtnUIs.SetOwnerActive(show);
        }
    }

    bool CheckPopShow()
    {
        return false;
    }

    #endregion
    #region delegateSensor

    /// <summary>
    /// Static, so the quit-to-login handler is attached once for the whole process. The scene-enter
    /// handlers are attached for each instance and removed in UnInitDelegate.
    /// </summary>
    private static bool ms_delegated = false;
    void InitDelegate()
    {
        Sig.scene.slot_EnterScene += Auto_ClosePanel;
		Sig.mission.slot_EnterPlanesInstance += Auto_ClosePanel;
        if (!ms_delegated)
        {
            ms_delegated = true;
            Game.Sig.scene.slot_QuitToLogin += delegate()
            {
                m_teleportRequestingMark = false;
            };
        }
    }
    void UnInitDelegate()
    {
        Sig.scene.slot_EnterScene -= Auto_ClosePanel;
		Sig.mission.slot_EnterPlanesInstance -= Auto_ClosePanel;
        if (NewTeamManager.Instance != null)
            NewTeamManager.Instance.OnTeamInfoChanged -= OnTeamMemberChanged;
        Sig.Map.slot_PlayerMoveToWayPointInfo -= InitAutoPathWayPoint; 
    }
    #endregion
    #region 委托
    void Auto_ClosePanel(int mapid)
    {
        Auto_ClosePanel();
    }

    /// <summary>
    /// Entering any scene or phase instance closes open message boxes and this panel, so the map
    /// never shows a scene that has been left.
    /// </summary>
    void Auto_ClosePanel()
    {
        MessageBoxManager.Instance.CloseMessageBox();
        Common.CommonHelper.UIHelps.CloseOpenedUIPanel<WorldMap>();
    }

    /// <summary>
    /// Rebuilds all player markers from the new team list. An empty or null list falls back to the
    /// local player alone.
    /// </summary>
    public void OnTeamMemberChanged(List<TeamMemberInfo> teamInfos)
    {
        ClearPlayerList();
        if (teamInfos == null || teamInfos.Count == 0)
        {
            GetMyInfo();
            return;
        }
        for (int i = 0; i < teamInfos.Count; i++)
            InitTeamMember(teamInfos[i]);
        SetPlayerModeInfoMark();
    }

    #endregion
    #region 玩家
    /// <summary>
    /// Builds or updates a player's marker data, reusing an existing entry so its marker object is
    /// kept. The local player uses live entity data. Other members use the team data: their name
    /// gets a line tag when on a different map instance, and their m_x and m_y are treated as world
    /// x and z. Returns null when neither source applies.
    /// </summary>
    ModInfo AddPlayerModeInfo(PelnoTra.Player tagEntity, TeamMemberInfo standByData = null)
    {
        ModInfo playerInfo = null;
        if (tagEntity != null && tagEntity.props != null && tagEntity.IsLocalPlayer())
        {
            ulong roleID = tagEntity.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            m_playerInfoList.TryGetValue(roleID, out playerInfo);
            if (playerInfo == null)
                playerInfo = new ModInfo();
            playerInfo.id = tagEntity.code;
            playerInfo.uID = roleID;
            playerInfo.name = tagEntity.props.GetBaseProp<string>(RolebaseAttribute.Name);
            playerInfo.resName = ms_playerResName;
            playerInfo.direction = 0;
            playerInfo.pos = WorldPosToMapPos(tagEntity.position);
            m_playerInfoList.Add(roleID, playerInfo);
        }
        else if (standByData != null)
        {
            m_playerInfoList.TryGetValue(standByData.m_playerID, out playerInfo);
            if (playerInfo == null)
                playerInfo = new ModInfo();
            playerInfo.id = standByData.m_code;
            playerInfo.uID = standByData.m_playerID;
            string lineMsg = "";
            if (m_worldLine != standByData.m_mapInstanceID)
            {
                lineMsg = "[" + string.Format(TextManager.GetText_S(TextDef.map_changeChannel), standByData.m_mapInstanceID) + "]";
            }
            playerInfo.name = standByData.m_playerName + lineMsg;
            playerInfo.resName = ms_teamMemberResName;
            playerInfo.direction = 0;
            playerInfo.pos = WorldPosToMapPos(new Vector3(standByData.m_x, 0, standByData.m_y));
            m_playerInfoList.Add(standByData.m_playerID, playerInfo);
        }
        return playerInfo;
    }

    /// <summary>
    /// Sets the shared scene reference around the pass, because the callback skips every entry
    /// while it is null.
    /// </summary>
    void SetPlayerModeInfoMark()
    {
        if (m_playerInfoList == null)
            return;
        tempMainScene = GetMainScene();
        m_playerInfoList.ForEach(action_PlayerListForEachFunc_SetPlayerModeInfoMark);
        tempMainScene = null;
    }

    void ClearPlayerList()
    {
        if (m_playerInfoList != null)
        {
            m_playerInfoList.ForEach(action_PlayerListForEachFunc_ClearPlayerList);
            m_playerInfoList.Clear();
        }
    }

    /// <summary>
    /// Only members on the shown map with a non-zero entity code get marker data. Any other
    /// member's existing entry has its marker destroyed and is removed from the list.
    /// </summary>
    void InitTeamMember(TeamMemberInfo newMember)
    {
        if (newMember != null)
        {
            bool inCurrentMap = false;
            if (newMember.m_mapID == m_currentMapID && newMember.m_code != 0)
            {
                inCurrentMap = true;
                PelnoTra.Player player = GameUtil.GetEntityFromWorldState<PelnoTra.Player>(newMember.m_code);
                AddPlayerModeInfo(player, newMember);
            }
            if (!inCurrentMap)
            {
                ModInfo oldInfo = null;
                if (m_playerInfoList.TryGetValue(newMember.m_playerID, out oldInfo))
                {
                    if (oldInfo != null)
                        oldInfo.UnLoad();
                    m_playerInfoList.Remove(newMember.m_playerID);
                }
            }
        }
    }
    #endregion
    #region 自动寻路
    /// <summary>
    /// 自动寻路组件内容
    /// </summary>
    #region 寻路节点列表
    static Common.CommonHelper.Clocks ms_autoPathInfoDeadTimer = null;
    /// <summary>
    /// Height of each route segment sprite. The width is made of whole 23-unit tiles.
    /// </summary>
    static float ms_baseArrowSize = 15.0f;
    class WayPointInfo
    {
        public Vector2 miniMapPos;
        public GameObject miniMapShowObj;

        public void UnLoad()
        {
            if (miniMapShowObj != null)
                UnityEngine.GameObject.Destroy(miniMapShowObj);
        }
    }
    List<WayPointInfo> m_autoPathWayPointsInMiniMap = new List<WayPointInfo>();
    #endregion

    /// <summary>
    /// 初始化小地图寻路
    /// </summary>
    void PreInitAutoPathWayPoint()
    {
        // Clears old arrows first. On the active map it draws the route of the local player's
        // current move-to action. A pooled path list is returned in finally, so it is released
        // even if drawing throws.
        ClearAutoPathWayPointInfo();
        if (SameCurrentMap())
        {
            PelnoTra.LocalPlayer localPlayer = GameUtil.GetLocalPlayer();
            if (localPlayer != null)
            {
                PelnoTra.PlayerController playerMovement = localPlayer.actionCmdController as PelnoTra.PlayerController;
                if (playerMovement != null && playerMovement.imp != null)
                {
                    ActionCmdInstance aci = playerMovement.imp.GetCurrent();
                    if (aci != null)
                    {
                        bool innerTemp = false;
                        List<Vector2> l_wayList = null;
                        try
                        {
                            l_wayList = PelnoTra.NetCmd.GetPathFromMoveToAction(aci.m_cmd, out innerTemp);
                            if (l_wayList != null)
                                DrawLinkedPos(ChangePosFromWorldToMiniMap(l_wayList));
                        }
                        finally
                        {
                            if (l_wayList != null && innerTemp)
                                PelroTo.Path2dPool.sharedInstance.Free(ref l_wayList);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handler for the route signal. It redraws only when the route belongs to the local player and
    /// the panel shows the active map.
    /// </summary>
    void InitAutoPathWayPoint(ulong code, List<Vector2> ptlist)
    {
        if (!SameCurrentMap())
            return;
        PelnoTra.LocalPlayer curPlayer = GameUtil.GetLocalPlayer();
        if (curPlayer != null && curPlayer.code == code)
        {
            ClearAutoPathWayPointInfo();
            DrawLinkedPos(ChangePosFromWorldToMiniMap(ptlist));
        }
    }
    /// <summary>
    /// 将世界坐标集换成小地图坐标集
    /// </summary>
    /// <param name="worldPos"></param>
    /// <returns></returns>
    List<Vector2> ChangePosFromWorldToMiniMap(List<Vector2> worldPos)
    {
        if (worldPos != null && worldPos.Count > 1)
        {
            List<Vector2> revMiniMapPos = new List<Vector2>();
            worldPos.ForEach(_pos =>
            {
                revMiniMapPos.Add(WorldPosToMapPos(new Vector3(_pos.x, 0, _pos.y)));
            });
            return revMiniMapPos;
        }
        return null; //出错的情况
    }

    /// <summary>
    /// Draws one segment between each pair of neighbouring points, so N points give N - 1 segments.
    /// It also re-arms the timer that decides when the arrows may be removed.
    /// </summary>
    void DrawLinkedPos(List<Vector2> miniMapWayPoints)
    {
        if (miniMapWayPoints != null && miniMapWayPoints.Count > 1)
        {
            SetAutoPathInfoDeadTimer();
            for (int i = 0, ilen = miniMapWayPoints.Count; i < ilen; i++)
            {
                if (i < ilen - 1)
                {
                    Vector2 start = miniMapWayPoints[i];
                    Vector2 end = miniMapWayPoints[i + 1];
                    DrawArrowBetweenTwoPoint(start, end);
                }
            }
        }
    }
    /// <summary>
    /// Places one tiled segment at the midpoint of two points, turned to face from start to end.
    /// The angle comes from acos, mirrored when y is negative: a direction of (0, -46) has length
    /// 46 and gives 2π - π/2, which is 270 degrees. The width is a whole number of 23-unit tiles,
    /// so 46 gives two tiles, and a segment shorter than 23 gets width 0.
    /// </summary>
    private void DrawArrowBetweenTwoPoint(Vector2 startPoint, Vector2 endPoint)
    {
        Vector2 l_midPos = Vector2.Lerp(startPoint, endPoint, 0.5f);
        Vector2 dir = endPoint - startPoint;
        float maxLengthAngle, valueLength, degreeAngle;
        valueLength = dir.magnitude;
        maxLengthAngle = (dir.y >= 0) ? Mathf.Acos(dir.x / valueLength) : 2.0f * Mathf.PI - Mathf.Acos(dir.x / valueLength);
        degreeAngle = 180.0f / Mathf.PI * maxLengthAngle;
        if (m_currentMapMod != null)
        {
            GameObject arrowSetObj = NGUITools.AddChild(m_currentMapMod);
            if (arrowSetObj != null)
            {
                arrowSetObj.name = "Component_wp";
                const float arrowPicSize = 23f;
                int arrowCnt = (int)(valueLength / arrowPicSize);
                Vector2 arrowsSize = new Vector2(arrowCnt * arrowPicSize, ms_baseArrowSize);
                UISprite arrow = UIHelps.DrawSpriteExpertResize(arrowSetObj, ms_autoPath_Line, resize: arrowsSize, setDepth: m_commonModLowerLevel);
                if(arrow != null)
                {
                    arrow.type = UIBasicSprite.Type.Tiled;
                }
                arrowSetObj.transform.localPosition = l_midPos;
                arrowSetObj.transform.Rotate(Vector3.forward * degreeAngle);
                WayPointInfo wayPoint = new WayPointInfo();
                wayPoint.miniMapPos = l_midPos;
                wayPoint.miniMapShowObj = arrowSetObj;
                m_autoPathWayPointsInMiniMap.Add(wayPoint);
            }
        }
    }
    /// <summary>
    /// Destroys each arrow object and removes its entry, walking backwards so removal does not
    /// shift the items not yet visited.
    /// </summary>
    void ClearAutoPathWayPointInfo()
    {
        if (m_autoPathWayPointsInMiniMap != null)
        {
            for (int i = m_autoPathWayPointsInMiniMap.Count - 1; i >= 0; --i)
            {
                WayPointInfo wayPoint = m_autoPathWayPointsInMiniMap[i];
                if (wayPoint != null)
                    wayPoint.UnLoad();
                m_autoPathWayPointsInMiniMap.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// Arrows are removed only when both hold: the player has no move-to path and the 3-second
    /// timer since the last draw has run out.
    /// </summary>
    void CheckAutoPathWayPointShow()
    {
        if (!UpdateAutoPathWayPoint() && IsAutoPathInfoDeadTimerOverTime())
        {
            ClearAutoPathWayPointInfo();
        }
    }
    /// <summary>
    /// Reports whether the local player's current action has a move-to path, returning any pooled
    /// list it borrowed.
    /// </summary>
    bool UpdateAutoPathWayPoint()
    {
        bool hasPath = false;
        PelnoTra.LocalPlayer curPlayer = GameUtil.GetLocalPlayer();
        if (curPlayer != null)
        {
            PelnoTra.PlayerController playerMovement = curPlayer.actionCmdController as PelnoTra.PlayerController;
            if (playerMovement != null && playerMovement.imp != null)
            {
                ActionCmdInstance aci = playerMovement.imp.GetCurrent();
                if (aci != null)
                {
                    bool innerTemp = false;
                    List<Vector2> l_wayList = null;
                    try
                    {
                        l_wayList = PelnoTra.NetCmd.GetPathFromMoveToAction(aci.m_cmd, out innerTemp);
                        if(l_wayList != null)
                        {
                            hasPath = true;
                        }
                    }
                    finally
                    {
                        if (l_wayList != null && innerTemp)
                            PelroTo.Path2dPool.sharedInstance.Free(ref l_wayList);
                    }
                }
            }
        }
        return hasPath;
    }

    void SetAutoPathInfoDeadTimer()
    {
        if (ms_autoPathInfoDeadTimer == null)
            ms_autoPathInfoDeadTimer = new Common.CommonHelper.Clocks(ms_commonClockIntervalTime, true,null,null);
        if(ms_autoPathInfoDeadTimer != null)
        {
            ms_autoPathInfoDeadTimer.SetAlarm();
        }
    }
    bool IsAutoPathInfoDeadTimerOverTime()
    {
        return ms_autoPathInfoDeadTimer != null && ms_autoPathInfoDeadTimer.OverTime();
    }
    #endregion
    #region bool检查
    /// <summary>
    /// Uses the shown map's config: PK_All or PK_Flag shows the PK text, and anything else shows
    /// the peace text.
    /// </summary>
    void ShwoPKMode_CurrentMap()
    {
        if (m_pkModeLabel != null)
        {
            Database.Cfgmapsetting dest_map = Database.Cfgmapsetting.Get(m_currentMapID);
            if (dest_map != null)
            {
                int tagValue = dest_map.pkflag;
                if (tagValue == (int)(Database.eMapPKFlag.PK_All) || tagValue == (int)(Database.eMapPKFlag.PK_Flag))
                    m_pkModeLabel.text = TextManager.GetText_S(TextDef.map_PKMap);
                else
                    m_pkModeLabel.text = TextManager.GetText_S(TextDef.map_peaceMap);
            }
        }
        if (m_isWorldMap)
        {
            m_pkModeLabel.enabled = false;
        }
        else
        {
            m_pkModeLabel.enabled = true;
        }
    }
    /// <summary>
    /// Like ShwoPKMode_CurrentMap, but uses the active scene's map, and treats any non-zero pkflag
    /// as a PK map.
    /// </summary>
    void ShwoPKMode_CurrentScene()
    {
        if (m_pkModeLabel != null)
        {
            PelnoTra.Scene tempScene = GetMainScene();
            if (tempScene != null)
            {
                Database.Cfgmapsetting dest_map = Database.Cfgmapsetting.Get(tempScene.mapId);
                if (dest_map != null)
                { 
                    if (dest_map.pkflag == 0)
                        m_pkModeLabel.text = TextManager.GetText_S(TextDef.map_peaceMap);
                    else
                        m_pkModeLabel.text = TextManager.GetText_S(TextDef.map_PKMap);
                }
            }
        }
        if (m_isWorldMap)
        {
            m_pkModeLabel.enabled = false;
        }
        else
        {
            m_pkModeLabel.enabled = true;
        }
    }

    /// <summary>
    /// Because it goes through GetMainScene, a missing active scene also shows a prompt and closes
    /// the panel before returning false.
    /// </summary>
    bool SameCurrentMap()
    {
        PelnoTra.Scene mainScene = GetMainScene();
        if (mainScene == null || mainScene.mapId != m_currentMapID)
        {
            return false;
        }
        return true;
    }
    #endregion

    #region 工具函数
    GameObject FindChildGameObject(string path)
    {
        return UIHelps.GetGameObject(tempTran, path);
    }

    /// <summary>
    /// A missing active scene is treated as fatal for this UI: the user is told, the scene is
    /// closed, and null is still returned.
    /// </summary>
    PelnoTra.Scene GetMainScene()
    {
        PelnoTra.Scene mainScene = WorldState.activeScene;
        if (mainScene == null)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.map_AccessMainSceneFailed), null, null);
            OnClick_Close_Btn(rootGameObject);
        }
        return mainScene;
    }

    /// <summary>
    /// Returns the minimap resource name from the map config. Id 0 and unknown ids both fall
    /// through to the default return.
    /// </summary>
    public static string GetMapResName(int mapID)
    {
        if (mapID != 0)
        {
            Database.Cfgmapsetting dest_map = Database.Cfgmapsetting.Get(mapID);
            if (dest_map != null)
                return dest_map.useminimap;
        }
        return string.Empty;
    }

    /// <summary>
    /// Converts the world position immediately. It must therefore be called after GetConfigMapSize
    /// and after the texture size is stored, or the marker is placed with the old scale.
    /// </summary>
    ModInfo CreateModInfo(ulong id, string name, Vector3 worldPos, string resName, string appendMsg = null, float dir = 0f)
    {
        ModInfo modInfo = new ModInfo();
        modInfo.id = id;
        modInfo.name = name;
        modInfo.pos = WorldPosToMapPos(worldPos);
        modInfo.resName = resName;
        modInfo.appendMsg = appendMsg;
        modInfo.direction = dir;
        return modInfo;
    }

    /// <summary>
    /// 按id排序
    /// </summary>
    List<ModInfo> SortModPos(List<ModInfo> monsterList)
    {
        if (monsterList == null || monsterList.Count == 0)
            return null;
        monsterList.Sort((x, y) => x.id.CompareTo(y.id));
        return monsterList;
    }

    /// <summary>
    /// 同id且距离较近的mod合并为一个
    /// </summary>
    List<ModInfo> GroupMod(List<ModInfo> monsterList)
    {
        if (monsterList == null || monsterList.Count == 0)
            return null;
        List<ModInfo> grouped = new List<ModInfo>();
        List<ModInfo> rest = monsterList;
        ulong groupID = 0;
        int groupIndex = 0;
        int groupCount = 0;
        Vector2 posSum = Vector2.zero;
        for (int i = 0; i < rest.Count; i++)
        {
            if (rest[i].id > groupID)
            {
                if (groupCount > 0)
                {
                    rest[groupIndex].pos = posSum / groupCount;
                    grouped.Add(rest[groupIndex]);
                    rest.RemoveAt(groupIndex);
                    i--;
                }
                groupID = rest[i].id;
                groupIndex = i;
                groupCount = 1;
                posSum = rest[i].pos;
            }
            else if (Vector2.Distance(rest[groupIndex].pos, rest[i].pos) <= ms_monsterGroupDis && groupIndex < rest.Count)
            {
                posSum += rest[i].pos;
                groupCount++;
                rest[groupIndex].pos = (rest[groupIndex].pos + rest[i].pos) / 2f;
                rest.RemoveAt(i);
                i--;
            }
        }
        if (groupCount > 0)
        {
            rest[groupIndex].pos = posSum / groupCount;
            grouped.Add(rest[groupIndex]);
            rest.RemoveAt(groupIndex);
        }
        // Entries too far from their group stay behind and are grouped by a recursive pass. Each
        // pass removes at least one group, so the recursion ends.
        if (rest.Count > 0)
            grouped.AddRange(GroupMod(rest));
        return grouped;
    }

    static Vector2 WorldPosToMapPos(Vector3 worldPos)
    {
        return WorldPosToMapPos(camera_domain_curYaw, camera_domain_center, worldPos);
    }

    /// <summary>
    /// Subtracts the camera centre, rotates by the negative yaw and scales to texture pixels, so
    /// the map centre lands at the origin. For example, a 200 × 100 world on a 894 × 596 texture
    /// scales by 4.47 and 5.96; with centre (100, 0, 50) and yaw 0, world (150, 0, 60) maps to
    /// (223.5, 59.6).
    /// </summary>
    public static Vector2 WorldPosToMapPos(float cameraDomainCurYaw, Vector3 cameraDomainCenter, Vector3 worldPos)
    {
        Vector2 mapPos = Vector2.zero;
        if (map_x_size > 0 && map_z_size > 0)
        {
            Quaternion rot = Quaternion.AngleAxis(-cameraDomainCurYaw, Vector3.up);
            Matrix4x4 mat = Matrix4x4.TRS(Vector3.zero, rot, Vector3.one);
            Vector3 offset = new Vector3(worldPos.x - cameraDomainCenter.x, 0, worldPos.z - cameraDomainCenter.z);
            Vector3 rotated = mat.MultiplyPoint(offset);
            float scaleX = curMap_x_size / map_x_size;
            float scaleY = curMap_y_size / map_z_size;
            mapPos.x = rotated.x * scaleX;
            mapPos.y = rotated.z * scaleY;
        }
        return mapPos;
    }

    /// <summary>
    /// Inverse of WorldPosToMapPos: unscale, rotate by the positive yaw, add the centre. The
    /// earlier example reverses from (223.5, 59.6) to (150, 0, 60). The height is left at 0, and
    /// OnClick_Currentmap fills it from the terrain.
    /// </summary>
    Vector3 MapPosToWorldPos(Vector2 clickPos)
    {
        Vector3 worldPos = Vector3.zero;
        if (map_x_size > 0 && map_z_size > 0)
        {
            Quaternion rot = Quaternion.AngleAxis(camera_domain_curYaw, Vector3.up);
            Matrix4x4 mat = Matrix4x4.TRS(Vector3.zero, rot, Vector3.one);
            float scaleX = curMap_x_size / map_x_size;
            float scaleY = curMap_y_size / map_z_size;
            worldPos.x = clickPos.x / scaleX;
            worldPos.z = clickPos.y / scaleY;
            worldPos = mat.MultiplyPoint(worldPos);
            worldPos += camera_domain_center;
        }
        return worldPos;
    }

    /// <summary>
    /// Unlocks the scroll view, resets it to centre, then scrolls so the local player's marker is
    /// centred. If the player has no marker, the view stays at the reset position.
    /// </summary>
    void RepositionCurrentMapForMe()
    {
        if (m_currentMapPanel != null && m_playerInfoList != null)
        {
            UIScrollView sView = m_currentMapPanel.GetComponent<UIScrollView>();
            if (sView != null)
            {
                sView.movement = UIScrollView.Movement.Unrestricted;
                sView.relativePositionOnReset = new Vector2(0.5f, 0.5f);
                sView.MoveRelative(-m_currentMapPanel.transform.localPosition);
                PelroTo.Entity me = WorldState.activeScene.GetLocalPlayer();
                if (me != null)
                {
                    myCode = me.code;
                    myObj = null;
                    m_playerInfoList.ForEach(action_PlayerListForEachFunc_ResetObjReference);
                    if (myObj != null)
                        SetMapPosition(myObj.transform.localPosition);
                }
            }
        }
    }

    /// <summary>
    /// Turns a panel position into a 0 to 1 scroll amount, with y inverted. For a 894 × 596 map,
    /// (223.5, 59.6) gives x = 0.75 and y = 1 - 357.6 / 596 = 0.4.
    /// </summary>
    void SetMapPosition(Vector2 mapPosOffset)
    {
        UIScrollView sView = m_currentMapPanel.GetComponent<UIScrollView>();
        float x = (mapPosOffset.x + curMap_x_size * 0.5f) / curMap_x_size;
        float y = 1f - (mapPosOffset.y + curMap_y_size * 0.5f) / curMap_y_size;
        sView.SetDragAmount(x, y, false);
    }

    /// <summary>
    /// Sets defaults first, so every out value has a value even if a read fails. The minimap values
    /// are copied before the world map is read, because both reads go through the same reader
    /// instance and the second read overwrites its fields. Only the world-map read decides the
    /// return value.
    /// </summary>
    public static bool GetConfigMapSize(string mapName, out float sizeX, out float sizeZ, out Vector3 cameraCenter, out int worldmap_setting_x, out int worldmap_setting_y, out float worldmap_scale)
    {
        sizeX = 100f;
        sizeZ = 100f;
        cameraCenter = new Vector3(50f, 0, 50f);
        worldmap_setting_x = 1366;
        worldmap_setting_y = 768;
        worldmap_scale = 1f;
        WorldMapInfoReader reader = WorldMapInfoReader.Instance;
        bool miniMapRead = reader.ReadMapData(mapName, WorldMapInfoReader.MapCategory.MiniMap);
        if (miniMapRead)
        {
            sizeX = reader.size_x;
            sizeZ = reader.size_z;
            cameraCenter = new Vector3(reader.camera_position_x, 0, reader.camera_position_z);
        }
        else
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, string.Format("{0} : [{1}]", TextManager.GetText_S(TextDef.map_readMapInfoFailed), mapName), null, null);
        }
        bool worldMapRead = reader.ReadMapData(msr_worldMapName, WorldMapInfoReader.MapCategory.WorldMap);
        if (worldMapRead)
        {
            worldmap_setting_x = (int)reader.size_x;
            worldmap_setting_y = (int)reader.size_z;
            worldmap_scale = reader.worldMap_scale;
        }
        else
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, string.Format("{0} : [{1}]", TextManager.GetText_S(TextDef.map_readMapInfoFailed), msr_worldMapName), null, null);
        }
        return worldMapRead;
    }

    /// <summary>
    /// Returns the config's internal name, as opposed to GetMapNameByID, which returns the display
    /// name. Unknown ids return an empty string.
    /// </summary>
    public static string GetMapNameByID_MapName(int id = 0)
    {
        string mapName = string.Empty;
        Database.Cfgmapsetting dest_map = Database.Cfgmapsetting.Get(id);
        if (dest_map != null)
            mapName = dest_map.name;
        return mapName;
    }

    /// <summary>
    /// An id of 0 means the active scene's map. Unknown ids return an empty string.
    /// </summary>
    public static string GetMapNameByID(int id = 0)
    {
        string mapName = string.Empty;
        if (id == 0)
        {
            PelnoTra.Scene s = WorldState.activeScene;
            if (s != null)
                id = s.mapId;
        }
        Database.Cfgmapsetting dest_map = Database.Cfgmapsetting.Get(id);
        if (dest_map != null)
            mapName = dest_map.show_name;
        return mapName;
    }

    int GetIntFromGlobalSetup(string tableName, int column = 0)
    {
        return Database.Cfgglobalsetup.GetInt(tableName);
    }
    #endregion

    #region 清理
    /// <summary>
    /// 清理当前地图
    /// </summary>
    void ClearCurrentMapNode()
    {
        // The old texture is released and the marker container destroyed immediately, not at the
        // end of the frame. This lets the new container be filled in the same frame without the
        // old markers still present.
        UnloadTexture(ref m_curMapTexture);
        if (m_currentMapMod != null)
        {
            GameObject.DestroyImmediate(m_currentMapMod);
        }
        m_currentMapMod = NGUITools.AddChild(m_currentMap);
        if (m_currentMapMod != null)
        {
            m_currentMapMod.name = "CurrentMap_Mod";
        }
    }

    void UnloadTexture(ref UITexture tagTexture)
    {
        UIHelps.UnloadTexture(ref tagTexture);
    }
    /// <summary>
    /// Removes the event subscriptions so they do not call into a closed scene. It also releases
    /// both map textures and stops the team position requests started in OnStart.
    /// </summary>
    protected override void OnPreDestroy()
    {
        UnInitDelegate();
        UnloadTexture(ref m_worldMapTexture);
        UnloadTexture(ref m_curMapTexture);
        if (TeamManager.Instance != null)
            TeamManager.Instance.RequireForTeamMemberPos(false);
    }
    #endregion

    #region 场景标识组
    /// <summary>
    /// Depth counter for world-map tiles, reset to 10 at the start of each DrawSceneComponent call.
    /// </summary>
    int _sceneComponentDepth = 10;
    //实例标识的Object
    Dictionary<string, GameObject> m_instanceList = new Dictionary<string, GameObject>();
    //副本的list
    Dictionary<int, GameObject> m_sceneList = new Dictionary<int, GameObject>();
    #endregion

    #region mod
    /// <summary>
    /// Marker data. id is the entity code for players and live monsters, and the config id for
    /// spawn points. uID is the role id and is set only for players. pos is in panel coordinates.
    /// rootObj is stored only for players, whose markers are moved each frame.
    /// </summary>
    class ModInfo
    {
        public ulong uID;
        public ulong id;
        public string name;
        public Vector2 pos;
        public float direction;
        public string resName;
        public string appendMsg;
        public GameObject rootObj;
        public void UnLoad()
        {
            if (rootObj != null)
                GameObject.Destroy(rootObj);
        }
    }
    #endregion

    #region 其他场景标识
    /// <summary>
    /// Data for one world-map tile, built in FillSceneInfo and drawn in DrawSceneComponent, which
    /// stores the created object in rootObj.
    /// </summary>
    class SceneComponentInfo
    {
		public Database.Cfgmapsetting mapSetting;
        public string name;
        public int level;
        public string resName;
        public string currentMapName;
        public string worldMapName;
		public int refID;//这个副本是哪个mapID开启的
		public bool specialMark = false;
        public Vector2 pos;
        public int[] lightSize;
        public GameObject rootObj = null;
    }
    /// <summary>
    /// Player level that MapConveySettingKeysFunc compares with level requirements. It is refreshed
    /// only in InitPlayerTeleportInfo.
    /// </summary>
    private int playerLv = 1;
    #endregion

    #region 传递数据
    /// <summary>
    /// Attached to each world-map tile through UICustomDataHolder. The tile click handler reads the
    /// map config from it.
    /// </summary>
    class PassData
    {
        public object systemObj;
        public UnityEngine.Object unityObj;
        public Database.Cfgmapsetting mapSetting;
        public string strData = string.Empty;
    }

    /// <summary>
    /// Owner object plus its widgets, in the order they were added, so callers can refer to them by
    /// index.
    /// </summary>
    class PassData_UIData
    {
        public GameObject owner;
        public List<UIWidget> uiWidgets = new List<UIWidget>();

        public void AddUIWidget(UIWidget _uiWidgets)
        {
            uiWidgets.Add(_uiWidgets);
        }

        /// <summary>
        /// The owner is shown only when the caller asks for it and the server flag also allows it.
        /// </summary>
        public void SetOwnerActive(bool active)
        {
            if (owner != null)
            {
                bool serverAllow = GameSettingData.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673611u);
                owner.SetActive(active && serverAllow);
            }
        }
    }

    /// <summary>
    /// data holds the required level or the quest id, depending on conditionType. toggle records
    /// whether the condition was met when the table was built.
    /// </summary>
    class PassData_TeleportPermission
    {
        public bool toggle;
        public MapTeleportIsConvey conveyType;
        public int data;
        public MapTeleportOpencondition conditionType = MapTeleportOpencondition.OTHER;
    }
    #endregion

    #region 所有的地图以及支线场景

    List<string> m_allWorldMapNames = new List<string>();                   //大地图用到的地图
    /// <summary>
    /// Filled together with the next list by SetSceneInfo. Each id's world-map position is at the
    /// same index in the other list.
    /// </summary>
    List<int> m_allSceneUIDs = new List<int>();                             //主城与其他的支线场景	
    List<Vector2> m_allSceneAtWorldMapPos = new List<Vector2>();            //场景的坐标
    List<SceneComponentInfo> m_sceneInfo = new List<SceneComponentInfo>();  //支线场景
    #endregion
}
