/*
 * Drives the battle royale screen through three mutually exclusive views: a pre-match countdown, a
 * live ranking list and an end-of-match result board, all filled from the manager's allPlayers
 * list. It also tracks a server-synced safe zone: UpdateDebuffPos places an arrow over the local
 * player and a ground effect at the target, and OnUpdate steers the arrow, tests whether the
 * player is inside the configured radius and asks the manager to clear the debuff after two
 * seconds inside. The arena countdown and the finish-button countdown share one timer id and one
 * counter. Head pictures come from the cache and are refreshed by a download event that is
 * subscribed on load and removed on destroy.
 */
using UnityEngine;
using Common;
using PelroTo;
using Friends;
using Locale;
using FloatCountdown;
using Network.Messages;
using Common.CommonHelper;
public class BattleRoyalePanel : UIScene
{
    private Transform mTrans;

    private GameObject countDownPanel;//倒计时
    private UILabel countDownLabel;

    private GameObject infoPanel;  
    private GameObject infoTmp;
    private UIScrollView infoScroll;
    private UIGrid infoGrid;
    private UILabel infoLeftTime;
    private UILabel infoMyRank;
    private UILabel infoMyProcess;
    private UILabel infoMyName;
    private Vector3 infoBgPos;

    private GameObject resultPanel;
    private GameObject closeResult;
    private GameObject finishiBtn;
    private UILabel finishBtnLabel;
    private UILabel resultMyName;
    private UISprite resultMyRankIcon;
    private GameObject resultMyRank;
    private UILabel resultMyRankValue;
    private UILabel resultMyKill;
    private UILabel resultMyDead;
    private UISprite resultMyHeadIcon;
    private UITexture resultMyHeadTexture;

    private GameObject resultRankTmp;
    private UIGrid resultRankGrid;


    /// <summary>
    /// Local player's role id, compared against each result row to fill the player's own summary
    /// block.
    /// </summary>
    private ulong mRoleID;
    private string finitStr;
    private string finiStr2;
    private BattleRoyaleManager mgr;


    private VFXffect effect;
    /// <summary>
    /// Built from the configured safe range as (range, 1, range); its x component also serves as
    /// the zone radius in IsInArean.
    /// </summary>
    private Vector3 effectScale;
    private int debuffID;
    /// <summary>
    /// True while OnUpdate last found the player inside the zone; together with checkDeBuffTime it
    /// gates the debuff removal request.
    /// </summary>
    private bool isInSafeArean = false;
    /// <summary>
    /// Seconds spent continuously inside the zone; reset on leaving the zone and after each removal
    /// request.
    /// </summary>
    private float checkDeBuffTime = 0f;
    private DyingEffect dyingEffect;
    private int dyTimeID = 0;


    /// <summary>
    /// Shared by both countdowns, so only one of them can be running at a time.
    /// </summary>
    private int leftTimeCount;
    /// <summary>
    /// -1 means no countdown timer is active; both countdown starters test this before scheduling.
    /// </summary>
    private int leftTimeCountDownID = -1;
    /// <summary>
    /// One-shot flag so the final "go" cue plays once per panel lifetime.
    /// </summary>
    private bool canShowGo = true;

    private Transform playerTran;
    private GameObject arrowObjTmp;
    private Transform arrowTran;
    private Vector3 targetPos;
    /// <summary>
    /// Remaining seconds of the current zone phase, set from the sync message; OnUpdate does
    /// nothing while it is zero or below.
    /// </summary>
    private float time = 0;

