/*
 * Drives a pet PVE screen: a scrolling chapter/node catalog, the player's team lineup, the
 * selected node's enemy team, gift items and power cost, and a star-count reward button.
 * OnUIResLoaded resolves child transforms and subscribes to the MountAndPet signals, and
 * OnPreDestroy unsubscribes them and destroys the spawned list nodes. Data comes from
 * PetActivityManager and MAndPManager and is rebuilt whenever a sync signal fires. Selecting a
 * catalog leaf feeds the enemy team, gift and power views. Buttons either open other panels or
 * send network requests, and results come back through the sync signals.
 */
using System;
using System.Collections.Generic;
using Common;
using Game;
using Locale;
using Network;
using Network.Messages;
using Res;
using Database;
using Goods;
using UICommon;
using UnityEngine;

namespace MountAndPet
{
    public class PetPVEPanel : UIScene
    {
        /// <summary>
        /// Number of the chapter header clicked most recently, or -1 before any click; OnSelected
        /// compares against it to decide whether the current leaf selection survives a redraw.
        /// </summary>
        private int m_postExpandIndex = -1;
        /// <summary>
        /// Vertical gaps used by DisplayCatalog: a chapter header sits distanceRootAndLeaf below
        /// the running Y and takes distance plus that gap again, while each leaf takes distance.
        /// RepositionCatalog uses half of distance plus the small gap as its scroll margin.
        /// </summary>
        private float distanceRootAndLeaf = 5f;
        private float distance = 50f;

        /// <summary>
        /// Built-in slot "0" under m_myTeamlist doubles as the first team slot and as the template
        /// cloned for every other team and enemy slot.
        /// </summary>
        private Transform m_myTeamlist;
        private Transform m_teamNode;
        private UILabel m_myTeamBattleValue;

        private Transform m_otherTeamlist;
        private UILabel m_otherTeamBattleValue;
        private UILabel m_giftMoney;
        private UILabel m_giftExp;
        /// <summary>
        /// Goods node prefab cloned for each gift entry; OnUIResLoaded attaches a GoodsNodeInfo to
        /// it, so every clone carries one.
        /// </summary>
        private UnityEngine.Object m_itemNode;
        private Transform m_giftlist;
        private GameObject m_curSelectedGift;

        private UILabel m_powerValue;

        private UILabel m_rewardExp;
        private UILabel m_rewardMoney;
        private Transform m_buttonGet;


        /// <summary>
        /// m_catalogRoot and m_myTeamLeaf are templates for chapter headers and leaf nodes, cloned
        /// into m_catalogList itself; m_curSelected is the highlighted leaf, and m_selectedNode is
        /// the leaf chosen by the last DisplayCatalog pass.
        /// </summary>
        private Transform m_catalogList;
        private Transform m_catalogRoot;
        private Transform m_myTeamLeaf;
        private GameObject m_curSelected;
        private Transform m_selectedNode;

