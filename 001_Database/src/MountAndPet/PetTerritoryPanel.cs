/*
 * Drives the pet territory screen. It shows one page per territory, with page dots and arrows to
 * move between them, a 3D model and effect that reflect whether the current territory is being
 * explored, entry to the rob search, and a queue of finished explorations. Open checks a server
 * switch, then either opens the scene or reuses an existing one. OnUIResLoaded binds every widget,
 * starts a once-per-second CountDown, and calls InitMain, which builds the pages and dots from the
 * manager's territory list. Finished explorations collect in the static resultList; the head entry
 * is shown until it is confirmed, either by the button or when CountDown reaches zero.
 * OnPreDestroy stops the timer and releases the camera and the effect.
 */
using System.Collections.Generic;
using Common;
using Database;
using Goods;
using Network.Messages;
using UI;
using UnityEngine;

namespace MountAndPet
{
    /// <summary>
    /// Holds the main page and lazily creates the sub-panel components (select, edit, search, rob)
    /// on their child objects the first time each is needed.
    /// </summary>
    public class PetTerritoryPanel : MaximizeBasePanel
    {
        private Transform mTran;
        private MAndPManager mgr;
        /// <summary>
        /// Uniform scale for the model anchor in InitModel, so m_Model becomes (20,20,20) before
        /// the skin is parented under it.
        /// </summary>
        private float m_ModelScale = 20;
        /// <summary>
        /// Static, so it outlives a single panel instance, but InitMain and UpdateMain clear and
        /// refill it from the manager; index 0 is the entry the result panel shows, and
        /// ClickResultBtn removes it.
        /// </summary>
        private static List<PetTerritoryData> resultList = new List<PetTerritoryData>();
        /// <summary>
        /// The one page shown at scale one; every other page is hidden by scale zero rather than by
        /// deactivation, so all pages stay active.
        /// </summary>
        private Transform currentTerritory;

        //main
        private GameObject mainObj;
        private UILabel petCount;
        private Transform territoryPanel;
        private GameObject territoryTmp;
        private GameObject leftBtn;
        private GameObject rightBtn;
        private UIGrid pointGrid;
        private GameObject pointTmp;
        private GameObject recordBtn;
        private GameObject robBtn;
        private UILabel energy;
        private GameObject energyDesc;
        private UILabel energyDescTitle;
        private UILabel energyDescText;
        private GameObject itemTmp;
        private string m_modelPath = "Prefab/role/monster/m_2001";
        /// <summary>
        /// Format string filled by CountDown with the seconds left before the result is confirmed
        /// automatically.
        /// </summary>
        private string yesCDStr = "";
        private PelroTo.EntitySkin m_SkinUi;
        private Transform m_Model;
        private string bgTexPath = "Textures/UI/PetSign_Bg";
        /// <summary>
        /// Sprite names used by UpdatePointChangeState: the first for dots of territories being
        /// explored, the second for the rest.
        /// </summary>
        private string m_isExploitTure = "PetSign_crystal_1";
        private string m_isExploitFalse = "PetSign_crystal_2";
        /// <summary>
        /// Loaded asynchronously in InitModel; updateModel shows it only while the current
        /// territory is being explored, and OnPreDestroy unloads it.
        /// </summary>
        private VFXBase vfx;
        //选择
        private GameObject exploitSelect;
        private SelectPetTerritoryPanel selectPetTerritoryPanel;
        //set
        private GameObject editePet;
        private EditPetPanel editPetPanel;
        //search
        private GameObject territorySearch;
        private PetTerritorySearchPanel territorySearchPanel;
        //rob
        private GameObject robPanel;
        private PetTerritoryRobPanel territoryRobPanel;
        //result
        private GameObject result;
        private UILabel resultDesc;
        private UILabel resultBtnLabel;
        private GameObject resultBtn;
        private UIGrid resultGrid;
        private GameObject resultItem;
        /// <summary>
        /// Seconds left on the result panel. OpenResultPanel sets it from configuration, and
        /// CountDown lowers it by one per tick.
        /// </summary>
        private int resultCount;

        public GameObject MainObj { get { return mainObj; } }

        public GameObject GetItemTmp { get { return itemTmp; } }

        public SelectPetTerritoryPanel _selectPetTerritoryPanel { get { return selectPetTerritoryPanel; } }

