/*
 * Shows a reward popup: the static Open stores the award list, collects the distinct pet configs
 * behind those awards, then finds or opens the panel. Init shows the pets first, one model at a
 * time. Each click on the pet background or drag area drops the front pet and shows the next one.
 * After the last pet, the item grid is built. The award list, pet list and effect flag are static
 * and shared between instances; Open sets them before the panel loads, and OnPreDestroy clears
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Road = System.Collections.Generic.List<float>;
using RoadPoint = UnityEngine.Vector3;
using Common;

public class AwardPanel : UIScene
{

    /// <summary>
    /// One reward entry: an item config id and how many of it were granted.
    /// </summary>
    public class Award
    {
        public int id;

        public int num;

        public Award(int _id, int _num)
        {
            this.id = _id;
            this.num = _num;
        }
    }

    GameObject awardPanel;

    GameObject petPanel;

    GameObject itemTmp;

    UIGrid grid;

    GameObject okBtn;

    GameObject awardDrag;

    PelroTo.EntitySkin m_roleSkinUi = null;

    /** pet */
    Transform m_petModel;
    Transform m_petDrag;
    UILabel m_hightPetLab;
    GameObject m_petClick;
    /// <summary>
    /// Set by Open before the panel loads, because OnUIResLoaded reads it through Init and
    /// ShowAwardPanel; cleared in OnPreDestroy.
    /// </summary>
    static List<Award> list;
    /// <summary>
    /// Queue of pets still to show. The front element is the model on screen, and ClickNextPet
    /// removes it. Stays null when no award resolves to a pet.
    /// </summary>
    static List<Database.Cfgpet> listPet;

    /// <summary>
    /// When true, the award rows at list index 0 and 1 get an effect on their background.
    /// </summary>
    static bool showVfx;

    /// <summary>
    /// The statics are set before the panel is looked up, so a freshly opened scene finds them
    /// ready when its resources finish loading.
    /// </summary>
    public static AwardPanel Open(List<Award> awards, bool showVFX = false)
    {
        showVfx = showVFX;
        list = awards;
        // listPet is rebuilt from the new awards, so a reused panel shows only the new pets.
        listPet = null;
        SetListPet();

        var panel = UIManager.Instance.FindUISceneByType<AwardPanel>();
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<AwardPanel>("UI/Panel/OperationActivity/AwardPanel");
        }
        else
        {
            // Reactivating an existing panel does not re-run OnUIResLoaded, so the grid is cleared
            // and Init is run again for the new list.
            panel.gameObject.SetActive(true);
            if (panel.grid != null)
            {
                Common.CommonHelper.UIHelps.RemoveChildren(panel.grid.transform, child => child.parent = null);
                panel.Init();
            }
        }
        return panel;
    }

    public static void Close()
    {
        // Closes the panel only if one is found; otherwise nothing happens.
        var panel = UIManager.Instance.FindUISceneByType<AwardPanel>(false);
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel);
        }
    }

    /// <summary>
    /// For each award, looks up the item config. An item with itemType 7 contributes the pet config
    /// named by its useParam1, if one exists. The Contains check skips a config already queued, so
    /// two awards resolving to the same pet show it once. For example, awards A (type 7 → pet 5), B
    /// (type 3) and C (type 7 → pet 5) yield a single entry.
    /// </summary>
    private static void SetListPet()
    {
        if (list == null)
        {
            return;
        }
        Database.Cfgitem mdata = null;
        Database.Cfgpet cfgdata = null;
        for (int i = 0; i < list.Count; i++)
        {
            mdata = Database.Cfgitem.Get(list[i].id);
            if (mdata != null)
            {
                if (mdata.itemType == 7)
                {
                    cfgdata = Database.Cfgpet.Get(mdata.useParam1);
                    if (cfgdata != null)
                    {
                        if (listPet == null)
                        {
                            listPet = new List<Database.Cfgpet>();
                        }
                        if (!listPet.Contains(cfgdata))
                        {
                            listPet.Add(cfgdata);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens the PetAward camera, which OnPreDestroy closes again. Both the mask and the drag area
    /// close the panel; only the drag area plays a sound first.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        UIManager.Instance.OpenCamera(Common.CameraType.PetAward);
        awardPanel = rootTransform.Find("award").gameObject;
        petPanel = rootTransform.Find("pet").gameObject;

        itemTmp = rootTransform.Find("award/item").gameObject;
        grid = rootTransform.Find("award/panel/grid").GetComponent<UIGrid>();

        okBtn = rootTransform.Find("award/mask").gameObject;
        awardDrag = rootTransform.Find("award/drag").gameObject;

        UIEventListener.Get(okBtn).onClick += (GameObject o) =>
        {
            Close();
        };
        UIEventListener.Get(awardDrag).onClick += (GameObject o) =>
        {
            EventSound.play(1);
            Close();
        };

        /**pet*/
        m_petModel = rootTransform.Find("pet/PetModel");
        m_petDrag = rootTransform.Find("pet/Drag");
        // Dragging the pet area rotates the model, while clicking it advances to the next pet.
        UIEventListener.Get(m_petDrag.gameObject).onDrag = OnDragWhirl;
        UIEventListener.Get(m_petDrag.gameObject).onClick += ClickNextPet;
        m_hightPetLab = rootTransform.Find("pet/Tittle/Label").GetComponent<UILabel>();
        m_petClick = rootTransform.Find("pet/Bg").gameObject;
        UIEventListener.Get(m_petClick).onClick += ClickNextPet;
        AddTextrue("Textures/UI/Base_Bg_83", rootTransform.Find("award/tittle").GetComponent<UITexture>());
        Init();
    }

    /// <summary>
    /// Loads asynchronously. If the panel or its root is gone when the callback fires, the texture
    /// is unloaded instead of being registered in m_dynaUsedTextures and assigned.
    /// </summary>
    void AddTextrue(string path,UITexture uiTexture)
    {
        TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
        {
            UnityEngine.Texture2D tex = retObject as UnityEngine.Texture2D;
            if (tex != null)
            {
                if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                {
                    m_dynaUsedTextures.Add(tex);
                    if (uiTexture != null)
                    {
                        uiTexture.mainTexture = tex;
                    }
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
            }
        });
    }

    /// <summary>
    /// Pets take priority. The item grid appears only after ClickNextPet has dismissed every pet.
    /// If neither list is set, nothing is shown.
    /// </summary>
    void Init()
    {
        if (listPet != null && listPet.Count > 0)
        {
            ShowPetModel(listPet[0]);
            return;
        }
        if (list!=null)
        {
            ShowAwardPanel();
        }
    }

    /// <summary>
    /// When the last pet is removed, the skin is released before the grid is shown, so no model
    /// stays loaded behind the item view.
    /// </summary>
    void ClickNextPet(GameObject obj)
    {
        if (listPet==null)
        {
            return;
        }
        if (listPet.Count<=0)
        {
            return;
        }
        listPet.RemoveAt(0);
        if (listPet.Count<=0)
        {
            if (m_roleSkinUi != null)
            {
                PelroTo.EntitySkinManager.Instance.UnLoad(m_roleSkinUi);
                m_roleSkinUi = null;
            }
            EventSound.play(5);
            ShowAwardPanel();
        }
        else
        {
            EventSound.play(30);
            ShowPetModel(listPet[0]);
        }

    }

    //展示奖励物品
    void ShowAwardPanel()
    {
        // Adds one row per award whose item config exists; missing configs are skipped. The effect
        // choice uses the list index, not the visible row. A count of 1 shows an empty label, so
        // num 3 shows "3" and num 1 shows nothing. The piece marker shows for itemType 28. Each
        // background stores the item id as a string for ClickItem.
        petPanel.SetActive(false);
        awardPanel.SetActive(true);
        UISprite icon = null;
        UISprite iconBg = null;
        Database.Cfgitem data = null;
        int count = 0;
        for (int i = 0; i < list.Count; i++)
        {
            data = Database.Cfgitem.Get(list[i].id);
            if (data != null)
            {
                Transform itemItem = NGUITools.AddChild(grid.gameObject, itemTmp).transform;
                itemItem.gameObject.SetActive(true);
                icon = itemItem.Find("icon").GetComponent<UISprite>();
                iconBg = itemItem.Find("bg").GetComponent<UISprite>();
                if (i==0 && showVfx)
                {
                    AddVfx(iconBg.transform, "VFX/ui/vfx_25_191", 60, iconBg.transform, true);
                }
                else if(i == 1 && showVfx)
                {
                    AddVfx(iconBg.transform, "VFX/ui/vfx_25_192", 85, iconBg.transform, true);
                }

                UIResourPath.SetAllIcon(ResourceType.Item, icon,data.iconPath.ToString());
                UIResourPath.SetQualityBgGrid(iconBg, data.quality);
                itemItem.Find("piece").gameObject.SetActive(data.itemType == 28);
                count = list[i].num;
                itemItem.Find("num").GetComponent<UILabel>().text = count == 1 ? "" : count.ToString();
                itemItem.Find("name").GetComponent<UILabel>().text = data.name;

                GameObject clickItem = itemItem.Find("bg").gameObject;
                UICustomDataHolder.Get(clickItem).data = data.id.ToString();
                UIEventListener.Get(clickItem).onClick = ClickItem;
            }
        }
        grid.Reposition();
    }

    /// <summary>
    /// The callback checks this != null, so an effect that finishes loading after the panel is
    /// destroyed is not attached. Scale is applied after Reset so the reset does not undo it. The
    /// render queue is set relative to the target widget, in front of it when isFront is true.
    /// </summary>
    void AddVfx(Transform m_raceVfxRoot, string path, float scale = 1, Transform tagetTran = null, bool isFront = false)
    {
        Singleton<PelroTo.VFXManager>.Instance.LoadVFX<VFXffect>(path, false, (vfx, arrobj) =>
        {

            if (vfx != null && this != null)
            {
                VFXBase vfxbase = (VFXBase)vfx;
                vfxbase.transform.parent = m_raceVfxRoot;
                vfxbase.transform.Reset();
                vfxbase.transform.SetLayerRecursively(m_raceVfxRoot.gameObject.layer, true);
                vfxbase.Play();
                vfxbase.transform.localScale = Vector3.one * scale;
                vfxbase.ResetScale();

                if (tagetTran != null)
                {
                    UIVFXRenderQueue.SetUIVFXRenderQueue(vfx, tagetTran.GetComponent<UIWidget>(), isFront);
                }
            }
        });
    }

    //展示奖励宠物
    void ShowPetModel(Database.Cfgpet cfgPet)
    {
        // The previous skin is unloaded before a new one is created, so only one pet model exists
        // at a time. The model scale is PetModelScale times 60; for example, 1.5 gives 90.
        petPanel.SetActive(true);
        awardPanel.SetActive(false);

        if (m_roleSkinUi != null)
        {
            PelroTo.EntitySkinManager.Instance.UnLoad(m_roleSkinUi);
            m_roleSkinUi = null;
        }
        m_roleSkinUi = PelroTo.EntitySkinManager.Instance.NewEntitySkin<PelroTo.EntitySkin>(0, PelroTo.LayerUtils.UITop);
        if (cfgPet != null)
        {
            m_roleSkinUi.SetSkinPath(PelroTo.SkinComponentsType.Body, cfgPet.modelPath);
        }
        if (m_roleSkinUi != null && m_roleSkinUi.root != null)
        {
            float rateSauce = cfgPet.PetModelScale * 60f;
            m_petModel.localScale = rateSauce * Vector3.one;
            m_petModel.localRotation = Quaternion.Euler(0f, -140f, 0f);
            m_petModel.localPosition = new Vector3(0f, 0f, -500f);

            m_roleSkinUi.root.parent = m_petModel;
            m_roleSkinUi.root.Reset();
            m_roleSkinUi.Play("idle", WrapMode.Loop, true);
            Color col = Goods.GoodsValue.GetTipsNameColor(cfgPet.Petquality);
            m_hightPetLab.color = col;
            m_hightPetLab.text = cfgPet.PetName;
        }
    }

    /// <summary>
    /// The horizontal drag delta turns the model about Y with its sign flipped, so a drag of +10
    /// rotates it by -10 degrees.
    /// </summary>
    private void OnDragWhirl(GameObject go, Vector2 m)
    {
        if (m_roleSkinUi != null && m_roleSkinUi.root != null)
        {
            m_roleSkinUi.root.transform.Rotate(new Vector3(0, -m.x, 0));
        }
    }

    /// <summary>
    /// Parses the item id stored on the row by ShowAwardPanel and opens the tips panel anchored on
    /// the clicked object.
    /// </summary>
    void ClickItem(GameObject obj)
    {
        EventSound.play(13);
        int mid = int.Parse(Common.UICustomDataHolder.Get(obj).data as string);

        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(mid, obj);
    }

    /// <summary>
    /// Clearing the statics makes the next Open start from an empty pet queue with effects off.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (UIManager.Instance != null)
        {
            UIManager.Instance.CloseCamera(Common.CameraType.PetAward);
        }
        list = null;
        listPet = null;
        showVfx = false;
    }

    /// <summary>
    /// Comparison for List.Sort that orders success items by m_index, ascending.
    /// </summary>
    public static int SortAward(Network.Messages.ActivitySuccessItem item1, Network.Messages.ActivitySuccessItem item2)
    {
        return item1.m_index.CompareTo(item2.m_index); 
    }
}