        protected override void OnUIResLoaded()
        {
            // Every subscription here has a matching removal in OnPreDestroy, so adding a signal
            // means adding its removal there too.
            Sig.MountAndPet.slot_SynCatalog += SynCatalog;
            Sig.MountAndPet.slot_SynRewardLevel += SynRewardLevel;
            Sig.MountAndPet.slot_SynStandSort += SynStandSort;
            Sig.MountAndPet.slot_SynPower += SynPower;

            // The Display methods use these lookups, so they must be resolved before OnStart or
            // any sync handler runs.
            m_myTeamBattleValue = rootTransform.Find("MyTeam/BattleValue").GetComponent<UILabel>();
            m_myTeamlist = rootTransform.Find("MyTeam/List");
            m_teamNode = m_myTeamlist.Find("0");

            m_otherTeamBattleValue = rootTransform.Find("OtherTeam/BattleValue").GetComponent<UILabel>();
            m_otherTeamlist = rootTransform.Find("OtherTeam/List");
            m_giftMoney = rootTransform.Find("Gift/Money/Value").GetComponent<UILabel>();
            m_giftExp = rootTransform.Find("Gift/Exp/Value").GetComponent<UILabel>();
            m_giftlist = rootTransform.Find("Gift/List");
            m_itemNode = ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/PlayerInfoPanel/GoodsNode");
            (m_itemNode as GameObject).AddComponent<GoodsNodeInfo>();

            m_powerValue = rootTransform.Find("Power/Stuff/Value").GetComponent<UILabel>();
            UIEventListener.Get(rootTransform.Find("Power/ButtonBuy").gameObject).onClick += OnBuyPower;
            UIEventListener.Get(rootTransform.Find("Power/ButtonCleanOut").gameObject).onClick += OnCleanOut;
            UIEventListener.Get(rootTransform.Find("Power/ButtonBattle").gameObject).onClick += OnBattle;

            m_rewardExp = rootTransform.Find("Reward/Stuff/Value").GetComponent<UILabel>();
            m_rewardMoney = rootTransform.Find("Reward/DiamdFrame/Label").GetComponent<UILabel>();
            m_buttonGet = rootTransform.Find("Reward/button");
            UIEventListener.Get(m_buttonGet.gameObject).onClick += OnGetReward;

            m_catalogList = rootTransform.Find("Catalog");
            m_catalogRoot = m_catalogList.Find("Root");
            m_myTeamLeaf = m_catalogList.Find("Leaf");
        }

        protected override void OnStart()
        {
            base.OnStart();

            // DisplayMyTeam and DisplayReward fill fixed widgets. GetExpandChapter builds the
            // catalog, and through its auto-selection it also fills the enemy team, gift and power
            // views.
            DisplayMyTeam();
            DisplayReward();
            GetExpandChapter();

            TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak", delegate(UnityEngine.Object retObject)
            {
                Texture2D texture = retObject as Texture2D;
                if (texture != null)
                {
                    // The load is asynchronous, so the panel may already be gone when it
                    // completes. The texture is only kept and tracked in m_dynaUsedTextures while
                    // the panel still exists; otherwise it is unloaded at once because nothing
                    // would hold it.
                    if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                    {
                        m_dynaUsedTextures.Add(texture);
                        var textureNode = rootTransform.FindChild("Texture");

                        if (textureNode != null)
                        {
                            var tex = textureNode.GetComponent<UITexture>();
                            if (tex != null)
                            {
                                tex.mainTexture = texture;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref texture);
                    }
                }
            });

        }

        protected override void OnPreDestroy()
        {
            Sig.MountAndPet.slot_SynCatalog -= SynCatalog;
            Sig.MountAndPet.slot_SynRewardLevel -= SynRewardLevel;
            Sig.MountAndPet.slot_SynStandSort -= SynStandSort;
            Sig.MountAndPet.slot_SynPower -= SynPower;

            // Walks backwards so removals don't shift the indices still to visit. The catalog loop
            // leaves the first two children and the team loop leaves the first one, while the gift
            // and enemy loops clear everything.
            for (int i = m_catalogList.childCount - 1; i > 1; i--)
            {
                UnityEngine.Object.Destroy(m_catalogList.GetChild(i).gameObject);
            }

            for (int i = m_giftlist.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(m_giftlist.GetChild(i).gameObject);
            }

            for (int i = m_myTeamlist.childCount - 1; i > 0; i--)
            {
                UnityEngine.Object.Destroy(m_myTeamlist.GetChild(i).gameObject);
            }

            for (int i = m_otherTeamlist.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(m_otherTeamlist.GetChild(i).gameObject);
            }
        }

        private void OnEnable()
        {
            // Scrolls back to the leaf picked by the last catalog build whenever the panel is
            // re-enabled; before any build m_selectedNode is null and RepositionCatalog returns at
            // once.
            RepositionCatalog(m_selectedNode);
        }

        private void OnBuyPower(UnityEngine.GameObject go)
        {
            MAndPBuyPowerPanel.Open();
        }

