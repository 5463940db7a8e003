/*
 * Shows the seven-day target task list, asking the server for mission data whenever the panel is
 * enabled and drawing rows when the list reply arrives. OnUIResLoaded must run first, since it
 * finds the row template and list container, loads the goods-node prefab and registers both
 * network handlers. The list message sets the title, seeds the hour/minute/second countdown that
 * OnUpdate ticks, and builds or reuses one row per configured mission. Update messages patch the
 * matching row in place, and each row's button carries its mission data so a click can either jump
 * to another menu or request the reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Locale;
using Network.Messages;
using Goods;
using Database;
using UICommon;
namespace Welfare
{
    public class SevendayTargetPanel : UIScene
    {
        #region 组件
        private UnityEngine.Object m_itemNode;
        private GameObject m_curSelectedGift;
        private Transform m_list, m_node;
        private UILabel m_days;
        /// <summary>
        /// Remaining-time label; it stays empty until the first countdown tick after a list
        /// message.
        /// </summary>
        private UILabel m_Residualtime;   //计时
        private Network.NetMessageReg m_msgReg;
        /// <summary>
        /// m_initTime is the Time.time at which the next countdown tick is allowed, and m_waitTime
        /// is the spacing between ticks.
        /// </summary>
        private float m_waitTime = 1f;
        private float m_initTime;
        #endregion

        #region 初始化
        protected override void OnUIResLoaded()
        {
            m_list = rootTransform.Find("Rewards/List");
            m_node = m_list.Find("Copy");
            // The template row stays hidden; only its clones are activated in DisplayList.
            m_node.gameObject.SetActive(false);
            m_days = rootTransform.Find("TitlePrompt").GetComponent<UILabel>();
            m_Residualtime = rootTransform.Find("Residualtime").GetComponent<UILabel>();
            m_Residualtime.text = "";
            // Loaded once and cloned per reward cell; GoodsNodeInfo is added to the loaded prefab
            // itself, so every clone carries it for DisplayGift to call.
            m_itemNode = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/PlayerInfoPanel/GoodsNode");
            (m_itemNode as GameObject).AddComponent<GoodsNodeInfo>();

            // The registration is held in m_msgReg so OnPreDestroy can dispose it.
            m_msgReg = new Network.NetMessageReg(new KeyValuePair<Network.Messages.MessageType, Network.NetMessageHandler>[]{
				Network.NetMessageReg.Bind<GS2U_SevenMissionDataList>(OnNetMessage),
				Network.NetMessageReg.Bind<GS2U_SevenMissionDataUpdate>(OnNetMessage),
			});
        }
        public override void OnUpdate()
        {
            // Each tick removes exactly one second from the countdown, whatever the real time
            // since the last tick, and the next tick is scheduled m_waitTime seconds later.
            if (m_initTime < Time.time)
            {
                if (m_endTime_0 > 0)
                {
                     CountDown(ref m_endTime_0, ref m_hours_0, ref m_minutes_0, ref m_seconds_0, m_Residualtime);
                }
                m_initTime = Time.time + m_waitTime;
            }
        }
        /// <summary>
        /// Countdown state: m_endTime_0 is the remaining total seconds from the server, and the
        /// three parts are its split filled by GetCountDownTime.
        /// </summary>
        private ulong m_hours_0;
        private ulong m_minutes_0;
        private ulong m_seconds_0;
        private uint m_endTime_0;

        /// <summary>
        /// Subtracts one second and borrows through the parts like a clock, so 1:00:00 becomes
        /// 0:59:59 and 0:01:00 becomes 0:00:59. If all three parts are already zero it returns
        /// before redrawing. Parts are printed without zero padding, so five minutes nine seconds
        /// shows as 0:5:9.
        /// </summary>
        private void CountDown(ref uint time, ref ulong hours, ref ulong minutes, ref ulong seconds, UILabel textCountdown)
        {
            if (time <= 0)
            {
                return;
            }

            time--;
            if (seconds <= 0)
            {
                if (minutes <= 0)
                {
                    if (hours <= 0)
                    {
                        return;
                    }

                    hours--;
                    minutes = 59;
                    seconds = 59;
                }
                else
                {
                    minutes--;
                    seconds = 59;
                }
            }
            else
            {
                seconds--;
            }

            // 刷新显示
                string str = string.Format("{0}:{1}:{2}", hours, minutes, seconds);
                textCountdown.text = string.Format(TextManager.GetText_S(Locale.TextDef.Today_remaining_time), str);
        }
   
        /// <summary>
        /// Querying on every enable means reopening the panel refreshes the list and the timer.
        /// </summary>
        private void OnEnable()
        {
            InitSendMessage();
        }
        #endregion

        #region 网络消息
        /// <summary>
        /// 初始化的时候向服务器拿数据
        /// </summary>
        private void InitSendMessage()
        {
            U2GS_QuerySevenMissionData req = new U2GS_QuerySevenMissionData();
            Network.Networker.Instance.SendMessage(req);
        }
        /// <summary>
        /// 显示列表
        /// </summary>
        /// <param name="ary">任务信息</param>
        private void DisplayList(List<SevenDayMissionData> ary)
        {
            // A null list leaves any existing rows as they were.
            if (ary == null)
            {
                return;
            }
            int ii = 0;
            float h = m_node.GetComponent<BoxCollider>().size.y;
            // Rows stack downward from the top of the clip region. For a clip height of 400 and
            // row height of 100, the first row sits at y 149.9 and the second at 49.9.
            float y = (m_list.GetComponent<UIPanel>().baseClipRegion.w - h) / 2f - 0.1f;
            // Missions with no task config are skipped and take no slot, because ii only counts
            // drawn rows. Rows are named by mission id, so a repeated list message reuses them,
            // while rows for ids missing from the new list stay as they were.
            for (int i = 0; ary != null && i < ary.Count; ++i)
            {
                int id = ary[i].m_missionid;
                var task = Cfgseverday_task.Get(id);
                if (task == null)
                    continue;
                Transform row = m_list.Find(id.ToString());
                if (row == null)
                {//没有则克隆
                    row = UnityEngine.Object.Instantiate<GameObject>(m_node.gameObject).transform;
                    row.name = id.ToString();
                    row.parent = m_list;
                    row.localScale = Vector3.one;
                }
                //位置
                row.localPosition = new Vector3(m_node.localPosition.x, y - h * ii, 0f);
                row.gameObject.SetActive(true);
                //进度
                string pattern = "{0}{1}/{2}";
                pattern = string.Format(pattern, TextManager.GetText_S(Locale.TextDef.Complete_progress), ary[i].m_number, ary[i].m_max);
                row.Find("txtProgress").GetComponent<UILabel>().text = pattern;
                //文本
                row.Find("Prompt").GetComponent<UILabel>().text = string.Format(task.show, task.task_num);
                //领取按钮
                UIEventListener me_0 = UIEventListener.Get(row.Find("LeftInfo/NotGet").gameObject);
                // The mission data object rides on the button; OnButton and the update handler
                // both read it back from here.
                me_0.parameter = ary[i];
                me_0.onClick = OnButton;
                //按钮样式
                UpdateOne(row, ary[i]);
                //奖励
                DisplayGift(row, task);

                ii++;
            }
        }
        /// <summary>
        /// Picks one of three button states: not finished with progress at or above max shows the
        /// claim text, not finished below max shows the go-to text, and finished hides NotGet and
        /// shows Geted.
        /// </summary>
        private void UpdateOne(Transform node, SevenDayMissionData missionData)
        {
            Transform lingquan = node.Find("LeftInfo/NotGet");
            Transform yilingqu = node.Find("LeftInfo/Geted");
            if ((!missionData.m_isFinish && missionData.m_number >= missionData.m_max))
            {
                lingquan.gameObject.SetActive(true);
                yilingqu.gameObject.SetActive(false);
                lingquan.Find("Text").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.recharge_reward_get);
            }
            else if ((!missionData.m_isFinish && missionData.m_number < missionData.m_max))
            {
                lingquan.gameObject.SetActive(true);
                yilingqu.gameObject.SetActive(false);
                lingquan.Find("Text").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.luckDraw_btnGotoLuckDraw);
            }
            else if (missionData.m_isFinish)
            {
                lingquan.gameObject.SetActive(false);
                yilingqu.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// 显示礼物
        /// </summary>
        /// <param name="p"></param>
        /// <param name="r"></param>
        private void DisplayGift(Transform p, Cfgseverday_task r)
        {
            // Builds two reward entries from item1/num1 and item2/num2, cast to short. Items
            // without a Cfgitem entry are skipped, and slots are named and placed by drawn index,
            // 90 units apart. For example, if item1 has no config, item2 lands in slot "0" at x 0.
            Transform se = p.Find("List");
            List<PveItem> gift = new List<PveItem>();
            PveItem gift_0 = new PveItem();
            gift_0.m_id = (short)r.item1;
            gift_0.m_num = (short)r.num1;
            gift.Add(gift_0);
            PveItem gift_1 = new PveItem();
            gift_1.m_id = (short)r.item2;
            gift_1.m_num = (short)r.num2;
            gift.Add(gift_1);

            int ii = 0;
            for (int i = 0; i < gift.Count; ++i)
            {
                PveItem it = gift[i];
                if (Cfgitem.GetFromDict((int)it.m_id) == null)
                    continue;
                Transform row = se.Find(ii.ToString());
                if (row == null)
                {//没有则克隆
                    row = (UnityEngine.Object.Instantiate(m_itemNode) as GameObject).transform;
                    row.name = ii.ToString();
                    row.parent = se;
                    row.localScale = Vector3.one;
                }
                row.localPosition = new Vector3(ii * 90, 0f, 0f);

                ItemInfo info = new ItemInfo();
                info.isBind = false;
                info.m_id = (uint)it.m_id;
                info.m_count = (uint)it.m_num;

                // The item info is attached to the cell before UpdateData is called;
                // OnSelectedGift reads it back on click.
                UICustomDataHolder.Get(row.gameObject).data = info;
                row.GetComponent<GoodsNodeInfo>().UpdateData(null, null);
                UIEventListener.Get(row.gameObject).onClick = OnSelectedGift;
                ii++;
            }
        }
        #endregion

        #region 点击事件
        /// <summary>
        /// Shows the item tips for the clicked cell and moves the "Selected" highlight from the
        /// previously clicked cell to this one, so at most one cell is highlighted.
        /// </summary>
        private void OnSelectedGift(GameObject go)
        {
            var info = Common.UICustomDataHolder.Get(go).data as GoodsInfoBase;
            if (info != null)
                Singleton<BaseTips>.Instance.TipsPanelShow((int)info.m_id, go, true, null, null, null, true);
            if (m_curSelectedGift != null)
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(false);
            m_curSelectedGift = go;
            if (m_curSelectedGift != null)
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(true);
        }
        /// <summary>
        /// When the target menu is active, opens it with the sub type and closes the surrounding
        /// WelfarePanel. Otherwise it shows a low-priority "not yet developed" system prompt.
        /// </summary>
        private void OpenOtherPanel(TMenuType type, int sonType = 0)
        {
            if (MainMenuPanel.IsMenuActive(type))
            {
                MainMenuPanel.MainMenuFunc(type, sonType);
                var scene = UIManager.Instance.FindUISceneByType<WelfarePanel>(false);
                if (scene != null)
                    UIManager.Instance.CloseScene(scene, true);
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(
                    MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_notyet_developed),
                    null, null, 0,
                    MsgPriority.Low, true, true);
            }
        }

        /// <summary>
        /// Below max, the click jumps to the task's configured menu. At or above max and not yet
        /// finished, it sends a completion request, whose result comes back as an update message. A
        /// finished mission does nothing here.
        /// </summary>
        private void OnButton(GameObject go)
        {
            SevenDayMissionData target = UIEventListener.Get(go).parameter as SevenDayMissionData;
            if (target != null)
            {
                if (target.m_number < target.m_max)
                {
                    Cfgseverday_task task = Cfgseverday_task.Get(target.m_missionid);
					if(task != null)
				    	OpenOtherPanel((TMenuType)task.JumpId, task.JumpSonId);

                }
                else if (!target.m_isFinish && target.m_number >= target.m_max)
                {
                    U2GS_SevenMissionCompletion msg = new U2GS_SevenMissionCompletion();
                    msg.m_missionid = target.m_missionid;
                    Network.Networker.Instance.SendMessage(msg);
                }
            }
        }

        #endregion

        #region 客户端网络消息
        /// <summary>
        /// A null message or list is ignored. The timer is seeded before rows are drawn, and the
        /// split into parts is needed before CountDown can borrow from them.
        /// </summary>
        private void OnNetMessage(GS2U_SevenMissionDataList msg)
        {
            if (msg == null || msg.m_lists == null)
                return;
            m_days.text = string.Format(TextManager.GetText_S(TextDef.SevendayTarget), msg.m_days);
            m_endTime_0 = msg.m_timeoutSeconds;
            GetCountDownTime(m_endTime_0, ref m_hours_0, ref m_minutes_0, ref m_seconds_0);
            DisplayList(msg.m_lists);
        }
        private void OnNetMessage(GS2U_SevenMissionDataUpdate msg)
        {
            if (msg == null) return;


            Transform row = null;

            // Scans every child of the list; children whose button carries no mission data are
            // skipped, and only the row whose mission id matches is patched.
            for (int i = 0; i < m_list.childCount; i++)
            {
                row = m_list.GetChild(i);
                if (row != null)
                {
                    UIEventListener uie = UIEventListener.Get(row.Find("LeftInfo/NotGet").gameObject);

                    if (uie != null)
                    {
                        SevenDayMissionData data = uie.parameter as SevenDayMissionData;

                        if (data != null && data.m_missionid == msg.m_missionid)
                        {
                            string pattern = "{0}{1}/{2}";
                            pattern = string.Format(pattern, TextManager.GetText_S(Locale.TextDef.Complete_progress), msg.m_number, msg.m_max);
                            row.Find("txtProgress").GetComponent<UILabel>().text = pattern;
                            // The stored mission data is changed in place, so later clicks on this
                            // row see the new progress and finish state.
                            data.m_isFinish = msg.m_isFinish;
                            data.m_max = msg.m_max;
                            data.m_number = msg.m_number;

                            uie.parameter = data;

                            UpdateOne(row, data);
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Splits total seconds into parts; for example, 3725 gives 1 hour, 2 minutes and 5
        /// seconds.
        /// </summary>
        private void GetCountDownTime(ulong time, ref ulong hours, ref ulong minutes, ref ulong seconds)
        {
            hours = time / 3600;
            minutes = ((time % 3600) / 60);
            seconds = ((time % 3600) % 60);
        }
        #endregion

        /// <summary>
        /// Disposing the registration here stops the handlers once the panel is gone.
        /// </summary>
        protected override void OnPreDestroy()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose(); m_msgReg = null;
            }
        }
    }
}
