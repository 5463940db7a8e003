/*
 * Confirmation dialog that shows a description and a list of conditions, each marked OK or not,
 * and reports the choice through a one-shot callback. OpenWith stores the data and refreshes at
 * once if the resource has loaded; otherwise OnUIResLoaded applies the stored values, so the two
 * can happen in either order. UpdateCondition reuses or clones the condition rows, hides surplus
 * rows and sizes the background. Either button invokes the callback once, clears it and closes the
 * panel.
 */
using Common;
using Database;
using Goods;
using Locale;
using Network.Messages;
using UnityEngine;
using System.Collections.Generic;

public class HomeConfirmPanel : UIScene
{
    /// <summary>
    /// Receives true from the OK button and false from the cancel button.
    /// </summary>
    public delegate void CallbackDelegate(bool isOk);

    UILabel lblDesc;
    string strDesc;

    Transform transItemRoot;
    UISprite spTxtBg;
    List<string> listCondition;
    List<bool> listConditionOk;

    CallbackDelegate callback = null;

    public static HomeConfirmPanel Open()
    {
        HomeConfirmPanel uiPanel = UIManager.Instance.FindUISceneByType<HomeConfirmPanel>();

        if (uiPanel == null)
        {
            uiPanel = UIManager.Instance.OpenScene<HomeConfirmPanel>("UI/Panel/Home/HomeConfirmPanel", true);
        }
        else
        {
            uiPanel.gameObject.SetActive(true);
        }

        return uiPanel;
    }

    public static HomeConfirmPanel OpenWith(string desc, List<string> _listCondition, List<bool> _listConditionOk, CallbackDelegate _callback = null)
    {
        HomeConfirmPanel uiPanel = Open();
        uiPanel.callback = _callback;
        uiPanel.strDesc = desc;
        uiPanel.listCondition = _listCondition;
        uiPanel.listConditionOk = _listConditionOk;
        // Before loading, the widgets do not exist yet; OnUIResLoaded shows the stored text and
        // conditions instead.
        if (uiPanel.hasLoaded)
        {
            uiPanel.lblDesc.text = uiPanel.strDesc;
            uiPanel.UpdateCondition();
        }
        return uiPanel;
    }

    protected override void OnUIResLoaded()
    {
        UIEventListener.Get(rootTransform.Find("BtnOk").gameObject).onClick += BtnOkHandler;
        UIEventListener.Get(rootTransform.Find("BtnNo").gameObject).onClick += BtnCancelHandler;

        lblDesc = rootTransform.FindChild("LblDesc").GetComponent<UILabel>();
        spTxtBg = rootTransform.FindChild("SpTxtBg").GetComponent<UISprite>();
        transItemRoot = rootTransform.FindChild("SpLine");

        lblDesc.text = strDesc;
        UpdateCondition();
    }

    void UpdateCondition()
    {
        // With no list, rows and background stay as they were.
        if (listCondition == null)
        {
            return;
        }
        // listConditionOk must have at least as many entries as listCondition, or the indexing
        // below throws.
        Transform transItemTemplate = transItemRoot.FindChild("NeedItem");

        for (int i = 0; i < listCondition.Count; i++)
        {
			Debug.LogError(listCondition[i]+listConditionOk[i]);
            // Rows are cloned from the previous row only when the root has too few children;
            // existing children are reused, and rows beyond the current list are hidden.
            if (i >= transItemRoot.childCount)
            {
                transItemTemplate = (GameObject.Instantiate(transItemTemplate.gameObject) as GameObject).transform;
                transItemTemplate.parent = transItemRoot;
                transItemTemplate.localScale = Vector3.one;
                // Each row sits 32 units below the last: i = 2 gives y = -84.
                transItemTemplate.localPosition = new Vector3(-139, -32 * i - 20, 0);
            }
            else
            {
                transItemTemplate = transItemRoot.GetChild(i);
            }
            transItemTemplate.gameObject.SetActive(true);
            transItemTemplate.FindChild("Lbl").GetComponent<UILabel>().text = listCondition[i];

            transItemTemplate.FindChild("SpOK").gameObject.SetActive(listConditionOk[i]);
            transItemTemplate.FindChild("SpNO").gameObject.SetActive(!listConditionOk[i]);
        }

        for (int i = listCondition.Count; i < transItemRoot.childCount; i++)
        {
            transItemRoot.GetChild(i).gameObject.SetActive(false);
        }

        // Background grows 32 per condition over a base of 160: 3 conditions give 256.
        spTxtBg.height = listCondition.Count * 32 + 160;
    }

    void BtnOkHandler(GameObject go)
    {
        if (callback != null)
        {
            callback(true);
            // Cleared after the call so a later Open without a new callback cannot fire the old
            // one.
            callback = null;
        }
        UIManager.Instance.CloseScene(this);
    }

    void BtnCancelHandler(GameObject go)
    {
        if (callback != null)
        {
            callback(false);
            callback = null;
        }
        UIManager.Instance.CloseScene(this);
    }
}
