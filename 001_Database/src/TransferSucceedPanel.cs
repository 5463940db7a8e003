/*
 * Shows the result screen after a career transfer. It reads the player's career config, loads the
 * career card texture, plays a UI effect at the card's position, and fills in the name, the
 * success text and the first gift entry as a clickable reward slot. Open reuses an existing
 * instance by reactivating it, or opens the prefab otherwise; Close closes it through UIManager.
 * Setup happens in OnUIResLoaded once the UI resources exist. The played effect id is stored so
 * OnPreDestroy can unload it.
 */
using Common;
using Database;
using PelnoTra;
using Locale;
using PelroTo;
using UnityEngine;

public class TransferSucceedPanel : UIScene
{
    const string CardRootPath = "Textures/UI/";

    UITexture m_BGTexture;
    UITexture m_careerCard;
    UITexture m_effect;
    UILabel m_careerName;
    UILabel m_succeedDesc;

    Transform m_reward;

    uint m_vfxID = 0;

    public static TransferSucceedPanel Open()
    {
        TransferSucceedPanel temp = UIManager.Instance.FindUISceneByType<TransferSucceedPanel>(false);
        if (temp == null)
        {
            temp = UIManager.Instance.OpenScene<TransferSucceedPanel>("UI/Panel/TransferPanel/TransferSucceedPanel");
        }
        else
        {
            temp.gameObject.SetActive(true);
        }
        return temp;
    }

    public static void Close()
    {
        TransferSucceedPanel temp = UIManager.Instance.FindUISceneByType<TransferSucceedPanel>(false);
        if (temp != null)
        {
            UIManager.Instance.CloseScene(temp);
        }
    }
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        m_BGTexture = rootTransform.Find("Texture").GetComponent<UITexture>();
        m_careerCard = rootTransform.Find("CareerCard").GetComponent<UITexture>();
        m_effect = rootTransform.Find("BG/Effect").GetComponent<UITexture>();
        m_careerName = rootTransform.Find("TopLeft/Name").GetComponent<UILabel>();
        m_succeedDesc = rootTransform.Find("Bottom/Desc").GetComponent<UILabel>();

        m_reward = rootTransform.Find("Bottom/Reward");

        InitPage();
    }
    /// <summary>
    /// Static, so the fade direction is shared by every instance and carries over between openings.
    /// </summary>
    public static float sunSpeed = 0.5f;

    void InitPage()
    {
        // If the current career has no config row, the panel closes before any texture or effect
        // is loaded.
        var cfg = Cfgplayer_desc.Get((int)LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career));
        if (cfg == null)
        {
            Close();
            return;
        }
        _LoadTexture(CardRootPath + cfg.career_card, m_careerCard);
        // Once loading finishes, the returned effect object is unloaded and the effect is then
        // played by path at the card position. Only the play id is kept.
        VFXManager.Instance.LoadVFX<VFXffect>("ui/vfx_25_51", true,
            (vfx, orr) =>
            {
                if (vfx != null)
                {
                    VFXManager.Instance.Unload(vfx);
                }
                m_vfxID = VFXManager.Instance.PlayAt("ui/vfx_25_51", m_careerCard.transform.position, LayerUtils.UI);
                
            }
            );


        m_careerName.text = cfg.name;
        m_succeedDesc.text = string.Format(Locale.TextManager.GetText_S(TextDef.transfer_success), cfg.name);

        UIEventListener listener = UIEventListener.Get(m_reward.gameObject);
        UISprite bgSpr = m_reward.GetComponent<UISprite>();
        UISprite imageSpr = m_reward.Find("Icon").GetComponent<UISprite>();
        UILabel nameSpr = m_reward.Find("Name").GetComponent<UILabel>();
        UILabel numSpr = m_reward.Find("Num").GetComponent<UILabel>();

        // gift[0] is read as [id, count] and looked up both as equipment and as an item. If both
        // tables contain the id, the item block runs second and overwrites the slot.
        Cfgequipment equip = Cfgequipment.Get(cfg.gift[0][0]);
        if (equip != null)
        {
            UIResourPath.SetQualityBgGrid(bgSpr, equip.QualityType);
            Color color = Goods.GoodsValue.GetTipsNameColor(equip.QualityType);
            UIResourPath.SetAllIcon(ResourceType.Equip, imageSpr, equip.Icon.ToString());

            nameSpr.color = color;
            nameSpr.text = equip.Name;
            numSpr.color = color;
            numSpr.text = "x" + cfg.gift[0][1];

            listener.parameter = equip;
        }
        Cfgitem item = Cfgitem.Get(cfg.gift[0][0]);
        if (item != null)
        {
            UIResourPath.GetQualityGrid(bgSpr, item.quality);
            Color color = Goods.GoodsValue.GetTipsNameColor(item.quality);
            UIResourPath.SetAllIcon(ResourceType.Item, imageSpr, item.iconPath.ToString());

            nameSpr.color = color;
            nameSpr.text = item.name;
            numSpr.color = color;
            numSpr.text = "x" + cfg.gift[0][1];

            listener.parameter = item;
        }

        // The handler is added each time InitPage runs.
        listener.onClick += OnClick_ItemTips;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    void ChangeSun(float time)
    {
        // Alpha bounces between 0.5 and 1. For example, alpha 0.9 with time 0.4 becomes 1.1, which
        // flips speed to −0.5; it then falls until it reaches 0.5 or less and turns positive
        // again.
        m_effect.alpha += time * sunSpeed;
        if (m_effect.alpha <= 0.5)
        {
            sunSpeed = 0.5f;
        }
        if (m_effect.alpha >= 1)
        {
            sunSpeed = -0.5f;
        }
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        // An id of 0 means no effect was played.
        if (m_vfxID != 0 && VFXManager.Instance != null)
        {
            VFXManager.Instance.Unload(m_vfxID);
        }
    }

    void OnClick_ItemTips(GameObject go)
    {
        UIEventListener listener = UIEventListener.Get(go);

        // The parameter holds whichever config InitPage set last; item tips are checked before
        // equipment tips.
        Cfgitem itemInfo = listener.parameter as Cfgitem;
        Cfgequipment equipment = listener.parameter as Cfgequipment;
        if (itemInfo != null)
        {          
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemInfo, go, true);
        }
        else if (equipment != null)
        {         
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(equipment.ID, equipment.QualityType, false, go);
        }
    }

    void _LoadTexture(string path, UITexture trans)
    {
        TextureLoader.AsyncLoadTexture(path, retObject =>
        {
            Texture2D illust = retObject as Texture2D;
            // Unity's overloaded null check is true once the panel has been destroyed before
            // loading finished. The texture is then unloaded instead of assigned.
            if (this == null)
            {
                TextureLoader.UnloadTexture(ref illust);
                return;
            }
            UITexture t = trans;
            if (t != null && illust != null)
            {
                t.mainTexture = illust;
                TextureLoader.ResizeUIByObj(trans, retObject);

                // Only the background texture is stretched to screen height times the aspect
                // ratio; other textures keep the size from ResizeUIByObj.
                if (trans == m_BGTexture)
                {
                    t.width = (int)(ScreenTool.height * UIManager.Instance.AspectRatio);
                    t.height = ScreenTool.height;
                }

                
            }
            // The texture is recorded whenever the panel still exists, even if it was not
            // assigned.
            m_dynaUsedTextures.Add(illust);
        });
    }

}