    /// <summary>
    /// Reuses an existing panel by reactivating it, so repeated calls never create a second
    /// instance.
    /// </summary>
    public static BattleRoyalePanel Open()
    {
        BattleRoyalePanel panel = UIManager.Instance.FindUISceneByType<BattleRoyalePanel>();
        if (null == panel)
        {
            panel = UIManager.Instance.OpenScene<BattleRoyalePanel>("UI/Panel/BattleRoyalePanel/BattleRoyalePanel");
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    public static void Close()
    {
        BattleRoyalePanel panel = UIManager.Instance.FindUISceneByType<BattleRoyalePanel>();
        if(panel != null)
        {
            UIManager.Instance.CloseScene(panel);
        }
    }

    protected override void OnUIResLoaded()
    {
        // Only the first element of each configured array is read.
        debuffID = Database.Cfgglobalsetup.GetIntArray("alive_debuff")[0];
        float value = Database.Cfgglobalsetup.GetIntArray("alive_safe_range")[0];
        effectScale = new Vector3(value, 1f, value);

        MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
        if (mainPanel)
        {
            mainPanel.ShowBattleSignUpVfx(false);
        }

        mgr = BattleRoyaleManager.Instance;
        finiStr2 = TextManager.GetText_S(TextDef.needforspeedtext5);
        finitStr = TextManager.GetText_S(TextDef.needforspeedtext4);
        mRoleID = PelnoTra.LPersistentData.props.GetBaseProp
            <ulong>(RolebaseAttribute.RoleID);
        mTrans = rootTransform;
        // The arrow prefab loads asynchronously into arrowObjTmp, which CreatArrow later clones,
        // so an arrow can only be created once this callback has run.
        Res.ResManager.Instance.LoadAssetsFromPool("Prefab/object/sc_451_jiantou_0100", GameObjectPool.rolePool, (Transform trans, string retPath, object[] arr) =>
                                                  {
                                                      if(trans != null)
                                                      {
                                                          arrowObjTmp = trans.gameObject;
                                                          arrowObjTmp.transform.parent = transform;
                                                          arrowObjTmp.transform.localPosition = Vector3.zero;
                                                          arrowObjTmp.transform.localScale = Vector3.one;
                                                      }
                                                  });

        //倒计时
        countDownPanel = mTrans.Find("Anchor/countDown").gameObject;
        countDownLabel = mTrans.Find("Anchor/countDown/time").GetComponent<UILabel>();

        //实时排行
        infoBgPos = mTrans.Find("Anchor/info/bg").position;
        infoPanel = mTrans.Find("Anchor/info").gameObject;       
        infoTmp = mTrans.Find("Anchor/info/tmp").gameObject;
        infoScroll = mTrans.Find("Anchor/info/rank").GetComponent<UIScrollView>();
        infoGrid = mTrans.Find("Anchor/info/rank/grid").GetComponent<UIGrid>();           
        infoLeftTime = mTrans.Find("Anchor/info/leftTime/time").GetComponent<UILabel>();
        infoMyRank = mTrans.Find("Anchor/info/myself/rank").GetComponent<UILabel>();
        infoMyProcess = mTrans.Find("Anchor/info/myself/process").GetComponent<UILabel>();
        infoMyName = mTrans.Find("Anchor/info/myself/name").GetComponent<UILabel>();

        //积分赛结算 
        resultPanel = mTrans.Find("Anchor/result").gameObject;
        finishiBtn = mTrans.Find("Anchor/result/close").gameObject;
        if (finishiBtn)
        {
            // Both the finish button and the second close object call ClickFinish, which leaves
            // the map.
            UIEventListener.Get(finishiBtn).onClick = ClickFinish;
        }

        Transform drag = mTrans.Find("Anchor/result/drag");
        if(drag != null)
        {
            drag.gameObject.SetActive(true);
        }
        finishBtnLabel = mTrans.Find("Anchor/result/close/desc").GetComponent<UILabel>();
        closeResult = mTrans.Find("Anchor/result/close2").gameObject;
        UIEventListener.Get(closeResult).onClick = ClickFinish;
        resultMyName = mTrans.Find("Anchor/result/myself/name").GetComponent<UILabel>();
        resultMyRankIcon = mTrans.Find("Anchor/result/myself/icon").GetComponent<UISprite>();
        resultMyRank = mTrans.Find("Anchor/result/myself/rank").gameObject;
        resultMyRankValue = mTrans.Find("Anchor/result/myself/rank/value").GetComponent<UILabel>();
        resultMyKill = mTrans.Find("Anchor/result/myself/kill").GetComponent<UILabel>();
        resultMyDead = mTrans.Find("Anchor/result/myself/dead").GetComponent<UILabel>();
        resultMyHeadIcon = mTrans.Find("Anchor/result/myself/Head/Sprite").GetComponent<UISprite>();
        resultMyHeadTexture = mTrans.Find("Anchor/result/myself/Head/HeadTexture").GetComponent<UITexture>();

        resultRankTmp = mTrans.Find("Anchor/result/tmp").gameObject;
        resultRankGrid = mTrans.Find("Anchor/result/panel/grid").GetComponent<UIGrid>();


        // Unsubscribed in OnPreDestroy so the manager does not call into a destroyed panel.
        RoleHeadPicManager.Instance.onPicDownload += OnPicDownloadHandler;
    }

    /// <summary>
    /// Runs only during an active zone phase; it moves the arrow, updates the in-zone state and
    /// expires the phase when time runs out.
    /// </summary>
    public override void OnUpdate()
    {
        if (time <= 0)
        {
            return;
        }
        if (arrowTran != null && playerTran != null)
        {

            // The arrow follows the player's x and z but keeps its own height, set to 8 units
            // above the player in CreatArrow.
            arrowTran.position = new Vector3(playerTran.position.x, arrowTran.position.y, playerTran.position.z);
            arrowTran.LookAt(targetPos);
            //箭头的父物体随服务器同步位置无法修改，通过对自身坐标的Rotate来改变朝向
            arrowTran.Rotate(new Vector3(90, arrowTran.localRotation.y, arrowTran.localRotation.z));
            // Outside the zone the arrow is shown at scale 3 and the in-zone timer is reset; the
            // scale check makes this run only on the frame the player leaves.
            if (!IsInArean() && arrowTran.localScale != Vector3.one * 3)
            {
                checkDeBuffTime = 0;
                isInSafeArean = false;
                arrowTran.localScale = Vector3.one * 3;
            }
            else if (IsInArean())
            {
                // Inside the zone the arrow is hidden by scaling it to zero, and the in-zone time
                // keeps adding up.
                checkDeBuffTime += Time.deltaTime;
                isInSafeArean = true;
                if (arrowTran.localScale != Vector3.zero)
                {
                    arrowTran.localScale = Vector3.zero;
                }
            }
        }

        time -= Time.deltaTime;
        // Once the phase ends, the arrow and ground effect are removed, and the next sync message
        // recreates them.
        if (time <= 0)
        {
            isInSafeArean = false;
            time = 0;
            DestroyImmediate(arrowTran.gameObject);
            arrowTran = null;
            if (effect != null)
            {
                VFXManager.Instance.Unload(effect);
                effect = null;
            }
        }
        // After two seconds inside, the request is sent only if the local player still carries the
        // debuff; otherwise checkDeBuffTime keeps growing and the check repeats every frame.
        if(checkDeBuffTime >= 2 && isInSafeArean)
        {         

            //确认目前是否在debuff范围内，并把状态发送服务器
            if (GameUtil.GetLocalPlayer().buffCache.FindBuffByID(debuffID) != null)
            {
                checkDeBuffTime = 0;
                BattleRoyaleManager.Instance.RequestRvDeBuff();
            }
        }        
    }

    /// <summary>
    /// Compares the player's horizontal distance to the zone centre with the radius, ignoring
    /// height. Example: player at x=3, z=4 and centre at 0,0 gives distance 5, so this is true when
    /// the range is 5 or more.
    /// </summary>
    public bool IsInArean()
    {
        if(playerTran == null)
        {
            return false;
        }
        return Mathf.Abs(Mathf.Sqrt(Mathf.Pow((playerTran.position.x - targetPos.x), 2) + Mathf.Pow((playerTran.position.z - targetPos.z), 2))) <= effectScale.x;
    }

    /// <summary>
    /// Cancels any pending reapply first so repeated calls do not stack timers; passing false only
    /// cancels that pending reapply and does not disable the red effect.
    /// </summary>
    public void ShowDeBuffEffect(bool isShow)
    {
        TimerUtil.RemoveTimeOut(dyTimeID);    
        
        if(isShow)
        {            
            if (dyingEffect == null)
            {
                dyingEffect = WorldState.activeScene.camera.gameObject.GetComponent<DyingEffect>();
            }
            if (dyingEffect != null)
            {
                dyingEffect.ResetColorAndUseAlphaCurve(Color.red);
                dyingEffect.enabled = true;
            }           

            // Reapplies the red effect once after the delay; the `this == null` check skips it if
            // the panel has been destroyed meanwhile.
            dyTimeID = TimerUtil.SetTimeOut(1, () => 
            {
                if(this == null)
                {
                    return;
                }
                if (dyingEffect == null)
                {
                    dyingEffect = WorldState.activeScene.camera.gameObject.GetComponent<DyingEffect>();
                }
                if (dyingEffect != null)
                {
                    dyingEffect.ResetColorAndUseAlphaCurve(Color.red);
                    dyingEffect.enabled = true;
                }
            });
        }
    }

    //擂台剩余时间更新
    public void UpdateTime(ushort time)
    {
        leftTimeCount = time;
        infoLeftTime.text = GetTimeFormat2 (leftTimeCount);
        if (leftTimeCountDownID == -1)
        {
            leftTimeCountDownID = TimerUtil.SetTimeOut(1, LeftTimeCountDown, -1);
        }
    }

    /// <summary>
    /// Cancels whichever countdown is running, so from then on the shared timer drives the
    /// finish-button text instead of the arena time.
    /// </summary>
    public void UpdateFinishTime(ushort time)
    {
        if(leftTimeCountDownID != -1)
        {
            TimerUtil.RemoveTimeOut(leftTimeCountDownID);
            leftTimeCountDownID = -1;
            leftTimeCount = 0;
        }
        leftTimeCount = time;        
        finishBtnLabel.text = GetFinishTimeStr(leftTimeCount);
        if (leftTimeCountDownID == -1)
        {
            leftTimeCountDownID = TimerUtil.SetTimeOut(1, FinishTimeCountDown, -1);
        }
    }

    /// <summary>
    /// Each tick shows the current value and then decrements it; when a tick finds zero, the
    /// callback removes its own timer and marks it inactive so UpdateTime can start a new one.
    /// </summary>
    private void LeftTimeCountDown()
    {
        if(this == null)
        {
            return;
        }
        if (leftTimeCount > 0)
        {
            if(infoLeftTime != null)
            {
                infoLeftTime.text = GetTimeFormat2(leftTimeCount);
            }
            leftTimeCount--;
            return;
        }
        else
        {
            TimerUtil.RemoveTimeOut(leftTimeCountDownID);
            leftTimeCountDownID = -1;
            leftTimeCount = 0;
        }
    }

    /// <summary>
    /// Same tick logic as LeftTimeCountDown but writes the finish-button text; at zero the timer
    /// removes itself.
    /// </summary>
    private void FinishTimeCountDown()
    {
        if(this == null)
        {
            return;
        }
        if (leftTimeCount > 0)
        {
            if(finishBtnLabel != null)
            {
                finishBtnLabel.text = GetFinishTimeStr(leftTimeCount);
            }
            leftTimeCount--;
            return;
        }
        else
        {
            TimerUtil.RemoveTimeOut(leftTimeCountDownID);
            leftTimeCountDownID = -1;
            leftTimeCount = 0;
        }
    }

    //更新实时情况信息面板
    public void UpdateInfoPanel()
    {
        if (infoPanel == null || countDownPanel == null)
        {
            return;
        }
        if (!infoPanel.activeSelf)
        {
            infoPanel.SetActive(true);
        }

        if(countDownPanel.activeSelf)
        {
            countDownPanel.SetActive(false);
        }

        if (mgr.allPlayers == null)
        {
            return;
        }

        Transform obj = null;
        AliveRole player = null;
        for (int i=0; i<mgr.allPlayers.Count; i++)
        {
            player = mgr.allPlayers[i];
            obj = infoGrid.transform.Find(i.ToString());

            if (obj == null)
            {
                obj = NGUITools.AddChild(infoGrid.gameObject, infoTmp).transform;
                obj.name = i.ToString();
            }

            // A player who gave up keeps a name row with the quit marker appended, and the kill
            // and death cells are left blank.
            obj.Find("name").GetComponent<UILabel>().text = player.m_isGiveUp ? player.m_role.m_name + TextManager.GetText_S(TextDef.alive_isquitplayer) : player.m_role.m_name;
            obj.Find("kill").GetComponent<UILabel>().text = player.m_isGiveUp ? "" : player.m_countKill.ToString();
            obj.Find("dead").GetComponent<UILabel>().text = player.m_isGiveUp ? "" : player.m_countDead.ToString();

            obj.gameObject.SetActive(true);
        }

        for (int i = mgr.allPlayers.Count; i < infoGrid.transform.childCount; i++)
        {
            obj = infoGrid.transform.Find(i.ToString());
            if (obj != null)
            {
                obj.gameObject.SetActive(false);
            }
        }
        infoGrid.Reposition();
    }

    //比赛结束结算界面
    public void ShowResultPanel()
    {
        if (infoPanel == null || countDownPanel == null || resultPanel == null)
        {
            return;
        }
        if (!resultPanel.activeSelf)
        {
            resultPanel.SetActive(true);
        }
        if (countDownPanel.activeSelf)
        {
            countDownPanel.SetActive(false);
        }
        if (infoPanel.activeSelf)
        {
            infoPanel.SetActive(false);
        }
        if (mgr.allPlayers == null)
        {
            return;
        }

        AliveRole player = null;
        for(int i = 0; i < mgr.allPlayers.Count; i ++)
        {
            player = mgr.allPlayers[i];
            
			Transform root = NGUITools.AddChild(resultRankGrid.gameObject, resultRankTmp).transform;
            root.name = i.ToString();
            // The role id stored on the row lets OnPicDownloadHandler find the row when that
            // player's picture arrives.
            UIEventListener.Get(root.gameObject).parameter = player.m_role.m_id;
            root.Find("name").GetComponent<UILabel>().text = player.m_role.m_name;
            root.Find("kill").GetComponent<UILabel>().text = player.m_countKill.ToString();
            root.Find("dead").GetComponent<UILabel>().text = player.m_countDead.ToString();
            UISprite icon = root.Find("icon").GetComponent<UISprite>();
            // Ranks 1 to 3 show a medal sprite named by rank minus one (rank 2 gives "Rank_0_1");
            // higher ranks show the number label instead.
            icon.gameObject.SetActive(player.m_rankID <= 3);
            icon.spriteName = "Rank_0_" + (player.m_rankID - 1);
            root.Find("rank").gameObject.SetActive(player.m_rankID > 3);
            root.Find("rank/value").GetComponent<UILabel>().text = player.m_rankID.ToString();

            UISprite headIcon = root.Find("Head/Sprite").GetComponent<UISprite>();
            UITexture headTex = root.Find("Head/HeadTexture").GetComponent<UITexture>();
            InitHead(player.m_role.m_race, player.m_role.m_sex, (int)player.m_role.m_career, player.m_role.m_head, player.m_role.m_id, headIcon, headTex);

            // The local player's row also fills the fixed summary block with the same values.
            if (mRoleID == player.m_role.m_id)
            {
                resultMyName.text = player.m_role.m_name;
                resultMyKill.text = player.m_countKill.ToString();
                resultMyDead.text = player.m_countDead.ToString();
                InitHead(player.m_role.m_race, player.m_role.m_sex, (int)player.m_role.m_career, player.m_role.m_head, player.m_role.m_id, resultMyHeadIcon, resultMyHeadTexture);
                resultMyRankIcon.gameObject.SetActive(player.m_rankID <= 3);
                resultMyRankIcon.spriteName = "Rank_0_" + (player.m_rankID - 1);
                resultMyRank.SetActive(player.m_rankID > 3);
                resultMyRankValue.text = player.m_rankID.ToString();
            }
            root.gameObject.SetActive(true);     
            
        }       
        resultRankGrid.Reposition();
    }

    //更新倒计时面板
    public void UpdateCountDownPanel(int time)
    {
        if (infoPanel == null || countDownPanel == null || countDownLabel == null)
        {
            return;
        }

        if(infoPanel.activeSelf)
        {
            infoPanel.SetActive(false);
        }

        if (!countDownPanel.activeSelf)
        {
            countDownPanel.SetActive(true);
        }

        countDownLabel.text = GetTimeFormat(time);

        if (time <= 5)
        {
            FloatCountdown.FloatCountdown.Instance.SetStartCountdown((byte)time);
        }
    }

    /// <summary>
    /// Passing 0 to the floating countdown shows the start cue, and the flag stops it from
    /// repeating.
    /// </summary>
    public void ShowGo()
    {
        if (canShowGo)
        {
            canShowGo = false;
            FloatCountdown.FloatCountdown.Instance.SetStartCountdown(0);
        }
    }

    /// <summary>
    /// Always prefixes "00:" and pads single digits, so 7 gives "00:07" and 42 gives "00:42".
    /// </summary>
    private string GetTimeFormat(int time)
    {
        string str = "";
        if(time >= 10)
        {
            str = "00:" + time;
        }
        else
        {
            str = "00:0" + time;
        }
        return str;
    }

    //时分秒格式化
    private string GetTimeFormat2(int time, bool isShowHour = false)
    {
        int h = 0;
        int m = 0;
        int s = 0;
        string hh = "";
        string mm = "";
        string ss = "";
        GameTime.TransSecondsToTime(time, out h, out m, out s);
        hh = h >= 10 ? h.ToString() : "0" + h;
        mm = m >= 10 ? m.ToString() : "0" + m;
        ss = s >= 10 ? s.ToString() : "0" + s;

        if (!isShowHour)
            return (mm + ":" + ss); //新版需求屏蔽了“小时”，为了需要时的方便重用加参数判定
        else
            return (hh + ":" + mm + ":" + ss);
    }

    /// <summary>
    /// The seconds suffix is appended only while time is positive, so at zero the label shows just
    /// the base text.
    /// </summary>
    private string GetFinishTimeStr(int time)
    {
        string str = finitStr;
        if(time > 0)
        {
            str += string.Format(finiStr2, time);
        }
        return str;
    }

    private void ClickFinish(GameObject obj)
    {
        mgr.LeaveMap();
    }

    /// <summary>
    /// Releases the arrow template and the live arrow, clears the manager's data, unsubscribes from
    /// picture downloads, and cancels both timers and the zone effect.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (arrowObjTmp != null)
        {
            PelroTo.GameAssetsLoader.Unload(arrowObjTmp.transform);
        }

        if (arrowTran)
        {
            Destroy(arrowTran.gameObject);
        }
        if(mgr != null)
        {
            mgr.ClearData2();
        }
        if(RoleHeadPicManager.Instance != null)
        {
            RoleHeadPicManager.Instance.onPicDownload -= OnPicDownloadHandler;
        }
        if(leftTimeCountDownID != -1)
        {
            TimerUtil.RemoveTimeOut(leftTimeCountDownID);
        }
        if(effect != null)
        {
            VFXManager.Instance.Unload(effect);
        }
        TimerUtil.RemoveTimeOut(dyTimeID);
    }

    /// <summary>
    /// Sets the sprite icon first as a fallback, then shows the downloaded texture instead if one
    /// is cached for the role.
    /// </summary>
    void InitHead(int race, int sex, int career, int head, ulong roleID, UISprite icon, UITexture headTex)
    {
        PlayerCareer.SetHeadIcon(race, sex, career, head, icon);
        Texture2D tex = RoleHeadPicManager.Instance.GetRoleHeadPic(roleID, true);
        if (tex != null)
        {
            icon.gameObject.SetActive(false);
            headTex.gameObject.SetActive(true);
            headTex.mainTexture = tex;
        }
        else
        {
            icon.gameObject.SetActive(true);
            headTex.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Finds the result row whose stored role id matches the downloaded picture and swaps its icon
    /// for the texture; it stops at the first match.
    /// </summary>
    void OnPicDownloadHandler(ulong id)
    {
        ulong roleID;
        Transform root = null;
        for (int i = 0; i < resultRankGrid.transform.childCount; i ++)
        {
            root = resultRankGrid.transform.GetChild(i);
            if (root == null)
            {
                continue;
            }
            // The parameter cast matches what ShowResultPanel stores, which is the player's role
            // id.
            roleID = (ulong)UIEventListener.Get(root.gameObject).parameter;
            if (id == roleID)
            {
                Texture2D tex = RoleHeadPicManager.Instance.GetRoleHeadPic(id, true);
                UITexture headTex = root.Find("Head/HeadTexture").GetComponent<UITexture>();
                GameObject icon = root.FindChild("Head/Sprite").gameObject;
                if (tex != null && headTex != null)
                {
                    icon.SetActive(false);
                    headTex.gameObject.SetActive(true);
                    headTex.mainTexture = tex;
                }
                else
                {
                    icon.SetActive(true);
                    headTex.gameObject.SetActive(false);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Checks for a sibling named "arrow" under the player's parent, so only one arrow exists
    /// there; a new one starts 8 units above the player at scale 3 with a -20 degree tilt.
    /// </summary>
    void CreatArrow()
    {
        if(playerTran == null)
        {
            playerTran = EntityHelps.GetLP().transform;
        }
        if (playerTran != null && playerTran.parent.Find("arrow") == null)
        {
            GameObject obj = Instantiate(arrowObjTmp) as GameObject;
            obj.SetActive(true);
            obj.transform.name = "arrow";
            obj.transform.parent = playerTran.parent;
            obj.transform.position = new Vector3(playerTran.position.x, playerTran.position.y + 8, playerTran.position.z);
            obj.transform.localScale = Vector3.one * 3;
            obj.transform.localRotation = Quaternion.Euler(new Vector3(-20, 0, 0));
            arrowTran = obj.transform;
        }
    }

    /// <summary>
    /// Creates the arrow on the first sync. The message's y value is used as the world z
    /// coordinate, and the target keeps the arrow's height so the arrow's LookAt stays level.
    /// </summary>
    public void UpdateDebuffPos(GS2U_AliveCarrier_Sync msg)
    {
        if (arrowTran == null)
        {
            CreatArrow();
        }
        targetPos = new Vector3(msg.m_x, arrowTran.position.y, msg.m_y);
        Debug.LogError("targetpos = :" + targetPos);
        time = msg.m_time;

        // The zone marker is placed at ground height 0, scaled to the configured safe range; an
        // existing marker is moved instead of loading another.
        CreatTargetVfx(new Vector3(targetPos.x, 0, targetPos.z), effectScale);   
    }

    /// <summary>
    /// If the effect already exists it is only moved and rescaled; otherwise it is loaded
    /// asynchronously and stored once loaded, unless the panel was destroyed first.
    /// </summary>
    void CreatTargetVfx(Vector3 pos, Vector3 scale)
    {
        if(effect != null)
        {
            effect.transform.position = pos;
            effect.transform.localScale = scale;
            return;
        }
        VFXManager.Instance.LoadVFX<VFXffect>("VFX/other/vfx_26_127", false, 
        (_vfx_halo, _arrObj) => 
        {
            if(this == null)
            {
                return;
            }
            if (_vfx_halo == null)
            {
                return;
            }
            effect = _vfx_halo;                           
            _vfx_halo.transform.position = pos;
            _vfx_halo.transform.localScale = scale;
        },null);
    }
}
