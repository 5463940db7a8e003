/*
 * Shows what a pet gives back when it is recycled, and lets the player confirm that recycle for a
 * diamond cost. Open stores the pet node, and OnUIResLoaded wires the controls and calls Init, so
 * the node needs to be supplied before the UI resources finish loading. Init first checks the pet
 * with MAndPInfoPanel.CheckGrowUp and closes the panel if that fails. Otherwise it reads the
 * diamond balance and cost and fills three item sections: star upgrades, reborns and property
 * upgrades. Each section builds a per-item-id total dictionary, fills its grid by cloning the
 * shared tmp template through InitRecycleCost, and shows either its items or its noItem
 * placeholder. The confirm button sends a reset request to the server only after a diamond check
 * and a yes/no prompt.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using Goods;
using UICommon;
using Locale;
using Database;
namespace MountAndPet
{
    /// <summary>
    /// 宠物回收界面
    /// </summary>
    public class RidePetRecyclePanel : UIScene
    {
        /// <summary>
        /// Pet node being recycled, set by Open. Init and each section check it for null before
        /// reading it, and so does the confirm callback.
        /// </summary>
        private MAPNode m_data;
        private UILabel desc1;
        private UILabel desc2;
        private UILabel desc3;
        private UILabel desc4;
        private UILabel descCost;
        private GameObject recycleBtn;
        private UILabel btnCost;
        private UILabel money;
        private GameObject tmp;
        private GameObject starItems;
        private UIGrid starItemGrid;
        private GameObject rebornItems;
        private UIGrid rebornItemGrid;
        private GameObject upPropItems;
        private UIGrid upPropGrid;
        private GameObject starNoItem;
        private GameObject rebornNoItem;
        private GameObject upPropNoItem;
        /// <summary>
        /// Starts empty and gets the coloured display name only once Init runs with a non-null
        /// node. The confirm prompt and the PetName getter both read it.
        /// </summary>
        private string petName="";
        public string PetName
        {
            get { return petName; }
        }
        private int tottleMoney;//已有的钻石总数
        private int recycleCostMoney;//回收所需要的钻石总数
        /// <summary>
        /// Pet config row looked up by the node's ID in Init. When it is null, all three item
        /// sections show their placeholders.
        /// </summary>
        private Cfgpet pet;
        private UIScrollView starScroll;
        private UIScrollView rebornScroll;
        private UIScrollView upPropsScroll;
        /// <summary>
        /// Only stores the node and touches no UI; the labels and grids are filled later from
        /// OnUIResLoaded.
        /// </summary>
        public void Open(MAPNode info)
        {
            m_data = info;
        }
        protected override void OnUIResLoaded()
        {
            desc1 = rootTransform.Find("Anchor/Offset/descGrid/desc1/label").GetComponent<UILabel>();
            desc2 = rootTransform.Find("Anchor/Offset/descGrid/desc2/label").GetComponent<UILabel>();
            desc3 = rootTransform.Find("Anchor/Offset/descGrid/desc3/label").GetComponent<UILabel>();
            desc4 = rootTransform.Find("Anchor/Offset/descGrid/desc4/label").GetComponent<UILabel>();
            descCost = rootTransform.Find("Anchor/Offset/descGrid/desc5/value").GetComponent<UILabel>();
            recycleBtn = rootTransform.Find("Anchor/Offset/btn").gameObject;
            btnCost = rootTransform.Find("Anchor/Offset/cost/value").GetComponent<UILabel>();
            money = rootTransform.Find("Anchor/Offset/Diamond/Label").GetComponent<UILabel>();
            tmp = rootTransform.Find("Anchor/Offset/tmp").gameObject;
            starItems = rootTransform.Find("Anchor/Offset/star/items").gameObject;
            starScroll = starItems.GetComponent<UIScrollView>();
            rebornItems = rootTransform.Find("Anchor/Offset/reborn/items").gameObject;
            rebornScroll = rebornItems.GetComponent<UIScrollView>();
            upPropItems = rootTransform.Find("Anchor/Offset/upProp/items").gameObject;
            upPropsScroll = upPropItems.GetComponent<UIScrollView>();
            starNoItem = rootTransform.Find("Anchor/Offset/star/noItem").gameObject;
            rebornNoItem=rootTransform.Find("Anchor/Offset/reborn/noItem").gameObject;
            upPropNoItem=rootTransform.Find("Anchor/Offset/upProp/noItem").gameObject;
            starItemGrid = rootTransform.Find("Anchor/Offset/star/items/grid").GetComponent<UIGrid>();
            rebornItemGrid = rootTransform.Find("Anchor/Offset/reborn/items/grid").GetComponent<UIGrid>();
            upPropGrid = rootTransform.Find("Anchor/Offset/upProp/items/grid").GetComponent<UIGrid>();
            // The click handler is bound before Init because Init may close the panel straight
            // away.
            UIEventListener.Get(recycleBtn).onClick = ClickRecycleBtn;
            Init();
        }
        public void Init()
        {
            // A failed growth check refreshes the attributes on an open RidePetInfoPanel (if one
            // is found), closes this panel, and skips all the filling below.
            if (MAndPInfoPanel.CheckGrowUp(m_data) ==false)
            {
                RidePetInfoPanel infoPanel = Common.UIManager.Instance.FindUISceneByType<RidePetInfoPanel>(false);
                if (infoPanel)
                {
                    infoPanel.m_infoPanel.ReShowAttri();
                }
                OnClose(null);
                return;
            }
            recycleCostMoney = Database.Cfgglobalsetup.GetInt("pet_recycle_cost");
            PelnoTra.RolePropertyComponent propCmpt = PelnoTra.LPersistentData.props;
            // Both diamond kinds count toward the balance; for example, 100 diamonds plus 50 bound
            // diamonds gives 150, which is compared with the recycle cost.
            tottleMoney = propCmpt.GetBaseProp<int>(RolebaseAttribute.Diamond) + propCmpt.GetBaseProp<int>(RolebaseAttribute.BindDiamond);
            money.text = UIData.FormatNum(tottleMoney, 1);
            // Shows the raw cost against the formatted balance, for example "200/150" when the
            // player cannot afford it.
            btnCost.text = recycleCostMoney + "/" + UIData.FormatNum(tottleMoney, 1);
            if (m_data != null)
            {
                // Wraps the name in NGUI colour markup, with the quality colour in brackets and
                // "[-]" closing it, so labels render it coloured.
                petName = "[" + Goods.GoodsValue.GetRGBColor(m_data.Quality) + "]" +m_data.Name + "[-]";
                pet=Cfgpet.Get(m_data.ID);
                desc1.text = string.Format(TextManager.GetText_S(TextDef.pet_recycle_5), petName);
                desc2.text = string.Format(TextManager.GetText_S(TextDef.pet_recycle_6), petName);
                desc3.text = TextManager.GetText_S(TextDef.pet_recycle_7);
                desc4.text = TextManager.GetText_S(TextDef.pet_recycle_8);
            }
            // These run after pet is assigned, because each section needs that config row.
            InitStarRecycle();
            InitRebornRecycle();
            InitUpPropsRecycle();
        }
        /// <summary>
        /// Adds up the item_star costs from the reborn configs for star levels star-1 down to 1;
        /// level 0 is never read. For example, star 4 reads levels 3, 2 and 1. If level 3 lists
        /// item 500 x2 and level 1 lists 500 x3, the result is {500: 5}. Levels with no config are
        /// skipped.
        /// </summary>
        private void GetStarCost(int star, out  Dictionary<int, int> costDic)
        {
            costDic = new Dictionary<int, int>();
            Cfgpetreborn cfgstarcost = null;
            for (int i = star - 1; i > 0; --i)
            {
                cfgstarcost = Singleton<MAndPManager>.Instance.GetCfgPetReborn(pet.EnhCost, i);
                if (cfgstarcost != null)
                {
                    int[][] staritemCost = cfgstarcost.item_star;
                    for (int j = 0; j < staritemCost.Length; ++j)
                    {
                        // Each row is [itemId, count]; repeated ids across levels are summed into
                        // one entry.
                        if (costDic.ContainsKey(staritemCost[j][0]))
                        {
                            costDic[staritemCost[j][0]] += staritemCost[j][1];
                        }
                        else
                        {
                            costDic.Add(staritemCost[j][0], staritemCost[j][1]);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds up the first reborn rows of the pet's avatar table, from index reborn-1 down to 0.
        /// For example, reborn 2 reads rows 1 and 0. It returns an empty dictionary when pet is
        /// null.
        /// </summary>
        private void GetRebornCost(int reborn, out Dictionary<int, int> costDic)
        {
            costDic = new Dictionary<int, int>();
            if (pet == null)
            {
                return;
            }
            int[][] rebornItems = pet.avatar;
            for (int i = reborn - 1; i >= 0; --i)
            {
                int[] item = rebornItems[i];
                int itemId = item[0];
                // Rows with three or more entries take their count from the third element; shorter
                // rows use the second.
                int count = item.Length >= 3 ? item[2] : item[1];
                if (costDic.ContainsKey(itemId))
                {
                    costDic[itemId] += count;
                }
                else
                {
                    costDic.Add(itemId, count);
                }
            }
        }
        /// <summary>
        /// Rebuilds one section grid. It clears the old cells, then clones tmp once per item id
        /// whose Cfgitem exists; unknown ids are dropped silently. Cells follow the dictionary's
        /// enumeration order, and the grid lays them out on its next reposition.
        /// </summary>
        private void InitRecycleCost(UIGrid parent, UIScrollView scroll, Dictionary<int,int> costDic)
        {
            for (int i = 0; i < parent.transform.childCount; ++i)
            {
                // Unity's Destroy takes effect at the end of the frame, so childCount stays the
                // same while this loop runs.
                GameObject.Destroy(parent.transform.GetChild(i).gameObject);
            }
            Transform item = null;
            foreach (var child in costDic)
            {
                Cfgitem itemInfo = Cfgitem.Get(child.Key);
                if (itemInfo != null)
                {
                    item = NGUITools.AddChild(parent.gameObject, tmp).transform;
                    item.gameObject.SetActive(true);
                    UIResourPath.SetAllIcon(ResourceType.Item, item.Find("Icon").GetComponent<UISprite>(), itemInfo.iconPath.ToString());
                    //物品碎片标示
                    item.Find("piece").gameObject.SetActive(itemInfo.itemType == (int)ItemTypeDefine.PetPiece);
                    item.Find("Value").GetComponent<UILabel>().text = child.Value.ToString();
                    // The item id is stored on the cell so ClickItem can open the matching tip.
                    Goods.ItemInfo pItem = new ItemInfo();
                    pItem.m_id = (uint)itemInfo.id;
                    UICustomDataHolder.Get(item.gameObject).data = pItem;
                    UIEventListener.Get(item.gameObject).onClick = ClickItem;
                    // Drags that start on a cell scroll the section's own scroll view.
                    item.GetComponent<UIDragScrollView>().scrollView = scroll;
                }
            }
            parent.repositionNow = true;
        }
        private void InitStarRecycle()
        {
            // Star 1 has no earlier levels to refund, so only stars above 1 are summed.
            if (m_data!=null &&m_data.Star>1 && pet!=null)
            {
                Dictionary<int, int> costDic=null;
                GetStarCost(m_data.Star, out costDic);
                // This can happen when no level has a reborn config, and then the placeholder is
                // shown instead of an empty grid.
                if(costDic.Count==0)
                {
                    starNoItem.SetActive(true);
                    starItems.SetActive(false);
                    return;
                }
                InitRecycleCost(starItemGrid, starScroll, costDic);
                starItems.SetActive(true);
                starNoItem.SetActive(false);
            }
            else
            {
                starNoItem.SetActive(true);
                starItems.SetActive(false);
            }
        }
        private void InitRebornRecycle()
        {
            // Only pets reborn at least once have reborn rows to refund.
            if (m_data!=null &&m_data.reBorn>0 && pet!=null)
            {
                Dictionary<int, int> costDic = null;
                GetRebornCost(m_data.reBorn, out costDic);
                if(costDic.Count==0)
                {
                   rebornNoItem.SetActive(true);
                   rebornItems.SetActive(false);
                   return;
                }
                InitRecycleCost(rebornItemGrid, rebornScroll, costDic);
                rebornNoItem.SetActive(false);
                rebornItems.SetActive(true);
            }
            else
            {
                rebornNoItem.SetActive(true);
                rebornItems.SetActive(false);
            }
        }
        private void InitUpPropsRecycle()
        {
            if (m_data!=null && m_data.updatePropCount>0 && pet!=null)
            {
                // Each pet_stronger row gives [itemId, count per upgrade], and the count is
                // multiplied by the number of upgrades. For example, a row [700, 3] with
                // updatePropCount 4 gives item 700 x12.
                int[][] costItems = Cfgglobalsetup.GetIntArray_2d("pet_stronger");
                Dictionary<int, int> costDic = new Dictionary<int, int>();
                for(int i=0;i<costItems.Length;++i)
                {
                    int[] item = costItems[i];
                    int itemId = item[0];
                    int count = item[1] * (int)m_data.updatePropCount;
                    if (costDic.ContainsKey(itemId))
                    {
                        costDic[itemId] += count;
                    }
                    else
                    {
                        costDic.Add(itemId, count);
                    }
                }
                // This is empty only when the pet_stronger array has no rows.
                if (costDic.Count == 0)
                {
                    upPropNoItem.SetActive(true);
                    upPropItems.SetActive(false);
                    return;
                }
                InitRecycleCost(upPropGrid, upPropsScroll, costDic);
                upPropItems.SetActive(true);
                upPropNoItem.SetActive(false);
            }
            else
            {
                upPropNoItem.SetActive(true);
                upPropItems.SetActive(false);
            }
        }
        /// <summary>
        /// Also used by Init to close the panel when the growth check fails; the argument is
        /// ignored.
        /// </summary>
        private void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this,true);
        }
        /// <summary>
        /// 点击回收按钮
        /// </summary>
        private void ClickRecycleBtn(GameObject obj)
        {
            UIButtonDefine soundframe = obj.GetComponent<UIButtonDefine>();
            if (soundframe != null)
                EventSound.play((int)soundframe.type);
            // Compares against the balance read in Init. The balance is not read again here, so
            // changes made while the panel is open are not seen.
            if (tottleMoney < recycleCostMoney)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.redEnvelope_DiamondNotEnough), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            ButtonInformation yesButton = new ButtonInformation();
            yesButton.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            // The confirm callback checks m_data again and sends the reset request with the pet's
            // ID. It does not close the panel or update the balance itself.
            yesButton.buttonFunc = () =>
            {
                if (m_data == null)
                {
                    return;
                }
                Network.Messages.U2GS_ResetPet msg = new Network.Messages.U2GS_ResetPet();
                msg.m_petID = m_data.ID;
                Network.Networker.Instance.SendMessage(msg);
            };
            ButtonInformation noButton = new ButtonInformation();
            noButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            noButton.buttonFunc = null;
            // The prompt is three text lines; the first is filled with the cost and the coloured
            // pet name.
            string content=string.Format(TextManager.GetText_S(TextDef.pet_recycle_11),recycleCostMoney,petName)+"\n"
                                +TextManager.GetText_S(TextDef.pet_recycle_12)+"\n"
                                +TextManager.GetText_S(TextDef.pet_recycle_13);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, content, yesButton, noButton, 0, MsgPriority.Low, true, true);
        }
        private void ClickItem(GameObject obj)
        {
            // The data comes from the cells built in InitRecycleCost. The "as" cast gives null for
            // any other payload, and then no tip is shown.
            GoodsInfoBase item = Common.UICustomDataHolder.Get(obj).data as GoodsInfoBase;
            if (item != null)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow((int)item.m_id, obj, true, null, null, null, true);
            }
        }
    }
}
