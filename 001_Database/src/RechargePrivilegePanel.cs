/*
 * Shows one row of Database.CfgknightedPackage at a time. The row is selected by m_curLevel, which
 * starts at 1, and the panel offers previous and next paging, a buy button, a 3D model preview and
 * up to four reward slots. OnUIResLoaded caches the widgets, binds both network acks and draws
 * once; OnEnable resets to the first row and asks the server for the purchased ID list, and the
 * server's reply replaces m_iDList and redraws. Buying checks VIP level and diamonds, asks for
 * confirmation, then sends a request, and a successful ack adds the ID locally. UpdatePanel calls
 * PreviewModel, which blocks paging until OnModelLoaded has placed the new model.
 */
using Common;
using Config;
using System;
using UICommon;
using UnityEngine;
using System.Collections.Generic;

public class RechargePrivilegePanel : UIScene
{
    #region 资源、变量定义
    string BasePath = "Prefab/role/";
    /// <summary>
    /// -1 until InitPanel sets it to 1; row keys are assumed to run from 1 to rowCount.
    /// </summary>
    private int m_curLevel = -1;
    /// <summary>
    /// Number of reward slots looked up as item/item_0 to item/item_3; updateItemList indexes these
    /// by reward position, so a row is expected to list no more rewards than this.
    /// </summary>
    private int m_itemLen = 4;
    private List<Transform> m_itemlist = new List<Transform>();
    GameObject m_Buy;
    GameObject m_btnLeft;
    GameObject m_btnRight;
    UILabel m_title;
    UILabel m_txtDescription;
    /// <summary>
    /// IDs of packages the server reports as bought; UpdatePanel compares each row's ID against it
    /// to choose between the Buy button and the Purchased label.
    /// </summary>
    List<ushort> m_iDList = new List<ushort>();
    Transform m_loadModel;
    Transform m_previewModel;
    /// <summary>
    /// Base local position of Preview/Model, captured once so OnModelLoaded adds each row's
    /// ModelPosition to this value instead of stacking offsets from earlier rows.
    /// </summary>
    Vector3 m_modelPos = Vector3.zero;
    UILabel m_Purchased;
    UILabel m_Integral;
    UILabel m_modeName;
    UILabel m_diamondNum;
    UILabel m_btnleftText;
    UILabel m_btnRightText;
    float m_cardInnerSize = 100f;
    /// <summary>
    /// Format template for the Integral label, read from its initial text before UpdatePanel
    /// overwrites that text.
    /// </summary>
    string m_txt;
    /// <summary>
    /// Cleared by PreviewModel and set again by OnModelLoaded or InitPanel; both paging handlers
    /// return early while it is false.
    /// </summary>
    bool m_CanLoadNextModel = true;
    /// <summary>
    /// Owns the two ack bindings; disposed in OnPreDestroy.
    /// </summary>
    Network.NetMessageReg m_msgReg;
    #endregion 资源、变量定义

    #region 重载父类方法

