/*
 * Queues better equipment and runes found by the player and shows them one at a time in a prompt
 * whose button equips or embeds the shown item. Static arrays hold at most one candidate per
 * equipment type and per rune subtype, plus the current candidate. AddEquipInfo and AddRuneInfo
 * fill them from outside and open or refresh the panel. Closing or putting on the current item
 * clears its slot, and ShowNextEquipInfo then picks the lowest-index remaining equipment. When no
 * equipment is left it falls through to ShowNextRuneInfo, so queued equipment is shown before
 * runes. When nothing is left, the content is moved off screen instead of the scene being closed.
 */
using System.Collections.Generic;
using Common;
using PelnoTra;
using Locale;
using Network;
using UnityEngine;

using Goods;
using Database;
using GuideSys;
using Game;

namespace Guide
{
    /// <summary>
    /// Implements IGuideActionLayer so that a running guide step can block the timed advance in
    /// OnUpdate while the guide points at this panel.
    /// </summary>
    public class EquipmentGuidePanel : UIScene, IGuideActionLayer
    {
        private GameObject m_equipPic;
        private GameObject m_itemObj;
        /// <summary>
        /// Root of all visible content. It is hidden by moving it to outPos and shown again by
        /// restoring lastOffsetPos.
        /// </summary>
        private Transform m_Offset;
        private GameObject m_closeBtn;
        private GameObject m_putOnBtn;

        private UILabel m_lbAttack;
        private UILabel m_lbAttackStr;
        private UILabel m_lbDefense;
        private UILabel m_lbDefenseStr;
        private UILabel m_lbEquipName;
        private UILabel m_lbBtnStr;

        private const float OverTime = 20;
        /// <summary>
        /// Reset to 0 whenever a new item is shown. OnUpdate advances to the next item when this
        /// exceeds 10 and isCouldBeCancel is true.
        /// </summary>
        private float m_currTime = 0;
        private Vector3 lastOffsetPos = Vector3.zero;
        /// <summary>
        /// Off-screen position used to hide the content while the scene itself stays open.
        /// </summary>
        private Vector3 outPos = new Vector3(1000, 10000, 0);
        /// <summary>
        /// PreGuideAction clears this and AfterGuideAction sets it again, so the timed advance
        /// cannot move past an item a guide is pointing at.
        /// </summary>
        private bool isCouldBeCancel = true;

        /// <summary>
        /// Candidate equipment indexed by (int)Cfgequipment.Type, one entry per type. The arrays
        /// are static, so candidates are shared by all instances and survive the panel being
        /// destroyed.
        /// </summary>
        static EquipInfo[] equipInfos = new EquipInfo[8];
        /// <summary>
        /// The equipment currently shown. It only counts when both this and curEquipDb are
        /// non-null, and curEquipDb.Type selects the slot cleared when it is dismissed.
        /// </summary>
        static EquipInfo curEquipInfo = null;
        static Cfgequipment curEquipDb = null;

        /// <summary>
        /// Candidate runes indexed by (int)Cfgrune.Subtype, one entry per subtype, filled by
        /// AddRuneInfo.
        /// </summary>
        static Network.Messages.RuneInfo[] runeInfos = new Network.Messages.RuneInfo[6];
        static Network.Messages.RuneInfo curRuneInfo = null;
        static Cfgrune curRuneDb = null;
        /// <summary>
        /// Time.time before which the put-on button is refused. It is set half a second ahead each
        /// time an equipment move is sent.
        /// </summary>
        static float lastDressTime = 0;

        protected override void OnUIResLoaded()
        {
            m_Offset = rootTransform.FindChild("Anchor/Offest");
            // Remembered so the refresh methods can bring the content back after it was parked at
            // outPos.
            lastOffsetPos = m_Offset.localPosition;
            m_equipPic = m_Offset.FindChild("EquipPic").gameObject;
            m_closeBtn = m_Offset.FindChild("CloseBtn").gameObject;
            m_putOnBtn = m_Offset.FindChild("PutOnBtn").gameObject;
            m_lbBtnStr = m_putOnBtn.transform.FindChild("Label").GetComponent<UILabel>();

            m_lbAttack = m_Offset.FindChild("Attack/Value").GetComponent<UILabel>();
            m_lbAttackStr = m_Offset.FindChild("Attack/Label").GetComponent<UILabel>();
            m_lbDefense = m_Offset.FindChild("Defense/Value").GetComponent<UILabel>();
            m_lbDefenseStr = m_Offset.FindChild("Defense/Label").GetComponent<UILabel>();

            m_lbEquipName = m_Offset.FindChild("EquipName").GetComponent<UILabel>();

            m_lbAttackStr.text = StringUtils.CombineString(TextManager.GetText_S(TextDef.guideEquip_HurtValue), ":");
            m_lbDefenseStr.text = StringUtils.CombineString(TextManager.GetText_S(TextDef.guideEquip_SurvivalValue), ":"); ;
            m_lbBtnStr.text = TextManager.GetText_S(TextDef.G_8);

            // The close button skips to the next candidate without equipping the current one.
            UIEventListener.Get(m_closeBtn).onClick += ShowNextEquipInfo;
            UIEventListener.Get(m_putOnBtn).onClick += OnPutOnBtn;
            // AddEquipInfo may set the current equipment before loading finishes, and
            // RefreshEquipInfo returns early until hasLoaded, so it is called again here to show
            // it.
            RefreshEquipInfo();
        }

