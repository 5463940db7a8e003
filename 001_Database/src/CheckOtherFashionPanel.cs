/*
 * Shows another player's fashion collection: a rotatable 3D model wearing their current outfit, a
 * list of the suits they own, and an owned/total progress bar. On resource load it reads the role
 * and fashion replies cached in CheckOtherManager, so both must be set before the panel opens.
 * InitFashionList groups every fashion config row valid for the player's race and sex into suits
 * (m_storeFashionList) and copies the owned ones into m_gainFashionList. The cloth panel and the
 * progress bar are then built from those two lists. Rows are created one per timer tick, and the
 * timer is removed when the panel is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using EquipmentDefine;
using Common.CommonHelper;
using Network.Messages;
using Database;
using Network;
using Common;
using Fashion;

public class CheckOtherFashionPanel : UIScene
{

    private Transform mtrans;

    private GameObject single;
    private GameObject newItemTmp;
    private UITexture bgTexture;
    private Transform single_clothGrid;
    private Transform m_noneFashion;
    private PlayerSkinUI m_roleSkinUi;
    private Transform m_roleMode;
    private Transform m_rolePos;
    private GameObject m_playerWhirl;
    private GameObject player;

    /// <summary>
    /// Every suit valid for the viewed player's race and sex, built by InitFashionList; it is the
    /// denominator of the progress bar.
    /// </summary>
    private List<SuitFashion> m_storeFashionList;
    /// <summary>
    /// Suits from m_storeFashionList whose head or cloth piece has Time &gt; 0; each gets one row
    /// in the cloth grid.
    /// </summary>
    private List<SuitFashion> m_gainFashionList;
    private UILabel processLabel;
    private UIProgressBar process;
    private GS2U_LookRPInfo_Fashion fashionInfo;
    private GS2U_LookRPInfo_Result roleInfo;


    /// <summary>
    /// Scale passed to the skin when it is parented under the role position.
    /// </summary>
    private int m_modelScale = 330;
    /// <summary>
    /// Vertical spacing of suit rows: row n sits at y = -145 * n.
    /// </summary>
    private int m_itemHeight = 145;
    private int m_clothInfoitemPosX = 130;
    private Vector3 m_modelPos = Vector3.zero;

    /// <summary>
    /// Handle of the repeating row-building timer, kept so OnPreDestroy can cancel it.
    /// </summary>
    private int timeID;

    /// <summary>
    /// Caches the manager's replies, resolves child nodes by their fixed hierarchy paths, hooks the
    /// drag area for model rotation, then builds the page.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        roleInfo = CheckOtherManager.Instance.roleInfo;
        fashionInfo = CheckOtherManager.Instance.fashionInfo;

        mtrans = transform;
        single = mtrans.Find("single").gameObject;
        newItemTmp = mtrans.Find("newTmp").gameObject;
        player = mtrans.Find("Player").gameObject;
        m_roleMode = mtrans.Find("Player/Role");
        m_rolePos = mtrans.Find("Player/RolePos");
        m_playerWhirl = mtrans.Find("Player/Whirl").gameObject;
        single_clothGrid = mtrans.Find("single/items/cloth/panel/grid");

        bgTexture = mtrans.Find("Player/BG").GetComponent<UITexture>();

        m_noneFashion = mtrans.Find("single/items/cloth/none");
        m_storeFashionList = new List<SuitFashion>();
        m_gainFashionList = new List<SuitFashion>();
        processLabel = mtrans.Find("process/value").GetComponent<UILabel>();
        process = mtrans.Find("process").GetComponent<UIProgressBar>();

        UIEventListener.Get(m_playerWhirl).onDrag = OnDrag_whirl;

        // Runs only after every node lookup above, because the init steps use those fields.
        Inite();
    }

   
    /// <summary>
    /// Loads the background, builds the model, then builds the fashion lists and the UI that
    /// depends on them.
    /// </summary>
    private void Inite()
    {
        InitBgPic();
        InitModel();
        InitFashion();
    }

    #region 时装

    /// <summary>
    /// Order matters: both the panel and the progress bar read the lists InitFashionList fills.
    /// </summary>
    void InitFashion()
    {
        InitFashionList();
        InitClothPanel();
        InitFashionProcess();
    }

    /// <summary>
    /// Computes "owned/total" pieces. The total counts every non-null head, cloth and weapon piece
    /// across stored suits. The owned count takes head and cloth pieces with Time &gt; 0, and at
    /// most one weapon per suit because of the break. Example: stored suits with 3 pieces total,
    /// and one gained suit with cloth Time 10, head Time 0 and two timed weapons, give gain 2 and
    /// show "2/3" with the bar at 0.667.
    /// </summary>
    void InitFashionProcess()
    {
        int count = 0;
        if (m_storeFashionList != null)
        {
            for (int i = 0; i < m_storeFashionList.Count; i++)
            {
                if (m_storeFashionList[i].m_headFashion != null)
                {
                    count++;
                }

                if (m_storeFashionList[i].m_clothFashion != null)
                {
                    count++;
                }

                if (m_storeFashionList[i].m_weapionFashionList != null)
                {
                    for (int j = 0; j < m_storeFashionList[i].m_weapionFashionList.Count; j++)
                    {
                        if (m_storeFashionList[i].m_weapionFashionList[j] != null)
                        {
                            count++;
                        }
                    }
                }
            }
        }
        // A suit's pieces are counted here only if it also made it into m_gainFashionList.
        int gain = 0;
        SuitFashion suit = null;
        if (m_gainFashionList != null)
        {
            for (int i = 0; i < m_gainFashionList.Count; i++)
            {
                suit = m_gainFashionList[i];
                if (suit.m_clothFashion != null && suit.m_clothFashion.Time > 0)
                {
                    gain++;
                }

                if (suit.m_headFashion != null && suit.m_headFashion.Time > 0)
                {
                    gain++;
                }

                if (suit.m_weapionFashionList != null)
                {
                    for (int j = 0; j < suit.m_weapionFashionList.Count; j++)
                    {
                        if (suit.m_weapionFashionList[j] != null && suit.m_weapionFashionList[j].Time > 0)
                        {
                            gain++;
                            // Stops after the first owned weapon, so a suit adds at most one
                            // weapon piece to the owned count.
                            break;
                        }
                    }
                }
              
            }
        }
        processLabel.text = gain + "/" + count;
        // Multiplying by 1f forces float division, so 2/3 gives 0.667 instead of 0.
        process.value = (gain * 1f) / count;
    }

    /// <summary>
    /// Builds a FashionData for every config row, filters it by race and sex, and groups it into
    /// suits by the config set number. It then fills m_gainFashionList from the owned suits. It
    /// dereferences fashionInfo and roleInfo, so both must be present.
    /// </summary>
    void InitFashionList()
    {
        List<Fashion.FashionData> tempFashions = new List<Fashion.FashionData>();
        foreach (var item in Database.Cfgfashion.GetAll())
        {
            FashionData temp = new FashionData();
            temp.ID = item.Id;
            temp.FashionType = (FashionType)item.SubType;
            temp.WeaponType = (WeaponType)item.fieldtype;
            temp.Quality = item.Quality;
            temp.OriginDes = item.DescriptionGain;
            temp.gain = item.type;
            temp.cost = item.cost;
            temp.limitTime = item.limitTime;
            temp.sortNum = item.sort;
            temp.exchangeResID = item.sourceshop_id;
            temp.battlePower = item.Battlepower2;
            temp.limitDays = (int)item.GetLimitDays();
            temp.fashionName = item.name;
            temp.race = item.race;
            // Time is taken from the server entry with the same fashion ID, using the first match
            // only. A piece with no entry keeps whatever Time FashionData starts with.
            if (fashionInfo.m_datas != null)
            {
                for (int i = 0; i < fashionInfo.m_datas.Count; i++)
                {
                    if (temp.ID == fashionInfo.m_datas[i].m_fashionID)
                    {
                        temp.Time = (int)fashionInfo.m_datas[i].m_time;
                        break;
                    }
                }
            }

            // One CareerData entry is added for each of the three careers; the icon is overwritten
            // by each later entry of item.Icon that exists.
            temp.careerDate.Add(Career.Warrior, new FashionData.CareerData());
            if (item.Icon.Length >= 1)
            {
                temp.Icon = item.Icon[0];
            }

            temp.careerDate.Add(Career.Magician, new FashionData.CareerData());
            if (item.Icon.Length >= 2)
            {
                temp.Icon = item.Icon[1];
            }

            temp.careerDate.Add(Career.Bravo, new FashionData.CareerData());
            if (item.Icon.Length >= 3)
            {
                temp.Icon = item.Icon[2];
            }

            tempFashions.Add(temp);
        }

        //软件显示时装
        List<FashionData> tempList = new List<FashionData>();
        // Sorts by quality, then set, then fashion type, so pieces of one set with the same
        // quality sit next to each other for the grouping below.
        tempFashions.Sort(SortFashion);
        //时装种族性别
        int race = roleInfo.m_race;
        int sex = roleInfo.m_sex;
        //加入列表
        for (int i = 0; i < tempFashions.Count; i++)
        {
            // The Contains check keeps the same FashionData instance from being added twice.
            if (Singleton<FashionManager>.Instance.IsValidRace(tempFashions[i], sex, race) && !tempList.Contains(tempFashions[i]))
            {
                tempList.Add(tempFashions[i]);
            }
        }

        // tempSet holds the set of the previous item; 0 before the first item, so the first item
        // always opens the current suit.
        int tempSet = 0;
        SuitFashion tempFashion = new SuitFashion();

        for (int i = 0; i < tempList.Count; i++)
        {
            FashionData data = tempList[i];
            Cfgfashion cfg = Cfgfashion.Get(data.ID);
            // Consecutive items of the same set are merged into one suit; a change of set flushes
            // the current suit through AddList and starts a new one. Example with sorted sets
            // [5,5,7,7]: items 0 and 1 form suit A; item 2 flushes A and opens B; item 3 joins B
            // and, being last, flushes it.
            if (tempSet == 0 || tempSet == cfg.set)
            {
                switch (data.FashionType)
                {
                    case FashionType.ClothesType:
                        tempFashion.m_clothFashion = data;
                        break;
                    case FashionType.HeadType:
                        tempFashion.m_headFashion = data;
                        break;
                    case FashionType.WeaponType:
                        tempFashion.m_weapionFashionList.Add(data);
                        break;
                }
                // The final item flushes the suit here because no later set change will.
                if (i == (tempList.Count - 1))
                {
                    //最后一个
                    AddList(tempFashion, m_storeFashionList);
                    tempFashion = new SuitFashion();
                }
            }
            else
            {
                // The set changed, so the finished suit is stored before the current item starts
                // the next one.
                AddList(tempFashion, m_storeFashionList);
                tempFashion = new SuitFashion();
                switch (data.FashionType)
                {
                    case FashionType.ClothesType:
                        tempFashion.m_clothFashion = data;
                        break;
                    case FashionType.HeadType:
                        tempFashion.m_headFashion = data;
                        break;
                    case FashionType.WeaponType:
                        tempFashion.m_weapionFashionList.Add(data);
                        break;
                }
            }
            tempSet = cfg.set;
        }
        // A suit counts as gained when its head or its cloth has Time > 0. A missing piece does
        // not count.
        for (int i = 0; i < m_storeFashionList.Count; i++)
        {
            SuitFashion suitFashion = m_storeFashionList[i];
            if ((suitFashion.m_headFashion != null && suitFashion.m_headFashion.Time > 0) || (suitFashion.m_clothFashion != null && suitFashion.m_clothFashion.Time > 0))
            {
                SuitFashion suit = new SuitFashion();
                suit.m_clothFashion = suitFashion.m_clothFashion;
                suit.m_headFashion = suitFashion.m_headFashion;
                suit.m_weapionFashionList = suitFashion.m_weapionFashionList;
                suit.Obj = null;
                // The copy shares the store suit's FashionData objects and weapon list, but it
                // gets its own Obj, so the row GameObject is tracked only on the gained copy.
                if (suitFashion.m_weapionFashionList == null || suitFashion.m_weapionFashionList.Count == 0)
                {
                    AddList(suit, m_gainFashionList);
                }
                else if (suitFashion.m_weapionFashionList.Count > 0 || suitFashion.m_weapionFashionList[0].Time > 0)
                {
                    AddList(suit, m_gainFashionList);
                }
            }
        }
    }

    /// <summary>
    /// Adds a suit to the list unless an existing suit has the same cloth and head pieces by ID. In
    /// that case it overwrites that suit's pieces and weapon list instead. A suit with neither
    /// cloth nor head never matches, so it is always appended.
    /// </summary>
    void AddList(SuitFashion suitfashion, List<SuitFashion> list)
    {
        bool hasClothFash = false;
        for (int i = 0; i < list.Count; i++)
        {
            // Every matching entry is overwritten, not just the first one.
            if ((suitfashion.m_clothFashion != null || suitfashion.m_headFashion != null) && SameFashion(list[i].m_clothFashion, suitfashion.m_clothFashion) && SameFashion(list[i].m_headFashion, suitfashion.m_headFashion))
            {
                list[i].m_clothFashion = suitfashion.m_clothFashion;
                list[i].m_headFashion = suitfashion.m_headFashion;
                list[i].m_weapionFashionList = suitfashion.m_weapionFashionList;

                hasClothFash = true;
            }
        }
        if (!hasClothFash)
        {
            list.Add(suitfashion);
        }
    }

    /// <summary>
    /// Compares pieces by ID. Two nulls count as equal, and one null against a non-null counts as
    /// different, so a cloth-only suit never merges with a cloth-and-head suit.
    /// </summary>
    private static bool SameFashion(FashionData a, FashionData b)
    {
        if (a == null || b == null)
        {
            return a == b;
        }
        return a.ID == b.ID;
    }

    void InitBgPic()
    {
        // The load is asynchronous, so the panel may already be destroyed by the time the callback
        // runs.
        TextureLoader.AsyncLoadTexture("Textures/UI/playerback", (retObject) =>
        {
            Texture2D tempTexture = retObject as Texture2D;
            // Unity's overloaded null check reports a destroyed panel as null. In that case the
            // texture is unloaded right away instead of being kept for the panel.
            if (this != null)
            {
                if (tempTexture != null)
                {
                    bgTexture.mainTexture = tempTexture;
                }
                m_dynaUsedTextures.Add(tempTexture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tempTexture);
            }
        });
    }

    /// <summary>
    /// Builds one suit row per timer tick instead of all at once. The closure captures tempIndex
    /// and advances it after each row. The repeat count passed is the number of gained suits, and
    /// every tick rechecks that the panel is still open and the index still in range.
    /// </summary>
    void InitSuitItem(GameObject parent)
    {
        int tempIndex = 0;

        timeID = TimerUtil.SetTimeOut(0.05f, () =>
        {
            if (this == null)
            {
                return;
            }

            if (base.hasClosed)
            {
                return;
            }

            if (m_gainFashionList == null)
            {
                return;
            }

            if (tempIndex >= m_gainFashionList.Count)
            {
                return;
            }

            if (parent == null)
            {
                return;
            }

            GameObject obj = null;
            // A suit that already has a row GameObject is reused instead of instantiating the
            // template again.
            if (m_gainFashionList[tempIndex].Obj == null)
            {
                obj = GameObject.Instantiate(newItemTmp) as GameObject;
            }
            else
            {
                obj = m_gainFashionList[tempIndex].Obj.gameObject;
            }
            Transform trans = obj.transform;
            trans.parent = parent.transform;
            trans.localScale = Vector3.one;
            obj.SetActive(true);
            obj.name = tempIndex.ToString();
            UICustomDataHolder.Get(trans.gameObject).data = tempIndex;

            // Example: with a row height of 145, row 2 lands at y = -290.
            trans.localPosition = new Vector3(0, -m_itemHeight * tempIndex, 0);
            UpdateSuitItem(m_gainFashionList[tempIndex], obj.transform);
            m_gainFashionList[tempIndex].Obj = obj.transform;
            m_gainFashionList[tempIndex].Obj.localPosition = new Vector3(0, -m_itemHeight * tempIndex, 0);
            tempIndex++;
        }, m_gainFashionList.Count);
    }

    /// <summary>
    /// Shows the "none" placeholder and builds no rows when nothing is owned.
    /// </summary>
    void InitClothPanel()
    {
        if (m_gainFashionList.Count == 0)
        {
            m_noneFashion.gameObject.SetActive(true);
            return;
        }
        m_noneFashion.gameObject.SetActive(false);
        InitSuitItem(single_clothGrid.gameObject);
    }

    /// <summary>
    /// Fills one suit row. Only the first weapon in the suit's list is shown, and the weapon slot
    /// is hidden when the list is empty.
    /// </summary>
    private void UpdateSuitItem(SuitFashion suitFashion, Transform tran)
    {
        //Label
        Transform tempTrans = null;
        Transform tempTrans1 = null;
        Transform tempTrans2 = null;

        // The row title is the head piece's name, or the cloth piece's when there is no head.
        tran.FindChild("Label").GetComponent<UILabel>().text = (suitFashion.m_headFashion != null ? suitFashion.m_headFashion : suitFashion.m_clothFashion).fashionName;

        tempTrans = tran.FindChild("Grid/head");
        UpdateItem(suitFashion.m_headFashion, tempTrans);

        tempTrans1 = tran.FindChild("Grid/cloth");
        UpdateItem(suitFashion.m_clothFashion, tempTrans1);
        tempTrans2 = tran.FindChild("Grid/weapon");

        if (suitFashion.m_weapionFashionList.Count > 0)
        {
            UpdateItem(suitFashion.m_weapionFashionList[0], tempTrans2);
        }
        else
        {
            tempTrans2.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Fills one piece slot, or hides it when the piece is null. The FashionData is stored on both
    /// the slot and its BG, the icon and name are set, and the frame sprite is chosen by quality,
    /// for example Quality 3 gives "fashion_quality_3".
    /// </summary>
    void UpdateItem(FashionData fashion, Transform trans)
    {
        if (fashion == null)
        {
            trans.gameObject.SetActive(false);
            return;
        }

        GameObject tempItem = trans.FindChild("BG").gameObject;
        UICustomDataHolder.Get(tempItem).data = fashion;
        UICustomDataHolder.Get(trans.gameObject).data = fashion;
        UISprite icon = trans.FindChild("BG/Icon").GetComponent<UISprite>();
        GameObject nouse = tempItem.transform.FindChild("mask").gameObject;
        GameObject dress = trans.FindChild("Dress").gameObject;
        UILabel name = trans.FindChild("name").GetComponent<UILabel>();

        UIResourPath.SetAllIcon(ResourceType.Item, icon, fashion.Icon.ToString());
        name.text = fashion.fashionName;
        tempItem.GetComponent<UISprite>().spriteName = "fashion_quality_" + fashion.Quality;

        // The IDs of the pieces the player is wearing come from the role reply; a part with
        // nothing worn gives 0.
        int weaponid = CheckOtherManager.Instance.GetFashionByPart(FashionEquipType.Weapon, roleInfo.m_fashionList);
        int clothid = CheckOtherManager.Instance.GetFashionByPart(FashionEquipType.Body, roleInfo.m_fashionList);
        int headid = CheckOtherManager.Instance.GetFashionByPart(FashionEquipType.Head, roleInfo.m_fashionList);
        //显示是否穿上
        if (fashion.Time <= 0)
        {
            // An unowned piece (Time <= 0) gets the mask shown; its worn marker is left at
            // whatever scale it already has.
            nouse.transform.localScale = Vector3.one;
        }
        else
        {
            nouse.transform.localScale = Vector3.zero;
            if (weaponid == fashion.ID || clothid == fashion.ID || headid == fashion.ID)
            {
                dress.transform.localScale = Vector3.one;
            }
            else
            {
                dress.transform.localScale = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// One suit: optional head and cloth pieces, any number of weapons, and the row Transform built
    /// for it.
    /// </summary>
    public class SuitFashion
    {
        public FashionData m_headFashion;
        public FashionData m_clothFashion;
        public List<FashionData> m_weapionFashionList;
        public Transform Obj;
        /// <summary>
        /// The weapon list always starts empty rather than null, which UpdateSuitItem relies on
        /// when it reads Count.
        /// </summary>
        public SuitFashion()
        {
            m_headFashion = null;
            m_clothFashion = null;
            m_weapionFashionList = new List<FashionData>();
            Obj = null;
        }
    }

    #endregion
    
    /// <summary>
    /// Holds at most one head, cloth and weapon piece, with a helper to clear all three.
    /// </summary>
    public class BuyFashion
    {
        public FashionData m_headFashion;
        public FashionData m_clothFashion;
        public FashionData m_weapionFashion;

        /// <summary>
        /// True when at least one of the three pieces is set.
        /// </summary>
        public bool m_haveDressFashion
        {
            get
            {
                bool _haveDressFashion = false;
                if (m_headFashion != null || m_clothFashion != null || m_weapionFashion != null)
                {
                    _haveDressFashion = true;
                }
                return _haveDressFashion;
            }
        }

        public void ClearAllFashion()
        {
            m_headFashion = null;
            m_clothFashion = null;
            m_weapionFashion = null;
        }
    }

    /// <summary>
    /// The player skin needs a per-frame update that this panel drives itself.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (m_roleSkinUi != null)
        {
            m_roleSkinUi.Update();
        }
    }

    /// <summary>
    /// Destroys the model and cancels the row timer, so no further ticks run against a closed
    /// panel.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (m_roleSkinUi != null)
        {
            m_roleSkinUi.Destroy();
            m_roleSkinUi = null;
        }
        TimerUtil.RemoveTimeOut(timeID);
    }

    #region UI

    /// <summary>
    /// Builds the viewed player's model from race, sex, career, head, weapon and breastplate item
    /// IDs (0 when a part is missing) and wing level. It then parents the model under the role
    /// position with its rotation and scale, and applies the worn fashion list.
    /// </summary>
    void InitModel()
    {
        m_roleMode.localScale = Vector3.one * 140;
        m_modelPos = UIHelps.GetPositionFromUICameraTo3DCamera(m_rolePos.position);

        int career = (int)roleInfo.m_career;
        int race = roleInfo.m_race;
        int sex = roleInfo.m_sex;
        int head = (int)roleInfo.m_head;
        int weapon = CheckOtherManager.Instance.GetEquipIDByPart(EquipmentType.Weapon, roleInfo.m_equips);
        int body = CheckOtherManager.Instance.GetEquipIDByPart(EquipmentType.Breastplate, roleInfo.m_equips);
        int wingLv = roleInfo.m_wingLevel;
        // The skin can fail to build; only a built skin is parented and dressed.
        m_roleSkinUi = new PlayerSkinUI(race, sex, career, head, weapon, body, wingLv, 15, string.Empty);
        if (m_roleSkinUi.skin != null)
        {
            m_roleSkinUi.SetModelParent(m_rolePos.gameObject, m_playerWhirl, new Vector3(10, 180, 0), m_modelScale);
            m_roleSkinUi.SetFashion(roleInfo.m_fashionList);
        }
    }

    /// <summary>
    /// Forwards drags on the whirl area to rotate the model, but only once the skin root exists.
    /// </summary>
    private void OnDrag_whirl(GameObject go, Vector2 m)
    {
        if (m_roleSkinUi != null && m_roleSkinUi.skin.root != null)
        {
            m_roleSkinUi.OnDrag_Role(null, m);
        }
    }

    /// <summary>
    /// Comparer for the fashion sort. It orders by quality ascending, then by config set, then by
    /// fashion type.
    /// </summary>
    int SortFashion(Fashion.FashionData data1, Fashion.FashionData data2)
    {
        Cfgfashion cfgfashion1 = Cfgfashion.Get(data1.ID);
        Cfgfashion cfgfashion2 = Cfgfashion.Get(data2.ID);
        if (data1.Quality == data2.Quality)
        {
            if (cfgfashion1.set == cfgfashion2.set)
            {
                return data1.FashionType.CompareTo(data2.FashionType);
            }
            else
            {
                return cfgfashion1.set.CompareTo(cfgfashion2.set);
            }
        }
        else
        {
            return data1.Quality.CompareTo(data2.Quality);
        }
    }
    #endregion
}
