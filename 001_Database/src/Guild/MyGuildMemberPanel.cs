/*
 * Shows the player's own guild: a header of guild stats, a paged and scrollable list of members,
 * and tabs for wish and donate sub-panels. Open stores the starting tab in a static index.
 * OnUIResLoaded then caches widgets, wires the click handlers, clears the member list in
 * GuildManager and sends requests for page 1 of the members and for the join-request list. The
 * public UpdateUI rebuilds the member rows from GuildManager.listGuildMemberInfo, and dragging the
 * list upward asks for further pages. Picking a row opens a menu whose promote, demote and kick
 * buttons depend on the gap between the local player's guild rank and the member's; each action
 * asks for confirmation and then sends a message. Head-picture and red-point subscriptions are
 * added at load and removed in OnPreDestroy.
 */
using Common;
using Database;
using Friends;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using PelroTo;
using UnityEngine;

namespace Guild
{
    /// <summary>
    /// UI scene for the own-guild member screen. Most of what it shows is read from the
    /// GuildManager singleton each time; the panel itself keeps only the selection, the cooldowns
    /// and the cached widgets.
    /// </summary>
    public class MyGuildMemberPanel : UIScene
    {
        /// <summary>
        /// The button-type list is created here, before resources load, so ShowMemberMenu and
        /// MemberMenuBtnHandler always have a list to clear and index.
        /// </summary>
        public MyGuildMemberPanel()
        {
            this.listCurrMemberBtnType = new List<MemberMenuBtnType>();
        }

        /// <summary>
        /// The index is stored before the scene is looked up or opened, so code that reads
        /// openindex during loading sees the new value: 1 starts on the member tab, 2 starts on the
        /// wish tab and also sends a supplication request. An existing instance is only
        /// reactivated, not reopened.
        /// </summary>
        public static MyGuildMemberPanel Open(int index = 1)
        {
            MyGuildMemberPanel.openindex = index;
            MyGuildMemberPanel member = UIManager.Instance.FindUISceneByType<MyGuildMemberPanel>(false);
            if (member == null)
            {
                member = UIManager.Instance.OpenScene<MyGuildMemberPanel>(@"UI/Panel/Guild/MyGuildMemberPanel", false, true);
            }
            else
            {
                member.gameObject.SetActive(true);
            }
            return member;
        }

        /// <summary>
        /// Does nothing when no instance of the panel is found.
        /// </summary>
        public static void Close()
        {
            MyGuildMemberPanel scene = UIManager.Instance.FindUISceneByType<MyGuildMemberPanel>(false);
            if (scene != null)
            {
                UIManager.Instance.CloseScene(scene, true);
            }
        }