    int m_knightedPackageLen;
    /// <summary>
    /// Upper bound for paging: the next button is hidden and btnRightHandler stops once m_curLevel
    /// reaches this row count.
    /// </summary>
    int m_knighteLen;
    protected override void OnUIResLoaded()
    {
        /// 为成员赋值 
        m_title = rootTransform.Find("title").GetComponent<UILabel>();
        m_title.depth = 8;
        m_txtDescription = rootTransform.Find("txtDescription").GetComponent<UILabel>();
        m_modeName = rootTransform.Find("Preview/modeName").GetComponent<UILabel>();
        m_modeName.depth = 8;
        m_Integral = rootTransform.Find("Buy/Integral").GetComponent<UILabel>();

        m_diamondNum =  rootTransform.Find("Buy/num").GetComponent<UILabel>();
        m_btnLeft = rootTransform.Find("btnLeft").gameObject;
        m_btnRight = rootTransform.Find("btnRight").gameObject;

        m_btnleftText = m_btnLeft.transform.Find("Text").GetComponent<UILabel>();
        m_btnRightText = m_btnRight.transform.Find("Text").GetComponent<UILabel>();
        m_Buy = rootTransform.Find("Buy").gameObject;
            
        m_Purchased = rootTransform.Find("Purchased").GetComponent<UILabel>();
        m_previewModel = rootTransform.Find("Preview/Model");
        m_modelPos = m_previewModel.localPosition;

        m_knighteLen = Database.CfgknightedPackage.rowCount;





        // Must run before UpdatePanel, because UpdatePanel replaces the label text with the
        // formatted value.
        m_txt = m_Integral.text;
       

        // The background is applied only if a RechargeActivityPanel is still open when the load
        // finishes, but the texture is recorded in m_dynaUsedTextures either way.
        TextureLoader.AsyncLoadTexture("Textures/UI/QianDao_bak", (UnityEngine.Object retObject) =>
        {
            RechargeActivityPanel panel = Common.UIManager.Instance.FindUISceneByType<RechargeActivityPanel>(false);
            Texture2D tex = retObject as Texture2D;
            if (panel != null && tex != null)
            {
              

                UITexture texture = rootTransform.FindChild("BG_1").GetComponent<UITexture>();
                texture.mainTexture = tex;
                TextureLoader.ResizeUIByObj(texture, retObject);
                // Fixed size assigned after ResizeUIByObj, so the frame keeps these dimensions
                // whatever the resize chose.
                texture.width = 732;
                texture.height = 526;
            }
            m_dynaUsedTextures.Add(tex);
        }, 0);
        
        TextureLoader.AsyncLoadTexture("Textures/UI/pvpbak", (UnityEngine.Object retObject) =>
        {
            RechargeActivityPanel panel = Common.UIManager.Instance.FindUISceneByType<RechargeActivityPanel>(false);
            Texture2D tex = retObject as Texture2D;
            if (panel != null && tex != null)
            {
                UITexture texture = rootTransform.FindChild("Preview/Frame123").GetComponent<UITexture>();
                texture.mainTexture = tex;
                TextureLoader.ResizeUIByObj(texture, retObject);
                texture.width = 314;
                texture.height = 404;

            }
            m_dynaUsedTextures.Add(tex);
        }, 0);


        // Every slot starts hidden; updateItemList shows only as many slots as the current row has
        // rewards.
        for (int i = 0; i < m_itemLen; i++)
        {
            Transform item = rootTransform.Find("item/item_" + i);
            item.gameObject.SetActive(false);
            m_itemlist.Add(item);
        }

        UIEventListener.Get(m_btnLeft).onClick = btnLeftHandler;
        UIEventListener.Get(m_btnRight).onClick = btnRightHandler;
        UIEventListener.Get(m_Buy).onClick = btnBuyHandler;
        /// 打开3D显示
        UIManager.Instance.OpenCamera(Common.CameraType.Camera3D);
        // Both ack types are routed to the two OnNetMessage overloads, which differ only by
        // parameter type.
        m_msgReg = new Network.NetMessageReg(
           Network.NetMessageReg.Bind<Network.Messages.GS2U_RequesBuyIDAck>(OnNetMessage),
           Network.NetMessageReg.Bind<Network.Messages.GS2U_RequestForeverLimitIDAck>(OnNetMessage)
           );

        m_knightedPackageLen = Database.CfgknightedPackage.rowCount;
        UpdatePanel();
    }


    void SendRequestForeverLimitIDAck()
    {
        Network.Messages.U2GS_RequesForeverLimitID msg = new Network.Messages.U2GS_RequesForeverLimitID();
        // Same m_type value that btnBuyHandler puts in the buy request.
        msg.m_type = 1;
        Network.Networker.Instance.SendMessage(msg);
    }

    void OnNetMessage(Network.Messages.GS2U_RequestForeverLimitIDAck msg)
    {
        // A null list from the server is treated as nothing purchased, so the later Find in
        // UpdatePanel has a list to search.
        if (msg.m_iDList == null)
        {
            m_iDList = new List<ushort>();
        }
        else
        {
            m_iDList = msg.m_iDList;
        }
        UpdatePanel();
    }
    void OnNetMessage(Network.Messages.GS2U_RequesBuyIDAck msg)
    {
        if (msg.m_succ)
        {
            // The ID is added locally instead of re-requesting the full list; the redraw then
            // swaps Buy for Purchased on this row.
            m_iDList.Add((ushort)msg.m_id);
            UpdatePanel();
        }

    }

    /// <summary>
    /// Called from OnEnable: resets to row 1, unblocks paging and requests the purchased list,
    /// whose ack redraws the panel.
    /// </summary>
    private void InitPanel()
    {

        m_curLevel = 1;
        m_CanLoadNextModel = true;
        SendRequestForeverLimitIDAck();
    }
    

    void OnEnable()
    {
        InitPanel();
    }

    void OnDisable()
    {
        m_curLevel = 1;
    }

    void btnLeftHandler(GameObject go)
    {
        // Paging is ignored while a model load is pending.
        if (!m_CanLoadNextModel)
            return;
        if (m_curLevel > 1)
        {
            m_curLevel--;
            UpdatePanel();
        }


    }

