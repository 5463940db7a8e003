/*
 * Drives the HUD of a staged trial dungeon: a per-floor countdown with a slider, a floor label and
 * scripted scene reactions. An init message sets the floor, map id and time limit. A repeating
 * CountDown refreshes the time from the unscaled clock. OnUpdate watches the local player's x
 * position and lowers scene objects once per trigger. A success message offers completion on the
 * last floor. On other floors it offers to move on, which runs the timed chain HideUI,
 * PlayUpTween, SendNextCopyMap, SetOldPos. OnPreDestroy releases the message binding, stored
 * timers and the repeating invoke.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using Database;
using Locale;
using UI;
using PelnoTra;
using Network;
using Network.Messages;
using PelroTo;
using UnityEngine;

namespace Daily
{
    public class WarriorTrialCountdownPanel : UIScene
    {
        /// <summary>
        /// Reuses the instance UIManager already tracks, reactivating its root, or opens one from
        /// the prefab path.
        /// </summary>
        public static WarriorTrialCountdownPanel Open()
        {
            WarriorTrialCountdownPanel ui = Common.UIManager.Instance.FindUISceneByType<WarriorTrialCountdownPanel>();
            if (ui == null)
            {
                ui = Common.UIManager.Instance.OpenScene<WarriorTrialCountdownPanel>("UI/Panel/BraveTrialsPanel/WarriorTrialCountdownPanel");
            }
            else
            {
                ui.rootGameObject.SetActive(true);
            }
            return ui;
        }
        UILabel m_time;
        UILabel m_timeLabel;
        NetMessageReg m_msgReg;
        UISlider m_slider;
        UILabel m_schedule;
        Transform m_sucessTips;

        int m_mapId;
        int m_curCount;                  // 现在时间
        int m_allCount;                  // 总时间
        int m_endTime;                   // 结束时间
        /// <summary>
        /// Object paths for GameObject.Find, read from the text table in OnUIResLoaded.
        /// </summary>
        string m_hero_way_0 = "";
        string m_hero_way_1 = "";
        string m_hero_way_2 = "";
        /// <summary>
        /// Number of trial config rows. A floor number at or above it counts as the last floor.
        /// </summary>
        int m_warrCount;

        /// <summary>
        /// Latches that become 1 when each trigger fires. Once both are set, CheckCollision returns
        /// at once.
        /// </summary>
        int m_intoTriggerCount_0;
        int m_intoTriggerCount_1;
        /// <summary>
        /// X thresholds, taken from the first element of each config int array.
        /// </summary>
        int m_hero_trigger_0;
        int m_hero_trigger_1;
        /// <summary>
        /// Duration in seconds of the tween that lowers the way objects.
        /// </summary>
        float m_speed;

        Transform playerTran;
        /// <summary>
        /// TimerUtil ids, where 0 means none. OnPreDestroy removes them.
        /// </summary>
        int m_timerId1;
        int m_timerId2;
        /// <summary>
        /// Start positions captured in PlayUpTween and put back by SetOldPos.
        /// </summary>
        Vector3 goQiangTiOldPos;
        Vector3 localPlayerRootOldPos;
        Vector3 localPlayerPetRootOldPos;
        Transform localPlayerPetRoot;
        /// <summary>
        /// Floor number, taken from the init message's mission id.
        /// </summary>
        int m_curPoint;

        protected override void OnUIResLoaded()
        {
            m_timeLabel = rootTransform.Find("Anchor/Score/TimeLabel").GetComponent<UILabel>();
            m_time = rootTransform.Find("Anchor/Score/Time").GetComponent<UILabel>();
            m_slider = rootTransform.Find("Anchor/Score/Slider").GetComponent<UISlider>();
            m_schedule = rootTransform.Find("Anchor/Score/Schedule").GetComponent<UILabel>();
            m_sucessTips = rootTransform.Find("Success");
            // Only the success message is bound here. The init handler is public and has no
            // binding in this class.
            m_msgReg = new NetMessageReg(
            NetMessageReg.Bind<GS2U_WarriorTrialSuccess>(OnNetMessage));

            m_hero_trigger_0 = Cfgglobalsetup.GetIntArray("hero_trigger1")[0];
            m_hero_trigger_1 = Cfgglobalsetup.GetIntArray("hero_trigger2")[0];
            m_speed = Cfgglobalsetup.GetFloat("hero_time");

            m_hero_way_0 = TextManager.GetText_S(TextDef.hero_way1);
            m_hero_way_1 = TextManager.GetText_S(TextDef.hero_way2);
            m_hero_way_2 = TextManager.GetText_S(TextDef.hero_way3);

            // Calls CountDown by name every second, starting at once. Renaming the method means
            // changing this string and the CancelInvoke string in OnPreDestroy.
            InvokeRepeating("CountDown", 0, 1);

            m_warrCount = Cfgwarriortrial.rowCount;
        }

        protected override void OnStart()
        {
            Common.Root.coro.StartCoroutine(UpdatePosition());
        }

        /// <summary>
        /// Polls every 0.1 s until MainPanel exists, then reads the leave button's screen position.
        /// </summary>
        IEnumerator UpdatePosition()
        {
            MainPanel panel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
            while (panel == null)
            {
                yield return new WaitForSeconds(0.1f);
                panel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
            }
            GameObject obj = panel.activityPanel.buttonLeaveCopyMap;
            if (obj != null)
            {
                float version = UIRoot.GetPixelSizeAdjustment(rootGameObject);
                Vector3 targetPos = UICamera.currentCamera.WorldToScreenPoint(obj.transform.position);
            }
        }

        public override void OnUpdate()
        {
            // Runs every frame. After both triggers have fired, it exits at its first check.
            CheckCollision();
        }

        /// <summary>
        /// Second step after confirming the next floor, one second in. It freezes the camera at a
        /// fixed point aimed at its target, hides all UI except the loading panel, opens that panel
        /// and schedules PlayUpTween.
        /// </summary>
        void HideUI()
        {
            CameraControl camCtrl = PelnoTra.Scene.GetCameraControl();
            if (camCtrl != null)
            {
                camCtrl.isFreez = true;
                camCtrl.transMainCamera.position = new Vector3(100, 55, -20);

                if (camCtrl.targetTransform != null)
                {
                    camCtrl.transMainCamera.LookAt(camCtrl.targetTransform);
                }
            }

            Common.UIManager.Instance.HideAllExclude(typeof(SameResLoadingPanel).Name);
            SameResLoadingPanel.OpenWith(1, 0, 1);

            m_timerId1 = TimerUtil.SetTimeOut(1, PlayUpTween);
        }

        /// <summary>
        /// Raises the platform, the player root and the pet's parent by 20 units over 2 s. For
        /// example, with confirm at 0: HideUI runs at 1, the tween at 2, GoonCopyMap is sent at 3
        /// and positions are restored at 4, when the tween ends.
        /// </summary>
        void PlayUpTween()
        {
            // If the platform is missing, Find returns null and the next line throws.
            GameObject goQiangTi = GameObject.Find("SceneRoot/pingtai");

            goQiangTiOldPos = goQiangTi.transform.position;
            TweenPosition.Begin(goQiangTi, 2, goQiangTiOldPos + Vector3.up * 20);

            localPlayerRootOldPos = LocalPlayerRoot.root.position;
            TweenPosition.Begin(LocalPlayerRoot.root.gameObject, 2, localPlayerRootOldPos + Vector3.up * 20);

            Pet pet = WorldState.activeScene.GetLocalPlayer().FindSystemPet();

            if (pet != null)
            {
                // The pet's parent transform is moved, not the pet itself.
                localPlayerPetRoot = pet.transform.parent;
                localPlayerPetRootOldPos = localPlayerPetRoot.position;

                TweenPosition.Begin(localPlayerPetRoot.gameObject, 2, localPlayerPetRootOldPos + Vector3.up * 20);
            }

            m_timerId2 = TimerUtil.SetTimeOut(1, SendNextCopyMap);
            TimerUtil.SetTimeOut(2, SetOldPos);
        }

        /// <summary>
        /// Snaps every captured position back and unfreezes the camera. It depends on PlayUpTween
        /// having stored those positions first. The pet is restored only if one was found.
        /// </summary>
        void SetOldPos()
        {
            CameraControl camCtrl = PelnoTra.Scene.GetCameraControl();
            camCtrl.isFreez = false;

            GameObject.Find("SceneRoot/pingtai").transform.position = goQiangTiOldPos;

            LocalPlayerRoot.root.position = localPlayerRootOldPos;

            if (localPlayerPetRoot != null)
            {
                localPlayerPetRoot.position = localPlayerPetRootOldPos;
            }
        }

        void CheckCollision()
        {
            if (m_intoTriggerCount_0 > 0 && m_intoTriggerCount_1 > 0)
            {
                return;
            }

            if (playerTran == null && Common.CommonHelper.EntityHelps.GetLP() != null)
            {
                playerTran = Common.CommonHelper.EntityHelps.GetLP().transform;
            }
            if (playerTran == null)
            {
                return;
            }

            // A trigger fires when the player's local x drops below its threshold. For example,
            // with threshold 50, x 49.5 fires once, and walking back and forth does not fire it
            // again.
            if (playerTran.localPosition.x < m_hero_trigger_0 && m_intoTriggerCount_0 <= 0)
            {
                PlayAnimationHandler(m_hero_way_0);
                m_intoTriggerCount_0++;
            }

            if (playerTran.localPosition.x < m_hero_trigger_1 && m_intoTriggerCount_1 <= 0)
            {
                // The second trigger lowers both the second and the third way object.
                PlayAnimationHandler(m_hero_way_1);
                PlayAnimationHandler(m_hero_way_2);
                m_intoTriggerCount_1++;
            }
        }

        void PlayAnimationHandler(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go != null)
            {
                // Keeps local x and z and tweens y to -30. Paths that are not found are skipped.
                Vector3 targetPos = new Vector3(go.transform.localPosition.x, -30, go.transform.localPosition.z);
                TweenPosition.Begin(go, m_speed, targetPos);
            }
        }

        /// <summary>
        /// Sets the floor label and floor number, the map id when a config row exists (otherwise
        /// the previous id stays) and the time limit, then shows the same time on MainPanel.
        /// </summary>
        public void OnNetMessage(GS2U_InitWarriorTrialMissionInfo msg)
        {
            string str = TextManager.GetText_S(TextDef.brig_plies);
            m_schedule.text = string.Format(str, msg.m_missionID);
            m_curPoint = msg.m_missionID;

            Cfgwarriortrial cfg = Cfgwarriortrial.Get(msg.m_missionID);
            if (cfg != null)
            {
                m_mapId = cfg.mapid;
            }

            m_curCount = msg.m_time;
            m_allCount = m_curCount;
            // The deadline uses the unscaled clock, so time-scale changes don't slow the
            // countdown. For example, unscaledTime 100.7 with 60 seconds gives 160.
            m_endTime = (int)Time.unscaledTime + m_allCount;
            m_timeLabel.text = TextManager.GetText_S(TextDef.common_fight_countDown) + ":";

            MainPanel panel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
            if (panel != null)
            {
                string countDownText = Singleton<WeaponMaterialManager>.Instance.TransTimeFormat((uint)m_curCount);
                panel.SetMainPanelCountDown(true, countDownText, (uint)m_curCount, false);
            }
        }

        private void OnNetMessage(GS2U_WarriorTrialSuccess msg)
        {
            if (msg.m_result == true)        // 成功
            {
                // With the deadline at 0, CountDown returns before touching the labels, which
                // freezes the display at empty text and a full slider.
                m_endTime = 0;
                m_allCount = 0;
                m_curCount = 0;
                m_time.text = "";
                m_slider.value = 1.0f;

                if (m_curPoint >= m_warrCount)           // 最后一关
                {
                    m_timeLabel.text = TextManager.GetText_S(TextDef.common_fight_completed);

                    MainPanel panel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
                    if (panel != null)
                    {
                        panel.SetMainPanelCountDown(false, "", 0, true);
                    }

                    // The callback ignores isOk and sends completion for the current floor's map.
                    ConfirmPanel.OpenWith(TextManager.GetText_S(TextDef.common_fight_completed),
                    delegate(bool isOk)
                    {
                        U2GS_CompleteWarriorTrail complete = new U2GS_CompleteWarriorTrail();
                        complete.m_mapID = (ushort)m_mapId;
                        Networker.Instance.SendMessage(complete);
                    });
                }
                else
                {
                    // Auto-close timeout of the confirm dialog: 10 s unless the current map's
                    // config gives finish_time.
                    int time = 10;
                    PelnoTra.Scene scene = WorldState.activeScene;
                    Cfgmapsetting mapSetting = null;
                    if (scene != null)
                    {
                        mapSetting = Cfgmapsetting.Get(scene.mapId);
                    }
                    if (mapSetting != null)
                    {
                        time = mapSetting.finish_time;
                    }

                    m_timeLabel.text = "";

                    ConfirmPanel.OpenWith(TextManager.GetText_S(TextDef.warriortrial_gotonext),
                    TextManager.GetText_S(TextDef.C_4), TextManager.GetText_S(TextDef.D_4),
                    delegate(bool isOk)
                    {
                        // Confirming shows the loading panel and starts HideUI a second later.
                        // Declining leaves the copy map.
                        if (isOk)
                        {
                            SameResLoadingPanel.OpenWith(0, 1, 1);
                            TimerUtil.SetTimeOut(1, HideUI);
                        }
                        else
                        {
                            U2GS_LeaveCopyMap leave = new U2GS_LeaveCopyMap();
                            Network.Networker.Instance.SendMessage(leave);
                        }
                    },
                    time, true);

                    MainPanel panel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
                    if (panel != null)
                    {
                        panel.SetMainPanelCountDown(false, "", 0, true);
                    }
                }

                // Success on any floor resets the local player's skill cooldowns and plays the
                // success effect.
                ClearGodnessSkillCD();
                Singleton<PelroTo.VFXManager>.Instance.PlayAt("ui/g_15", new Vector3(0, 0, 0), LayerUtils.UITop, null, 1, 1, true, true);
            }
            else             // 失败
            {
                Singleton<PelroTo.VFXManager>.Instance.PlayAt("ui/g_16", new Vector3(0, 0, 0), LayerUtils.UITop, null, 1, 1, true, true);
            }
        }

        void ClearGodnessSkillCD()
        {
            LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp == null)
            {
                return;
            }
            lp.skills.ReInitSkillCD(true);
        }

        void HandleResult()
        {
        }

        private void SendNextCopyMap()
        {
            // Asks the server to continue into the map of the current floor's config.
            U2GS_GoonCopyMap msg = new U2GS_GoonCopyMap();
            msg.m_mapID = (ushort)m_mapId;
            Networker.Instance.SendMessage(msg);
        }

        void CountDown()
        {
            // Remaining time is the deadline minus whole seconds now. For example, deadline 160 at
            // 130.2 gives 30, and with 60 in total the slider shows 0.5. Before any init message
            // both values are 0, so it returns before dividing by m_allCount.
            m_curCount = m_endTime - (int)Time.unscaledTime;

            if (m_curCount <= 0)
            {
                m_curCount = 0;
                return;
            }

            m_time.text = m_curCount.ToString();
            m_slider.value = (float)m_curCount / (float)m_allCount;
        }

        public static void Close()
        {
            // Closes the tracked instance if one is open. Otherwise it does nothing.
            WarriorTrialCountdownPanel panel = Common.UIManager.Instance.FindUISceneByType<WarriorTrialCountdownPanel>();

            if (panel != null)
            {
                Common.UIManager.Instance.CloseScene(panel);
            }
        }

        protected override void OnPreDestroy()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }

            // Only the two stored timer ids are removed here.
            if (m_timerId1 != 0)
            {
                TimerUtil.RemoveTimeOut(m_timerId1);
            }
            if (m_timerId2 != 0)
            {
                TimerUtil.RemoveTimeOut(m_timerId2);
            }

            // Stops the repeating CountDown started in OnUIResLoaded.
            CancelInvoke("CountDown");
        }
    }
}
