/*
 * Shows another player's pets: a battle pet slot, assist slots and a rotatable 3D preview of the
 * selected pet with its name, reborn text, stars and battle value. Widgets are resolved in
 * OnUIResLoaded, and content is filled later from OnStart through Init. Init fills the battle slot
 * and the assist slots. The battle pet is selected right away, and clicking any filled slot routes
 * through ClickPet to UpdateUI, which swaps the preview. The preview skin is loaded asynchronously
 * and positioned in OnSkinChange. It is unloaded when replaced and in OnPreDestroy.
 */
using Common;
using Common.CommonHelper;
using MountAndPet;
using Network.Messages;
using UnityEngine;
using PelroTo;

public class CheckOtherPetPanel : UIScene
{
    private Transform m_model;
    private UIArrayTexture m_battleValue;
    private UILabel m_name;
    private UILabel m_zhuan;
    /// <summary>
    /// The pet now shown in the preview. UpdateUI compares against it to skip reloading the same
    /// pet.
    /// </summary>
    private RPView_PetBaseInfo m_data;
    private PelroTo.EntitySkin m_petSkinUi;
    private GameObject btnState;
    private GS2U_LookRPInfo_Result roleInfo;
    private GS2U_LookRPInfo_Pet petInfo;
    private GameObject noPet;
    private GameObject infoObj;
    private GameObject fightFlag;
    private Transform starBar;
    private Transform fightTran;
    private Transform assitTran;
    /// <summary>
    /// Selection highlight of the active slot, hidden again when another slot is chosen.
    /// </summary>
    private GameObject selecObj;

    /// <summary>
    /// Pet data is copied from CheckOtherManager here. If it arrives later, this panel does not
    /// refresh.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        roleInfo = Singleton<CheckOtherManager>.Instance.roleInfo;
        petInfo = Singleton<CheckOtherManager>.Instance.petInfo;


