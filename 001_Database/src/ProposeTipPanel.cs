/*
 * A popup that stacks one card for each incoming marriage proposal. Open reuses the existing scene
 * or loads it. OnUIResLoaded caches the card container and a hidden template, which InitTip clones
 * for each message. Each card's buttons carry the proposal message, so the click handlers can
 * reply through NewMarriageManager. Declining removes one card and closes the scene with the last
 * one; agreeing closes the whole scene.
 */
using System;
using UnityEngine;
using Common;
using Network.Messages;
using Locale;

public class ProposeTipPanel : UIScene
{
    Transform mTrans;

    /// <summary>
    /// Reactivates an existing instance instead of loading a second one, so later proposals add
    /// cards to the same panel.
    /// </summary>
    public static ProposeTipPanel Open()
    {
        var scene = UIManager.Instance.FindUISceneByType<ProposeTipPanel>();
        if (scene == null)
        {
            scene = UIManager.Instance.OpenScene<ProposeTipPanel>("UI/Panel/NewMarriagePanel/ProposeTipPanel");
        }
        else
        {
            scene.gameObject.SetActive(true);
        }
        return scene;
    }

    public static void Close()
    {
        var scene = UIManager.Instance.FindUISceneByType<ProposeTipPanel>();
        if (scene != null)
        {
            UIManager.Instance.CloseScene(scene);
        }
    }

    protected override void OnUIResLoaded()
    {
        // tips is the container for the cards and tmp is the template InitTip clones. Both must be
        // set before InitTip runs.
        mTrans = rootTransform.Find("Anchor");
        tips = mTrans.Find("tips");
        tmp = mTrans.Find("tmp").gameObject;
    }

    Transform tips;
    GameObject tmp;

    public void InitTip(GS2U_MarriagePropose_Ask msg)
    {
       var t = NGUITools.AddChild(tips.gameObject, tmp).transform;
       var c = tips.childCount;
       // The child count includes the new card, so each newer card draws above older ones; for
       // example, the third card gets depth +3.
       t.GetComponent<UIPanel>().depth += c;
       t.gameObject.SetActive(true);
       this.InitBgTexture(t.Find("bg").GetComponent<UITexture>());
       t.Find("name").GetComponent<UILabel>().text = msg.m_name;
       // An empty manifesto falls back to a default proposal text.
       var m = string.IsNullOrEmpty(msg.m_manifesto) ? TextManager.GetText_S(TextDef.marriage_proposetext) : msg.m_manifesto;
       t.Find("info").GetComponent<UILabel>().text = m;
       var aobj = t.Find("agreeBtn").gameObject;
       // The proposal is stored on the agree and close buttons, so the handlers know which
       // proposal they answer.
       var rdata = UICustomDataHolder.Get(aobj);
       rdata.data = msg;
       var uie = UIEventListener.Get(aobj);
       uie.onClick = ClickAgreeBtn;
       var closeObj = t.Find("ButtonClose").gameObject;
       var closeData = UICustomDataHolder.Get(closeObj);
       closeData.data = msg;
       UIEventListener.Get(closeObj).onClick = ClickClose;
       t.Find("toName").GetComponent<UILabel>().text = PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name);
       var ringObj = t.Find("ring").gameObject;
       // The ring section is filled only when the item id is found in the item config. Otherwise
       // the template's ring stays as it was.
       var dbi = Database.Cfgitem.Get((int)msg.m_item);
       if (dbi != null)
       {
           Goods.ItemInfo iInfo = new Goods.ItemInfo();
           iInfo.m_id = (uint)dbi.id;
           UICustomDataHolder.Get(ringObj).data = iInfo;
           UIEventListener.Get(ringObj).onClick = ClickItem;
           UIResourPath.SetAllIcon(ResourceType.Item, t.Find("ring/Icon").GetComponent<UISprite>(), dbi.iconPath.ToString());
           t.Find("ring/name").GetComponent<UILabel>().text = dbi.name;
       }
    }

    void ClickItem(GameObject obj)
    {
        var data = UICustomDataHolder.Get(obj).data;
        // Shows item tips by id only when the stored data casts to GoodsInfoBase. Otherwise it
        // does nothing.
        var iInfo = data as Goods.GoodsInfoBase;
        if (iInfo != null)
        {
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)iInfo.m_id, obj);
        }
    }

    void InitBgTexture
        (
            UITexture uiTexture
        )
    {
        var tPanel = this;
        TextureLoader.AsyncLoadTexture("Textures/UI/Base_Bg_14",
        delegate(UnityEngine.Object retObject)
        {
            Texture2D retImage = retObject as Texture2D;

            // Unity's == reports a destroyed panel as null, so a texture that arrives after the
            // panel is gone is unloaded instead of assigned.
            if (tPanel == null)
            {
                TextureLoader.UnloadTexture(ref retImage);
            }
            else
            {
                if (uiTexture != null && retImage != null)
                {
                    uiTexture.mainTexture = retImage;
                }

                // add to used texture list
                m_dynaUsedTextures.Add(retImage);
            }
            // Drops the captured panel reference once the callback has run.
            tPanel = null;
        }
        ); // load texture
    }

    void ClickClose(GameObject obj)
    {
       var msg = UICustomDataHolder.Get(obj).data as GS2U_MarriagePropose_Ask;
       Singleton<NewMarriageManager>.Instance.ReplyMarriage(msg.m_id, false);
       // The close button's parent is the card clone, so only this card is removed.
       GameObject.Destroy(obj.transform.parent.gameObject);
       // Destroy is deferred, so childCount still counts this card, hence the -1. With one card, 1
       // - 1 = 0 closes the scene.
       if (tips.childCount - 1 <= 0)
       {
           this.CloseScene(null);
       }
    }

    void ClickAgreeBtn(GameObject obj)
    {
       var msg = UICustomDataHolder.Get(obj).data as GS2U_MarriagePropose_Ask;
       Singleton<NewMarriageManager>.Instance.ReplyMarriage(msg.m_id, true);
       // Agreeing closes the whole scene, including any other pending cards.
       this.CloseScene(null);
    }

    void CloseScene(GameObject obj)
    {
        UIManager.Instance.CloseScene(this);
    }

    protected override void OnPreDestroy()
    {
    }
}
