using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Shows the first-purchase reward, the remaining time, and 3D previews of the player's character
/// and a configured bonus pet that can be rotated by dragging.
/// </summary>
public class RechargeFirstPanel : UIScene
{
    int m_head = 1; // 临时设为1，默认有头
    Vector3 m_modelPos = new Vector3(-180, -450, 4000);
    PelnoTra.RolePropertyComponent localPlayerProps
    {
        get
        {
            return PelnoTra.LPersistentData.props;
        }
    }

    private List<int> m_EquipId = new List<int>();
    protected override void OnUIResLoaded()
    {
        m_txtDescription = rootTransform.Find("txtDescription").GetComponent<UILabel>();
        m_txtDescription.text = Locale.TextManager.GetText_S(Locale.TextDef.FirstRchargeHaoLi);
        m_Buy = rootTransform.Find("Buy");
        m_previewModel = rootTransform.Find("Preview/Model");
        m_previewPetModel = rootTransform.Find("PreviewPet/Model");

        Transform objTakeAll = rootTransform.FindChild("GetAll");
        if (objTakeAll)
        {
            UIEventListener.Get(objTakeAll.gameObject).onClick = OnClickGetAll;
            RefreshButtonGetAll();
        }

        objTakeAll = rootTransform.FindChild("Time");
        m_time = objTakeAll ? objTakeAll.GetComponent<UILabel>() : null;

        UIEventListener.Get(m_Buy.gameObject).onClick = btnRechargeHandler;

        UIEventListener.Get(rootTransform.Find("Preview/Drag").gameObject).onDrag = this.OnDragRole;
        UIEventListener.Get(rootTransform.Find("PreviewPet/Drag").gameObject).onDrag = OnDragPet;

        Common.UIManager.Instance.OpenCamera(Common.CameraType.UI_ROLE);

        Transform questionMark = rootTransform.FindChild("Preview/RolePos");
        // The setup coroutine runs on the activity panel's MonoBehaviour because it waits for the
        // scene and player to exist.
        RechargeActivityPanel.panel.StartCoroutine(SetupUI());
        RefreshButtonGetAll();
    }

    private void OnEnable()
    {
        // OnEnable can fire before the UI resources are loaded, when m_Buy and rootTransform are
        // not ready yet.
        if (!hasLoaded)
            // 还没有开始，所以现在还不能用
            return;

        RefreshButtonGetAll();
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Each callback finds the page again through the activity panel, since it may finish after
        // the page is gone. If the page is gone, the texture is unloaded instead of being tracked.
        TextureLoader.AsyncLoadTexture("Textures/Image_npc/NpcShow_23", delegate(UnityEngine.Object retObject)
        {
            RechargeActivityPanel rechargeActivityPanel = Common.UIManager.Instance.FindUISceneByType<RechargeActivityPanel>(false);

            RechargeFirstPanel temp = null;
            if (rechargeActivityPanel != null)
            {
                temp = rechargeActivityPanel.GetRechargeFirstPage();
            }

            Texture2D texture = retObject as Texture2D;
            if (temp != null && texture != null)
            {
                UITexture kuang_bg_1 = temp.rootTransform.FindChild("Texture").GetComponent<UITexture>();
                if (kuang_bg_1 != null && texture != null)
                {
                    kuang_bg_1.mainTexture = texture;
                }

                m_dynaUsedTextures.Add(texture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture);
            }
        });
        TextureLoader.AsyncLoadTexture("Textures/UI/QianDao_bak", delegate(UnityEngine.Object retObject)
        {
            RechargeActivityPanel rechargeActivityPanel = Common.UIManager.Instance.FindUISceneByType<RechargeActivityPanel>(false);

            RechargeFirstPanel temp = null;
            if (rechargeActivityPanel != null)
            {
                temp = rechargeActivityPanel.GetRechargeFirstPage();
            }

            Texture2D texture = retObject as Texture2D;
            if (temp != null && texture != null)
            {
                UITexture bg_1 = temp.rootTransform.FindChild("BG_1").GetComponent<UITexture>();
                if (bg_1 != null && texture != null)
                {
                    bg_1.mainTexture = texture;
                }

                m_dynaUsedTextures.Add(texture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture);
            }
        });
    }

