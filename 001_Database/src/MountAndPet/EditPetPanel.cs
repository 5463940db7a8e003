/*
 * Lets the player pick pets for a row of numbered battle slots, using a scrollable list built from
 * MAndPManager.petTerritoryList. Clicking a list row toggles that pet into the first empty slot or
 * back out of its slot. Clicking a filled slot empties it. "One key" fills every empty slot from
 * the free pets. Throughout, the panel keeps three things in step: the slot map
 * currentPetInBattle, the pet stored on each slot's "bg" child, and the "select" marks on list
 * rows; each change recomputes the free count and the total force. Save copies the slot map,
 * closes the panel and hands the copy to the select panel or the rob panel, depending on the mode
 * passed to Open.
 */
using Common;
namespace MountAndPet
{
    using UnityEngine;
    using System.Collections.Generic;
    using Network;
    using Network.Messages;
    using Locale;

    public class EditPetPanel : UIScene
    {
        private static Transform mTran;
        private MAndPManager mgr;
        private GameObject closeLastPanel;
        /// <summary>
        /// Working slot map, keyed by slot number from 1 up to the number of slot children; a null
        /// value is an empty slot. ResetPetInBattle sets it to null, and SetPet rebuilds it.
        /// </summary>
        private Dictionary<int, PetTerritoryInfo> currentPetInBattle;
        /// <summary>
        /// Number of pets counted as taken; the count label shows total minus this, so 5 pets with
        /// 2 taken shows "3/5".
        /// </summary>
        private int petInBattleTottleCount;
        private GameObject closeLastObj;
        private SelectPetTerritoryPanel sptp;
        private PetTerritoryRobPanel ptrp;
        /// <summary>
        /// Slot map as of the last save; SetPet starts from a copy of it, and ClearData drops it.
        /// </summary>
        private Dictionary<int, PetTerritoryInfo> petInBattle;
        /// <summary>
        /// Rob mode lets pets that already have a territory be picked; other modes treat them as
        /// busy.
        /// </summary>
        private bool isRob = false;
        private GameObject petTmp;
        private UIGrid petGrid;
        private UILabel fightLabel;
        private UILabel petCount;
        private GameObject onekeyBtn;
        private GameObject backBtn;
        private GameObject saveBtn;
        private Transform petBtnParent;
        private UIScrollView petInListScroll;
        private GameObject closeBtn;

        protected override void OnUIResLoaded()
        {
            // Caches the select and rob panels that receive the saved selection, if the territory
            // panel is open.
            PetTerritoryPanel panel = Common.UIManager.Instance.FindUISceneByType<PetTerritoryPanel>(false);
            if(panel)
            {
                sptp = panel._selectPetTerritoryPanel;
                ptrp = panel.TerritoryRobPanel;
            }
            mgr = Singleton<MAndPManager>.Instance;
            mTran = rootTransform;
            petTmp = mTran.Find("info/petTmp").gameObject;
            petGrid = mTran.Find("info/panel/grid").GetComponent<UIGrid>();
            fightLabel = mTran.Find("fight/value").GetComponent<UILabel>();
            petCount = mTran.Find("petCount/value").GetComponent<UILabel>();
            onekeyBtn = mTran.Find("oneKeyBtn").gameObject;
            UIEventListener.Get(onekeyBtn).onClick += ClickOnekey;
            backBtn = mTran.Find("backBtn").gameObject;
            UIEventListener.Get(backBtn).onClick += Back;
            saveBtn = mTran.Find("saveBtn").gameObject;
            UIEventListener.Get(saveBtn).onClick += ClickSave;
            petBtnParent = mTran.Find("pets");
            // Seeds one empty entry per slot child, keys 1..N, so later lookups by slot number
            // find a key.
            currentPetInBattle = new Dictionary<int, PetTerritoryInfo>();
            for(int i = 0; i < petBtnParent.childCount; i++)
            {
                // The handler is hooked on each slot's "bg" child, so ClickPetBtn gets that child
                // and reads the slot number from its parent's name.
                UIEventListener.Get(petBtnParent.GetChild(i).Find("bg").gameObject).onClick += ClickPetBtn;
                currentPetInBattle.Add(i + 1, null);
            }
            petInListScroll = mTran.Find("info/panel").GetComponent<UIScrollView>();
            closeBtn = mTran.Find("Static/close").gameObject;
            UIEventListener.Get(closeBtn).onClick += Back;
            InitPetList();
        }

