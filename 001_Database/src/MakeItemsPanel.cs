/*
 * Builds the recipe list for a crafting panel and runs its quantity controls and craft request.
 * InitItemList shows the type-0 recipe groups as headers, each followed by hidden recipe rows, and
 * ReInitItemList replaces them with a flat list of name matches. Clicking a row goes through the
 * base UpdateDetail, which sets curInfo and recomputes m_maxNum. The quantity handlers clamp
 * m_curNum to 1..m_maxNum as it stood when they ran. OnClick_Make checks the quantity again before
 * it sends curInfo.id, m_curNum and the reserved equipment uids to the server.
 */
using System.Collections.Generic;
using Common;

public class MakeItemsPanel : MakeResTemp
{
    /// <summary>
    /// Quantity field under Detail/Input; after every handler below its text mirrors m_curNum.
    /// </summary>
    protected UIInput m_numInput;
    /// <summary>
    /// The base call builds the slots and the list first, and the quantity controls are wired only
    /// afterwards; nothing in that first list build reads m_numInput.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        m_numInput = detailTrs.FindChild("Input").GetComponent<UIInput>();
        UnityEngine.Transform inputTrs = m_numInput.transform;
        // Typed text goes through OnInput_Changed, which parses it again and clamps it.
        m_numInput.onChange.Add(new EventDelegate(OnInput_Changed));
        UIEventListener.Get(inputTrs.FindChild("add").gameObject).onClick += OnClick_Add;
        UIEventListener.Get(inputTrs.FindChild("sub").gameObject).onClick += OnClick_Sub;
        UIEventListener.Get(detailTrs.FindChild("Maxbutton").gameObject).onClick += OnClick_Max;
        UIEventListener.Get(detailTrs.FindChild("MakeButton").gameObject).onClick += OnClick_Make;
    }
    //初始list
    public override void InitItemList()
    {
        // Skipped until the panel resources are loaded, since every lookup below goes through
        // rootTransform.
        if(!hasLoaded)
            return;
        Dictionary<int, List<int>> dataList = null;
        // Recipes of type 0, grouped by an int key; each value lists recipe ids, and the first id
        // supplies the group's name.
        Database.CfgItemTinker.GetDataIndexByType(0, out dataList);
        
        UnityEngine.Transform panelTrs = rootTransform.FindChild("ItemList/Panel");
        
        //search
        UnityEngine.Transform inputtransform = m_searchInput.transform.Find("Label");
        // The search label shows compose_text, and OnClick_Search treats that same text like an
        // empty query.
        inputtransform.GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.compose_text);
        
        m_itemListParent = panelTrs.FindChild("List");
        
        UnityEngine.GameObject subObj = rootTransform.FindChild("ItemList/Parent").gameObject;
        UILabel subLab = subObj.transform.FindChild("Name").GetComponent<UILabel>();
        
        UnityEngine.GameObject itemObj = rootTransform.FindChild("ItemList/Item").gameObject;
        UILabel backLab = itemObj.transform.FindChild("Background/Name").GetComponent<UILabel>();
        UILabel checkLab = itemObj.transform.FindChild("Checkmark/Name").GetComponent<UILabel>();
        UnityEngine.Transform prompt = itemObj.transform.FindChild("CanMake");


        DestroyAllChild(m_itemListParent);

        List<List<int>> valueList = new List<List<int>>();
        List<int> keyList = new List<int>();
        foreach(var data in dataList)
        {
            keyList.Add(data.Key);
        }
        // Groups are laid out in ascending key order; keys 3, 1, 2 give headers in the order 1, 2,
        // 3.
        keyList.Sort();
        for(int i = 0; i < keyList.Count; i++)
        {
            valueList.Add(dataList[keyList[i]]);
        }

        List<int> itemList = null;
        int count = 0;
        if(valueList != null)
        {
            for(int i = 0; i < valueList.Count; i++)
            {
                itemList = valueList[i];
                Database.CfgItemTinker tempInfo = Database.CfgItemTinker.Get(itemList[0]);
                // The template label is set before cloning so the copy made by AddChild carries
                // the group name; the row labels below work the same way.
                subLab.text = tempInfo.subgroupname;

                UnityEngine.GameObject obj = NGUITools.AddChild(m_itemListParent.gameObject, subObj);
                obj.GetComponent<UIToggle>().value = false;
                if(obj != null)
                {
                    obj.name = "p_" + keyList[i].ToString();
                    UIEventListener listener = UIEventListener.Get(obj);
                    // A header's parameter is its own child index under the list, because count
                    // tracks every child added. UpdateShowSub uses that index to find the rows
                    // after it, and an int parameter is also how headers are told apart from rows.
                    listener.parameter = count++;
                    listener.onClick = UpdateShowSub;
                    obj.SetActive(true);
                }
                
                for(int j = 0; j < itemList.Count; j++)
                {
                    tempInfo = Database.CfgItemTinker.Get(itemList[j]);
                    if(tempInfo != null && ItemCheck.CheckEquipCareer(tempInfo.Occupation))
                    {
                        Database.Cfgitem itemInfo = Database.Cfgitem.GetFromDict(tempInfo.itemid);

                        backLab.text = itemInfo == null ? string.Empty : itemInfo.name;
                        checkLab.text = itemInfo == null ? string.Empty : itemInfo.name;
                        
                        // Zero scale hides the CanMake marker on each new row; UpdateAllItemPrompt
                        // sets it later.
                        prompt.localScale = UnityEngine.Vector3.zero;

                        obj = NGUITools.AddChild(m_itemListParent.gameObject, itemObj);

                        // count is 1 only for the first row after the first header that survives,
                        // so that recipe starts selected and fills the detail area.
                        if(count == 1)
                        {
                            UpdateDetail(tempInfo);
                            if(obj != null)
                                obj.GetComponent<UIToggle>().SetValue(true);
                        }
                        if(obj != null)
                        {
                            obj.name = tempInfo.id.ToString();
                            UIEventListener listener = UIEventListener.Get(obj);
                            listener.parameter = tempInfo;
                            listener.onClick = UpdateDetail;
                            // Rows start hidden and appear when their header is toggled through
                            // UpdateShowSub.
                            obj.SetActive(false);
                            count++;
                        }
                    }
                }
                // If obj is still the header, no recipe in the group passed the career check. The
                // header is removed at once with DestroyImmediate so child indices again match
                // count. Example: an empty first group takes count from 1 back to 0, so the next
                // header also gets index 0.
                if(UIEventListener.Get(obj).parameter is int)
                {
                    UnityEngine.Object.DestroyImmediate(m_itemListParent.GetChild(--count).gameObject);
                }
            }
            // Lays out the remaining headers and rows in the grid.
            m_itemListParent.GetComponent<UIGrid>().Reposition();
        }
        // The grouped list never shows FoundNothing.
        panelTrs.Find("FoundNothing").gameObject.SetActive(false);
        panelTrs.GetComponent<UIScrollView>().ResetPosition();
    }
    //通过搜索排序
    protected override void ReInitItemList(string checkName)
    {
        // Unlike InitItemList, this builds a flat list with no headers. It keeps recipes with
        // sourceType 0 that fit the player's career and whose openlv is at or below the player's
        // level.
        Database.CfgItemTinker[] dataList = Database.CfgItemTinker.GetAll();
        
        UnityEngine.Transform panelTrs = rootTransform.FindChild("ItemList/Panel");
        m_itemListParent = panelTrs.FindChild("List");
        
        UnityEngine.GameObject itemObj = rootTransform.FindChild("ItemList/Item").gameObject;
        UILabel backLab = itemObj.transform.FindChild("Background/Name").GetComponent<UILabel>();
        UILabel checkLab = itemObj.transform.FindChild("Checkmark/Name").GetComponent<UILabel>();
        UnityEngine.Transform prompt = itemObj.transform.FindChild("CanMake");
        
        DestroyAllChild(m_itemListParent);

        int playerLv = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        int count = 0;
        if(dataList != null)
        {
            for(int i = 0; i < dataList.Length; i++)
            {
                Database.CfgItemTinker tempInfo = dataList[i];
                if(tempInfo != null && ItemCheck.CheckEquipCareer(tempInfo.Occupation) &&
                   tempInfo.sourceType == 0 && tempInfo.openlv <= playerLv)
                {
                    Database.Cfgitem itemInfo = Database.Cfgitem.GetFromDict(tempInfo.itemid);

                    backLab.text = itemInfo == null ? string.Empty : itemInfo.name;
                    checkLab.text = backLab.text;
                    
                    // Keeps rows whose item name contains the query anywhere.
                    if(backLab.text.IndexOf(checkName) != -1)
                    {
                        prompt.localScale = UnityEngine.Vector3.zero;
                        
                        UnityEngine.GameObject obj = NGUITools.AddChild(m_itemListParent.gameObject, itemObj);

                        // The first match is selected and shown in the detail area.
                        if(count == 0)
                        {
                            UpdateDetail(tempInfo);
                            if(obj != null)
                                obj.GetComponent<UIToggle>().SetValue(true);
                        }
                        if(obj != null)
                        {
                            obj.name = tempInfo.id.ToString();
                            // Rows are placed by hand 65 units apart rather than through the grid;
                            // the third match sits at y = -130.
                            obj.transform.localPosition = new UnityEngine.Vector3(0, -65 * count, 0);
                            count++;
                            UIEventListener listener = UIEventListener.Get(obj);
                            listener.parameter = tempInfo;
                            listener.onClick += UpdateDetail;
                        }
                    }
                }
            }
        }
        // FoundNothing shows only when no recipe matched.
        panelTrs.Find("FoundNothing").gameObject.SetActive(count == 0);
        panelTrs.GetComponent<UIScrollView>().ResetPosition();
    }
    //弹出数量提示面板
    public void ItemMessagePanel()
    {
        // Formats synthesis_item_strings with m_curNum and curInfo's name, so it must run while
        // curInfo is set and before m_curNum is reset below.
        string itemStr = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.synthesis_item_strings), m_curNum, curInfo.name);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, itemStr, null, null, 0, MsgPriority.Low, true, true);
        m_curNum = 1; //open panel but num in input is not 1
        m_numInput.GetComponent<UIInput>().value = m_curNum.ToString();
    }
    //合成
    private void OnClick_Make(UnityEngine.GameObject go)
    {
        // Nothing is sent while no recipe is selected.
        if(curInfo != null)
        {
            List<int> tip = null;
            // tip receives the ids of materials that are short; the first of them is the jump
            // target below.
            ResourceMakeManager.GetNoEnoughMaterialId(curInfo.NeedItem, out tip);//是否缺少材料
            if(tip != null && tip.Count > 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.prompt_materialNotEnough), null, null, 0, MsgPriority.Low, true, true);
                ItemJumpPanel.ItemJump(tip[0], new Common.UIPanelName[] { Common.UIPanelName.ResourceMakePanel });
                EventSound.play("ui_error");
                return;
            }
            // m_curNum can exceed m_maxNum when UpdateDetail lowered the cap after the quantity
            // was chosen, or when the cap is 0 and the quantity sits at its floor of 1.
            if(m_curNum > m_maxNum)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.resource_ExchangeLimit), null, null, 0, MsgPriority.Low, true, true);
                EventSound.play("ui_error");
                return;
            }
            Network.Messages.U2GS_EqupmentCombin msg = new Network.Messages.U2GS_EqupmentCombin();
            msg.m_combinID = (uint)curInfo.id;
            msg.m_combinNum = (uint)m_curNum;
            // Carries the uids of backpack equipment that SetEquipInfo reserved for equipment
            // materials.
            msg.m_equpmentUIDList = m_equpmentUIDList;
            Network.Networker.Instance.SendMessage(msg);
        }
    }
    private void OnClick_Sub(UnityEngine.GameObject go)
    {
        // 1 is the floor; the minus button only warns there.
        if(m_curNum == 1)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.synthesis_item_numreduce), null, null, 0, MsgPriority.Low, true, true);
            EventSound.play("ui_error");
            return;
        }
        m_curNum--;
        m_numInput.value = m_curNum.ToString();
    }
    private void OnClick_Add(UnityEngine.GameObject go)
    {
        // At or above the cap the plus button only warns; with a cap of 0, a quantity of 1 is
        // already above it.
        if(m_curNum == m_maxNum || m_curNum > m_maxNum)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.synthesis_item_numadd), null, null, 0, MsgPriority.Low, true, true);
            EventSound.play("ui_error");
            return;
        }
        m_curNum++;
        m_numInput.value = m_curNum.ToString();
    }
    private void OnClick_Max(UnityEngine.GameObject go)
    {
        // Uses the same check and message as plus, so Max also refuses when the quantity already
        // exceeds the cap.
        if(m_curNum == m_maxNum || m_curNum > m_maxNum)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.synthesis_item_numadd), null, null, 0, MsgPriority.Low, true, true);
            EventSound.play("ui_error");
            return;
        }
        // The check above rejects any cap that is not greater than m_curNum, which is at least 1,
        // so the quantity set here is at least 2.
        m_curNum = m_maxNum;
        m_numInput.value = m_curNum.ToString();
    }
    //输入
    private void OnInput_Changed()
    {
        // Clamps against the m_maxNum from the last UpdateDetail, then calls UpdateDetail so costs
        // scale with the new quantity and the cap is recomputed. With a cap of 5, '8' becomes 5,
        // while '0', '-2' and 'abc' become 1.
        int curNum = 0;
        if(int.TryParse(m_numInput.value, out curNum))
        {
            // A cap of 0 still forces 1, so the field never shows 0.
            if(curNum < 1 || m_maxNum == 0)
            {
                m_curNum = 1;
                m_numInput.value = m_curNum.ToString();
            }
            else if(curNum > m_maxNum)
            {
                m_curNum = m_maxNum;
                m_numInput.value = m_curNum.ToString();
            }
            else
            {
                m_curNum = curNum;
                m_numInput.value = curNum.ToString();
            }
        }
        else
        {
            m_curNum = 1;
            m_numInput.value = m_curNum.ToString();
        }
        // Does nothing while no recipe is selected, since UpdateDetail returns on null.
        UpdateDetail(curInfo);
    }
    public void GoodsChangedUpdate()
    {
        // Reads backpack counts again for the selected recipe, refreshing the material labels and
        // m_maxNum; ignored before load and after the panel closes.
        if(!hasLoaded || hasClosed)
            return;
        UpdateDetail(curInfo);
    }
}
