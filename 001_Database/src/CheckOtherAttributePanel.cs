/*
 * Fills a read-only panel with another player's character sheet, taken from
 * CheckOtherManager.Instance.roleInfo. ComponentStart must run first: it stores roleInfo, stops if
 * it is null, caches the label, texture and transform handles, then runs InitData, InitRole and
 * InitEquip in that order. The attribute rows pair config entries from id 135 upward with
 * roleInfo.m_propValues by position, keeping only those the config marks for this career. The 3D
 * model is built half a second later, advanced by OnUpdate and destroyed in OnPreDestroy. Clicking
 * an equipment slot moves the selection highlight and opens item tips.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Text;
using Common;
using PelnoTra;
using Locale;
using Network.Messages;
using System.Collections.Generic;
using UICommon;

using TDef = Database.CfgbattlePropInfo;

public class CheckOtherAttributePanel : UIScene
{
    private UILabel m_roleName;
	private UILabel m_roleID;
    private UILabel m_roleLevel;
    private UILabel m_roleComat;
	private UISprite m_roleCarrerIcon;
    private UITexture m_Killtexture;
    private UITexture m_RoleTexture;
    private UILabel m_KillCount;
    private Transform m_draggle;
    private bool Click_Panel_Mark = false;
    private int m_hp = 0;
    private int m_maxHp = 0;
    private Color killValueRed = Color.red;
    private Color killValueNormal = new Color(253 / 255f, 245 / 255f, 234 / 255f);
    /// <summary>
    /// Passed to SetModelParent as the last argument when the model is parented in AddRole.
    /// </summary>
    private int m_modelScale = 400;

    /// <summary>
    /// The texture loads asynchronously. It is assigned only if both target and texture exist;
    /// otherwise the loaded texture is unloaded so nothing keeps it.
    /// </summary>
    void _LoadTexture(UITexture bgTexture, string path)
    {
        TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
        {
            UnityEngine.Texture2D texture = retObject as Texture2D;
            if (bgTexture != null && texture != null)
            {

                bgTexture.mainTexture = texture;
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture);
            }
        }, 0);
    }

    /// <summary>
    /// Every other method reads roleInfo or the handles cached here, so this must run before them;
    /// with a null roleInfo the panel keeps its template content.
    /// </summary>
    public void ComponentStart()
    {
		roleInfo = CheckOtherManager.Instance.roleInfo;
		if (roleInfo == null) {
			return;
		}
        redNameValue = Database.Cfgglobalsetup.GetInt("evil_threshold");

        this.InitBgPic();

        Transform attributeContentTrans = NGUITools.FindChild(transform, "Attribute_Content");
        roleEquipParent = attributeContentTrans.FindChild("RoleEquipment/Equipment").gameObject;
        // AddMissingComponent adds an ItemStorage only when the equipment parent lacks one.
        NGUITools.AddMissingComponent<ItemStorage>(roleEquipParent);
        Transform baseAttributeContent = NGUITools.FindChild(attributeContentTrans, "prop/Base_Attribute");
        m_attributeExtendContent = NGUITools.FindChild(attributeContentTrans, "AttributeInfo/List");

        Transform roleMessage = NGUITools.FindChild(attributeContentTrans, "RoleMessage");
        m_roleName = NGUITools.FindChildComponent<UILabel>(roleMessage, "Role_Name/Label");
		m_roleID = NGUITools.FindChildComponent<UILabel>(roleMessage, "Role_Name/RoleID");
        m_roleLevel = NGUITools.FindChildComponent<UILabel>(roleMessage, "Role_Level/Label");
        m_roleCarrerIcon = NGUITools.FindChildComponent<UISprite>(roleMessage, "Role_Name/Bg/Bg");
		m_Killtexture = NGUITools.FindChildComponent<UITexture>(attributeContentTrans, "BG/Kill");
		m_RoleTexture = NGUITools.FindChildComponent<UITexture>(attributeContentTrans, "BG/Texture");
		m_KillCount = NGUITools.FindChildComponent<UILabel>(attributeContentTrans, "killValue/value");
        m_draggle = NGUITools.FindChild(attributeContentTrans, "Draggle Content");
        // Looked up by full path from the panel root, not from attributeContentTrans;
        // ResetTotalForce draws into it.
        m_totalForce = base.gameObject.transform.FindChild("Attribute_Content/Total_Force/Value/Bg/Label").GetComponent<UIArrayTexture>();

        // These calls use the handles found above, so they must stay after the lookups. InitData
        // also fills roleProps before InitLoadAttributeData reads it.
        this.InitData();
        this.InitRole();
        this.InitEquip();
    }

    /// <summary>
    /// The local player's dress container is used only for its slot count. Each slot index i is the
    /// equipment part, the index into the refine and star data, and the GameObject name that
    /// OnClick_Cur reads back; slot 3 is named "3".
    /// </summary>
    private void InitEquip()
    {
        backpackInfo = Goods.BackpackInfoManager.Instance.GetBackpackInfoByType(Goods.ContainerType.Item_Location_Dress);
        if (backpackInfo == null) {
            return;
        }

        int refineLv = 0;
        int starLv = 0;
        EquipItemInfo itemInfo = null;
        GameObject go = null;

        for (byte i = 0; i < backpackInfo.m_allCount; i++) {
            refineLv = CheckOtherManager.Instance.GetRefiningLvByPart(i, roleInfo.m_equipRefines);
            starLv = CheckOtherManager.Instance.GetStarLvByPart(i, roleInfo.m_equipStar);

            // The slot background is built with refine and star levels even when the slot holds no
            // item.
            go = ItemSet.SetItemBg(roleEquipParent, i, refineLv, starLv);
            go.name = System.Convert.ToString(i);
            UIEventListener.Get(go).onClick += this.OnClick_Cur;

            // The byte index is cast to EquipmentType, so slot i shows the item whose part value
            // equals i.
            itemInfo = CheckOtherManager.Instance.GetEquipByPart((EquipmentDefine.EquipmentType)i, roleInfo.m_equips);
            if (itemInfo != null) {
                // Converts the network item into a Goods.EquipInfo so the shared ItemSet, tips and
                // force code can use it; isOthers marks it as another player's item.
                Goods.EquipInfo equipInfo = new Goods.EquipInfo();
                equipInfo.m_id = itemInfo.m_itemID;
                equipInfo.m_uid = itemInfo.m_itemUID;
                equipInfo.m_quality = itemInfo.m_quality;
                equipInfo.isBind = itemInfo.m_isBind;
                equipInfo.isLock = itemInfo.m_isLocked;
                equipInfo.endTime = itemInfo.m_expiredTime;
                equipInfo.info = new List<Goods.Info>();
                equipInfo.isOthers = true;
                Goods.Info info1 = null;
                // With no props the item keeps an empty, non-null info list.
                if (itemInfo.m_equipProps != null) {
                    for (int j = 0; j < itemInfo.m_equipProps.Count; j++) {
                        info1 = new Goods.Info();
                        info1.m_affixId = itemInfo.m_equipProps[j].m_propAffix;
                        info1.m_calcType = itemInfo.m_equipProps[j].m_calcType;
                        info1.m_propKey = itemInfo.m_equipProps[j].m_propKey;
                        info1.m_propType = itemInfo.m_equipProps[j].m_propType;
                        info1.m_propValue = itemInfo.m_equipProps[j].m_propValue;
                        equipInfo.info.Add(info1);
                    }
                }
                // Force is worked out locally from the converted props and cut to an int.
                equipInfo.equipForce = (int)ForceCalculator.GetEquipForce(equipInfo);
                ItemSet.SetEquip(go, equipInfo, false, true);
                // OnClick_Cur gets the item back from here. Empty slots get no data, so clicking
                // them opens no tips.
                UICustomDataHolder.Get(go).data = equipInfo;
            }
        }
    }

    void OnClick_Cur(GameObject go)
    {
        if (go == null) return;
        EventSound.play(EventSound.TEvent.ItemSelect);
        Transform equipTrans = go.transform;
		
		// The previous slot's "SelectBg" is hidden before this one is shown, so only one slot is
		// highlighted at a time.
		if (clickObj != null) {
			clickObj.transform.FindChild("SelectBg").gameObject.SetActive(false);
		}
		equipTrans.transform.FindChild("SelectBg").gameObject.SetActive(true);
		clickObj = go;
		
        byte part = System.Convert.ToByte(go.name);

        Goods.GoodsInfoBase info = UICustomDataHolder.Get(go).data as Goods.GoodsInfoBase;
        if (info != null) {
            Singleton<BaseTips>.Instance.TipsPanelShow(info, go, null, null, null, true);
        }
    }

    void InitBgPic()
    {
        // The callback checks tThis, and a destroyed Unity object compares equal to null. If the
        // panel is gone by the time the load finishes, the texture is unloaded instead of applied.
        CheckOtherAttributePanel tThis = this;
        TextureLoader.AsyncLoadTexture(bgPath, delegate(UnityEngine.Object retObject)
        {
            Texture2D texture = retObject as Texture2D;
            if (tThis != null)
            {
                UITexture targetTexture = gameObject.transform.FindChild("Attribute_Content/BG").GetComponent<UITexture>();
                if (targetTexture != null && texture != null)
                {
                    targetTexture.mainTexture = texture;
                }
                // The texture is recorded in m_dynaUsedTextures even when the BG UITexture is
                // missing.
                m_dynaUsedTextures.Add(texture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture);
            }

            // Drops the captured reference once the callback has run.
            tThis = null;
        }, 0);
    }

    private const string bgPath = "Textures/UI/playerback";

    /// <summary>
    /// If Role already has children, the model exists, so drag hookup and model creation are
    /// skipped; this keeps a repeat call from adding a second model.
    /// </summary>
    private void InitRole()
    {
        this.ResetTotalForce();
        if (m_playerRole == null)
        {
            m_playerRole = gameObject.transform.FindChild("Attribute_Content/Player/Role");
        }
        if (m_playerWhirl == null)
        {
            m_playerWhirl = gameObject.transform.FindChild("Attribute_Content/Player/Whirl").gameObject;
        }
        if (m_playerRole.childCount > 0)
        {
            return;
        }

        UIEventListener.Get(m_playerWhirl).onDrag += this.OnDrag_whirl;

        // AddRole runs 0.5 seconds later, not now.
        Root.PostCall(delegate()
        {
            this.AddRole();
        }, 0.5f);
    }

    private UIArrayTexture m_totalForce;
    private Transform m_playerRole = null;
    private GameObject m_playerWhirl = null;

    /// <summary>
    /// Drags on the whirl area rotate the model through roleSkinUi. This does nothing until AddRole
    /// has made it.
    /// </summary>
    private void OnDrag_whirl(GameObject go, Vector2 m)
    {
        if (roleSkinUi != null)
        {
            roleSkinUi.OnDrag_Role(null, m);
        }
    }

    /// <summary>
    /// Needs an open CheckOtherPanel scene; without one no model is made. Weapon and breastplate
    /// ids come from roleInfo.m_equips by part, so the model shows the viewed player's gear.
    /// </summary>
    private void AddRole()
    {
        CheckOtherPanel panel = UIManager.Instance.FindUISceneByType<CheckOtherPanel>() as CheckOtherPanel;
        if (panel == null)
        {
            return;
        }

        int career = (int)roleInfo.m_career;
        int race = roleInfo.m_race;
        int sex = roleInfo.m_sex;
        int head = (int)roleInfo.m_head;
        int weaponId = CheckOtherManager.Instance.GetEquipIDByPart(EquipmentDefine.EquipmentType.Weapon, roleInfo.m_equips);
        int breastPlateId = CheckOtherManager.Instance.GetEquipIDByPart(EquipmentDefine.EquipmentType.Breastplate, roleInfo.m_equips);
        int wingLvl = roleInfo.m_wingLevel;

        this.roleSkinUi = new PlayerSkinUI(race, sex, career, head, weaponId, breastPlateId, wingLvl, 15);
        // Parenting and fashion are applied only when a skin was created. Fashion comes after
        // parenting.
        if (roleSkinUi.skin != null)
        {
            roleSkinUi.SetModelParent(m_playerRole.gameObject, this.m_playerWhirl, new Vector3(10, 180, 0), m_modelScale);
            roleSkinUi.SetFashion(roleInfo.m_fashionList);
        }
    }

    private PlayerSkinUI roleSkinUi = null;

    /// <summary>
    /// Destroys the model and clears the field, so OnUpdate stops calling into it.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (roleSkinUi != null)
        {
            roleSkinUi.Destroy();
            roleSkinUi = null;
        }
    }

    public override void OnUpdate()
    {
        if (roleSkinUi != null)
        {
            roleSkinUi.Update();
        }
    }

    /// <summary>
    /// LoadExtendAttributes must come before InitLoadAttributeData, which reads roleProps to set
    /// m_maxHp.
    /// </summary>
    private void InitData()
    {
        
        LoadExtendAttributes();

        Network.Messages.eRoleCareer career = (Network.Messages.eRoleCareer)roleInfo.m_career;
        m_roleName.text = roleInfo.m_roleName;
        m_roleID.text = FriendsManager.getShortUID((long)roleInfo.m_roleID).ToString();
        // CombineLevel, reached through InitLoadAttributeData, later replaces this with the level
        // number followed by the level text.
        m_roleLevel.text = TextManager.GetText_S(TextDef.A_11) + roleInfo.m_level;
        _LoadTexture(m_RoleTexture, "Textures/UI/Base_Bg_8");
        _LoadTexture(m_Killtexture, "Textures/UI/Base_Bg_5");

        m_KillCount.text = roleInfo.m_playerKillValue.ToString();

        this.InitLoadAttributeData();

        this.FillArtFontLabel();
    }  

    /// <summary>
    /// Element k of roleInfo.m_propValues belongs to config id 135 + k. With 20 values, ids 135 to
    /// 154 are checked, and id 147 takes element 12. Ids with no config entry, or not shown for
    /// this career, get no row and are left out of roleProps.
    /// </summary>
    private void LoadExtendAttributes()
    {
        TDef info = null;
        // Cleared first so a repeat call holds only this role's values.
        roleProps.Clear();

        List<TDef> infos = new List<TDef>();
        int career = (int)roleInfo.m_career;

        // With no values the method returns before the grid is repositioned, so no rows are added.
        if (roleInfo.m_propValues == null)
        {
            return;
        }
        for (int index = 135; index < 135 + roleInfo.m_propValues.Count; index++)
        {
            info = TDef.Get(index);
            if (info == null)
            {
                continue;
            }
            if (!IsBattleShow(info, career))
            {
                continue;
            }
            infos.Add(info);
            int idx = (index - 135);
            if (roleInfo.m_propValues.Count > idx)
            {
                roleProps.Add(index,roleInfo.m_propValues[idx]);
            }
        }

        // Rows are created in id order, one clone per kept entry.
        for (int i = 0; i < infos.Count; i++)
        {
            TDef item = infos[i];
            this.LoadExtendAttributeItem(item, roleProps, i, i == infos.Count - 1);
        }

        // Lays the new rows out in the grid once they have all been added.
        m_attributeExtendContent.GetComponent<UIGrid>().Reposition();
    }

    private Transform m_attributeExtendContent;
    private int redNameValue;
    private Dictionary<int, float> roleProps = new Dictionary<int, float>();
    private const float m_attributeExtendX = 472f;
    private const float m_attributeExtendStartY = -61.4f;
    private const int m_attributeExtendHeigth = 38;

    private ItemStorage roleEquip;
    private GameObject roleEquipParent;
    private Goods.BackpackInfo backpackInfo;
    private GameObject clickObj = null;
	private Network.Messages.GS2U_LookRPInfo_Result roleInfo = null;

    /// <summary>
    /// Clones the template child "Item", names the clone by propertyId and activates it. The Value
    /// label is set only when props has the propertyId key. Since roleProps is keyed by the id the
    /// entry was fetched with, a value shows only where the two ids match; otherwise the template
    /// text stays.
    /// </summary>
    private void LoadExtendAttributeItem(TDef infoItem, Dictionary<int, float> props, int index, bool isLastOne)
    {
        if (infoItem == null || props == null)
            return;

        GameObject obj = m_attributeExtendContent.FindChild("Item").gameObject;
        if (obj == null)
            return;

        GameObject tempItem = UnityEngine.Object.Instantiate(obj) as GameObject;
        Transform trans = tempItem.transform;
        tempItem.name = infoItem.propertyId.ToString();
        trans.parent = m_attributeExtendContent;
        trans.localScale = Vector3.one;
        UISprite icon = trans.Find("Icon").GetComponent<UISprite>();
        // The sprite name is "Attribute_" plus the id, and the icon is resized to that sprite's
        // atlas size when the atlas has it.
        icon.spriteName = "Attribute_" + infoItem.propertyId;
        UISpriteData data = icon.GetAtlasSprite();
        if (data != null)
        {
            icon.width = data.width;
            icon.height = data.height;
        }
        // The icon holds the property id as custom data.
        UICustomDataHolder.Get(NGUITools.FindChild(trans, "Icon").gameObject).data = infoItem.propertyId;
        UILabel propValueNode = NGUITools.FindChildComponent<UILabel>(trans, "Value");
        if (props.ContainsKey(infoItem.propertyId))
        {
            propValueNode.text = CalculationBattleValue(infoItem, props[infoItem.propertyId], props);
        }
        UILabel propNameNode = NGUITools.FindChildComponent<UILabel>(trans, "Name");
        propNameNode.text = infoItem.desc;   
        trans.gameObject.SetActive(true);
    }

    private string CalculationLifeRecovery(Dictionary<int, float> props)
    {
        const int lifeRecoveryPerIndex = 147;
        const int lifeNaturalRecoveryIndex = 20;  //人物根据等级对应的恢复速度:ATTR_RT_NAT_REGEN
        const int lifeRecoveryIndex = 135;  //生命上限:ATTR_RT_HP_MAX
        string result = string.Empty;
        // Returns empty unless both 147 and 135 are among the shown values; roleProps holds only
        // rows that passed IsBattleShow.
        if (props == null || !props.ContainsKey(lifeRecoveryPerIndex) || !props.ContainsKey(lifeRecoveryIndex))
        {
            return result;
        }
        // Life recovery shown is ID 147 plus ID 20 times ID 135, as on the player's own sheet.
        // ID 20 is not among the viewed values (they start at 135), so it counts as 0 when absent.
        float naturalRecovery;
        props.TryGetValue(lifeNaturalRecoveryIndex, out naturalRecovery);
        // With 147 = 5, 20 absent and 135 = 1000, this gives 5 + 0 × 1000 = 5, formatted with
        // display type 0.
        result = UIData.GetAttributrInfo(0, props[lifeRecoveryPerIndex] + naturalRecovery * props[lifeRecoveryIndex]);
        return result;
    }

    private int SortBattlePropInfo(TDef a, TDef b)
    {
        if (a.sequence < b.sequence)
        {
            return -1;
        }
        else if (a.sequence > b.sequence)
        {
            return 1;
        }
        return 0;
    }

    private void FillArtFontLabel()
    {
        Transform attributeContentTrans = NGUITools.FindChild(transform, "Attribute_Content");
        Transform baseAttributeContent = NGUITools.FindChild(attributeContentTrans, "prop/Base_Attribute");

        this.ResetTotalForce();
    }

    /// <summary>
    /// m_maxHp stays 0 when id 135 was filtered out or missing.
    /// </summary>
    private void InitLoadAttributeData() {

        if (roleInfo != null) {
            m_maxHp = roleProps.ContainsKey(135)?(int)roleProps[135]:0;         
            this.CombineLevel();
        }       
    }

    void OnClick_KillValue(GameObject go)
    {
        this.ShowDescible(TextManager.GetText_S(TextDef.attribute_KillValue_show), TextManager.GetText_S(TextDef.ui_shanu));
    }

    private void CombineLevel()
    {
        if (roleInfo != null)
        {
            m_roleLevel.text = roleInfo.m_level.ToString()+ TextManager.GetText_S(TextDef.level);
        }
    }
    /// <summary>
    /// Reads roleInfo directly, so it may only be called after ComponentStart has stored a non-null
    /// value.
    /// </summary>
    private void ResetTotalForce()
    {
		m_totalForce.SetStrContent(roleInfo.m_roleForce.ToString(), Color.white, 'Q');
    }

    /// <summary>
    /// True only when the entry's RolePanelShow equals MarkType.Show and its Propclass is Common or
    /// equals the career number. An entry for another career returns false.
    /// </summary>
    private bool IsBattleShow(TDef value, int career)
    {
        bool ret = false;
        if (value != null)
        {
            if(value.RolePanelShow == (int)Database.MarkType.Show)
            {
                if(value.Propclass == (int)Database.BattlePropertyMarkType.Common || value.Propclass == career)
                {
                    ret = true;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Id 147 is shown through CalculationLifeRecovery, which ignores value. Every other id is
    /// formatted by its display type. A null info gives an empty string.
    /// </summary>
    private string CalculationBattleValue(TDef info ,float value, Dictionary<int, float> props)
    {      
        string result = string.Empty;
        if (info != null)
        {
            if (info.propertyId == 147)
            {
                result = this.CalculationLifeRecovery(props);
                return result;
            }
            result = UIData.GetAttributrInfo(info.display, value);
        }
        return result;
    }

    private void ShowDescible(string title, string tipValue)
    {
        // Both parts must be non-empty, or no tip is shown.
        if (string.IsNullOrEmpty(tipValue) || string.IsNullOrEmpty(title))
        {
            return;
        }
        DescribeTips panelTips = SinglePanelMgr.Instance.GetDescribeTips();
        if (panelTips != null)
        {
            StringBuilder sBuilder = Common.StringUtils.newStringBuilder;
            sBuilder.Append(title);
            // Title and text are joined with a full-width colon.
            sBuilder.Append("：");
            sBuilder.Append(tipValue);
            panelTips.SetText(sBuilder.ToString());
        }
    }

    private void CombineHp()
    {
        if (m_hp > m_maxHp)
        {
            m_hp = m_maxHp;
        }
        else if (m_hp <= 0)
        {
            m_hp = 0;
            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                LocalPlayer player = scene.GetLocalPlayer();
                if (player != null)
                {
                    if (!player.IsDead())
                    {
                        m_hp = 1;
                    }
                }
            }
        }    
        StringBuilder sBuilder = Common.StringUtils.newStringBuilder;
        sBuilder.Append(m_hp.ToString());
        sBuilder.Append("/");
        sBuilder.Append(m_maxHp.ToString());

    }
}
