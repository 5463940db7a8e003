/*
 * Shows the spirit-area run screen: a pulsing countdown before the first wave, a per-wave result
 * with progress and rewards, and a final result with a leave button. The manager opens it through
 * Open, which stores the message in the static info so that OnUIResLoaded can render it once the
 * prefab is loaded. Later ticks arrive through UpdatePanel or ShowStart. UpdatePanel picks the
 * view from the message state and wave, and coroutines apply the result views after a two-second
 * delay. OnUpdate advances the scale pulse of the countdown sprite each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network.Messages;
using Goods;
using PelnoTra;
using Network;
using Database;
using Common;

public class WeaponMaterialPanel : UIScene
{
    Transform mTrans;
    UILabel tittle;
    UILabel btnLabel;
    UISprite coutDown;
    UILabel beginText;
    GameObject countDescObj;
    UILabel countDesc;
    GameObject resultObj;
    UIGrid grid;
    GameObject btn;
    GameObject itemTmp;
    UILabel countDownTips;
    GameObject noAwardTips;

    string winStr = "";
    string passStr = "";
    string nextStr = "";
    string levelStr = "";

    /// <summary>
    /// Static so that Open can hand the message over before the instance's resources load;
    /// UpdatePanel and ShowStart read the latest value.
    /// </summary>
    static GS2U_SpiritArea_Tick_Sync info;

    WeaponMaterialManager mgr;

    float m_Max = 1.2f;
    float m_Min = 0.8f;
    /// <summary>
    /// Remaining pulse time in seconds; UpdatePanel sets it to 1 and OnUpdate counts it down to
    /// zero.
    /// </summary>
    float m_textChangeTime;
    float m_amplificationTime = 0.35f;
    float m_amplificationSpeed;
    float m_shrinkTime = 0.6f;
    float m_shrinkSpeed;

    /// <summary>
    /// Records the message first, then either opens the prefab or reactivates an existing instance;
    /// a reactivated instance is not handed the message here.
    /// </summary>
    public static WeaponMaterialPanel Open(GS2U_SpiritArea_Tick_Sync msg)
    {
        info = msg;
        WeaponMaterialPanel weaponMaterialPanel = UIManager.Instance.FindUISceneByType<WeaponMaterialPanel>();
        if (weaponMaterialPanel == null)
        {
            weaponMaterialPanel = UIManager.Instance.OpenScene<WeaponMaterialPanel>("UI/Panel/WeaponMaterialPanel/WeaponMaterialPanel", false, true);
        }
        else
        {
            weaponMaterialPanel.gameObject.SetActive(true);
        }
        return weaponMaterialPanel;
    }

    public static void Close()
    {
        WeaponMaterialPanel weaponMaterialPanel = UIManager.Instance.FindUISceneByType<WeaponMaterialPanel>();
        if (weaponMaterialPanel != null)
        {
            UIManager.Instance.CloseScene(weaponMaterialPanel);
        }
    }

    protected override void OnUIResLoaded()
    {
        mgr = Singleton<WeaponMaterialManager>.Instance;

        mTrans = rootTransform;

        tittle = mTrans.Find("Anchor/result/tittle").GetComponent<UILabel>();
        btnLabel = mTrans.Find("Anchor/result/btn/desc").GetComponent<UILabel>();
        coutDown = mTrans.Find("Anchor/countDown").GetComponent<UISprite>();
        beginText = mTrans.Find("Anchor/Begin").GetComponent<UILabel>();
        countDescObj = mTrans.Find("Anchor/result/countDesc").gameObject;
        countDesc = mTrans.Find("Anchor/result/countDesc/value").GetComponent<UILabel>();
        resultObj = mTrans.Find("Anchor/result").gameObject;
        grid = mTrans.Find("Anchor/result/awardPanel/grid").GetComponent<UIGrid>();
        btn = mTrans.Find("Anchor/result/btn").gameObject;
        itemTmp = mTrans.Find("Anchor/itemTmp").gameObject;
        countDownTips = mTrans.Find("Anchor/result/countDown").GetComponent<UILabel>();
        // Clears the local player's behaviour-tree blackboard, when one exists, before asking the
        // server to leave the copy map.
        UIEventListener.Get(btn).onClick = (GameObject o) =>
        {
            LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
            PlayerController playerController = player.actionCmdController as PlayerController;
            PelnoTra.PlayerBT.Blackboard blackboard = playerController == null ? null : playerController.blackboard;
            if (blackboard != null)
            {
                blackboard.EraseAll();
            }

            U2GS_LeaveCopyMap msg = new U2GS_LeaveCopyMap();
            Networker.Instance.SendMessage(msg);
        };

        winStr = Locale.TextManager.GetText_S(Locale.TextDef.common_PetBattle_Win);
        passStr = Locale.TextManager.GetText_S(Locale.TextDef.spiritarea_completed);
        nextStr = Locale.TextManager.GetText_S(Locale.TextDef.spiritarea_next);
        levelStr = Locale.TextManager.GetText_S(Locale.TextDef.common_leave);
        noAwardTips = mTrans.Find("Anchor/result/noAwardTips").gameObject;

        UpdatePanel(info);

        // The pulse speeds cover the 0.4 scale range: 0.4 / 0.35 ≈ 1.14 units per second while
        // growing and 0.4 / 0.6 ≈ 0.67 while shrinking.
        m_amplificationSpeed = (m_Max - m_Min) / m_amplificationTime;
        m_shrinkSpeed = (m_Max - m_Min) / m_shrinkTime;
    }

    /// <summary>
    /// State 0 with wave 0 is the pre-start countdown.
    /// </summary>
    private bool IsCountDownState(GS2U_SpiritArea_Tick_Sync msg)
    {
        return msg.m_state == 0 && msg.m_wave == 0;
    }

    /// <summary>
    /// Looks up the row for the player's current level and this wave and reports it together with
    /// its level's wave count. It returns true for state 0 on a wave before the last, such as wave
    /// 2 of 5; wave 5 of 5 or any nonzero state falls through to the end view.
    /// </summary>
    private bool IsWaveResultState(GS2U_SpiritArea_Tick_Sync msg, ref CfgspiritArea _cfg, ref int _maxWave)
    {
        CfgspiritArea cfg = mgr.GetCfgspiritAreaByLVAndWave(LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level), msg.m_wave);
        // cfg is null when the player level is below every config row for this wave; the wave
        // count is then 0.
        int maxWave = cfg == null ? 0 : mgr.GetMaxWave(cfg.level);
        _cfg = cfg;
        _maxWave = maxWave;
        return msg.m_state == 0 && msg.m_wave != 0 && msg.m_wave < maxWave;
    }

    public void UpdatePanel(GS2U_SpiritArea_Tick_Sync msg)
    {
        if (msg == null)
            return;
        info = msg;
        CfgspiritArea cfg = null;
        int maxWave = 0;
        if (IsCountDownState(msg))
        {
            // Resets the sprite to minimum scale and starts a one-second pulse, then shows only
            // the countdown element.
            coutDown.spriteName = "";
            FloatCountdown.FloatCountdown.Instance.OpenLongerCD(true);
            // The countdown seconds come from m_time and are truncated to a byte.
            FloatCountdown.FloatCountdown.Instance.SetStartCountdown((byte)info.m_time);
            m_textChangeTime = 1;
            coutDown.transform.localScale = new Vector3(m_Min, m_Min, m_Min);
            if (!coutDown.gameObject.activeSelf)
                coutDown.gameObject.SetActive(true);
            if (beginText.gameObject.activeSelf)
                beginText.gameObject.SetActive(false);

            if (resultObj.activeSelf)
                resultObj.SetActive(false);
        }
        else
        {
            if (IsWaveResultState(msg, ref cfg, ref maxWave))
            {
                StartCoroutine(DoEach(msg, cfg, maxWave));
            }
            else
            {
                StartCoroutine(DoEnd(msg, cfg));
            }
        }
    }

    /// <summary>
    /// After two seconds, shows the intermediate result with the leave button hidden. It shows
    /// progress such as "2/5", the next-wave countdown from m_time, the win title, and either the
    /// rewards or, for an assisting player, the no-reward tip.
    /// </summary>
    IEnumerator DoEach(GS2U_SpiritArea_Tick_Sync msg, CfgspiritArea cfg, int maxWave)
    {
        yield return new WaitForSeconds(2);
        if (!resultObj.activeSelf)
            resultObj.SetActive(true);
        if (coutDown.gameObject.activeSelf)
            coutDown.gameObject.SetActive(false);
        if (btn.activeSelf)
            btn.SetActive(false);
        if (!countDownTips.gameObject.activeSelf)
            countDownTips.gameObject.SetActive(true);
        if (!countDescObj.activeSelf)
            countDescObj.SetActive(true);

        countDownTips.text = "";
        FloatCountdown.FloatCountdown.Instance.SetStartCountdown((byte)msg.m_time);
        countDesc.text = msg.m_wave + "/" + maxWave;

        if (tittle.text != winStr)
            tittle.text = winStr;
        if (!msg.m_isAssist)
        {
            InitAward(cfg);
        }
        else
        {
            noAwardTips.SetActive(true);
        }
    }

    /// <summary>
    /// After two seconds, shows the final result with the leave button, whose label is levelStr
    /// formatted with m_time. Clearing canCount stops the manager from refreshing the main panel's
    /// countdown.
    /// </summary>
    IEnumerator DoEnd(GS2U_SpiritArea_Tick_Sync msg, CfgspiritArea cfg)
    {
        yield return new WaitForSeconds(2);
        mgr.canCount = false;
        if (!resultObj.activeSelf)
            resultObj.SetActive(true);
        if (coutDown.gameObject.activeSelf)
            coutDown.gameObject.SetActive(false);
        if (!btn.activeSelf)
            btn.SetActive(true);
        if (countDownTips.gameObject.activeSelf)
            countDownTips.gameObject.SetActive(false);
        if (countDescObj.activeSelf)
            countDescObj.SetActive(false);

        if (!msg.m_isAssist)
        {
            InitAward(cfg);
        }
        else
        {
            noAwardTips.SetActive(true);
        }
        if (tittle.text != passStr)
            tittle.text = passStr;
        btnLabel.text = string.Format(levelStr, msg.m_time);
    }


    /// <summary>
    /// Shows the start banner, refreshes the main panel's countdown from the stored total time,
    /// enables the manager's per-tick countdown refresh, and closes this panel after 0.3 seconds.
    /// </summary>
    public void ShowStart()
    {
        beginText.text = Locale.TextManager.GetText_S(Locale.TextDef.luckDraw_start);
        if (!beginText.gameObject.activeSelf)
            beginText.gameObject.SetActive(true);
        if (coutDown.gameObject.activeSelf)
            coutDown.gameObject.SetActive(false);
        if (resultObj.activeSelf)
            resultObj.SetActive(false);
        MainPanel panel = UIManager.Instance.FindUISceneByType<MainPanel>(false);
        if (panel)
        {
            panel.SetMainPanelCountDown(true, mgr.TransTimeFormat(info.m_timeAll), info.m_timeAll, true);
        }
        mgr.canCount = true;
        StartCoroutine(DelayCloseUI());
    }

    IEnumerator DelayCloseUI()
    {
        yield return new WaitForSeconds(0.3f);
        CloseScene();
    }

    /// <summary>
    /// Fills the reward grid once: if the grid already has children, later calls keep them, and a
    /// null row adds nothing. Each reward pair is [id, count], looked up as an item first and as
    /// equipment otherwise.
    /// </summary>
    void InitAward(CfgspiritArea cfg)
    {
        if (grid.transform.childCount > 0 || cfg == null)
            return;
        int[][] rewards = cfg.reward;
        int iconPath = -1;
        int quality = -1;
        ResourceType resType = ResourceType.Count;
        for (int i = 0; i < rewards.Length; i++)
        {
            Cfgitem item = Cfgitem.Get(rewards[i][0]);
            if (item != null)
            {
                iconPath = item.iconPath;
                quality = item.quality;
                resType = ResourceType.Item;
            }
            else
            {
                Cfgequipment eqp = Cfgequipment.Get(rewards[i][0]);
                if (eqp != null)
                {
                    iconPath = eqp.Icon;
                    quality = eqp.QualityType;
                    resType = ResourceType.Equip;
                }
            }
            // The sentinels -1 and ResourceType.Count skip entries as long as no lookup in this
            // loop has succeeded.
            if (iconPath == -1 || quality == -1 || resType == ResourceType.Count)
                continue;
            Transform rewardTran = NGUITools.AddChild(grid.gameObject, itemTmp).transform;
            rewardTran.gameObject.SetActive(true);
            UIResourPath.SetAllIcon(resType, rewardTran.Find("Icon").GetComponent<UISprite>(), iconPath.ToString());
            UIResourPath.SetQualityBgGrid(rewardTran.Find("QualityBg").GetComponent<UISprite>(), quality);
            rewardTran.Find("Num").GetComponent<UILabel>().text = rewards[i][1].ToString();
            // The id and count are stored on the slot so that ClickItem can show tips for it.
            ItemInfo itemInfo = new ItemInfo();
            itemInfo.m_id = (uint)rewards[i][0];
            itemInfo.m_count = (uint)rewards[i][1];
            Common.UICustomDataHolder.Get(rewardTran.gameObject).data = itemInfo;
            UIEventListener.Get(rewardTran.gameObject).onClick = ClickItem;
        }
        grid.repositionNow = true;
    }

    void ClickItem(GameObject obj)
    {
        // A slot whose stored data is not a GoodsInfoBase shows no tips.
        GoodsInfoBase info = Common.UICustomDataHolder.Get(obj).data as GoodsInfoBase;
        if (info != null)
        {
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)info.m_id, obj);
        }
    }

    void CloseScene()
    {
        UIManager.Instance.CloseScene(this);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // While time remains, the sprite grows until 0.35 seconds are left and then shrinks for
        // the rest of the time.
        if (m_textChangeTime > 0)
        {
            float delta = UnityEngine.Time.deltaTime;
            float value = coutDown.transform.localScale.x;
            if (m_textChangeTime >= m_amplificationTime)
            {
                value += m_amplificationSpeed * delta;
            }
            else
            {
                value -= m_shrinkSpeed * delta;
            }
            coutDown.transform.localScale = new Vector3(value, value, value);
            m_textChangeTime -= delta;
        }
    }

    protected override void OnPreDestroy()
    {

    }
}