        public GameObject EditePet { get { return editePet; } }

        /// <summary>
        /// These setters allow outside code to install the sub-panel; if none has been set,
        /// RequestSearch and OpenSelectPanel add the component on first use.
        /// </summary>
        public EditPetPanel EditPetPanel { get { return editPetPanel; } set { editPetPanel = value; } }

        public GameObject TerritotySearch { get { return territorySearch; } }

        public PetTerritorySearchPanel TerritorySearchPanel { get { return territorySearchPanel; } set { territorySearchPanel = value; } }

        public GameObject RobPanel { get { return robPanel; } }

        public PetTerritoryRobPanel TerritoryRobPanel { get { return territoryRobPanel; } set { territoryRobPanel = value; } }

        /// <summary>
        /// Loads a texture asynchronously. If the panel has been destroyed before the callback runs
        /// (Unity's null check on a destroyed object), the texture is unloaded at once; otherwise
        /// it is added to m_dynaUsedTextures even when bgTex is missing.
        /// </summary>
        void InitBgPic(UITexture bgTex, string path)
        {
            var p = this;
            TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
            {
                Texture2D texture = retObject as Texture2D;
                if (p != null)
                {
                    if (bgTex != null && texture != null)
                    {
                        bgTex.mainTexture = texture;
                    }
                    m_dynaUsedTextures.Add(texture);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture);
                }
                // Drops the captured panel reference once the single callback has run.
                p = null;
            });
        }

        /// <summary>
        /// Static page index, so Open can set it before a new scene exists; InitMain then shows
        /// that page, and OnPreDestroy resets it to 0.
        /// </summary>
        private static int currentIndex = 0;
        /// <summary>
        /// Returns null without opening anything when the server switch is off, so callers must
        /// handle a null panel.
        /// </summary>
        public static PetTerritoryPanel Open(int OpenIndex = 0)
        {
            if (!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673616))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                Locale.TextManager.GetText_S(Locale.TextDef.personality_noPicFunc), null, null, 0,
                MsgPriority.Low, true, true);
                return null;
            }
            currentIndex = OpenIndex;
            // A newly opened scene builds its pages in OnUIResLoaded using currentIndex; an
            // existing one is only reactivated and switched to that page.
            var panel = Common.UIManager.Instance.FindUISceneByType<PetTerritoryPanel>(true);
            if (panel == null)
            {
                panel = Common.UIManager.Instance.OpenScene<PetTerritoryPanel>("UI/Panel/MountAndPet/PetTerritoryPanel", true);
            }
            else
            {
                panel.rootGameObject.SetActive(true);
                panel.ShowCurrentPage();
            }            
            return panel;
        }

        /// <summary>
        /// Swaps the visible page to currentIndex. It returns early before resources are loaded,
        /// when territoryPanel is still unset.
        /// </summary>
        private void ShowCurrentPage()
        {
            if (territoryPanel == null)
            {
                return;
            }
            if (currentTerritory != null)
            {
                currentTerritory.localScale = Vector3.zero;
            }
            // Pages are named by their index in InitMain, so Find with the index string locates
            // them; an out-of-range index leaves no page visible.
            currentTerritory = territoryPanel.Find(currentIndex.ToString());
            if (currentTerritory != null)
            {
                currentTerritory.localScale = Vector3.one;
            }
            UpdatePointSelectState();
        }

        /// <summary>
        /// The order matters: mgr and every widget reference must be set before InitMain runs,
        /// because InitMain and the methods it calls read them all.
        /// </summary>
        protected override void OnUIResLoaded()
        {
            base.OnUIResLoaded();
            InitBgPic(rootTransform.Find("PanelOffset/PetTerritoryPanel/Anchor/Offset/searchPanel/searchingPanel/bg").GetComponent<UITexture>(), bgTexPath);
            yesCDStr = Locale.TextManager.GetText_S(Locale.TextDef.pet_territory_text_yescd);
            mgr = Singleton<MAndPManager>.Instance;
            mTran = rootTransform.Find("PanelOffset/PetTerritoryPanel");

            //Main
            mainObj = mTran.Find("Anchor/Offset/main").gameObject;
            m_Model = mainObj.transform.FindChild("model");
            petCount = mTran.Find("Anchor/Offset/main/petCount/value").GetComponent<UILabel>();
            territoryPanel = mTran.Find("Anchor/Offset/main/territoryPanel");
            territoryTmp = (mTran.Find("Anchor/Offset/main/territoryTmp")).gameObject;
            InitBgPic(territoryTmp.transform.Find("bgTex").GetComponent<UITexture>(), bgTexPath);
            leftBtn = mTran.Find("Anchor/Offset/main/btns/leftBtn").gameObject;
            rightBtn = mTran.Find("Anchor/Offset/main/btns/rigthBtn").gameObject;
            UIEventListener.Get(leftBtn).onClick = ClickArrowBtn;
            UIEventListener.Get(rightBtn).onClick = ClickArrowBtn;
            // Only the starting state; UpdatePointSelectState later sets both arrows from
            // currentIndex.
            leftBtn.SetActive(false);
            pointGrid = mTran.Find("Anchor/Offset/main/btns/pagePoint").GetComponent<UIGrid>();
            pointTmp = mTran.Find("Anchor/Offset/main/btns/pagePointTmp").gameObject;
            recordBtn = mTran.Find("Anchor/Offset/main/btns/recordBtn").gameObject;
            UIEventListener.Get(recordBtn).onClick = (GameObject o) =>
            {
                mgr.RequestQueryTerritoryHistoryRecord(false);
            };
            robBtn = mTran.Find("Anchor/Offset/main/btns/robBtn").gameObject;
            // The rob button and the energy counter appear only when the rob menu is active, and
            // vigor is requested from the server only in that case.
            robBtn.SetActive(MainMenuPanel.IsMenuActive(TMenuType.PetTerritoryRob));
            UIEventListener.Get(robBtn).onClick = ClickRob;
            energy = mTran.Find("Anchor/Offset/main/energyCount/value").GetComponent<UILabel>();
            energy.transform.parent.gameObject.SetActive(MainMenuPanel.IsMenuActive(TMenuType.PetTerritoryRob));
            energyDesc = mTran.Find("Anchor/Offset/main/Desc").gameObject;
            UIEventListener.Get(energyDesc).onClick = ClickEnergyDesc;
            UIEventListener.Get(mTran.Find("Anchor/Offset/main/energyCount/bg").gameObject).onClick = ClickEnergy;
            energyDescTitle = energyDesc.transform.Find("Title").GetComponent<UILabel>();
            energyDescText = energyDesc.transform.Find("Text").GetComponent<UILabel>();
            energyDescTitle.text = Locale.TextManager.GetText_S(Locale.TextDef.pet_territory_title_movepower);
            energyDescText.text = Locale.TextManager.GetText_S(Locale.TextDef.pet_territory_text_movepower);
            itemTmp = mTran.Find("Anchor/Offset/main/itemTmp").gameObject;
            //选择
            exploitSelect = mTran.Find("Anchor/Offset/exploitSelect").gameObject;
            //set
            editePet = mTran.Find("Anchor/Offset/editePet").gameObject;
            //search
            territorySearch = mTran.Find("Anchor/Offset/searchPanel").gameObject;
            //rob
            robPanel = mTran.Find("Anchor/Offset/robPanel").gameObject;
            //result
            result = mTran.Find("Anchor/Offset/resultPanel").gameObject;
            resultDesc = mTran.Find("Anchor/Offset/resultPanel/desc").GetComponent<UILabel>();
            resultBtnLabel = mTran.Find("Anchor/Offset/resultPanel/btn/desc").GetComponent<UILabel>();
            resultBtn = mTran.Find("Anchor/Offset/resultPanel/btn").gameObject;
            resultGrid = mTran.Find("Anchor/Offset/resultPanel/grid").GetComponent<UIGrid>();
            resultItem = mTran.Find("Anchor/Offset/resultPanel/itemTmp").gameObject;
            UIEventListener.Get(resultBtn).onClick = ClickResultBtn;

            // The guard keeps a second repeating timer from starting; OpenResultPanel uses the
            // same check.
            if (!IsInvoking("CountDown"))
            {
                this.InvokeRepeating("CountDown", 0, 1);
            }
            if (MainMenuPanel.IsMenuActive(TMenuType.PetTerritoryRob))
            {
                mgr.RequestTerritoryVigor();
            }
            InitMain();
        }

        /// <summary>
        /// Adds one page and one dot per manager entry, in list order, so page i, dot i and entry i
        /// share an index. Entries already being explored whose refresh time has reached their end
        /// time are queued as finished, for example m_timeEnd 100 with m_timeFresh 120.
        /// </summary>
        void InitMain()
        {
            //领地列表
            UpdatePetCount();
            Transform territoryTran = null;
            Transform pointTran = null;
            resultList.Clear();
            for (int i = 0; i < mgr.territoryDataList.Count; i++)
            {
                if (mgr.territoryDataList[i].isExploit && mgr.territoryDataList[i].info.m_timeFresh >= mgr.territoryDataList[i].info.m_timeEnd)
                {
                    resultList.Add(mgr.territoryDataList[i]);
                }
                territoryTran = NGUITools.AddChild(territoryPanel.gameObject, territoryTmp).transform;
                territoryTran.gameObject.SetActive(true);
                territoryTran.localScale = Vector3.zero;
                if (i == currentIndex)
                {
                    territoryTran.localScale = Vector3.one;
                    currentTerritory = territoryTran;
                }
                // Attaches the territory entry to the page object so it can be read back from the
                // GameObject.
                Common.UICustomDataHolder.Get(territoryTran.gameObject).data = mgr.territoryDataList[i];
                string namePrefix = Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.orphans_strings_16);
                // The page caption is a localized prefix followed by the territory ID.
                territoryTran.Find("txt").GetComponent<UILabel>().text = namePrefix + mgr.territoryDataList[i].info.m_territoryID.ToString();
                var t = UnityUtils.RequireComponent<PetTerritory>(territoryTran.gameObject);
                t.ItemTmp = itemTmp;
                t.TerritoryData = mgr.territoryDataList[i];
                pointTran = NGUITools.AddChild(pointGrid.gameObject, pointTmp).transform;
                pointTran.gameObject.SetActive(true);
                // The first dot starts enlarged whatever currentIndex is; the
                // UpdatePointSelectState call below enlarges the correct one.
                pointTran.localScale = new Vector3(1, 1, 1) * (i == 0 ? 1.5f : 1);
                UIEventListener.Get(pointTran.gameObject).onClick = ClickPoint;
                // Page and dot share the index as their name; ClickPoint parses the dot name back
                // into the page index.
                territoryTran.name = pointTran.name = i.ToString();
            }
            //立绘
            InitModel();
            UpdatePointChangeState();
            UpdatePointSelectState();

            if (resultList != null && resultList.Count > 0)
            {
                OpenResultPanel();
            }
        }

        /// <summary>
        /// Refreshes the existing pages in place without rebuilding them, and requeues finished
        /// explorations. It assumes page names equal territory ID minus one, so ID 3 maps to page
        /// "2"; entries with no matching page are skipped. Dot sprites are not refreshed here.
        /// </summary>
        public void UpdateMain()
        {
            UpdatePetCount();
            Transform tmpTran = null;
            resultList.Clear();
            for (int i = 0; i < mgr.territoryDataList.Count; i++)
            {
                if (mgr.territoryDataList[i].isExploit && mgr.territoryDataList[i].info.m_timeFresh >= mgr.territoryDataList[i].info.m_timeEnd)
                {
                    resultList.Add(mgr.territoryDataList[i]);
                }
                // An ID of 0 yields a name that no page carries, so that entry is skipped.
                tmpTran = territoryPanel.Find((mgr.territoryDataList[i].info.m_territoryID - 1).ToString());
                if (tmpTran != null)
                {
                    var t = tmpTran.GetComponent<PetTerritory>();
                    if (t)
                    {
                        t.UpdateTerritory(mgr.territoryDataList[i]);
                    }
                }
            }
            if (resultList != null && resultList.Count > 0)
            {
                OpenResultPanel();
            }
            updateModel();
        }

        /// <summary>
        /// Applies one territory message as an exploring territory and leaves the manager's list
        /// untouched. The dot sprites, refreshed before the page lookup, are read from the
        /// manager's list, not from msg. The model is updated only when the page and its component
        /// are found.
        /// </summary>
        public void UpdateOneTerritory(TerritoryInfo msg)
        {
            if (msg == null)
            {
                return;
            }
            UpdatePetCount();
            Transform tmpTran = territoryPanel.Find((msg.m_territoryID - 1).ToString());
            UpdatePointChangeState();
            if (tmpTran == null)
            {
                return;
            }
            var t = tmpTran.GetComponent<PetTerritory>();
            if (t == null)
            {
                return;
            }
            var data = new PetTerritoryData();
            data.isExploit = true;
            data.info = msg;
            t.UpdateTerritory(data);
            updateModel();
        }

        /// <summary>
        /// Shows pets with no territory assigned (m_territoryID 0) over all pets: five pets with
        /// two assigned gives "3/5", and a null list gives "0/0".
        /// </summary>
        public void UpdatePetCount()
        {
            if (mgr.petTerritoryList == null)
            {
                petCount.text = 0 + "/" + 0;
                return;
            }
            int i = mgr.petTerritoryList.Count;
            for (int j = 0; j < mgr.petTerritoryList.Count; j++)
            {
                if (mgr.petTerritoryList[j].m_territoryID != 0)
                {//已开拓
                    i--;
                }
            }
            petCount.text = i + "/" + mgr.petTerritoryList.Count;
        }

        void ClickEnergy(GameObject go)
        {
            energyDesc.SetActive(true);
        }

        void ClickEnergyDesc(GameObject go)
        {
            energyDesc.SetActive(false);
        }

        /// <summary>
        /// There is no bounds check; the index stays in range only because each arrow is hidden at
        /// its end. With 4 pages at index 3, the right arrow is hidden.
        /// </summary>
        void ClickArrowBtn(GameObject obj)
        {
            if (currentTerritory != null)
            {
                currentTerritory.localScale = Vector3.zero;
            }
            if (obj == leftBtn)
            {
                currentIndex--;
            }
            else
            {
                currentIndex++;
            }
            leftBtn.SetActive(currentIndex != 0);
            rightBtn.SetActive(currentIndex != territoryPanel.childCount - 1);
            currentTerritory = territoryPanel.Find(currentIndex.ToString());
            if (currentTerritory != null)
            {
                currentTerritory.localScale = Vector3.one;
            }
            UpdatePointSelectState();
        }

        /// <summary>
        /// Jumps straight to the tapped dot's page. Tapping the current dot does nothing, so the
        /// model is not replayed.
        /// </summary>
        void ClickPoint(GameObject obj)
        {
            var index = int.Parse(obj.name);
            if (index == currentIndex)
            {
                return;
            }
            if (currentTerritory != null)
            {
                currentTerritory.localScale = Vector3.zero;
            }
            currentIndex = index;
            leftBtn.SetActive(currentIndex != 0);
            rightBtn.SetActive(currentIndex != territoryPanel.childCount - 1);
            currentTerritory = territoryPanel.Find(currentIndex.ToString());
            if (currentTerritory != null)
            {
                currentTerritory.localScale = Vector3.one;
            }
            UpdatePointSelectState();
        }

        /// <summary>
        /// Enlarges the selected dot by 1.5, sets the arrows for the ends of the list, and
        /// refreshes the model for the new page.
        /// </summary>
        void UpdatePointSelectState()
        {
            for (int i = 0; i < pointGrid.transform.childCount; i++)
            {
                pointGrid.transform.GetChild(i).localScale = new Vector3(1, 1, 1) * (i == currentIndex ? 1.5f : 1);
            }
            leftBtn.SetActive(currentIndex != 0);
            rightBtn.SetActive(currentIndex != territoryPanel.childCount - 1);
            updateModel();
        }

        /// <summary>
        /// Reads the manager's list by dot index, so the list must be at least as long as the
        /// number of dots built in InitMain.
        /// </summary>
        void UpdatePointChangeState()
        {
            for (int i = 0; i < pointGrid.transform.childCount; i++)
            {
                var m = pointGrid.transform.GetChild(i).GetComponent<UISprite>();
                var isEx = Singleton<MAndPManager>.Instance.territoryDataList[i].isExploit;
                if (m)
                {
                    m.spriteName = isEx ? m_isExploitTure : m_isExploitFalse;
                }
            }
        }

      
        /// <summary>
        /// Reads the manager's entry at currentIndex, so currentIndex must be a valid index and
        /// InitModel must already have created m_SkinUi. The two branches differ only in the fifth
        /// Play argument (1 or 0) and in whether the effect is visible.
        /// </summary>
        public  void updateModel()
        {
            if (Singleton<MAndPManager>.Instance.territoryDataList[currentIndex].isExploit)
            {
                m_SkinUi.Play("idle", UnityEngine.WrapMode.Loop,true, 0.2f, 1f, 0f);
                if (vfx != null)
                {
                    vfx.gameObject.SetActive(true);
                }
            }
            else
            {
                m_SkinUi.Play("idle", UnityEngine.WrapMode.Loop, true, 0.2f, 0, 0f);
                if (vfx != null)
                {
                    vfx.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Replaces any earlier skin, creates a new one on the UI role layer, and opens the 3D
        /// model camera, which OnPreDestroy closes.
        /// </summary>
        void InitModel()
        {
            if (m_SkinUi != null)
            {
                PelroTo.EntitySkinManager.Instance.UnLoad(m_SkinUi);
                m_SkinUi = null;
            }
            m_SkinUi = PelroTo.EntitySkinManager.Instance.NewEntitySkin<PelroTo.EntitySkin>(0, PelroTo.LayerUtils.UIRole, false);
            Common.UIManager.Instance.OpenCamera(Common.CameraType.Ver_3DModel);
            m_SkinUi.SetSkinPath(PelroTo.SkinComponentsType.Body, m_modelPath);
            // Parenting, the scale reset and the effect load happen only if the skin produced a
            // root transform; updateModel runs either way.
            if (m_SkinUi != null && m_SkinUi.root != null)
            {
                m_Model.localScale = m_ModelScale * Vector3.one;
                m_Model.localRotation = Quaternion.Euler(0, 0, 0);
                m_SkinUi.root.parent = m_Model;
                UnityUtils.Reset(m_SkinUi.root);
                // The callback may arrive after the panel has closed, in which case the new effect
                // is unloaded at once. Otherwise it replaces any previous effect and sits 3.5
                // units above the model anchor at half scale.
                Singleton<PelroTo.VFXManager>.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_91", false, delegate(VFXffect _vfx, object[] arrObj)
                         {
                             if (_vfx == null) { return; }
                             if (this.hasClosed)
                             {
                                 Singleton<PelroTo.VFXManager>.Instance.Unload(_vfx);
                                 return;
                             }
                             if (vfx != null)
                             {
                                 Singleton<PelroTo.VFXManager>.Instance.Unload(vfx);
                             }
                             vfx = _vfx;
                             vfx.transform.parent = m_Model;
                             UnityUtils.SetLayerRecursively(_vfx.transform, PelroTo.LayerUtils.UIRole, true);
                             _vfx.transform.localPosition = new Vector3(0, 3.5f, 0);
                             _vfx.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

                         }, new object[] { m_Model });
            }
            updateModel();
        }

        /// <summary>
        /// Adds the select component on first use and passes it the model object along with the
        /// territory ID.
        /// </summary>
        public void OpenSelectPanel(uint expoitTerritoryID)
        {
            if (selectPetTerritoryPanel == null)
            {
                selectPetTerritoryPanel = UnityUtils.RequireComponent<SelectPetTerritoryPanel>(exploitSelect);
            }
            selectPetTerritoryPanel.OpenSelectPanel(m_Model.gameObject, expoitTerritoryID);
        }

        /// <summary>
        /// Uses today's rob-search count to pick the search configuration and check whether the
        /// cost can be paid. With no configuration, nothing happens. With a cost of 0, the search
        /// opens directly. Otherwise a confirmation shows the price, and coin types 100, 103 and
        /// 105 get a currency name while any other type gets an empty one.
        /// </summary>
        void ClickRob(GameObject obj)
        {
            int searchCount = Singleton<Daily.DailyManager>.Instance.GetDailyCounter(Daily.TDailyCounter.PetTerritoryRobCount, 0);
            Cfgpet_territory_search cfgSearch = null;
            // costIsEnough is captured when the button is clicked and is not checked again when OK
            // is pressed.
            var costIsEnough = PetTerritorySearchPanel.CostIsEnough((uint)searchCount, ref cfgSearch);
            if (cfgSearch != null)
            {
                int coinType = cfgSearch.coinUseType;
                int coinCount = cfgSearch.coinUseCount;
                if (coinCount == 0)
                {
                    RequestSearch();
                    return;
                }
                string coinName = "";
                if (coinType == 100)
                {
                    coinName = Locale.TextManager.GetText_S(Locale.TextDef.role_gold);
                }
                else if (coinType == 103 || coinType == 105)
                {
                    coinName = Locale.TextManager.GetText_S(Locale.TextDef.role_diamond);
                }
                ButtonInformation okInfo = new ButtonInformation();
                ButtonInformation cancleInfo = new ButtonInformation();
                okInfo.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.C_4);
                okInfo.buttonFunc = new EventDelegate.Callback(() =>
                {
                    if (!costIsEnough)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                    string.Format(Locale.TextManager.GetText_S(Locale.TextDef.notEnough), coinName), null, null, 0,
                    MsgPriority.Low, true, true);
                        return;
                    }
                    RequestSearch();
                });
                cancleInfo.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                    string.Format(Locale.TextManager.GetText_S(Locale.TextDef.pet_territory_text_search), coinCount + coinName),
                    okInfo, cancleInfo, 0, MsgPriority.Low, true, true);
            }
        }

        /// <summary>
        /// Adds the search component on first use and opens it with the main page object.
        /// </summary>
        void RequestSearch()
        {
            if (territorySearchPanel == null)
            {
                territorySearchPanel = UnityUtils.RequireComponent<PetTerritorySearchPanel>(territorySearch);
            }
            territorySearchPanel.Open(mainObj);
        }

        /// <summary>
        /// Shows the head of resultList and restarts the countdown from the first element of the
        /// configuration array (for example [10] gives 10 seconds). It fills two reward slots,
        /// reusing grid children named "0" and "1" and creating any that are missing.
        /// </summary>
        public void OpenResultPanel()
        {
            if (resultList == null)
            {
                return;
            }
            if (resultList.Count <= 0)
            {
                return;
            }
            result.SetActive(true);
            int[] countDown = Cfgglobalsetup.GetIntArray("petTerritory_timeSettle");
            resultCount = countDown[0];
            if (!IsInvoking("CountDown"))
            {
                this.InvokeRepeating("CountDown", 0, 1);
            }
            PetTerritoryData r = resultList[0];
            resultDesc.text = r.info.m_territoryID.ToString();
            Cfgpet_territory_reward rwd = Cfgpet_territory_reward.Get((int)r.info.m_cfgReward);
            int[] rwdCount = new int[] { (int)r.info.m_rewardCount1, (int)r.info.m_rewardCount2 };

            Transform tmpTran = null;
            Cfgitem rwdCfg = null;
            ItemInfo item = null;
            for (int i = 0; i < rwdCount.Length; i++)
            {
                // The item ID comes from the reward configuration and the quantity from the server
                // message; a slot whose item configuration is missing stays visible but keeps its
                // old icon and count.
                rwdCfg = Cfgitem.Get(rwd.reward[i][0]);
                tmpTran = resultGrid.transform.Find(i.ToString());
                if (tmpTran == null)
                {
                    tmpTran = NGUITools.AddChild(resultGrid.gameObject, resultItem).transform;
                    tmpTran.name = i.ToString();
                }
                tmpTran.gameObject.SetActive(true);
                if (rwdCfg != null)
                {
                    item = new ItemInfo();
                    item.m_id = (uint)rwdCfg.id;
                    UIResourPath.SetAllIcon(ResourceType.Item, tmpTran.Find("Icon").GetComponent<UISprite>(), rwdCfg.iconPath.ToString());
                    UIResourPath.SetQualityBgGrid(tmpTran.Find("QualityBg").GetComponent<UISprite>(), rwdCfg.quality);
                    tmpTran.Find("Num").GetComponent<UILabel>().text = "x" + rwdCount[i].ToString();
                    // Stores a new ItemInfo holding only the item ID on the slot object.
                    UICustomDataHolder.Get(tmpTran.gameObject).data = item;
                }
            }
            resultGrid.repositionNow = true;
        }

        /// <summary>
        /// Confirms the head result. It marks that territory's page as waiting to be explored,
        /// writes the same state to the manager, and removes the entry. It then either shows the
        /// next result or closes the panel and clears the completion flag. obj is null when
        /// CountDown calls this.
        /// </summary>
        void ClickResultBtn(GameObject obj)
        {
            if (resultList != null && resultList.Count > 0)
            {//修改列表状态
                var r = resultList[0];
                //把结算显示的领地显示该领地待探险
                uint id = r.info.m_territoryID;
                Transform tmpTran = territoryPanel.Find((id - 1).ToString());
                // If the page is not found, the entry is still removed, so the queue keeps moving.
                if (tmpTran)
                {
                    var t = tmpTran.GetComponent<PetTerritory>();
                    var td = new PetTerritoryData();
                    td.isExploit = false;
                    td.info = new TerritoryInfo();
                    td.info.m_territoryID = id;
                    mgr.UpdateTerritoryDataList(td);
                    t.UpdateTerritory(td);
                }
                resultList.RemoveAt(0);
            }
            if (resultList != null && resultList.Count > 0)
            {
                OpenResultPanel();
            }
            else
            {
                mgr.petTerritoryComplete = false;
                result.SetActive(false);
                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Daily);
            }
            // Cleared and red points refreshed on every confirmation, whether or not more results
            // remain.
            Singleton<MAndPManager>.Instance.ExploitPetlandId = 0;
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.PetLand);
        }

        void ClickItem(GameObject obj)
        {
            var goods = UICustomDataHolder.Get(obj).data as GoodsInfoBase;
            if (goods != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)goods.m_id, obj, true, null, null, null, true);
            }
        }

        /// <summary>
        /// Runs once per second from the moment the panel loads, with the first call immediately.
        /// Starting at resultCount 3, it shows 3, 2 and 1, then confirms the head result on the
        /// fourth tick; ClickResultBtn resets the count for any next entry.
        /// </summary>
        void CountDown()
        {
            if (resultCount > 0)
            {
                resultBtnLabel.text = string.Format(yesCDStr, resultCount);
                resultCount--;
            }
            else if (resultList != null && resultList.Count > 0)
            {
                ClickResultBtn(null);
            }
        }

        /// <summary>
        /// Shows current vigor over the first element of the configured maximum, for example
        /// "7/20".
        /// </summary>
        public void UpdateEnergy(uint energyCount)
        {
            int[] MaxVigor = Cfgglobalsetup.GetIntArray("petTerritory_vigorMax");
            energy.text = energyCount + "/" + MaxVigor[0];
        }

        /// <summary>秒数转化为时间字符串</summary>
        public static string TransTimeFormat(uint time)
        {
            string timeFormat = "";
            int h = 0;
            int m = 0;
            int s = 0;
            GameTime.TransSecondsToTime((int)time, out h, out m, out s);
            // Each part is zero-padded to two digits, so h=1, m=2, s=5 gives "01:02:05"; an hour
            // value of 100 or more is written in full.
            timeFormat += (h >= 10 ? h + ":" : "0" + h + ":");//小时
            timeFormat += (m >= 10 ? m + ":" : "0" + m + ":");//分
            timeFormat += (s >= 10 ? s.ToString() : "0" + s); //秒
            return timeFormat;
        }

        /// <summary>
        /// Uses the same coin-type codes as ClickRob; any other type returns an empty icon name.
        /// </summary>
        public static string GetCoinIcon(int costType)
        {
            string icon = "";
            if (costType == 100)
            {
                icon = "Gold";
            }
            else if (costType == 103)
            {
                icon = "Diamond_lock";//绑钻
            }
            else if (costType == 105)
            {
                icon = "Diamond";//钻石
            }

            return icon;
        }

        /// <summary>
        /// Resets the static page index so it does not carry over to the next instance, stops the
        /// countdown, closes the camera opened in InitModel, and unloads the effect.
        /// </summary>
        protected override void OnPreDestroy()
        {
            currentIndex = 0;
            CancelInvoke("CountDown");
            Common.UIManager.Instance.CloseCamera(Common.CameraType.Ver_3DModel);
            if (vfx != null)
            {
                Singleton<PelroTo.VFXManager>.Instance.Unload(vfx);
            }
            vfx = null;
        }
    }
}
