/*
 * Runs the pet-equipment upgrade panel. OnUIResLoaded finds the child widgets, fills the equipment
 * grid from MAndPManager.Instance.EquipList and subscribes to the PetStrAck signal. Clicking a
 * grid node stores its data in m_curEquip, which DisplayAttribute, DisplayStuffUI and the button
 * handlers read to show the current and next-level attributes, the material cost and whether
 * upgrading is allowed. Upgrade requests go out as U2GS_PetStr messages, and NotifyPetStrAck
 * redraws the affected node and the detail area when the signal fires. The one-key button scans
 * the list for the first item it can upgrade and asks once for confirmation; while isOnekeyUpdate
 * is true, ContinuOnekeyUpdate moves index forward and sends the next request without asking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelroTo;
using UICommon;
using Common;
using PelnoTra;
using Network;
using Network.Messages;
using Locale;
using Database;

namespace MountAndPet
{
    public class RidePetEquipPanel : MonoBehaviour
    {
        #region UI定义
        /// <summary>
        /// Parent of the attribute rows. Rows are children named by their display index.
        /// </summary>
        private Transform m_list;
        /// <summary>
        /// Template row named "0". It is hidden and cloned for more rows, and it is never
        /// destroyed.
        /// </summary>
        private Transform m_node;
        /// <summary>
        /// Y position of the first row. DisplayAttribute places each later row one collider height
        /// below the one before it.
        /// </summary>
        private float m_firstNodeY;
        /// <summary>
        /// button提升
        /// </summary>
        private Transform m_buttonUp;
        private UISprite m_buttonUpSprite;
        private BoxCollider m_buttonUpBox;
        /// <summary>
        /// button一键提升
        /// </summary>
        private Transform m_buttonUpAKey;
        private UISprite m_buttonUpAKeySprite;
        private BoxCollider m_buttonUpAKeyBox;
        /// <summary>
        /// 材料
        /// </summary>
        private Transform m_stuff;
        private UILabel m_stuffValue;
        private UISprite m_stuffIcon;
        /// <summary>
        /// 装备的右边
        /// </summary>
        private Transform m_listEquip;
        /// <summary>
        /// Template equipment node named "0". Because DisplayEquip looks nodes up by index name, it
        /// finds this template for index 0 and turns it back on.
        /// </summary>
        private Transform m_nodeEquip;
        private float m_firstNodeEquipY;
        #endregion

        /// <summary>
        /// 当前选中的装备
        /// </summary>
        private GameObject m_curSelectedEquip = null;
        /// <summary>
        /// 当前选中的装备数据
        /// </summary>
        private PetEquipInfo m_curEquip = null;
        /// <summary>
        /// 总的材料数量
        /// </summary>
        private int m_stuffNumberAll = 0;
        /// <summary>
        /// 当前装备升级需要的材料
        /// </summary>
        private int m_stuffNumber = 0;
        /// <summary>
        /// 当前装备升级需要的材料ID
        /// </summary>
        private int m_stuffID = 0;

        #region CFG
        private Transform m_EquipPanel;
        private PelroTo.VFX.BindVFXContainer m_vfxCont;
        //全部装备
        private GameObject ContentObj;
        private UILabel equipName;
        private GameObject closeContent;
        /// <summary>
        /// List index of the selected node, parsed from its name. OnButtonUpdate and OnekeyUpdate
        /// read it.
        /// </summary>
        private int currentIndex;
        #endregion

        /// <summary>
        /// Effect resource that PlayVFX plays on a node after it is upgraded.
        /// </summary>
        public static string EffectPath = "ui/vfx_25_38";

        /// <summary>
        /// Every other method uses the transforms cached here, so this must run before them.
        /// </summary>
        public void OnUIResLoaded()
        {
            this.m_EquipPanel = base.transform.Find("Anchor/Offset/EquipPanel");
            this.m_EquipPanel.gameObject.SetActive(true);

            this.m_listEquip = this.m_EquipPanel.Find("Equip");
            this.m_nodeEquip = this.m_EquipPanel.Find("Equip/0");
            this.m_firstNodeEquipY = this.m_nodeEquip.localPosition.y;

            this.m_list = this.m_EquipPanel.Find("Content/Attribute/List");
            this.m_node = this.m_EquipPanel.Find("Content/Attribute/List/0");
            this.m_firstNodeY = this.m_node.localPosition.y;

            this.m_stuff = this.m_EquipPanel.Find("Content/Attribute/Stuff");
            this.m_stuffValue = this.m_stuff.Find("Value").GetComponent<UILabel>();
            this.m_stuffIcon = this.m_stuff.Find("Icon").GetComponent<UISprite>();

            this.m_buttonUp = this.m_EquipPanel.Find("Content/Attribute/ButtonUpdate");
            this.m_buttonUpSprite = this.m_buttonUp.GetComponent<UISprite>();
            this.m_buttonUpBox = this.m_buttonUp.GetComponent<BoxCollider>();

            this.m_buttonUpAKey = this.m_EquipPanel.Find("Content/Attribute/ButtonUpdateAKey");
            this.m_buttonUpAKeySprite = this.m_buttonUpAKey.GetComponent<UISprite>();
            this.m_buttonUpAKeyBox = this.m_buttonUpAKey.GetComponent<BoxCollider>();

            UIEventListener.Get(this.m_buttonUp.gameObject).onClick += OnButtonUpdate;
            UIEventListener.Get(this.m_buttonUpAKey.gameObject).onClick += OnekeyUpdate;

            ContentObj = base.transform.Find("Anchor/Offset/EquipPanel/Content").gameObject;
            equipName = base.transform.Find("Anchor/Offset/EquipPanel/Content/Attribute/Title/Label").GetComponent<UILabel>();
            closeContent = base.transform.Find("Anchor/Offset/EquipPanel/Content/Attribute/close").gameObject;
            // Uses "=" rather than "+=", so this handler replaces any earlier one. It only hides
            // the detail area, and OnSelectedEquip shows it again.
            UIEventListener.Get(closeContent).onClick = (go) => { ContentObj.SetActive(false); };

            // The upgrade button stays hidden until a node is selected (see OnSelectedEquip).
            m_buttonUp.gameObject.SetActive(false);
            FillString();
            // Nothing is selected yet, so only this call has a visible effect. DisplayAttribute
            // just trims the rows back to the template, and DisplayStuffUI returns false without
            // changing anything.
            DisplayEquip();
            DisplayAttribute();
            DisplayStuffUI();

            // Removed again in OnDestroy so the signal never calls a destroyed panel.
            Game.Sig.MountAndPet.slot_PetStrAck += NotifyPetStrAck;
        }

        /// <summary>
        /// Turns EquipPanel back on every frame if something else has deactivated it.
        /// </summary>
        void Update()
        {
            if (!m_EquipPanel.gameObject.activeSelf)
                m_EquipPanel.gameObject.SetActive(true);
        }

        private void FillString()
        {
            m_buttonUpAKey.Find("Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.MountAndPet_upEquipLevelAKey);
        }

        /// <summary>
        /// 设置装备
        /// </summary>
        private void DisplayEquip()
        {
            // Node i is named i.ToString(), so a node's name is also its index in EquipList. Nodes
            // are reused if they exist and cloned from the template if not. A null list leaves the
            // grid empty.
            List<PetEquipInfo> equipinfoList = MAndPManager.Instance.EquipList;

            int displayIndex = 0;
            GameObject nodeEquip = m_nodeEquip.gameObject;
            nodeEquip.SetActive(false);
            BoxCollider nodeEquipBox = m_nodeEquip.GetComponent<BoxCollider>();

            for (int i = 0; equipinfoList != null && i < equipinfoList.Count; ++i)
            {
                PetEquipInfo data = equipinfoList[i];

                Transform trans = this.m_listEquip.Find(displayIndex.ToString());
                if (trans == null)
                {
                    trans = GameObject.Instantiate(nodeEquip).transform;
                    trans.name = displayIndex.ToString();
                    trans.parent = m_listEquip;
                    trans.localScale = Vector3.one;
                }
                trans.gameObject.SetActive(true);
                // Stores the PetEquipInfo reference on the node. OnSelectedEquip and CheckLevelUp
                // read it back from there.
                UICustomDataHolder.Get(trans.gameObject).data = data;
                UIEventListener.Get(trans.gameObject).onClick = OnSelectedEquip;

                trans.Find("Selected").gameObject.SetActive(false);
                this.UpdateEquipOne(data, trans);

                ++displayIndex;
            }

            // Lays the active nodes out again after children were added or turned on.
            m_listEquip.GetComponent<UIGrid>().Reposition();

            //检查是否能升级了
            CheckLevelUp();
        }

        /// <summary>
        /// 装备按钮选中响应
        /// </summary>
        /// <param name="go"></param>
        private void OnSelectedEquip(GameObject go)
        {
            bool bInit = false;
            // The detail area is reloaded only when the selection changes. Clicking the same node
            // again only re-shows ContentObj.
            if (m_curSelectedEquip == null || go != m_curSelectedEquip)//如果这次了没有选中，或者这次选中跟上次选中不一样
            {
                m_curEquip = UICustomDataHolder.Get(go).data as PetEquipInfo;
                DisplayAttribute();
                bInit = DisplayStuffUI();
                //保证此时是可显示的，否则他带出来的一键升级始终不亮
                SetUpBtnState(m_curEquip.m_equipLv < LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) && m_curEquip.m_equipLv < CfgpetEquipmentLevel.maxLevel && bInit);
            }

            // Moves the "Selected" highlight from the old node to the new one.
            if (m_curSelectedEquip != null)
            {
                m_curSelectedEquip.transform.Find("Selected").gameObject.SetActive(false);
            }
            m_curSelectedEquip = go;
            if (m_curSelectedEquip != null)
            {
                m_curSelectedEquip.transform.Find("Selected").gameObject.SetActive(true);
            }

            m_buttonUp.gameObject.SetActive(m_curSelectedEquip != null);

            CheckStuffShow();
            string cIndex = go.name;
            // Depends on the index-based node names set in DisplayEquip.
            currentIndex = int.Parse(cIndex);
            CfgpetEquipment equipment = CfgpetEquipment.Get(m_curEquip.m_equipID);
            equipName.text = equipment != null ? equipment.Name : "";
            // When the equipment config is missing, the name is blank and the quality-0 colour is
            // used.
            equipName.color = Goods.GoodsValue.GetColor(equipment != null ? equipment.quality : 0);

            ContentObj.SetActive(true);
        }

        /// <summary>
        /// Always switches both buttons together. Turning off the collider is what actually blocks
        /// clicks; the grey colour is only visual.
        /// </summary>
        private void SetUpBtnState(bool canUp)
        {
            if (canUp)
            {
                this.m_buttonUpSprite.color = Color.white;
                this.m_buttonUpBox.enabled = true;

                this.m_buttonUpAKeySprite.color = Color.white;
                this.m_buttonUpAKeyBox.enabled = true;
            }
            else
            {
                this.m_buttonUpSprite.color = Color.grey;
                this.m_buttonUpBox.enabled = false;

                this.m_buttonUpAKeySprite.color = Color.grey;
                this.m_buttonUpAKeyBox.enabled = false;
            }
        }

        /// <summary>
        /// Shows each node's "Mark" badge when its next level is affordable. Nodes with no
        /// PetEquipInfo or no Mark child are skipped.
        /// </summary>
        private void CheckLevelUp()
        {
            for (int i = 0; i < this.m_listEquip.childCount; ++i)
            {
                PetEquipInfo info = UICustomDataHolder.Get(this.m_listEquip.GetChild(i).gameObject).data as PetEquipInfo;
                if (info != null)
                {
                    Transform trans = this.m_listEquip.GetChild(i).Find("Mark");
                    if (trans != null)
                    {
                        //等级已经达到玩家等级了，不再判断升级材料
                        if (info.m_equipLv >= LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) || info.m_equipLv >= CfgpetEquipmentLevel.maxLevel)
                        {
                            trans.gameObject.SetActive(false);
                            continue;
                        }
                        int needNum, ownNum, stuffID;
                        // When there is no next-level config, both counts stay 0. The badge then
                        // shows unless one of the level checks above has already hidden it.
                        CalNeedAndOwnStuff(info, out needNum, out ownNum, out stuffID);
                        trans.gameObject.SetActive(ownNum >= needNum ? true : false);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the config for the next level (current level + 1). coin[0] is expected to be a
        /// pair of [currency id, amount]. For example, coin[0] = {id, 300} gives needStuff 300, and
        /// ownStuff is the player's balance of that id. All outputs stay 0 for a null item or a
        /// missing config.
        /// </summary>
        public static void CalNeedAndOwnStuff(PetEquipInfo equipInfo, out int needStuff, out int ownStuff, out int stuffID)
        {
            needStuff = 0;
            ownStuff = 0;
            stuffID = 0;

            if (equipInfo != null)
            {
                //是否可以显示检查该按钮
                CfgpetEquipmentLevel levelCfg = CfgpetEquipmentLevel.Get(equipInfo.m_equipLv + 1);
                if (levelCfg != null && levelCfg.coin != null)
                {
                    if (levelCfg.coin.Length != 0)
                    {
                        int[] stuffArr = levelCfg.coin[0];
                        // A first entry that is missing or malformed leaves stuffID at 0. The
                        // balance below is then looked up for id 0.
                        if (stuffArr != null && stuffArr.Length == 2)
                        {
                            stuffID = stuffArr[0];
                            needStuff = stuffArr[1];
                        }
                    }

                    ownStuff = RoleDefine.GetCoinNumByWealthyUseType(stuffID);
                }
            }
        }

        /// <summary>
        /// 如果达到最大等级了，就不显示材料了
        /// </summary>
        private void CheckStuffShow()
        {
            // Hides the material row once the item reaches the config maximum level.
            if (m_curEquip != null)
            {
                m_stuff.gameObject.SetActive(m_curEquip.m_equipLv >= CfgpetEquipmentLevel.maxLevel ? false : true);
            }
        }

        /// <summary>
        /// Opens the item tip for the material id that DisplayStuffUI stored last.
        /// </summary>
        private void OnButtonStuff(GameObject go)
        {
            Singleton<BaseTips>.Instance.TipsPanelShow(m_stuffID, go, true,null, null, null, true);
        }
        /// <summary>
        /// Reads the item again through the node at currentIndex. A level at or above the player's
        /// level gets a prompt and a sound, and nothing is sent.
        /// </summary>
        private void OnButtonUpdate(GameObject go)
        {
            PetEquipInfo info = UICustomDataHolder.Get(m_listEquip.Find(currentIndex.ToString()).gameObject).data as PetEquipInfo;
            if (info != null && info.m_equipLv >= LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.petEquipAttention), null, null, 0, MsgPriority.Low, true, true);
                EventSound.play(22);
                return;
            }

            // Compares against the totals from the last DisplayStuffUI call, not against freshly
            // read balances.
            if (m_stuffNumberAll >= m_stuffNumber)
            {
                if (m_curEquip != null)
                {
                    // OperateCD throttles repeated requests using a 0.5 interval. A refused
                    // request just plays the failure sound.
                    if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.PET_UPGRADE, true, 0.5f))
                    {
                        EventSound.play(22);
                        return;
                    }
                    U2GS_PetStr ackInfo = new U2GS_PetStr();
                    ackInfo.m_equipID = m_curEquip.m_equipID;
                    ackInfo.m_type = (byte)PetUpdateType.Normal;
                    Networker.Instance.SendMessage(ackInfo);
                    EventSound.play(31);
                }
            }
            else
            {
                EventSound.play(22);
            }
        }

        /// <summary>
        /// Value sent in U2GS_PetStr.m_type. Normal is used by the single and one-key scan
        /// requests; AKey is sent by OnButtonUpdateAKey.
        /// </summary>
        public enum PetUpdateType
        {
            Normal = 0,
            AKey = 1,
        }

        /// <summary>
        /// Position in EquipList that the one-key chain last handled. Exposed through GetIndex.
        /// </summary>
        private int index;
        public int GetIndex {
            get
            {
                return index;
            }
        }
        /// <summary>
        /// True while a one-key chain is running, from the confirmation of its first eligible item
        /// on; later items are sent directly.
        /// </summary>
        private bool isOnekeyUpdate;
        public bool IsOnekeyUpdate
        {
            get
            {
                return isOnekeyUpdate;
            }
            set
            {
                isOnekeyUpdate = value;
            }
        }

        /// <summary>
        /// Scans from currentIndex, or from 0 when m_isNewRound is set, and acts only on the first
        /// item that has a next-level config, is below the player's level, can be afforded and has
        /// an equipment config. At most one request or one dialog comes from each pass. checkTime
        /// counts the items visited. If the scan started at 0 and found nothing (checkTime equals
        /// Count), it falls back to a normal request for the selected item. If it started mid-list,
        /// ContinuOnekeyUpdate(true) restarts it from 0.
        /// </summary>
        private void OnekeyUpdate(GameObject obj)
        {
            int playerLv = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            int checkTime = 0;
            List<PetEquipInfo> equipinfoList = MAndPManager.Instance.EquipList;
            if (equipinfoList != null && equipinfoList.Count > 0)
            {
                for (int i = m_isNewRound ? 0 : currentIndex; i < equipinfoList.Count; i++)
                {
                    checkTime++;
                    index = i;
                    int infoID = equipinfoList[i].m_equipID;
                    int equipNum = 0;
                    int stuffNum = 0;
                    int stuffID = 0;
                    //是否可以显示检查该按钮
                    CfgpetEquipmentLevel levelCfg = CfgpetEquipmentLevel.Get(equipinfoList[i].m_equipLv + 1);
                    if (levelCfg != null)
                    {
                        // coin[0] is read here as [id, amount] with no length check.
                        stuffID = levelCfg.coin[0][0];
                        equipNum = levelCfg.coin[0][1];
                        stuffNum = RoleDefine.GetCoinNumByWealthyUseType(stuffID);

                        CfgpetEquipment equipCfg = CfgpetEquipment.Get(infoID);
                        // The prompt is raised for every scanned item at or above the player's
                        // level, but the scan still continues.
                        if (equipinfoList[i].m_equipLv >= playerLv)
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.petEquipAttention), null, null, 0, MsgPriority.Low, true, true);
                        }
                        if (equipinfoList[i].m_equipLv < playerLv && stuffNum >= equipNum && equipCfg != null)
                        {
                            // Once the chain is running, no further confirmation is asked for.
                            if (isOnekeyUpdate)
                            {
                                U2GS_PetStr ackInfo1 = new U2GS_PetStr();
                                ackInfo1.m_equipID = (byte)infoID;
                                ackInfo1.m_type = (byte)0;
                                Networker.Instance.SendMessage(ackInfo1);
                            }
                            else
                            {
                                ButtonInformation bi1 = new ButtonInformation();
                                bi1.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                                bi1.buttonFunc = null;
                                ButtonInformation bi2 = new ButtonInformation();
                                bi2.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                                // The lambda captures this iteration's infoID. Confirming starts
                                // the chain and sends the first request.
                                bi2.buttonDelegate += (GameObject btn) =>
                                {
                                    if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.PET_UPGRADE, true, 0.5f))
                                    {
                                        return;
                                    }
                                    isOnekeyUpdate = true;
                                    U2GS_PetStr ackInfo2 = new U2GS_PetStr();
                                    ackInfo2.m_equipID = (byte)infoID;
                                    ackInfo2.m_type = (byte)0;
                                    Networker.Instance.SendMessage(ackInfo2);
                                };
                                string uiText = TextManager.GetText_S(TextDef.MountAndPet_upEquipLevelAKeyConfirm);
                                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, uiText, bi2, bi1, 0, MsgPriority.Low, true, true);
                            }
                            return;
                        }

                        // Reaching the last item without a match sends a normal request for the
                        // selected item. This needs the selected item to be below the player's
                        // level and the cooldown to pass.
                        if (i == equipinfoList.Count - 1)
                        {
                            if (equipinfoList[currentIndex].m_equipLv >= playerLv)
                            {
                                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.petEquipAttention), null, null, 0, MsgPriority.Low, true, true);
                                return;
                            }
                            else
                            {
                                isOnekeyUpdate = false;
                                index = 0;
                                if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.PET_UPGRADE, true, 0.5f))
                                {
                                    return;
                                }
                                U2GS_PetStr ackInfo = new U2GS_PetStr();
                                ackInfo.m_equipID = (byte)equipinfoList[currentIndex].m_equipID;
                                ackInfo.m_type = (byte)PetUpdateType.Normal;
                                Networker.Instance.SendMessage(ackInfo);
                            }
                        }
                    }
                }
                // Example: with 3 items and currentIndex 1, a failed scan visits items 1 and 2, so
                // checkTime is 2 and the scan restarts from 0. That second pass visits all 3 items
                // and ends here, so the recursion stops.
                if (checkTime == equipinfoList.Count)
                {
                    isOnekeyUpdate = false;
                    index = 0;
                    if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.PET_UPGRADE, true, 0.5f))
                    {
                        return;
                    }
                    if (equipinfoList[currentIndex].m_equipLv >= playerLv)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.petEquipAttention), null, null, 0, MsgPriority.Low, true, true);
                    }
                    else
                    {
                        U2GS_PetStr ackInfo = new U2GS_PetStr();
                        ackInfo.m_equipID = (byte)equipinfoList[currentIndex].m_equipID;
                        ackInfo.m_type = (byte)PetUpdateType.Normal;
                        Networker.Instance.SendMessage(ackInfo);
                    }
                }
                else
                {
                    ContinuOnekeyUpdate(true);
                }
            }
        }

        /// <summary>
        /// Stays true after a restart until ContinuOnekeyUpdate(false) runs. Until then, later
        /// one-key clicks also start at 0.
        /// </summary>
        bool m_isNewRound; //是否是新的一轮
        /// <summary>
        /// Moves index forward by one. It sends directly when the item there is below the player's
        /// level and affordable; otherwise it recurses to the next item. Example: with 4 items and
        /// index 1, the call checks item 2. If item 2 is unaffordable, it recurses to item 3, the
        /// last one. If that also fails, it calls itself with true, which restarts OnekeyUpdate
        /// from 0.
        /// </summary>
        public void ContinuOnekeyUpdate(bool isNewRound)
        {
            int playerLv = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            m_isNewRound = isNewRound;
            index++;
            List<PetEquipInfo> equipinfoList = MAndPManager.Instance.EquipList;
            // A new round resets the position and sends control back to the full scan.
            if (isNewRound)
            {
                index = 0;
                OnekeyUpdate(null);
                return;
            }

            // Moving past the end, for example after the last item was sent, ends the chain.
            if (index >= equipinfoList.Count)
            {
                isOnekeyUpdate = false;
                index = 0;
                return;
            }
            PetEquipInfo equipInfo = equipinfoList[index];
            int infoID = equipInfo.m_equipID;
            int equipNum = 0;
            int stuffNum = 0;
            int stuffID = 0;
            if (equipInfo != null)
            {
                //是否可以显示检查该按钮
                CfgpetEquipmentLevel levelCfg = CfgpetEquipmentLevel.Get(equipInfo.m_equipLv + 1);
                if (levelCfg != null)
                {
                    stuffID = levelCfg.coin[0][0];
                    equipNum = levelCfg.coin[0][1];
                    stuffNum = RoleDefine.GetCoinNumByWealthyUseType(stuffID);

                    if (equipInfo.m_equipLv >= playerLv)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.petEquipAttention), null, null, 0, MsgPriority.Low, true, true);
                    }
                    // Unlike OnekeyUpdate, this path neither checks the equipment config nor calls
                    // OperateCD.
                    if (equipInfo.m_equipLv < playerLv && stuffNum >= equipNum)
                    {
                        isOnekeyUpdate = true;
                        U2GS_PetStr ackInfo = new U2GS_PetStr();
                        ackInfo.m_equipID = (byte)infoID;
                        ackInfo.m_type = (byte)0;
                        Networker.Instance.SendMessage(ackInfo);
                    }
                    else
                    {
                        if (index == equipinfoList.Count - 1)
                        {
                            ContinuOnekeyUpdate(true);
                        }
                        else
                        {
                            ContinuOnekeyUpdate(false);
                        }
                    }
                }
                else
                {
                    if (index == equipinfoList.Count - 1)
                    {
                        ContinuOnekeyUpdate(true);
                    }
                    else
                    {
                        ContinuOnekeyUpdate(false);
                    }
                }
            }
            else
            {
                if (index == equipinfoList.Count - 1)
                {
                    ContinuOnekeyUpdate(true);
                }
                else
                {
                    ContinuOnekeyUpdate(false);
                }
            }
        }

        private int onekeyCostID;
        /// <summary>
        /// With enough material it asks for confirmation, showing the equipment name in its quality
        /// colour. Confirming sends an AKey request for whatever item is selected at that moment.
        /// Without enough material it opens the item-source jump panel for the current material id.
        /// </summary>
        private void OnButtonUpdateAKey(GameObject go)
        {
            if (m_stuffNumberAll >= m_stuffNumber)
            {
                if (m_curEquip != null)
                {
                    CfgpetEquipment equipInfo = CfgpetEquipment.Get(m_curEquip.m_equipID);
                    if (equipInfo != null)
                    {
                        ButtonInformation bi1 = new ButtonInformation();
                        bi1.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                        bi1.buttonFunc = null;
                        ButtonInformation bi2 = new ButtonInformation();
                        bi2.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                        bi2.buttonDelegate += (GameObject btn) =>
                        {
                            if (m_curEquip != null)
                            {
                                if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.PET_UPGRADE, true, 0.5f))
                                {
                                    return;
                                }
                                U2GS_PetStr ackInfo = new U2GS_PetStr();
                                ackInfo.m_equipID = m_curEquip.m_equipID;
                                ackInfo.m_type = (byte)PetUpdateType.AKey;
                                Networker.Instance.SendMessage(ackInfo);
                            }
                        };
                        string uiText = string.Format(TextManager.GetText_S(TextDef.MountAndPet_upEquipLevelAKeyConfirm), Goods.GoodsValue.GetRGBColor(equipInfo.quality), equipInfo.Name);
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, uiText, bi2, bi1, 0, MsgPriority.Low, true, true);
                    }
                }
            }
            else
            {
                ItemJumpPanel.ItemJump(m_stuffID, new Common.UIPanelName[] { Common.UIPanelName.RidePetPanel });
            }
        }
        /// <summary>
        /// 通知物品升级消息
        /// </summary>
        /// <param name="index"></param>
        private void NotifyPetStrAck(int index)
        {
            // The signal's index is used both for EquipList and for the grid child. This relies on
            // DisplayEquip having added the nodes in list order.
            PetEquipInfo infoTmp = MAndPManager.Instance.EquipList[index];

            this.UpdateEquipOne(infoTmp, this.m_listEquip.GetChild(index));
            // DisplayAttribute and DisplayStuffUI still read m_curEquip. The button state, badges
            // and title use the acknowledged item.
            DisplayAttribute();
            bool bInit = DisplayStuffUI();
            SetUpBtnState(infoTmp.m_equipLv < LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) && infoTmp.m_equipLv < CfgpetEquipmentLevel.maxLevel && bInit);
            CheckLevelUp();
            CheckStuffShow();
            PlayVFX(this.m_listEquip.GetChild(index));
            CfgpetEquipment equipment = CfgpetEquipment.Get(infoTmp.m_equipID);
            equipName.text = equipment != null ? equipment.Name : "";
            equipName.color = Goods.GoodsValue.GetColor(equipment != null ? equipment.quality : 0);
        }

        /// <summary>
        /// 获取当前装备所需的材料
        /// </summary>
        private bool DisplayStuffUI()
        {
            bool bInit = false;
            //更新当前材料数量与所需数量
            if (m_curEquip != null)
            {
                m_stuffID = 0;
                m_stuffNumber = 0;
                m_stuffNumberAll = 0;
                CfgpetEquipmentLevel levCfg = CfgpetEquipmentLevel.Get(m_curEquip.m_equipLv + 1);
                if (levCfg == null) return false;

                int[][] itemArr = levCfg.coin;
                // Only the first cost entry is used, read as [id, amount].
                int stuffID = itemArr[0][0];
                m_stuffNumber = itemArr[0][1];
                m_stuffNumberAll = RoleDefine.GetCoinNumByWealthyUseType(stuffID);

                UIResourPath.SetAllIcon(ResourceType.Public, m_stuffIcon, UIResourPath.GetMoneyIcon(stuffID));
                bInit = SetMaterial(stuffID, m_stuffValue, m_stuffNumber, m_stuffNumberAll);
            }
            return bInit;
        }

        /// <summary>
        /// Writes "need/have" to the label. When the player has too little, the have part is
        /// prefixed with the red colour tag. For example, need 50 and have 30 shows 30 in red and
        /// returns false.
        /// </summary>
        private bool SetMaterial(int type, UILabel label, int needNum, int haveNum)
        {
            bool haveEnought = haveNum >= needNum;
            string text = haveEnought ? UIData.FormatNum(needNum, 1) + "/" + UIData.FormatNum(haveNum, 1) : UIData.FormatNum(needNum, 1) + "/" + "[FF0000FF]" + UIData.FormatNum(haveNum, 1);
            label.text = text;
            return haveEnought;
        }

        /// <summary>
        /// 设置装备
        /// </summary>
        /// <param name="data"></param>
        /// <param name="node"></param>
        private void UpdateEquipOne(PetEquipInfo data, Transform node)
        {
            node.Find("Level/Label").GetComponent<UILabel>().text = data.m_equipLv.ToString();
            CfgpetEquipment cfg = CfgpetEquipment.Get(data.m_equipID);
            if (cfg != null)
            {
                UIResourPath.SetQualityBgGrid(node.Find("Quality").GetComponent<UISprite>(), cfg.quality);
                UIResourPath.SetAllIcon(ResourceType.Item, node.Find("Icon").GetComponent<UISprite>(), cfg.Icon.ToString());
                UILabel labelName = node.Find("Right/Name/Label").GetComponent<UILabel>();
                labelName.text = cfg.Name;
                labelName.effectStyle = UILabel.Effect.Shadow;
                UILabel labelDesc = node.Find("Right/Desc/Label").GetComponent<UILabel>();
                labelDesc.text = cfg.info;
                labelDesc.effectStyle = UILabel.Effect.Shadow;
            }
        }

        /// <summary>
        /// 设置属性
        /// </summary>
        private void DisplayAttribute()
        {
            List<PropsDefine> propListCur = new List<PropsDefine>();
            List<PropsDefine> propListNext = new List<PropsDefine>();
            if (m_curEquip != null)
            {
                MAndPManager.Instance.CalcEquipPros(propListCur, m_curEquip.m_equipID, m_curEquip.m_equipLv);
                MAndPManager.Instance.CalcEquipPros(propListNext, m_curEquip.m_equipID, m_curEquip.m_equipLv + 1);
            }

            int displayIndex = 0;
            GameObject proto = m_node.gameObject;
            proto.SetActive(false);
            BoxCollider box = m_node.GetComponent<BoxCollider>();

            for (int i = 0; i < propListCur.Count; ++i)
            {
                PropsDefine pro = propListCur[i];
                CfgbattlePropInfo cfg = CfgbattlePropInfo.Get(pro.key);
                if (cfg == null)
                    continue;

                Transform trans = this.m_list.Find(displayIndex.ToString());
                if (trans == null)
                {
                    trans = GameObject.Instantiate(proto).transform;
                    trans.name = displayIndex.ToString();
                    trans.parent = m_list;
                    trans.localScale = Vector3.one;
                }
                // Rows are placed by hand rather than by a grid. Example: with first Y 100 and
                // collider height 30, row 2 sits at 100 - 60 = 40.
                trans.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - box.size.y * displayIndex, 0);
                trans.gameObject.SetActive(true);

                // Property key 18 uses a dedicated display text instead of the config description.
                trans.Find("Label").GetComponent<UILabel>().text = pro.key == 18 ? TextManager.GetText_S(TextDef.attribute_life_show) : cfg.desc;
                trans.Find("From").GetComponent<UILabel>().text = UIData.GetAttributrInfo(1, (int)pro.value, false);
                // m_curEquip cannot be null here, because the list is empty whenever it is.
                if (m_curEquip.m_equipLv < CfgpetEquipmentLevel.maxLevel)
                {
                    // Indexes the next-level list with the same i. This relies on both lists
                    // holding the same properties in the same order.
                    trans.Find("To").GetComponent<UILabel>().text = UIData.GetAttributrInfo(1, (int)propListNext[i].value, false);
                }
                else
                {
                    trans.Find("To").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.godWeapon_upmax);
                }
                ++displayIndex;
            }
            // Destroys the leftover rows above the last one used, but never child 0, the template.
            // Example: with 5 children and 3 rows shown, children 4 and 3 are destroyed.
            for (int i = this.m_list.childCount - 1, imin = System.Math.Max(displayIndex, 1); i >= imin; --i)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }

            m_list.GetComponent<UIScrollView>().ResetPosition();
        }
        /// <summary>
        /// 播放特效
        /// </summary>
        /// <param name="trans"></param>
        private void PlayVFX(Transform trans)
        {
            //特效
            if (trans != null)
            {
                // Plays the upgrade effect at the node's world position on the top UI layer.
                VFXManager.Instance.PlayAt(EffectPath, trans.position, LayerUtils.UITop, null, 1.0f, 0.1f, true, true);
            }
        }

        /// <summary>
        /// 销毁
        /// </summary>
        protected void OnDestroy()
        {
            // Both loops stop before child 0, so the templates are left for the hierarchy to
            // destroy.
            for (int i = this.m_listEquip.childCount - 1; i > 0; --i)
            {
                Destroy(m_listEquip.GetChild(i).gameObject);
            }
            for (int i = this.m_list.childCount - 1; i > 0; --i)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }

            if (m_vfxCont != null)
            {
                m_vfxCont.StopAll();
                m_vfxCont = null;
            }

            // Matches the subscription in OnUIResLoaded.
            Game.Sig.MountAndPet.slot_PetStrAck -= NotifyPetStrAck;
        }
    }
}
