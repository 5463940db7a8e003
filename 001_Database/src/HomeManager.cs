/*
 * Keeps the client-side home state for the local player and for one other owner's home, filled by
 * the server messages bound in Initialize. Each handler stores the message data into the matching
 * cache (home info, plants, farming pets, visit lists, visit records) and then refreshes whichever
 * related panels are open and marks red points. Queries such as GetAreaLevel read the home whose
 * owner equals currMapBelong, which is set on entering a home, so they return -1 or null until
 * that owner's info has arrived. Request methods only send messages, and the answers come back
 * asynchronously through the handlers. HomeIdInfo unpacks the packed numeric home id.
 */
using PelnoTra;
using System.Collections.Generic;
using Network;
using System;
using Goods;
using System.Text;
using MountAndPet;
using Database;
using Locale;
using Common;


public class HomeIdInfo
{
    public int DBId;
    public int cityId;
    public int streetId;
    public int houseNumber;


    /// <summary>
    /// Unpacks bit fields from low to high: 16 bits house number, 12 bits street, 10 bits city, 10
    /// bits DBId. For example, (3 &lt;&lt; 38) | (7 &lt;&lt; 28) | (5 &lt;&lt; 16) | 42 yields DBId
    /// 3, cityId 7, streetId 5, houseNumber 42. Bits above 47 are ignored.
    /// </summary>
    public void Init(ulong homeId)
    {
        houseNumber = (int)(homeId & 0xFFFF);
        homeId = homeId >> 16;

        streetId = (int)(homeId & 0xFFF);
        homeId = homeId >> 12;

        cityId = (int)(homeId & 0x3FF);
        homeId = homeId >> 10;

        DBId = (int)(homeId & 0x3FF);
    }
}
/// <summary>
/// 家园的管理类
/// </summary>
public class HomeManager : Singleton<HomeManager>
{
    /// <summary>
    /// 用户数据
    /// </summary>
    private Network.Messages.GS2U_HomeInfo myHomeInfo;

    /// <summary>
    /// Created lazily and refilled by the GS2U_HomeInfo handler only when the home id is nonzero.
    /// It stays null until then.
    /// </summary>
    public HomeIdInfo myHomeIdInfo;
    /// <summary>
    /// 其他好友的数据
    /// </summary>
    public Network.Messages.GS2U_HomeInfo otherHomeInfo;

    public HomeIdInfo otherHomeIdInfo;


    /// <summary>
    /// 当前载入的地图 角色id（和我的比較）
    /// </summary>
    public ulong currMapBelong;
    /// <summary>
    /// Set by the enter-home handler. It is true only when myHomeInfo has already arrived and its
    /// owner equals currMapBelong.
    /// </summary>
    public bool isMyHomeMap;
    /// <summary>
    /// 已放置植物信息
    /// </summary>
    public List<Network.Messages.Plant> listPlant;
    /// <summary>
    /// 已放置的遛宠物
    /// </summary>
    public List<Network.Messages.FarmingPet> listBreedPet = new List<Network.Messages.FarmingPet>();
    /// <summary>
    /// 已申请的好友拜访列表
    /// </summary>
    public List<Network.Messages.HomeVisit> listNeighborVisit;

    /// <summary>
    /// Friend visit requests stored per page number. Page 0 goes to listNeighborVisit instead of
    /// this dictionary.
    /// </summary>
    public Dictionary<int, List<Network.Messages.HomeVisit>> friendsDic = new Dictionary<int, List<Network.Messages.HomeVisit>>();
    /// <summary>
    /// 最近访客记录
    /// </summary>
    public List<Network.Messages.VisitRecord> listVisitRecord;

    public int allFriendVisitCount = 0;
    /// <summary>
    /// Updated to the replied page only when that reply carried a non-null list.
    /// </summary>
    public byte currFriendVisitReqPage = 1;

    /// <summary>
    /// Previous save time read from PlayerPrefs just before the record panel refreshes, so it
    /// predates the value SaveRecHistoryList writes right after.
    /// </summary>
    public UInt64 m_Recordshistorytime = 0;

    /// <summary>
    /// The role id is appended to this prefix, so each role keeps its own saved time.
    /// </summary>
    private const string m_prefs = "HomeVisitStr";

