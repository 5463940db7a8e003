/*
 * Shows queued lists of reward items in a popup, one list at a time, each dismissed by a click.
 * OpenWithList appends a list to showItemInfoList and reuses or opens the scene, and SetCopyResult
 * draws the head of the queue once UI resources are loaded. OnUIResLoaded calls SetCopyResult
 * again for lists queued before loading finished. ShowItem waits 0.25 seconds, reveals the title
 * effect and confirm button, then the SetShowItem coroutine clones one slot per frame.
 * OnClick_Close cancels pending timers, pops the head, and either shows the next list or closes
 * the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Goods;
using Database;
using Common;
using System;

public class ItemShowPanel : UIScene
{
    /// <summary>
    /// Null or empty lists open nothing. When autoClose is set, OnClick_Close runs after
    /// autoCloseDelta seconds, which advances the queue exactly as a click would.
    /// </summary>
    public static void OpenWithList(List<ShowItemInfo> items, bool autoClose = false, float autoCloseDelta = 0, bool isMask = true)
    {
        if (items == null || items.Count == 0)
            return;

        ItemShowPanel panel = Open();

        panel.SetItems(items);
        // If the panel is already loaded, this redraws showItemInfoList[0], the oldest list, so
        // the list just added waits until earlier ones are dismissed; if not loaded yet, it
        // returns and OnUIResLoaded draws later.
        panel.SetCopyResult();

        if (autoClose)
        {
            panel.timer1 = TimerUtil.SetTimeOut(autoCloseDelta, delegate()
                {
                    panel.OnClick_Close(null);
                });
        }	
	}

    static ItemShowPanel Open()
    {
        // An existing panel is reused and reactivated, so queued lists accumulate on one instance;
        // the prefab is opened only when none is found.
        ItemShowPanel panel = UIManager.Instance.FindUISceneByType<ItemShowPanel>(false);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<ItemShowPanel>(
                "UI/Panel/RolePackagePanel/ItemShowPanel", false, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        return panel;
    }

    static void Close()
    {
        ItemShowPanel panel = UIManager.Instance.FindUISceneByType<ItemShowPanel>(false);
        if (panel != null)
            UIManager.Instance.CloseScene(panel, true);
    }

    const int lineNum = 3; // 每行的数量
    const int lineNum_0 = 5;
    const int itemMinCount = 15;
    List<List<ShowMoneyInfo>> showMoneyInfo = new List<List<ShowMoneyInfo>>();
    List<List<ShowItemInfo>> showItemInfoList = new List<List<ShowItemInfo>>();
    
    float curTime = 0;
    GameObject[] m_items;
    Transform offsetTrs;

    const int MAX_COUNT = 6;
    /// <summary>
    /// Caps the slots drawn per list at 10, two rows of five; extra entries in a list are not
    /// shown.
    /// </summary>
    const int MAX_COUNT_0 = 10;
    GameObject itemRoot;
    GameObject moneyClone;
    GameObject moneyRoot;
    Transform moneylist;
    Transform TitleVfxRoot;
    GameObject sureBtnRoot;
    const string vfxPath = "ui/vfx_25_113"; //道具展示特效
    GameObject title;
    int timer1;
    int timer2;
    int timer3;
    int timer4;
    int timer5;
    protected override void OnUIResLoaded()
    {
        // The global mask stays hidden while this panel lives; OnPreDestroy resets the flag.
        UIMask.forceHide = true;

        offsetTrs = rootTransform.FindChild("Anchor/Offset");

        EventSound.play("ui_getreward");

        // Clicking the root or the background takes the same path as closing: advance to the next
        // queued list or close the scene.
        UIEventListener.Get(rootGameObject).onClick += OnClick_Close;
        UIEventListener.Get(offsetTrs.FindChild("BG").gameObject).onClick += OnClick_Close;
        sureBtnRoot = offsetTrs.FindChild("SureBtn").gameObject;
        itemRoot = offsetTrs.FindChild("Items/DropItem").gameObject;
        moneyClone = offsetTrs.FindChild("Items/MoneyList/Money").gameObject;
        moneyRoot = offsetTrs.FindChild("Items/MoneyList").gameObject;
        moneylist = offsetTrs.FindChild("Items/MoneyList");
        TitleVfxRoot = offsetTrs.FindChild("TitleVfxRoot").gameObject.transform;
        title = offsetTrs.FindChild("Title").gameObject;
        // Draws any lists queued by OpenWithList before resources finished loading, since
        // SetCopyResult skipped them then.
        SetCopyResult();

        LoadTexture(offsetTrs.FindChild("TitleVfxRoot/Texture").GetComponent<UITexture>(), "Textures/UI/Base_Bg_39");
    }

    public override void OnUpdate()
    {
        // curTime only grows while below 10, so it stops counting at about 10 seconds.
        if (curTime < 10)
        {
            curTime += Time.deltaTime;
        }
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        UIMask.forceHide = false;
    }

    private void ShowItem()
    {
        itemRoot.SetActive(true);
        moneyRoot.SetActive(false);

        StratAnimation();
        // The delay id is kept in timer2 so OnClick_Close can cancel it; the null checks skip the
        // reveal if those objects were destroyed meanwhile.
        timer2 = TimerUtil.SetTimeOut(0.25f, delegate()
            {
                if (TitleVfxRoot != null && sureBtnRoot != null)
                {
                    TitleVfxRoot.gameObject.SetActive(true);
                    sureBtnRoot.SetActive(true);
                    StartCoroutine(SetShowItem(showItemInfoList[0]));
                }
            });
    }

    void SetItems(List<ShowItemInfo> items)//设置要展示的信息
    {
        showItemInfoList.Add(items);
    }

    void SetCopyResult()
    {
        // Before resources load the child references are unset, and after close they are gone, so
        // nothing is drawn in either state.
        if (!hasLoaded || hasClosed)
            return;

        // Clears clones from a previous draw so a redraw does not stack slots on top of old ones.
        if (m_items != null)
        {
            for (int i = 0; i < m_items.Length; ++i)
            {
                DestroyImmediate(m_items[i]);
            }                
        }

        if (showItemInfoList.Count > 0)
        {
            ShowItem();
        }

        if (showMoneyInfo.Count > 0)
        {
            ShowMoney();
        }
    }

    private void ShowMoney()
    {
        itemRoot.SetActive(false);
        moneyRoot.SetActive(true);

        StratAnimation();
        timer4 = TimerUtil.SetTimeOut(0.25f, delegate()
            {
                if (TitleVfxRoot != null && sureBtnRoot != null)
                {
                    TitleVfxRoot.gameObject.SetActive(true);
                    sureBtnRoot.SetActive(true);
                    SetShowMoney(showMoneyInfo[0]);
                }
            });
    }

    IEnumerator SetShowItem(List<ShowItemInfo> items)
    {
        int len = items.Count > MAX_COUNT_0 ? MAX_COUNT_0 : items.Count;

        GameObject cloneObj = offsetTrs.FindChild("Items/DropItem/Clone").gameObject;
        GameObject m_itemParent = offsetTrs.FindChild("Items/DropItem").gameObject;
        m_items = new GameObject[len];
        // Each iteration yields to the end of the frame, so slots appear one per frame.
        for (int i=0 ;i< len; i++)
        {
            m_items[i] = NGUITools.AddChild(m_itemParent, cloneObj);

            if (m_items[i] != null)
            {
                // count is the row index. Each row centres k = min(len, 5) slots: x = (column -
                // (k+1)/2 + 1) * 180. For len 3, columns 0, 1, 2 give -180, 0, 180; for len 7 the
                // first row runs -360 to 360 and the second row starts at -360.
                int count = i / 5;
                float x = (i - count * 5 - ((len >= 5 ? 5 : len % 5) + 1) / 2f + 1) * 180;
                // With more than five slots, row 0 sits at y 60 and row 1 at y -40; a single row
                // stays at y 0.
                float y = len > 5 ? i / lineNum_0 * (-100) + 60 : 0;
                m_items[i].transform.localPosition = new Vector3(x, y, 0);
            }

            if (items != null && i < items.Count)
            {                
                UILabel nameLabel = m_items[i].transform.FindChild("ItemName").GetComponent<UILabel>();
                ShowItemInfo itemInfo = items[i];

                if (itemInfo != null)
                {
                    // The setters are tried in order item, equipment, rune, moving on when one
                    // returns null; the label shows describe when it is non-empty, otherwise the
                    // name from the matching config table.
                    if (ItemSet.SetItem(m_items[i], (int)itemInfo.id, itemInfo.num, itemInfo.isBind != 0, false) == null)
                    {
                        if (ItemSet.SetEquip(m_items[i], (int)itemInfo.id, false, itemInfo.isBind != 0, (int)itemInfo.quality, false) == null)
                        {
							ItemSet.SetRune(m_items[i], (int)itemInfo.id, false, itemInfo.isBind != 0, itemInfo.quality);
                            var rune = Database.Cfgrune.Get((int)itemInfo.id);
							if (nameLabel != null && rune != null)
                            {
								nameLabel.text = string.IsNullOrEmpty(itemInfo.describe) ? rune.Name.ToString() : itemInfo.describe;
                            }
                        }
                        else
                        {
                            var equipment = Database.Cfgequipment.GetFromDict((int)itemInfo.id);
                            if (nameLabel != null && equipment != null)
                            {
                                nameLabel.text = string.IsNullOrEmpty(itemInfo.describe) ? equipment.Name.ToString() : itemInfo.describe;
                            }
                        }                        
                    }
                    else
                    {
                        var cfgItem = Cfgitem.GetFromDict((int)itemInfo.id);
                        if (nameLabel != null && cfgItem != null)
                        {
                            nameLabel.text = string.IsNullOrEmpty(itemInfo.describe) ? cfgItem.name.ToString() : itemInfo.describe;
                        }
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    void SetShowMoney(List<ShowMoneyInfo> moneys)
    {
        // Each money entry is applied through ItemSet.SetItem to the list object itself, then the
        // grid is repositioned to lay out its children.
        for (int i = 0; i < moneys.Count; ++i)
        {
            ItemSet.SetItem(moneylist.gameObject, (int)moneys[i].moneyType, moneys[i].num, false, false);
        }

        moneylist.GetComponent<UIGrid>().Reposition();
    }

    void StratAnimation()
    {
    }

    void OnClick_Close(GameObject go)
    {
        // Pending timers are cancelled first so a delayed reveal or auto-close cannot fire for a
        // list that is being dismissed.
        TimerUtil.RemoveTimeOut(timer1);
        TimerUtil.RemoveTimeOut(timer2);
        TimerUtil.RemoveTimeOut(timer3);
        TimerUtil.RemoveTimeOut(timer4);

        // Pops the head of each queue; the next entry, if any, becomes index 0 for the Show
        // methods.
        if(showMoneyInfo.Count != 0)
        showMoneyInfo.RemoveAt(0);

        if (showItemInfoList.Count != 0)
        showItemInfoList.RemoveAt(0);

        if (showMoneyInfo.Count != 0)
        {
            ShowMoney();
            return;
        }

        if (showItemInfoList.Count != 0)
        {
            // The running SetShowItem writes into the m_items field, so it must stop before the
            // clones are destroyed and a new coroutine allocates a fresh array. Example: with two
            // lists queued, the first click shows the second list and the second click closes the
            // panel.
            StopAllCoroutines();
            if (m_items != null)
            {
                for (int i = 0; i < m_items.Length; ++i)
                {
                    DestroyImmediate(m_items[i]);
                }
                m_items = null;
            }
            ShowItem();
            return;
        }

        Close();
    }

    void LoadTexture(UITexture tex, string path)
    {
        TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
            {
                Texture2D texture = retObject as Texture2D;
                // Unity's overloaded equality makes this false once the panel is destroyed; the
                // loaded texture is then unloaded instead of assigned, otherwise it is assigned
                // and registered with AddDynaUsedTextures.
                if (this != null)
                {
                    if (tex != null && texture != null)
                    {
                        tex.mainTexture = texture;
                    }
                    AddDynaUsedTextures(texture);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture);
                }
            }, 0);
    }
}
