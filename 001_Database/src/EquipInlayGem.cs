/*
 * Drives a gem-inlay screen for one equipment part: up to five gem holes placed in a ring around
 * the equipment icon, each shown as hidden, locked, empty or holding a gem, plus a popup list of
 * gems that can go into the chosen hole. Awake finds the child objects, builds the holes, wires
 * the click handlers and subscribes to InlayGemManager's change event. SetPart then redraws the
 * equipment icon, each hole through UpdateGemItem and ResetGemItem, and the action buttons through
 * ResetBtn. m_selectPart and m_selectHoleIndex are shared by nearly every method, and holes are
 * indexed 1 to 5. Inlay and unload clicks go through InlayGemManager.GemOperate, and later change
 * events for the selected part trigger a redraw through UpdateGemInfo.
 */
using System;
using System.Collections.Generic;
using Goods;
using Locale;
using PelroTo;
using UnityEngine;
using Common;
using PelnoTra;
using UnityEngine.UI;
using Database;
using UICommon;

public class EquipInlayGem : MonoBehaviour
{
    /// <summary>
    /// Entry i of m_bgNames gives the texture path loaded into child i of "BG", so "BG" must not
    /// have more children than this array has entries.
    /// </summary>
    private string[] m_diamondBGName = { "BaseFrame_Rune_Pet", "BaseFrame_Diamond_Red", "BaseFrame_Diamond_Blue", "BaseFrame_Diamond_Green" };
    private string[] m_bgNames = { "Base_Bg_17", "Base_Bg_18", "Base_Bg_19", "Base_Bg_20" };
    private float m_intervalTime = 0.2f;
    /// <summary>
    /// Indexed by the hole's configured colour; entry 0 is empty, so a colour of 0 gives the effect
    /// sprite an empty name.
    /// </summary>
    private string[] m_lineNames = { string.Empty, "Line_V_9", "Line_V_10", "Line_V_11" };
    private string m_VfxName = "ui/vfx_25_90";
    /// <summary>
    /// Set at the end of Awake; OnEnable and UpdateGemInfo do nothing until it is true.
    /// </summary>
    private bool m_hasLoaded;
    private int m_selectPart;

    public int selectPart
    {
        get { return m_selectPart; }
        // Redraws only when the part actually changes, so setting the current part again costs
        // nothing.
        set
        {
            if (m_selectPart != value)
            {
                m_selectPart = (byte)value;
                SetPart(m_selectPart);
            }
        }
    }

    /// <summary>
    /// Offset of each hole's "Attribute" and "Lock/Text" children; entry i is used by hole i+1, so
    /// the first hole puts its label above and the other four put it below.
    /// </summary>
    private Vector3[] m_HoleAttributePos = 
        {
            new Vector3(0,  95, 0),
            new Vector3(-65,-60, 0),
            new Vector3(-45,-60, 0),
            new Vector3(40,-60, 0),
            new Vector3(65,-60, 0),
        };

    
    /// <summary>
    /// Always between 1 and 5; index 0 of m_allHoles is never filled.
    /// </summary>
    private int m_selectHoleIndex;
    /// <summary>
    /// 装备孔
    /// </summary>
    private Transform m_equip;

    /// <summary>
    /// 宝石孔列表
    /// </summary>
    private Transform m_holeList;

    /// <summary>
    /// Six entries, with slot 0 left null so that a hole index can be used directly as the array
    /// index.
    /// </summary>
    private Transform[] m_allHoles;

    private UITexture[] m_gemTextures;
    /// <summary>
    /// 按钮
    /// </summary>
    private GameObject m_unloadBtn, m_changeBtn, m_upGemBtn;

    Transform m_gemListTrans;

    Transform m_gemsList;

    Transform m_gemClone;

    private int m_career;

