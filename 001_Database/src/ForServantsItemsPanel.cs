/*
 * Shows the destiny prize pool as a grid of GoodGrid cells. Open reuses an existing panel or loads
 * the prefab, then stores the GS2U_DestinyStar message, which OnStart passes to SetDestinyStar.
 * OnUIResLoaded caches the grid transforms and wires the close button. OnStart then loads the
 * background texture asynchronously, clears the grid and adds one cell for each Cfgdivine row
 * whose Need_onboard is above zero.
 */
using UnityEngine;
using static Common.Utils;
using Common;
using Database;
using Network.Messages;
using Locale;
using System.Collections.Generic;

/// <summary>天命奖池物品展示界面</summary>
public class ForServantsItemsPanel : UIScene
{
    Transform m_Offset = null;  
    Transform m_itemList = null;

    Transform m_gridTrans;  
    Network.Messages.GS2U_DestinyStar m_Gs2u_DestinyStar = null;
    public static ForServantsItemsPanel Open(Network.Messages.GS2U_DestinyStar msg)
    {
        ForServantsItemsPanel gui = UIManager.Instance.FindUISceneByType<ForServantsItemsPanel>();
        if (gui == null)
        {
            gui = UIManager.Instance.OpenScene<ForServantsItemsPanel>("UI/Panel/ForServantsPanel/ForServantsItemsPanel", true, true);         
        }
        else
        {
            gui.rootGameObject.SetActive(true);
        }
        // The message is stored on both the reuse and the open path, so a reused panel drops
        // whatever message it held before.
        gui.m_Gs2u_DestinyStar = msg;
        return gui;
    }

    protected override void OnUIResLoaded()
    {
        this.m_Offset = this.rootTransform.Find("Offset");
        m_itemList = m_Offset.Find("Progressive/itemList");
        m_gridTrans = m_Offset.Find("List/Grid");
        UIEventListener.Get(this.rootTransform.Find("Offset/Btns/CloseBtn").gameObject).onClick = btnCloseHandler;
    }


