/*
 * Pops up a list of chat channels positioned next to a reference object. Open loads the panel or
 * reactivates the existing one and then calls OnOpen, which destroys the previous items and clones
 * one per channel from the hidden template item. The passed dictionary maps each channel to the
 * index used in item names and in the callback; the C_TMP, SYSTEM and PRIVATE channels are
 * skipped. Choosing an item calls the callback, marks that item and closes the panel, and a click
 * on the screen-sized background also closes it.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

internal class ChannelPanel : UIScene
{
    /// <summary>
    /// Text ids looked up by the channel's enum value cast to int, so that value must be below the
    /// array length of seven.
    /// </summary>
    private int[] KChannelsLabelTextID = new int[]{ 14448,
                                                    13289,
                                                    13733,
                                                    6890,
                                                    2070,
                                                    8206,
                                                    5333 };
    private string m_chooseBgSpr = "BaseFrame_Select";
    private string m_chooseSpr = "Select";

    public delegate void DelegateOnSelect(int channel, GameObject go);
    DelegateOnSelect m_callback;
    GameObject m_refGo;
    /// <summary>
    /// Channel to item index; the index names each item and is the value passed to the callback.
    /// </summary>
    Dictionary<ChatChannel, int> m_kv;
    UISprite m_background;
    ChatChannel m_curChannel;
    UIGrid m_grid;
    UIScrollView m_scroll;
    Transform m_item;
    public Transform gridTrans;

    public static ChannelPanel Open(Dictionary<ChatChannel, int> kv, ChatChannel curChannel, DelegateOnSelect callback, GameObject refGo)
    {
        ChannelPanel uiScene = UIManager.Instance.FindUISceneByType<ChannelPanel>();
        if (uiScene == null)
        {
            uiScene = UIManager.Instance.OpenScene<ChannelPanel>("UI/Panel/ChatSystem/ChannelPanel", true, true);
        }
        else
        {
            uiScene.rootGameObject.SetActive(true);
        }

        uiScene.OnOpen(kv, curChannel, callback, refGo);
        return uiScene;
    }

    public static void Close()
    {
        ChannelPanel uiScene = UIManager.Instance.FindUISceneByType<ChannelPanel>();
        if (uiScene != null)
        {
            uiScene.OnClose();
        }
    }

    void OnOpen(Dictionary<ChatChannel, int> kv, ChatChannel curChannel, DelegateOnSelect callback, GameObject refGo)
    {
        m_refGo = refGo;
        // Must follow the assignment above, since positioning reads the reference object.
        ResetPosition();
        m_callback = callback;
        m_kv = kv;
        m_curChannel = curChannel;

        // The list is rebuilt only when the grid was found.
        if (m_grid && m_kv != null)
        {
            int index = 0;
            // Walks children from the end so that removing one doesn't shift those not yet
            // visited; the template is kept.
            for (int i = gridTrans.childCount - 1; i >= 0; i--)
            {
                Transform child = gridTrans.GetChild(i);
                if (child != m_item)
                {
                    NGUITools.Destroy(child.gameObject);
                }
            }
            foreach (var val in m_kv)
            {
                if ((val.Key != ChatChannel.C_TMP) && (val.Key != ChatChannel.SYSTEM) && (val.Key != ChatChannel.PRIVATE))
                {
                    AddItem((int)val.Key, gridTrans.gameObject, m_grid, val.Value);
                    // If the current channel isn't listed, the index stays 0 and item 0 is marked.
                    if (m_curChannel == val.Key)
                    {
                        index = val.Value;
                    }
                }
            }
            OnSelectItem(index);
            // Asks the grid to lay out the new items.
            m_grid.repositionNow = true;
        }

        if (m_scroll)
        {
            m_scroll.ResetPosition();
        }
    }

    protected override void OnUIResLoaded()
    {
        ResetPosition();
        Transform list = rootTransform.FindChild("Anchor/List");
        gridTrans = list == null ? null : list.FindChild("Grid");
        m_scroll = list == null ? null : list.GetComponent<UIScrollView>();
        m_grid = gridTrans == null ? null : gridTrans.GetComponent<UIGrid>();

        // The background collider is sized to twice the screen in UI units, so a click anywhere
        // outside an item lands on it and closes the panel.
        GameObject bgGo = rootTransform.FindChild("Anchor/Bg").gameObject;
        m_background = bgGo == null ? null : bgGo.GetComponent<UISprite>();
        BoxCollider bg = Common.UnityUtils.RequireComponent<BoxCollider>(bgGo);
        float adjustment = UIRoot.GetPixelSizeAdjustment(rootGameObject);
        bg.size = new Vector3(ScreenTool.width*adjustment*2, ScreenTool.height * adjustment*2);
        bg.isTrigger = true;
        UIEventListener.Get(bgGo).onClick += OnClickBg;

        // The template stays inactive; only its clones are shown.
        m_item = gridTrans.FindChild("Item_0");
        m_item.gameObject.SetActive(false);
    }

    void ResetPosition()
    {
        // Fallback position when no reference object is given; otherwise the object's screen point
        // is used as the local position.
        Vector3 pos = new Vector3(-300, -145);
        if (m_refGo)
        {
            pos = UICamera.currentCamera.WorldToScreenPoint(m_refGo.transform.position);
        }
        rootTransform.localPosition = pos;
    }

    void AddItem(int channel, GameObject gridTrans, UIGrid grid, int index)
    {
        GameObject go = NGUITools.AddChild(gridTrans, m_item.gameObject);
        go.SetActive(true);
        // The "Item_<index>" name is what OnSelectItem matches when marking the selection.
        go.name = string.Format("Item_" + index);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        GameObject bgGo = go.transform.FindChild("Bg").gameObject;
        // The index is stored on the listener and read back in OnSelectChannel.
        UIEventListener.Get(bgGo).parameter = index;
        UIEventListener.Get(bgGo).onClick += OnSelectChannel;
        // Lets a drag that starts on an item scroll the list.
        NGUITools.AddMissingComponent<UIDragScrollView>(bgGo);

        GameObject labelGo = go.transform.FindChild("labelName").gameObject;
        GameObject targetLabelName = go.transform.FindChild("Choose/SelectBg/labelName").gameObject;
        UILabel label = labelGo.GetComponent<UILabel>();
        UILabel targetLabel = targetLabelName.GetComponent<UILabel>();
        if (label != null && targetLabel != null)
        {
            label.text = Locale.TextManager.GetText_S(KChannelsLabelTextID[channel]);
            targetLabel.text = Locale.TextManager.GetText_S(KChannelsLabelTextID[channel]);
            // Keeps the label drawn above the item's background sprite.
            label.depth = bgGo.GetComponent<UISprite>().depth + 1;
        }
        m_item.FindChild("Choose").gameObject.SetActive(false);
    }

    void OnClose()
    {
        UIManager.Instance.CloseScene(this, true);
    }

    void OnClickBg(GameObject go)
    {
        OnClose();
    }

    void OnClick()
    {
        OnClose();
    }

    void OnSelectChannel(GameObject go)
    {
        var evt = go.GetComponent<UIEventListener>();
        if (evt)
        {
            int index = (int)evt.parameter;
            if (m_callback != null)
            {
                // The callback receives the item index and this panel's root, not the clicked
                // object.
                m_callback.Invoke(index, rootGameObject);
            }
            OnSelectItem(index);
        }
        // The panel closes after any item click, even if no listener was found.
        OnClose();
    }

    void OnSelectItem(int idx)
    {
        Transform list = rootTransform.FindChild("Anchor/List");
        Transform grid = list == null ? null : list.FindChild("Grid");
        if (grid != null)
        {
            for (int ix = 0; ix < grid.childCount; ix++)
            {
                var go = grid.GetChild(ix).gameObject;
                // Item 2, for example, is marked only when the child is named "Item_2".
                bool val = string.Format("Item_" + idx) == go.name;

                Transform choose = go == null ? null : go.transform.FindChild("Choose");
                if (choose != null)
                {
                    choose.gameObject.SetActive(val);
                }
            }
        }
    }
}