    void btnRightHandler(GameObject go)
    {
        if (!m_CanLoadNextModel)
            return;
        if (m_curLevel < m_knighteLen)
        {
            m_curLevel++;
            UpdatePanel();
        }
    }

    void btnBuyHandler(GameObject go)
    {
        // The level field of the row is compared below against the player's VIP level.
        var dataItem = Database.CfgknightedPackage.Get(m_curLevel);
        if (dataItem == null)
        {
            return;
        }

        ///消透支等级
        if (Singleton<Common.VipManager>.Instance.VipLevel < dataItem.level)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.vip_buy), null);
            return;
        }
        ///消钻石
        if (PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < dataItem.Diamonds)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.NotEnough_dimond), null);
            return;
        }

        
       

        ///消耗钻石购买
        ButtonInformation confirm = new ButtonInformation();
        confirm.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
        // The lambda captures dataItem, so confirming buys the row that was shown when Buy was
        // clicked, even if the page changed before confirming.
        confirm.buttonFunc = () =>
            {
                //请求购买勇士套餐
                Network.Messages.U2GS_RequesBuyID msg = new Network.Messages.U2GS_RequesBuyID();
                msg.m_type = 1;
                msg.m_id = (uint)dataItem.ID;
                Network.Networker.Instance.SendMessage(msg);

            };
        ButtonInformation cancel = new ButtonInformation();
        cancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
        // Cancel carries no action.
        cancel.buttonFunc = null;

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.trade_buyTip), confirm, cancel);

         
    }

    void OnDragModel(GameObject go, Vector2 delta)
    {
        if (m_loadModel != null)
        {
            // Spins the model about its local z axis, opposite to the horizontal drag.
            m_loadModel.Rotate(0, 0, -delta.x);
        }
    }

   /// <summary>
   /// Both nav buttons are shown first and then hidden at the ends. Each button's label is the
   /// Cfgknighted_level text for the neighbouring row's level. Example: at m_curLevel 1 the left
   /// button is hidden and the right label comes from row 2.
   /// </summary>
   public void UpdatePanel()
    {
        m_btnLeft.SetActive(true);
        m_btnRight.SetActive(true);

        //设置上一个按钮
        if (m_curLevel <= 1)
        {
            m_btnLeft.SetActive(false);
        }
        else
        {
            var kptemp = Database.CfgknightedPackage.Get(m_curLevel - 1);
            if (kptemp != null)
            {
                var lvtemp = Database.Cfgknighted_level.Get(kptemp.level);
                if (lvtemp != null)
                {
                    m_btnleftText.text = lvtemp.txt;
                }

            }
          

        }

        //设置下一个按钮
        if (m_curLevel >= m_knighteLen)
        {
            m_btnRight.SetActive(false);
        }
        else
        {
            var kptemp = Database.CfgknightedPackage.Get(m_curLevel + 1);
            if (kptemp != null)
            {
                var lvtemp = Database.Cfgknighted_level.Get(kptemp.level);
                if (lvtemp != null)
                {
                    m_btnRightText.text = lvtemp.txt;
                }

            }

        }

        var dataItem = Database.CfgknightedPackage.Get(m_curLevel);
        if (dataItem != null)
        {

            // List.Find returns 0 when no element matches, so "> 0" means found. Example: with
            // m_iDList [3, 5], row ID 5 shows Purchased and row ID 4 shows Buy. An ID of 0 always
            // reads as not bought.
            if (m_iDList.Find(t => { return t == dataItem.ID; }) > 0)
            {
                m_Buy.SetActive(false);
                m_Purchased.gameObject.SetActive(true);
            }
            else
            {
                m_Buy.SetActive(true);
                m_Purchased.gameObject.SetActive(false);
            }
            m_title.text = dataItem.name;
            m_modeName.text = dataItem.Model_name;
            m_diamondNum.text = dataItem.Diamonds.ToString();
            m_txtDescription.text = dataItem.Explain;

            // Fills the captured template with this row's Integral value.
            m_Integral.text = string.Format(m_txt, dataItem.Integral);


            // Starts the model load, which blocks paging until the model is placed.
            PreviewModel(dataItem);
            updateItemList(dataItem);


        }
    }

    /// <summary>
    /// Hides every slot, then fills one slot per reward entry in order. Before a new GoodGrid is
    /// parented under a slot's "good" node, the slot's old grids are destroyed. Object.Destroy is
    /// deferred to the end of the frame, so childCount stays stable while the loop runs.
    /// </summary>
    void updateItemList(global::Database.CfgknightedPackage dataItem)
    {
        int index = 0;
        for (index = 0; index < m_itemlist.Count; index++)
        {
            m_itemlist[index].gameObject.SetActive(false);
        }

        for (index = 0; index < dataItem.GetItemData.Length; index++)
        {
            Transform item = m_itemlist[index];
            item.gameObject.SetActive(true);
            Transform model = item.Find("good");
            //清除模型
            for (int i = 0; i < model.childCount; i++)
			{
                UnityEngine.Object.Destroy(model.GetChild(i).gameObject);
			}

            UILabel txt = item.Find("text").GetComponent<UILabel>();
            Database.Cfgitem goodsData = null;
            Database.Cfgequipment equip = null;
            GoodGrid grid = null;
            // IDs below 30000 are looked up in Cfgitem and all others in Cfgequipment. Example:
            // 1200 is read as an item, 30500 as equipment.
            bool iscfgItem = dataItem.GetItemData[index].m_itemid < 30000;
            //加载物品数据
            if (iscfgItem)
            {
                goodsData = Database.Cfgitem.GetFromDict(dataItem.GetItemData[index].m_itemid);
            }
            else
            {
                equip = Database.Cfgequipment.GetFromDict(dataItem.GetItemData[index].m_itemid);
            }
           
            // If the item lookup fails, the grid is built from equip, which is null on that path.
            if (iscfgItem && goodsData != null)
            {
                grid = GoodGrid.Create(goodsData, dataItem.GetItemData[index].m_num);
            }
            else
            {
                grid = GoodGrid.Create(equip, dataItem.GetItemData[index].m_num);
            }
            // The grid object is named after the reward ID.
            grid.gameObject.name = dataItem.GetItemData[index].m_itemid.ToString();
            // Icon depth 3 sits above the quality background and base background at depth 2.
            grid.transform.Find("Icon").GetComponent<UISprite>().depth = 3;
            grid.transform.Find("QualityBG").GetComponent<UISprite>().depth = 2;
            grid.transform.Find("BG").GetComponent<UISprite>().depth = 2;
            if (goodsData != null)
            {
                // The slot label is set only for Cfgitem rewards; equipment rewards leave the
                // label unchanged.
                txt.text = goodsData.name;
            }
            Transform gridTransRef = grid.transform;
            gridTransRef.parent = model;
            gridTransRef.localPosition = Vector3.zero;
            gridTransRef.localRotation = Quaternion.identity;
            gridTransRef.localScale = Vector3.one;
            // Matches the slot's layer so the grid renders with the same camera as the slot.
            grid.gameObject.layer = model.gameObject.layer;

            grid.OnClick = OnClick_RewardItem;
        }
    }

    /// <summary>
    /// Opens the tips panel that matches the clicked grid's data type, passing the config ID for
    /// items and equipment and the instance uid for live goods.
    /// </summary>
    private void OnClick_RewardItem(GameObject go)
    {
        if (go != null)
		{
            GoodGrid goodGird = go.transform.GetComponent<GoodGrid>();
            GoodGrid.TDataType type = goodGird.type;
            switch (type)
            {
                case GoodGrid.TDataType.EDType_Item:
                    if(goodGird.item != null)
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(goodGird.item.id, go, false, null, null, null, true);
                    break;
                case GoodGrid.TDataType.EDType_Equipment:
                    if (goodGird.equip != null)
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(goodGird.equip.ID, goodGird.param, false, go);
                    break;
                case GoodGrid.TDataType.EDType_GoodBaseInfo:
                    // Live goods can be either an item or an equipment instance; the two "as"
                    // casts pick whichever one applies.
                    Goods.GoodsInfoBase good = goodGird.good;
                    Goods.ItemInfo itemInfo = good as Goods.ItemInfo;
                    Goods.EquipInfo equipInfo = good as Goods.EquipInfo;
                    if (itemInfo != null)
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemInfo.m_uid, go, null, null, null, true);
                    }
                    else if (equipInfo != null)
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(equipInfo.m_uid, go, null, null, null, true);
                    }
                    break;
            }
		}
    }

    /// <summary>
    /// Places a freshly loaded model. Its size is the largest mesh extent or, without a mesh, half
    /// the CharacterController height, divided by the row's Size. The preview node is offset from
    /// the base position, and the model is moved to the world position the UI helper derives from
    /// that size. Effects, layer and facing are set, then paging is unblocked.
    /// </summary>
    void OnModelLoaded(Transform trans, Database.CfgknightedPackage data)
    {
        if (trans != null)
        {

           
            trans.parent = m_previewModel;
            UnityUtils.ResetLossyScale(trans);
            CharacterController ctrl = null;

            float objSize = 0;
            MeshFilter filter = trans.GetComponent<MeshFilter>();
            if (filter != null)
            {
                Vector3 extent = filter.mesh.bounds.extents;
                // Largest of the three extents. Example: extents (0.5, 1.2, 0.8) give 1.2.
                objSize = extent.x > extent.y ? extent.x : extent.y;
                objSize = objSize > extent.z ? objSize : extent.z;
            }
            else if (ctrl = trans.GetComponent<CharacterController>())
            {
                objSize = ctrl.height / 2;
                var anim = trans.GetComponent<Animation>();
                if (anim != null)
                {
                    anim.Play("idle");
                    anim.wrapMode = WrapMode.Loop;
                    anim.cullingType = AnimationCullingType.BasedOnRenderers;
                }
            }



            if (data.Size > 0)
            {
                // Example: objSize 1.2 with Size 2 becomes 0.6. A Size of 0 or less leaves objSize
                // unchanged.
                objSize = objSize / data.Size;
            }

            if (data.ModelPosition != null)
            {
                // Example: base (0, 10, 0) plus ModelPosition [5, -20, 0] gives (5, -10, 0);
                // ModelPosition needs at least three entries.
                m_previewModel.localPosition = m_modelPos + new Vector3(data.ModelPosition[0], data.ModelPosition[1], data.ModelPosition[2]); 
            }
            else
            {
                 m_previewModel.localPosition = m_modelPos + new Vector3(0, 0, 0);
            }



            Vector3 targetUISize = Common.CommonHelper.UIHelps.GetTargetObjectWorldPosAdjustedByUISize(m_previewModel.position, objSize);

            Xft.XffectComponent[] effects = trans.GetComponentsInChildren<Xft.XffectComponent>();
            for (int i = 0; i < effects.Length; ++i)
            {
                if (effects[i] != null)
                {
                    // Effects render through the 3D UI camera instead of their default camera.
                    effects[i].MyCamera = Common.UIManager.Instance.Camera3D;
                }
            }

            trans.position = targetUISize;
            Common.UnityUtils.SetLayerRecursively(trans, PelroTo.LayerUtils.UIRole);

            Common.CommonHelper.UIHelps.SetLookAtCamera(trans, Common.CommonHelper.UIHelps.UICameraType.Camera3D);

            // Runs after SetLookAtCamera, and assigning localEulerAngles replaces the whole
            // rotation, so configured angles take precedence over the look-at facing.
            if (data.ModelRotation != null)
            {
                trans.localEulerAngles = new Vector3(data.ModelRotation[0], data.ModelRotation[1], data.ModelRotation[2]);
            }

            m_CanLoadNextModel = true;
        }
    }

    /// <summary>
    /// Clears m_CanLoadNextModel, unloads the current model and starts an async load from BasePath
    /// plus the row's Model_path. The callback keeps the result only if the activity panel and its
    /// privilege page still exist; otherwise the new model is unloaded. The callback unloads
    /// m_loadModel again because a network ack can call UpdatePanel and start a second load before
    /// the first one finishes.
    /// </summary>
    void PreviewModel(Database.CfgknightedPackage data)
    {
        m_CanLoadNextModel = false;

        if (m_loadModel != null)
        {
            PelroTo.GameAssetsLoader.Unload(ref m_loadModel);
        }

        string filePath = BasePath + data.Model_path;
        PelroTo.GameAssetsLoader.LoadModelFromFileAsync(filePath, (Transform objHandler) =>
        {
            RechargeActivityPanel activityPanel = Common.UIManager.Instance.FindUISceneByType<RechargeActivityPanel>(false);
            if (activityPanel != null && activityPanel.GetPrivilegePage() != null)
            {
                if (m_loadModel != null)
                {
                    PelroTo.GameAssetsLoader.Unload(ref m_loadModel);
                }
                m_loadModel = objHandler;

                OnModelLoaded(m_loadModel, data);
            }
            else
            {
                PelroTo.GameAssetsLoader.Unload(ref objHandler);
            }
        });
            
    }


    /// <summary>
    /// Unloads the preview model, closes the 3D camera opened in OnUIResLoaded, disposes the ack
    /// bindings, then clears and drops the purchased list.
    /// </summary>
    protected override void OnPreDestroy()
    {
        m_curLevel = 0;
        if (m_loadModel != null)
        {
            PelroTo.GameAssetsLoader.Unload(ref m_loadModel);
        }
        /// 关闭3D屏幕显示
        UIManager.Instance.CloseCamera(Common.CameraType.Camera3D);

        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }

        m_iDList.Clear();
        m_iDList = null;
    }
    #endregion 重载父类方法
}