    void btnCloseHandler(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

    protected override void OnStart()
    {
        base.OnStart();
        // The callback looks the panel up again rather than trusting it is still open, since the
        // texture may arrive after the panel closed; in that case the texture is unloaded here
        // instead of being added to m_dynaUsedTextures.
        TextureLoader.AsyncLoadTexture("Textures/UI/BG_Diamond", (retObject) =>
        {
            var gui = UIManager.Instance.FindUISceneByType<ForServantsItemsPanel>();
            Texture2D tex = retObject as Texture2D;
            if (gui != null)
            {
                UITexture uiTexture_bg = gui.rootTransform.FindChild("Offset/FrameBg").GetComponent<UITexture>();
                if (uiTexture_bg != null && tex != null)
                {
                    uiTexture_bg.mainTexture = tex;
                }
                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        });
        SetDestinyStar(m_Gs2u_DestinyStar);

        Database.Cfgdivine[] cfgmalls = Database.Cfgdivine.GetAll();
        //先立马删除
        for (int i = 0; i < m_gridTrans.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount does not change during
            // this loop and every old cell is removed by index.
            Destroy(m_gridTrans.GetChild(i).gameObject);
        }
        for (int i = 0; i < cfgmalls.Length; i++)
        {
            Database.Cfgdivine cfgItem = cfgmalls[i];
            // Rows with Need_onboard of 0 or below get no cell; passing true makes every added
            // cell visible.
            if (cfgItem.Need_onboard > 0)
            {
                UpdateItemGroodData(cfgItem, true);
            }
        }

        // The grid is put back at a fixed local position after filling, so the list starts from
        // the same place on each open.
        m_gridTrans.localPosition = new Vector3(-313f, 320f, 0f);
    }

    public void SetDestinyStar(Network.Messages.GS2U_DestinyStar msg)
    {
        if (msg == null)
        {
            return;
        }
        if (msg != null)
        {
            var mapStars = msg.m_stars;
        }
    }

    /// <summary>
    /// 显示商城道具
    /// </summary>
    private void UpdateItemGroodData(Cfgdivine lotteryItem,bool isReward = false)
    {
        if (lotteryItem == null)
        {
            return;
        }
        Database.Cfgitem cfgitem = null;
        GoodGrid goodGrid = null;
        // Only ids below 30000 are looked up in Cfgitem, and other ids, or ids with no Cfgitem
        // entry, produce no cell. For example, Item_id 1005 with an entry gets a cell named "1005"
        // showing Item_number.
        bool isItem = lotteryItem.Item_id < 30000;
        if (isItem)
            cfgitem = Cfgitem.GetFromDict(lotteryItem.Item_id);
        if (isItem && cfgitem != null)
        {
            goodGrid = GoodGrid.Create(cfgitem,lotteryItem.Item_number);
        }
        if (goodGrid == null)
        {
            return;
        }
        goodGrid.gameObject.name = lotteryItem.Item_id.ToString();
        goodGrid.gameObject.SetActive(true);
        (goodGrid.transform.Find("Icon").GetComponent<UISprite>()).depth = 12;
        (goodGrid.transform.Find("QualityBG").GetComponent<UISprite>()).depth = 11;
        (goodGrid.transform.Find("BG").GetComponent<UISprite>()).depth = 11;

        // After reparenting, the local transform is reset so the cell starts at the grid origin
        // before UIGrid lays it out.
        Transform grid_tran = goodGrid.transform;
        grid_tran.parent = m_gridTrans;
        grid_tran.localPosition = Vector3.zero;
        grid_tran.localRotation = Quaternion.identity;
        grid_tran.localScale = Vector3.one;

        goodGrid.gameObject.layer = m_gridTrans.gameObject.layer;
        UIGrid uiGrid = m_gridTrans.GetComponent<UIGrid>();
        UIScrollView scrollView = m_gridTrans.parent.GetComponent<UIScrollView>();
        // repositionNow asks UIGrid to lay out the cells again, and ResetPosition moves the scroll
        // view back to its start; both run after each added cell.
        if (uiGrid)
        {
            uiGrid.repositionNow = true;
        }
        if (scrollView)
        {
            scrollView.ResetPosition();
        }
        //根据领取情况判断是否显示
        if (lotteryItem != null)
        {
            bool isShow = false;
            // With isReward false, a cell shows only when Need_onboard is above 0. With true, it
            // is always shown, which is the case OnStart uses.
            if (isReward == false)
            {
                if (lotteryItem.Need_onboard > 0)
                {   //必须条件为0 不显示在预览里，只在获得历史可看到
                    isShow = true;
                }
                goodGrid.gameObject.SetActive(isShow);
            }
            else
            {   //已领取 
                goodGrid.gameObject.SetActive(isReward);
                
            }
            //显示闪亮0不要显示1显示
            if (lotteryItem.Is_flash > 0)
            {
                // Flashing items get an ItemEffect instance under the cell, loaded synchronously
                // for each cell. Its textures get depth 13, which draws them above the icon at 12
                // and the backgrounds at 11.
                UnityEngine.Object itemEffect = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Skin/ItemEffect");
                if (itemEffect != null)
                {
                    GameObject commonitemEffect_mode = Instantiate(itemEffect) as GameObject;
                    commonitemEffect_mode.name = "effect";
                    commonitemEffect_mode.transform.parent = goodGrid.transform;
                    commonitemEffect_mode.transform.localPosition = Vector3.zero;
                    commonitemEffect_mode.transform.localScale = Vector3.one;
                    commonitemEffect_mode.transform.localRotation = Quaternion.identity;
                    UITexture[] uiTextures = commonitemEffect_mode.transform.GetComponentsInChildren<UITexture>(true);
                    foreach (var uiTexture in uiTextures)
                    {
                        uiTexture.depth = 13;
                    }
                }
            }
        }
    }
}
