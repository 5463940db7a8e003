/*
 * Runs the tiered first-recharge reward page inside RechargeActivityPanel. Awake subscribes to
 * setting signals and starts SetupUI, which builds one row per CfgRechargeFirst entry, fills each
 * row's rewards for the local player's career, records the grid cell height, removes the UIGrid
 * and then does a first refresh. OnPrizeLevelChanged runs again when the claimed level or
 * accumulated charge setting changes. It reads two server values, sets each row's button to
 * claimed, claimable or recharge prompt, and reorders the rows so unclaimed tiers come first.
 * After the grid is removed, SortItem places the rows by hand from listNode.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Common;
using Database;
using Locale;
using static GameSetting;
using Network;
using Network.Messages;
using PelnoTra;
	public class Recharge7Day : MonoBehaviour
	{
		UILabel m_time;
		UILabel m_recharged;
        /// <summary>
        /// Collects frame time so the countdown label is refreshed about once a second, not every
        /// frame.
        /// </summary>
        float m_timer;
        /// <summary>
        /// Read from the UIGrid just before it is destroyed; SortItem spaces the rows by this
        /// value.
        /// </summary>
        float cellHeight;
		void Awake()
		{
            // Both handlers are removed in OnDestroy.
            Game.Sig.Setting.slot_RecvSettingInfo += OnPrizeLevelChanged;
            Game.Sig.Setting.slot_RecvSettingInfoEX += OnPrizeLevelChangedEx;

			Transform trans = transform.FindChild("Time");
			m_time = trans == null ? null : trans.GetComponent<UILabel>();

			trans = transform.FindChild("Recharged");
			m_recharged = trans == null ? null : trans.GetComponent<UILabel>();

            trans = transform.FindChild("Recharge");
            if (trans) UIEventListener.Get(trans.gameObject).onClick = OnClickRecharge;

			Common.Root.coro.StartCoroutine(SetupUI());
		}

		void OnDestroy()
		{
			Game.Sig.Setting.slot_RecvSettingInfo -= OnPrizeLevelChanged;
            Game.Sig.Setting.slot_RecvSettingInfoEX -= OnPrizeLevelChangedEx;
		}

		void Update()
		{
			m_timer += Time.deltaTime;
			if (m_timer >= 1f)
			{
				m_timer = 0;
				if (m_time) m_time.text = RechargeActivityPanel.remainSec;
			}
		}

		IEnumerator SetupUI()
		{
			Transform trans = transform.FindChild("Desc");
			UILabel lbl = trans == null ? null : trans.GetComponent<UILabel>();
            if (lbl)
            {
                // The notice shows the diamond difference between two fixed config entries, or 0
                // when either one is missing.
                CfgRechargeFirst first = CfgRechargeFirst.Get(3);
                CfgRechargeAccumulation accum = CfgRechargeAccumulation.Get(4);
                int total = accum == null || first == null ? 0 : accum.diamond - first.diamond;
                string text = TextManager.GetText_S(TextDef.recharge_reward__7day_notice);
                text = string.Format(text, total);
                lbl.text = text;
            }

			Transform rewardTrans = transform.FindChild("Rewards/List/Grid");
			UIGrid rewardGrid = rewardTrans == null ? null : rewardTrans.GetComponent<UIGrid>();
			// The grid's first child is the template that extra rows are cloned from.
			Transform prefabTran = rewardTrans == null ? null : rewardTrans.GetChild(0);
			GameObject prefab = prefabTran == null ? null : prefabTran.gameObject;

			if (rewardGrid)
			{
				CfgRechargeFirst[] ids = CfgRechargeFirst.GetAll();
				for (int i = 0; i < ids.Length; ++i)
				{
					GameObject child = null;
					if (i < rewardTrans.childCount)
					{
						child = rewardTrans.GetChild(i).gameObject;
					}
					else
					{
						child = NGUITools.AddChild(rewardTrans.gameObject, prefab);
					}
					// Rows go into listNode in table order, and each row's setup is awaited before
					// the next one starts, so SetupUI can stall while SetupReward1 waits for the
					// player.
					listNode.Add(child.transform);
					yield return Common.Root.coro.StartCoroutine(SetupReward1(child, ids[i]));

					UIScrollView sv = rewardTrans.parent.GetComponent<UIScrollView>();
					rewardGrid.repositionNow = true;
					if (sv) sv.ResetPosition();                    
                 }
                cellHeight = rewardGrid.cellHeight;
				// With the UIGrid gone, only SortItem decides where rows sit, using the cell
				// height saved just above.
				DestroyImmediate(rewardGrid);
			}
			// The first refresh comes only after every row exists, so it sees all of them.
			OnPrizeLevelChanged();
		}

		IEnumerator SetupReward1(GameObject go, CfgRechargeFirst config)
		{
			if (go != null && config != null)
			{
				Transform trans = go.transform.FindChild("Text");
				UILabel lbl = trans == null ? null : trans.GetComponent<UILabel>();
				if (lbl)
				{
					string text = TextManager.GetText_S(TextDef.recharge_reward_need);
                    text = string.Format(text, "[ffff00]" + config.diamond + "[-]");
					lbl.text = text;
				}

				trans = go.transform.FindChild("Get");
                UIEventListener lsnr = (trans == null ? null : UIEventListener.Get(trans.gameObject));
				if (lsnr)
				{
                    lsnr.parameter = config.id;
                    lsnr.onClick = OnClickGet;
					// With isInit true, both the Get button and the Geted mark stay hidden until
					// the first refresh decides the state.
					SetButtonGet(trans, 0, 0, true);
				}

                Scene scene = WorldState.activeScene;
                // Waits for the scene, polling every second, and then for the local player,
                // polling every two seconds, because rewards are filtered by the player's career.
                while (scene == null) 
                {
                    yield return new WaitForSeconds(1f);
                    scene = WorldState.activeScene;
                }

                PelnoTra.LocalPlayer player = scene.GetLocalPlayer();
                while (player == null) 
                {
                    yield return new WaitForSeconds(2f);
                    player = scene.GetLocalPlayer();
                }
                int career = (int)player.GetProp_Career();

				trans = go.transform.FindChild("List/Grid");
				CfgRechargeFirst.Reward[] list = config.reward;
                int nCount = 0;
				if (trans && list != null)
				{
                    for (int i = 0; i < list.Length; i++)
                    {
                        // Entries with carrer 0 show for every career; any other value shows only
                        // for that career.
                        if (list[i].carrer != 0 && list[i].carrer != career) continue;
                        Cfgitem item = null;
                        Cfgequipment equip = null;
                        // Ids below 30000 are looked up as items and the rest as equipment.
                        bool isItem = (list[i].id < 30000);
                        if (isItem)
                        {
                            item = Cfgitem.GetFromDict(list[i].id);
                        }
                        else
                        {
                            equip = Cfgequipment.GetFromDict(list[i].id);
                        }
                        GoodGrid grid = null;
                        // nCount counts the rewards actually shown, so existing cells are reused
                        // in order even when entries are skipped.
                        if (trans.childCount > nCount)
                        {
                            grid = trans.GetChild(nCount).GetComponent<GoodGrid>();
                            if (isItem)
                            {
                                grid.Set(item, list[i].param);
                            }
                            else
                            {
                                grid.Set(equip, list[i].param);
                            }
                            grid.gameObject.name = list[i].id.ToString();
                        }
                        else
                        {
                            if (isItem)
                            {
                                grid = GoodGrid.Create(item, list[i].param);
                            }
                            else
                            {
                                grid = GoodGrid.Create(equip, list[i].param);
                            }
                            grid.gameObject.name = list[i].id.ToString();
                            Transform t = grid.transform;
                            t.parent = trans.transform;
                            t.localPosition = Vector3.zero;
                            t.localRotation = Quaternion.identity;
                            t.localScale = Vector3.one;
                            grid.gameObject.layer = trans.gameObject.layer;
                        }
                        grid.SetEffect(list[i].effect ? "UI/Skin/ItemEffect" : "");
                        UIGrid ui = trans.GetComponent<UIGrid>();
                        if (ui) ui.repositionNow = true;
                        nCount++;
                    }
                    yield return new WaitForEndOfFrame();
				}
			}
		}

        void OnClickGet(GameObject go)
        {
            UIEventListener lsnr = go.GetComponent<UIEventListener>();
            if (lsnr)
            {
                U2GS_RechargeGettingEvent ev = new U2GS_RechargeGettingEvent();
                ev.m_type = 1;
                // The grade sent is the tier id stored on the button's parameter in SetupReward1.
                ev.m_grade = (uint)(int)lsnr.parameter;
                Networker.Instance.SendMessage(ev);
            }
        }

        void OnClickUnGeteable(GameObject go)
        {
            ButtonInformation not = new ButtonInformation();
            not.buttonName = Singleton<TextManager>.Instance.GetTextCancel();

            ButtonInformation confirm = new ButtonInformation();
            confirm.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            // Confirming starts a cash recharge purchase.
            confirm.buttonDelegate = (GameObject o) => { RechargeData.RequstBuy("", TRechargeType.cash,true); };

            string text = TextManager.GetText_S(TextDef.recharge_reward_not_enougth_recharge_confirm);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, confirm, not);
        }

        void OnPrizeLevelChangedEx(GameSettingData.GameSettingType type)
        {
            // Only these two setting types cause a refresh; all others are ignored.
            if (type == GameSettingData.GameSettingType.PlayerVarReadOnly_GetAccChargePrizeLevel ||
                type == GameSettingData.GameSettingType.PlayerVarReadOnly_AccCharge)
            {
                OnPrizeLevelChanged();
                RechargeActivityPanel.RefreshGetAll();
            }
        }

        void OnPrizeLevelChanged()
        {
            uint val25008 = 0;
            uint val25009 = 0;
            Singleton<GameSettingData>.Instance.TryGetServerDataFromDict(25008, out val25008);
            Singleton<GameSettingData>.Instance.TryGetServerDataFromDict(25009, out val25009);
            // Values missing from the dictionary stay 0; level is the upper 16 bits of value
            // 25009, so 0x00030000 gives level 3.
            int level = (int)((val25009 >> 16) & 0xffff);

            if (m_recharged)
            {
                m_recharged.text = "[00ff00]" + val25008.ToString() + "[-]";
            }
           
            Transform rewardTrans = transform.FindChild("Rewards/List/Grid");
            if (rewardTrans)
            {
                for (int i = 0; i < rewardTrans.childCount; i++)
                {
                    Transform trans = rewardTrans.GetChild(i);
                    Transform getTrans = trans.FindChild("Get");
                    // Claimed rows get their reward effects switched off.
                    if (SetButtonGet(getTrans, level, val25008, false))
                    {
                        GoodGrid[] goods = trans.GetComponentsInChildren<GoodGrid>();
                        foreach(GoodGrid g in goods)
                        {
                            g.DisableEffect();
                        }
                    }
                }
            }
            SortItem();
            RechargeActivityPanel root = UIManager.Instance.FindUISceneByType<RechargeActivityPanel>();
            root.UpdateLight(RechargeActivityPanel.TPageType.FirstCharge);
        }

        void SortItem()
        {
            listNode.Sort(CompareInfo);
            for (int i = 0; i < listNode.Count; i++)
            {
                // Row i goes to y = -cellHeight*i, so with a cell height of 120 the third sorted
                // row sits at -240.
                listNode[i].localPosition = new Vector3(0, -cellHeight * i, 0);
            }
            UIPanel pPanel = transform.FindChild("Rewards/List").GetComponent<UIPanel>();
            if (pPanel != null)
            {
                pPanel.SetDirty();
            }
        }
        /// <summary>
        /// The sort key is the tier id stored on the Get button. Rows whose Geted mark is visible
        /// get 9999999 added, so every claimed tier sorts after every unclaimed one, and each group
        /// stays in id order. For example, unclaimed 5 against claimed 2 compares 5 with 10000001.
        /// </summary>
        int CompareInfo(Transform a, Transform b)
        {
            UIEventListener eAGet = a.FindChild("Get").GetComponent<UIEventListener>();
            int aLevel = (eAGet == null ? 0 : (int)eAGet.parameter);
            Transform tAGeted = a.FindChild("Geted");
            if (tAGeted != null && tAGeted.gameObject.activeInHierarchy)
            {
                aLevel = 9999999 + aLevel;
            }

            UIEventListener eBGet = b.FindChild("Get").GetComponent<UIEventListener>();
            int bLevel = (eBGet == null ? 0 : (int)eBGet.parameter);
            Transform tBGeted = b.FindChild("Geted");
            if (tBGeted != null && tBGeted.gameObject.activeInHierarchy)
            {
                bLevel = 9999999 + bLevel;
            }

            return aLevel.CompareTo(bLevel);
        }

        bool SetButtonGet(Transform trans, int level = 0, uint total = 0, bool isInit = true)
        {
            bool isGet = false;
            if (trans)
            {
                UIEventListener lsnr = trans.GetComponent<UIEventListener>();
                int pLevel = lsnr == null ? 0 : (int)lsnr.parameter;
                // A tier counts as claimed once the claimed level reaches its id. During init,
                // both the button and the Geted mark are hidden regardless.
                isGet = (level >= pLevel);
                trans.gameObject.SetActive(!isGet && !isInit);
                Transform tr = trans.parent.FindChild("Geted");
                if (tr)
                {
                    tr.gameObject.SetActive(isGet && !isInit);
                }
                if (!isGet && !isInit)
                {
                    CfgRechargeFirst config = CfgRechargeFirst.Get(pLevel);
                    // Here level is below pLevel, so enable depends only on the config existing
                    // and its diamond cost fitting the total; a cost of 600 with 500 recharged
                    // gives a gray button that opens the recharge prompt.
                    bool enable = config == null ? false : pLevel <= level ? false : (config.diamond <= (long)(ulong)total);
                    if (enable)
                    {
                        lsnr.onClick = OnClickGet;
                    }
                    else
                    {
                        lsnr.onClick = OnClickUnGeteable;
                    }
                    UISprite sprite = trans.GetComponent<UISprite>();
                    if (sprite) sprite.color = enable ? Color.white : Color.gray;

                    UILabel lbl = trans.FindChild("Text").GetComponent<UILabel>();
                    if (lbl) lbl.text = TextManager.GetText_S(enable ? TextDef.recharge_reward_get : TextDef.recharge_reward_to_get);
                }
            }
            return isGet;
        }

        void OnClickRecharge(GameObject go)
        {
            RechargeData.RequstBuy("", TRechargeType.cash,true);
        }

        /// <summary>
        /// Reward rows in the order SortItem last placed them; filled once by SetupUI.
        /// </summary>
        List<Transform> listNode = new List<Transform>();
	}
