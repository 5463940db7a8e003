/*
 * Shows the action menu for a plant growing on a piece of home furniture. OpenWith finds or
 * creates the scene, stores the area id and furniture uid, and calls UpdateUI. UpdateUI loads the
 * Plant from HomeManager, the furniture, and the plant's config row, and draws the health marker.
 * Every three seconds Update recomputes the growth stage with GetPlantStatusType and rewrites the
 * three labels. Button clicks become operation codes sent in U2GS_HomePlantOperate_Request, and
 * the fertilizer slots send operation 5 with an item id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;
using Network.Messages;
using Database;
using Common;

public class PlantOpMenuPanel : UIScene
{
    int areaId;
    ulong furnitureUid;

    GameObject goFertilization;
    
    UILabel plantInfo;
    UILabel furnInfo;
    UILabel stageInfo;

    /// <summary>
    /// Seconds until the next label refresh. It starts at 0, so the first Update refreshes at once.
    /// </summary>
    float updateDelta;

    Plant plant;
    Furniture.FurnitureBase furniture;
    Cfghome_plants cfg;

    /// <summary>
    /// Set by ClickBtnHandler and read by SendOpMsg. It is a field because the clear confirmation
    /// sends later, from a callback.
    /// </summary>
    byte operateType;

    public static PlantOpMenuPanel OpenWith(int _areaId, ulong furnitureUid)
    {
        PlantOpMenuPanel scene = Common.UIManager.Instance.FindUISceneByType<PlantOpMenuPanel>();

        if (scene == null)
        {
            scene = Common.UIManager.Instance.OpenScene<PlantOpMenuPanel>("UI/Panel/Home/PlantOpMenuPanel", false);
        }
        else
        {
            scene.gameObject.SetActive(true);
        }
        scene.areaId = _areaId;
        scene.furnitureUid = furnitureUid;
        scene.UpdateUI();
        return scene;
    }

    protected override void OnUIResLoaded()
    {
        goFertilization = rootTransform.Find("Fertilization").gameObject;
        plantInfo = rootTransform.Find("PlantInfo").GetComponent<UILabel>();
        furnInfo = rootTransform.Find("FurnInfo").GetComponent<UILabel>();
        stageInfo = rootTransform.Find("StageInfo").GetComponent<UILabel>();

        UIEventListener.Get(rootTransform.Find("SpBg").gameObject).onClick = ClickBgHandler;
        // Wires Btn1 to Btn5; each listener's parameter holds the button number that
        // ClickBtnHandler switches on.
        for (int i = 1; i < 6; i++)
        {
            UIEventListener uiLis = UIEventListener.Get(rootTransform.Find("Btn" + i).gameObject);
            uiLis.parameter = i;
            uiLis.onClick = ClickBtnHandler;
        }

        UpdateFertilization();
    }

    void Update()
    {
        updateDelta -= Time.deltaTime;
        if (updateDelta > 0)
        {
            return;
        }
        // Adding 3 rather than setting it keeps the refresh period even when a frame overshoots.
        updateDelta += 3.0f;

        int status = GetPlantStatusType();
        string info = "";
        switch (status)
        {
            case 0:
            case 1:
                // Growth times are in minutes, so elapsed seconds are divided by 60. Example:
                // growtime {30, 90} with 50 minutes elapsed gives t = 70, which is over 60, so
                // home_plants1 shows 1 hour. With 100 minutes elapsed, t = 20 and home_plants2
                // shows 20 minutes. The value never drops below 1.
                int t = 1;
                if (plant != null && cfg != null && cfg.growtime.Length >= 2)
                {
                    int tCur = (int)((GameTime.GetCurTime - plant.m_time) / 60);
                    t = cfg.growtime[0] + cfg.growtime[1] - tCur;
                }
                t = t < 1 ? 1 : t;
                if (t > 60)
                {
                    int tHour = t / 60;
                    info = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.home_plants1), tHour);
                }
                else
                {
                    info = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.home_plants2), t);
                }               
                break;
            // Stage 2 means the first two growth periods have passed; stage 3 is also returned
            // whenever health is 0 or less.
            case 2:
                info = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.home_plants4), cfg.name);
                break;
            case 3:
                info = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.home_plants5), cfg.name);
                break;
        }
        furnInfo.text = furniture.Name;
        plantInfo.text = cfg == null ? "" : string.Format(Locale.TextManager.GetText_S(Locale.TextDef.home_plants6), cfg.name);
        stageInfo.text = info;
    }

    void UpdateUI()
    {
        plant = Singleton<HomeManager>.Instance.GetPlant(furnitureUid);
        furniture = Singleton<Furniture.FurnitureDataManager>.Instance.GetFurnitureByUid(furnitureUid);
        cfg = plant == null ? null : Cfghome_plants.Get(plant.m_id);

        // The labels are looked up again because OpenWith can call this on a reused scene.
        plantInfo = rootTransform.Find("PlantInfo").GetComponent<UILabel>();
        furnInfo = rootTransform.Find("FurnInfo").GetComponent<UILabel>();
        stageInfo = rootTransform.Find("StageInfo").GetComponent<UILabel>();
        plantInfo.text = "";
        furnInfo.text = "";
        stageInfo.text = "";

        // Health below the first configured threshold shows State_2, below the second shows
        // State_1, and otherwise State_0.
        int[] statusTexture = Cfgglobalsetup.GetIntArray("plants_healthstatus");
        UISprite sp = rootTransform.Find("SpStatus").GetComponent<UISprite>();
        if (plant.m_health < statusTexture[0])
        {
            sp.spriteName = "State_2";
        }
        else if (plant.m_health < statusTexture[1])
        {
            sp.spriteName = "State_1";
        }
        else
        {
            sp.spriteName = "State_0";
        }
        // Places the marker along the health bar. Health 50 gives x = 50 / 100 * 300 - 25 = 125.
        sp.transform.localPosition = new Vector3(plant.m_health / 100f * 300 - 25, 75, 0);
        rootTransform.Find("LblStatus").GetComponent<UILabel>().text = plant.m_health.ToString();
    }

    /// <summary>
    /// Counts how many growth periods have fully passed since planting, converting each from
    /// minutes to seconds. A -1 entry ends the list early. Example: growtime {30, 90, -1} with
    /// 12000 s elapsed leaves 10200, then 4800, then stops at -1, giving 2. A missing plant or
    /// config returns 0.
    /// </summary>
    int GetPlantStatusType()
    {
        if (plant == null || cfg == null)
        {
            return 0;
        }

        long t = (long)GameTime.GetCurTime - plant.m_time;
        int id = 0;
        for (int i = 0; i < 3; i++)
        {
            if (cfg.growtime[i] == -1) { break; }
            t -= cfg.growtime[i] * 60L;
            if (t < 0)
            {
                break;
            }
            id++;
        }

        if (plant.m_health <= 0)
        {
            id = 3;
        }

        return id;
    }

    void UpdateFertilization()
    {
        // Only the first two items of type 32 fill the SpItem1 and SpItem2 slots; if fewer exist,
        // the remaining slots are left as they are.
        List<Cfgitem> items = Cfgitem.GetByType(32);
        for (int i = 0; i < 2; i++)
        {
            if (items.Count <= i)
            {
                break;
            }
            Transform tSlot = goFertilization.transform.FindChild("SpItem" + (i + 1));
            UISprite sp = tSlot.FindChild("SpIcon").GetComponent<UISprite>();
            UILabel lblName = tSlot.FindChild("LblName").GetComponent<UILabel>();
            UILabel lblCost = tSlot.FindChild("LblCost").GetComponent<UILabel>();
            UIResourPath.SetAllIcon(ResourceType.Item, sp, items[i].iconPath.ToString());
            lblName.text = items[i].name;
            lblCost.text = items[i].price + Locale.TextManager.GetText_S(Locale.TextDef.role_gold);

            UIEventListener uiLis = UIEventListener.Get(tSlot.gameObject);
            uiLis.parameter = items[i].id;
            // The value stored last is the one ClickFertilizationHandler reads back as the item
            // id.
            uiLis.parameter = (ushort)items[i].id;
            uiLis.onClick = ClickFertilizationHandler;
        }
    }

    protected override void OnPreDestroy()
    {
    }

    void ClickBgHandler(GameObject obj)
    {
        Common.UIManager.Instance.CloseScene(this);
    }

    /// <summary>
    /// Sends fertilize operation 5 with the clicked slot's item id, then closes the menu.
    /// </summary>
    void ClickFertilizationHandler(GameObject obj)
    {
        UIEventListener uiLis = UIEventListener.Get(obj);
        U2GS_HomePlantOperate_Request msg = new U2GS_HomePlantOperate_Request();
        msg.m_areaType = (byte)areaId;
        msg.m_homeID = Singleton<HomeManager>.Instance.GetCurrMapHomeInfo().m_homeID;
        msg.m_itemUid = plant.m_itemUid;
        msg.m_itemID = (UInt16)uiLis.parameter;
        msg.m_operateType = 5;
        Networker.Instance.SendMessage(msg);
        Common.UIManager.Instance.CloseScene(this);
    }

    void ClickBtnHandler(GameObject obj)
    {
        int id = (int)UIEventListener.Get(obj).parameter;
        // Local copies shadow the fields; cfg is used only for the plant name in the clear prompt.
        Plant plant = Singleton<HomeManager>.Instance.GetPlant(furnitureUid);
        Cfghome_plants cfg = plant == null ? null : Cfghome_plants.Get(plant.m_id);

        // While the plant is at stage 2, buttons 1 to 3 are refused with a prompt and the menu
        // stays open.
        if (GetPlantStatusType() == 2)
        {
            if (id == 1 || id == 2 || id == 3)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.home_plants_forbidden1)
                    , null, null, 0, MsgPriority.Low, true, true);
                return;
            }
        }

        switch (id)
        {
            case 1:
                operateType = 4;
                break;
            case 3:
                operateType = 6;
                break;
            case 4:
                operateType = 2;
                break;
            case 5:
                operateType = 3;
                break;

        }

        if (id == 2)
        {
            goFertilization.SetActive(!goFertilization.activeSelf);
            return;
        }
        else if (id == 4) //清除按钮需要弹出提示面板
        {
            ConfirmPanel.OpenWith(Locale.TextManager.GetText_S(Locale.TextDef.home_plants_clean) + cfg.name + " ？",
                isOk => { if (isOk) { SendOpMsg(); } });
        }
        else
        {
            SendOpMsg();
        }

        // Reached by every path except a refusal and button 2. For button 4 the menu closes while
        // the confirmation is still open.
        Common.UIManager.Instance.CloseScene(this);
    }

    void SendOpMsg()
    {
        U2GS_HomePlantOperate_Request msg = new U2GS_HomePlantOperate_Request();
        msg.m_areaType = (byte)areaId;
        // The home id comes from the home on the current map, not from the stored furniture.
        msg.m_homeID = Singleton<HomeManager>.Instance.GetCurrMapHomeInfo().m_homeID;
        msg.m_itemUid = plant.m_itemUid;
        msg.m_operateType = operateType;
        Networker.Instance.SendMessage(msg);
    }
}