    /// <summary>
    /// Builds all references before InitEvent and InitData, because both read the holes, buttons
    /// and list transforms found here.
    /// </summary>
    void Awake()
    {
        var bg = transform.Find("BG");
        m_gemTextures = new UITexture[bg.childCount];
        for (int i = 0; i < m_gemTextures.Length; i++)
        {
            m_gemTextures[i] = bg.GetChild(i).GetComponent<UITexture>();
            _LoadTexture("Textures/UI/" + m_bgNames[i], m_gemTextures[i]);
        }

        m_equip = transform.Find("Equip");
        m_holeList = transform.Find("HoleList");
        InitHoles();
        m_unloadBtn = transform.Find("Unload").gameObject;
        m_changeBtn = transform.Find("Change").gameObject;
        m_upGemBtn = transform.Find("UpGem").gameObject;

        m_gemListTrans = transform.Find("GemsList");
        m_gemsList = m_gemListTrans.Find("List");
        m_gemClone = m_gemListTrans.Find("GemClone");
        InitEvent();
        InitData();

        m_hasLoaded = true;
    }

    /// <summary>
    /// Lays out five holes by rotating the first child's position around the z axis. The holes are
    /// reused children where they exist and clones where they don't.
    /// </summary>
    void InitHoles()
    {
        if (null == m_holeList)
            return;

        m_allHoles = new Transform[6];
        GameObject hole = m_holeList.GetChild(0).gameObject;
        Transform clone = null;
        // 360 / 5 = 72 degrees between holes; for example, hole i = 2 is the first hole's position
        // turned by 144 degrees.
        float per = 72f;
        Vector3 clonePos = hole.transform.localPosition;
        for (int i = 0; i < 5; i++)
        {
            if (i < m_holeList.childCount)
            {
                clone = m_holeList.GetChild(i);
            }
            else
            {
                clone = Instantiate<GameObject>(hole, m_holeList).transform;
            }
            clone.parent = m_holeList;
            clone.gameObject.SetActive(true);
            // The transform is reset before it is positioned, so a fresh clone and a reused child
            // end up with the same scale and rotation.
            clone.Reset();
            Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, per * i), Vector3.one);
            clone.localPosition = matrix.MultiplyPoint(clonePos);
            // Turns the connecting line by the same angle as the hole, so it keeps pointing at the
            // centre.
            clone.Find("Rule").localEulerAngles = new Vector3(0, 0, per * i);
            clone.Find("Attribute").localPosition = m_HoleAttributePos[i];
            clone.Find("Lock/Text").localPosition = m_HoleAttributePos[i];
            m_allHoles[i + 1] = clone;
        }
    }

    /// <summary>
    /// Runs on each enable once Awake has finished. It preloads the inlay effect and resets the
    /// view to part 0 and hole 1.
    /// </summary>
    void OnEnable()
    {
        if (m_hasLoaded)
        {
            Singleton<VFXManager>.Instance.PreloadPrefab(m_VfxName, true);
            InitData();
        }
    }



    /// <summary>
    /// Fills the bar of a newly inlaid gem over m_intervalTime. For example, after 0.1 s the value
    /// is 0.1 / 0.2 = 0.5, and at 0.2 s or later it is pinned to 1, the effect plays at the bar's
    /// parent, and the animation stops.
    /// </summary>
    void Update()
    {
        if (m_playEffect)
        {
            m_effectTime += Time.deltaTime;
            m_bar.value = m_effectTime / m_intervalTime;
            if (m_effectTime >= m_intervalTime)
            {
                m_bar.value = 1;
                PlayVfx(m_bar.transform.parent.position);
                m_bar = null;
                m_playEffect = false;
            }
        }
    }


    /// <summary>
    /// Releases the background textures loaded in Awake and unhooks the manager event, so the
    /// manager keeps no reference to a destroyed component.
    /// </summary>
    public void OnDestroy()
    {
        if (null != m_gemTextures)
        {
            for (int i = 0; i < m_gemTextures.Length; i++)
            {
                var tempTex = m_gemTextures[i].mainTexture as Texture2D;
                TextureLoader.UnloadTexture(ref tempTex);
            }
        }



        if (InlayGemManager.Instance != null)
        {
            InlayGemManager.Instance.OnEquipGemInfoChanged -= UpdateGemInfo;
        }
    }


    #region Init
    /// <summary>
    /// Picks part 0 and hole 1 and caches the base career, which later decides which attribute icon
    /// a gem shows.
    /// </summary>
    void InitData()
    {
        m_selectPart = 0;
        m_selectHoleIndex = 1;
        m_career = Cfgplayer_desc.GetBaseCareer(LPersistentData.localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Career));
        SetPart(m_selectPart);
    }

    /// <summary>
    /// Hole buttons start at index 1 to match m_allHoles. The equipment icon shares OnClick_GemTips
    /// with the gem icons, and that handler tells them apart by the listener's parameter.
    /// </summary>
    void InitEvent()
    {
        for (int i = 1; i < m_allHoles.Length; i++)
        {
            UIEventListener.Get(m_allHoles[i].Find("InlayBtn").gameObject).onClick = OnClick_InlayGem;
            UIEventListener.Get(m_allHoles[i].Find("Icon").gameObject).onClick = OnClick_GemTips;
        }

        UIEventListener.Get(m_equip.Find("Icon").gameObject).onClick = OnClick_GemTips;

        UIEventListener.Get(m_unloadBtn).onClick = OnClick_UnloadGem;
        UIEventListener.Get(m_changeBtn).onClick = OnClick_ChangeGem;
        UIEventListener.Get(m_upGemBtn).onClick = OnClick_UpGem;
        UIEventListener.Get(m_gemListTrans.Find("Hide").gameObject).onClick = OnClick_HideGemList;

        InlayGemManager.Instance.OnEquipGemInfoChanged += UpdateGemInfo;
    }
    /// <summary>
    /// The load finishes later. If this component has been destroyed by then, Unity's overloaded
    /// null check on this fails and the texture is unloaded rather than assigned.
    /// </summary>
    void _LoadTexture(string path, UITexture trans)
    {
        TextureLoader.AsyncLoadTexture(path, (retObject) =>
        {
            var realImg = retObject as Texture2D;
            if (null != this)
            {
                if (trans != null && realImg != null)
                {
                    trans.mainTexture = realImg as Texture2D;
                }
            }
            else
            {
                TextureLoader.UnloadTexture(ref realImg);
            }
        });
    }
    #endregion

    #region Texture
    /// <summary>
    /// A missing equipment item hides the icon, and ResetGemItem is then called without a level,
    /// which hides every hole. Otherwise each hole is redrawn against the equipment's level, and
    /// the item is stored on the icon for the tips handler.
    /// </summary>
    void SetPart(int equipPart)
    {
        EquipInfo equip = BackpackInfoManager.Instance.GetEquipInfoByType((EquipmentDefine.EquipmentType)equipPart) as EquipInfo;
        if (null == equip)
        {
            m_equip.Find("Icon").gameObject.SetActive(false);
            for (int i = 1; i < m_allHoles.Length; i++)
            {
                ResetGemItem(i);
            }
        }
        else
        {
            Cfgequipment data = Cfgequipment.GetFromDict((int)equip.m_id);
            var icon = m_equip.Find("Icon").GetComponent<UISprite>();
            icon.gameObject.SetActive(true);
            UIResourPath.SetAllIcon(ResourceType.Equip, icon, data.Icon.ToString());
            UIEventListener.Get(icon.gameObject).parameter = equip;

            for (int i = 1; i < m_allHoles.Length; i++)
            {
                UpdateGemItem(i, data.EquipLevel);
            }
        }
        ResetBtn();
    }

    /// <summary>
    /// Shows unload and change only when the selected hole holds a gem found in Cfgitem, and shows
    /// upgrade only when that gem also has a non-zero useParam2. Each button's "Prompt" marker is
    /// then set from the manager's checks.
    /// </summary>
    void ResetBtn()
    {
        m_allHoles[m_selectHoleIndex].Find("Select").GetComponent<UIToggle>().SetValue(true);
        InlayGemManager.GemInfo info = InlayGemManager.Instance.GetGemInfo(m_selectPart, m_selectHoleIndex);
        bool isNull = false;
        bool isCanUp = false;
        if (null != info && info.m_info.m_gemID != 0)
        {
            Cfgitem data = Cfgitem.GetFromDict((int)info.m_info.m_gemID);
            // Here isNull is true when a gem config exists, which is the case where the buttons
            // are shown.
            isNull = data != null;
            isCanUp = isNull && data.useParam2 != 0;
        }
        m_unloadBtn.SetActive(isNull);
        m_changeBtn.SetActive(isNull);
        m_upGemBtn.SetActive(isCanUp);

        if (isNull)
            m_changeBtn.transform.Find("Prompt").gameObject.SetActive(InlayGemManager.Instance.HaveBetterGemForInlay(m_selectPart, m_selectHoleIndex));

        if (isCanUp)
        {
            m_upGemBtn.transform.Find("Prompt").gameObject.SetActive(InlayGemManager.Instance.CheckHoleGemCanUp(m_selectPart, m_selectHoleIndex));
        }
    }

    /// <summary>
    /// level -1:不可用  其他：装备等级
    /// </summary>
    void ResetGemItem(int holeIndex, int level = -1)
    {
        // The hole's name serves as a cache of the gem ID it shows. Setting it to "0" marks the
        // hole empty, so UpdateGemItem will redraw it the next time a gem appears.
        Transform hole = m_allHoles[holeIndex];
        hole.name = "0";
        if (level == -1)
        {
            hole.gameObject.SetActive(false);
            return;
        }

        // A hole with no Cfggembox_info row for this part stays hidden even when the equipment
        // exists.
        Cfggembox_info data = Cfggembox_info.GetFromDict((int)m_selectPart, holeIndex);
        if (data == null)
        {
            hole.gameObject.SetActive(false);
            return;
        }
        hole.gameObject.SetActive(true);
        hole.Find("Icon").gameObject.SetActive(false);
        hole.Find("Attribute").gameObject.SetActive(false);
        hole.Find("Rule/Effect").gameObject.SetActive(false);
        // The hole opens when the equipment level reaches the configured level. For example,
        // equipment at level 40 with a hole level of 50 stays locked and shows 50 in the lock
        // text.
        bool isOpen = level >= (int)data.level;
        hole.Find("Lock").gameObject.SetActive(!isOpen);
        // The hint marker appears only on an open hole, and only when a better gem can be inlaid
        // or the current gem can be upgraded.
        hole.Find("Prompt").gameObject.SetActive(isOpen && (InlayGemManager.Instance.HaveBetterGemForInlay(m_selectPart, holeIndex) || InlayGemManager.Instance.CheckHoleGemCanUp(m_selectPart, holeIndex)));
        if (!isOpen)
            hole.Find("Lock/Text").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.gem_level_limit), data.level);
        hole.Find("Add").gameObject.SetActive(isOpen);
        hole.Find("InlayBtn").gameObject.SetActive(isOpen);

    }


    /// <summary>
    /// Redraws a single hole, skipping the work when the gem ID stored in the hole's name still
    /// matches the manager's data.
    /// </summary>
    void UpdateGemItem(int holeIndex, int level)
    {
        Transform hole = m_allHoles[holeIndex];

        InlayGemManager.GemInfo gemInfo = InlayGemManager.Instance.GetGemInfo(m_selectPart, holeIndex);
        // When the IDs match and both are 0, the hole is only reset, so that its lock state still
        // follows the current equipment level.
        if (gemInfo != null && gemInfo.m_info.m_gemID.ToString() == hole.name)
        {
            if (gemInfo.m_info.m_gemID == 0)
                ResetGemItem(holeIndex, level);
            return;
        }

        Cfggembox_info data = Cfggembox_info.GetFromDict((int)m_selectPart, holeIndex);
        // Resetting first clears the icon, attribute and effect, then the block below draws the
        // gem only when the manager's slot matches this hole.
        ResetGemItem(holeIndex, level);
        if (data != null && gemInfo != null && gemInfo.m_info.m_gemID != 0 && holeIndex == gemInfo.m_info.m_slot)
        {
            hole.name = gemInfo.m_info.m_gemID.ToString();
            hole.Find("Lock").gameObject.SetActive(false);
            hole.Find("Add").gameObject.SetActive(false);
            hole.Find("InlayBtn").gameObject.SetActive(false);
            Transform attribute = hole.Find("Attribute");
            attribute.gameObject.SetActive(true);
            Transform effect = hole.Find("Rule/Effect");
            effect.gameObject.SetActive(true); UISprite sprite = effect.GetComponent<UISprite>();
            sprite.spriteName = m_lineNames[(int)data.color];
            sprite = hole.Find("Icon").GetComponent<UISprite>();
            sprite.gameObject.SetActive(true);
            Cfgitem gemData = Cfgitem.GetFromDict((int)gemInfo.m_info.m_gemID);
            UIResourPath.SetAllIcon(ResourceType.Item, sprite, gemData.iconPath.ToString());
            UIEventListener.Get(sprite.gameObject).parameter = gemData;

            UILabel nameLabel = attribute.Find("Name").GetComponent<UILabel>();
            nameLabel.text = gemData.name;
            nameLabel.color = GoodsValue.GetColor(gemData.quality);
            nameLabel.effectColor = GoodsValue.GetEffectColor(gemData.quality);

            UILabel valueLabel = attribute.Find("Value").GetComponent<UILabel>();
            string des = string.Empty;
            float value = 0;
            int type = 0;
            InlayGemManager.Instance.Getproperty(gemData.id, out des, out value, out type);
            // Swaps the attribute type for one career and gem type pair before the type is used to
            // build the attribute sprite name.
            type = m_career == 201 && type == 136 ? 137 : type;//围猎者蛇眼宝石图标特殊处理
            valueLabel.text = " +" + value.ToString("0");

            UISprite icon = attribute.Find("Icon").GetComponent<UISprite>();
            icon.spriteName = "Attribute_" + type;
            // The icon is resized to the atlas sprite's own size; when the sprite isn't found, the
            // old size is kept.
            UISpriteData UIdata = icon.GetAtlasSprite();
            if (null != UIdata)
            {
                icon.width = UIdata.width;
                icon.height = UIdata.height;
            }

            // A new inlay starts the bar animation run in Update. If another bar is still filling,
            // it is finished at once and its effect plays, so that it isn't left half full.
            if (gemInfo.state == InlayGemManager.InlayExfectType.New)
            {
                EventSound.play(EventSound.Effect.HH_IE_019);
                m_effectTime = 0;
                m_playEffect = true;
                if (null != m_bar)
                {
                    m_bar.value = 1;
                    PlayVfx(m_bar.transform.parent.position);
                }
                m_bar = effect.GetComponent<UIProgressBar>();
                // Activates this object so Update runs and the bar can fill.
                gameObject.SetActive(true);
                m_bar.value = 0;
            }
            else if (gemInfo.state == InlayGemManager.InlayExfectType.LevelUp)
            {
                EventSound.play(EventSound.Effect.HH_IE_019);
                PlayVfx(hole.position);
            }
            // Clearing the state keeps later redraws of the same gem from replaying the sound and
            // effect.
            gemInfo.state = InlayGemManager.InlayExfectType.None;
        }
    }

    /// <summary>
    /// 播放镶嵌 升级 特效
    /// </summary>
    void PlayVfx(Vector3 pos)
    {
        Singleton<VFXManager>.Instance.PlayAt(m_VfxName, pos, LayerUtils.UITop, null);
    }

    /// <summary>
    /// Manager change events for parts other than the one on screen are ignored.
    /// </summary>
    void UpdateGemInfo(int equipPart)
    {
        if (m_hasLoaded && equipPart == m_selectPart)
        {
            SetPart(m_selectPart);
        }
    }

    #region Click
    void OnClick_HideGemList(GameObject go)
    {
        m_gemListTrans.gameObject.SetActive(false);
    }

    /// <summary>
    /// Finds the hole whose child was clicked and hides every pooled gem row. It then fills the
    /// popup with the gems that can be inlaid in that hole, or shows the "Desc" text when there are
    /// none.
    /// </summary>
    void OnClick_InlayGem(GameObject go)
    {
        int index = 0;
        for (int i = 1; i < m_allHoles.Length; i++)
        {
            if (m_allHoles[i] == go.transform.parent)
            {
                index = i;
                break;
            }
        }

        for (int i = 0; i < m_gemsList.childCount; i++)
        {
            m_gemsList.GetChild(i).gameObject.SetActive(false);
        }

        // An index of 0 means the clicked object's parent is not a hole, so the popup is not
        // opened.
        if (index == 0)
        {
            return;
        }

        m_selectHoleIndex = index;

        ResetBtn();

        m_gemListTrans.gameObject.SetActive(true);

        m_allHoles[m_selectHoleIndex].Find("Select").GetComponent<UIToggle>().SetValue(true);
        List<ItemInfo> lst = InlayGemManager.Instance.GetInlayGemList(m_selectPart, m_selectHoleIndex);

        if (lst == null || lst.Count == 0)
        {
            m_gemListTrans.Find("Desc").gameObject.SetActive(true);
            return;
        }

        m_gemListTrans.Find("Desc").gameObject.SetActive(false);
        // Sorts gems by useParam3 from high to low; rows with equal values may end up in either
        // order.
        lst.Sort((a, b) =>
            {
                Cfgitem cfgA = Cfgitem.GetFromDict((int)a.m_id);
                Cfgitem cfgB = Cfgitem.GetFromDict((int)b.m_id);
                if (cfgA.useParam3 == cfgB.useParam3)
                    return 0;
                if (cfgA.useParam3 > cfgB.useParam3)
                    return -1;
                return 1;
            });

        for (int i = 0; i < lst.Count; i++)
        {
            GameObject gemItem = null;
            // Rows are reused from earlier openings, and new ones are cloned from the template
            // only when the list is longer than the pool.
            if (i < m_gemsList.childCount)
            {
                gemItem = m_gemsList.GetChild(i).gameObject;
            }
            else
            {
                gemItem = Instantiate<Transform>(m_gemClone).gameObject;
                gemItem.transform.parent = m_gemsList;
                gemItem.transform.Reset();
            }
            gemItem.SetActive(true);
            Transform gemTrans = gemItem.transform;

            Cfgitem cfg = Cfgitem.GetFromDict((int)lst[i].m_id);
            var icon = gemTrans.Find("BG/IconBG").GetComponent<UISprite>();
            UIResourPath.SetQualityBgGrid(icon, cfg.quality);

            icon = gemTrans.Find("Icon").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Item, icon, cfg.iconPath.ToString());
            gemTrans.Find("Icon/Num").GetComponent<UILabel>().text = lst[i].m_count.ToString();

            UILabel nameLabel = gemTrans.Find("Name").GetComponent<UILabel>();
            nameLabel.text = cfg.name;
            nameLabel.color = GoodsValue.GetColor(cfg.quality);
            nameLabel.effectColor = GoodsValue.GetEffectColor(cfg.quality);

            string des = string.Empty;
            float value = 0;
            int type = 0;
            InlayGemManager.Instance.Getproperty(cfg.id, out des, out value, out type);
            type = m_career == 201 && type == 136 ? 137 : type;//围猎者蛇眼宝石图标特殊处理
            gemTrans.Find("Value").GetComponent<UILabel>().text = " +" + value.ToString("0");
            UISprite sprite = gemTrans.Find("AttributeIcon").GetComponent<UISprite>();
            sprite.spriteName = "Attribute_" + type;
            UISpriteData data = sprite.GetAtlasSprite();
            if (null != data)
            {
                sprite.width = data.width;
                sprite.height = data.height;
            }

            UIEventListener.Get(gemItem).onClick = OnClick_InlaySelectGem;
            // The row keeps its ItemInfo so the selection handler can send the item's uid.
            UIEventListener.Get(gemItem).parameter = lst[i];
        }

        m_gemsList.GetComponent<UIGrid>().Reposition();
        m_gemsList.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Sends the inlay request for the selected part and hole and then closes the popup. The screen
    /// is redrawn later, when the manager raises its change event.
    /// </summary>
    void OnClick_InlaySelectGem(GameObject go)
    {
	    if (PanelTool.IsInCross(true))
		{
			return;
		}
        ItemInfo gem = UIEventListener.Get(go).parameter as ItemInfo;
        if (gem != null)
        {
            InlayGemManager.Instance.GemOperate((int)GwMsgId.ITEMOP_T.EQUIP_BOX_INLAY, m_selectPart, m_selectHoleIndex, gem.m_uid);
        }
        m_gemListTrans.gameObject.SetActive(false);
    }

    void OnClick_UnloadGem(GameObject go)
    {
	    if (PanelTool.IsInCross(true))
		{
			return;
		}

        // The request is followed by an immediate redraw, which still shows the manager's data as
        // it is at that moment.
        InlayGemManager.Instance.GemOperate((int)GwMsgId.ITEMOP_T.EQUIP_BOX_STRIPGEM, m_selectPart, m_selectHoleIndex, 0);
        SetPart(m_selectPart);
    }

    void OnClick_ChangeGem(GameObject go)
    {
	    if (PanelTool.IsInCross(true))
		{
			return;
		}

        // Changing a gem reuses the inlay flow by opening the popup for the selected hole.
        if (m_selectHoleIndex != 0)
        {
            OnClick_InlayGem(m_allHoles[m_selectHoleIndex].Find("InlayBtn").gameObject);
        }
        SetPart(m_selectPart);
    }

    void OnClick_UpGem(GameObject go)
    {
	    if (PanelTool.IsInCross(true))
		{
			return;
		}
        InlayGemUpPanel.Open(m_selectPart, m_selectHoleIndex);
    }

    /// <summary>
    /// The parameter is a Cfgitem for a gem icon and an EquipInfo for the equipment icon. A gem
    /// icon selects its hole, the equipment icon opens the equipment tips, and the buttons are
    /// refreshed in either case.
    /// </summary>
    void OnClick_GemTips(GameObject go)
    {
        Cfgitem gemCfg = UIEventListener.Get(go).parameter as Cfgitem;
        EquipInfo eItem = UIEventListener.Get(go).parameter as EquipInfo;
        if (null != gemCfg)
        {
            Transform parent = go.transform.parent;
            for (int i = 1; i < m_allHoles.Length; i++)
            {
                if (parent == m_allHoles[i])
                {
                    m_selectHoleIndex = i;
                    break;
                }
            }
        }

	    if (null != eItem)
	    {
		    BaseTips.Instance.EquipTipsPanelShow(eItem, go, null, null, null, true, null, false, null, true);
	    }
	    ResetBtn();
    }
    #endregion
    /// <summary>
    /// Animation state shared by UpdateGemItem, which starts the animation, and Update, which
    /// advances it; m_bar is the bar currently filling.
    /// </summary>
    bool m_playEffect;
    float m_effectTime;
    UIProgressBar m_bar;
    #endregion
}
