/*
 * Shows the king war result in two timed stages: first the winner's model, days and kill-or-damage
 * figure for eight seconds, then a damage ranking with a twenty-second countdown, after which the
 * panel closes itself. When its resources load, the panel reads the result that
 * KingWarWorldPanelLogic stored in m_kingBattleResult, builds the model and sends a rank request.
 * The server's rank replies come back through KingWarWorldPanelLogic, which calls
 * InitHurtStatistics and InitSeleHurt on the open panel. OnUpdate drives the stage timer, and
 * OnPreDestroy clears the stored result and closes the effect camera that loading opened.
 */
using System.Collections.Generic;

using UnityEngine;
using Common;
using Locale;
using Network;
using Network.Messages;
using PelnoTra;

public class KingWarResultPanel : UIScene
{
    /// <summary>
    /// Reuses an existing instance by reactivating it; otherwise opens the prefab as a new scene
    /// that hides the other scenes and joins the scene stack.
    /// </summary>
    public static KingWarResultPanel Open()
    {

        KingWarResultPanel panel = UIManager.Instance.FindUISceneByType<KingWarResultPanel>(false);

        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<KingWarResultPanel>("UI/Panel/KingWarWorld/KingWarResultPanel", bIsHideOtherScene: true, bStackAction: true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    /// <summary>
    /// Static, so the timer and click handlers close whichever instance UIManager finds; does
    /// nothing if none is open.
    /// </summary>
    public static void Close()
    {
        KingWarResultPanel panel = UIManager.Instance.FindUISceneByType<KingWarResultPanel>(false);
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel, true);
        }
    }


    #region Model

    /// <summary>
    /// Seconds spent in each stage; m_stageTime starts at the first value, so the model stage runs
    /// before any switch.
    /// </summary>
    private const float ModelShow_Time = 8.0f;
    private const float HurtStatistics_Time = 20.0f;

    private enum ShowStage
    {
        ModelShow = 0,     //击杀数/击伤敌军数
        HurtStatistics = 1,//伤害统计,
    }

    ShowStage m_curStage;
    float m_stageTime = ModelShow_Time;

    Transform m_modelShow;
    Transform m_hurtStatistics;

    UILabel m_days;
    UIArrayTexture m_daysNum;
    UILabel m_name;
    UILabel m_hurt;
    UIArrayTexture m_hurtValue;
    GameObject m_myHurt;
    UISprite m_newDefender;
    PlayerSkinUI m_playerModel;
    Transform m_model;
    bool m_defenderIsSelf;

    //伤害排行

    UILabel m_selfRank;
    UILabel m_selfName;
    UILabel m_selfHurt;
    UILabel m_closeText;
    GameObject m_itemClone;
    Transform m_list;
    /// <summary>
    /// Sprite names indexed by rank minus one for the top three; index 3 serves every other rank
    /// and the unranked placeholder.
    /// </summary>
    string[] m_rankIconName = new string[4] { "Rank_0_0", "Rank_0_1", "Rank_0_2", "" };
    /// <summary>
    /// Set once a non-empty ranking has been shown, so ShowHurt does not request the ranking a
    /// second time.
    /// </summary>
    bool initHurtList = false;

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        //退出自动寻路
        Scene scene = WorldState.activeScene;
        // Auto fight is switched off only when both an active scene and a local player exist.
        if (scene != null)
        {
            LocalPlayer player = scene.GetLocalPlayer();
            if (player != null)
            {
                if (player.IsAutoFightOn())
                    player.SetAutoFight(false);
            }
        }

        m_modelShow = rootTransform.Find("ModelShow");
        m_days = m_modelShow.Find("Top/Days/Value").GetComponent<UILabel>();
        m_daysNum = m_modelShow.Find("Bottom/Offset/BG1/days").GetComponent<UIArrayTexture>();
        m_name = m_modelShow.Find("Bottom/Offset/Name").GetComponent<UILabel>();
        m_hurt = m_modelShow.Find("Bottom/Offset/Hurt").GetComponent<UILabel>();
        m_hurtValue = m_modelShow.Find("Bottom/Offset/Value").GetComponent<UIArrayTexture>();
        m_myHurt = m_modelShow.Find("Bottom/Offset/myHurt").gameObject;
        m_newDefender = m_modelShow.Find("Bottom/Offset/BG1/Type").GetComponent<UISprite>();
        m_model = m_modelShow.Find("Center/Model");

