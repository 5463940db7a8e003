/*
 * Shows a thirty-day login gift panel with one row per gift record and a 3D preview of the
 * selected gift. OnUIResLoaded reads the player's sex, career, level and total login days, loads
 * the gift table, and then calls InitDailyList. InitDailyList builds the rows and auto-selects one
 * through OnClick_Tab. OnClick_Tab swaps the banner texture via UpdatePanel and rebuilds the
 * preview via UpdateWingModel. UpdateWingModel releases the previous model before creating a new
 * one, so m_skinUi and m_playerSkin hold at most the current preview. OnPreDestroy releases both
 * and closes the camera opened on load.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Common;
using PelnoTra;
using Common.CommonHelper;
using Goods;
using PelroTo;
using UICommon;


public class ThirtyDaysLandingPanel : MaximizeBasePanel
{
    /// <summary>
    /// Clip name played in a loop by every preview model, whatever its kind.
    /// </summary>
    const string m_wingModelAniName = "idle";
    Vector3 m_ModelPos = Vector3.zero;



    Vector3 m_wingModelAngles = new Vector3(-37.0f, 90.0f, -0.0f);

    /// <summary>
    /// Vertical spacing between list rows; row i sits at y = -i * 140.
    /// </summary>
    private float m_itemHeight = 140;
    Database.Cfgthirty_day_login_gift[] m_thirty_day_List;
    private int m_sex = 0; //玩家性别
    private int m_Career;
    private int m_Level;
    private uint m_loginDays;
    /// <summary>
    /// Cap on reward icons per row, shared by base and extra rewards.
    /// </summary>
    const int m_itemListMaxCount = 5;

    PelroTo.EntitySkin m_skinUi;
    PlayerSkinUI m_playerSkin;
    Transform m_Model;
    Transform m_ModelParent;
    Transform m_model;
    GameObject m_close;
    GameObject m_drag;
    string m_bg0Path = "Textures/UI/ThirtyDay_Bg_0";
    string m_bg1Path = "Textures/UI/ThirtyDay_Bg_1";
    string m_bg2Path = "Textures/UI/ThirtyDay_Bg_2";
    /// <summary>
    /// Prefix only; UpdatePanel appends the selected record's text field to form the banner texture
    /// path.
    /// </summary>
    string m_bg3Path = "Textures/UI/";

    /// <summary>
    /// Reuses an already open instance by re-activating it; otherwise opens the panel from its
    /// resource path.
    /// </summary>
    public static ThirtyDaysLandingPanel Open()
    {
        ThirtyDaysLandingPanel panel = UIManager.Instance.FindUISceneByType<ThirtyDaysLandingPanel>();
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<ThirtyDaysLandingPanel>("UI/Panel/ThirtyDaysLandingPanel/ThirtyDaysLandingPanel");
        }
        else
            panel.gameObject.SetActive(true);

        return panel;
    }

    public override UISceneType sceneType
    {
        get
        {
            return UISceneType.Normal;
        }
    }

    /// <summary>
    /// Player properties and the gift table must be read before InitDailyList, because row states
    /// compare against m_Level, m_loginDays, m_sex and m_Career.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        m_Model = m_panelOffset.FindChild("Anchor/Offset/Modelgr/Model");
        m_close = m_panelOffset.FindChild("Anchor/Offset/UITop/Close").gameObject;
        UIEventListener.Get(m_close).onClick += Close;
        m_sex = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Sex);
        m_Career = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
        m_Level = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        uint loginDay = 0;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)EZServerSettingKey.TOTAL_LOGIN_DAYS, out loginDay);
        m_loginDays = loginDay;
        m_thirty_day_List = Database.Cfgthirty_day_login_gift.GetAll();
        // Opened here and closed in OnPreDestroy; the preview models render on the UIRole layer
        // for this camera.
        UIManager.Instance.OpenCamera(CameraType.UI_Player_2D);

        LoadTexture(NGUITools.FindChildComponent<UITexture>(m_panelOffset, "Anchor/Offset/Content/Bg"), m_bg0Path);
        LoadTexture(NGUITools.FindChildComponent<UITexture>(m_panelOffset, "Anchor/Offset/UITop/Bg1"), m_bg1Path);
        LoadTexture(NGUITools.FindChildComponent<UITexture>(m_panelOffset, "Anchor/Offset/UITop/Bg2"), m_bg2Path);
        InitDailyList();
    }

    private void InitPos()
    {
        m_ModelPos = UIHelps.GetPositionFromUICameraTo3DCamera(m_Model.position);
    }

    /// <summary>
    /// Loads the texture asynchronously; the callback may run after the panel is gone.
    /// </summary>
    private void LoadTexture(UITexture tex, string path)
    {
        TextureLoader.AsyncLoadTexture(path,
            (retObject) =>
            {
                Texture2D newTex = retObject as Texture2D;
                // Unity's overloaded equality makes a destroyed panel compare equal to null. In
                // that case the loaded texture is unloaded instead of being registered with the
                // panel.
                if (this != null)
                {
                    UITexture tt = tex;
                    if (tt != null && newTex != null)
                    {
                        tt.mainTexture = newTex;
                    }
                    this.AddDynaUsedTextures(newTex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref newTex);
                }

            }
            );
    }

    /// <summary>
    /// Per-frame driving of the player-shaped preview; NPC, pet and monster skins are not ticked
    /// here.
    /// </summary>
    void Update()
    {

        if (m_playerSkin != null)
        {
            m_playerSkin.Update();
        }
    }

    /// <summary>
    /// Rebuilds the preview for one gift record: it tears down any previous model, picks model ids
    /// from tdl.model, then dispatches on modelType.
    /// </summary>
    private void UpdateWingModel(Database.Cfgthirty_day_login_gift tdl)
    {
        if (tdl == null)
            return;
        if (m_skinUi != null)
        {
            EntitySkinManager.Instance.UnLoad(m_skinUi);
            m_skinUi = null;
        }
        if (m_playerSkin != null)
        {
            m_playerSkin.Destroy();
            m_playerSkin = null;
        }
        if (m_model != null)
        {
            m_model.parent = null;
            PelroTo.GameAssetsLoader.Unload(ref m_model);
        }
        int index = 0;
        List<int> id = new List<int>();
        // Career-based rewards: model entries are [career, id] pairs. Exact career matches are
        // taken first. If none match, entries whose career divided by CareerTypeIntervalCount
        // equals the player's quotient are taken instead.
        if (tdl.rewardstype == 1)
        {
            for (index = 0; index < tdl.model.Length; index++)
            {
                if (tdl.model[index][0] == m_Career)
                {
                    id.Add(tdl.model[index][1]);
                }
            }
            if (id.Count == 0)
            {
                int faction = m_Career / (int)CareerType.CareerTypeIntervalCount;
                for (index = 0; index < tdl.model.Length; index++)
                {
                    if (tdl.model[index][0] / (int)CareerType.CareerTypeIntervalCount == faction)
                    {
                        id.Add(tdl.model[index][1]);
                    }
                }
            }
        }
        else if (tdl.rewardstype == 2)
        {
            for (index = 0; index < tdl.model.Length; index++)
            {
                if (tdl.model[index][0] == m_sex)
                {
                    id.Add(tdl.model[index][1]);
                }
            }
        }
        else
            id.Add(tdl.model[0][0]);

        if (tdl.modelType == 0)//装备
        {
            DisplayEquipModel(id);
        }
        else if (tdl.modelType == 1)//宠物
        {
            DisplayPetMode(id[0]);
        }
        else if (tdl.modelType == 2)//npc
        {
            DisplayNpcModel(id[0]);
        }
        else if (tdl.modelType == 3)//时装
        {
            DisplayFashionModel(id);
        }
        else//生物
        {
            InitMonsterModel(id[0]);
        }
    }


    /// <summary>
    /// Builds one row per gift record under ChangeButton. Unclaimed records (id greater than the
    /// claimed count) come first, then claimed ones. With a claimed count of 3 and ids 1 to 5, the
    /// order is 4, 5, 1, 2, 3.
    /// </summary>
    private void InitDailyList()
    {
        if (m_thirty_day_List == null)
            return;
        Transform parent = m_panelOffset.FindChild("Anchor/Offset/clone");
        Transform slayGO = m_panelOffset.FindChild("Anchor/Offset/ChangeButton");
        if (slayGO == null || parent == null)
            return;
        BoxCollider boxCollider = parent.GetComponent<BoxCollider>();
        int count = m_thirty_day_List.Length;
        int i = 0;
        List<Database.Cfgthirty_day_login_gift> all = new List<Database.Cfgthirty_day_login_gift>();
        for (i = 0; i < count; i++)
        {
            if (Singleton<ThirtyDaysLandingManager>.Instance.m_ThisrtyDayalreadyReward < m_thirty_day_List[i].id)
            {
                all.Add(m_thirty_day_List[i]);
            }
        }
        for (i = 0; i < count; i++)
        {
            if (Singleton<ThirtyDaysLandingManager>.Instance.m_ThisrtyDayalreadyReward >= m_thirty_day_List[i].id)
            {
                all.Add(m_thirty_day_List[i]);
            }
        }
        for (i = 0; i < all.Count; i++)
        {
            GameObject slayItem = null;
            // Existing children are reused by index; extra rows are instantiated from the clone
            // template, so repeated calls do not duplicate rows.
            if (i < slayGO.childCount)
                slayItem = slayGO.GetChild(i).gameObject;
            else
            {
                slayItem = NGUITools.AddChild(slayGO.gameObject, parent.gameObject);
            }
            Database.Cfgthirty_day_login_gift data = all[i];
            slayItem.name = data.id.ToString();
            slayItem.transform.localPosition = new Vector3(0, -i * m_itemHeight, 0);
            slayItem.SetActive(true);
            UILabel targerDes = slayItem.transform.Find("Label_1").GetComponent<UILabel>();
            Transform rewardItem = slayItem.transform.Find("RewardButton");
            Transform getButton = rewardItem.Find("Get");
            Transform gotButton = rewardItem.Find("Geted");
            Transform NogetButton = rewardItem.Find("noGet");
            // Three states: claimed rows show Geted. The next row (claimed count + 1, or the first
            // row when nothing is claimed) shows Get once its goal is met, else noGet. All later
            // rows show noGet.
            if (Singleton<ThirtyDaysLandingManager>.Instance.m_ThisrtyDayalreadyReward >= data.id)
            {
                getButton.gameObject.SetActive(false);
                gotButton.gameObject.SetActive(true);
                NogetButton.gameObject.SetActive(false);
                if (data.type == 1)
                    targerDes.text = "[805A40]" + string.Format(Locale.TextManager.GetText_S(Locale.TextDef.day_aim_level), data.value);
                else
                    targerDes.text = "[805A40]" + string.Format(Locale.TextManager.GetText_S(Locale.TextDef.day_aim_login), data.value);
            }
            else if (Singleton<ThirtyDaysLandingManager>.Instance.m_ThisrtyDayalreadyReward + 1 == data.id //下一个
                || (Singleton<ThirtyDaysLandingManager>.Instance.m_ThisrtyDayalreadyReward == 0 && i == 0))
            {
                // Type 2 goals compare total login days and type 1 goals compare player level
                // against data.value. For example, value 7 with 7 login days enables Get.
                if (data.type == 2 && m_loginDays >= data.value
                    || data.type == 1 && m_Level >= data.value)
                {
                    getButton.gameObject.SetActive(true);
                    gotButton.gameObject.SetActive(false);
                    NogetButton.gameObject.SetActive(false);
                }
                else
                {
                    getButton.gameObject.SetActive(false);
                    gotButton.gameObject.SetActive(false);
                    NogetButton.gameObject.SetActive(true);
                }
                // Unclaimed rows highlight the goal value with an extra colour tag; claimed rows
                // print it plain.
                if (data.type == 1)
                    targerDes.text = "[805A40]" + string.Format(Locale.TextManager.GetText_S(Locale.TextDef.day_aim_level), "[FF6A00]" + data.value + "[-]");
                else
                    targerDes.text = "[805A40]" + string.Format(Locale.TextManager.GetText_S(Locale.TextDef.day_aim_login), "[FF6A00]" + data.value + "[-]");
            }
            else
            {
                getButton.gameObject.SetActive(false);
                gotButton.gameObject.SetActive(false);
                NogetButton.gameObject.SetActive(true);
                if (data.type == 1)
                    targerDes.text = "[805A40]" + string.Format(Locale.TextManager.GetText_S(Locale.TextDef.day_aim_level), "[FF6A00]" + data.value + "[-]");
                else
                    targerDes.text = "[805A40]" + string.Format(Locale.TextManager.GetText_S(Locale.TextDef.day_aim_login), "[FF6A00]" + data.value + "[-]");
            }
            // The record travels with the Get button so btn_CheckButtonHandler can read it back.
            UIEventListener.Get(getButton.gameObject).parameter = data as object;
            UIEventListener.Get(getButton.gameObject).onClick = btn_CheckButtonHandler;

            Transform LabelText = slayItem.transform.Find("Icon");
            int iconCount = 0;
            // DestroyImmediate detaches the child at once, so childCount drops each pass. Deferred
            // Destroy would leave the count unchanged and the loop would not end.
            while (LabelText.childCount > 0)
            {
                GameObject.DestroyImmediate(LabelText.GetChild(0).gameObject);
            }
            // Career rewards show equipment icons for entries whose career quotient matches the
            // player's. Unlike the preview, there is no exact-career pass here.
            if (data.rewardstype == 1)
            {
                int faction = m_Career / (int)CareerType.CareerTypeIntervalCount;
                for (int j = 0; j < data.rewards.Length; j++)
                {
                    if (iconCount >= m_itemListMaxCount)
                        break;
                    Transform item = LabelText.transform.FindChild(iconCount.ToString());
                    if (data.rewards[j][0] / (int)CareerType.CareerTypeIntervalCount == faction)
                    {
                        Database.Cfgequipment equip = Database.Cfgequipment.Get(data.rewards[j][1]);
                        UnityUtils.RequireComponent<UIDragScrollView>(ItemSet.SetEquip(LabelText.gameObject, equip.ID, true, false, equip.QualityType));
                        iconCount++;
                    }
                }
            }
            else if (data.rewardstype == 2)
            {
                for (int j = 0; j < data.rewards.Length; j++)
                {
                    if (iconCount >= m_itemListMaxCount)
                        break;
                    Transform item = LabelText.transform.FindChild(iconCount.ToString());
                    if (data.rewards[j][0] == m_sex)
                    {

                        showRewardItemList(LabelText, data.rewards[j][1], 1);
                        iconCount++;
                    }
                }
            }
            else
            {
                // Other rewards are [itemId, count] pairs; shorter entries are skipped.
                for (int j = 0; j < data.rewards.Length; j++)
                {
                    if (iconCount >= m_itemListMaxCount)
                        break;
                    Transform item = LabelText.transform.FindChild(iconCount.ToString());
                    if (data.rewards[j].Length >= 2)
                    {
                        showRewardItemList(LabelText, data.rewards[j][0], data.rewards[j][1]);
                        iconCount++;
                    }
                }
            }
            // Extra rewards fill whatever slots remain. With 4 base icons and 3 extras, only the
            // first extra is shown.
            for (int j = 0; j < data.extra_rewards.Length; j++)
            {
                if (iconCount >= m_itemListMaxCount)
                    break;
                Transform item = LabelText.transform.FindChild(iconCount.ToString());

                showRewardItemList(LabelText, data.extra_rewards[j][0], data.extra_rewards[j][1]);
                // The counter rises for every extra entry, whether or not showRewardItemList
                // actually adds an icon.
                iconCount++;
            }
            LabelText.GetComponent<UIGrid>().Reposition();
            UIEventListener lis = UIEventListener.Get(slayItem);
            lis.onClick = OnClick_Tab;
            lis.parameter = data as object;
            // Only the first row that qualifies is auto-selected, because OnClick_Tab sets
            // m_curSelect. On a rebuild with a selection already held, no row is auto-selected.
            if (m_curSelect == null)
            {
                if (Singleton<ThirtyDaysLandingManager>.Instance.m_ThisrtyDayalreadyReward == 0 && i == 0) //第一个并且没有领取总数
                {
                    slayItem.GetComponent<UIToggle>().value = true;
                    OnClick_Tab(slayItem);
                }

                else if (i >= m_thirty_day_List.Length - 1 && data.id == Singleton<ThirtyDaysLandingManager>.Instance.m_ThisrtyDayalreadyReward) //最后一个并且已领取完
                {
                    slayItem.GetComponent<UIToggle>().value = true;
                    OnClick_Tab(slayItem);
                }
                else if (Singleton<ThirtyDaysLandingManager>.Instance.m_ThisrtyDayalreadyReward + 1 == data.id) //下一个
                {
                    slayItem.GetComponent<UIToggle>().value = true;
                    OnClick_Tab(slayItem);
                }
            }
        }
    }

    /// <summary>
    /// Re-clicking the current row is ignored, which avoids reloading the banner and model.
    /// </summary>
    private void OnClick_Tab(GameObject go)
    {
        if (go == m_curSelect)
            return;
        Database.Cfgthirty_day_login_gift sd = (Database.Cfgthirty_day_login_gift)go.GetComponent<UIEventListener>().parameter;
        UpdatePanel(sd, go.transform);
        UpdateWingModel(sd);
        m_curSelect = go;
    }

    /// <summary>
    /// Sends the claim request with the record id narrowed to ushort. It refreshes banner and
    /// preview for that record but leaves m_curSelect and the row buttons unchanged.
    /// </summary>
    void btn_CheckButtonHandler(GameObject go)
    {
        Database.Cfgthirty_day_login_gift sd = (Database.Cfgthirty_day_login_gift)go.GetComponent<UIEventListener>().parameter;
        Network.Messages.U2GS_ThirtyDayLoginGift_Request msg = new Network.Messages.U2GS_ThirtyDayLoginGift_Request();
        msg.m_id = (ushort)sd.id;
        Network.Networker.Instance.SendMessage(msg);
        UpdatePanel(sd, go.transform);
        UpdateWingModel(sd);
    }

    /// <summary>
    /// Only the banner texture is reloaded. For a record whose text is "Day5", the path becomes
    /// "Textures/UI/Day5".
    /// </summary>
    private void UpdatePanel(Database.Cfgthirty_day_login_gift lg, bool isLoadMode = true)
    {
        if (lg == null)
            return;


        LoadTexture(NGUITools.FindChildComponent<UITexture>(m_panelOffset, "Anchor/Offset/UITop/Bg3"), m_bg3Path + lg.text);
    }

    //刷新tab按钮上的红点
    public void CheckTabBtnRedPoint()
    {
        // Looks up the record keyed by the claimed count, refreshes the banner for it if present,
        // then rebuilds the row states.
        Database.Cfgthirty_day_login_gift taskData = Database.Cfgthirty_day_login_gift.Get(Singleton<ThirtyDaysLandingManager>.Instance.m_ThisrtyDayalreadyReward);
        if (taskData != null)
            UpdatePanel(taskData, false);
        InitDailyList();
    }

    /// <summary>
    /// Adds a bound item icon with a 100x100 collider and drag-scroll support. Only IDs below 30000
    /// that exist in the item table produce an icon; anything else returns without adding one.
    /// </summary>
    private void showRewardItemList(Transform parent, int itemID, int count)
    {
        Database.Cfgitem cittemData = null;
        GameObject itemGO = null;
        Goods.ItemInfo item = new Goods.ItemInfo();
        item.m_id = (uint)itemID;
        item.isBind = true;
        item.m_count = (uint)count;
        bool isItem = itemID < 30000;
        if (isItem)
            cittemData = Database.Cfgitem.GetFromDict(itemID);

        if (isItem && cittemData != null)
        {
            itemGO = ItemSet.SetTipsItem(parent.gameObject, cittemData.id, (uint)count);
        }

        if (cittemData == null)
            return;

        itemGO.name = itemID.ToString();
        itemGO.transform.localScale = Vector3.one;
        itemGO.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
        UnityUtils.RequireComponent<UIDragScrollView>(itemGO);
    }

    /// <summary>
    /// Reads an int from the object's custom data and opens the tips panel only when it is
    /// positive.
    /// </summary>
    private void OnSelected(GameObject go)
    {
        if (go != null)
        {
            int id = (int)UICustomDataHolder.Get(go).data;
            if (id > 0)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow(id, go);
            }
            return;
        }
    }


    /// <summary>
    /// Creates the NPC skin and places it at once under m_Model, scaled uniformly by the NPC
    /// config's UI scale.
    /// </summary>
    private void DisplayNpcModel(int modelid)
    {
        m_skinUi = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>( modelid, LayerUtils.UIRole);
        Database.Cfgnpc cfgnpc = Database.Cfgnpc.Get(modelid);
        m_skinUi.SetSkinPath(SkinComponentsType.Body, cfgnpc.modelPath);
        m_skinUi.Play(m_wingModelAniName,WrapMode.Loop,true,0.2f,1.0f);

        Transform trans = m_skinUi.root;
        trans.parent = m_Model;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.Euler(5f, 160f, 0f);
        trans.localScale = new Vector3(cfgnpc.modelUIScale, cfgnpc.modelUIScale, cfgnpc.modelUIScale);
    }

    /// <summary>
    /// Placement is deferred to OnSkinPetChange, which runs once the body component loads. No skin
    /// is created when the pet config is missing.
    /// </summary>
    private void DisplayPetMode(int modelid)
    {
        if (m_skinUi != null)
        {
            EntitySkinManager.Instance.UnLoad(m_skinUi);
            m_skinUi = null;
        }
        Database.Cfgpet cfgpet = Database.Cfgpet.Get(modelid);
        if (cfgpet != null)
        {
            m_skinUi = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(modelid, LayerUtils.UIRole);
            if (m_skinUi != null)
            {
                m_skinUi.SetChangeCallback(OnSkinPetChange);
                m_skinUi.SetSkinPath(SkinComponentsType.Body, cfgpet.modelPath);
            }
        }
    }

    /// <summary>
    /// ID 0 is ignored. The skin is created with id 0, and scale, rotation and height-based
    /// position are applied later in OnSkinMonsterChange.
    /// </summary>
    private void InitMonsterModel(int monsterID)
    {
        if (monsterID != 0)
        {
            Database.Cfgmonster cfgmonster = Database.Cfgmonster.Get(monsterID);
            if (cfgmonster != null)
            {
                if (m_skinUi != null)
                {
                    EntitySkinManager.Instance.UnLoad(m_skinUi);
                    m_skinUi = null;
                }
                m_Model.localScale = Vector3.one;
                m_skinUi = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(0, LayerUtils.UIRole);
                m_skinUi.SetChangeCallback(OnSkinMonsterChange);
                m_skinUi.SetSkinPath(SkinComponentsType.Body, cfgmonster.modelPath);

            }
        }
    }

    /// <summary>
    /// Builds a player-shaped preview from the player's race, sex, career and head, then applies
    /// the fashion ids. It is parented and animated only when the skin root exists.
    /// </summary>
    private void DisplayFashionModel(List<int> FashionID)
    {
        RolePropertyComponent roleProps = LPersistentData.props;

        m_playerSkin = new PlayerSkinUI(roleProps.GetBaseProp<int>(RolebaseAttribute.Race), roleProps.GetBaseProp<int>(RolebaseAttribute.Sex),
       roleProps.GetBaseProp<int>(RolebaseAttribute.Career), roleProps.GetBaseProp<int>(RolebaseAttribute.BaseHeadID), 0, 0, 0, LayerUtils.UIRole, "skillcast1");
        m_playerSkin.SetFashion(FashionID);
        if (m_playerSkin != null && m_playerSkin.skin.root != null)
        {
            m_playerSkin.Play(m_wingModelAniName, WrapMode.Loop);
            m_playerSkin.SetModelParent(m_Model.gameObject, m_drag, new Vector3(10.0f, 180.0f, 0.0f), 450);
        }
    }

    /// <summary>
    /// Keeps the last weapon and the last breastplate found in the list; other equipment types are
    /// ignored. A slot is passed as 0 when the list holds no item of that type.
    /// </summary>
    private void DisplayEquipModel(List<int> equipId)
    {
        int equipWeapon = 0;
        int equipArmor = 0;
        for (int i = 0; i < equipId.Count; i++)
        {
            int id = equipId[i];
            Database.Cfgequipment ce = Database.Cfgequipment.GetFromDict(id);
            if (ce == null) continue;
            EquipmentDefine.EquipmentType eType = (EquipmentDefine.EquipmentType)ce.Type;
            switch (eType)
            {
                case EquipmentDefine.EquipmentType.Weapon:
                    equipWeapon = id;
                    break;
                case EquipmentDefine.EquipmentType.Breastplate:
                    equipArmor = id;
                    break;
            }
        }
        RolePropertyComponent roleProps = LPersistentData.props;

        m_playerSkin = new PlayerSkinUI(roleProps.GetBaseProp<int>(RolebaseAttribute.Race), roleProps.GetBaseProp<int>(RolebaseAttribute.Sex),
            roleProps.GetBaseProp<int>(RolebaseAttribute.Career), roleProps.GetBaseProp<int>(RolebaseAttribute.BaseHeadID), 
            equipWeapon, equipArmor, 0, LayerUtils.UIRole, "skillcast1");
        if (m_playerSkin != null && m_playerSkin.skin.root != null)
        {
            m_playerSkin.Play(m_wingModelAniName, WrapMode.Loop);
            m_playerSkin.SetModelParent(m_Model.gameObject, m_drag, new Vector3(10.0f, 180.0f, 0.0f), 450);
        }

    }

    /// <summary>
    /// Fires once the monster skin changes. It positions the root above m_Model by the
    /// CharacterController height adjusted for UI size.
    /// </summary>
    void OnSkinMonsterChange(int type, object param)
    {
        if (m_skinUi != null)
        {
            m_skinUi.root.parent = m_Model;
            m_skinUi.root.localScale = new Vector3(260f, 260f, 260f);
            m_skinUi.root.localRotation = Quaternion.Euler(0f, 180f, 0f);
            Vector3 v = Vector3.zero;
            v.y = m_skinUi.body.gameObject.GetComponent<CharacterController>().height;
            m_skinUi.root.position = UIHelps.GetTargetObjectWorldPosAdjustedByUISize(m_Model.position, v.y);
            m_skinUi.Play(m_wingModelAniName, WrapMode.Loop,true,0.2f,1.0f,0.0f);
            if (m_skinUi.mainAnimationPlayer != null)
            {
                m_skinUi.mainAnimationPlayer.cullingType = AnimationCullingType.BasedOnRenderers;
            }
        }
    }

    /// <summary>
    /// Acts only on Body install or preload events. Height falls back to 9 until the body exists,
    /// so the position is recomputed when the body arrives.
    /// </summary>
    void OnSkinPetChange(int type, object param)
    {
        SkinComponentsType skincomType = (SkinComponentsType)param;
        if (type == (int)EntitySkinEvent.ComponentInstalled || type == (int)EntitySkinEvent.ComponentPreLoad)
        {
            if (skincomType == SkinComponentsType.Body)
            {
                // The body transform is reset only once the body component exists.
                if (m_skinUi.body != null)
                {
                    m_skinUi.body.transform.localScale = Vector3.one;
                    m_skinUi.body.transform.localPosition = Vector3.zero;
                }
                m_skinUi.root.parent = m_Model;
                m_skinUi.root.localScale = Vector3.one * 370;
                m_skinUi.root.localRotation = Quaternion.Euler(0f, -140f, 0f);
                float height = 9f;
                if (m_skinUi.body != null) //身体部件已经加载
                {
                    height = m_skinUi.body.height;
                }
                m_skinUi.root.position = UIHelps.GetTargetObjectWorldPosAdjustedByUISize(m_Model.position + new Vector3(0.0f, 0.2f, 0.0f), height);
                m_skinUi.Play(m_wingModelAniName, WrapMode.Loop, true, 0.2f, 1.0f, 0.0f);
            }
        }
    }
    private void Close(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

    /// <summary>
    /// Undoes OnUIResLoaded's camera opening and releases every preview object, so none survive the
    /// panel.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (UIManager.Instance != null)
        {
            UIManager.Instance.CloseCamera(CameraType.UI_Player_2D);
        }
        if (m_model != null)
        {
            m_model.parent = null;
            PelroTo.GameAssetsLoader.Unload(ref m_model);
        }
        if (m_skinUi != null)
        {
            EntitySkinManager.Instance.UnLoad(m_skinUi);
            m_skinUi = null;
        }

        if (m_playerSkin != null)
        {
            m_playerSkin.Destroy();
            m_playerSkin = null;
        }
    }

    /// <summary>
    /// Row currently selected; OnClick_Tab sets it, and InitDailyList auto-selects a row only while
    /// it is null.
    /// </summary>
    private GameObject m_curSelect = null;
}