        /// <summary>
        /// Each widget is found by its path in the prefab hierarchy. If a path does not match, Find
        /// returns null and the chained GetComponent or gameObject call throws. The order matters:
        /// the widgets and handlers are set up first, then the member list is cleared and
        /// requested, and only after that are the UI, the toggles and the red points refreshed.
        /// </summary>
        protected override void OnUIResLoaded()
        {
            this.spIcon = base.rootTransform.Find("Top/SpLogo").GetComponent<UISprite>();
            this.lblName = base.rootTransform.Find("Top/LblName").GetComponent<UILabel>();
            this.lblLv = base.rootTransform.Find("Top/LblLV").GetComponent<UILabel>();
            this.lblMoney = base.rootTransform.Find("Top/LblMoney").GetComponent<UILabel>();
            this.lblLiveness = base.rootTransform.Find("Top/LblLiveness").GetComponent<UILabel>();
            this.lblNum = base.rootTransform.Find("Top/LblNum").GetComponent<UILabel>();
            this.lblDesc = base.rootTransform.Find("Top/LblDesc").GetComponent<UILabel>();
            this.transListRoot = base.rootTransform.Find("List/List/grid");
            this.lblBtnExit = base.rootTransform.Find("btnGrid/BtnExit/Label").GetComponent<UILabel>();
            this.goBtnExit = base.rootTransform.Find("btnGrid/BtnExit").gameObject;
            this.goBtnApplyList = base.rootTransform.Find("btnGrid/BtnApplyList").gameObject;
            this.goBtnApplyListPrompt = base.rootTransform.Find("btnGrid/BtnApplyList/SpPrompt");
            this.goMemberMenu = base.rootTransform.Find("List/MemberMenu").gameObject;
            this.goMemberMenu.SetActive(false);
            this.listMemberMenuBtn = new List<GameObject>();
            this.listMemberMenuBtnLabel = new List<UILabel>();
            this.gradeBtn = base.rootTransform.Find("btnGrid/BtnUpgrade").gameObject;
            this.upgradeRedpoint = base.rootTransform.Find("btnGrid/BtnUpgrade/SpPrompt");
            this.territoryBtn = base.rootTransform.Find("btnGrid/BtnTerritory").gameObject;
            this.btnGrid = base.rootTransform.Find("btnGrid").GetComponent<UIGrid>();
            this.XieRenBtn = base.rootTransform.Find("btnGrid/BtnXieRen").gameObject;
            this.wishPanelObj = base.rootTransform.Find("wishPanel").gameObject;
            this.wishBtn = base.rootTransform.Find("SwitchButton/wish").gameObject;
            this.memberBtn = base.rootTransform.Find("SwitchButton/member").gameObject;
            // Throttles the wish tab. requestWishCD holds the Time.time of the last request and
            // stays nonzero until OnUpdate clears it 2 seconds later, so clicks in between send
            // nothing.
            UIEventListener.Get(this.wishBtn).onClick = delegate (GameObject o) {
                if (this.requestWishCD > 0f)
                {
                    return;
                }
                this.requestWishCD = Time.time;
                Singleton<GuildManager>.Instance.RequestSupplication();
            };
            // Opening on the wish tab requests the supplication data right away. This call does
            // not start the click cooldown.
            if (MyGuildMemberPanel.openindex == 2)
            {
                Singleton<GuildManager>.Instance.RequestSupplication();
            }
            this.wishRedPoint = base.rootTransform.Find("SwitchButton/wish/point");
            this.wishBtnRedPoint = base.rootTransform.Find("wishPanel/wishBtn/point");
            this.donatePanelObj = base.rootTransform.Find("donatePanel").gameObject;
            this.donateBtn = base.rootTransform.Find("SwitchButton/donate").gameObject;
            UIEventListener.Get(this.donateBtn).onClick = delegate (GameObject o) {
                if (this.requestDonateCD > 0f)
                {
                    return;
                }
                this.requestDonateCD = Time.time;
                Singleton<GuildManager>.Instance.GuildLoopTask_OpenUI_Request();
            };
            // Sets up Btn1 and Btn2. Each listener's parameter is its zero-based slot (0 or 1),
            // which MemberMenuBtnHandler uses as an index into listCurrMemberBtnType.
            for (int i = 1; i <= 2; i++)
            {
                this.listMemberMenuBtn.Add(base.rootTransform.Find("List/MemberMenu/Btn" + i).gameObject);
                this.listMemberMenuBtnLabel.Add(this.listMemberMenuBtn[i - 1].transform.FindChild("Label").GetComponent<UILabel>());
                UIEventListener listener = UIEventListener.Get(this.listMemberMenuBtn[i - 1]);
                listener.onClick = new UIEventListener.VoidDelegate(this.MemberMenuBtnHandler);
                listener.parameter = i - 1;
            }
            // Btn3, the kick button, is handled apart from the two slots. ShowMemberMenu sets its
            // visibility directly instead of going through listCurrMemberBtnType.
            this.outBtn = base.rootTransform.Find("List/MemberMenu/Btn3").gameObject;
            UIEventListener.Get(this.outBtn).onClick = new UIEventListener.VoidDelegate(this.ClickOutBtn);
            // The scroll view sits on the parent of the grid. Its drag-finished event drives the
            // paging in OnDragFinished.
            this.scrollView = this.transListRoot.parent.GetComponent<UIScrollView>();
            this.scrollView.onDragFinished = new UIScrollView.OnDragNotification(this.OnDragFinished);
            // Only a player whose guild title is 9, which GetGuildTitle names the patriarch, can
            // open the notice editor by clicking the description.
            UIEventListener.Get(base.rootTransform.Find("Top/LblDesc").gameObject).onClick = delegate (GameObject _go) {
                if (Singleton<GuildManager>.Instance.guildTitle == 9)
                {
                    ChangeGuildNoticePanel.Open();
                }
            };
            UIEventListener.Get(this.goBtnExit).onClick = new UIEventListener.VoidDelegate(this.OnBtnExitClick);
            // The member menu is hidden first so it is not left open behind the apply panel.
            UIEventListener.Get(this.goBtnApplyList).onClick = delegate (GameObject _go) {
                this.goMemberMenu.SetActive(false);
                MyGuildApplyPanel.Open();
            };
            UIEventListener.Get(base.rootTransform.Find("BtnReturn").gameObject).onClick = delegate (GameObject _go) {
                UIManager.Instance.CloseScene(this, true);
            };
            UIEventListener.Get(base.rootTransform.Find("Static/ButtonClose").gameObject).onClick = delegate (GameObject _go) {
                UIManager.Instance.CloseScene(this, true);
            };
            UIEventListener.Get(base.rootTransform.Find("List/MemberMenu/SpMenuBg").gameObject).onClick = delegate (GameObject _go) {
                this.goMemberMenu.SetActive(false);
            };
            UIEventListener.Get(this.gradeBtn).onClick = new UIEventListener.VoidDelegate(this.ClickUpgradeBtn);
            // The cached list is emptied before page 1 is requested, so the UpdateUI call below
            // shows no stale members and hides every existing row.
            Singleton<GuildManager>.Instance.listGuildMemberInfo.Clear();
            U2GS_RequestLookMemberList list = new U2GS_RequestLookMemberList();
            list.m_requestPageNumber = 1;
            Networker.Instance.SendMessage(list);

            var reqJoinGuildList = new U2GS_RequestJoinGuildList();
            Networker.Instance.SendMessage(reqJoinGuildList);

            // This subscription must be matched by the removal in OnPreDestroy.
            Singleton<RoleHeadPicManager>.Instance.onPicDownload += new RoleHeadPicManager.OnPicDownload(this.OnPicDownloadHandler);
            this.SetButtonState();
            // Passing 0 as the id means no row is forced open, and false keeps the menu state as
            // it is.
            this.UpdateUI(0UL, false);
            this.SetOpenIndex();

            // Registers for three red-point types, then refreshes each one once so the current
            // state shows before any change event arrives.
            Singleton<RedPointManager>.Instance.AddRedPointUpdateUI(UpdateRedPoint, new RedPointType[] { RedPointType.Guild, RedPointType.GuildPray, RedPointType.GuildUpgrade });
            UpdateRedPoint(RedPointType.Guild);
            UpdateRedPoint(RedPointType.GuildUpgrade);
            UpdateRedPoint(RedPointType.GuildPray);
        }

