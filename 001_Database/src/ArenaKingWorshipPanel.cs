/*
 * Shows the arena's top five kings as cards, each with a name, a worship count, a rank badge, a 3D
 * model and a worship button. Open hides a caller-supplied parent and shows the panel.
 * OnUIResLoaded clones the five cards and subscribes to three ArenaPanelManager events. InitData
 * fills the cards whenever a king list arrives. Worship clicks go back through the manager and ask
 * for a fresh list. OnPreDestroy shows the parent again, frees models and the texture, and
 * unsubscribes, so the singleton keeps no handlers on a destroyed panel.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Common;
using GameLogic;
using Locale;
using Network.Messages;
using PelroTo;

public class ArenaKingWorshipPanel : MaximizeBasePanel
{
    /// <summary>
    /// Count shares the value 5 with Rank5; it sizes m_cards and bounds every card loop, so adding
    /// a rank means raising Count as well.
    /// </summary>
    enum HonourRank
    {
        Rank1 = 1, 
        Rank2 = 2, 
        Rank3 = 3, 
        Rank4 = 4, 
        Rank5 = 5, 
        Count = 5, 
    }

    /// <summary>
    /// Static, so each Open call overwrites it; OnPreDestroy re-activates whichever parent was
    /// stored last.
    /// </summary>
    public static Transform Parent;
    GameObject m_cardClone;
    Transform[] m_cards;
    /// <summary>
    /// Indexed like m_cards: InitData adds one entry per filled card, even when that entry is null,
    /// so ReSetPlayerModel can replace skin i for card i.
    /// </summary>
    List<PlayerSkinUI> m_playerSkins;
    UITexture m_BG;
    /// <summary>
    /// Format string for the worship-count label; it is filled with role.m_worshipTimes through
    /// string.Format.
    /// </summary>
    string mobai;
    #region 外部调用函数

    /// <summary>
    /// Reuses an existing instance by re-activating it, or opens the scene from its resource path,
    /// then hides the parent until the panel is destroyed.
    /// </summary>
    static public ArenaKingWorshipPanel Open(Transform parent)
    {
        ArenaKingWorshipPanel _instance = Common.UIManager.Instance.FindUISceneByType<ArenaKingWorshipPanel>(true);
        if (_instance == null)
        {
            _instance = Common.UIManager.Instance.OpenScene<ArenaKingWorshipPanel>("UI/Panel/ArenaPanel/KingWorshipPanel", true, true);
        }
        else
        {
            _instance.gameObject.SetActive(true);
        }
        Parent = parent;
        Parent.gameObject.SetActive(false);
        return _instance;
    }

    static public void Close()
    {
        ArenaKingWorshipPanel _instance = Common.UIManager.Instance.FindUISceneByType<ArenaKingWorshipPanel>(false);
        if (_instance != null)
        {
            Common.UIManager.Instance.CloseScene(_instance, true);
        }
    }

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        mobai = Locale.TextManager.GetText_S(Locale.TextDef.common_Arena_KingWorshipedcount);
        Transform Panel = ((Transform)m_panelOffset.Find("CardClone"));
        m_cardClone = Panel.gameObject;
        Panel = ((Transform)m_panelOffset.Find("Texture"));
        m_BG = Panel.GetComponent<UITexture>();
        _LoadTexture(m_BG, "Textures/UI/Base_Bg_43");

        // Clones CardClone once per rank under the children Card1 to Card5; card i gets the badge
        // sprite Rank_(i-1), so Rank1 shows Rank_0.
        m_cards = new Transform[(int)HonourRank.Count];
        m_playerSkins = new List<PlayerSkinUI>();
        string pre = "Card";
        for (int i = 1; i <= (int)HonourRank.Count; ++i)
        {
            string path = pre + i;
            GameObject card = GameObject.Instantiate(m_cardClone) as GameObject;
            card.transform.parent = m_panelOffset.Find(path);
            UnityUtils.Reset(card.transform);
            m_cards[i - 1] = card.transform;

            //  炫耀视图
            UISprite honour = m_cards[i - 1].Find("Honour").GetComponent<UISprite>();
            switch((HonourRank)i)
            {
                case HonourRank.Rank1:
                    honour.spriteName = "Rank_0";
                    break;
                case HonourRank.Rank2:
                    honour.spriteName = "Rank_1";
                    break;
                case HonourRank.Rank3:
                    honour.spriteName = "Rank_2";
                    break;
                case HonourRank.Rank4:
                    honour.spriteName = "Rank_3";
                    break;
                case HonourRank.Rank5:
                    honour.spriteName = "Rank_4";
                    break;
            }
        }

        // A list fetched before the panel loaded is drawn at once; later lists arrive through
        // kingsInfoCallBack.
        if (Singleton<ArenaPanelManager>.Instance.kingList != null)
        {
            InitData(Singleton<ArenaPanelManager>.Instance.kingList);
        }
        Singleton<ArenaPanelManager>.Instance.kingsInfoCallBack += InitData;
        Singleton<ArenaPanelManager>.Instance.kingWorshipCountChanged += KingWorshipCountChanged;
        Singleton<ArenaPanelManager>.Instance.updatePlayerModel += ReSetPlayerModel;
    }

    /// <summary>
    /// Rebuilds every card from scratch; the old models are destroyed first, so repeated calls do
    /// not stack models. A list shorter than five leaves the remaining cards untouched.
    /// </summary>
    void InitData(List<ArenaPanelManager.KingInfo> list)
    {
        for (int i = 0; i < m_playerSkins.Count; ++i)
        {
            if (m_playerSkins[i] != null)
                m_playerSkins[i].Destroy();
        }
        m_playerSkins.Clear();

        for (int i = 0; i < (int)HonourRank.Count; ++i)
        {
            if (i >= list.Count)
            {
                break;
            }
            KingRole role = list[i].baseInfo;

            //非玩家角色的名字需要随机生成
            bool isRole = !Singleton<ArenaPanelManager>.Instance.CheckRoleIDIsPlayer(role.m_roleID);

            // The card object is renamed to the role ID so that ReSetPlayerModel can find the card
            // for an incoming model by name.
            m_cards[i].name = role.m_roleID.ToString();
            // 名字
            UILabel label = m_cards[i].Find("Name").GetComponent<UILabel>();
            if (isRole)
            {
                //  这里需要姓名随机对应，同职位是顾客的，需要始终是同一个名字
                string localString = (role.m_ranksort).ToString() + "_" + role.m_roleID;
                if (!string.IsNullOrEmpty(PlayerPrefs.GetString(localString)))
                {
                    role.m_roleName = PlayerPrefs.GetString(localString);
                }
                else
                {
                    role.m_roleName = RandName((int)role.m_roleID, localString);
                }
            }
            label.text = role.m_roleName;

            label = m_cards[i].Find("KingWorshipCount").GetComponent<UILabel>();
            label.text = string.Format(mobai, role.m_worshipTimes);


            GameObject model = m_cards[i].Find("Model").gameObject;
            PlayerSkinUI skin = null;
            if (isRole)
            {
                //  怪物模型
                skin = InitMonsterModel((int)role.m_roleID);
            }
            //  玩家模型
            else
            {
                if (list[i].modelInfo != null)
                {
                    skin = InitPlayerModel(list[i].modelInfo);
                    skin.SetFashion(list[i].modelInfo.m_fashionIDs);
                }
            }
            if (skin != null)
                skin.SetModelParent(model, model, new Vector3(0, 180, 0), 360);
            // Null skins are still added so that list indexes keep matching card indexes.
            m_playerSkins.Add(skin);

            UIEventListener e = UIEventListener.Get(m_cards[i].Find("Button").gameObject);
            // With no worships used yet, the role rides on the listener parameter; removing before
            // adding keeps one handler after repeated InitData calls. Otherwise the button is only
            // tinted gray.
            if (Singleton<ArenaPanelManager>.Instance.kingWorshipCount == 0)
            {
                e.parameter = role;
                e.onClick -= OnClick_Worship;
                e.onClick += OnClick_Worship;
            }
            else
            {
                m_cards[i].Find("Button").GetComponent<UISprite>().color = Color.gray;
            }
        }

    }

    /// <summary>
    /// Builds a name from two random table rows: the first name comes from one row and the male or
    /// female given name from another, chosen by the monster's sex (1 picks boyname). The integer
    /// Random.Range excludes its maximum, so rows 1 to rowCount-1 are drawn. A clash with any
    /// current king's name recurses for a fresh draw. The result is then cached under localString.
    /// </summary>
    string RandName(int monsterID,string localString)
    {
        string name = "";
        Database.Cfgrndname randname1 = Database.Cfgrndname.Get(UnityEngine.Random.Range(1, Database.Cfgrndname.rowCount));
        Database.Cfgrndname randname2 = Database.Cfgrndname.Get(UnityEngine.Random.Range(1, Database.Cfgrndname.rowCount));
        Database.Cfgmonster cfgMoter = Database.Cfgmonster.Get(monsterID);

        // If either row lookup fails, name stays empty, and the empty name is what gets compared
        // and stored.
        if (randname1 != null && randname2 != null)
            name = randname1.firstname + (cfgMoter.sex == 1 ? randname2.boyname : randname2.girlname);

        //  需要重新命名
        if (Singleton<ArenaPanelManager>.Instance.kingList != null)
        {
            for (int i = 0; i < Singleton<ArenaPanelManager>.Instance.kingList.Count; ++i)
            {
                if (Singleton<ArenaPanelManager>.Instance.kingList[i].baseInfo.m_roleName == name)
                {
                    return RandName(monsterID, localString);
                }
            }
        }

        PlayerPrefs.SetString(localString, name);

        return name;
    }
    /// <summary>
    /// Returns null for ID 0 or a missing monster config; InitData then leaves that card without a
    /// model.
    /// </summary>
    PlayerSkinUI InitMonsterModel(int monsterID)
    {
        if (monsterID != 0)
        {
            Database.Cfgmonster cfgMoter = Database.Cfgmonster.Get(monsterID);
            if (cfgMoter != null)
            {
                return new PlayerSkinUI(cfgMoter.race, cfgMoter.sex, cfgMoter.career, cfgMoter.head, cfgMoter.weapon, cfgMoter.body, cfgMoter.wingLv, LayerUtils.UIRole, "");
            }
        }
        return null;
    }

    /// <summary>
    /// Scans the equipment list for the model's look. An item of type 3 sets body and type 0 sets
    /// weapon; a later match overwrites an earlier one, and a missing type stays 0.
    /// </summary>
    PlayerSkinUI InitPlayerModel(GS2U_SendPropList info)
    {
        List<PlayerEquip> equips = info.m_equipIDList;
        List<PlayerEquipLevel> equipLevels = info.m_equipLevelList;

        int weapon = 0, body = 0;
        if (equips != null)
        {
            for (int i = 0; i < equips.Count; ++i)
            {
                PlayerEquip pe = equips[i];
                if (pe != null)
                {
                    Database.Cfgequipment cfgEquip = Database.Cfgequipment.GetFromDict((int)pe.m_equipID);
                    if (cfgEquip != null)
                    {
                        if (cfgEquip.Type == 3)
                        {
                            body = cfgEquip.ID;
                        }
                        if (cfgEquip.Type == 0)
                        {
                            weapon = cfgEquip.ID;
                        }
                    }
                }
            }
        }

        return new PlayerSkinUI((int)info.m_race, (int)info.m_sex, (int)info.m_career, info.m_head, weapon, body, info.m_wingLevel, LayerUtils.UIRole, "");
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

    }
    #endregion

    #region 界面事件函数
    /// <summary>
    /// Undoes what Open and OnUIResLoaded set up: the parent is shown again, the background texture
    /// is unloaded, models are destroyed and the event handlers are removed.
    /// </summary>
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        if (Parent != null)
        {
            Parent.gameObject.SetActive(true);
        }
        Common.CommonHelper.UIHelps.UnloadTexture(ref m_BG);
        for (int i = 0; i < m_playerSkins.Count; ++i)
        {
            if (m_playerSkins[i] != null)
                m_playerSkins[i].Destroy();
        }
        m_playerSkins.Clear();
        Singleton<ArenaPanelManager>.Instance.kingsInfoCallBack -= InitData;
        Singleton<ArenaPanelManager>.Instance.kingWorshipCountChanged -= KingWorshipCountChanged;
        Singleton<ArenaPanelManager>.Instance.updatePlayerModel -= ReSetPlayerModel;
    }

    /// <summary>
    /// The role comes from the listener parameter set in InitData. After a permitted worship, the
    /// king list is requested again after 0.2 seconds; InitData is subscribed to kingsInfoCallBack
    /// and redraws the cards from that list. A refusal shows the text for error code 26511 as a
    /// system prompt.
    /// </summary>
    void OnClick_Worship(GameObject go)
    {
        KingRole role = UIEventListener.Get(go).parameter as KingRole;
        if (Singleton<ArenaPanelManager>.Instance.canWorshipTarget(role.m_roleID))
        {
            Singleton<ArenaPanelManager>.Instance.WorshipTarget(role.m_roleID, role.m_roleName);
            TimerUtil.SetTimeOut(0.2f, () =>
            {
                Singleton<ArenaPanelManager>.Instance.RequestKingList();
            });
        }
        else
        {
            string msg;
            int need;
            ErrorCode.GetCodeDesc(26511, out msg, out need);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, msg, null, null, 0, MsgPriority.Low, true, true);
        }
    }

    void OnClick_Close(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Swaps in a freshly sent player model for the card whose name equals the role ID, destroying
    /// the old skin at the same index. Data that arrives before the panel has loaded is ignored.
    /// </summary>
    public void ReSetPlayerModel(GS2U_SendPropList info)
    {
        if (info != null && !hasLoaded) return;

        for (int i = 0; i < (int)HonourRank.Count; ++i)
        {
            if (m_cards[i].name == info.m_roleID.ToString())
            {
                PlayerSkinUI model = InitPlayerModel(info);
                model.SetFashion(info.m_fashionIDs);
                GameObject go = m_cards[i].Find("Model").gameObject;
                if (model != null)
                {
                    if (m_playerSkins[i] != null)
                        m_playerSkins[i].Destroy();
                    model.SetModelParent(go, go, new Vector3(0, 180, 0), 360);
                    m_playerSkins[i] = model;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Only a positive count changes anything: every button is grayed and its collider disabled, so
    /// no further clicks reach OnClick_Worship; zero leaves the buttons as they are.
    /// </summary>
    void KingWorshipCountChanged(int count)
    {
        if (count > 0) 
        {
            for (int i = 0; i < m_cards.Length; ++i)
            {
                m_cards[i].Find("Button").GetComponent<UISprite>().color = Color.gray;
                m_cards[i].Find("Button").GetComponent<BoxCollider>().enabled = false;
                UILabel label = m_cards[i].Find("KingWorshipCount").GetComponent<UILabel>();
            }
        }
    }

    #endregion
}
