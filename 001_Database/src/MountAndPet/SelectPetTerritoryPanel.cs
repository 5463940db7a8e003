/*
 * Panel for sending pets to exploit a pet territory: the player picks a duration, a level and
 * pets, sees the estimated profit and cost, then confirms. OnUIResLoaded caches widgets and builds
 * the time, level and profit lists once. OpenSelectPanel then records the territory and swaps this
 * panel in for the caller. Pet choices are made in PetTerritoryPanel's EditPetPanel and come back
 * through UpdatePetInBattle, which fills expoitPetList. Changing the time, level or pets reruns
 * the profit display, and changing the time or level also reruns UpdateCost. ClickExpoit sends the
 * request through MAndPManager, and BackToLastPanel then resets the selection.
 */
using Common;
using Goods;
using Locale;
using Network.Messages;
using System;
using System.Collections.Generic;
using UICommon;
using UnityEngine;

namespace MountAndPet
{
    public class SelectPetTerritoryPanel : UIScene
    {
        #region Ui Fields

        static Transform mTran;
        MAndPManager mgr;

        GameObject closeLastPanel;
        // body
        UIGrid timeGrid;
        GameObject timeTmp;
        UIGrid levelGrid;
        GameObject levelTmp;
        UIGrid profitGrid;
        GameObject profitTmp;
        UISprite costIcon;
        UILabel costLabel;
        UILabel petFightLabel;
        UILabel petCountLabel;
        // buttons
        GameObject backBtn;
        GameObject expoitBtn;
        Transform selectPetBtnParent;
        GameObject closeBtn;

        #endregion

        #region Field

        /// <summary>
        /// Profit multiplier read from the territory force table. A value of 0 means no selected
        /// pet has battle value, and CaculateProfit treats it as 1.
        /// </summary>
        float expoitPetFightRate;
        /// <summary>
        /// Selected hours and level, where 0 means nothing is chosen yet. BackToLastPanel does not
        /// reset them, so the last choice carries into the next opening.
        /// </summary>
        int expoitTime ;
        int expoitLevel ;
        uint expoitTerritoryID;
        /// <summary>
        /// Pet IDs currently in slots, rebuilt by UpdatePetInBattle and cleared when the panel
        /// closes.
        /// </summary>
        List<uint> expoitPetList = new List<uint>();

        #endregion

        #region System

