/*
 * Shows a home breeding panel for the Eden area. It lists the pets that are lit, with pets already
 * in breeding placed first. For the selected pet it shows the experience gained, and it sends
 * put-in, take-back and area-upgrade requests to the server. The panel builds its widgets once
 * when its UI resources load. UpdatePetListData then refills the data, RepositionList lays out
 * rows around the selection, and ResetCurrSelect fills the exp label and buttons, which Update
 * also refreshes every three seconds. BreedPet separately drives a pet model that alternates
 * between idling and running to random points in the breed area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Locale;
using Daily;
using Common;
using Network;
using Network.Messages;
using MountAndPet;
using Network.ServerConfig;

/// <summary>
/// Row transforms in listTransItem line up by index with listCurrPet after sorting, and click
/// handlers store that index as their parameter.
/// </summary>
public class BreedPanel : UIScene
{
    /// <summary>
    /// Distance in the same units as position2d and the breed area center; going beyond it closes
    /// the panel.
    /// </summary>
    const float CLOSE_DISTANCE = 30f;
    /// <summary>
    /// Binds widgets and handlers before filling data, because InitPetList and UpdatePetListData
    /// read these fields. It ends by sliding the info block into place over 0.3 seconds.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        UIEventListener.Get(rootTransform.Find("Anchor/Info/BtnExit").gameObject).onClick = ClickBgHandler;
        UIEventListener.Get(rootTransform.Find("Anchor/Info/BtnUp").gameObject).onClick = ClickBtnUpHandler;
        lblName = rootTransform.Find("Anchor/Info/LblName").GetComponent<UILabel>();
        lblCurr = rootTransform.Find("Anchor/Info/LblCurr").GetComponent<UILabel>();

        Transform transList = rootTransform.Find("Anchor/Info/List");
        scrollView = transList.GetComponent<UIScrollView>();
        transBtns = transList.Find("Btns");
        goBtn1 = transBtns.Find("Btn1").gameObject;
        goBtn2 = transBtns.Find("Btn2").gameObject;
        lblExp = transBtns.Find("LblExp").GetComponent<UILabel>();
        lblBtn1 = transBtns.Find("Btn1/Label").GetComponent<UILabel>();
        lblBtn2 = transBtns.Find("Btn2/Label").GetComponent<UILabel>();
        lblTitle1 = transList.Find("SpTitle1/Label").GetComponent<UILabel>();
        transSpTitle2 = transList.Find("SpTitle2");

        UIEventListener.Get(goBtn1).onClick = ClickBtn1Handler;
        UIEventListener.Get(goBtn2).onClick = ClickBtn2Handler;

        InitPetList();
        UpdatePetListData();

        TweenPosition.Begin(rootTransform.Find("Anchor/Info").gameObject, 0.3f, new Vector3(152, 0, 0));
    }

    /// <summary>
    /// Reuses an existing panel instance by reactivating it rather than opening a second scene, so
    /// a reopened panel keeps its rows and current selection.
    /// </summary>
    public static BreedPanel Open()
    {
        var p = UIManager.Instance.FindUISceneByType<BreedPanel>();
        if (p == null)
        {
            p = UIManager.Instance.OpenScene<BreedPanel>("UI/Panel/Home/BreedPanel");
        }
        else
        {
            p.gameObject.SetActive(true);
        }
        return p;
    }

    void Update()
    {
        CheckAutoClose();
        CheckAutoUpdateSelected();
    }

    /// <summary>
    /// Accumulates frame time so the distance check runs about once every two seconds instead of
    /// every frame.
    /// </summary>
    float autoCloseDelta;
    PelnoTra.LocalPlayer lp;
    /// <summary>
    /// The local player is looked up lazily and cached. It stays null until the active scene can
    /// supply one, and it is cleared in OnPreDestroy.
    /// </summary>
    void CheckAutoClose() // 与家园区域的距离
    {
        autoCloseDelta += Time.deltaTime;
        if (autoCloseDelta < 2)
            return;
        autoCloseDelta = 0;
        if (null == lp)
        {
            var scene = WorldState.activeScene;
            lp = scene == null ? null : scene.GetLocalPlayer();
        }

        if (null == lp)
            return;

        // For example, a player 31 units from breedAreaCenter gets the panel closed on the next
        // two-second check.
        if (Vector2.Distance(lp.position2d, Database.Cfghome_area.breedAreaCenter) > CLOSE_DISTANCE)
            UIManager.Instance.CloseScene(this);
    }

    float autoUpdateSelectedDelta;
    /// <summary>
    /// Re-runs ResetCurrSelect about every three seconds so the exp and time-left text follows
    /// elapsed game time.
    /// </summary>
    void CheckAutoUpdateSelected()
    {
        autoUpdateSelectedDelta += Time.deltaTime;
        if (autoUpdateSelectedDelta < 3)
            return;
        autoUpdateSelectedDelta = 0;
        ResetCurrSelect();
    }

    /// <summary>
    /// Creates one row clone per lit pet, in MAPetList order. The row count is fixed here, and
    /// UpdatePetListData later indexes these rows with the same count.
    /// </summary>
    void InitPetList()
    {
        listTransItem = new List<Transform>();
        UnityEngine.GameObject goItem = rootTransform.Find("Anchor/Info/List/Item").gameObject;
        var l = Singleton<MAndPManager>.Instance.MAPetList;
        // index counts only lit pets, so a click parameter is the row's position among visible
        // rows, not its position in MAPetList.
        int index = 0;
        for (int i = 0; i < l.Count; i++)
        {
            if (l[i].IsLight)
            {
                var go = GameObject.Instantiate(goItem);
                listTransItem.Add(go.transform);
                go.SetActive(true);
                go.transform.parent = goItem.transform.parent;
                // This position is provisional; RepositionList overwrites every row's
                // localPosition.
                go.transform.localPosition = new Vector3(0, -105 * i, 0);
                go.transform.localScale = Vector3.one;

                UIEventListener listener = UIEventListener.Get(go);
                listener.parameter = index;
                listener.onClick = ClickItemHandler;

                ++index;
            }
        }
    }

    /// <summary>
    /// Refreshes the headers, rebuilds listCurrPet from lit pets, sorts it, binds each row, scrolls
    /// to the selection, then lays out and refreshes the selection. It is public so it can be
    /// called again to refresh the panel.
    /// </summary>
    public void UpdatePetListData()
    {
        int currLevel = Singleton<HomeManager>.Instance.GetAreaLevel((int)AreaType.Eden);
        Database.Cfghome_area cfg = Database.Cfghome_area.GetByIdAndLevel((int)AreaType.Eden, currLevel);

        lblName.text = cfg.name;
        lblCurr.text = T(TextDef.home_breed_curVal) + Singleton<HomeManager>.Instance.listBreedPet.Count + "/" + Singleton<HomeManager>.Instance.breedMaxNum;
        lblTitle1.text = T(TextDef.home_breed_zone) + "（" + Singleton<HomeManager>.Instance.listBreedPet.Count + "/" + Singleton<HomeManager>.Instance.breedMaxNum + "）";

        // listCurrPet is rebuilt on each call, and length counts the same lit pets, so it equals
        // listCurrPet.Count.
        listCurrPet.Clear();
        var l = Singleton<MAndPManager>.Instance.MAPetList;
        int length = 0;

        for (int i = 0; i < l.Count; i++)
        {
            if (l[i].IsLight)
            {
                listCurrPet.Add(l[i]);
                ++length;
            }
        }

        // With no lit pets the action block is hidden and the method returns before selection,
        // layout and scroll run, since they index listCurrPet[0].
        if (listCurrPet.Count == 0)
        {
            transBtns.gameObject.SetActive(false);
            return;
        }
        transBtns.gameObject.SetActive(true);

        // 排序
        listCurrPet.Sort((a, b) =>
            {
                // Pets in breeding sort before the rest. The comparer returns 0 inside each group,
                // and List.Sort is not stable, so order within a group may differ from MAPetList.
                if (Singleton<HomeManager>.Instance.IsBreedPet(a.ID) && !Singleton<HomeManager>.Instance.IsBreedPet(b.ID))
                    return -1;
                if (!Singleton<HomeManager>.Instance.IsBreedPet(a.ID) && Singleton<HomeManager>.Instance.IsBreedPet(b.ID))
                    return 1;
                return 0;
            });

        // The first refresh selects the first sorted pet; later refreshes keep the chosen id.
        if (currPetId == -1)
        {
            currPetId = listCurrPet[0].ID;
        }

        // n becomes the sorted index of the selected pet and stays 0 if that id is no longer
        // listed.
        int n = 0;
        var zooCfg = Database.Cfghome_zoo.Get(currLevel);
        for (int i = 0; i < length; i++)
        {
            if (currPetId == listCurrPet[i].ID)
            {
                n = i;
            }
            UILabel lblPetName = listTransItem[i].Find("LblName").GetComponent<UILabel>();
            UILabel lblState = listTransItem[i].Find("LblState").GetComponent<UILabel>();
            UISprite spHead = listTransItem[i].Find("Icon").GetComponent<UISprite>();
            GameObject goHungry = listTransItem[i].Find("SpHungry").gameObject;

            lblPetName.text = listCurrPet[i].Name;
            // For a pet in breeding, the hungry marker shows while today's feeding counter is
            // below the zoo config's food_times. Other pets show no state text and no marker.
            if (Singleton<HomeManager>.Instance.IsBreedPet(listCurrPet[i].ID))
            {
                int breedTimes = Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.DailyType_Home_PetFarming, listCurrPet[i].ID);
                lblState.text = "饲养中";
                goHungry.SetActive(breedTimes < zooCfg.food_times);
            }
            else
            {
                lblState.text = "";
                goHungry.SetActive(false);
            }
            UIResourPath.SetAllIcon(ResourceType.Item, spHead, listCurrPet[i].Icon.ToString());
        }

        // 计算当前宠坐标, 滚动列表 
        float dragY = length > 4 ? (float)n / (length - 4) : 0;
        // Worked example: with 10 rows and the selection at n = 3, dragY = 3 / 6 = 0.5. At n = 8,
        // 8 / 6 is clamped to 1. With 4 or fewer rows no scrolling is needed, so dragY is 0.
        if (dragY > 1)
            dragY = 1;
        scrollView.SetDragAmount(0, dragY, false);

        // 重新布局列表
        RepositionList();

        // Must run after RepositionList so the buttons and exp label are set for the pet that
        // RepositionList placed them under.
        ResetCurrSelect();
    }

    /// <summary>
    /// Stacks rows 90 units apart. It inserts the second title before the first pet not in
    /// breeding, and pushes later rows down 40 extra under a selected breeding pet to make room for
    /// its action block.
    /// </summary>
    void RepositionList()
    {
        float offsetY = 0;
        bool isEdenTitlePosed = false;
        bool isBreedPet = Singleton<HomeManager>.Instance.IsBreedPet(currPetId);
        // The first group's offset is 12; once the second title is placed it becomes 40, adding
        // that title's height to every later row.
        float titleDeltaY = 12;
        for (int i = 0; i < listTransItem.Count; i++)
        {
            if (!isEdenTitlePosed)
            {
                if (!Singleton<HomeManager>.Instance.IsBreedPet(listCurrPet[i].ID))
                {
                    isEdenTitlePosed = true;
                    // Example: if the first non-breeding pet is row 2 with no offset yet, the
                    // title goes to -180 - 13 - 12 = -205, and the row itself to -180 - 40 = -220.
                    transSpTitle2.localPosition = new Vector3(1, -90 * i - offsetY - 13 - titleDeltaY, 0);
                    titleDeltaY = 40;
                }
            }
            listTransItem[i].localPosition = new Vector3(0, -90 * i - offsetY - titleDeltaY, 0);

            Transform trans = listTransItem[i].FindChild("Sprite");
            if (listCurrPet[i].ID == currPetId)
            {
                // offsetY is set at the selected row and takes effect only from the next row on.
                // The action block sits 26 below the selected row's top.
                offsetY = isBreedPet ? 40 : 0;
                trans.localPosition = new Vector3(-1, isBreedPet ? -120 : -89, 0);
                transBtns.localPosition = new Vector3(0, -90 * i - 26 - titleDeltaY, 0);
            }
            else
            {
                trans.localPosition = new Vector3(-1, -89, 0);
            }
            // While every row so far is in breeding, the second title is moved after each row. It
            // ends below the last row when no pet outside breeding exists.
            if (!isEdenTitlePosed)
            {
                transSpTitle2.localPosition = new Vector3(1, -90 * (i + 1) - offsetY - 13 - titleDeltaY, 0);
            }
        }
    }
    /// <summary>
    /// Fills the exp label and buttons for currPetId. In breeding it shows exp so far and time left
    /// with take-back and feed buttons. Otherwise it shows a single put-in button and a full notice
    /// once today's allowance is used.
    /// </summary>
    void ResetCurrSelect()
    {
        bool isBreedPet = Singleton<HomeManager>.Instance.IsBreedPet(currPetId);
        var currCfg = Database.Cfghome_zoo.Get(Singleton<HomeManager>.Instance.GetAreaLevel((int)AreaType.Eden));
        if (isBreedPet) // 饲养中
        {
            var breedPet = Singleton<HomeManager>.Instance.GetBreedPet(currPetId);
            // Elapsed units are the time since m_time divided by 60, plus m_deltaTime, capped at
            // exp_get[1]. Example: 300 elapsed, m_deltaTime 2, cap 10 gives 7 and leaves 3.
            var breedTimeHour = (GameTime.GetCurTime - breedPet.m_time) / 60 + breedPet.m_deltaTime;
            breedTimeHour = Math.Min((ulong)currCfg.exp_get[1], breedTimeHour);
            var breedTimeHourLeft = currCfg.exp_get[1] - (int)breedTimeHour;
            // Exp counts only the units since m_time plus m_lastdeltaTime, times exp_get[0].
            // Continuing the example with m_lastdeltaTime 1 and exp_get[0] 5: (7 - 2 + 1) * 5 =
            // 30. Negative results are shown as 0.
            var gotExp = (int)(breedTimeHour - breedPet.m_deltaTime + breedPet.m_lastdeltaTime) * currCfg.exp_get[0];
            if (gotExp < 0)
                gotExp = 0;
            if (breedTimeHourLeft > 0)
            {
                lblExp.text = T(TextDef.home_breed_gotExp) + "" + gotExp + "\n[6cd9d0]" + breedTimeHourLeft + T(TextDef.home_breed_maxMin);
            }
            else
            {
                lblExp.text = T(TextDef.home_breed_fullExp);
            }
            lblExp.transform.localPosition = new Vector3(-120, -75, 0);
            lblExp.GetComponent<BoxCollider>().enabled = true;

            lblBtn1.text = T(TextDef.home_breed_getback);
            lblBtn2.text = T(TextDef.home_breed_feed);
            goBtn2.SetActive(true);
            goBtn1.transform.localPosition = new Vector3(100, 0, 0);
        }
        else
        {
            // A pet outside breeding checks today's breeding-time counter against the same cap; at
            // or past it, the full-exp text shows.
            var todayBreedTimeHour = Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.DailyType_Home_PutPetFarmingTime, currPetId);
            var leftTimeHour = currCfg.exp_get[1] - todayBreedTimeHour;
            lblExp.text = leftTimeHour > 0 ? "" : T(TextDef.home_breed_fullExp);
            lblExp.transform.localPosition = new Vector3(-60, -20, 0);
            lblExp.GetComponent<BoxCollider>().enabled = false;

            lblBtn1.text = T(TextDef.home_breed_rest);
            goBtn2.SetActive(false);
            goBtn1.transform.localPosition = new Vector3(100, -20, 0);
        }
    }



    /// <summary>
    /// Clicking the exit button closes the scene, as leaving the breed area does.
    /// </summary>
    void ClickBgHandler(GameObject obj)
    {
        UIManager.Instance.CloseScene(this);
    }

    /// <summary>
    /// Builds a requirement list for the next Eden level, with unmet lines wrapped in NGUI color
    /// tags. It asks for confirmation and then sends the upgrade request; it returns early with a
    /// max-level prompt when no next level is configured.
    /// </summary>
    void ClickBtnUpHandler(GameObject obj)
    {
        int currLevel = Singleton<HomeManager>.Instance.GetAreaLevel((int)AreaType.Eden);
        var nextCfg = Database.Cfghome_area.GetByIdAndLevel((int)Network.ServerConfig.AreaType.Eden, currLevel + 1);
        if (nextCfg == null)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, T(TextDef.got_max_level));
            return;
        }
        var currCfg = Database.Cfghome_area.GetByIdAndLevel((int)AreaType.Eden, currLevel);
        // Requirements are read from the current level's config row, not the next level's.
        bool enoughHomeLevel = currCfg.homelevel <= Singleton<HomeManager>.Instance.GetMyHomeInfo().m_homeLvl;
        string lblMsg = (!enoughHomeLevel ? "[ff0000]" : "") + T(TextDef.home_level) + currCfg.homelevel + T(TextDef.level) + (!enoughHomeLevel ? "[-]" : "");


        // Material entries with fewer than two values or an unknown item id are skipped. Each
        // entry is a pair of item id and required count.
        for (int i = 0; i < currCfg.materials.Length; i++)
        {
            if (currCfg.materials[i].Length >= 2)
            {
                var itemCfg = Database.Cfgitem.Get(currCfg.materials[i][0]);
                if (itemCfg != null)
                {
                    enoughHomeLevel = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(itemCfg.id) >= currCfg.materials[i][1];
                    lblMsg = lblMsg + "\n" + (!enoughHomeLevel ? "[ff0000]" : "") + itemCfg.name + " x" + currCfg.materials[i][1] + (!enoughHomeLevel ? "[-]" : "");
                }
            }
        }

        // Coin costs compare against base props. The combined diamond case counts bound and
        // unbound diamonds together, and a cost of an unlisted type adds no line.
        var props = PelnoTra.LPersistentData.props;
        var _diamond = props.GetBaseProp<int>(RolebaseAttribute.Diamond);
        var _bindDiamond = props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);
        var _gold = props.GetBaseProp<int>(RolebaseAttribute.Gold);

        for (int i = 0; i < currCfg.coin_cost.Length; i++)
        {
            if (currCfg.coin_cost[i][0] == (int)CostType.CoinType_Gold)
            {
                lblMsg = lblMsg + "\n" + (_gold < currCfg.coin_cost[i][1] ? "[ff0000]" : "") + T(TextDef.role_gold) + " x" + currCfg.coin_cost[i][1] + (_gold < currCfg.coin_cost[i][1] ? "[-]" : "");
            }
            else if (currCfg.coin_cost[i][0] == (int)CostType.CoinType_NewGonggao)
            {
                lblMsg = lblMsg + "\n" + (_diamond + _bindDiamond < currCfg.coin_cost[i][1] ? "[ff0000]" : "") + T(TextDef.consumetype_103) + " x" + currCfg.coin_cost[i][1] + (_diamond + _bindDiamond < currCfg.coin_cost[i][1] ? "[-]" : "");
            }
            else if (currCfg.coin_cost[i][0] == (int)CostType.CoinType_Diamond)
            {
                lblMsg = lblMsg + "\n" + (_diamond < currCfg.coin_cost[i][1] ? "[ff0000]" : "") + T(TextDef.role_diamond) + " x" + currCfg.coin_cost[i][1] + (_diamond < currCfg.coin_cost[i][1] ? "[-]" : "");
            }
        }

        // Only the request is sent here; the panel does not change its own state, leaving the
        // refresh to whatever handles the server's reply.
        ConfirmPanel.OpenWith(T(TextDef.home_breed_upgrade) + nextCfg.name + T(TextDef.home_breed_require) + lblMsg, (isOk) =>
            {
                if (isOk)
                {
                    U2GS_UpgradeHomeArea ask = new U2GS_UpgradeHomeArea();
                    ask.m_homeID = Singleton<HomeManager>.Instance.GetMyHomeInfo().m_homeID;
                    ask.m_areaID = (int)Network.ServerConfig.AreaType.Eden;
                    Networker.Instance.SendMessage(ask);
                }
            });
    }

    /// <summary>
    /// -1 means no selection yet; UpdatePetListData replaces it with the first sorted pet's id.
    /// </summary>
    int currPetId = -1;
    /// <summary>
    /// Clicking the already selected row does nothing; otherwise the row is re-laid and the
    /// selection text refreshed.
    /// </summary>
    void ClickItemHandler(GameObject obj)
    {
        var index = (int)UIEventListener.Get(obj).parameter;
        if (currPetId == listCurrPet[index].ID)
            return;
        currPetId = listCurrPet[index].ID;
        RepositionList();
        ResetCurrSelect();
    }
    /// <summary>
    /// For a pet in breeding it recomputes the same exp as ResetCurrSelect, shows it in a
    /// confirmation and sends the take-back request only on confirm. A pet not in breeding is sent
    /// to breeding immediately, without confirmation.
    /// </summary>
    void ClickBtn1Handler(GameObject obj)
    {
        if (Singleton<HomeManager>.Instance.IsBreedPet(currPetId)) // 放回
        {
            var currCfg = Database.Cfghome_zoo.Get(Singleton<HomeManager>.Instance.GetAreaLevel((int)AreaType.Eden));
            var breedPet = Singleton<HomeManager>.Instance.GetBreedPet(currPetId);
            var breedTimeHour = (GameTime.GetCurTime - breedPet.m_time) / 60 + breedPet.m_deltaTime;
            breedTimeHour = Math.Min((ulong)currCfg.exp_get[1], breedTimeHour);
            var breedTimeHourLeft = currCfg.exp_get[1] - (int)breedTimeHour;
            var gotExp = (int)(breedTimeHour - breedPet.m_deltaTime + breedPet.m_lastdeltaTime) * currCfg.exp_get[0];
            if (gotExp < 0)
                gotExp = 0;
            var petCfg = Database.Cfgpet.Get(currPetId);
            ConfirmPanel.OpenWith("[6cd9d0]" + petCfg.PetName + T(TextDef.home_breed_restresult) + gotExp + T(TextDef.home_breed_Exp) + (breedTimeHourLeft > 0 ? T(TextDef.home_breed_unfullExp) : "") + T(TextDef.home_breed_ifgetback), (isOk) =>
                {
                    if (isOk)
                    {
                        U2GS_PutOutPetFarming ask = new U2GS_PutOutPetFarming();
                        ask.m_homeID = Singleton<HomeManager>.Instance.GetMyHomeInfo().m_homeID;

                        // The pet id is narrowed to ushort for the message field.
                        ask.m_petID = (ushort)currPetId;
                        ask.m_areaType = (int)AreaType.Eden;
                        Networker.Instance.SendMessage(ask);
                    }
                });

        }
        else
        {
            U2GS_PutPetInFarming ask = new U2GS_PutPetInFarming();
            ask.m_homeID = Singleton<HomeManager>.Instance.GetMyHomeInfo().m_homeID;

            ask.m_petID = (ushort)currPetId;
            ask.m_areaType = (int)AreaType.Eden;
            Networker.Instance.SendMessage(ask);
        }
    }
    /// <summary>
    /// Opens the food purchase panel for the selected pet; this button is only active for a pet in
    /// breeding.
    /// </summary>
    void ClickBtn2Handler(GameObject obj)
    {
        BuyFoodPanel.OpenWith(currPetId);
    }

    /// <summary>
    /// Drops the cached local player so a reused panel looks it up again.
    /// </summary>
    protected override void OnPreDestroy()
    {
        lp = null;
    }

    List<Transform> listTransItem;
    Transform transBtns;
    UILabel lblName, lblCurr, lblBtn1, lblBtn2;
    GameObject goBtn1, goBtn2;
    UIScrollView scrollView;
    Transform transSpTitle2;
    UILabel lblTitle1, lblExp;
    List<MAPNode> listCurrPet = new List<MAPNode>();
}

/// <summary>
/// A pet model that alternates between idle (action 1) and running (action 2) on a random timer.
/// Its owner must call Update each frame and set skin and id first.
/// </summary>
public class BreedPet
{
    public int id;
    public PelroTo.EntitySkin skin;
    /// <summary>
    /// Seconds left in the current action; when it reaches zero or below, the action flips.
    /// </summary>
    float randomDelta;
    int currAction = 1; // 1 idle 2 run
    Vector3 targetPos;
    /// <summary>
    /// Each timer expiry toggles the action. Running picks a random breed-area point and faces it;
    /// idling adds id % 5 seconds, so pets with different ids fall out of step.
    /// </summary>
    public void Update()
    {
        randomDelta -= Time.deltaTime;
        if (randomDelta <= 0)
        {
            // The int overload of Random.Range excludes the upper bound, so the wait is 3 to 9
            // whole seconds.
            randomDelta = UnityEngine.Random.Range(3, 10);
            currAction = currAction == 1 ? 2 : 1;
            if (currAction == 2) // 随机选取目标点
            {
                Vector2 tmpPos = Database.Cfghome_area.GetRandomBreedAreaPoint();
                // A zero point is treated as no point available: the pet stays idle and retries
                // after 2 seconds.
                if (tmpPos == Vector2.zero)
                {
                    currAction = 1;
                    randomDelta = 2;
                    return;
                }
                if (skin.mainAnimationPlayer != null)
                {
                    skin.mainAnimationPlayer.Play("run", UnityEngine.WrapMode.Loop);
                }
                // The target keeps the model's current height, so LookAt turns it only
                // horizontally and the run stays level.
                targetPos = new Vector3(tmpPos.x, skin.root.localPosition.y, tmpPos.y);
                skin.root.LookAt(targetPos);
            }
            else
            {
                if (skin.mainAnimationPlayer != null)
                {
                    skin.mainAnimationPlayer.Play("idle", UnityEngine.WrapMode.Loop);
                    randomDelta += (id % 5);
                }
            }
        }
        switch (currAction)
        {
            case 2: // 走路
                // Reaching within 1 unit zeroes the timer, so the next frame switches back to
                // idle.
                if (Vector3.Distance(targetPos, skin.root.localPosition) < 1)
                {
                    randomDelta = 0;
                    return;
                }
                var deltaV3 = targetPos - skin.root.localPosition;
                // Moves at 2 units per second toward the target in local space.
                skin.root.localPosition += deltaV3.normalized * Time.deltaTime * 2;
                break;
        }
    }
}