        private void OnGetReward(UnityEngine.GameObject go)
        {
            // Throttled through OperateCD with a one-second cooldown; the reward result arrives
            // later through SynRewardLevel or SynCatalog.
            if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.ClickEvent, cd: 1f)) return;

            U2GS_RequstReward msg = new U2GS_RequstReward();
            Network.Networker.Instance.SendMessage(msg);
        }

        private void OnCleanOut(GameObject go)
        {
            if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.ClickEvent, cd: 0.5f)) return;

            // A sweep requires the selected node to be open, fully starred (3 stars) and
            // affordable at ten times its cost. For example, CostPower 6 needs at least 60 power.
            // Each failed check shows its own prompt and sends nothing.
            if (m_curSelected == null) return;
            var data = UICustomDataHolder.Get(m_curSelected).data as CatalogInfo;
            if (data != null)
            {
                if (!data.IsOpen)
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(TextDef.pet_openTip));
                    return;
                }

                if (data.Star < 3)
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(TextDef.pet_cleanTip));
                    return;
                }

                if (10 * data.CostPower > PetActivityManager.Instance.PowerValue)
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(TextDef.pet_noPower));
                    return;
                }

                U2GS_PetPveSweep msg = new U2GS_PetPveSweep();
                msg.m_id = data.ID;
                Networker.Instance.SendMessage(msg);
            }
        }

        private void OnBattle(GameObject go)
        {
            // Unlike a sweep, a battle is handed straight to PetActivityManager with no open, star
            // or power checks here.
            if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.ClickEvent, cd: 0.5f)) return;

            if (m_curSelected == null) return;
            var data = UICustomDataHolder.Get(m_curSelected).data as CatalogInfo;
            if (data == null) return;
            PetActivityManager.Instance.PVEBattle(data.ID);
        }

        private void OnSelected(GameObject go)
        {
            // Chapter headers are named by their chapter number and leaves are named "node{N}", so
            // a successful parse means a header was clicked. The header's parameter holds whether
            // it is expanded: expanded collapses to -1, and collapsed expands that chapter.
            // Clicking the same header as last time keeps the current leaf selection (isReSelect
            // false).
            int index = 0;
            if (Int32.TryParse(go.name, out index))
            {
                bool isExpand = (bool)UIEventListener.Get(go).parameter;
                DisplayCatalog(isExpand ? -1 : index, m_postExpandIndex != index);
                m_postExpandIndex = index;
                return;
            }


            // Leaf path: clicking the already highlighted leaf does nothing. Otherwise the
            // highlight moves, and the detail views are refreshed from the CatalogInfo stored on
            // the leaf.
            if (m_curSelected != null && m_curSelected == go) return;

            if (m_curSelected != null)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(false);
            }

            m_curSelected = go;

            if (m_curSelected != null)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(true);
            }

           var data = UICustomDataHolder.Get(go).data as CatalogInfo;
           if (data == null) return;
           DisplayOtherTeam(data);
           DisplayGift(data);
           DisplayPower();
        }

        private void OnSelectedMyTeam(GameObject go)
        {
            MAndPStandSortPanel.Open(true);
        }

        private void OnSelectedGift(GameObject go)
        {
            // Shows the item tip for the clicked gift's ItemInfo, which DisplayGift stored on the
            // node, then records the node as m_curSelectedGift.
            var item = UICustomDataHolder.Get(go).data as GoodsInfoBase;
            if (item != null)
            {
                BaseTips.Instance.TipsPanelShow((int)item.m_id, go);
            }

            if (m_curSelectedGift != null)
            {
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(false);
            }

            m_curSelectedGift = go;

            if (m_curSelectedGift != null)
            {
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(false);
            }
        }

        private void SynCatalog(List<CatalogInfo> ary)
        {
            // A catalog sync rebuilds the whole catalog with isReSelect left true, so the
            // selection returns to the default leaf of the expanded chapter rather than the one
            // the user picked.
            GetExpandChapter();

            DisplayReward();
        }

        private void SynRewardLevel(byte level)
        {
            DisplayReward();
        }

        private void SynStandSort(List<ushort> ary)
        {
            DisplayMyTeam();
        }

        private void SynPower(int power)
        {
            DisplayPower();
        }


        /// <summary>
        /// Rebuilds the catalog. Every child is hidden, then headers and leaves are reused by name
        /// or cloned from the templates, so nodes persist across calls. Only the chapter equal to
        /// curDeployCatalog shows leaves (-1 expands none). Y layout, starting at 200: a header
        /// goes to 195 and the running Y becomes 140; its leaves go to 140 and 90; the next header
        /// goes to 35.
        /// </summary>
        private void DisplayCatalog(int curDeployCatalog, bool isReSelect = true)
        {
            for (int i = 0; i < m_catalogList.childCount; i++)
            {
                m_catalogList.GetChild(i).gameObject.SetActive(false);
            }

            float localY = 200;
            int selectChapter = -1;
            m_selectedNode = null;
            // When isReSelect is false, the existing highlighted leaf is kept as the selection, so
            // the auto-pick below is skipped.
            if (m_curSelected != null && !isReSelect)
            {
                m_selectedNode = m_curSelected.transform;
            }

            var list = PetActivityManager.Instance.CatalogList;
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                var preItem = i > 0 ? list[i - 1] : null;

                // Stops listing at a locked node whose predecessor is locked and in an earlier
                // chapter. Chapters appear up to and including the first one holding the next
                // playable node, but none after a chapter that ends locked.
                if (!item.IsOpen && preItem != null && preItem.Chapter != item.Chapter && !preItem.IsOpen)
                {
                    break;
                }

                if (selectChapter != item.Chapter)
                {
                    selectChapter = item.Chapter;
                    var chapterNode = m_catalogList.Find(selectChapter.ToString());
                    if (chapterNode == null)
                    {
                        chapterNode = (UnityEngine.Object.Instantiate(m_catalogRoot.gameObject) as GameObject).transform;
                        chapterNode.name = selectChapter.ToString();
                        chapterNode.parent = m_catalogList;
                        chapterNode.localScale = Vector3.one;
                    }
                    chapterNode.gameObject.SetActive(true);
                    localY -= distanceRootAndLeaf;
                    chapterNode.localPosition = new Vector3(0, localY, 0);
                    localY -= distance + distanceRootAndLeaf;

                    chapterNode.Find("Label").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.pet_chapterName), item.Chapter);
                    // The flag's z component is 0 for the expanded chapter and 180 otherwise; the
                    // same expanded state is stored as the header's click parameter for
                    // OnSelected.
                    chapterNode.Find("flag").localRotation = new Quaternion(0, 0, selectChapter == curDeployCatalog ? 0 : 180, 1);

                    // Sums stars over the consecutive run of entries sharing this chapter, with 3
                    // possible per node. For example, nodes with 3, 2, 0 and 0 stars show "5/12".
                    int totalStar = 0;
                    int total = 0;
                    for (int j = i; j < list.Count; j++)
                    {
                        var sitem = list[j];
                        if (sitem.Chapter != selectChapter)
                        {
                            break;
                        }

                        totalStar += sitem.Star;
                        total += 3;
                    }
                    chapterNode.Find("Value").GetComponent<UILabel>().text = string.Format("{0}/{1}", totalStar, total);
                    UIEventListener.Get(chapterNode.gameObject).onClick = OnSelected;
                    UIEventListener.Get(chapterNode.gameObject).parameter = selectChapter == curDeployCatalog;
                }

                if (item.Chapter == curDeployCatalog)
                {
                    var node = m_catalogList.Find(string.Format("node{0}", item.Node));
                    if (node == null)
                    {
                        node = (UnityEngine.Object.Instantiate(m_myTeamLeaf.gameObject) as GameObject).transform;
                        node.name = string.Format("node{0}", item.Node);
                        node.parent = m_catalogList;
                        node.localScale = Vector3.one;
                    }

                    node.gameObject.SetActive(true);
                    node.localPosition = new Vector3(0, localY, 0);
                    localY -= distance;
                    UICustomDataHolder.Get(node.gameObject).data = item;
                    UIEventListener.Get(node.gameObject).onClick = OnSelected;

                    node.Find("Label").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.pet_nodeName), item.Node);
                    node.Find("Value").GetComponent<UILabel>().text = string.Format("{0} {1}", TextManager.GetText_S(TextDef.pet_powerLabel), item.CostPower);

                    // Because ?: binds looser than ||, this reads as (IsOpen || first entry) ?
                    // true : (previous open != this open). Open nodes, the first entry and a
                    // locked node right after an open one count as open. Nodes shown as not open
                    // get the lock flag and hide their stars.
                    bool isOpen = item.IsOpen || preItem == null ? true : preItem.IsOpen != item.IsOpen;
                    node.Find("Flag").gameObject.SetActive(!isOpen);
                    node.Find("Selected").gameObject.SetActive(false);
                    // Star sprites 0 to 2 are filled while Star > k; Star 2 fills sprites 0 and 1
                    // and leaves sprite 2 empty.
                    for (int k = 0; k < 3; k++)
                    {
                        UISprite star = node.Find("" + k).GetComponent<UISprite>();
                        UIResourPath.SetAllSprite(ResourceType.Public, star, item.Star > k ? "SmallStar" : "SmallStar_bk");
                        star.gameObject.SetActive(isOpen);
                    }

                    // Default leaf for the expanded chapter: the first locked node met, or else
                    // the chapter's last node.
                    if (m_selectedNode == null)
                    {
                        if (!item.IsOpen)
                        {
                            m_selectedNode = node;
                        }
                        else if (i == list.Count - 1 || list[i + 1].Chapter != selectChapter)
                        {
                            m_selectedNode = node;
                        }
                    }
                }
            }

            if (m_selectedNode != null)
            {
                // OnSelected returns early if this leaf is already highlighted. So when the kept
                // selection is reused, the detail views are not refreshed.
                OnSelected(m_selectedNode.gameObject);

                RepositionCatalog(m_selectedNode);
            }
        }

        /// <summary>
        /// Builds one slot per id in MySortList, reusing slots named by index, with the template
        /// "0" as slot 0. x = -265 + index * 105, so slot 3 sits at 50. Ids with no MAndPManager
        /// entry show an "Add" marker instead of an icon and add nothing to the battle total.
        /// Clicking any slot opens the stand-sort panel.
        /// </summary>
        private void DisplayMyTeam()
        {
            int battleValue = 0;
            int index = 0;

            var list = PetActivityManager.Instance.MySortList;
            m_teamNode.gameObject.SetActive(false);

            for (int i = 0; i < list.Count; i++)
            {
                var mapnode = MAndPManager.Instance.GetInfoByID(list[i]);
                if (mapnode != null)
                {
                    battleValue += mapnode.BattleValue;
                }

                var node = m_myTeamlist.Find("" + index);
                if (node == null)
                {
                    node = (UnityEngine.Object.Instantiate(m_teamNode.gameObject) as GameObject).transform;
                    node.name = "" + index;
                    node.parent = m_myTeamlist;
                    node.localScale = Vector3.one;

                }

                node.localPosition = new Vector3(-265 + index * 105, 0, 0);
                node.gameObject.SetActive(true);

                var icon = node.Find("Icon").GetComponent<UISprite>();
                icon.gameObject.SetActive(mapnode != null);
                if (mapnode != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, icon, mapnode.Icon.ToString());
                }

                var quality = node.Find("Quality").GetComponent<UISprite>();
                quality.gameObject.SetActive(mapnode != null);
                if (mapnode != null)
                {
                    UIResourPath.SetQualityBgGrid(quality, mapnode.Quality);
                }

                node.Find("Type").GetComponent<UISprite>().gameObject.SetActive(false);
                node.Find("Add").GetComponent<UISprite>().gameObject.SetActive(mapnode == null);


                UIEventListener.Get(node.gameObject).onClick = OnSelectedMyTeam;

                index++;
            }

            var preNum = m_myTeamlist.childCount;
            // At least one child is always kept, so the template slot "0" survives even when the
            // list is empty; in that case it stays hidden.
            var keepCount = Math.Max(index, 1);
            for (int i = preNum - 1; i >= keepCount; i--)
            {
                UnityEngine.Object.Destroy(m_myTeamlist.GetChild(i).gameObject);
            }

            m_myTeamBattleValue.text = string.Format(TextManager.GetText_S(TextDef.pet_pveBattle), battleValue);
        }

        /// <summary>
        /// Fills enemy slots from MousterList at y 62, skipping ids Cfgmonster doesn't know so that
        /// shown slots stay contiguous. The icon comes from the same position in MousterIconList,
        /// or 0 when that list is shorter. Slots past the count shown are destroyed, all of them
        /// when none are shown.
        /// </summary>
        private void DisplayOtherTeam(CatalogInfo data)
        {
            int index = 0;
            for (int i = 0; i < data.MousterList.Count; i++)
            {
                if (Cfgmonster.GetFromDict(data.MousterList[i]) != null)
                {
                    var node = m_otherTeamlist.Find("" + index);
                    if (node == null)
                    {
                        node = (UnityEngine.Object.Instantiate(m_teamNode.gameObject) as GameObject).transform;
                        node.name = "" + index;
                        node.parent = m_otherTeamlist;
                        node.localScale = Vector3.one;
                    }
                    node.localPosition = new Vector3(-265 + index * 105, 62, 0);
                    node.gameObject.SetActive(true);

                    int iconId = (i < data.MousterIconList.Count ? data.MousterIconList[i] : 0);
                    var icon = node.Find("Icon").GetComponent<UISprite>();
                    node.Find("Quality").GetComponent<UISprite>().gameObject.SetActive(false);
                    icon.gameObject.SetActive(true);
                    UIResourPath.SetAllIcon(ResourceType.Item, icon, "" + iconId);

                    node.Find("Type").gameObject.SetActive(false);
                    node.Find("Add").gameObject.SetActive(false);

                    index++;
                }
            }

            var preNum = m_otherTeamlist.childCount;
            var keepCount = Math.Max(index, 0);
            for (int i = preNum - 1; i >= keepCount; i--)
            {
                UnityEngine.Object.Destroy(m_otherTeamlist.GetChild(i).gameObject);
            }

            m_otherTeamBattleValue.text = string.Format(TextManager.GetText_S(TextDef.pet_teamBattle), data.BattleValue);
        }

        /// <summary>
        /// Lays out gift items at x = -110 + index * 80 with 0.8 scale, skipping ids missing from
        /// Cfgitem. Each node stores a single unbound ItemInfo for the tip shown on click. Surplus
        /// nodes from a previous selection are destroyed.
        /// </summary>
        private void DisplayGift(CatalogInfo data)
        {
            m_giftMoney.text = data.money.ToString();
            m_giftExp.text = data.exp.ToString();
            int index = 0;

            for (int i = 0; i < data.GiftList.Count; i++)
            {
                var item = Cfgitem.GetFromDict(data.GiftList[i]);
                if (item != null)
                {
                    var node = m_giftlist.Find("" + index);
                    if (node == null)
                    {
                        node = (UnityEngine.Object.Instantiate(m_itemNode) as GameObject).transform;
                        node.name = "" + index;
                        node.parent = m_giftlist;
                        node.localScale = 0.8f * Vector3.one;
                    }

                    node.localPosition = new Vector3(-110 + index * 80, 0, 0);

                    var itemInfo = new ItemInfo();
                    itemInfo.isBind = false;
                    itemInfo.m_id = (uint)item.id;
                    itemInfo.m_count = 1;

                    UICustomDataHolder.Get(node.gameObject).data = itemInfo;

                    UIEventListener.Get(node.gameObject).onClick = OnSelectedGift;

                    node.GetComponent<GoodsNodeInfo>().UpdateData(null, null);

                    index++;
                }
            }


            var preNum = m_giftlist.childCount;
            var keepCount = Math.Max(index, 0);
            for (int i = preNum - 1; i >= keepCount; i--)
            {
                UnityEngine.Object.Destroy(m_giftlist.GetChild(i).gameObject);
            }
        }

        private void DisplayPower()
        {
            m_powerValue.text = string.Format("{0}/100", PetActivityManager.Instance.PowerValue);
        }

        /// <summary>
        /// Reads rows of [stars needed, money] from the petwar_stargift setup, indexed by
        /// RewardValue and clamped to the last row. For example, with 3 rows a reward level of 5
        /// uses row 2. If the table or row is missing, or the row's length isn't 2, both values
        /// stay 0 and the button is enabled.
        /// </summary>
        private void DisplayReward()
        {
            int openStarCount = PetActivityManager.Instance.GetOpenStarCount();

            int needStarCount = 0;
            int rewardMoney = 0;
            var rewardAry = Cfgglobalsetup.GetIntArray_2d("petwar_stargift");
            if (rewardAry != null)
            {
                var rewardLevel = PetActivityManager.Instance.RewardValue;
                int index = rewardLevel < rewardAry.Length ? rewardLevel : rewardAry.Length - 1;
                var reward = rewardAry[index];

                if (reward != null && reward.Length == 2)
                {
                    needStarCount = reward[0];
                    rewardMoney = reward[1];
                }
            }


            // When stars fall short, the button's collider is disabled, it is tinted grey, and the
            // count is wrapped in red color markup.
            m_buttonGet.GetComponent<BoxCollider>().enabled = openStarCount >= needStarCount;
            m_buttonGet.GetComponent<UISprite>().color = openStarCount >= needStarCount ? Color.white : Color.gray; 
            m_rewardExp.text = string.Format(openStarCount >= needStarCount ? "{0}/{1}" : "[ff0000]{0}[-]/{1}", openStarCount, needStarCount);
            m_rewardMoney.text = rewardMoney.ToString();
        }

        /// <summary>
        /// Expands the chapter holding the first locked entry, or the last entry's chapter when all
        /// are open. CatalogList is expected to hold at least one entry.
        /// </summary>
        private void GetExpandChapter()
        {
            CatalogInfo info = null;
            var list = PetActivityManager.Instance.CatalogList;
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                if (!item.IsOpen)
                {
                    info = item;
                    break;
                }
            }

            if (info == null)
            {
                info = list[list.Count - 1];
            }

            DisplayCatalog(info.Chapter);
        }

        /// <summary>
        /// Scrolls so the node sits at least offset (50/2 + 5 = 30 units) inside the visible area.
        /// The scroll view is reset first. The panel's bottom (vec[3]) and top (vec[1]) sides are
        /// then measured in the node's local space. A positive bottom plus offset means the node is
        /// too low, so the content moves up by that amount. A negative top minus offset moves it
        /// down.
        /// </summary>
        private void RepositionCatalog(Transform selectedNode)
        {
            if (selectedNode == null) return;

            float offset = distance / 2 + distanceRootAndLeaf;
            var scrollView = m_catalogList.GetComponent<UIScrollView>();
            scrollView.ResetPosition();
            var panel = m_catalogList.GetComponent<UIPanel>();
            var sprite = selectedNode.GetComponent<UISprite>();
            var vec = panel.GetSides(selectedNode);
            if (vec[3].y + offset > 0)
            {
                scrollView.MoveRelative(new Vector3(0, vec[3].y + offset, 0));
            }
            if (vec[1].y - offset < 0)
            {
                scrollView.MoveRelative(new Vector3(0, vec[1].y - offset, 0));
            }
        }
    }
}