        /// <summary>
        /// Sets only the startsActive flag of the two tab toggles. Any index other than 1 or 2,
        /// such as the 0 that OnPreDestroy stores, leaves both toggles unchanged.
        /// </summary>
        private void SetOpenIndex()
        {
            switch (MyGuildMemberPanel.openindex)
            {
                case 1:
                    this.memberBtn.GetComponent<UIToggle>().startsActive = true;
                    this.wishBtn.GetComponent<UIToggle>().startsActive = false;
                    break;
                case 2:
                    this.memberBtn.GetComponent<UIToggle>().startsActive = false;
                    this.wishBtn.GetComponent<UIToggle>().startsActive = true;
                    break;
            }
        }

        /// <summary>
        /// Red points are shown or hidden by scaling them to one or zero instead of toggling
        /// active. The pray state is copied to both the wish tab and the button inside the wish
        /// panel.
        /// </summary>
        private void UpdateRedPoint(RedPointType type)
        {
            switch (type)
            {
                case RedPointType.Guild:
                    this.goBtnApplyListPrompt.localScale = Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Guild)
                        ? Vector3.one
                        : Vector3.zero;
                    break;
                case RedPointType.GuildUpgrade:
                    this.upgradeRedpoint.localScale = Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.GuildUpgrade)
                        ? Vector3.one
                        : Vector3.zero;
                    break;
                case RedPointType.GuildPray:
                    this.wishBtnRedPoint.localScale = this.wishRedPoint.localScale = Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.GuildPray)
                        ? Vector3.one
                        : Vector3.zero;
                    break;
            }
        }

        /// <summary>
        /// Clears each cooldown on the first frame at least 2 seconds after its click. For example,
        /// a wish request at Time.time 100.0 is cleared on the first frame at or after 102.0, and
        /// until then further clicks are ignored.
        /// </summary>
        public override void OnUpdate()
        {
            if (this.requestWishCD != 0f)
            {
                if ((Time.time - this.requestWishCD) >= 2f)
                {
                    this.requestWishCD = 0f;
                }
            }
            if (this.requestDonateCD != 0f)
            {
                if ((Time.time - this.requestDonateCD) >= 2f)
                {
                    this.requestDonateCD = 0f;
                }
            }
        }

        /// <summary>
        /// The first call adds the GuildWishPanel component to wishPanelObj. Later calls refresh
        /// that existing component instead of adding another one.
        /// </summary>
        public void SetWishPanel()
        {
            if (this.wishPanel == null)
            {
                this.wishPanel = this.wishPanelObj.AddComponent<GuildWishPanel>();
            }
            else
            {
                this.wishPanel.UpdateUI();
            }
        }

        /// <summary>
        /// Follows the same pattern as SetWishPanel: the component is added on the first call and
        /// refreshed on every call after that.
        /// </summary>
        public void SetDonatePanel()
        {
            if (this.donatePanel == null)
            {
                this.donatePanel = this.donatePanelObj.AddComponent<GuildDonatePanel>();
            }
            else
            {
                this.donatePanel.UpdateUI();
            }
        }

        /// <summary>
        /// The upgrade button shows only for guild levels 9 or 3, the patriarch and
        /// second-patriarch titles in GetGuildTitle, and only while the guild level is below
        /// Cfgguild.rowCount. For example, with 10 rows a level-9 guild shows the button and a
        /// level-10 guild hides it.
        /// </summary>
        private void SetButtonState()
        {
            this.gradeBtn.SetActive((((Singleton<GuildManager>.Instance.selfGuildLevel == 9) || (Singleton<GuildManager>.Instance.selfGuildLevel == 3)) && (Singleton<GuildManager>.Instance.guildLevel < Cfgguild.rowCount)));
        }

        /// <summary>
        /// Reads the Cfgguild row for the current guild level. A missing row shows the max-level
        /// prompt. Otherwise the confirmation text is filled with the required liveness, the
        /// required resource and the next level, in that order. Confirming sends U2GS_Upgrade with
        /// the guild id, and the cancel button has no handler.
        /// </summary>
        private void ClickUpgradeBtn(GameObject obj)
        {
            int guildLevel = Singleton<GuildManager>.Instance.guildLevel;
            Cfgguild mcfg = Cfgguild.Get(guildLevel);
            if (mcfg == null)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guild_level_max), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            int needLiveness = mcfg.need_liv;
            int needResource = mcfg.need_res;
            ButtonInformation confirmButton = new ButtonInformation {
                buttonName = TextManager.GetText_S(TextDef.C_4),
                buttonDelegate = delegate (GameObject go) {
                    U2GS_Upgrade upgrade = new U2GS_Upgrade {
                        m_guildID = Singleton<GuildManager>.Instance.guildID
                    };
                    Networker.Instance.SendMessage(upgrade);
                }
            };
            ButtonInformation cancelButton = new ButtonInformation {
                buttonName = TextManager.GetText_S(TextDef.D_4)
            };
            string text = string.Format(TextManager.GetText_S(TextDef.guild_level_up), needLiveness, needResource, guildLevel + 1);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, confirmButton, cancelButton, 0, MsgPriority.Low, true, true);
        }

        /// <summary>
        /// Any earlier effect started by this panel is unloaded before a new one plays, so at most
        /// one is active at a time, and vfxID always holds the latest one.
        /// </summary>
        public void ShowImproveVfx()
        {
            if (this.vfxID != 0)
            {
                Singleton<VFXManager>.Instance.Unload(this.vfxID);
            }
            this.vfxID = Singleton<VFXManager>.Instance.PlayAt("ui/vfx_25_82", new Vector3(0.3f, 0f, 0f), LayerUtils.UITop, null, 1f, 0.4f, false, true);
        }

        /// <summary>
        /// Row i shows listGuildMemberInfo[i]. Rows come from GetListChild, which reuses or clones
        /// them, and rows past the end of the list are hidden. A nonzero updateID opens the menu on
        /// that member's row, and kickPlayer hides the menu.
        /// </summary>
        public void UpdateUI(ulong updateID = 0, bool kickPlayer = false)
        {
            UpdateTopUI();
            GuildManager manager = Singleton<GuildManager>.Instance;
            // currMemberId of 0 means nothing is selected yet, so the first member becomes the
            // default.
            if (this.currMemberId == 0 && manager.listGuildMemberInfo.Count > 0)
            {
                this.currMemberId = manager.listGuildMemberInfo[0].m_roleID;
            }
            for (int i = 0; i < manager.listGuildMemberInfo.Count; i++)
            {
                Transform listChild = this.GetListChild(i);
                UIEventListener listener = UIEventListener.Get(listChild.gameObject);
                // The row's listener parameter carries the member's role id, which OnClickItem and
                // OnPicDownloadHandler read back.
                listener.onClick = new UIEventListener.VoidDelegate(this.OnClickItem);
                listener.parameter = manager.listGuildMemberInfo[i].m_roleID;
                listChild.gameObject.SetActive(true);
                // Opens the menu on the row matching updateID, or on the selected row when
                // GuildManager has isChangeLeader set. The flag is cleared after its first use so
                // only one row acts on it. ShowMemberMenu toggles, so if this row is already the
                // clicked item the menu closes instead.
                if (((updateID != 0) && (updateID == manager.listGuildMemberInfo[i].m_roleID)) || ((manager.listGuildMemberInfo[i].m_roleID == this.currMemberId) && manager.isChangeLeader))
                {
                    this.OnClickItem(listChild.gameObject);
                    if (manager.isChangeLeader)
                    {
                        manager.isChangeLeader = false;
                    }
                }
                // This check runs inside the loop, so it has an effect only when the list has at
                // least one member.
                if (kickPlayer)
                {
                    this.goMemberMenu.SetActive(false);
                }
                listChild.Find("Lbl1").GetComponent<UILabel>().text = GetGuildTitle(manager.listGuildMemberInfo[i].m_roleGuildLevel);
                listChild.Find("Lbl2").GetComponent<UILabel>().text = manager.listGuildMemberInfo[i].m_roleName;
                listChild.Find("Lbl5").GetComponent<UILabel>().text = manager.listGuildMemberInfo[i].m_combatNum.ToString();
                listChild.Find("Lbl6").GetComponent<UILabel>().text = manager.listGuildMemberInfo[i].m_liveness.ToString();
                listChild.Find("Lbl7").GetComponent<UILabel>().text = this.GetStrOffline(manager.listGuildMemberInfo[i].m_offlineTime, manager.listGuildMemberInfo[i].m_roleCode);
                listChild.Find("Head/lv").GetComponent<UILabel>().text = manager.listGuildMemberInfo[i].m_playerLevel.ToString();
                UIEventListener headListener = UIEventListener.Get(listChild.Find("Head/bg").gameObject);
                headListener.parameter = manager.listGuildMemberInfo[i].m_roleID;
                headListener.onClick = new UIEventListener.VoidDelegate(this.ClickHead);
                // InitHead sets the class-based icon and switches to a downloaded head picture
                // when one is cached.
                this.InitHead((int)manager.listGuildMemberInfo[i].m_race, (int)manager.listGuildMemberInfo[i].m_sex, (int)manager.listGuildMemberInfo[i].m_career, (int)manager.listGuildMemberInfo[i].m_head, manager.listGuildMemberInfo[i].m_roleID, listChild.Find("Head/Sprite").GetComponent<UISprite>(), listChild.Find("Head/HeadTexture").GetComponent<UITexture>());
            }
            // Extra rows are only hidden, never destroyed, so the pool of rows only grows.
            for (int j = manager.listGuildMemberInfo.Count; j < this.transListRoot.childCount; j++)
            {
                this.transListRoot.GetChild(j).gameObject.SetActive(false);
            }
            // The exit button reads "dismiss" for title 9 and "quit" for everyone else, which
            // matches the two branches in OnBtnExitClick. The apply-list button shows for titles 3
            // and above.
            int guildTitle = manager.guildTitle;
            this.lblBtnExit.text = (guildTitle == 9) ? TextManager.GetText_S(TextDef.guild_lobby_dismiss) : TextManager.GetText_S(TextDef.guild_lobby_quit);
            this.goBtnApplyList.SetActive((guildTitle >= 3));
        }

        /// <summary>
        /// The head's parameter is the member's role id. Clicking your own head does nothing; any
        /// other head sends a look-up request through FriendsManager.
        /// </summary>
        private void ClickHead(GameObject obj)
        {
            ulong parameter = (ulong)UIEventListener.Get(obj).parameter;
            if (parameter != PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
            {
                Singleton<FriendsManager>.Instance.ReqestFriendForLook(parameter);
            }
        }

        /// <summary>
        /// A nonzero code means the member is online. Otherwise t is in seconds, sorted with strict
        /// comparisons and cut down by integer division. For example, 90000 gives 1 day, exactly
        /// 86400 gives 24 hours, 3700 gives 1 hour, and 60 stays 60 seconds.
        /// </summary>
        private string GetStrOffline(ulong t, ulong code)
        {
            if (code != 0UL)
            {
                return TextManager.GetText_S(TextDef.guild_lobby_online);
            }
            if (t > 86400UL)
            {
                return (((int)(t / 86400UL)) + TextManager.GetText_S(TextDef.guild_lobby_days));
            }
            if (t > 3600UL)
            {
                return (((int)(t / 3600UL)) + TextManager.GetText_S(TextDef.guild_lobby_hours));
            }
            if (t > 60UL)
            {
                return (((int)(t / 60UL)) + TextManager.GetText_S(TextDef.guild_lobby_minutes));
            }
            return (t + TextManager.GetText_S(TextDef.guild_lobby_seconds));
        }

        /// <summary>
        /// Maps the title byte to its display text: 1 is member, 2 is administrator, 3 is second
        /// patriarch and 9 is patriarch. Any other value returns an empty string.
        /// </summary>
        public static string GetGuildTitle(byte title)
        {
            switch (title)
            {
                case 1:
                    return TextManager.GetText_S(TextDef.guild_title_Members);

                case 2:
                    return TextManager.GetText_S(TextDef.guild_title_Administrators);

                case 3:
                    return TextManager.GetText_S(TextDef.guild_title_SecondPatriarch);

                case 9:
                    return TextManager.GetText_S(TextDef.guild_title_Patriarch);
            }
            return "";
        }

        /// <summary>
        /// Fills the header from GuildManager. The logo sprite is "ArmySign_" followed by the
        /// denoter, and the count reads like "12/30" for members over the maximum.
        /// </summary>
        public void UpdateTopUI()
        {
            GuildManager manager = Singleton<GuildManager>.Instance;
            this.spIcon.spriteName = "ArmySign_" + manager.denoter;
            this.lblName.text = manager.guildName;
            this.lblMoney.text = manager.resource.ToString();
            this.lblLiveness.text = manager.liveness.ToString();
            this.lblNum.text = string.Concat(new object[] { manager.memberNumber, "/", manager.maxMemberNumber });
            this.lblDesc.text = manager.notice;
            this.lblLv.text = manager.guildLevel.ToString();
        }

        /// <summary>
        /// Returns the existing child at the index, or clones child 0 as the template, so the grid
        /// must already hold at least one row. New rows are placed at y = -index*90 + 20; for
        /// example, index 3 lands at -250.
        /// </summary>
        private Transform GetListChild(int index)
        {
            if (this.transListRoot.childCount > index)
            {
                return this.transListRoot.GetChild(index);
            }
            Transform child = UnityEngine.Object.Instantiate<Transform>(this.transListRoot.GetChild(0));
            child.parent = this.transListRoot;
            child.localScale = Vector3.one;
            child.localPosition = new Vector3(0f, (float)((-index * 90) + 0x14), 0f);
            return child;
        }

        /// <summary>
        /// Returns the position of the selected member in the list. It returns 0 when that member
        /// is first or not found, and the last match if the id appears twice.
        /// </summary>
        private int GetItem()
        {
            int index = 0;
            for (int i = 1; i < Singleton<GuildManager>.Instance.listGuildMemberInfo.Count; i++)
            {
                if ((this.currMemberId == Singleton<GuildManager>.Instance.listGuildMemberInfo[i].m_roleID) && (i > 0))
                {
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// The role id is stored first because ShowMemberMenu decides what to show from
        /// currMemberId.
        /// </summary>
        private void OnClickItem(GameObject go)
        {
            this.currMemberId = (ulong)go.GetComponent<UIEventListener>().parameter;
            this.ShowMemberMenu(go);
        }

        /// <summary>
        /// Needs an active scene with a local player, and clicks on your own row are ignored.
        /// Clicking the highlighted row again removes the highlight and hides the menu. Otherwise
        /// the buttons are chosen from the rank gap between you and the member: Up when the gap is
        /// at least 2, Down when you outrank a member above level 1, and kick when you outrank them
        /// at all.
        /// </summary>
        private void ShowMemberMenu(GameObject go)
        {
            PelnoTra.Scene activeScene = WorldState.activeScene;
            if (activeScene != null)
            {
                PelnoTra.LocalPlayer localPlayer = activeScene.GetLocalPlayer();
                if (localPlayer != null)
                {
                    if (localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID) != this.currMemberId)
                    {
                        if (this.currentClickItem == go)
                        {
                            this.currentClickItem = null;
                            go.transform.Find("select").gameObject.SetActive(false);
                            this.goMemberMenu.SetActive(false);
                        }
                        else
                        {
                            int baseProp = localPlayer.props.GetBaseProp<int>(RolebaseAttribute.GuildLevel);
                            GuildMemberInfo guildMemberInfo = Singleton<GuildManager>.Instance.GetGuildMemberInfo(this.currMemberId);
                            this.listCurrMemberBtnType.Clear();
                            // For example, a level-9 player looking at a level-1 member gets Up
                            // and kick. A level-3 player looking at a level-2 member gets Down and
                            // kick but no Up, because the gap is only 1.
                            if ((baseProp - guildMemberInfo.m_roleGuildLevel) >= 2)
                            {
                                this.listCurrMemberBtnType.Add(MemberMenuBtnType.Up);
                            }
                            if ((baseProp > guildMemberInfo.m_roleGuildLevel) && (guildMemberInfo.m_roleGuildLevel > 1))
                            {
                                this.listCurrMemberBtnType.Add(MemberMenuBtnType.Down);
                            }
                            this.outBtn.SetActive(baseProp > guildMemberInfo.m_roleGuildLevel);
                            // Types fill the slots in list order, so Up always takes Btn1 when
                            // present, and Down takes Btn1 when Up is absent. Slots without a type
                            // are hidden.
                            for (int i = 0; i < 2; i++)
                            {
                                if (this.listCurrMemberBtnType.Count > i)
                                {
                                    this.listMemberMenuBtn[i].SetActive(true);
                                    this.SetMenuBtnLabel(this.listMemberMenuBtnLabel[i], this.listCurrMemberBtnType[i], guildMemberInfo.m_roleGuildLevel == 3);
                                }
                                else
                                {
                                    this.listMemberMenuBtn[i].SetActive(false);
                                }
                            }
                            // Only one row is highlighted at a time: the previous row's select
                            // marker is turned off before the new one is marked.
                            if (this.currentClickItem != null)
                            {
                                this.currentClickItem.transform.Find("select").gameObject.SetActive(false);
                            }
                            this.currentClickItem = go;
                            go.transform.Find("select").gameObject.SetActive(true);
                            this.goMemberMenu.SetActive(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Up label changes to the hand-over-patriarch text when the member is level 3, since
        /// promoting a level-3 member is handled as a leader change in MemberMenuBtnHandler.
        /// </summary>
        private void SetMenuBtnLabel(UILabel lblBtn, MemberMenuBtnType type, bool isChangeLeader)
        {
            switch (type)
            {
                case MemberMenuBtnType.Up:
                    if (isChangeLeader)
                    {
                        lblBtn.text = TextManager.GetText_S(TextDef.guild_lobby_givePatriarch);
                    }
                    else
                    {
                        lblBtn.text = TextManager.GetText_S(TextDef.guild_lobby_promote);
                    }
                    break;

                case MemberMenuBtnType.Down:
                    lblBtn.text = TextManager.GetText_S(TextDef.guild_lobby_demote);
                    break;

                case MemberMenuBtnType.Out:
                    lblBtn.text = TextManager.GetText_S(TextDef.guild_lobby_kickout);
                    break;
            }
        }

        /// <summary>
        /// Turns the clicked slot back into its type through listCurrMemberBtnType. Each
        /// confirmation callback reads currMemberId when it runs, not when the dialog opened.
        /// </summary>
        private void MemberMenuBtnHandler(GameObject go)
        {
            int parameter = (int)go.GetComponent<UIEventListener>().parameter;
            MemberMenuBtnType type = this.listCurrMemberBtnType[parameter];
            GuildMemberInfo info = Singleton<GuildManager>.Instance.GetGuildMemberInfo(this.currMemberId);
            switch (type)
            {
                case MemberMenuBtnType.Up:
                    // Promoting a level-3 member sends a leader change instead of a rank change.
                    if (info.m_roleGuildLevel == 3)
                    {
                        ConfirmPanel.OpenWith(TextManager.GetText_S(TextDef.guild_confirm_givePatriarch) + "[ff2f29]" + info.m_roleName + "[-]", TextManager.GetText_S(TextDef.C_4), TextManager.GetText_S(TextDef.D_4), delegate (bool isOk) {
                            if (isOk)
                            {
                                U2GS_ChangeLeader leader = new U2GS_ChangeLeader {
                                    m_targetRoleID = this.currMemberId
                                };
                                Networker.Instance.SendMessage(leader);
                            }
                        }, -1, true);
                    }
                    else
                    {
                        // A normal promotion raises the member by one level. For example, level 1
                        // becomes level 2, and the text names the level-2 title.
                        ConfirmPanel.OpenWith(string.Format(TextManager.GetText_S(TextDef.guild_confirm_promote), info.m_roleName, GetGuildTitle((byte)(info.m_roleGuildLevel + 1))), TextManager.GetText_S(TextDef.C_4), TextManager.GetText_S(TextDef.D_4), delegate (bool isOk) {
                            if (isOk)
                            {
                                U2GS_GivePower power = new U2GS_GivePower {
                                    m_targetRoleID = this.currMemberId,
                                    m_guileLevel = (byte)(info.m_roleGuildLevel + 1)
                                };
                                Networker.Instance.SendMessage(power);
                            }
                        }, -1, true);
                    }
                    break;

                case MemberMenuBtnType.Down:
                    // Demotion always drops the member to level 1, whatever their current level
                    // is.
                    ConfirmPanel.OpenWith(string.Format(TextManager.GetText_S(TextDef.guild_confirm_demote), info.m_roleName, GetGuildTitle(1)), TextManager.GetText_S(TextDef.C_4), TextManager.GetText_S(TextDef.D_4), delegate (bool isOk) {
                        if (isOk)
                        {
                            U2GS_GivePower power = new U2GS_GivePower {
                                m_targetRoleID = this.currMemberId,
                                m_guileLevel = 1
                            };
                            Networker.Instance.SendMessage(power);
                        }
                    }, -1, true);
                    break;
            }
        }

        /// <summary>
        /// On confirmation the kick is sent, the member is removed from GuildManager right away,
        /// and UpdateUI runs with kickPlayer set so the rows refresh and the menu closes without
        /// waiting for a reply.
        /// </summary>
        private void ClickOutBtn(GameObject obj)
        {
            GuildMemberInfo guildMemberInfo = Singleton<GuildManager>.Instance.GetGuildMemberInfo(this.currMemberId);
            ConfirmPanel.OpenWith(string.Format(TextManager.GetText_S(TextDef.guild_confirm_kickout), guildMemberInfo.m_roleName), TextManager.GetText_S(TextDef.C_4), TextManager.GetText_S(TextDef.D_4), delegate (bool isOk) {
                if (isOk)
                {
                    U2GS_KickGuild guild = new U2GS_KickGuild {
                        m_targetRoleID = this.currMemberId
                    };
                    Networker.Instance.SendMessage(guild);
                    Singleton<GuildManager>.Instance.RemoveMember(this.currMemberId);
                    this.UpdateUI(0UL, true);
                }
            }, -1, true);
        }

        /// <summary>
        /// The patriarch, title 9, is offered dismissing the guild; every other member is offered
        /// leaving it, with the guild name shown in the warning.
        /// </summary>
        private void OnBtnExitClick(GameObject go)
        {
            if (Singleton<GuildManager>.Instance.guildTitle == 9)
            {
                ConfirmPanel.OpenWith(TextManager.GetText_S(TextDef.guild_warn_dismiss), TextManager.GetText_S(TextDef.C_4), TextManager.GetText_S(TextDef.D_4), delegate (bool isOk) {
                    if (isOk)
                    {
                        U2GS_DeleteGuild mess = new U2GS_DeleteGuild();
                        Networker.Instance.SendMessage(mess);
                    }
                }, -1, true);
            }
            else
            {
                ConfirmPanel.OpenWith(string.Format(TextManager.GetText_S(TextDef.guild_warn_quit), Singleton<GuildManager>.Instance.guildName), TextManager.GetText_S(TextDef.C_4), TextManager.GetText_S(TextDef.D_4), delegate (bool isOk) {
                    if (isOk)
                    {
                        U2GS_ExitGuild mess = new U2GS_ExitGuild();
                        Networker.Instance.SendMessage(mess);
                    }
                }, -1, true);
            }
        }

        /// <summary>
        /// Loads the next page when a drag ends with positive vertical momentum and pages remain.
        /// The page counter goes up before the request is sent, so repeated drags ask for
        /// successive pages: with current page 1 and max 3, drags request 2, then 3, then nothing
        /// more.
        /// </summary>
        private void OnDragFinished()
        {
            if ((this.scrollView.currentMomentum.y > 0f) && (Singleton<GuildManager>.Instance.listGuildMemberInfoCurrPage < Singleton<GuildManager>.Instance.listGuildMemberInfoMaxPage))
            {
                GuildManager instance = Singleton<GuildManager>.Instance;
                instance.listGuildMemberInfoCurrPage++;
                U2GS_RequestLookMemberList list = new U2GS_RequestLookMemberList {
                    m_requestPageNumber = Singleton<GuildManager>.Instance.listGuildMemberInfoCurrPage
                };
                Networker.Instance.SendMessage(list);
            }
        }

        /// <summary>
        /// Finds the row whose listener parameter equals the downloaded role id, skipping rows
        /// whose parameter is not a ulong, and stops at the first match. It shows the picture, or
        /// falls back to the class sprite when either the texture or the widget is missing.
        /// </summary>
        private void OnPicDownloadHandler(ulong id)
        {
            Transform child = null;
            for (int i = 0; i < this.transListRoot.childCount; i++)
            {
                child = this.transListRoot.GetChild(i);
                if (!(child == null))
                {
                    object roleID = UIEventListener.Get(child.gameObject).parameter;
                    if (roleID is ulong && id == (ulong)roleID)
                    {
                        Texture2D roleHeadPic = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(id, true, true);
                        UITexture headTexture = child.Find("Head/HeadTexture").GetComponent<UITexture>();
                        GameObject headSprite = child.FindChild("Head/Sprite").gameObject;
                        if (roleHeadPic != null && headTexture != null)
                        {
                            headSprite.SetActive(false);
                            headTexture.gameObject.SetActive(true);
                            headTexture.mainTexture = roleHeadPic;
                        }
                        else
                        {
                            headSprite.SetActive(true);
                            headTexture.gameObject.SetActive(false);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The class sprite is always set first, so it is ready as the fallback whenever no
        /// downloaded picture is cached.
        /// </summary>
        private void InitHead(int race, int sex, int career, int head, ulong roleID, UISprite icon, UITexture headTex)
        {
            PlayerCareer.SetHeadIcon(race, sex, career, head, icon);
            Texture2D roleHeadPic = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(roleID, true, true);
            if (roleHeadPic != null)
            {
                icon.gameObject.SetActive(false);
                headTex.gameObject.SetActive(true);
                headTex.mainTexture = roleHeadPic;
            }
            else
            {
                icon.gameObject.SetActive(true);
                headTex.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Resets openindex to 0, so the toggles are left alone unless Open stores a new index. The
        /// two subscriptions are removed only when their singletons are not null.
        /// </summary>
        protected override void OnPreDestroy()
        {
            MyGuildMemberPanel.openindex = 0;
            if (Singleton<RoleHeadPicManager>.Instance != null)
            {
                Singleton<RoleHeadPicManager>.Instance.onPicDownload -= new RoleHeadPicManager.OnPicDownload(this.OnPicDownloadHandler);
            }

            if (Singleton<RedPointManager>.Instance != null)
            {
                Singleton<RedPointManager>.Instance.RemoveRedPointUpdateUI(UpdateRedPoint, new RedPointType[] { RedPointType.Guild, RedPointType.GuildPray, RedPointType.GuildUpgrade });
            }
        }

        /// <summary>
        /// Shared by all instances. Open writes it, OnUIResLoaded and SetOpenIndex read it, and
        /// OnPreDestroy resets it.
        /// </summary>
        private static int openindex = 0;
        public static int NpcID = 5430;

        /// <summary>
        /// The menu button types for slots 0 and 1, rebuilt each time ShowMemberMenu opens the menu
        /// for a member.
        /// </summary>
        private List<MemberMenuBtnType> listCurrMemberBtnType;
        /// <summary>
        /// Role id of the selected member; 0 means nothing is selected yet.
        /// </summary>
        private ulong currMemberId;
        private UISprite spIcon;
        private UILabel lblName;
        private UILabel lblMoney;
        private UILabel lblLiveness;
        private UILabel lblNum;
        private UILabel lblDesc;
        private UILabel lblLv;
        private Transform transListRoot;
        private UIScrollView scrollView;
        private UILabel lblBtnExit;
        private GameObject goBtnExit;
        private GameObject goBtnApplyList;
        private Transform goBtnApplyListPrompt;
        /// <summary>
        /// The popup menu with the promote/demote slots and the kick button, hidden at load.
        /// </summary>
        private GameObject goMemberMenu;
        private List<GameObject> listMemberMenuBtn;
        private List<UILabel> listMemberMenuBtnLabel;
        private GameObject gradeBtn;
        private GameObject territoryBtn;
        private UIGrid btnGrid;
        private GameObject XieRenBtn;
        private GameObject outBtn;
        private Transform upgradeRedpoint;
        public GuildWishPanel wishPanel;
        private GameObject wishPanelObj;
        private GameObject wishBtn;
        private GameObject memberBtn;
        private Transform wishRedPoint;
        private Transform wishBtnRedPoint;
        public GuildDonatePanel donatePanel;
        private GameObject donatePanelObj;
        public GameObject donateBtn;
        /// <summary>
        /// Time.time of the last wish request, or 0 when a new request is allowed.
        /// </summary>
        private float requestWishCD;
        /// <summary>
        /// Time.time of the last donate request, or 0 when a new request is allowed.
        /// </summary>
        private float requestDonateCD;

        /// <summary>
        /// 0 means this panel has no effect playing that needs unloading.
        /// </summary>
        private uint vfxID = 0;

        /// <summary>
        /// The row currently highlighted; clicking it again closes the menu.
        /// </summary>
        private GameObject currentClickItem = null;
    }
}