        m_hurtStatistics = rootTransform.Find("HurtStatistics");
        m_list = m_hurtStatistics.Find("Center/List");
        m_itemClone = m_hurtStatistics.Find("Center/Clone").gameObject;
        m_selfRank = m_hurtStatistics.Find("Center/SelfHurt/Rank").GetComponent<UILabel>();
        m_selfName = m_hurtStatistics.Find("Center/SelfHurt/Name").GetComponent<UILabel>();
        m_selfHurt = m_hurtStatistics.Find("Center/SelfHurt/Hurt").GetComponent<UILabel>();
        m_closeText = m_hurtStatistics.Find("Center/Close/Text").GetComponent<UILabel>();

        // Order matters: the nodes above must be found before InitData fills them, and InitData
        // may close the panel at once when no result is stored; the rank request goes out at load
        // so the ranking can arrive during the model stage.
        InitEvent();
        InitData();
        LoadBgTextrue();
        RequestHurt();

        // Closed again in OnPreDestroy.
        UIManager.Instance.OpenCamera(Common.CameraType.UIEffect);
    }

    void LoadBgTextrue()
    {
        // The callback can run after the panel is gone, so it checks that the texture list, the
        // panel and its root still exist before using the texture; otherwise it unloads the
        // texture it was given. Textures that are kept are added to m_dynaUsedTextures.
        TextureLoader.AsyncLoadTexture("Textures/UI/Base_Bg_35", (UnityEngine.Object retObject) =>
        {
            Texture2D texture2D = retObject as Texture2D;
            if (texture2D != null)
            {
                if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                {
                    m_dynaUsedTextures.Add(texture2D);

                    Transform bgTT = m_hurtStatistics.Find("Center/Title/bgTexture");
                    if (bgTT != null)
                    {
                        UITexture bgTexture = bgTT.GetComponent<UITexture>();
                        if (bgTexture != null)
                            bgTexture.mainTexture = texture2D;
                    }

                }
                else
                    TextureLoader.UnloadTexture(ref texture2D);
            }
            return;
        });
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // Time.deltaTime is scaled time, so both stage timers slow down or stop with the time
        // scale.
        m_stageTime -= Time.deltaTime;
        if (m_stageTime <= 0.0f)
        {
            // When the model stage runs out the panel switches to the ranking and resets the
            // timer; when the ranking runs out it closes without sending the leave-map message
            // that the close button sends.
            if (m_curStage == ShowStage.ModelShow)
            {
                ShowHurt();
            }
            else if (m_curStage == ShowStage.HurtStatistics)
            {
                Close();
            }
        }
        else if (m_curStage == ShowStage.HurtStatistics)
        {
            // The "0" format rounds the remaining seconds, so 19.6 shows as 20.
            m_closeText.text = TextManager.GetText_S(TextDef.map_leave_battleField) + "(" + m_stageTime.ToString("0") + ")";
        }
        // The skin model is ticked by hand every frame, in both stages.
        if (m_playerModel != null)
            m_playerModel.Update();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        if (m_playerModel != null)
            m_playerModel.Destroy();
        if (Common.UIManager.Instance != null)
        {
            Common.UIManager.Instance.CloseCamera(Common.CameraType.UIEffect);
        }
        if (KingWarWorldPanelLogic.Instance != null)
        {
            // Clears the stored result so the next result panel reads only a result that arrives
            // after this one.
            KingWarWorldPanelLogic.Instance.m_kingBattleResult = null;
        }
    }

    void InitEvent()
    {
        UIEventListener.Get(m_hurtStatistics.Find("Center/Close").gameObject).onClick += OnClick_Close;
    }

    void InitData()
    {
        // Depends on Recv_KingBattleResult storing the message before calling Open; with no stored
        // result the panel closes immediately.
        GS2U_KingBattleResult msg = KingWarWorldPanelLogic.Instance.m_kingBattleResult;
        if (msg == null)
        {
            Close();
            return;
        }

        // Compares the winner's role id with the local role's id.
        m_defenderIsSelf = msg.m_roleID == LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);

        m_name.text = msg.m_name;
        string strHurtOrKillNum = "";
        // A new king gets the total damage text and the damage label sprite; otherwise the kill
        // count text and the killed sprite. Both branches set the same type sprite.
        if (msg.m_isNewKing)
        {
            strHurtOrKillNum = TextManager.GetText_S(TextDef.attribute_totelHurt_show) + "：";
            m_newDefender.spriteName = "World_Lab_3";
            m_myHurt.GetComponent<UISprite>().spriteName = "Lab_Hurt";
        }
        else
        {
            strHurtOrKillNum = TextManager.GetText_S(TextDef.fightall_MykillNum);
            m_newDefender.spriteName = "World_Lab_3";
            m_myHurt.GetComponent<UISprite>().spriteName = "Lab_Killed";
        }

        m_daysNum.SetStrContent(msg.m_days.ToString(), Color.white, '\u000C');
        m_hurt.text = strHurtOrKillNum + msg.m_killNumOrHurt.ToString();

        // Resizes the type sprite to the atlas size of the chosen sprite.
        UISpriteData data = m_newDefender.GetAtlasSprite();
        if (data != null)
        {
            m_newDefender.width = data.width;
            m_newDefender.height = data.height;
        }

        // Values above 10000 are shown in units of ten thousand with two decimals: 123456 becomes
        // 12.3456, formatted as "12.35" with the invariant culture so the split on '.' always
        // finds the dot, giving the parts "12" and "35" with separator strings between and after
        // them. A value of 10000 or less is shown whole.
        if (msg.m_killNumOrHurt > 10000)
        {
            string[] hurtParts = (msg.m_killNumOrHurt / 10000.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture).Split('.');
            m_hurtValue.SetStrContent(Color.white, new UIArrayTexture.StrAndChar[]
            {
                new UIArrayTexture.StrAndChar(hurtParts[0], '!'),
                new UIArrayTexture.StrAndChar(","),
                new UIArrayTexture.StrAndChar(hurtParts[1], '!'),
                new UIArrayTexture.StrAndChar("."),
            });
        }
        else
        {
            m_hurtValue.SetStrContent(Color.white, new UIArrayTexture.StrAndChar[] { new UIArrayTexture.StrAndChar(msg.m_killNumOrHurt.ToString(), '!') });
        }

        //模型显示
        int weaponEquipModelId = 0;
        int breastEquipModelId = 0;
        // Scans the winner's equipment for weapon and breastplate configs; a later entry of the
        // same type overwrites an earlier one, and a type that is not found stays 0.
        if (msg.m_equipIDList != null)
            for (int i = 0; i < msg.m_equipIDList.Count; i++)
            {
                Database.Cfgequipment equip = Database.Cfgequipment.GetFromDict((int)(msg.m_equipIDList[i].m_equipID));
                switch ((EquipmentDefine.EquipmentType)equip.Type)
                {
                    case EquipmentDefine.EquipmentType.Weapon:
                        weaponEquipModelId = equip.ID;
                        break;
                    case EquipmentDefine.EquipmentType.Breastplate:
                        breastEquipModelId = equip.ID;
                        break;
                }
            }

        // Built on the UIRole layer with the "victory" argument, then placed under the model node,
        // rotated 180 degrees about Y.
        m_playerModel = new PlayerSkinUI((int)(msg.m_race), (int)(msg.m_sex), (int)(msg.m_career), msg.m_head, weaponEquipModelId, breastEquipModelId, msg.m_wingLevel, PelroTo.LayerUtils.UIRole, "victory");
        m_playerModel.SetFashion(msg.m_fashionIDs);
        if (m_playerModel != null)
        {
            m_playerModel.SetModelParent(m_model.gameObject, m_model.gameObject, new Vector3(0f, 180f, 0f), 500);
        }


        //伤害统计
        m_selfRank.text = "--";
        m_selfRank.transform.Find("BG").GetComponent<UISprite>().spriteName = m_rankIconName[3];
        m_selfName.text = LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name);
        m_selfHurt.text = "0";
    }

    public void InitHurtStatistics(GS2U_ActivityMapRankData msg)
    {
        // Ignored before resources load, or when the list is missing or empty, so an earlier
        // ranking stays on screen.
        if (!hasLoaded || msg == null || msg.m_data == null || msg.m_data.Count == 0)
        {
            return;
        }

        List<ActivityMapRankData> list = msg.m_data;
        // Sorts the message's own list in place, largest value first; List.Sort is unstable, so
        // tied entries have no guaranteed order.
        list.Sort((ActivityMapRankData a, ActivityMapRankData b) =>
        {
            if (a.m_value < b.m_value)
                return 1;
            else if (a.m_value > b.m_value)
                return -1;
            return 0;
        });

        GameObject go = null;
        // Row i reuses the i-th child of the list if there is one, or else clones the template
        // under the list. Rows past the data are hidden below, so the grid keeps as many rows as
        // the largest ranking seen so far.
        for (int i = 0; i < list.Count; i++)
        {
            if (i < m_list.childCount)
            {
                go = m_list.GetChild(i).gameObject;
                go.SetActive(true);
            }
            else
            {
                go = Instantiate(m_itemClone) as GameObject;
                go.transform.parent = m_list;
                go.transform.Reset();
            }
            UILabel rankLabel = go.transform.Find("Rank").GetComponent<UILabel>();
            rankLabel.text = (i + 1).ToString();
            UISprite rankSprite = rankLabel.transform.Find("BG").GetComponent<UISprite>();
            if(i<3)
            {
                rankSprite.spriteName = m_rankIconName[i];
            }
            else
            {
                rankSprite.spriteName = m_rankIconName[3];
            }
            go.transform.Find("Name").GetComponent<UILabel>().text = list[i].m_name;            
            UILabel hurtLabel = go.transform.Find("Hurt").GetComponent<UILabel>();
            // The value is cast to int before formatting.
            hurtLabel.text = UIData.FormatNum((int)list[i].m_value, 2);
        }

        for (int i = list.Count; i < m_list.childCount; i++)
        {
            m_list.GetChild(i).gameObject.SetActive(false);
        }

        // After rows change, the grid is laid out again and the scroll view reset to its start.
        m_list.GetComponent<UIGrid>().Reposition();
        m_list.GetComponent<UIScrollView>().ResetPosition();

        initHurtList = true;
    }

    public void InitSeleHurt(GS2U_MyRankingAndDamage msg)
    {
        if (!this.hasLoaded || msg == null)
            return;

        m_selfRank.text = msg.m_ranking.ToString();
        UISprite rankSprite = m_selfRank.transform.Find("BG").GetComponent<UISprite>();
        // Ranks 1 to 3 map to icon indexes 0 to 2; any rank above 3 uses the last entry.
        if (msg.m_ranking <= 3)
        {
            rankSprite.spriteName = m_rankIconName[msg.m_ranking - 1];
        }
        else
        {
            rankSprite.spriteName = m_rankIconName[3];
        }
        m_selfHurt.text = UIData.FormatNum((int)msg.m_damage, 2);
    }

    void ShowHurt()
    {
        m_curStage = ShowStage.HurtStatistics;
        m_stageTime = HurtStatistics_Time;
        m_modelShow.gameObject.SetActive(false);
        // Hides the model stage and moves the ranking root to its parent's origin; if no ranking
        // has arrived yet, it asks for one again.
        m_hurtStatistics.localPosition = Vector3.zero;
        if (!initHurtList)
            RequestHurt();
    }

    /// <summary>
    /// Unlike the timeout path, closing by button also tells the server to leave the copy map.
    /// </summary>
    void OnClick_Close(GameObject go)
    {
        Close();

        //离开地图
        U2GS_LeaveCopyMap msg = new U2GS_LeaveCopyMap();
        Networker.Instance.SendMessage(msg);
    }

    void RequestHurt()
    {
        // Sent on load and, when needed, at the stage switch; the reply is routed back through
        // KingWarWorldPanelLogic.OnNetMessage.
        U2GS_RequestActivityMapRank msg = new U2GS_RequestActivityMapRank();
        msg.m_type = 5;
        Networker.Instance.SendMessage(msg);
    }

    #endregion
}