        public override void OnUpdate()
        {
            if (m_currTime > 10f && isCouldBeCancel)
            {
                // The timed skip takes the same path as the close button and drops the current
                // item unequipped.
                ShowNextEquipInfo(null);
            }
        }

        protected override void OnPreDestroy()
        {
            // Clears the current entry without promoting a queued one, so a closed panel does not
            // leave a stale current item in the statics and later candidates reopen the panel.
            if (curEquipDb != null)
            {
                equipInfos[(int)curEquipDb.Type] = null;
            }
            curEquipInfo = null;
            curEquipDb = null;
            if (curRuneDb != null)
            {
                runeInfos[(int)curRuneDb.Subtype] = null;
            }
            curRuneInfo = null;
            curRuneDb = null;
        }

        void RefreshEquipInfo()
        {
            // Called from AddEquipInfo right after OpenScene, when the UI may not have loaded yet;
            // OnUIResLoaded repeats the call once it has.
            if (this.hasClosed || !this.hasLoaded)
            {
                return;
            }
            m_Offset.localPosition = lastOffsetPos;
            if (curEquipInfo != null && curEquipDb != null)
            {
                m_currTime = 0;
                // Only one item icon exists at a time. The previous icon is destroyed immediately
                // before ItemSet builds the new one under m_equipPic.
                if (m_itemObj != null)
                {
                    GameObject.DestroyImmediate(m_itemObj);
                }
                // The name is wrapped in 【】 and colored by quality; for example, an item named
                // Sword shows as 【Sword】.
                var color = GoodsValue.GetColor(curEquipInfo.m_quality);
                m_lbEquipName.text = StringUtils.CombineString("【", curEquipDb.Name, "】");
                m_lbEquipName.color = color;
                m_itemObj = ItemSet.SetEquip(m_equipPic, curEquipInfo, false);
            }
        }

        void RefreshRuneInfo()
        {
            m_Offset.localPosition = lastOffsetPos;
            if (curRuneInfo != null && curRuneDb != null)
            {
                m_currTime = 0;
                if (m_itemObj != null)
                {
                    GameObject.DestroyImmediate(m_itemObj);
                }
                var color = GoodsValue.GetColor(curRuneDb.quality);
                m_lbEquipName.text = StringUtils.CombineString("【", curRuneDb.Name, "】");
                m_lbEquipName.color = color;
                // The rune icon is built from its config ID, bind flag and config quality rather
                // than from an EquipInfo.
                m_itemObj = ItemSet.SetRune(m_equipPic, curRuneDb.ID, false, curRuneInfo.m_isBind, curRuneDb.quality);
            }
        }

        public void ShowNextEquipInfo(GameObject go)
        {
            // Drops the shown item from its slot first, so the scan below cannot pick it again.
            if (curEquipDb != null)
            {
                equipInfos[(int)curEquipDb.Type] = null;
            }

            bool isOk = true;
            // Scans slots in index order and takes the first whose id still has a config, removing
            // entries without one along the way. For example, with slots 0 and 3 filled and slot 0
            // shown, closing clears slot 0 and the scan then shows slot 3.
            for (int i = 0; i < equipInfos.Length; i++)
            {
                if (equipInfos[i] != null)
                {
                    var cfg = Cfgequipment.GetFromDict((int)equipInfos[i].m_id);
                    if (cfg != null)
                    {
                        curEquipInfo = equipInfos[i];
                        curEquipDb = cfg;
                        isOk = false;
                        RefreshEquipInfo();
                        break;
                    }
                    else
                    {
                        equipInfos[i] = null;
                    }
                }
            }

            // No equipment is left, so the content is hidden and the rune queue takes over;
            // ShowNextRuneInfo hides the content as well if that queue is also empty.
            if (isOk)
            {
                curEquipInfo = null;
                curEquipDb = null;
                m_Offset.localPosition = outPos;
                ShowNextRuneInfo(null);
            }
        }