    public delegate void DelegateFriends();

    public DelegateFriends updateFriends;

	public delegate void HomeUpLevelHandle(int lv);
	public HomeUpLevelHandle homeUpLevelHandle;

    public int friendLimit = 0;


    Network.NetMessageReg m_msgReg;
    /// <summary>
    /// Each message type is bound to its own OnNetMessage overload. The registration lives until
    /// Uninitialize disposes it.
    /// </summary>
    public override void Initialize()
    {
        m_msgReg = new NetMessageReg(
          NetMessageReg.Bind<Network.Messages.GS2U_HomeInfo>(OnNetMessage)
        , NetMessageReg.Bind<Network.Messages.GS2U_FreshHomeInfo>(OnNetMessage)
        , NetMessageReg.Bind<Network.Messages.GS2U_FreshHomeAreaInfo>(OnNetMessage)
        , NetMessageReg.Bind<Network.Messages.GS2U_EnterHome>(OnNetMessage)
        , NetMessageReg.Bind<Network.Messages.GS2U_HomePlant_Sync>(OnNetMessage)
        , NetMessageReg.Bind<Network.Messages.GS2U_HomePlantOperate_Ack>(OnNetMessage)
        , NetMessageReg.Bind<Network.Messages.GS2U_HomeFarming_Sync>(OnNetMessage)
        , NetMessageReg.Bind<Network.Messages.GS2U_PutPetInFarmingResults_Sync>(OnNetMessage)
        , NetMessageReg.Bind<Network.Messages.GS2U_PutOutPetFarmingResults_Sync>(OnNetMessage)
        , NetMessageReg.Bind<Network.Messages.GS2U_GetPetFoodResults_Sync>(OnNetMessage)
        , NetMessageReg.Bind<Network.Messages.GS2U_HomeVisitList>(OnNetMessage)
        , NetMessageReg.Bind<Network.Messages.GS2U_VisitRecord>(OnNetMessage)
        , NetMessageReg.Bind<Network.Messages.GS2U_GivingFurniTrueForPartnerResult>(OnNetMessage)
        );
        friendLimit = Cfgglobalsetup.GetInt("interview_likability");
    }
    public override void Uninitialize()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }
    /// <summary>
    /// 清理数据
    /// </summary>
    public void ClearData()
    {
        // The home id infos, visit lists, visit records and currMapBelong are not reset here.
        myHomeInfo = null;
        otherHomeInfo = null;
        listBreedPet.Clear();
        listPlant = null;
    }

    #region 家园数据

    public int breedMaxNum
    {
        get
        {
            // Uses the Eden area level of the home currently shown. With no such home or area, -1
            // is passed to the zoo table lookup.
            return Cfghome_zoo.Get(GetAreaLevel((int)Network.ServerConfig.AreaType.Eden)).pet_num;
        }
    }

    /// <summary>
    /// 获取我的家园信息
    /// </summary>
    /// <returns></returns>
    public Network.Messages.GS2U_HomeInfo GetMyHomeInfo()
    {
        return myHomeInfo;
    }

    /// <summary>
    /// 获取当前表画面的家园信息
    /// </summary>
    public Network.Messages.GS2U_HomeInfo GetCurrMapHomeInfo()
    {
        // Matches by owner id. If both cached homes match, myHomeInfo wins.
        if (myHomeInfo != null && myHomeInfo.m_ownerID == currMapBelong)
        {
            return myHomeInfo;
        }
        else if (otherHomeInfo != null && otherHomeInfo.m_ownerID == currMapBelong)
        {
            return otherHomeInfo;
        }
        return null;
    }

    /// <summary>
    /// 根据区域id获取当前区域大小等级，用于读表
    /// </summary>
    public int GetAreaLevel(int id)
    {
        // Returns -1 both when no current home is loaded and when the area id is absent.
        Network.Messages.GS2U_HomeInfo home = GetCurrMapHomeInfo();
        if (home == null)
        {
            return -1;
        }
        for (int i = 0; i < home.m_areas.Count; ++i)
        {
            if (home.m_areas[i].m_areaID == id)
            {
                return (int)home.m_areas[i].m_areaLvl;
            }
        }
        return -1;
    }

    /// <summary>
    /// 是否是遛宠物
    /// </summary>
    public bool IsBreedPet(int id)
    {
        for (int i = 0; i < listBreedPet.Count; ++i)
        {
            if (listBreedPet[i].m_petID == id)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 移除遛宠物
    /// </summary>
    private void RemoveBreedPet(int id)
    {
        for (int i = 0; i < listBreedPet.Count; ++i)
        {
            if (listBreedPet[i].m_petID == id)
            {
                // Removes only the first entry with this pet id.
                listBreedPet.RemoveAt(i);
                break;
            }
        }
    }
    /// <summary>
    /// 获取遛宠物
    /// </summary>
    public Network.Messages.FarmingPet GetBreedPet(int id)
    {
        for (int i = 0; i < listBreedPet.Count; ++i)
        {
            if (listBreedPet[i].m_petID == id)
            {
                return listBreedPet[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 获取植物阶段
    /// 生命值小于等于0的都散掉了
    /// 大于0就看成长阶段
    /// </summary>
    public int GetPlantStage(Network.Messages.Plant plant, out bool isPestis)
    {
        // isPestis is copied before the config lookup, so it is set even when the plant id has no
        // config.
        isPestis = false;

        if (plant != null)
        {
            isPestis = plant.m_isPestis;
            Cfghome_plants home = Cfghome_plants.Get((int)plant.m_id);
            if (home != null)
            {
                // Counts the growth phases already completed. Elapsed seconds since planting are
                // reduced by each phase's minutes * 60, and -1 ends the phases early. With
                // growtime {10, 20, -1}: at 25 minutes, 1500 - 600 = 900 gives stage 1, then -1200
                // stops it there. At 35 minutes, 2100 - 600 - 1200 = 300 gives stage 2 and the -1
                // stops the loop.
                long delt = (long)GameTime.GetCurTime - plant.m_time;
                int n = 0;
                for (int i = 0; i < 3; ++i)
                {
                    if (home.growtime[i] == -1)
                    {
                        break;
                    }
                    // The 60L literal keeps the multiplication in long arithmetic.
                    delt -= home.growtime[i] * 60L;
                    if (delt < 0)
                    {
                        break;
                    }
                    ++n;
                }
                // Zero or negative health forces stage 3 regardless of elapsed time. A null plant
                // or missing config returns 0.
                if (plant.m_health <= 0)
                {
                    n = 3;
                }
                return n;
            }
        }
        return 0;

    }

    /// <summary>
    /// 某块土地是否种植植物
    /// </summary>
    public Network.Messages.Plant GetPlant(ulong furnitureUid)
    {
        if (listPlant == null) return null;
        for (int i = 0; i < listPlant.Count; ++i)
        {
            // Only entries in the Growth area can match a land uid.
            if (listPlant[i].m_areaType == (int)HomeArea.Growth)
            {
                if (listPlant[i].m_itemUid == furnitureUid)
                {
                    return listPlant[i];
                }
            }
        }
        return null;
    }
    /// <summary>
    /// 检查是否有已经成长到成熟的作物
    /// </summary>
    public bool CheckPlantPick()
    {
        if (listPlant == null) return false;
        for (int i = 0; i < listPlant.Count; ++i)
        {
            Cfghome_plants cfg = Cfghome_plants.Get((int)listPlant[i].m_id);
            bool isPes;
            if (cfg != null)
            {
                int stage = GetPlantStage(listPlant[i], out isPes);
                // Only stage 2 counts as ready to pick. Stage 3, reached by withering or by
                // finishing all three phases, does not.
                if (stage == 2)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 是否有虫害的作物
    /// </summary>
    public bool CheckPlantInsert()
    {
        if (listPlant == null) return false;
        for (int i = 0; i < listPlant.Count; ++i)
        {
            Cfghome_plants cfg = Cfghome_plants.Get((int)listPlant[i].m_id);
            if (listPlant[i].m_isPestis)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 获取生命值对应说明
    /// </summary>
    public string GetPlantHealthStr(int health)
    {
        // Health above 70 is well, 31..70 is sick, and 30 or less is withered.
        if (health > 70)
        {
            return TextManager.GetText_S(TextDef.home_plants_well);
        }
        else if (health > 30)
        {
            return TextManager.GetText_S(TextDef.home_plants_sick);
        }
        return TextManager.GetText_S(TextDef.home_plants_withered);
    }


    #endregion


    /// <summary>
    /// 获取好友拜访申请
    /// </summary>
    public Network.Messages.HomeVisit GetFriendVisit(ulong roleId)
    {
        return null;
    }
    /// <summary>
    /// 获取邻居拜访申请
    /// </summary>
    public Network.Messages.HomeVisit GetNeighborVisit(ulong roleId)
    {
        if (listNeighborVisit == null) return null;
        for (int i = 0; i < listNeighborVisit.Count; ++i)
        {
            // Returns the first request from this role. Null when no neighbor list has been
            // received.
            if (listNeighborVisit[i].m_roleID == roleId)
            {
                return listNeighborVisit[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 判断家园是否可以升级
    /// </summary>
    public bool CanLevelUp()
    {
        //由于升级时会覆盖掉本地的家园信息
        //所以直接判断myHome是满级情况先end
        if (myHomeInfo == null)
        {
            return false;
        }
        // No config row for the next level means the home is already at max level.
        if (Cfghome_level.Get((int)(myHomeInfo.m_homeLvl + 1)) == null)
        {
            return false;
        }
        //读表
        Cfghome_level home = Cfghome_level.Get((int)myHomeInfo.m_homeLvl);
        if (home == null)
        {
            return false;
        }

        var prop = LPersistentData.props;
        if (prop == null)
        {
            return false;
        }

        int diamond = prop.GetBaseProp<int>(RolebaseAttribute.Diamond);
        int bindDiamond = prop.GetBaseProp<int>(RolebaseAttribute.BindDiamond);
        int gold = prop.GetBaseProp<int>(RolebaseAttribute.Gold);

       

        // Each cost_coin entry is [currency type, amount]. Every listed coin cost must be covered.
        // A BindDiamond cost may be paid with diamond and bind diamond combined, while a Diamond
        // cost counts only diamond. Unknown currency types are not checked.
        for (int i = 0; i < home.cost_coin.Length; ++i)
        {
            if (home.cost_coin[i][0] == (int)Network.Messages.CurrencyType.Gold)
            {
                if (gold < home.cost_coin[i][1])
                {
                    return false;
                }
            }
            else if (home.cost_coin[i][0] == (int)Network.Messages.CurrencyType.BindDiamond)
            {
                if (diamond + bindDiamond < home.cost_coin[i][1])
                {
                    return false;
                }
            }
            else if (home.cost_coin[i][0] == (int)Network.Messages.CurrencyType.Diamond)
            {
                if (diamond < home.cost_coin[i][1])
                {
                    return false;
                }
            }
        }
        // Returns true as soon as any one cost_item1 entry is held in the required amount. An
        // empty item list yields false. Index 1 of an entry is the item id, index 2 the count, and
        // index 0 is not read.
        for (int i = 0; i < home.cost_item1.Length; ++i)
        {
            int itemNum = BackpackInfoManager.GetItemNum((int)ItemDbType.Default, home.cost_item1[i][1], false);
            if (itemNum >= home.cost_item1[i][2])
            {
                return true;
            }
        }
        return false;


    }

    /// <summary>
    /// 请求家园信息
    /// </summary>
    public void RequestHomeInfo(ulong roleID, bool showErrorCode = true)
    {
        // The reply arrives as GS2U_HomeInfo, which fills myHomeInfo or otherHomeInfo depending on
        // its owner.
        Network.Messages.U2GS_RequestHomeInfo req = new Network.Messages.U2GS_RequestHomeInfo();
        req.m_roleID = roleID;
        req.m_isShowErrCode = showErrorCode;

        Network.Networker.Instance.SendMessage(req);
    }

    /// <summary>
    /// 获取最近记录
    /// </summary>
    /// <param name="recordList"></param>
    private void GetRecHistoryList(string str, out List<string> recordList)
    {
        // Yields null for a null or empty string, otherwise the pieces split on '/'.
        recordList = new List<string>();
        if (string.IsNullOrEmpty(str))
        {
            recordList = null;
            return;
        }

        string[] trcord = str.Split('/');
        if (trcord != null && trcord.Length != 0)
        {
            recordList.AddRange(trcord);
        }
    }
    /// <summary>
    /// 写进最近信息
    /// </summary>
    public void SaveRecHistoryList()
    {
        var prop = LPersistentData.props;
        // Stores the current game time under the per-role key. The visit record handler reads this
        // back before calling here.
        string keyname = m_prefs + prop.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString();
        string value = GameTime.GetCurTime.ToString();
        UnityEngine.PlayerPrefs.SetString(keyname, value);
    }


    /// <summary>
    /// 加载家园
    /// </summary>
    public void LoadHomestead()
    {
        //加载家园界面
        HomesteadPanel.Open();
        //加载家园交互界面
        FurnitureInteractionPanel.Open();
        // Only the owner gets MyRoomPanel. The other-owner panel is opened from the home info
        // handler.
        if (isMyHomeMap)
        {
            MyRoomPanel.Open();
        }
    }
    /// <summary>
    /// 请求好友拜访列表
    /// </summary>
    public void RequestHomeVist(byte page)
    {
        Network.Messages.U2GS_HomeVisit request = new Network.Messages.U2GS_HomeVisit();
        // Page 0 replies are stored as the neighbor list, and other pages go into friendsDic.
        request.m_paga = page;
        Network.Networker.Instance.SendMessage(request);
    }

    /// <summary>
    /// 根据家园放置物品的功能类型获取描述
    /// </summary>
    public string GetFurnitureDesByFunction(int function)
    {
        // Function types other than the four handled return an empty string.
        string des = "";
        if (function == (int)HomeFunction.Land || function == (int)HomeFunction.Plants)
        {
            des = TextManager.GetText_S(TextDef.furniture_function_desc3);
        }
        else if (function == (int)HomeFunction.Breed)
        {
            des = TextManager.GetText_S(TextDef.furniture_function_desc2);
        }
        else if (function == (int)HomeFunction.BreedFood)
        {
            des = TextManager.GetText_S(TextDef.furniture_function_desc1);
        }
        return des;

    }

    #region Network


    void OnNetMessage(Network.Messages.GS2U_HomeInfo msg)
    {
        // The owner id alone decides which cache slot the message replaces.
        if (msg.m_ownerID == LPersistentData.lpRoleId)
        {
            myHomeInfo = msg;
        }
        else
        {
            otherHomeInfo = msg;
        }
        // A home id of 0 leaves the previous HomeIdInfo untouched.
        if (msg.m_homeID != 0)
        {
            if (msg.m_ownerID == LPersistentData.lpRoleId)
            {
                if (myHomeIdInfo == null)
                {
                    myHomeIdInfo = new HomeIdInfo();
                }
                myHomeIdInfo.Init(msg.m_homeID);
            }
            else
            {
                if (otherHomeIdInfo == null)
                {
                    otherHomeIdInfo = new HomeIdInfo();
                }
                otherHomeIdInfo.Init(msg.m_homeID);
            }
        }
        HomeInfoPanel p = UIManager.Instance.FindUISceneByType<HomeInfoPanel>(false);
        //家园不存在
        if (msg.m_homeID == 0 && msg.m_ownerID == LPersistentData.lpRoleId)
        {
            // For the player's own home with id 0, the create panel opens only if the info panel
            // is open. The return skips all panel refreshes and the red point update.
            if (p != null)
            {
                CreateHomePanel.Open();
            }
            return;
        }
        if (p != null)
        {
            p.UpdateUI();
        }
        //服务器默认会修改建造信息状态
        HomesteadPanel h = UIManager.Instance.FindUISceneByType<HomesteadPanel>(false);
        if(h != null)
        {
            h.UpdateUI();
        }
        // Runs for any home info message while not in the own home map, so the other-owner panel
        // is refreshed even when the message was about the player's home.
        if (!isMyHomeMap && otherHomeInfo != null)
        {
            OtherRoomPanel otherPanel = UIManager.Instance.FindUISceneByType<OtherRoomPanel>(false);
            if (otherPanel == null)
            {
                OtherRoomPanel.Open(otherHomeInfo);
            }
            else
            {
                otherPanel.UpdatePanel(otherHomeInfo);
            }
        }

        RedPointManager.Instance.MarkRedPointChange(RedPointType.HomeLevelUp);
    }


    void OnNetMessage(Network.Messages.GS2U_FreshHomeInfo msg)
    {
        bool levelUp = false;
        Network.Messages.GS2U_HomeInfo town = null;
        // Unlike GS2U_HomeInfo, this matches the cache by home id and updates only name, style,
        // comfort, level and popularity in place.
        if (myHomeInfo != null && myHomeInfo.m_homeID == msg.m_homeID)
        {
            town = myHomeInfo;
        }
        else if (otherHomeInfo != null && otherHomeInfo.m_homeID == msg.m_homeID)
        {
            town = otherHomeInfo;
        }

        if (town != null)
        {
            if (!town.m_homeName.Equals(msg.m_homeName))
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.home_rename));
            }
            // The level is compared before it is overwritten below. This comparison is the only
            // source of levelUp.
            if (town.m_homeLvl != msg.m_homeLvl)
            {
                levelUp = true;
            }
            //更新数据
            town.m_homeName = msg.m_homeName;
            town.m_stylish = msg.m_stylish;
            town.m_comfort = msg.m_comfort;
            town.m_homeLvl = msg.m_homeLvl;
            town.m_popularity = msg.m_popularity;

            //更新home属性面板
            HomeInfoPanel p = UIManager.Instance.FindUISceneByType<HomeInfoPanel>(false);
            if (p != null)
            {
                p.UpdateUI();
            }
            HomesteadPanel h = UIManager.Instance.FindUISceneByType<HomesteadPanel>(false);
            if (h != null)
            {
                h.UpdateUI();
            }
            MainPanel page =  UIManager.Instance.FindUISceneByType<MainPanel>(false);
            if(page != null)
            {
                // Passing -1 makes the activity panel refresh the map name, which reflects a
                // rename.
                page.activityPanel.SetMapName(-1);
            }

            RedPointManager.Instance.MarkRedPointChange(RedPointType.HomeLevelUp);

            //需要修改家园物件信息的大小
            Furniture.FurnitureDataManager.Instance.UpgradeHomeSize((int) msg.m_homeLvl);

        }
        if (levelUp)
        {
            // Raised after all panel and furniture updates, and only when the cached level
            // differed.
            homeUpLevelHandle((int) msg.m_homeLvl);
        }
    }


    void OnNetMessage(Network.Messages.GS2U_FreshHomeAreaInfo msg)
    {
        Network.Messages.GS2U_HomeInfo town = null;
        if (myHomeInfo != null && myHomeInfo.m_homeID == msg.m_homeID)
        {
            town = myHomeInfo;
        }
        else if (otherHomeInfo != null && otherHomeInfo.m_homeID == msg.m_homeID)
        {
            town = otherHomeInfo;
        }
        if (town != null)
        {
            //区域信息
            town.m_areas = msg.m_areas;

            //更新家园
            HomeInfoPanel p = UIManager.Instance.FindUISceneByType<HomeInfoPanel>(false);
            if (p != null)
            {
                p.UpdateUI();
            }

            HomesteadPanel h = UIManager.Instance.FindUISceneByType<HomesteadPanel>(false);
            if (h != null)
            {
                h.UpdateUI();
            }

            BreedPanel m = UIManager.Instance.FindUISceneByType<BreedPanel>(false);
            if (m != null)
            {
                m.UpdatePetListData();
            }
        }
    }

    /// <summary>
    /// 进入家园
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_EnterHome msg)
    {
        // currMapBelong must be set first, because isMyHomeMap and LoadHomestead depend on it. If
        // myHomeInfo has not arrived yet, the map counts as someone else's.
        currMapBelong = msg.m_ownerID;

        isMyHomeMap = myHomeInfo != null && myHomeInfo.m_ownerID == currMapBelong;
        MAPNode node = MAndPManager.Instance.CurBattleInfo;
        // When the current mount or pet is in battle state, the server is asked to hide it before
        // the home loads.
        if (node != null && node.Status == TState.BattleIn)
        {
            Network.Messages.U2GS_HideMountPet req = new Network.Messages.U2GS_HideMountPet();
            Network.Networker.Instance.SendMessage(req);
        }

        LoadHomestead();
    }
    /// <summary>
    /// 同步已种植的植物
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_HomePlant_Sync msg)
    {


        // The server list replaces the cache wholesale. Red points for pests and picking are
        // recomputed from it.
        listPlant = msg.m_listPlant;
        HomesteadPanel p = UIManager.Instance.FindUISceneByType<HomesteadPanel>(false);
        if (p != null)
        {
            p.UpdateUI();
        }
        RedPointManager.Instance.MarkRedPointChange(RedPointType.Home_Insert);
        RedPointManager.Instance.MarkRedPointChange(RedPointType.Home_Pick);
    }

    void OnNetMessage(Network.Messages.GS2U_HomePlantOperate_Ack msg)
    {
        // Only a successful operation changes the cache. The plant replaces the entry with the
        // same area type and item uid, or is appended if none exists.
        if (msg.m_reason == (uint)Message_RC.NONE)
        {

            if (listPlant == null)
            {
                listPlant = new List<Network.Messages.Plant>();
            }
            bool change = false;
            for (int i = 0; i < listPlant.Count; ++i)
            {
                if (listPlant[i].m_areaType == msg.m_plant.m_areaType && listPlant[i].m_itemUid == msg.m_plant.m_itemUid)
                {
                    listPlant[i] = msg.m_plant;
                    change = true;
                    break;
                }
            }
            if (!change)
            {
                listPlant.Add(msg.m_plant);
            }

            string tip = "";
            // Only watering and pest removal show a tip. Other operation types update silently.
            switch ((Network.Messages.HomePlantOperateType)msg.m_operateType)
            {
                case Network.Messages.HomePlantOperateType.WATER:
                    {
                        tip = TextManager.GetText_S(TextDef.plant_water_success);
                    }
                    break;
                case Network.Messages.HomePlantOperateType.ELIMINATE_PESTIS:
                    {
                        tip = TextManager.GetText_S(TextDef.plant_pestis_clear);
                    }
                    break;
            }
            if (!string.IsNullOrEmpty(tip))
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, tip);
            }

            HomesteadPanel h = UIManager.Instance.FindUISceneByType<HomesteadPanel>(false);
            if (h != null)
            {
                h.UpdatePlantation(msg.m_plant);
            }

            RedPointManager.Instance.MarkRedPointChange(RedPointType.Home_Insert);
            RedPointManager.Instance.MarkRedPointChange(RedPointType.Home_Pick);
        }
    }

    void OnNetMessage(Network.Messages.GS2U_HomeFarming_Sync msg)
    {
        // A null list clears the existing cache. Otherwise the cache becomes the message's list
        // itself.
        if (msg.m_petList != null)
        {
            listBreedPet = msg.m_petList;
        }
        else
        {
            listBreedPet.Clear();
        }
        HomesteadPanel h = UIManager.Instance.FindUISceneByType<HomesteadPanel>(false);
        if (h != null)
        {
            h.UpdateUI();
        }
    }

    void OnNetMessage(Network.Messages.GS2U_PutPetInFarmingResults_Sync msg)
    {
        // Result 1 is treated as success. Any other result shows the max-count tip and leaves the
        // list unchanged.
        if (msg.m_result == 1)
        {
            listBreedPet.Add(msg.m_petFarming);

            HomesteadPanel h = UIManager.Instance.FindUISceneByType<HomesteadPanel>(false);
            if (h != null)
            {
                h.UpdateUI();
            }
            BreedPanel m = UIManager.Instance.FindUISceneByType<BreedPanel>(false);
            if (m != null)
            {
                m.UpdatePetListData();
            }
        }
        else
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.home_breed_maxcount));
        }
    }

    void OnNetMessage(Network.Messages.GS2U_PutOutPetFarmingResults_Sync msg)
    {
        // Any result other than 1 is ignored without a message.
        if (msg.m_result == 1)
        {
            RemoveBreedPet(msg.m_petID);
            HomesteadPanel h = UIManager.Instance.FindUISceneByType<HomesteadPanel>(false);
            if (h != null)
            {
                h.UpdateUI();
            }

            BreedPanel m = UIManager.Instance.FindUISceneByType<BreedPanel>(false);
            if (m != null)
            {
                m.UpdatePetListData();
            }
        }
    }

    void OnNetMessage(Network.Messages.GS2U_GetPetFoodResults_Sync msg)
    {
        if (msg.m_result == 1)
        {
            HomesteadPanel h = UIManager.Instance.FindUISceneByType<HomesteadPanel>(false);
            if (h != null)
            {
                h.breed.FeedPet(msg.m_petID);
            }

            // The pet node supplies the name shown in the food tip, and the item config supplies
            // the item name and count text.
            MAPNode petnode = MAndPManager.Instance.GetInfoByID(msg.m_petID);
            Cfgitem item = Cfgitem.Get(msg.m_itemID);

            if (item != null)
            {
                var tip = string.Format(TextManager.GetText_S(TextDef.zoo_pet_getfood), petnode.Name, item.name + "x" + msg.m_num);
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, tip);
            }
            BreedPanel m = UIManager.Instance.FindUISceneByType<BreedPanel>(false);
            if (m != null)
            {
                m.UpdatePetListData();
            }
        }
    }

    void OnNetMessage(Network.Messages.GS2U_HomeVisitList msg)
    {
        // Page 0 carries neighbor requests. Any other page carries friend requests for that page.
        if (msg.m_paga == 0)
        {
            listNeighborVisit = msg.m_visits;
        }
        else
        {
            {
                // A null list keeps the previous page number, but the null is still stored for
                // that page.
                currFriendVisitReqPage = (msg.m_visits == null) ? currFriendVisitReqPage : msg.m_paga;
                allFriendVisitCount = (int)msg.m_allnumber;
                if (friendsDic.ContainsKey((int)msg.m_paga))
                {
                    friendsDic[(int)msg.m_paga] = msg.m_visits;
                }
                else
                {
                    friendsDic.Add((int)msg.m_paga, msg.m_visits);
                }
            }
        }
        {
            // The friends callback fires for neighbor and friend pages alike.
            if (updateFriends != null)
            {
                updateFriends();
            }
        }

        HomeInfoPanel h = UIManager.Instance.FindUISceneByType<HomeInfoPanel>(false);
        if (h != null)
        {
            h.UpdateVisitList();
        }
    }

    void OnNetMessage(Network.Messages.GS2U_VisitRecord msg)
    {
        //这里是服务器主动发的，不需要显示tip
        listVisitRecord = msg.m_lists;
        // Sorted newest first by timestamp.
        if (listVisitRecord != null)
        {
            //按时间逆序排序
            listVisitRecord.Sort((_a, _b) => { return _b.m_timestamp.CompareTo(_a.m_timestamp); });
        }
        HomeInfoPanel h = UIManager.Instance.FindUISceneByType<HomeInfoPanel>(false);
        if (h != null)
        {
            // Prefs are read and rewritten only while the info panel is open. The order matters:
            // the previous time is read, the panels refresh using it, and then it is overwritten
            // with now.
            var prop = LPersistentData.props;
            string keyname = m_prefs + prop.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString();
            var prefsStr = UnityEngine.PlayerPrefs.GetString(keyname);
            m_Recordshistorytime = System.Convert.ToUInt64(string.IsNullOrEmpty(prefsStr) ? "0" : prefsStr);

            h.UpdateRecordPanel();
            h.ShowNearMsg();
            SaveRecHistoryList();
        }
    }

    void OnNetMessage(Network.Messages.GS2U_GivingFurniTrueForPartnerResult msg)
    {
        if (msg == null)
            return;
        // The tip and panel update happen only on success with the present panel open. Failures
        // are silent.
        PresentFurniPanel _panel = UIManager.Instance.FindUISceneByType<PresentFurniPanel>(false);
        if (_panel != null)
        {
            if (msg.m_isSucc)
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.giveGift_strings_2));  
                _panel.UpdatePanel(msg);
            }
        }
    }
    #endregion
}