        /// <summary>
        /// Rebuilds the working slot map from the last saved selection, or with every slot empty if
        /// none was saved. It then redraws the list and the slots. It needs the transforms found in
        /// OnUIResLoaded.
        /// </summary>
        public void SetPet()
        {
            PetTerritoryPanel panel = Common.UIManager.Instance.FindUISceneByType<PetTerritoryPanel>(false);
            if(panel)
            {
                sptp = panel._selectPetTerritoryPanel;
                ptrp = panel.TerritoryRobPanel;
            }
            // A fresh dictionary, so edits made before the next save never change petInBattle.
            currentPetInBattle = new Dictionary<int, PetTerritoryInfo>();
            if(petInBattle != null)
            {
                foreach(KeyValuePair<int, PetTerritoryInfo> j in petInBattle)
                {
                    currentPetInBattle.Add(j.Key, j.Value);
                }
            }
            else
            {
                for(int i = 0; i < petBtnParent.childCount; i++)
                {
                    currentPetInBattle.Add(i + 1, null);
                }
            }
            InitPetList();
            InitPetInBattle();
        }

        /// <summary>
        /// Hides closeObj and remembers it so Back can show it again; _isRob picks the panel that
        /// Save reports to.
        /// </summary>
        public void Open(GameObject closeObj, bool _isRob = false)
        {
            isRob = _isRob;
            closeLastObj = closeObj;
            gameObject.SetActive(true);
            closeObj.SetActive(false);
        }