    private void OnClickGetAll(GameObject go)
    {
        // 防止频繁点击
        SetButtonGet(false);
        if (m_7dayLevel > 0)
        {
            Network.Messages.U2GS_RechargeGettingEvent client = new Network.Messages.U2GS_RechargeGettingEvent();
            // Type 1 is the first-purchase claim; the grade is the highest tier found by
            // CanGetSomeReward.
            client.m_type = 1;
            client.m_grade = (uint)m_7dayLevel;
            Network.Networker.Instance.SendMessage(client);
        }
    }

    public void RefreshButtonGetAll()
    {
        bool enable = CanGetSomeReward();
        SetButtonGet(enable);
    }

    private int m_7dayLevel;
    private uint m_total;
    private int m_needDiamond;
    private bool CanGetSomeReward()
    {
        bool enable = false;
        uint firstRecharge;
        uint seveDayRecharge;
        m_7dayLevel = 0;

        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)25008, out firstRecharge);
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)25009, out seveDayRecharge);

        // The upper 16 bits of setting 25009 hold the highest claimed tier, e.g. 0x00020000 gives
        // 2.
        int val = (int)(seveDayRecharge >> 16 & 0x0000ffff);

        m_total = firstRecharge;
        var list = Database.CfgRechargeFirst.GetAll();

        bool bLoop = false;
        // bLoop stops the loop after the first config entry, so only that tier is checked and
        // m_needDiamond always ends up as its diamond cost.
        foreach (var item in list)
        {
            if (bLoop) break;
            m_needDiamond = item.diamond;
            // A tier can be claimed when its id is above the claimed tier and the first-recharge
            // total reaches its diamond cost.
            bool ret = (item.id > val && !(item.diamond > firstRecharge));
            enable |= ret;
            if (ret && m_7dayLevel < item.id)
            {
                m_7dayLevel = (int)item.id;
            }
            bLoop = true;
        }

        return enable;
    }

    private void SetButtonGet(bool enable)
    {

        Transform RewardAllButton = rootTransform.FindChild("GetAll");

        // When there is nothing to claim but the cost has been met, the reward is treated as
        // already taken, so the buy button is greyed and its collider turned off. Either way,
        // exactly one of Buy or GetAll is shown.
        if (!enable && m_total >= m_needDiamond)
        {
            m_Buy.FindChild("Geted").gameObject.SetActive(true);
            m_Buy.FindChild("Text").gameObject.SetActive(false);
            var collider= m_Buy.GetComponent<BoxCollider>();

            if (collider)
            {
                collider.enabled = enable;
            }

            var sprite = m_Buy.GetComponent<UISprite>();
            if (sprite)
            {
                sprite.spriteName = "Button_Gray";
            }
        }
        m_Buy.gameObject.SetActive(!enable);
        RewardAllButton.gameObject.SetActive(enable);
    }

    private float m_timer = 0f;
    public override void OnUpdate()
    {
        m_timer += Time.deltaTime;
        // The countdown text is refreshed about once per second instead of every frame.
        if (m_timer >= 1f)
        {
            m_timer = 0f;
            if (m_time)
                m_time.text = RechargeActivityPanel.remainSec;
        }
    }

    IEnumerator SetupUI()
    {
        PelnoTra.Scene scene = WorldState.activeScene;
        // Polls until the scene and local player exist, because the career is needed for the
        // reward and equipment filtering below.
        while (scene == null)
        {
            yield return new WaitForSeconds(1);
            scene = WorldState.activeScene;
        }
        PelnoTra.LocalPlayer player = scene.GetLocalPlayer();
        while (player == null)
        {
            yield return new WaitForSeconds(2);
            player = scene.GetLocalPlayer();
        }
        int carrer = (int)player.GetProp_Career();
        int idx = 0;
        Database.CfgRechargeFirst data = Database.CfgRechargeFirst.Get(1);
        Database.CfgRechargeFirst.Reward[] rewards = data.reward;
        Transform trans = rootTransform.FindChild("Reward/List/Grid");


        // 动态设置奖励列表
        if (trans && rewards != null)
        {
            for (int i = 0; i < rewards.Length; ++i)
            {
                Database.Cfgitem table = null;
                Database.Cfgequipment tableEquip = null;
                // Reward ids below 30000 are looked up in the item table, and all others in the
                // equipment table.
                bool bIsItem = rewards[i].id < 30000;

                if (bIsItem)
                {
                    table = Database.Cfgitem.GetFromDict(rewards[i].id);
                }
                else
                {
                    tableEquip = Database.Cfgequipment.GetFromDict(rewards[i].id);
                }

                GoodGrid goodGrid = null;

                // Existing grid children are reused by index; new cells are created only when
                // there are more rewards than children.
                if (trans.childCount > idx)
                {
                    goodGrid = trans.GetChild(idx).GetComponent<GoodGrid>();
                    if (bIsItem)
                    {
                        goodGrid.Set(table, rewards[i].param);
                    }
                    else
                    {
                        goodGrid.Set(tableEquip, rewards[i].param);
                    }

                    goodGrid.gameObject.name = rewards[i].id.ToString();
                }
                else
                {
                    if (bIsItem)
                    {
                        goodGrid = GoodGrid.Create(table, rewards[i].param);
                    }
                    else
                    {
                        goodGrid = GoodGrid.Create(tableEquip, rewards[i].param);
                    }

                    goodGrid.OnClick = _go =>
                    {
                        if (_go != null)
                        {
                            // 当前物品id
                            int tempId = -1;
                            // The tip looks the item up by the cell's name, which is set to the
                            // reward id.
                            if (Int32.TryParse(_go.name, out tempId))
                            {
                                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(tempId, _go);
                            }
                        }
                    };


                    goodGrid.gameObject.name = rewards[i].id.ToString();
                    var granchild = goodGrid.transform;
                    granchild.parent = trans.transform;
                    granchild.localPosition = Vector3.zero;
                    granchild.localRotation = Quaternion.identity;
                    granchild.localScale = Vector3.one;
                    goodGrid.gameObject.layer = trans.gameObject.layer;
                }
                goodGrid.SetEffect(rewards[i].effect ? "UI/Skin/ItemEffect" : "");
                idx++;
                
                // Waits a frame so the new cell exists before the grid is repositioned and the
                // scroll view reset.
                yield return new WaitForEndOfFrame();

                UIGrid grid = trans.GetComponent<UIGrid>();
                UIScrollView scro = trans.parent.GetComponent<UIScrollView>();
                if (grid)
                {
                    grid.repositionNow = true;
                }
                if (scro)
                {
                    scro.ResetPosition();
                }
            }
        }

        Database.CfgRechargeFirstAD[] allArr = Database.CfgRechargeFirstAD.GetAll();
        foreach (Database.CfgRechargeFirstAD item in allArr)
        {
            Database.CfgRechargeFirstAD.Reward[] reward = item.reward;
            Database.CfgRechargeFirstAD.Reward target = null;
            for (int i = 0; reward != null && i < reward.Length; ++i)
            {
                // Only the first reward matching the player's career, or open to all careers, is
                // taken per entry.
                if (reward[i].carrer == carrer || reward[i].carrer == 0)
                {
                    target = reward[i];
                    break;
                }
            }
        
            if (target == null)
                continue;

            if (target.carrer == 0 || target.carrer == carrer)
            {
                if (item.showequipment == 1)
                    m_EquipId.Add(target.id);
            }
        }
        OnRoleModelLoaded();

        // 预览宠物
        OnPetModeLoaded();
    }

    void btnRechargeHandler(GameObject go)
    {
        RechargeData.RequstBuy("", TRechargeType.cash, true);
    }

    private void OnDragPet(GameObject go, Vector2 m)
    {
        if (m_petSkinUi != null && m_petSkinUi.root != null)
            m_petSkinUi.root.transform.Rotate(0, -m.x, 0);
    }

    private void OnDragRole(GameObject go, Vector2 m)
    {
        if (m_roleSkinUi != null && m_roleSkinUi.skin.root != null)
            m_roleSkinUi.skin.root.transform.Rotate(0, -m.x, 0);
    }

    void UpdateReward()
    {
    }

    PlayerSkinUI m_roleSkinUi;
    Transform m_loadModel;
    Transform m_previewModel;

    // 当主角模型加载完成后调用
    private void OnRoleModelLoaded()
    {
        //查找玩家信息
        PelnoTra.RolePropertyComponent props = this.localPlayerProps;

        if (props == null)
            return;
        int[] equips = new int[4];
        m_career = (Career)props.GetBaseProp<int>(RolebaseAttribute.Career);
        m_race = (Race)props.GetBaseProp<int>(RolebaseAttribute.Race);
        m_sex = (Sex)props.GetBaseProp<int>(RolebaseAttribute.Sex);
        m_head = props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID);

        Goods.BackpackInfo backpackInfo = Singleton<Goods.BackpackInfoManager>.Instance.GetBackpackInfoByType(Goods.ContainerType.Item_Location_Dress);
        if (backpackInfo != null && backpackInfo.m_goodsOfIndex != null)
        {
            // Only dress slots 0 through 3 are read; slots 0 and 3 feed the preview model.
            for (byte i = 0; i <= 3; i++)
            {
                Goods.GoodsInfoBase goods = Singleton<Goods.BackpackInfoManager>.Instance.GetGoodsByIndex(Goods.ContainerType.Item_Location_Dress, i);
                if (goods != null)
                    equips[i] = (int)goods.m_id;
            }
        }
        int attachPoint = 15;
        m_roleSkinUi = new PlayerSkinUI((int)m_race, (int)m_sex, (int)m_career,    m_head, 
            equips[0],equips[3], PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.WingLevel),
            attachPoint, "");

        m_previewModel.localScale = 180 * Vector3.one;
        m_previewModel.localPosition = m_modelPos;
        m_previewModel.localRotation = Quaternion.Euler(0, 170, 0);
        // The role model is parented under the preview and then hidden.
        if (m_roleSkinUi.skin.root != null)
        {
            m_roleSkinUi.skin.root.parent = m_previewModel;
            Common.UnityUtils.Reset(m_roleSkinUi.skin.root);
            m_roleSkinUi.skin.root.gameObject.SetActive(false);    // 隐藏
        }
    }

    Transform m_previewPetModel;
    PelroTo.EntitySkin m_petSkinUi;

    private void OnPetModeLoaded()
    {
        int pet_id = Database.Cfgglobalsetup.GetInt("first_buy_pet");
        // A pet id of 0 means no bonus pet preview is configured.
        if (pet_id != 0)
        {
            m_petSkinUi = PelroTo.EntitySkinManager.Instance.NewEntitySkin<PelroTo.EntitySkin>(pet_id, PelroTo.LayerUtils.UIRole,false);
            Database.Cfgpet petData = Database.Cfgpet.Get(pet_id);
            if (petData != null)
            {
                m_petSkinUi.SetSkinPath(PelroTo.SkinComponentsType.Body, petData.modelPath);
            }
            if (m_petSkinUi != null && m_petSkinUi.root != null)
            {
                m_previewPetModel.localScale = 180 * Vector3.one;
                m_previewPetModel.localRotation = Quaternion.Euler(0, 160, 0);
                m_previewPetModel.localPosition = new Vector3(-20, -770, 6000);
                m_petSkinUi.root.parent = m_previewPetModel;
                Common.UnityUtils.Reset(m_petSkinUi.root);
                m_petSkinUi.Play("idle", WrapMode.Loop, true, 0.2f);
            }
        }
    }

    protected override void OnPreDestroy()
    {
        if (Common.UIManager.Instance != null)
            Common.UIManager.Instance.CloseCamera(Common.CameraType.UI_ROLE);
        // The UI role camera and both preview skins are released here, so nothing made for the
        // previews outlives the page.
        if (m_petSkinUi != null)
        {
            PelroTo.EntitySkinManager.Instance.UnLoad(m_petSkinUi);
            m_petSkinUi = null;
        }
        if (m_roleSkinUi != null)
        {
            m_roleSkinUi.Destroy();
            m_roleSkinUi = null;
        }
    }

    private Race m_race;
    private Sex m_sex;
    private UILabel m_txtDescription;
    private Transform m_Buy;
    private UILabel m_time;
    private Career m_career;
    
}
