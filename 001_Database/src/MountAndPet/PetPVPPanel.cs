/*
 * Drives the pet PvP territory screen. On load it binds widgets, subscribes to Sig.MountAndPet,
 * Sig.PetRoundBattle and Sig.Rank signals, and sends a U2GS_PvpBattleInfo request. The replies to
 * that request come in through those signals and redraw the city map, the capture, point and sack
 * labels, the battle report list and the rank list. Each list keeps a hidden template child named
 * "0" and grows by cloning it, with later rows named by their index so the next redraw can find
 * and reuse them. A collapsible info bar tweens between two heights and refreshes its panels after
 * the move. OnPreDestroy removes each signal handler added on load, so the two methods must stay
 * paired.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Common;
using Database;
using Game;
using Locale;
using Daily;

namespace MountAndPet
{
    public class PetPVPPanel : UIScene
    {
        protected override void OnUIResLoaded()
        {
            // Node "0" is the template for city markers; it is hidden here, and DisplayCityAll
            // finds it by name and reuses it as the first city.
            m_cityList = rootTransform.Find("Map/List");
            m_cityNode = m_cityList.Find("0");
            m_cityNode.gameObject.SetActive(false);

            UIEventListener.Get(rootTransform.Find("DetailPanel/ButtonUpdate").gameObject).onClick += this.OnButtonUpdate;

            // Attached before the request below is sent; each handler is removed again in
            // OnPreDestroy.
            Sig.MountAndPet.slot_NoticeCityList += this.DisplayCityAll;
            Sig.MountAndPet.slot_NoticeCityOne += this.UpdateCityOne;

            Sig.PetRoundBattle.slot_PetBattleSceneQuit += this.PetBattleSceneQuit;

            // The protection value is compared in DisplayCityOne with the time elapsed since a
            // city's CityTime; the refresh value is the cooldown passed to OperateCD when the
            // update button is pressed.
            m_protectTime = (ulong)Cfgglobalsetup.GetInt("petpvp_pro");
            m_updateCD = Cfgglobalsetup.GetFloat("petpvp_refresh");

            // Asks the server for the PvP state; OnButtonUpdate sends the same request again.
            U2GS_PvpBattleInfo msg = new U2GS_PvpBattleInfo();
            Networker.Instance.SendMessage(msg);

            UISprite iconBack = rootTransform.Find("DetailPanel/Bar/MyInfo/PointIcon").GetComponent<UISprite>();
            UIResourPath.SetAllSprite(ResourceType.Item, iconBack, "item_207");

            m_captureNum = rootTransform.Find("DetailPanel/Bar/MyInfo/MyCapture").GetComponent<UILabel>();
            m_captureNum.text = string.Empty;
            m_point = rootTransform.Find("DetailPanel/Bar/MyInfo/Point").GetComponent<UILabel>();
            m_point.text = string.Empty;
            m_sack = rootTransform.Find("DetailPanel/Bar/MyInfo/Number").GetComponent<UILabel>();
            // The label's authored text is kept as the format string for DisplaySack, then cleared
            // until a sack count arrives.
            m_sackStrText = m_sack.text;
            m_sack.text = string.Empty;

            UIEventListener.Get(rootTransform.Find("DetailPanel/Bar/MyInfo/ButtonBuy").gameObject).onClick += this.OnBuy;

            Sig.MountAndPet.slot_NoticeSackNum += this.DisplaySack;

            m_reportList = rootTransform.Find("DetailPanel/Bar/ListBattle/List");
            m_reportNode = m_reportList.Find("0");
            m_reportNode.gameObject.SetActive(false);
            // Report rows are stacked downward starting from this Y.
            m_reportFirstY = m_reportNode.localPosition.y;

            Sig.MountAndPet.slot_NoticeBattleReport += this.DisplayReport;

            m_rankList = rootTransform.Find("DetailPanel/Bar/ListRank/List");
            m_rankNode = m_rankList.Find("0");
            m_rankNode.gameObject.SetActive(false);
            m_rankFirstY = m_reportNode.localPosition.y;

            Sig.Rank.slot_OnRecvRankInfo += this.OnRecvRankInfo;
            // Upper bound on the number of rows DisplayRank draws.
            m_rankMaxCount = Cfgglobalsetup.GetInt("petpvp_rank");

            // Draws whatever rank data RankPanel already holds, so the list is filled before any
            // OnRecvRankInfo arrives.
            DisplayRank(RankPanel.GetDatas(11));

            // The label paths are numbered 1 to 4 while the array is zero-based, hence i - 1.
            for (int i = 1; i <= 4; ++i)
            {
                m_cityTime[i - 1] = rootTransform.Find(string.Format("Time/{0}/Value", i)).GetComponent<UILabel>();
                m_cityTime[i - 1].text = string.Empty;
            }

            m_myInfoBar = rootTransform.Find("DetailPanel/Bar");
            m_back = rootTransform.Find("DetailPanel/Bar").GetComponent<UISprite>();
            // The folded Y and the collider size are saved so OnButtonChange can restore them when
            // the bar collapses.
            m_infoBarDefaultY = m_myInfoBar.localPosition.y;
            m_buttonChange = rootTransform.Find("DetailPanel/Bar/ButtonExpansion").GetComponent<UISprite>();
            m_buttonChangeY = m_buttonChange.transform.localRotation.y;
            m_boxSize = m_myInfoBar.GetComponent<BoxCollider>().size;
            UIEventListener.Get(rootTransform.Find("DetailPanel/Bar/ButtonExpansion").gameObject).onClick += OnButtonChange;
            // A tap on the bar goes to OnScreenClose, which expands a folded bar and folds an
            // expanded one only for taps outside the back sprite.
            UIEventListener.Get(m_myInfoBar.gameObject).onClick += OnScreenClose;
            UIResourPath.SetAllIcon(ResourceType.Item, m_myInfoBar.Find("MyInfo/Icon").GetComponent<UISprite>(), "522");

            MainPrompt.SetPrompt(TMenuType.PetPVE, false);
        }

        protected override void OnPreDestroy()
        {
            Sig.MountAndPet.slot_NoticeCityList -= this.DisplayCityAll;
            Sig.MountAndPet.slot_NoticeCityOne -= this.UpdateCityOne;

            Sig.PetRoundBattle.slot_PetBattleSceneQuit -= this.PetBattleSceneQuit;

            Sig.MountAndPet.slot_NoticeSackNum -= this.DisplaySack;

            Sig.MountAndPet.slot_NoticeBattleReport -= this.DisplayReport;

            Sig.Rank.slot_OnRecvRankInfo -= this.OnRecvRankInfo;

            // Clones are destroyed from the end, and the loop stops above index 1, so the first
            // two children, including the template "0", stay.
            for (int i = m_cityList.childCount - 1; i > 1; --i)
            {
                Destroy(m_cityList.GetChild(i).gameObject);
            }

            // Keeps only child 0, the report template.
            for (int i = m_reportList.childCount - 1; i > 0; --i)
            {
                Destroy(m_reportList.GetChild(i).gameObject);
            }

            // Cancels a SetDirtyPanel call still queued by OnButtonChange.
            CancelInvoke("SetDirtyPanel");
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The map texture loads asynchronously, so the callback can run after the panel is
            // gone. Unity's overloaded this != null check catches that case, and the texture is
            // then unloaded instead of attached.
            TextureLoader.AsyncLoadTexture("Textures/UI/map_territory", (retObject) =>
            {
                Texture2D texture = retObject as Texture2D;
                if (texture != null)
                {
                    if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                    {
                        // Recorded in m_dynaUsedTextures before it is shown on Map/List/Texture.
                        m_dynaUsedTextures.Add(texture);
                        Transform city = rootTransform.FindChild("Map/List/Texture");
                        if (city != null)
                        {
                            UITexture uiTexture = city.GetComponent<UITexture>();
                            if (uiTexture != null)
                                uiTexture.mainTexture = texture;
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref texture);
                    }
                }
            },0);
        }

        private void DisplayCityAll(List<CityInfo> ary)
        {
            // Hides the template first, so an empty list leaves it hidden. Otherwise index 0 finds
            // the template itself by name and reactivates it as the first city.
            m_cityNode.gameObject.SetActive(false);

            int cityIndex = 0;
            for (int i = 0; i < ary.Count; ++i)
            {
                CityInfo info = ary[i];
                // Markers are looked up by their index name, so a later call reuses the clones
                // made by an earlier one instead of adding more.
                Transform cityNode = m_cityList.Find(cityIndex.ToString());
                if (cityNode == null)
                {
                    cityNode = Instantiate(m_cityNode.gameObject).transform;
                    cityNode.name = cityIndex.ToString();
                    cityNode.parent = m_cityList;
                    cityNode.localScale = Vector3.one;
                }
                cityNode.localPosition = info.Postion;
                // Writing the index back into the CityInfo is what lets UpdateCityOne find this
                // marker by name later.
                info.Index = cityIndex;
                cityNode.gameObject.SetActive(true);
                DisplayCityOne(info, cityNode);
                UICustomDataHolder.Get(cityNode.gameObject).data = info;
                // Assigned with = rather than +=, so redraws do not stack click handlers on reused
                // markers.
                UIEventListener.Get(cityNode.gameObject).onClick = OnCitySelected;
                
                // Set inside the loop, so these two labels change only when the list holds at
                // least one city.
                m_captureNum.text = Singleton<PetActivityManager>.Instance.CaptureCityCount.ToString();
                m_point.text = Singleton<PetActivityManager>.Instance.Point.ToString();

                ++cityIndex;
            }

            DisplayIncomeTime();
        }

        /// <summary>
        /// Fills one marker with its icon and level. For a city with a nonzero RoleID it also sets
        /// the owner name, protection badge and HP bar, and shows a flag only when the owner is the
        /// local player.
        /// </summary>
        private void DisplayCityOne(CityInfo info, Transform node)
        {
            UISprite cityIcon = node.GetComponent<UISprite>();
            cityIcon.spriteName = info.Icon;
            cityIcon.MakePixelPerfect();
            node.Find("Level/Value").GetComponent<UILabel>().text = info.Level.ToString();

            node.Find("Other").gameObject.SetActive(info.RoleID != 0);

            if (info.RoleID > 0)
            {
                ulong roleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                var flagNode = node.Find("Other/Flag");
                flagNode.gameObject.SetActive(roleID == info.RoleID);
                flagNode.GetComponent<Animation>().Stop();
                // The protection badge shows while less than m_protectTime has passed since the
                // city's CityTime.
                node.Find("Other/Protect").gameObject.SetActive(GameTime.GetCurServeTime - info.CityTime < m_protectTime);
                node.Find("Other/Name").GetComponent<UILabel>().text = info.RoleName;
                var sprite = node.Find("Other/Slider/Front").GetComponent<UISprite>();
                // The HP bar fill is current over max; for example, CityHp 30 and CityMax 120 give
                // 0.25.
                sprite.fillAmount = (float)info.CityHp / (float)info.CityMax;
            }
        }

        private void UpdateCityOne(CityInfo info)
        {
            // Relies on Index having been set by DisplayCityAll; a city with no matching marker
            // only refreshes the capture count.
            Transform cityNode = m_cityList.Find(info.Index.ToString());
            if (cityNode != null)
            {
                DisplayCityOne(info, cityNode);
            }

            m_captureNum.text = Singleton<PetActivityManager>.Instance.CaptureCityCount.ToString();
        }

        private void OnCitySelected(GameObject go)
        {
            CityInfo info = null;
            if (go != null)
            {
                // Passes the CityInfo that DisplayCityAll stored on the marker to
                // PetPVPBattlePanel.Open.
                info = UICustomDataHolder.Get(go).data as CityInfo;
                if(info != null)
                    PetPVPBattlePanel.Open(info);
            }
        }

        private void OnButtonUpdate(GameObject go)
        { 
            // OpCdHandle gates the refresh with the m_updateCD cooldown; when it returns false, no
            // request is sent.
            if(!OperateCD.OpCdHandle((byte)0, true, m_updateCD))
                return;

            U2GS_PvpBattleInfo msg = new U2GS_PvpBattleInfo();
            Networker.Instance.SendMessage(msg);
        }

        private void PetBattleSceneQuit()
        {
        }

        private void DisplaySack(int sackNum)
        {
            // Applies the format string captured from the label's authored text.
            m_sack.text = string.Format(m_sackStrText, sackNum);
        }


        private void OnBuy(GameObject go)
        {
            // The count picks a row of the petpvp_money table, so each purchase step can have its
            // own cost.
            int count = Singleton<DailyManager>.Instance.GetMapEnterCount(0, 34);

            int[][] moneyAry = Cfgglobalsetup.GetIntArray_2d("petpvp_money");

            if (moneyAry != null)
            {
                // Clamps to the last row: with three rows, a count of 1 uses row 1 and a count of
                // 5 uses row 2.
                int tmpIndex = moneyAry.Length > count ? count : moneyAry.Length - 1;
                int[] costAndNum = moneyAry[tmpIndex];

                // A row must hold exactly two values. The first selects the tip text (2 picks
                // petpvp_buyTip2, anything else petpvp_buyTip1), and the second is the amount
                // shown in it.
                if (costAndNum != null && costAndNum.Length == 2)
                {
                    ButtonInformation confirmButton = new ButtonInformation();
                    confirmButton.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                    confirmButton.buttonFunc = ComfirmBuyHandle;

                    ButtonInformation cancelButton = new ButtonInformation();
                    cancelButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                    cancelButton.buttonFunc = null;

                    string tip = string.Format(costAndNum[0] == 2 ? TextManager.GetText_S(TextDef.petpvp_buyTip2) : TextManager.GetText_S(TextDef.petpvp_buyTip1), costAndNum[1]);

                    // Only the confirm button acts, by sending U2GS_BuyReel; cancel has no
                    // handler.
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, tip, confirmButton, cancelButton);
                }
            }
        }

        private void ComfirmBuyHandle()
        {
            U2GS_BuyReel msg = new U2GS_BuyReel();
            Networker.Instance.SendMessage(msg);
        }

        private void DisplayReport(List<PvpBattleReportInfo> ary)
        {
            // Rows are laid out top-down from the template's Y, each placed below the previous one
            // by that label's height.
            float curY = m_reportFirstY;
            m_reportNode.gameObject.SetActive(false);

            int reportIndex = 0;
            for (int i = 0; i < ary.Count; ++i)
            {
                PvpBattleReportInfo info = ary[i];
                CityInfo cityInfo = Singleton<PetActivityManager>.Instance.GetCityInfoByID(info.m_cityID);
                // Reports whose city ID PetActivityManager does not know are skipped and do not
                // use up a row index.
                if (cityInfo != null)
                {
                    Transform node = m_reportList.Find(reportIndex.ToString());
                    if (node == null)
                    {
                        node = Instantiate(m_reportNode.gameObject).transform;
                        node.name = reportIndex.ToString();
                        node.parent = m_reportList;
                        node.localScale = Vector3.one;
                    }
                    node.localPosition = new Vector3(m_reportNode.localPosition.x, curY, 0f);
                    node.gameObject.SetActive(true);

                    System.DateTime time = GameTime.GetYouWantTime(info.m_time);
                    // Shows month, day, hour and minute through the petPVPTimeFormat text.
                    string timeStr = string.Format(TextManager.GetText_S(TextDef.petPVPTimeFormat), time.Month, time.Day, time.Hour, time.Minute);

                    UILabel reportLabel = node.GetComponent<UILabel>();
                    switch(info.m_type)
                    {
                        // Types 1 and 6 share the petPVPReport1 text; an unknown type gives an
                        // empty label that still takes a row.
                        case 1:
                            reportLabel.text = string.Format(TextManager.GetText_S(TextDef.petPVPReport1), timeStr, cityInfo.Name, cityInfo.Level);
                            break;
                        case 2:
                            string rewardStr = string.Empty;
                            CityInfo curCityInfo = Singleton<PetActivityManager>.Instance.GetCityInfoByID(info.m_cityID);
                            if (curCityInfo != null)
                            {
                                // Reward IDs below 14 are named as wealth types and higher IDs are
                                // looked up as items; an ID with no item leaves the name empty.
                                if (curCityInfo.RewardOne.ID < 14)
                                {
                                    rewardStr = RoleDefine.GetNameOfWealthyType(curCityInfo.RewardOne.ID);
                                }
                                else
                                {
                                    Cfgitem item = Cfgitem.GetFromDict(curCityInfo.RewardOne.ID);
                                    if (item != null)
                                    {
                                        rewardStr = item.name;
                                    }
                                }
                            }
                            reportLabel.text = string.Format(TextManager.GetText_S(TextDef.petPVPReport2), timeStr, cityInfo.Name, cityInfo.Level, rewardStr);
                            break;
                        case 3:
                            reportLabel.text = string.Format(TextManager.GetText_S(TextDef.petPVPReport3), timeStr, info.m_roleName, cityInfo.Name, cityInfo.Level);
                            break;
                        case 4:
                            reportLabel.text = string.Format(TextManager.GetText_S(TextDef.petPVPReport4), timeStr, cityInfo.Name, cityInfo.Level);
                            break;
                        case 5:
                            reportLabel.text = string.Format(TextManager.GetText_S(TextDef.petPVPReport5), timeStr, info.m_roleName, cityInfo.Name, cityInfo.Level);
                            break;
                        case 6:
                            reportLabel.text = string.Format(TextManager.GetText_S(TextDef.petPVPReport1), timeStr, cityInfo.Name, cityInfo.Level);
                            break;
                        default :
                            reportLabel.text = string.Empty;
                            break;
                    }
                    // Adds 10 as spacing before the next row moves down by the height, so a
                    // 40-high label makes the next row start 50 lower.
                    reportLabel.height += 10;

                    curY -= reportLabel.height;

                    ++reportIndex;
                }
            }

            // Removes rows left over from a longer earlier list but never index 0, so the template
            // survives even when no report is shown.
            for (int i = m_reportList.childCount - 1, iMax = System.Math.Max(reportIndex, 1); i >= iMax; --i)
            {
                Destroy(m_reportList.GetChild(i).gameObject);
            }

            // Scrolls the list back to its start after the rows change.
            m_reportList.GetComponent<UIScrollView>().ResetPosition();
        }

        private void DisplayRank(List<Network.Messages.RankInfo> ary)
        {
            // A null list leaves the current rows untouched.
            if (ary == null)
                return;
            m_rankNode.gameObject.SetActive(false);

            int rankIndex = 0;
            BoxCollider col = m_rankNode.GetComponent<BoxCollider>();
            // Shows at most m_rankMaxCount entries, each at a fixed step equal to the template
            // collider's height; with a first Y of 100 and a height of 40, rows sit at 100, 60 and
            // 20.
            for (int i = 0; i < ary.Count && i < m_rankMaxCount; ++i)
            {
                Network.Messages.RankInfo info = ary[i];
                Transform node = m_rankList.Find(rankIndex.ToString());
                if (node == null)
                {
                    node = Instantiate(m_rankNode.gameObject).transform;
                    node.name = rankIndex.ToString();
                    node.parent = m_rankList;
                    node.localScale = Vector3.one;
                }
                node.localPosition = new Vector3(0f, m_rankFirstY - (rankIndex * col.size.y), 0f);
                node.gameObject.SetActive(true);
                UILabel rank = node.Find("Rank").GetComponent<UILabel>();
                UILabel roleName = node.Find("Name").GetComponent<UILabel>();
                UILabel value = node.Find("Value").GetComponent<UILabel>();

                rank.text = info.m_rankSort.ToString();
                roleName.text = info.m_name;
                value.text = info.m_rankValue1.ToString();

                ++rankIndex;
            }

            // Same trimming as the report list: extra clones go and index 0 stays.
            for (int i = m_rankList.childCount - 1, iMax = System.Math.Max(rankIndex, 1); i >= iMax; --i)
            {
                Destroy(m_rankList.GetChild(i).gameObject);
            }
        }

        private void OnRecvRankInfo(byte type)
        {
            // The rank type in the signal is ignored; every notification redraws from RankPanel's
            // cached data.
            DisplayRank(RankPanel.GetDatas(11));
        }

        private void OnButtonChange(GameObject go)
        {
            // When expanded, the bar moves to m_infoBarDestY over 0.2 s and its collider grows to
            // 1200 by 2000, so a tap almost anywhere reaches OnScreenClose. Collapsing restores
            // the saved Y and size.
            m_isExpand = !m_isExpand;
            TweenPosition.Begin(m_myInfoBar.gameObject, 0.2f, new Vector3(m_myInfoBar.localPosition.x, m_isExpand ? m_infoBarDestY : m_infoBarDefaultY, 0f)).style = UITweener.Style.Once;
            m_myInfoBar.GetComponent<BoxCollider>().size = m_isExpand ? new Vector3(1200f, 2000f, 0f) : m_boxSize;
            m_buttonChange.transform.localRotation = new Quaternion(0f, 0f, m_isExpand ? 0 : -180f, 0f);

            // The panels are refreshed 0.5 s after expanding, after the 0.2 s tween ends.
            // Cancelling first keeps a single pending call when the button is pressed repeatedly.
            if (m_isExpand)
            {
                CancelInvoke("SetDirtyPanel");
                Invoke("SetDirtyPanel", 0.5f);
            }
        }

        /// <summary>
        /// Forces the bar's parent panel and both list panels to rebuild after the move, then
        /// resets the rank scroll view.
        /// </summary>
        private void SetDirtyPanel()
        {
            var panel = m_myInfoBar.parent.GetComponent<UIPanel>();
            panel.Invalidate(true);
            panel.SetDirty();
            panel.Refresh();

            var reportPanel = m_reportList.GetComponent<UIPanel>();
            reportPanel.Invalidate(true);
            reportPanel.SetDirty();
            reportPanel.Refresh();

            var rankPanel = m_rankList.GetComponent<UIPanel>();
            rankPanel.Invalidate(true);
            rankPanel.SetDirty();
            rankPanel.Refresh();

            m_rankList.GetComponent<UIScrollView>().ResetPosition();
        }

        private void OnScreenClose(GameObject go)
        {
            if (m_isExpand)
            {
                // Turns the touch into an offset from the back sprite's centre in screen pixels,
                // then scales it to UI units so it can be compared with the sprite size.
                Vector3 mousePos = UICamera.currentTouch.pos;
                mousePos -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(m_back.transform.position);
                mousePos *= UIRoot.GetPixelSizeAdjustment(rootGameObject);
                // A tap lies outside when it is beyond half the width or height; with width 800,
                // an x offset of 450 gives 900 > 800 and the bar folds.
                if (System.Math.Abs(mousePos.x) * 2f > m_back.width ||
                    System.Math.Abs(mousePos.y) * 2f > m_back.height)
                    OnButtonChange(null);
            }
            else
            {
                // A tap on the folded bar expands it.
                OnButtonChange(null);
            }
        }

        private void DisplayIncomeTime()
        {
            // Each IncomeTime entry fills one of the four time labels, so the list must hold no
            // more than four entries.
            var timeAry = Singleton<PetActivityManager>.Instance.IncomeTime;
            for (int i = 0, imax = timeAry.Length; i < imax; ++i)
            {
                m_cityTime[i].text = GetIncomeTimeStr((uint)timeAry[i]);
            }
        }

        /// <summary>
        /// Returns the next time, as HH:MM, at which a reward interval of `during` seconds falls
        /// after now. Times are seconds of the day; an endTime of one day or more means the window
        /// crosses midnight, so a current time before the start moves into the second day too.
        /// </summary>
        static public string GetIncomeTimeStr(uint during)
        {
            // For an unsigned value this only catches zero, which would otherwise keep the loop
            // below from advancing past the current time.
            if (during <= 0)
                return string.Empty;

            uint startTime = Singleton<PetActivityManager>.Instance.PVPStartTime;
            uint endTime = Singleton<PetActivityManager>.Instance.PVPEndTime;
            
            System.DateTime serverTime = GameTime.beginAt.AddSeconds(GameTime.GetCurTime);
            // Seconds since midnight at minute precision; the seconds of the current minute are
            // dropped.
            uint curTime = (uint)(serverTime.Hour * 60 * 60 + serverTime.Minute * 60);
            // Example: start 72000 (20:00), end 93600 (02:00 next day) and now 01:00 = 3600. Now
            // is before the start, so it becomes 90000 and is compared on the same extended scale.
            if(endTime / 86400 > 0 && curTime < startTime)
                curTime += 24 * 60 * 60;

            // Steps from the start in whole intervals to the first one strictly after now; with
            // start 36000, during 7200 and now 41400 (11:30), it stops at 43200.
            uint time = startTime;
            do
            {
                time += during;
            }
            while(time <= curTime);

            // Past the window end, the first slot after the start is shown instead; with end
            // 79200, now 82800 would reach 86400, so 43200 is used.
            if (time > endTime)
                time = startTime + during;

            // Wraps into one day and splits into hours and minutes, so 93600 prints as 02:00.
            time %= 86400;
            uint hour = time / 3600;
            time %= 3600;
            return string.Format("{0:D2}:{1:D2}", hour, time / 60);
        }


        private Transform m_cityList;
        private Transform m_cityNode;
        private GameObject m_citySelected;

        /// <summary>
        /// Protection length from petpvp_pro, compared with the time since a city's CityTime.
        /// </summary>
        private ulong m_protectTime;

        private float m_updateCD;

        private UILabel m_captureNum;
        private UILabel m_point;
        private UILabel m_sack;

        /// <summary>
        /// Format string taken from the sack label's authored text.
        /// </summary>
        private string m_sackStrText = string.Empty;

        private Transform m_reportList;
        private Transform m_reportNode;

        private float m_reportFirstY;

        private Transform m_rankList;
        private Transform m_rankNode;
        private float m_rankFirstY;
        private int m_rankMaxCount;

        /// <summary>
        /// One label per income time slot, filled by DisplayIncomeTime.
        /// </summary>
        private UILabel[] m_cityTime = new UILabel[4];

        private UISprite m_buttonChange;
        private Transform m_myInfoBar;
        private UISprite m_back;
        
        private float m_infoBarDefaultY;
        /// <summary>
        /// The Y the info bar moves to when expanded.
        /// </summary>
        private float m_infoBarDestY = 15f;

        private float m_buttonChangeY;

        /// <summary>
        /// Collider size of the folded bar, restored when it collapses.
        /// </summary>
        private Vector3 m_boxSize = Vector3.zero;

        /// <summary>
        /// True while the info bar is expanded; only OnButtonChange toggles it.
        /// </summary>
        private bool m_isExpand;
    }
}
