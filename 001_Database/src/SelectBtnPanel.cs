/*
 * Pop-up list of buttons built at run time. SetSelectItemList clears the old entries and
 * instantiates one SelectItem prefab per index, each with its label, click callback and attached
 * data. ResetPos then resizes the background and stacks the items from the top. The background
 * height and close-button Y read in OnUIResLoaded are the baselines ResetPos measures from. The
 * item height is taken once, from the first prefab's BoxCollider.
 */
using UnityEngine;
using Common;
using System.Collections.Generic;

public class SelectBtnPanel : UIScene
{
    private Transform m_btnPoint;
    private UISprite m_bg;
    private Transform m_closeBtn;
    private float m_initBgHeight;
    private float m_initCloseBtnY;
    /// <summary>
    /// Cached from the first item's BoxCollider and reused afterwards; it stays 0 if the prefab has
    /// no collider, which puts every item at the same Y.
    /// </summary>
    private float m_selectItemHeight;

    /// <summary>
    /// Half of the fixed 30 added to the background height, used as the gap above the first item.
    /// </summary>
    private const float m_bgHalfSpare = 15;

    protected override void OnUIResLoaded()
    {
        Transform offset = rootTransform.Find("Anchor/Offset");
        m_btnPoint = offset.Find("BtnPoint");
        m_bg = offset.Find("Bg").GetComponent<UISprite>();
        m_closeBtn = offset.Find("Close");

        m_initBgHeight = m_bg.height;
        m_initCloseBtnY = m_closeBtn.localPosition.y;

        UIEventListener.Get(m_closeBtn.gameObject).onClick += Close;
    }

    private void Close(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

    private void ClearSelectItem()
    {
        // Each child is detached before Destroy because Unity destroys objects only at the end of
        // the frame; without detaching, childCount in ResetPos would still include the old items.
        for (int i = m_btnPoint.childCount; --i >=0; )
        {
            Transform child = m_btnPoint.GetChild(i);
            child.parent = null;
            Destroy(child.gameObject);
        }
    }

    public void SetSelectItemList(int num, List<string> descList, List<UIEventListener.VoidDelegate> callBackList, List<object> holdDataList)
    {
        // A num of zero or less leaves the current items and layout untouched.
        if (num > 0)
        {
            ClearSelectItem();
            for (int i = 0;i < num; ++i)
            {
                string desc = null;
                UIEventListener.VoidDelegate callBack = null;
                object holdData = null;
                // Lists shorter than num are allowed; a missing entry becomes null, and that item
                // gets no label text, handler or data.
                if (descList != null && descList.Count > i)
                {
                    desc = descList[i];
                }
                if (callBackList != null && callBackList.Count > i)
                {
                    // Adding to a null delegate yields just callBackList[i].
                    callBack += callBackList[i];
                }
                if (holdDataList != null && holdDataList.Count > i)
                {
                    holdData = holdDataList[i];
                }
                SetSelectItem(desc, callBack, holdData);
            }
            ResetPos(num);
        }
    }


    private void SetSelectItem(string desc, UIEventListener.VoidDelegate callBack, object holdData)
    {
        // If the prefab fails to load, no item is added, but ResetPos still sizes the background
        // for num.
        Object com = Res.ResManager.Instance.SyncLoadUIAsset<Object>("UI/Panel/SelectBtnPanel/SelectItem", null);
        if (com != null)
        {
            GameObject btn = Instantiate(com) as GameObject;
            btn.transform.parent = m_btnPoint;
            btn.transform.localScale = new Vector3(1, 1, 1);
            if (m_selectItemHeight == 0)
            {
                BoxCollider col = btn.GetComponent<BoxCollider>();
                if(col != null)
                    m_selectItemHeight = col.size.y;
            }
            
            if (desc != null)
            {
                btn.transform.Find("Label").GetComponent<UILabel>().text = desc;
            }
            if (callBack != null)
            {
                UIEventListener.Get(btn).onClick += callBack;
            }
            if (holdData != null)
            {
                UICustomDataHolder.Get(btn).data = holdData;
            }
        }
    }

    private void ResetPos(int num)
    {
        //bg:30 固定值，为了显示上下间隔
        m_bg.height = (int)(30 + num * m_selectItemHeight);
        Vector3 v = m_closeBtn.transform.localPosition;
        // The close button shifts by half the change in background height. For example, a
        // background growing from 150 to 210 moves the button up by 30 from its initial Y.
        m_closeBtn.transform.localPosition = new Vector3(v.x, (m_bg.height - m_initBgHeight) / 2f + m_initCloseBtnY, v.z);

        // Example: num 3 with an item height of 60 gives a background height of 210 and startY =
        // 105 - 15 - 30 = 60, so the items sit at Y 60, 0 and -60.
        float startY = m_bg.height / 2 - m_bgHalfSpare - m_selectItemHeight / 2;
        // Lays out every child under BtnPoint.
        for(int i = 0; i < m_btnPoint.childCount; ++i)
        {
            Transform tran = m_btnPoint.GetChild(i);
            Vector3 tranPos = tran.transform.localPosition;
            tran.transform.localPosition = new Vector3(tranPos.x, (startY - i * m_selectItemHeight), 0);
        }
    }
}