        private void ShowNextRuneInfo(GameObject go)
        {
            if (curRuneDb != null)
            {
                runeInfos[(int)curRuneDb.Subtype] = null;
            }

            bool isOk = true;
            // Same scan as for equipment, over the rune subtypes, with no further fallback once
            // runes run out.
            for (int i = 0; i < runeInfos.Length; i++)
            {
                if (runeInfos[i] != null)
                {
                    var cfg = Cfgrune.Get((int)runeInfos[i].m_runeID);
                    if (cfg != null)
                    {
                        curRuneInfo = runeInfos[i];
                        curRuneDb = cfg;
                        isOk = false;
                        RefreshRuneInfo();
                        break;
                    }
                    else
                    {
                        runeInfos[i] = null;
                    }
                }
            }

            if (isOk)
            {
                curRuneInfo = null;
                curRuneDb = null;
                m_Offset.localPosition = outPos;
            }
        }

        void OnPutOnBtn(GameObject go)
        {
            // Within 0.5 s of the last equipment request, a cooldown prompt is shown and nothing
            // is sent.
            if (lastDressTime > Time.time)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.trade_opCD), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            // With no current equipment, the button acts on the current rune instead.
            if (curEquipInfo == null || curEquipDb == null)
            {
                PutRune();
                return;
            }