        // Paired with CloseCamera in OnPreDestroy.
        UIManager.Instance.OpenCamera(CameraType.EquipCamera);
        var content = rootTransform.Find("Pages/RidePet/InfoPanel");
        infoObj = content.Find("Info").gameObject;
        m_battleValue = content.Find("Info/BattleValue").GetComponent<UIArrayTexture>();
        m_name = content.Find("Info/PetName").GetComponent<UILabel>();
        m_zhuan = content.Find("Info/PetZhuan").GetComponent<UILabel>();
        m_model = content.Find("Preview/Role");
        btnState = content.Find("Info/BtnState").gameObject;
        // Dragging over the preview area rotates the model through OnDragWhirl.
        UIEventListener.Get(content.Find("Preview/Drag").gameObject).onDrag = this.OnDragWhirl;
        fightTran = rootTransform.Find("Pages/RidePet/InfoPanel/Assist/Fight");
        assitTran = rootTransform.Find("Pages/RidePet/InfoPanel/Assist");
        starBar = rootTransform.Find("Pages/RidePet/InfoPanel/Info/Star");
        noPet = rootTransform.Find("Pages/RidePet/InfoPanel/noPet").gameObject;
        fightFlag = rootTransform.Find("Pages/RidePet/InfoPanel/Assist/Fight/Battle").gameObject;
    }

    /// <summary>
    /// This runs from OnStart, after the widgets are resolved. The empty view is shown when there
    /// is no pet data or when the pet list is null.
    /// </summary>
    private void Init()
    {
        if (petInfo == null)
        {
            //没有信息的时候隐藏
            infoObj.SetActive(false);
            noPet.SetActive(true);
            fightFlag.SetActive(false);
        }
        else if (petInfo.m_petInfoList == null)
        {
            //没有信息的时候隐藏
            infoObj.SetActive(false);
            noPet.SetActive(true);
            fightFlag.SetActive(false);
        }
        else
        {
            infoObj.SetActive(true);
            noPet.SetActive(false);
            fightFlag.SetActive(true);
            // The battle slot is filled first because InitFightPet selects it into the preview.
            // The assist slots only fill their widgets.
            InitFightPet();
            InitAssitPet();
        }

        // Starts the idle loop when InitFightPet already created a preview skin. With no skin it
        // does nothing.
        PlayLoop();
    }

    /// <summary>
    /// Uses the first pet in list order whose status is BattleIn or BattleOut. With no such pet the
    /// slot and preview stay empty.
    /// </summary>
    private void InitFightPet()
    {
        RPView_PetBaseInfo item = null;
        //先找出出战宠
        for (int i = 0; i < petInfo.m_petInfoList.Count; i++)
        {
            if (petInfo.m_petInfoList[i].m_status == (int)TState.BattleIn ||
                petInfo.m_petInfoList[i].m_status == (int)TState.BattleOut)
            {
                item = petInfo.m_petInfoList[i];
                break;
            }
        }
        if (item == null)
        {
            return;
        }

        var mObj = fightTran.gameObject;
        // The pet is stored on the slot so ClickPet can recover it.
        UICustomDataHolder.Get(mObj).data = item;
        UIEventListener.Get(mObj).onClick = ClickPet;
        // m_petStar is passed plus one, so a stored 0 shows as one star step.
        MAndPInfoPanel.SetStartUpInfo(item.m_petStar + 1, fightTran.Find("Star"));
        //信息赋值
        fightTran.Find("fight/text").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.pet_assistant_fight), item.m_petForce);
        fightTran.Find("born").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.mount_bornTimes), (int)item.m_petRaw);
        fightTran.Find("lv").GetComponent<UILabel>().text = item.m_petLevel.ToString();
        UISprite head = fightTran.Find("Item/Icon").GetComponent<UISprite>();
        Database.Cfgpet cpet = Database.Cfgpet.Get(item.m_petID);
        if (cpet != null)
        {
            // Quality sprites are built by suffix. For example, quality 3 gives BaseQuality_3,
            // PetFrame3 and PetFrame3_1.
            fightTran.Find("Item/Quality").GetComponent<UISprite>().spriteName = "BaseQuality_" + cpet.Petquality;
            fightTran.Find("Item/bg").GetComponent<UISprite>().spriteName = "PetFrame" + cpet.Petquality;
            fightTran.Find("Item/BG_right").GetComponent<UISprite>().spriteName = "PetFrame" + cpet.Petquality + "_1";
            UIResourPath.SetAllIcon(ResourceType.Item, head, cpet.PetHeadIco.ToString());
        }
        // Hides the empty-slot background now that the slot holds a pet.
        fightTran.Find("NullBg").gameObject.SetActive(false);
        UpdateUI(item, mObj);
    }

    /// <summary>
    /// For each assist entry, looks up the pet with the same id in m_petInfoList and fills the slot
    /// named by its m_slot. For example, slot 2 fills Assist_2. Entries with no matching pet leave
    /// their slot untouched.
    /// </summary>
    private void InitAssitPet()
    {
        if (petInfo.m_infoList == null)
        {
            return;
        }
        RPView_PetBaseInfo item = null;
        for (int i = 0; i < petInfo.m_infoList.Count; i++)
        {
            for (int j = 0; j < petInfo.m_petInfoList.Count; j++)
            {
                if (petInfo.m_petInfoList[j].m_petID == petInfo.m_infoList[i].m_petID)
                {
                    item = petInfo.m_petInfoList[j];
                    var dObj = assitTran.Find("Assist_" + petInfo.m_infoList[i].m_slot);
                    var sObj = dObj.gameObject;
                    UICustomDataHolder.Get(sObj).data = item;
                    UIEventListener.Get(sObj).onClick = ClickPet;
                    MAndPInfoPanel.SetStartUpInfo(item.m_petStar + 1, dObj.Find("Star"));
                    //信息赋值
                    dObj.Find("fight/text").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.pet_assistant_fight), item.m_petForce);
                    dObj.Find("born").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.mount_bornTimes), (int)item.m_petRaw);
                    dObj.Find("Battle").gameObject.GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.pet_battle_assist);
                    dObj.Find("Battle").gameObject.SetActive(true);
                    dObj.Find("lv").GetComponent<UILabel>().text = item.m_petLevel.ToString();
                    UISprite head = dObj.Find("Item/Icon").GetComponent<UISprite>();
                    Database.Cfgpet cpet = Database.Cfgpet.Get(item.m_petID);
                    if (cpet != null)
                    {
                        dObj.Find("Item/Quality").GetComponent<UISprite>().spriteName = "BaseQuality_" + cpet.Petquality;
                        dObj.Find("Item/bg").GetComponent<UISprite>().spriteName = "PetFrame" + cpet.Petquality;
                        dObj.Find("Item/BG_right").GetComponent<UISprite>().spriteName = "PetFrame" + cpet.Petquality + "_1";
                        UIResourPath.SetAllIcon(ResourceType.Item, head, cpet.PetHeadIco.ToString());
                    }
                    dObj.Find("NullBg").gameObject.SetActive(false);
                    // Stops at the first pet whose id matches, so duplicate ids in the list do not
                    // refill the slot.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The local petInfo shadows the field and holds the clicked slot's pet.
    /// </summary>
    private void ClickPet(GameObject obj)
    {
        RPView_PetBaseInfo petInfo = UICustomDataHolder.Get(obj).data as RPView_PetBaseInfo;
        if (petInfo == null)
        {
            return;
        }
        UpdateUI(petInfo, obj);
    }

    /// <summary>
    /// Horizontal drag turns the model about its Y axis. Dragging right by 10 rotates it by -10
    /// degrees.
    /// </summary>
    private void OnDragWhirl(GameObject go, Vector2 m)
    {
        if (m_petSkinUi != null && m_petSkinUi.root != null)
        {
            m_petSkinUi.root.transform.Rotate(0.0f, -m.x, 0.0f);
        }
    }

    /// <summary>
    /// Restarts the idle animation whenever the panel is re-enabled.
    /// </summary>
    private void OnEnable()
    {
        PlayLoop();
    }

    /// <summary>
    /// Init runs here, after OnUIResLoaded has resolved the widgets it uses.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        Init();
    }

    /// <summary>
    /// Skin load callback, called as skin parts finish loading. Each call re-parents the model
    /// under m_model, resets scale and turns it to -140 degrees about Y.
    /// </summary>
    private void OnSkinChange(int type, object param)
    {
        if (m_petSkinUi != null && m_petSkinUi.root != null)
        {
            m_petSkinUi.root.parent = m_model;
            m_petSkinUi.root.localScale = Vector3.one;
            m_petSkinUi.root.localRotation = Quaternion.Euler(0, -140f, 0);
            // Fallback height when no body is loaded yet. It feeds the UI-size position
            // adjustment.
            float height = 9f;
            if (m_petSkinUi.body != null)
            {
                height = m_petSkinUi.body.height;
            }

            m_petSkinUi.root.position = UIHelps.GetTargetObjectWorldPosAdjustedByUISize(m_model.position, height);
            m_petSkinUi.Play("idle", WrapMode.Loop, true, 0.2f);
            if (type != 4)//内置模型加载完，type 为 4
            {
                // For other callbacks, param is cast to SkinComponentsType. The reborn hit effect
                // is scaled from the shown pet's id and reborn value.
                if ((SkinComponentsType)param == SkinComponentsType.VFXPetRebornHit)
                {
                    Singleton<MAndPManager>.Instance.SetPetRebornEffectScale(m_data.m_petID, m_data.m_petRaw, m_petSkinUi);
                }
            }

        }
    }

    /// <summary>
    /// Shows a pet in the preview and info area. A null pet, or the one already shown, returns
    /// early so the model is not reloaded.
    /// </summary>
    private void UpdateUI(RPView_PetBaseInfo info, GameObject obj)
    {
        if (info == null || info == m_data)
        {
            return;
        }
        m_data = info;
        if (selecObj != null)
        {
            selecObj.SetActive(false);
        }
        // The slot passed in must contain Item/select. It becomes the highlight hidden on the next
        // selection.
        selecObj = obj.transform.Find("Item/select").gameObject;
        selecObj.SetActive(true);
        uint myLv = roleInfo.m_level;
        m_name.text = info.m_petName;
        m_zhuan.text = string.Format("({0})", MAndPInfoPanel.GetRebornDes(info.m_petRaw));
        Database.Cfgpet pet = Database.Cfgpet.Get(info.m_petID);
        MAndPInfoPanel.SetStartUpInfo(info.m_petStar + 1, starBar);
        // The old skin is unloaded before creating a new one, so only one preview model exists at
        // a time.
        if (m_petSkinUi != null)
        {
            PelroTo.EntitySkinManager.Instance.UnLoad(m_petSkinUi);
            m_petSkinUi = null;
        }
        float scale = 360;
        m_model.localScale = Vector3.one * scale;
        // The new skin is empty until its paths are set. Its parts arrive through OnSkinChange,
        // which places them under m_model.
        m_petSkinUi = EntitySkinManager.Instance.NewEntitySkin<PelroTo.EntitySkin>(0, LayerUtils.UIRole);
        m_petSkinUi.SetChangeCallback(OnSkinChange);
        if (pet != null)
        {
            m_petSkinUi.SetSkinPath(SkinComponentsType.Body, pet.modelPath);
            // The reborn effect path joins the configured effect name with the reborn value. For
            // example, effect A at reborn 2 gives VFX/A_2, attached to the slot from
            // reborn_effect_bone.
            m_petSkinUi.SetSkinPath(m_petSkinUi.GetSkinComponentsTypeBySlot((PelroTo.SlotTool.Slot)pet.reborn_effect_bone), "VFX/" + pet.reborn_effect + "_" + info.m_petRaw);
        }
        m_battleValue.SetStrContent(info.m_petForce.ToString(), Color.white, 'Q');
        btnState.GetComponent<UISprite>().spriteName = Singleton<MAndPManager>.Instance.GetBtnStateIconByStatus((TState)info.m_status);
    }

    /// <summary>
    /// Public so callers can resume the idle loop. It does nothing when no skin has been created.
    /// </summary>
    public void PlayLoop()
    {
        if (m_petSkinUi != null)
            m_petSkinUi.Play("idle", WrapMode.Loop, true, 0.2f);
    }

    /// <summary>
    /// Closes the camera opened at load and releases the preview skin.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (UIManager.Instance != null)
        {
            UIManager.Instance.CloseCamera(CameraType.EquipCamera);
        }

        if (m_petSkinUi != null)
        {
            EntitySkinManager.Instance.UnLoad(m_petSkinUi);
            m_petSkinUi = null;
        }
    }
}