        public void Back(GameObject obj)
        {
            // Clears slot visuals and sets currentPetInBattle to null; SetPet must run before the
            // slots are edited again.
            ResetPetList();
            ResetPetInBattle();
            fightLabel.text = "0";
            closeLastObj.SetActive(true);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Same reset as Back, but it only hides this panel and does not show the remembered object
        /// again.
        /// </summary>
        public void Back2()
        {
            ResetPetList();
            ResetPetInBattle();
            fightLabel.text = "0";
            gameObject.SetActive(false);
        }

        private void ClickSave(GameObject obj)
        {
            // Copies the working map, so later edits and ResetPetInBattle's nulling do not touch
            // the saved result.
            petInBattle = new Dictionary<int, PetTerritoryInfo>();
            foreach(KeyValuePair<int, PetTerritoryInfo> p in currentPetInBattle)
            {
                petInBattle.Add(p.Key, p.Value);
            }
            // Read before Back, because Back's ResetPetList rewrites the label from territory
            // status alone.
            string limitCount = petCount.text;
            Back(null);
            if(isRob)
                ptrp.UpdatePetInBattle(petInBattle, limitCount);
            else
                sptp.UpdatePetInBattle(petInBattle, limitCount);
        }

        private void ClickOnekey(GameObject obj)
        {
            // Empty-slot count; with 4 slots and 1 filled, at most 3 pets get added below.
            int count = GetNoPetCount();
            if(count <= 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_territory_text_tower),
                    null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            if(mgr.petTerritoryList == null) return;
            List<PetTerritoryInfo> curList = new List<PetTerritoryInfo>();
            for(int i = 0; i < mgr.petTerritoryList.Count; i++)
            {
                // Candidates are pets not already in a slot and, outside rob mode, with no
                // territory; they are taken in list order.
                if(isRob || mgr.petTerritoryList[i].m_territoryID == 0)
                {
                    if(!IsPetInBattle(mgr.petTerritoryList[i].m_petID))
                    {
                        curList.Add(mgr.petTerritoryList[i]);
                    }
                }
            }
            PetTerritoryInfo curInfo = null;
            PetTerritoryInfo infoTemp = null;
            GameObject objTemp = null;
            for(int i = 0; i < count; i++)
            {
                if(i >= curList.Count)
                    break;
                curInfo = curList[i];
                // Each added pet updates the count, fills the first empty slot, and then gets its
                // list row marked as selected.
                UpdatePetCount(1);
                UpdatePetInBattle(curInfo, true);
                GameObject select = null;
                // List rows are matched by pet ID, not by index, because rows for pets without map
                // info are skipped.
                for(int j = 0; j < petGrid.transform.childCount; j++)
                {
                    objTemp = petGrid.transform.GetChild(j).gameObject;
                    infoTemp = Common.UICustomDataHolder.Get(objTemp).data as PetTerritoryInfo;
                    if(infoTemp != null && infoTemp.m_petID == curInfo.m_petID)
                    {
                        select = objTemp;
                        break;
                    }
                }
                if(select != null)
                    select.transform.Find("select").gameObject.SetActive(true);
            }
            UpdateFight();
        }

        /// <summary>
        /// Comparer for a sort with the highest force first: for p1 at 500 and p2 at 300,
        /// 300.CompareTo(500) is negative, so p1 comes first.
        /// </summary>
        private int SortByForce(PetTerritoryInfo p1, PetTerritoryInfo p2)
        {
            return p2.m_petForce.CompareTo(p1.m_petForce);
        }

        /// <summary>
        /// Counts slots whose "bg" holds no pet; 5 slots with 2 filled returns 3.
        /// </summary>
        private int GetNoPetCount()
        {
            int sum = petBtnParent.childCount;
            for(int i = 0; i < petBtnParent.childCount; i++)
            {
                GameObject obj = petBtnParent.GetChild(i).Find("bg").gameObject;
                if(Common.UICustomDataHolder.Get(obj).data is PetTerritoryInfo)
                    sum--;
            }
            return sum;
        }

        /// <summary>
        /// obj is a slot's "bg" child, and its parent's name is parsed as the slot key. Clicks on
        /// an empty slot do nothing.
        /// </summary>
        private void ClickPetBtn(GameObject obj)
        {
            PetTerritoryInfo info = Common.UICustomDataHolder.Get(obj).data as PetTerritoryInfo;
            if(info == null)
                return;
            Common.UICustomDataHolder.Get(obj).data = null;
            currentPetInBattle[int.Parse(obj.transform.parent.name)] = null;
            obj.transform.parent.Find("Icon").GetComponent<UISprite>().spriteName = "None";
            obj.transform.parent.Find("edite").gameObject.SetActive(true);
            obj.transform.parent.Find("bg").GetComponent<UISprite>().spriteName = "PetFrame0";
            // Resets the slot to its empty look, then clears the matching list row's mark and
            // refreshes the count and force.
            SelectPetTerritoryPanel.SetPetStars(false, 0, obj.transform.parent.Find("stars"));
            obj.transform.parent.Find("lv").gameObject.SetActive(false);
            obj.transform.parent.Find("battle").gameObject.SetActive(false);
            UpdatePetCount(-1);
            UpdatePetList(info);
            UpdateFight();
        }

        private void ClickPetList(GameObject obj)
        {
            EventSound.play(13);
            PetTerritoryInfo info = Common.UICustomDataHolder.Get(obj).data as PetTerritoryInfo;
            if(info == null)
                return;
            // Outside rob mode, a pet that already has a territory cannot be toggled and shows a
            // busy prompt.
            if(!isRob && info.m_territoryID != 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_territory_text_busy),
                    null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            // The row's "select" mark is the toggle state: marked means remove the pet from its
            // slot, unmarked means add it.
            bool isSelected = obj.transform.Find("select").gameObject.activeSelf;
            if(isSelected)
            {
                UpdatePetCount(-1);
                UpdatePetInBattle(info, false);
            }
            else
            {
                // Adding is refused when every slot in the working map is filled.
                if(IsMax())
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_territory_text_tower),
                        null, null, 0, MsgPriority.Low, true, true);
                    return;
                }
                UpdatePetCount(1);
                UpdatePetInBattle(info, true);
            }
            obj.transform.Find("select").gameObject.SetActive(!isSelected);
            UpdateFight();
        }

        /// <summary>
        /// Adds changeCount to the taken total and rewrites "free/total"; with no pet list it shows
        /// "0/0" and leaves the total unchanged.
        /// </summary>
        private void UpdatePetCount(int changeCount)
        {
            if(mgr.petTerritoryList == null)
            {
                petCount.text = 0 + "/" + 0;
                return;
            }
            petInBattleTottleCount += changeCount;
            petCount.text = (mgr.petTerritoryList.Count - petInBattleTottleCount) + "/" + mgr.petTerritoryList.Count;

            // Lets the open territory panel refresh its own count as well.
            PetTerritoryPanel panel = Common.UIManager.Instance.FindUISceneByType<PetTerritoryPanel>(false);
            if(panel)
                panel.UpdatePetCount();
        }

        /// <summary>
        /// Clears the "select" mark on the first list row holding a pet with the same ID.
        /// </summary>
        private void UpdatePetList(PetTerritoryInfo pet)
        {
            for(int i = 0; i < petGrid.transform.childCount; i++)
            {
                GameObject obj = petGrid.transform.GetChild(i).gameObject;
                PetTerritoryInfo info = Common.UICustomDataHolder.Get(obj).data as PetTerritoryInfo;
                if(info != null && info.m_petID == pet.m_petID)
                {
                    obj.transform.Find("select").gameObject.SetActive(false);
                    return;
                }
            }
        }

        /// <summary>
        /// isUp places the pet in the first slot whose "bg" holds no pet; otherwise it empties the
        /// slot holding the same pet ID. If no slot matches, nothing changes.
        /// </summary>
        private void UpdatePetInBattle(PetTerritoryInfo pet, bool isUp)
        {
            if(isUp)
            {
                for(int i = 0; i < petBtnParent.childCount; i++)
                {
                    GameObject obj = petBtnParent.GetChild(i).gameObject;
                    if(!(Common.UICustomDataHolder.Get(obj.transform.Find("bg").gameObject).data is PetTerritoryInfo))
                    {
                        MAPNode mapInfo = mgr.GetInfoByID(pet.m_petID);
                        Common.UICustomDataHolder.Get(obj.transform.Find("bg").gameObject).data = pet;
                        UIResourPath.SetAllIcon(ResourceType.Item, obj.transform.Find("Icon").GetComponent<UISprite>(), mapInfo.Icon.ToString());
                        obj.transform.Find("edite").gameObject.SetActive(false);
                        obj.transform.Find("bg").GetComponent<UISprite>().spriteName = "PetFrame" + mapInfo.Quality;
                        SelectPetTerritoryPanel.SetPetStars(true, mapInfo.Star, obj.transform.Find("stars"));
                        obj.transform.Find("lv/label").GetComponent<UILabel>().text = mapInfo.level.ToString();
                        obj.transform.Find("lv").gameObject.SetActive(true);
                        obj.transform.Find("battle").gameObject.SetActive(true);
                        // Slot child i maps to key i+1, the numbering created in OnUIResLoaded.
                        currentPetInBattle[i + 1] = pet;
                        return;
                    }
                }
            }
            else
            {
                for(int i = 0; i < petBtnParent.childCount; i++)
                {
                    GameObject obj = petBtnParent.GetChild(i).gameObject;
                    PetTerritoryInfo info = Common.UICustomDataHolder.Get(obj.transform.Find("bg").gameObject).data as PetTerritoryInfo;
                    if(info != null  && info.m_petID == pet.m_petID)
                    {
                        Common.UICustomDataHolder.Get(obj.transform.Find("bg").gameObject).data = null;
                        obj.transform.Find("Icon").GetComponent<UISprite>().spriteName = "None";
                        obj.transform.Find("edite").gameObject.SetActive(true);
                        obj.transform.Find("bg").GetComponent<UISprite>().spriteName = "PetFrame0";
                        SelectPetTerritoryPanel.SetPetStars(false, 0, obj.transform.Find("stars"));
                        obj.transform.Find("lv").gameObject.SetActive(false);
                        obj.transform.Find("battle").gameObject.SetActive(false);
                        currentPetInBattle[i + 1] = null;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sums m_petForce of every slotted pet into a ulong and shows it as the force label.
        /// </summary>
        private void UpdateFight()
        {
            ulong fight = 0;
            for(int i = 0; i < petBtnParent.childCount; i++)
            {
                GameObject obj = petBtnParent.GetChild(i).gameObject;
                PetTerritoryInfo info = Common.UICustomDataHolder.Get(obj.transform.Find("bg").gameObject).data as PetTerritoryInfo;
                if(info != null)
                    fight += info.m_petForce;
            }
            fightLabel.text = fight.ToString();
        }

        /// <summary>
        /// Builds or reuses one list row per pet that has map info, and recounts how many are
        /// taken.
        /// </summary>
        private void InitPetList()
        {
            petInBattleTottleCount = 0;
            if(mgr.petTerritoryList == null)
                return;
            bool isSelect = false;
            PetTerritoryInfo curInfo;
            Transform objTemp = null;
            UISprite iconSp = null;
            MAPNode mapInfo = null;
            for(int i = 0; i < mgr.petTerritoryList.Count; i++)
            {
                curInfo = mgr.petTerritoryList[i];
                mapInfo = mgr.GetInfoByID(curInfo.m_petID);
                if(mapInfo != null)
                {
                    // A row starts marked when it is busy in a territory (not in rob mode) or is
                    // already in a working slot.
                    isSelect = (!isRob && curInfo.m_territoryID != 0) || IsPetInBattle(curInfo.m_petID);
                    // Rows are named by list index so they can be found and reused on later calls
                    // instead of cloning petTmp again.
                    objTemp = petGrid.transform.Find(i.ToString());
                    if(objTemp == null)
                        objTemp = NGUITools.AddChild(petGrid.gameObject, petTmp).transform;
                    objTemp.gameObject.SetActive(true);
                    objTemp.GetComponent<UIDragScrollView>().scrollView = petInListScroll;
                    objTemp.name = i.ToString();
                    iconSp = objTemp.Find("Icon").GetComponent<UISprite>();
                    UIResourPath.SetAllIcon(ResourceType.Item, iconSp, mapInfo.Icon.ToString());
                    objTemp.Find("QualityBg").GetComponent<UISprite>().spriteName = "PetFrame" + mapInfo.Quality;
                    objTemp.Find("select").gameObject.SetActive(isSelect);
                    SelectPetTerritoryPanel.SetPetStars(true, mapInfo.Star, objTemp.Find("stars"));
                    Common.UICustomDataHolder.Get(objTemp.gameObject).data = curInfo;
                    // Assigned with = rather than +=, so reused rows do not collect duplicate
                    // handlers.
                    UIEventListener.Get(objTemp.gameObject).onClick = ClickPetList;
                    petInBattleTottleCount = isSelect ? petInBattleTottleCount + 1 : petInBattleTottleCount;
                    objTemp.Find("lv/label").GetComponent<UILabel>().text = mapInfo.level.ToString();
                }
            }
            // Hides rows whose numeric name is at or past the current list size and clears their
            // data. Rows left over from a longer earlier list then no longer count as pets.
            for(int i = 0; i < petGrid.transform.childCount; i++)
            {
                objTemp = petGrid.transform.GetChild(i);
                int rowIndex;
                if(int.TryParse(objTemp.name, out rowIndex) && rowIndex >= mgr.petTerritoryList.Count)
                {
                    objTemp.gameObject.SetActive(false);
                    Common.UICustomDataHolder.Get(objTemp.gameObject).data = null;
                }
            }
            // Asks the grid to lay out its children again, since rows were added or hidden.
            petGrid.repositionNow = true;
            petCount.text = (mgr.petTerritoryList.Count - petInBattleTottleCount) + "/" + mgr.petTerritoryList.Count;
        }

        /// <summary>
        /// Linear scan of the working slot map by pet ID.
        /// </summary>
        private bool IsPetInBattle(ushort id)
        {
            foreach(KeyValuePair<int, PetTerritoryInfo> p in currentPetInBattle)
            {
                if(p.Value != null && p.Value.m_petID == id)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Pushes the working slot map onto the slot children found by name. Every slot gets its
        /// data set, but only filled slots are redrawn; empty slots keep their current look.
        /// </summary>
        private void InitPetInBattle()
        {
            Transform objTemp = null;
            foreach(KeyValuePair<int, PetTerritoryInfo> p in currentPetInBattle)
            {
                objTemp = petBtnParent.Find(p.Key.ToString());
                if(objTemp == null)
                    continue;
                Common.UICustomDataHolder.Get(objTemp.Find("bg").gameObject).data = p.Value;
                if(p.Value != null)
                {
                    MAPNode mapInfo = mgr.GetInfoByID(p.Value.m_petID);
                    UIResourPath.SetAllIcon(ResourceType.Item, objTemp.Find("Icon").GetComponent<UISprite>(), mapInfo.Icon.ToString());
                    objTemp.Find("edite").gameObject.SetActive(false);
                    objTemp.Find("bg").GetComponent<UISprite>().spriteName = "PetFrame" + mapInfo.Quality;
                    SelectPetTerritoryPanel.SetPetStars(true, mapInfo.Star, objTemp.Find("stars"));
                    objTemp.Find("lv/label").GetComponent<UILabel>().text = mapInfo.level.ToString();
                    objTemp.Find("lv").gameObject.SetActive(true);
                    objTemp.Find("battle").gameObject.SetActive(true);
                }
            }
            UpdateFight();
        }

        /// <summary>
        /// Marks list rows from territory status alone and recounts the taken total. List index i
        /// is paired with grid child i, up to the smaller of the two counts.
        /// </summary>
        private void ResetPetList()
        {
            petInBattleTottleCount = 0;
            PetTerritoryInfo curInfo = null;
            bool isSelect = false;
            if(mgr.petTerritoryList == null)
                return;
            for(int i = 0; i < mgr.petTerritoryList.Count && i < petGrid.transform.childCount; i++)
            {
                curInfo = mgr.petTerritoryList[i];
                isSelect = !isRob && curInfo.m_territoryID != 0;
                petGrid.transform.GetChild(i).Find("select").gameObject.SetActive(isSelect);
                petInBattleTottleCount = isSelect ? petInBattleTottleCount + 1 : petInBattleTottleCount;
            }
            petCount.text = (mgr.petTerritoryList.Count - petInBattleTottleCount) + "/" + mgr.petTerritoryList.Count;
        }

        /// <summary>
        /// Clears every slot's data and visuals, then drops the working map.
        /// </summary>
        private void ResetPetInBattle()
        {
            for(int i = 0; i < petBtnParent.childCount; i++)
            {
                GameObject obj = petBtnParent.GetChild(i).gameObject;
                Common.UICustomDataHolder.Get(obj.transform.Find("bg").gameObject).data = null;
                obj.transform.Find("Icon").GetComponent<UISprite>().spriteName = "None";
                obj.transform.Find("edite").gameObject.SetActive(true);
                obj.transform.Find("bg").GetComponent<UISprite>().spriteName = "PetFrame0";
                SelectPetTerritoryPanel.SetPetStars(false, 0, obj.transform.Find("stars"));
                obj.transform.Find("lv").gameObject.SetActive(false);
                obj.transform.Find("battle").gameObject.SetActive(false);
            }
            currentPetInBattle = null;
        }

        /// <summary>
        /// True only when no slot in the working map is empty.
        /// </summary>
        private bool IsMax()
        {
            foreach(KeyValuePair<int, PetTerritoryInfo> p in currentPetInBattle)
            {
                if(p.Value == null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Drops both the saved and the working selection, so the next SetPet starts with all slots
        /// empty.
        /// </summary>
        public void ClearData()
        {
            petInBattle = null;
            currentPetInBattle = null;
        }

        protected override void OnPreDestroy()
        {
        }
    }
}