            // Clears the bag's new-item prompt for this uid, then checks that the item is still in
            // the equipment bag. A missing item gets a prompt and is skipped.
            Singleton<BackpackInfoManager>.Instance.DelGoodsPromptByUid(ContainerType.Item_Location_Equip_Bag, curEquipInfo.m_uid);
            var item = Singleton<BackpackInfoManager>.Instance.GetGoodsByUID(ContainerType.Item_Location_Equip_Bag, curEquipInfo.m_uid);
            if (item != null)
            {
                Scene currentScene = WorldState.activeScene;
                // While the local player is in the awaken state, equipping is refused with a
                // prompt and the item is skipped.
                if (currentScene != null && currentScene.GetLocalPlayer() != null && currentScene.GetLocalPlayer().inAwaken)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.prompt_equipFail), null, null, 0, MsgPriority.Low, true, true);
                    ShowNextEquipInfo(null);
                    return;
                }

                // Invoked immediately: sends a MoveGoods request from the equipment bag to the
                // dress container, starts the 0.5 s cooldown, then advances to the next candidate.
                new System.Action(() =>
                {
                    if (curEquipInfo != null)
                    {
                        var msg = new Network.Messages.MoveGoods();
                        msg.m_itemUID = curEquipInfo.m_uid;
                        msg.m_source = (byte)ContainerType.Item_Location_Equip_Bag;
                        msg.m_target = (byte)ContainerType.Item_Location_Dress;
                        Network.Networker.Instance.SendMessage(msg);
                    }

                    lastDressTime = Time.time + 0.5f;
                    ShowNextEquipInfo(null);
                    
                })();
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guideEquip_doesntExistInBag), null, null, 0, MsgPriority.Low, true, true);
                ShowNextEquipInfo(null);
            }
        }

        /// <summary>
        /// Embeds the current rune by calling EmbedOffBeforeOn with the same target and uid list
        /// before RuneEmbedOn is sent, then shows the next rune. No cooldown is set on this path.
        /// </summary>
        void PutRune()
        {
            if (curRuneInfo == null || curRuneDb == null)
            {
                return;
            }

            var eoMsg = new Network.Messages.RuneEmbedOn();
            eoMsg.m_runeUIDs = new List<ulong>();
            eoMsg.m_runeUIDs.Add(curRuneInfo.m_runeUID);
            // Target 1 matches the GetRuneInfo(1, 0, subtype) lookup that AddRuneInfo uses to find
            // the rune a candidate is compared against.
            eoMsg.m_targetID = 1;
            Singleton<Rune.RuneManager>.Instance.EmbedOffBeforeOn(eoMsg.m_targetID, eoMsg.m_runeUIDs);
            Networker.Instance.SendMessage(eoMsg);
            
            ShowNextRuneInfo(null);
        }


        #region IGuideActionLayer
        bool? IGuideActionLayer.PreGuideActionDone { get; set; }
        /// <summary>
        /// Marks the pre-action as done and blocks the timed advance until AfterGuideAction runs.
        /// </summary>
        void IGuideActionLayer.PreGuideAction()
        {
            (this as IGuideActionLayer).PreGuideActionDone = true;
            isCouldBeCancel = false;
        }

        void IGuideActionLayer.AfterGuideAction()
        {
            isCouldBeCancel = true;
        }

        /// <summary>
        /// The guide may never skip its step on this panel, whatever the target.
        /// </summary>
        bool IGuideActionLayer.CouldBeSkip(GameObject uiTarget)
        {
            return false;
        }
        #endregion

        #region static
        /// <summary>
        /// Queues an item as an upgrade in either of two cases. The first is a weapon whose subtype
        /// passes the local player's CheckWeapon while CheckWeaponType is not 1. The second is an
        /// item whose equipForce beats BackpackInfoManager.equipForce for its type and which
        /// ItemCheck.CheckGuideEquip accepts. A nonzero suitLv also requires EquipLevel to equal
        /// it. A null item, or one without a config, is ignored.
        /// </summary>
        public static void AddEquipInfo(EquipInfo equip, int suitLv = 0)
        {
            if (equip != null)
            {
                var cfg = Cfgequipment.GetFromDict((int)equip.m_id);
                if (cfg == null)
                {
                    return;
                }
                if (suitLv > 0 && cfg.EquipLevel != suitLv)
                {
                    return;
                }

                bool isAutoUpdateWeapon = false;
                if (WorldState.activeScene != null)
                {
                    var player = WorldState.activeScene.GetLocalPlayer();
                    if (player != null && player.CheckWeaponType() != 1 && cfg.Type == (int)EquipmentDefine.EquipmentType.Weapon && player.CheckWeapon(cfg.SubType))
                    {
                        isAutoUpdateWeapon = true;
                    }
                }

                if (isAutoUpdateWeapon || (equip.equipForce > (float)BackpackInfoManager.equipForce[(int)cfg.Type] && ItemCheck.CheckGuideEquip(cfg)))
                {
                    var itemdb = equipInfos[(int)cfg.Type];
                    // Keeps only the strongest candidate per type; on a tie in equipForce the
                    // older entry stays.
                    if (itemdb == null || equip.equipForce > itemdb.equipForce)
                    {
                        equipInfos[(int)cfg.Type] = equip;
                        // The new item becomes current only if nothing is shown or the shown item
                        // has the same type. For example, with a weapon of force 100 on screen, a
                        // new weapon of force 150 replaces both the slot entry and the display,
                        // while a new armor piece only waits in its slot.
                        if (curEquipInfo == null || curEquipDb == null || curEquipDb.Type == cfg.Type)
                        {
                            curEquipInfo = equip;
                            curEquipDb = cfg;
                            // Reuses the open panel or opens it. The refresh may do nothing until
                            // loading finishes.
                            var panel = UIManager.Instance.FindUISceneByType<EquipmentGuidePanel>();
                            if (panel == null)
                            {
                                panel = UIManager.Instance.OpenScene<EquipmentGuidePanel>("UI/Panel/Guide/EquipmentGuidePanel");
                            }
                            if (panel != null)
                            {
                                panel.RefreshEquipInfo();
                            }
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// Queues a Common-type rune with m_pos 0 whose power exceeds that of the rune returned by
        /// GetRuneInfo(1, 0, subtype), counting 0 when there is none. For example, power 120 is
        /// queued against 100, and any positive power is queued against none.
        /// </summary>
        public static void AddRuneInfo(Network.Messages.RuneInfo ri)
        {
            if (ri.m_pos != 0)
            {
                return;
            }
            var cfg = Cfgrune.Get((int)ri.m_runeID);
            {
                if (cfg.Type != RuneType.Common)
                {
                    return;
                }
                int power = Singleton<Rune.RuneManager>.Instance.GetRuneInfoPower(ri);
                var oldRi = Singleton<Rune.RuneManager>.Instance.GetRuneInfo(1, 0, cfg.Subtype);
                int oldPower = oldRi == null ? 0 : Singleton<Rune.RuneManager>.Instance.GetRuneInfoPower(oldRi);
                if (power > oldPower)
                {
                    var itemdb = runeInfos[(int)cfg.Subtype];
                    // As with equipment, only a strictly stronger rune replaces the one already
                    // queued for this subtype.
                    if (itemdb == null || (power > Singleton<Rune.RuneManager>.Instance.GetRuneInfoPower(itemdb)))
                    {
                        runeInfos[(int)cfg.Subtype] = ri;
                        // The rune is shown immediately only when no rune and no equipment is
                        // current; otherwise it waits for ShowNextRuneInfo.
                        if (curRuneInfo == null && curEquipDb == null)
                        {
                            curRuneInfo = ri;
                            curRuneDb = cfg;
                            var guide = Game.GlobalUI.sharedInstance.Get<EquipmentGuidePanel>(GlobalUI.GroupId.Default);
                            guide.RefreshRuneInfo();
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Drops equipment with this id. If it is the shown item the panel advances; otherwise the
        /// first queued entry with that id is removed and the display is left as it is.
        /// </summary>
        public void CheckShowEquip(int equipID)
        {
            if (curEquipInfo != null && (long)curEquipInfo.m_id == equipID)
            {
                ShowNextEquipInfo(null);
                return;
            }

            if (equipInfos != null)
            {
                for (int i = 0; i < equipInfos.Length; i++)
                {
                    if (equipInfos[i] != null && equipID == (long)equipInfos[i].m_id)
                    {
                        equipInfos[i] = null;
                        return;
                    }
                }
            }
        }
        #endregion
    }
}