        /// <summary>
        /// Runs once when the UI resources load. Each child of pets is a slot whose bg opens the
        /// pet editor, and back and close share one handler. InitExpoitSelect comes last, after
        /// every grid and label it writes to is cached.
        /// </summary>
        protected override void OnUIResLoaded()
        {
            mgr = Singleton<MAndPManager>.Instance;
            mTran = rootTransform;

            timeGrid = mTran.Find("time/grid").GetComponent<UIGrid>();
            timeTmp = mTran.Find("time/tmp").gameObject;

            levelGrid = mTran.Find("level/grid").GetComponent<UIGrid>();
            levelTmp = mTran.Find("level/tmp").gameObject;

            profitGrid = mTran.Find("info/profit/items/grid").GetComponent<UIGrid>();
            profitTmp = mTran.Find("info/profit/itemTmp").gameObject;

            costIcon = mTran.Find("info/cost/icon").GetComponent<UISprite>();
            costLabel = mTran.Find("info/cost/value").GetComponent<UILabel>();

            petFightLabel = mTran.Find("fight/value").GetComponent<UILabel>();
            petCountLabel = mTran.Find("petCount/value").GetComponent<UILabel>();

            backBtn = mTran.Find("backBtn").gameObject;
            UIEventListener.Get(backBtn).onClick += BackToLastPanel;

            expoitBtn = mTran.Find("exploitBtn").gameObject;
            UIEventListener.Get(expoitBtn).onClick += ClickExpoit;

            selectPetBtnParent = mTran.Find("pets");
            for (int i = 0; i < selectPetBtnParent.childCount; i++)
            {
                UIEventListener.Get(selectPetBtnParent.GetChild(i).Find("bg").gameObject).onClick += ClickSelectPet;
            }

            closeBtn = mTran.Find("Static/close").gameObject;
            UIEventListener.Get(closeBtn).onClick += BackToLastPanel;

            InitExpoitSelect();
        }
        /// <summary>
        /// Opens PetTerritoryPanel's pet editor for this panel. The editor component is added on
        /// first use, and later opens also call SetPet. Nothing happens when that panel is not
        /// found.
        /// </summary>
        void ClickSelectPet(GameObject obj)
        {
            PetTerritoryPanel instance = UIManager.Instance.FindUISceneByType<PetTerritoryPanel>();
            if (instance != null)
            {
                if (instance.EditPetPanel == null)
                {
                    instance.EditPetPanel = instance.EditePet.RequireComponent<EditPetPanel>();
                    instance.EditPetPanel.Open(gameObject);
                }
                else
                {
                    instance.EditPetPanel.Open(gameObject);
                    instance.EditPetPanel.SetPet();
                }
            }
        }
        /// <summary>
        /// Checks time, then level, then pets, and prompts for the first one missing. Only a
        /// complete selection is sent, after which the panel closes as if back were pressed.
        /// </summary>
        void ClickExpoit(GameObject obj)
        {
            if (expoitTime == 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt
                                ,TextManager.GetText_S(TextDef.pet_territory_text_timeselect));
                return;
            }
            if (expoitLevel == 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt
                    , TextManager.GetText_S(TextDef.pet_territory_text_lvselect));
                return;
            }
            if (expoitPetList.Count == 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt
                    , TextManager.GetText_S(TextDef.pet_territory_text_select));
                return;
            }

            mgr.RequestTerritoryExploit(expoitTerritoryID, expoitPetList,(uint)expoitTime,(uint)expoitLevel);
            BackToLastPanel(null);
        }
        /// <summary>
        /// Clears the pets and territory, empties every slot, restores the panel given to
        /// OpenSelectPanel and hides itself, so OpenSelectPanel must have run before. The editor
        /// data is cleared, and counts and profit are redrawn for the empty selection.
        /// </summary>
        void BackToLastPanel(GameObject obj)
        {
            expoitPetList.Clear();
            expoitPetFightRate = 0;
            expoitTerritoryID = 0;
            for (int i = 0; i < selectPetBtnParent.childCount; i++)
            {
                selectPetBtnParent.GetChild(i).Find("Icon").GetComponent<UISprite>().spriteName = "None";
                selectPetBtnParent.GetChild(i).Find("bg").GetComponent<UISprite>().spriteName = "PetFrame0";
                SetPetStars(false, 0, selectPetBtnParent.GetChild(i).Find("stars"));
                 selectPetBtnParent.GetChild(i).Find("edite").gameObject.SetActive(true);
                selectPetBtnParent.GetChild(i).Find("battle").gameObject.SetActive(false);
                selectPetBtnParent.GetChild(i).Find("lv").gameObject.SetActive(false);
            }
            petFightLabel.text = "0";
            closeLastPanel.SetActive(true);
            gameObject.SetActive(false);
            PetTerritoryPanel instance = UIManager.Instance.FindUISceneByType<PetTerritoryPanel>();
            if (instance != null && instance.EditPetPanel != null)
            {
                instance.EditPetPanel.ClearData();
            }
            UpdatePetCount();
            UpdateProfit();
        }
        /// <summary>
        /// Stores the territory ID that ClickExpoit will send and the panel to restore on close.
        /// </summary>
        public void OpenSelectPanel(GameObject closePanel,uint territoryID)
        {
            expoitTerritoryID = territoryID;
            gameObject.SetActive(true);
            closeLastPanel = closePanel;
            closePanel.SetActive(false);
        }

        #endregion
        #region add init data

        /// <summary>
        /// InitProfit runs before the time and level lists because selecting their first entries
        /// calls UpdateProfit, which only updates profit rows that already exist. Times come before
        /// levels, so the first UpdateCost returns early and the level selection then fills in the
        /// cost.
        /// </summary>
        void InitExpoitSelect()
        {
            UpdatePetCount();
            UpdateFight(null);
            CaculatePetFight();
            InitProfit();
            InitSelectTime();
            InitExpoitoryLevel();
        }
        /// <summary>
        /// Adds one row per hour value. The value is kept as a string in the row's data holder and
        /// parsed back by ClickTime. The first row is selected at once, so a non-empty list always
        /// has a default time.
        /// </summary>
        void InitSelectTime()
        {
            List<int> timelist = mgr.TimeInfos;

            Transform trans = null;
            for (int i = 0; i < timelist.Count; i++)
            {
                trans = NGUITools.AddChild(timeGrid.gameObject, timeTmp).transform;
                trans.gameObject.SetActive(true);
                trans.GetComponent<UILabel>().text = timelist[i] + TextManager.GetText_S(TextDef.hour);
                trans.name = timelist[i].ToString();

                UICustomDataHolder.Get(trans.gameObject).data = timelist[i].ToString();
                UIEventListener.Get(trans.gameObject).onClick += ClickTime;
                if (i == 0)
                {
                    ClickTime(trans.gameObject);
                }
            }
            timeGrid.repositionNow = true;
        }
        /// <summary>
        /// Same pattern as the time list. The label comes from the manager's level entry, or stays
        /// empty when there is none.
        /// </summary>
        void InitExpoitoryLevel()
        {
            List<int> levelList = mgr.LevelInfos;

            Transform trans = null;
            for (int i = 0; i < levelList.Count; i++)
            {
                trans = NGUITools.AddChild(levelGrid.gameObject, levelTmp).transform;
                trans.gameObject.SetActive(true);
                trans.GetComponent<UILabel>().text = mgr.GetLevel(levelList[i]) == null ?
                    "" : mgr.GetLevel(levelList[i]).text;
                trans.name = levelList[i].ToString();

                UICustomDataHolder.Get(trans.gameObject).data = levelList[i].ToString();
                UIEventListener.Get(trans.gameObject).onClick = ClickLevel;
                if (i == 0)
                {
                    ClickLevel(trans.gameObject);
                }
            }
            levelGrid.repositionNow = true;
        }
        /// <summary>
        /// Shows the coin type and amount for the chosen time and level pair, and does nothing
        /// until both are chosen.
        /// </summary>
        void UpdateCost()
        {
            if (expoitLevel == 0 || expoitTime == 0)
            {
                return;
            }
            Database.Cfgpet_territory_time cpt = mgr.GetTimeAndLevel(expoitTime, expoitLevel);
            costIcon.spriteName = PetTerritoryPanel.GetCoinIcon(cpt.coinUseType);
            costLabel.text = cpt.coinUseCount.ToString();
        }
        /// <summary>
        /// Each reward row is an item ID and base count pair. The ItemInfo kept in the row's data
        /// holder holds the base count, so UpdateProfit can rescale it without compounding earlier
        /// results.
        /// </summary>
        void InitProfit()
        {
            int[][] cfp = mgr.GetTerritotyRewardByLevel();
            Goods.ItemInfo item = null;
            Database.Cfgitem cfgItem = null;

            for (int i = 0; i < cfp.Length; i++)
            {
                item = new Goods.ItemInfo();
                item.m_id = (uint)cfp[i][0];
                item.m_count = (uint)cfp[i][1];

                Transform trans = NGUITools.AddChild(profitGrid.gameObject, profitTmp).transform;
                trans.gameObject.SetActive(true);

                cfgItem = Database.Cfgitem.Get((int)item.m_id);

                UISprite icon = trans.Find("Icon").GetComponent<UISprite>();
                UIResourPath.SetAllIcon(ResourceType.Item, icon, cfgItem.iconPath.ToString());

                UIResourPath.SetQualityBgGrid(trans.Find("QualityBg").GetComponent<UISprite>(), cfgItem.quality);

                trans.Find("Num").GetComponent<UILabel>().text = ("X" + item.m_count);
                UICustomDataHolder.Get(trans.gameObject).data = item;
                UIEventListener.Get(trans.gameObject).onClick = ClickItem;
            }
            profitGrid.repositionNow = true;
        }
        /// <summary>
        /// Rewrites every reward count as the scaled profit of its stored base count. Children
        /// without an ItemInfo are skipped.
        /// </summary>
        void UpdateProfit()
        {
            GameObject trans = null;

            for (int i = 0; i < profitGrid.transform.childCount; i++)
            {
                trans = profitGrid.transform.GetChild(i).gameObject;
                if (trans == null) { continue;}
                ItemInfo item = UICustomDataHolder.Get(trans).data as ItemInfo;
                if (item == null) { continue;}

                trans.transform.Find("Num").GetComponent<UILabel>().text = ("X" + CaculateProfit((int)item.m_count));
            }
        }
        /// <summary>
        /// Keys are slot numbers matching child names under pets, and keys with no matching slot
        /// are skipped. A non-null value fills the slot with icon, stars, quality frame and level,
        /// and adds its pet ID. A null value empties the slot. expoitPetList is rebuilt each call,
        /// and a null dictionary changes nothing.
        /// </summary>
        public void UpdatePetInBattle(Dictionary<int, PetTerritoryInfo> pet, string countStr)
        {
            if (pet == null)
            {
                return;
            }
            Transform trans = null;
            expoitPetList.Clear();
            foreach (var item in pet)
            {
                trans = selectPetBtnParent.Find(item.Key.ToString());
                if (trans == null)
                {
                    continue;
                }

                if (item.Value != null)
                {
                    expoitPetList.Add(item.Value.m_petID);
                    MAPNode info = mgr.GetInfoByID(item.Value.m_petID);
                    UIResourPath.SetAllIcon(ResourceType.Item, trans.Find("Icon").GetComponent<UISprite>(), info.Icon.ToString());
                    SetPetStars(true, info.Star, trans.Find("stars"));
                    trans.Find("bg").GetComponent<UISprite>().spriteName = "PetFrame" + info.Quality;
                    trans.Find("edite").gameObject.SetActive(false);
                    trans.Find("battle").gameObject.SetActive(true);
                    trans.Find("lv").gameObject.SetActive(true);
                    trans.Find("lv/label").GetComponent<UILabel>().text = info.level.ToString();
                }
                else
                {
                    trans.Find("Icon").GetComponent<UISprite>().spriteName = "None";
                    SetPetStars(false, 0, trans.Find("stars"));
                    trans.Find("bg").GetComponent<UISprite>().spriteName = "PetFrame0";
                    trans.Find("battle").gameObject.SetActive(false);
                    trans.Find("lv").gameObject.SetActive(false);
                    trans.Find("edite").gameObject.SetActive(true);
                }
           }
           UpdateFight(pet);
           petCountLabel.text = countStr;
           UpdateProfit();
        }
        /// <summary>
        /// Sums m_petForce of the non-null entries into a ulong. A null dictionary shows 0.
        /// </summary>
        void UpdateFight(Dictionary<int, PetTerritoryInfo> pet)
        {
            ulong fight = 0;
            if (pet != null)
            { 
                foreach (var item in pet)
                {
                    if (item.Value == null)
                    {
                        continue;
                    }
                    fight += item.Value.m_petForce;
                }             
            }
            petFightLabel.text = fight.ToString();
        }
        /// <summary>
        /// Shows free pets over all pets, counting a pet with a nonzero m_territoryID as busy: 5
        /// pets with 2 busy show 3/5. The PetTerritoryPanel, if found, refreshes its own count too.
        /// </summary>
        void UpdatePetCount()
        {
            if (mgr.petTerritoryList == null)
            {
               petCountLabel.text = 0 + "/" + 0;
                return;
            }
            int petCount = mgr.petTerritoryList.Count;
            for(int i = 0 ; i < mgr.petTerritoryList.Count;i++)
            {
                if (mgr.petTerritoryList[i].m_territoryID != 0)
                    petCount -= 1;
            }
            petCountLabel.text = petCount + "/" + mgr.petTerritoryList.Count;
            PetTerritoryPanel tmpPanel = UIManager.Instance.FindUISceneByType<PetTerritoryPanel>();
            if(tmpPanel)
                tmpPanel.UpdatePetCount();
        }        
        /// <summary>
        /// Multiplies the base count by the time-level rate and the pet fight rate, rounds up, and
        /// then multiplies by the hours when a time is set. A missing config, a non-positive fight
        /// rate or a zero product each count as 1. For example, base 10, rate 1.5, fight rate 1.25
        /// and 4 hours give 10 × 1.875 = 18.75, rounded to 19, for a total of 76.
        /// </summary>
        double CaculateProfit(int baseProfit)
        {
            CaculatePetFight();
            float profitModulus = 1;
            Database.Cfgpet_territory_time cpt = mgr.GetTimeAndLevel(expoitTime, expoitLevel);
            if (cpt != null)
            {
                profitModulus *= cpt.rate;
            }
            profitModulus *= (expoitPetFightRate <= 0) ? 1 : expoitPetFightRate;            
            profitModulus = profitModulus == 0 ? 1 : profitModulus;

            if (expoitTime != 0)
            {
                return expoitTime * Math.Ceiling(Convert.ToDouble(baseProfit * profitModulus));
            }
            return Math.Ceiling(Convert.ToDouble(baseProfit * profitModulus));
        }
        /// <summary>
        /// Sums the battle values of the selected pets and finds the first force entry whose id is
        /// at least that sum. It then uses the rate of the entry before it, or 1 when the first
        /// entry matches. With ids 1000, 2000 and 3000, a sum of 1500 gets the rate at 1000, 500
        /// gets 1, and anything above 3000 gets the last rate. No pets gives 0.
        /// </summary>
        void CaculatePetFight()
        {
            int fight = 0;
            MAPNode mapNode = null;
            for (int i = 0; i < expoitPetList.Count; i++)
            {
                mapNode = mgr.GetInfoByID((ushort)expoitPetList[i]);
                if (mapNode != null)
                {
                    fight += mapNode.BattleValue;                    
                }
            }
            if (fight == 0)
            {
                expoitPetFightRate = 0;
                petFightLabel.text = "0";
                return;
            }

            Database.Cfgpet_territory_force[] forces = Database.Cfgpet_territory_force.GetAll();
            expoitPetFightRate = 0f;
            for (int i = 0; i < forces.Length; i++)
            {
                if(forces[i].id >= fight)
                {
                    expoitPetFightRate = i == 0 ? 1 : forces[i-1].rate;
                    break;
                }
            }
            if (expoitPetFightRate == 0)
            { 
                expoitPetFightRate = forces[forces.Length-1].rate;
            }
            petFightLabel.text = fight.ToString();
       }
        /// <summary>
        /// Ignores non-positive values and clicks on the current choice. Otherwise it moves the
        /// select marker to this row and refreshes profit and cost.
        /// </summary>
        void ClickTime(GameObject obj)
        {
            int tmpTime = int.Parse(UICustomDataHolder.Get(obj).data as string);
            if (tmpTime <= 0)
            {
                return;
            }
            if (expoitTime == tmpTime)
            {
                return;
            }
            for (int i = 0; i < timeGrid.transform.childCount; i++)
            {
                timeGrid.GetChild(i).Find("select").gameObject.SetActive(false);
            }
            obj.transform.Find("select").gameObject.SetActive(true);
            expoitTime = tmpTime;
            UpdateProfit();
            UpdateCost();
        }
        /// <summary>
        /// Level counterpart of ClickTime, but only 0 is ignored here.
        /// </summary>
        void ClickLevel(GameObject obj)
        {
            int tmpLevel = int.Parse(UICustomDataHolder.Get(obj).data as string);
             if (tmpLevel == 0)
             {
                 return;
             }
            if (expoitLevel == tmpLevel)
            {
                return;
            }
            for (int i = 0; i < levelGrid.transform.childCount; i++)
            {
                levelGrid.GetChild(i).Find("select").gameObject.SetActive(false);
            }
            obj.transform.Find("select").gameObject.SetActive(true);
            expoitLevel = tmpLevel;
            UpdateProfit();
            UpdateCost();
        }        
        /// <summary>
        /// Shows the tips for the item that InitProfit stored in the clicked row.
        /// </summary>
        void ClickItem(GameObject obj)
        {
            GoodsInfoBase info = UICustomDataHolder.Get(obj).data as GoodsInfoBase;
            if (info != null)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow((int)info.m_id, obj,true);
            }
        }

        #endregion

        protected override void OnPreDestroy()
        {

        }
        /// <summary>
        /// Stars come in tiers of five. The count is lowered by one; the tier is that value divided
        /// by 5, and the number of lit stars is the remainder plus one. For example, seven stars
        /// light two of tier 1, five light five of tier 0, and zero lights one of tier 0. All
        /// children, named 1 upward, are first reset to the background sprite.
        /// </summary>
        public static void SetPetStars(bool isShowStar, int stars, Transform starsParent)
        {
            if (!isShowStar)
            {
                starsParent.gameObject.SetActive(false);
                return;
            }
            starsParent.gameObject.SetActive(true);
            if (stars != 0)
            {
                stars--;
            }
            const string PET_STAR_BUTTON = "SmallStar_";
            const string PET_STAR_BG_BUTTON = "SmallStar_bk";
            UISprite lv;
            for (int i = 0; i < starsParent.childCount; i++)
            {
                lv = starsParent.Find((i + 1).ToString()).GetComponent<UISprite>();
                lv.spriteName = PET_STAR_BG_BUTTON;
                lv.MakePixelPerfect();
            }
            int euqlStar = stars / 5;
            int leftStar = stars % 5 + 1;
            for (int i = 0; i < leftStar; i++)
            {
                lv = starsParent.Find((i + 1).ToString()).GetComponent<UISprite>();
                lv.spriteName = PET_STAR_BUTTON + euqlStar;
                lv.MakePixelPerfect();
            }
        }
    }
}
