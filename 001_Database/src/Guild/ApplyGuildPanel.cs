/*
 * Lists the guilds held in GuildManager's listGuildInfo, with a header showing details of the
 * selected guild, buttons to fast-join, create or return, and an apply button on each row.
 * OnUIResLoaded binds the widgets and draws once through UpdateUI. UpdateUI fills one pooled row
 * per list entry and selects a row, and selecting a row sends a guild-info request for that guild.
 * UpdateTopUI fills the header from a GS2U_OpenGuildForm it is given or has cached, while
 * UpdateGuildList patches row buttons in place after an apply or a cancel. Dragging past the list
 * end requests the next page, and the selected guild id and selected row transform are shared by
 * all of these methods.
 */
using System.Collections.Generic;
using Network;
using Network.Messages;
using Common;
using Locale;
using UnityEngine;
using PelnoTra;

namespace Guild
{
	//! 公会申请界面.
	public class ApplyGuildPanel : MaximizeBasePanel
	{
        /// <summary>
        /// Finds an existing instance by type and reactivates it, loading the prefab only when none
        /// is found, so repeated calls return the same panel while it exists.
        /// </summary>
        public static ApplyGuildPanel Open()
        {
            ApplyGuildPanel panel = Common.UIManager.Instance.FindUISceneByType<ApplyGuildPanel>(true);
            if (panel == null)
            {
                panel = Common.UIManager.Instance.OpenScene<ApplyGuildPanel>("UI/Panel/Guild/ApplyGuildPanel", true, false);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        /// <summary>
        /// Guild id of the selected row; 0 means none, and UpdateUI then picks the first list
        /// entry.
        /// </summary>
        private ulong currGuildId;

        /// <summary>
        /// Scroll view local position and clip offset restored when the full-guild filter toggles,
        /// which puts the list back at its starting position.
        /// </summary>
        private Vector3 listOldPos = new Vector3(-201f, 233f, 0f);
        private Vector2 listOldOffset = new Vector2(0f, -146f);

        private UISprite spIcon;
        private UILabel lblName;
        private UILabel lblMoney;
        private UILabel lblLv;
        private UILabel lblLiveness;
        private UILabel lblNum;
        private UILabel lblDesc;

        private GameObject goBtnJoin;
        private GameObject goBtnCreate;
        private GameObject goBtnReturn;

        private Transform transListRoot;
        private UIScrollView scrollView;
        private GameObject noGuildTips;
        private GameObject shieldFullGuild;
        private GameObject shieldFullGuildSelect;

        private UIGrid itemGrid;
        /// <summary>
        /// Selected row, whose "select" child is scaled to one; rows are marked as selected by
        /// scale rather than by active state, and OnClickItem compares against this to ignore
        /// repeat clicks.
        /// </summary>
        private Transform currentClickTran;

        /// <summary>
        /// Last header data passed to UpdateTopUI, reused when it is called without an argument
        /// while a row is selected.
        /// </summary>
        private GS2U_OpenGuildForm currentInfo;


        protected override void InitEvent()
        {
            base.InitEvent();
        }

        protected override void OnUIResLoaded()
        {
            base.OnUIResLoaded();
            spIcon = rootTransform.Find("PanelOffset/Top/SpLogo").GetComponent<UISprite>();
            lblName = rootTransform.Find("PanelOffset/Top/LblName").GetComponent<UILabel>();
            lblMoney = rootTransform.Find("PanelOffset/Top/LblMoney").GetComponent<UILabel>();
            lblLiveness = rootTransform.Find("PanelOffset/Top/LblLiveness").GetComponent<UILabel>();
            lblNum = rootTransform.Find("PanelOffset/Top/LblNum").GetComponent<UILabel>();
            lblLv = rootTransform.Find("PanelOffset/Top/LblLV").GetComponent<UILabel>();
            lblDesc = rootTransform.Find("PanelOffset/Top/LblDesc").GetComponent<UILabel>();
            goBtnJoin = rootTransform.Find("PanelOffset/BtnJoin").gameObject;
            goBtnCreate = rootTransform.Find("PanelOffset/BtnCreate").gameObject;
            goBtnReturn = rootTransform.Find("PanelOffset/BtnReturn").gameObject;
            transListRoot = rootTransform.Find("PanelOffset/List/List");
            scrollView = transListRoot.GetComponent<UIScrollView>();
            // Paging is checked when a drag ends, not on each scroll step.
            scrollView.onDragFinished = OnDragFinished;
            noGuildTips = rootTransform.Find("PanelOffset/noGuildTips").gameObject;
            shieldFullGuild = rootTransform.Find("PanelOffset/shieldFullGuild").gameObject;
            // The filter's checked state is the active state of its select child, which UpdateUI
            // reads when deciding whether to hide full guilds.
            UIEventListener.Get(shieldFullGuild).onClick = ClickShieldFullGuild;
            shieldFullGuildSelect = rootTransform.Find("PanelOffset/shieldFullGuild/select").gameObject;
            itemGrid = transListRoot.GetComponent<UIGrid>();

            UIEventListener.Get(goBtnJoin).onClick = (go) =>
            {
                // Fast join is sent only while the player has no guild (guildID 0); UpdateUI also
                // hides the button otherwise.
                if (Singleton<GuildManager>.Instance.guildID == 0)
                {
                    Network.Messages.U2GS_Guild_FastJoin_Request message = new Network.Messages.U2GS_Guild_FastJoin_Request();
                    Network.Networker.Instance.SendMessage(message);
                }
            };

            UIEventListener.Get(goBtnCreate).onClick = (go) =>
            {
                CreateGuildPanel.Open();
            };

            UIEventListener.Get(goBtnReturn).onClick = (go) =>
            {
                Common.UIManager.Instance.CloseScene(this);
            };

            UIEventListener.Get(rootTransform.Find("PanelOffset/Static/ButtonClose").gameObject).onClick = (go) =>
            {
                Common.UIManager.Instance.CloseScene(this);
            };

            // The first draw happens as soon as the widgets are bound, using whatever list the
            // manager already holds.
            this.UpdateUI();
        }

        private void ClickShieldFullGuild(GameObject obj)
        {
            // Flipping the check and clearing the selection makes UpdateUI reselect the first
            // entry, and the scroll view is put back at its stored start.
            shieldFullGuildSelect.SetActive(!shieldFullGuildSelect.activeSelf);

            currGuildId = 0;
            scrollView.transform.localPosition = listOldPos;
            scrollView.panel.clipOffset = listOldOffset;
            this.UpdateUI();
        }

        //! 更新界面显示.
        public void UpdateUI()
        {
            // Header first: with no argument it shows cached data only if a row is selected, and
            // placeholders otherwise.
            this.UpdateTopUI();

            GuildManager gm = Singleton<GuildManager>.Instance;
            ulong isInGuild = gm.guildID;

            // guildID is the player's own guild; 0 means none, which shows create and join and
            // hides return.
            goBtnCreate.SetActive(isInGuild == 0);
            goBtnReturn.SetActive(isInGuild != 0);
            goBtnJoin.SetActive(isInGuild == 0);

            // An empty list shows the tip, and the second loop below hides every pooled row.
            noGuildTips.SetActive(gm.listGuildInfo.Count <= 0);
            // Defaults the selection to the first entry, so a non-empty list gives the header a
            // guild to request.
            if (currGuildId == 0 && gm.listGuildInfo.Count > 0)
            {
                currGuildId = gm.listGuildInfo[0].m_guildID;
            }

            // The list holds every loaded page, so rows are always drawn from the top and each
            // page's entries land below earlier ones.
            int startIndex = 0;

            for (int i = 0; i < gm.listGuildInfo.Count; i++)
            {
                // Rows are pooled by index; GetListChild clones a new one when the list outgrows
                // the existing children.
                Transform tf = GetListChild(i + startIndex);

                UIEventListener listener = UIEventListener.Get(tf.gameObject);
                listener.onClick = OnClickItem;
                // The entry is stored on the listener so OnClickItem can read the guild back from
                // the clicked row.
                listener.parameter = gm.listGuildInfo[i];

                // A row is hidden only when its guild is full and the filter is checked; for
                // example, 30/30 with the filter on is hidden, while 29/30 stays visible.
                tf.gameObject.SetActive(gm.listGuildInfo[i].m_memberNumber != gm.listGuildInfo[i].m_maxMemberNumber || !shieldFullGuildSelect.activeSelf);

                //公会名称
                tf.Find("Lbl1").GetComponent<UILabel>().text = gm.listGuildInfo[i].m_guildName;
                //会长名称
                tf.Find("Lbl2").GetComponent<UILabel>().text = gm.listGuildInfo[i].m_leaderName;
                //战力
                tf.Find("Lbl3").GetComponent<UILabel>().text = gm.listGuildInfo[i].m_fightForce.ToString();
                //等级
                tf.Find("Lbl4").GetComponent<UILabel>().text = gm.listGuildInfo[i].m_guildLevel.ToString();
                //人数
                tf.Find("Lbl5").GetComponent<UILabel>().text = gm.listGuildInfo[i].m_memberNumber + "/" + gm.listGuildInfo[i].m_maxMemberNumber;

                //公会申请
                GameObject goApply = tf.Find("apply").gameObject;
                // The apply button carries its own entry, which ClickApply reads back.
                Common.UICustomDataHolder.Get(goApply).data = gm.listGuildInfo[i];
                UIEventListener.Get(goApply).onClick = ClickApply;
                GameObject goFull = tf.Find("full").gameObject;
                GameObject goApplyed = tf.Find("applyed").gameObject;

                // At most one of apply, full and applied shows, and none shows once the player is
                // in a guild: a guild at max members shows full, otherwise m_isRequest 0 shows
                // apply and 1 shows applied.
                goApply.SetActive(gm.guildID == 0 && gm.listGuildInfo[i].m_maxMemberNumber != gm.listGuildInfo[i].m_memberNumber && gm.listGuildInfo[i].m_isRequest == 0);
                goFull.SetActive(gm.guildID == 0 && gm.listGuildInfo[i].m_maxMemberNumber == gm.listGuildInfo[i].m_memberNumber);
                goApplyed.SetActive(gm.guildID == 0 && gm.listGuildInfo[i].m_maxMemberNumber != gm.listGuildInfo[i].m_memberNumber && gm.listGuildInfo[i].m_isRequest == 1);
                // Selecting through OnClickItem sends a guild-info request, but it returns early
                // when this row is already the selected transform, so redraws send nothing for an
                // unchanged selection.
                if (currGuildId == gm.listGuildInfo[i].m_guildID)
                {
                    OnClickItem(tf.gameObject);
                }
                else
                {
                    // Clears a highlight that a pooled row may keep from an earlier draw.
                    tf.Find("select").localScale = Vector3.zero;
                }
            }
            // Pooled rows past the list length are hidden rather than destroyed, so a later draw
            // can reuse them.
            for (int i = gm.listGuildInfo.Count; i < transListRoot.childCount; i++)
            {
                transListRoot.GetChild(i).gameObject.SetActive(false);
            }
            // Re-lays out the grid after rows were shown, hidden or added.
            itemGrid.Reposition();
        }

        //更新公会列表
        //参数:申请过的ID,申请取消
        public void UpdateGuildList(ulong id, ulong rvID = 0)
        {
            // rvApply starts as true when there is no cancelled id, so the loop stops as soon as
            // the applied id is found; with both ids it stops once both rows are patched. For
            // example, with id 7 and rvID 0 it returns on the iteration after guild 7 matches.
            bool hasApply = false, rvApply = (rvID == 0);
            GuildManager gm = Singleton<GuildManager>.Instance;
            for (int i = 0; i < gm.listGuildInfo.Count; i++)
            {
                if (hasApply && rvApply)
                    return;
                // Row i shows list entry i, as UpdateUI draws the list from index 0.
                Transform tf = GetListChild(i);
                UIEventListener listener = UIEventListener.Get(tf.gameObject);
                if (gm.listGuildInfo[i].m_guildID == id)
                {
                    // The model flag changes along with the buttons, so the next UpdateUI draws
                    // the same state.
                    gm.listGuildInfo[i].m_isRequest = 1;
                    tf.Find("apply").gameObject.SetActive(false);
                    tf.Find("full").gameObject.SetActive(false);
                    tf.Find("applyed").gameObject.SetActive(true);
                    hasApply = true;
                }
                if (gm.listGuildInfo[i].m_guildID == rvID)
                {
                    gm.listGuildInfo[i].m_isRequest = 0;
                    tf.Find("apply").gameObject.SetActive(true);
                    tf.Find("full").gameObject.SetActive(false);
                    tf.Find("applyed").gameObject.SetActive(false);
                    rvApply = true;
                }
            }
        }

        //申请公会
        private void ClickApply(GameObject obj)
        {
            // Buttons without a GuildInfo in their data holder are ignored.
            var data = Common.UICustomDataHolder.Get(obj).data as Network.Messages.GuildInfo;
            if (data == null)
            {
                return;
            }
            //向服务器发协议来请求申请公会

            U2GS_RequestJoinGuild message = new U2GS_RequestJoinGuild();
            message.m_guildID = data.m_guildID;
            Network.Networker.Instance.SendMessage(message);
        }

        public void UpdateTopUI(GS2U_OpenGuildForm gInfo = null)
        {
            // A non-null argument replaces the cache. A null one falls back to the cache only
            // while a row is selected; otherwise each field shows a placeholder (logo
            // "ArmySign_0", level "0", empty notice).
            if (gInfo != null)
            {
                currentInfo = gInfo;
            }
            if (gInfo == null)
            {
                if (currentClickTran != null && currentInfo != null)
                {
                    gInfo = currentInfo;
                }
            }
            spIcon.spriteName = "ArmySign_" + (gInfo == null ? "0" : gInfo.m_denoter.ToString());
            lblName.text = (gInfo == null ? TextManager.GetText_S(TextDef.A_4) : gInfo.m_guildName);
            lblMoney.text = (gInfo == null ? TextManager.GetText_S(TextDef.A_4) : gInfo.m_resource.ToString());
            lblLiveness.text = (gInfo == null ? TextManager.GetText_S(TextDef.A_4) : gInfo.m_liveness.ToString());
            lblNum.text = (gInfo == null ? TextManager.GetText_S(TextDef.A_4) : gInfo.m_memberNumber.ToString());
            // An empty notice shows a prompt text instead of a blank.
            lblDesc.text = (gInfo == null ? "" : (string.IsNullOrEmpty(gInfo.m_notice) ? TextManager.GetText_S(TextDef.guild_taptochange2) : gInfo.m_notice));
            lblLv.text = (gInfo == null ? "0" : gInfo.m_guildLevel.ToString());
        }

        private Transform GetListChild(int index)
        {
            // An index inside the existing children returns that child. Otherwise the first child
            // is cloned as a template, so the list root needs at least one row, and the clone's
            // scale is reset after it is reparented.
            if (transListRoot.childCount > index)
                return transListRoot.GetChild(index);

            Transform tf = GameObject.Instantiate(transListRoot.GetChild(0)) as Transform;
            tf.parent = transListRoot;
            tf.localScale = Vector3.one;
            return tf;
        }

        private void OnClickItem(GameObject go)
        {
            // Re-clicking the selected row does nothing, which avoids a duplicate info request.
            if (currentClickTran != null && currentClickTran.gameObject == go)
            {
                return;
            }
            GuildInfo guildInfo = go.GetComponent<UIEventListener>().parameter as GuildInfo;
            // Records the choice so that redraws keep this guild selected.
            this.currGuildId = guildInfo == null ? 0 : guildInfo.m_guildID;
            if (currentClickTran != null)
            {
                currentClickTran.Find("select").localScale = Vector3.zero;
            }

            currentClickTran = go.transform;
            currentClickTran.Find("select").localScale = Vector3.one;
            // Header details come from a server request for the clicked guild, not from the list
            // entry.
            U2GS_RequestGuildInfo_Request message = new U2GS_RequestGuildInfo_Request();
            message.m_guildID = guildInfo.m_guildID;
            Network.Networker.Instance.SendMessage(message);
        }

        private void OnDragFinished()
        {
            // More guilds are loaded only when the constrain offset is negative on y after a drag
            // and pages remain below the maximum.
            if (scrollView.panel.CalculateConstrainOffset(scrollView.bounds.min, scrollView.bounds.max).y < 0 &&
                Singleton<GuildManager>.Instance.listGuildInfoCurrPage < Singleton<GuildManager>.Instance.listGuildInfoMaxPage)
            {
                // The page counter moves before the reply arrives; the reply's clubs join the list
                // and UpdateUI draws them below the loaded ones.
                Singleton<GuildManager>.Instance.listGuildInfoCurrPage++;
                U2GS_GuildList message = new Network.Messages.U2GS_GuildList();
                message.m_requestPageNumber = Singleton<GuildManager>.Instance.listGuildInfoCurrPage;
                Network.Networker.Instance.SendMessage(message);
            }
        }
	}
}
