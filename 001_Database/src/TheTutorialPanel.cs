/*
 * Shows a tutorial entry's title, text and picture in a single reusable panel that closes on any
 * click. Open reuses the panel if one exists or opens its prefab, then stores the config and
 * refreshes the labels. InitPanel depends on the label references and close handlers that
 * OnUIResLoaded sets up. The picture loads asynchronously and is applied only if the panel is
 * still alive when it arrives.
 */
using UnityEngine;
using Locale;
using Database;
using Common;
using System;
using UI;

/// <summary>
/// 新手引导面板
/// </summary>
public class TheTutorialPanel : UIScene
{
    private UILabel m_title;

    private UILabel m_txtdescription;

    private  Cfgappointment m_data;

    //================================类外调用部分==========================================//
    public static TheTutorialPanel Open(Cfgappointment data)
    {
        TheTutorialPanel window = UIManager.Instance.FindUISceneByType<TheTutorialPanel>();

        // An existing panel is reactivated instead of opening a second copy.
        if (window == null)
            window = UIManager.Instance.OpenScene<TheTutorialPanel>(
                    "UI/Panel/DateUndergroundCity/TheTutorialPanel", false, true);
        else
            window.gameObject.SetActive(true);

        window.m_data = data;

        window.InitPanel();
       

        return window;
    }

    //================================加载资源完毕==========================================//
    protected override void OnUIResLoaded()
    {

        m_title = rootGameObject.transform.Find("tittle").GetComponent<UILabel>();
        m_txtdescription = rootGameObject.transform.Find("txtdescription").GetComponent<UILabel>();

        // A click on either the panel root or the mask closes it.
        UIEventListener.Get(rootGameObject).onClick = Close;
        UIEventListener.Get(rootGameObject.transform.Find("mask").gameObject).onClick = Close;

    }

    //------------------------------
    //  刷新面板上的数据
    //------------------------------
    public void InitPanel()
    {
        m_title.text = m_data.datetitle;
        m_txtdescription.text = m_data.datetxt;

        TextureLoader.AsyncLoadTexture(m_data.datepicture, delegate(UnityEngine.Object retObject)
        {
            Texture2D tex = retObject as Texture2D;
            if (tex != null)
            {
                // While the panel and its root still exist, the texture is tracked in
                // m_dynaUsedTextures; otherwise it is unloaded at once. A missing TextureL child
                // or UITexture leaves it tracked but not shown.
                if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                {
                    m_dynaUsedTextures.Add(tex);
                    var subTrans = rootTransform.Find("TextureL");
                    if (subTrans != null)
                    {
                        UITexture texMain = subTrans.GetComponent<UITexture>();
                        if (texMain != null)
                        {
                            texMain.mainTexture = tex;
                            return;
                        }
                    }
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
            }
        }, 0);
        

       
    }

    void Update()
    {

    }

    void Close(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }
}
