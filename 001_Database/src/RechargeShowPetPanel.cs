/*
 * Shows a popup for one item that previews a pet model in 3D. Open stores the item in a static
 * field and then reuses an open panel or opens the prefab. OnStart reads the item's useParam1 as
 * the pet ID, loads the pet model synchronously, fills in the name, type, level, description and
 * bind-gold price, and async-loads the frame texture. A click on the root or the close button
 * closes the scene, and dragging the frame spins the model. OnPreDestroy unloads the model and
 * closes the 3D camera that OnStart opened.
 */
using System;
using UnityEngine;
using Common;
using UICommon;
using Config;

public class RechargeShowPetPanel : UIScene
{
    private Transform m_loadModel;
    private Transform m_previewModel;
    int m_petId;

    public RechargeShowPetPanel m_panel;
    /// <summary>
    /// Static, so it is shared by every instance; Open must set it before OnStart reads it.
    /// </summary>
    static Database.Cfgitem m_item;
    ItemTipsModel m_itemModel;
    Transform m_useNum;
    UILabel m_numLabel;
    GameObject m_Icon;
    const float space = 10f;
    float y;

    static public RechargeShowPetPanel Open(Database.Cfgitem item)
    {
        m_item = item;
        RechargeShowPetPanel panel = Common.UIManager.Instance.FindUISceneByType<RechargeShowPetPanel>(false);
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<RechargeShowPetPanel>("UI/Panel/RechargeActivity/RechargeShowPetPanel", true, true);
        }
        else
        {
            // An existing panel is only reactivated here.
            panel.rootGameObject.SetActive(true);
        }
        // Points to the panel itself.
        panel.m_panel = panel;
        return panel;
    }

    Transform m_offset;
    Transform topTrans;
    GameObject m_baseAttribute;
    UILabel m_baseText;
    UILabel m_type;
    UILabel m_level;
    Transform m_money;
    GameObject m_picture;
    UILabel m_name;
    UISprite m_nameBg;

    protected override void OnUIResLoaded()
    {
        m_offset = rootGameObject.transform.FindChild("Anchor/Offset");
        topTrans = m_offset.FindChild("Top");

        m_baseAttribute = topTrans.FindChild("BaseAttribute").gameObject;
        m_baseText = m_baseAttribute.transform.FindChild("Text").GetComponent<UILabel>();
        m_level = topTrans.FindChild("Level").GetComponent<UILabel>();
        m_money = m_offset.FindChild("Money");
        m_picture = topTrans.FindChild("ItemPic").gameObject;
        m_name = topTrans.FindChild("Name").GetComponent<UILabel>();
        m_nameBg = topTrans.FindChild("Name/BG").GetComponent<UISprite>();
        m_type = topTrans.FindChild("Type").GetComponent<UILabel>();
        // A click anywhere on the root closes the popup.
        UIEventListener.Get(rootGameObject).onClick = (GameObject _go) =>
            {
                UIManager.Instance.CloseScene(this, true);
            };

        UIEventListener.Get(rootTransform.Find("Anchor/ButtonClose").gameObject).onClick = OnClose;
        UIEventListener.Get(rootTransform.Find("Anchor/Preview/Frame").gameObject).onDrag = OnDragModel;
        m_previewModel = rootTransform.Find("Anchor/Preview/Model");

    }

    protected override void OnStart()
    {
        Common.UIManager.Instance.OpenCamera(Common.CameraType.Camera3D);
        // The item is fetched again by ID, and its useParam1 is used as the pet ID for the
        // preview.
        Database.Cfgitem itemCfg = Database.Cfgitem.GetFromDict(m_item.id);
        m_petId = itemCfg.useParam1;
        PreviewModel(m_petId);
        SetMes(m_item);
        SetMoneyNum(m_item);
        TextureLoader.AsyncLoadTexture("Textures/UI/rank_panel", delegate(UnityEngine.Object retObject)
         {
             Texture2D tex = retObject as Texture2D;
             RechargeShowPetPanel panel = Common.UIManager.Instance.FindUISceneByType<RechargeShowPetPanel>(false);
             if (panel != null)
             {
                 Transform frame = panel.rootTransform.FindChild("Anchor/Preview/Frame");
                 UITexture texture = frame == null ? null : frame.GetComponent<UITexture>();
                 if (texture != null && tex != null)
                 {
                     texture.mainTexture = tex;
                 }
                 // The texture is registered with the panel; if no panel remains, it is unloaded
                 // at once.
                 panel.AddDynaUsedTextures(tex);
             }
             else
             {
                 TextureLoader.UnloadTexture(ref tex);
             }
         
         }, 0);
    }


    void OnClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this, true);
    }

    void OnDragModel(GameObject go, Vector2 delta)
    {
        if (m_loadModel != null)
        {
            // Spins the model about its y axis at half the drag rate. Example: a 20-unit drag
            // turns it -10 degrees.
            m_loadModel.Rotate(0, -delta.x / 2, 0);
        }
    }

    /// <summary>
    /// Pet IDs of 0 or less, or IDs missing from Cfgpet, load nothing. Otherwise the mount resource
    /// for PetModelID is loaded synchronously and placed at a fixed pose under the preview node.
    /// </summary>
    void PreviewModel(int petID)
    {
        if (petID > 0)
        {
            Database.Cfgpet petCfg = Database.Cfgpet.Get(petID);
            if (petCfg == null)
            {
                return;
            }
            Transform go = PelroTo.GameAssetsLoader.LoadModelFromFile(PelnoTra.RoleLoader.EntityInfo.GetMountResourcePath(petCfg.PetModelID));
            if (go)
            {
                m_loadModel = go;
                var effects = m_loadModel.GetComponentsInChildren<Xft.XffectComponent>();
                for (int i = 0; i < effects.Length; ++i)
                {
                    if (effects[i] != null)
                        effects[i].MyCamera = Common.UIManager.Instance.Camera3D;
                }
                // Example: UIModelScale 1.5 gives a uniform scale of 270.
                float targetUISize = 180 * petCfg.UIModelScale;
                m_loadModel.parent = m_previewModel;
                // Fixed offset and depth inside the preview node, with a fixed 145-degree turn set
                // just below.
                m_loadModel.localPosition = new Vector3(0, -380, 5000);
                m_loadModel.localScale = new Vector3(targetUISize, targetUISize, targetUISize);
                m_loadModel.localRotation = Quaternion.Euler(new Vector3(0, 145, 0));
                NGUITools.SetLayer(m_loadModel.gameObject, PelroTo.LayerUtils.UIRole);
                Animation ani = m_loadModel.GetComponent<Animation>();
                if (ani != null)
                {
                    ani.wrapMode = WrapMode.Loop;
                    ani.cullingType = AnimationCullingType.BasedOnRenderers;
                    ani.Play("idle");
                }
            }

        }
    }

    void SetMes(Database.Cfgitem m)
    {
        Database.Cfgitem item = m;
        if (item != null)
        {
            if (m_Icon != null)
            {
                // The previous icon is destroyed immediately before ItemSet creates a new one in
                // the picture slot.
                GameObject.DestroyImmediate(m_Icon);
            }

            m_name.text = item.name;
            Color tempColor = Goods.GoodsValue.GetColor(item.quality);
            m_name.color = tempColor;
            m_Icon = ItemSet.SetItem(m_picture, m, 1, false, false, false, false);
            m_nameBg.color = tempColor;
            m_type.text = Goods.GoodsValue.GetItemType(item.itemType);
            // Type and level turn red when the player's class or level does not meet the item's
            // requirement.
            if (!ItemCheck.CheckItemCareer(item.usePlayerClass))
            {
                m_type.color = Color.red;
            }
            m_level.text = item.level.ToString();
            if (!ItemCheck.CheckLevel(item.level))
            {
                m_level.color = Color.red;
            }
            SetAttribute(item.desc, m_baseText, m_baseAttribute);
        }
    }

    void SetMoneyNum(Database.Cfgitem item)
    {
        UISprite bdGoldPic = m_money.FindChild("Icon").GetComponent<UISprite>();
        UIResourPath.SetMoneyIcon(WealthType.BindGold, bdGoldPic);

        UILabel bdGoldNum = m_money.FindChild("Value").GetComponent<UILabel>();
        bdGoldNum.text = item.price.ToString();
    }

    /// <summary>
    /// A null description hides the whole attribute block; otherwise the text is word-wrapped into
    /// the label.
    /// </summary>
    void SetAttribute(string str, UILabel text, GameObject spriteObj)
    {
        if (str == null)
        {
            spriteObj.SetActive(false);
            return;
        }
        UISprite sprite = spriteObj.transform.GetComponent<UISprite>();
        WordwrapUtil.WrappedUILabel(text, str);
    }

    protected override void OnPreDestroy()
    {
        if (m_loadModel != null)
        {
            // Culling is switched to AlwaysAnimate before the model is unloaded.
            Animation ani = m_loadModel.GetComponent<Animation>();
            if (ani != null)
            {
                ani.cullingType = AnimationCullingType.AlwaysAnimate;
            }
            PelroTo.GameAssetsLoader.Unload(ref m_loadModel);
        }
        Common.UIManager.Instance.CloseCamera(Common.CameraType.Camera3D);
    }
}
