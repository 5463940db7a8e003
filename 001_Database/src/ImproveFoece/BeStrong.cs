/*
 * Builds a list of improvement goals from the CfgImprovePower table, with one row for each entry
 * whose feature is open. A coroutine walks the table one entry per frame and dispatches on the
 * entry's Type to a Set* method. That method reads the player's progress from a manager singleton,
 * works out the next target (mostly through ComputeNext) and passes text and a current/total pair
 * to SetPageInfo. SetPageInfo clones a hidden template row the first time an ID is seen and
 * afterwards only refreshes that row, so UpdateAll can rerun the table without duplicating rows.
 * loadNum is the cursor shared between runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Goods;
using Database;
using MountAndPet;
using Fashion;
using Closet.Model;
using PelnoTra;
using Common;

namespace ImproveFoece
{
    public class BeStrong : MonoBehaviour
    {
        /// <summary>
        /// Values match CfgImprovePower.Type. There is no 7, so an entry with that Type matches no
        /// case and adds no row.
        /// </summary>
        private enum BeStrongType
        {
            None = 0,
            Level = 1,                      //”Ô—‘Ã·…
            EquipRefine = 2,                //◊∞± Ù≤ŒºÏ
            Wing = 3,                       //≥ÁÕÏ        
            SuperWeapon = 4,                //…Ò∆˜
            Armory = 5,                     //±¶ ØŒ‰◊∞
            FashionableDress = 6,           //ª√¡È±‰…  
            PetImprove = 8,                 //—¯ ±÷˜ÃÂ
            PetTransform = 9,               //—¯ ±÷˜µ©…˙
            Goddess = 10,                   //…˘ ◊ª£–—
        }
        /// <summary>
        /// Index of the next table entry to process. It is kept across enable cycles, so a
        /// re-enabled panel resumes instead of restarting, and only UpdateAll resets it.
        /// </summary>
        private int loadNum = 0;
        /// <summary>
        /// Rows already created, keyed by CfgImprovePower ID, so later passes update them in place.
        /// </summary>
        private Dictionary<int, Transform> addClone = new Dictionary<int, Transform>();
        /// <summary>
        /// Count of rows created so far, which sets the vertical slot of each new row.
        /// </summary>
        private int index = 0;
        private GameObject parent;
        private GameObject clone;
        private UISprite iconSpr;
        private UILabel nameLab;
        private UILabel descLab;
        private UILabel progressLab;
        private UIProgressBar proGressSpr;
        void Awake()
        {
            // The template row is parked at GameUtil.Impossible_3DPosition and disabled. Its child
            // widgets are cached because SetPageInfo fills them before cloning.
            parent = this.transform.FindChild("List/Grid").gameObject;
            Transform tf = this.transform.FindChild("Clone");
            tf.position = GameUtil.Impossible_3DPosition;
            clone = tf.gameObject;
            clone.SetActive(false);
            iconSpr = tf.FindChild("Icon").GetComponent<UISprite>();
            nameLab = tf.FindChild("Name").GetComponent<UILabel>();
            descLab = tf.FindChild("Prompt").GetComponent<UILabel>();
            progressLab = tf.FindChild("Bar/Label").GetComponent<UILabel>();
            proGressSpr = tf.FindChild("Bar").GetComponent<UIProgressBar>();
        }
        void OnEnable()
        {
            // Starts from the current loadNum, so a second enable handles only entries not yet
            // processed.
            StartCoroutine(UpdatePageInfo());
        }
        public void UpdateAll()
        {
            // Resetting the cursor makes the coroutine revisit every entry, and rows already built
            // are refreshed rather than added again. If the object is inactive, nothing runs now.
            loadNum = 0;
            if (this.gameObject.activeInHierarchy)
                StartCoroutine(UpdatePageInfo());
        }
        IEnumerator UpdatePageInfo()
        {
            CfgImprovePower[] list = CfgImprovePower.GetAll();
            while (loadNum < list.Length)
            {
                CfgImprovePower dbInfo = list[loadNum];
                // Relation_UI[0] == 5 bypasses the menu check: the row is shown only when at least
                // one MAPNode in MAPetList has IsLight set, and a null list counts as none.
                if (dbInfo.Relation_UI[0] == 5)
                {
                    bool isHave = false;
                    List<MAPNode> MAPetList = Singleton<MAndPManager>.Instance.MAPetList;
                    if (MAPetList != null)
                    {
                        isHave = MAPetList.Find(node => node.IsLight) != null;
                    }
                    if (!isHave)
                    {
                        ++loadNum;
                        continue;
                    }
                }
                else if (dbInfo == null || !MainMenuPanel.IsMenuActive((TMenuType)(dbInfo.Relation_UI[0])))
                {
                    ++loadNum;
                    continue;
                }
                // Entries that reach here passed their gate. Wing, PetImprove and PetTransform
                // also need their own menu (Wing or Mount) to be active. A Type outside the enum
                // adds no row but still costs a frame.
                switch ((BeStrongType)dbInfo.Type)
                {
                    case BeStrongType.Level:
                        SetLevel(dbInfo);
                        break;
                    case BeStrongType.EquipRefine:
                        SetEquipRefine(dbInfo);
                        break;
                    case BeStrongType.Wing:
                        if (MainMenuPanel.IsMenuActive(TMenuType.Wing))
                            SetWing(dbInfo);
                        break;
                    case BeStrongType.SuperWeapon:
                        SetSuperWeapon(dbInfo);
                        break;
                    case BeStrongType.Armory:
                        SetGem(dbInfo);
                        break;
                    case BeStrongType.FashionableDress:
                        SetFasionableDresss(dbInfo);
                        break;
                    case BeStrongType.PetImprove:
                        if (MainMenuPanel.IsMenuActive(TMenuType.Mount))
                            SetPetStar(dbInfo);
                        break;
                    case BeStrongType.PetTransform:
                        if (MainMenuPanel.IsMenuActive(TMenuType.Mount))
                            SetPetTransform(dbInfo);
                        break;
                    case BeStrongType.Goddess:
                        SetGoddss(dbInfo);
                        break;
                }
                // Waiting one frame per processed entry spreads row creation over frames. Skipped
                // entries advance without waiting.
                yield return new WaitForEndOfFrame();
                ++loadNum;
            }
            // Reposition runs once, after the last entry, so the grid is laid out with all rows
            // present.
            UIGrid uiGrid = this.gameObject.GetComponentInChildren<UIGrid>();
            if (uiGrid != null)
            {
                uiGrid.Reposition();
            }
        }

        /// <summary>
        /// The bar value is curPro / allPro as floats; for example, 3 of 8 gives 0.375.
        /// </summary>
        private void SetPageInfo(CfgImprovePower dbInfo, string desc, int curPro, int allPro)
        {
            Transform tf = null;
            // A row that already exists only gets its prompt, bar label and bar value refreshed.
            // Name and icon stay as first set.
            if (addClone.TryGetValue(dbInfo.ID, out tf))
            {
                tf.FindChild("Prompt").GetComponent<UILabel>().text = desc;
                tf.FindChild("Bar/Label").GetComponent<UILabel>().text = (curPro + "/" + allPro);
                tf.FindChild("Bar").GetComponent<UIProgressBar>().value = (float)curPro / (float)allPro;
                return;
            }
            // Template widgets are written first because AddChild copies the template, so the new
            // row starts with this text, bar and icon.
            nameLab.text = dbInfo.name;
            descLab.text = desc;
            progressLab.text = curPro + "/" + allPro;
            proGressSpr.value = (float)curPro / (float)allPro;
            UIResourPath.SetAllIcon(ResourceType.Item, iconSpr, dbInfo.icon.ToString());

            GameObject go = NGUITools.AddChild(parent, clone);
            if (go != null)
            {
                go.SetActive(true);
                tf = go.transform;
                addClone[dbInfo.ID] = tf;
                // Rows stack downward 120 units apart in creation order, before the grid
                // repositions them at the end of the coroutine.
                tf.localPosition = new Vector3(0, -120 * index, 0);
                UIEventListener.Get(tf.FindChild("Btn").gameObject).onClick = (GameObject _go) =>
                {
                    // Opens the panel for Relation_UI[0] with Relation_UI[1] as its argument.
                    // dbInfo is captured separately for each row.
                    ImproveForcePanel.OpenOtherPanel((TMenuType)(dbInfo.Relation_UI[0]), dbInfo.Relation_UI[1]);
                };
                index++;
            }
        }

        #region ƒ⁄¿ý º˝◊‘∂Ø”–Ω‚
        #region –¬»À”≤æÕ¡¨∏˙×∞± Ù≤ŒºÏ(µ⁄“ª∏ˆΩ‚æˆ)
        /// <summary>
        /// Steps a target level up from the lowest refine level by allParameter[1], within
        /// allParameter[0]..[2], until fewer than 8 entries are at or above it or the cap is
        /// reached. It shows that level and the count meeting it out of 8.
        /// </summary>
        private void SetEquipRefine(CfgImprovePower dbInfo)
        {
            int needLevel = dbInfo.allParameter[0];
            int improLv = dbInfo.allParameter[0];
            int curNum = 0;
            int allNum = 8;
            List<Network.Messages.EquipRefineLevel> equipRefines = Singleton<EquipRefiningManager>.Instance.equipRefines;
            if (equipRefines != null && equipRefines.Count > 0)
            {
                // The ascending sort puts the lowest level first. It reorders the manager's own
                // list.
                equipRefines.Sort((a, b) => { return a.m_level > b.m_level ? 1 : -1; });
                improLv = equipRefines[0].m_level;
                improLv = Mathf.Clamp(improLv, dbInfo.allParameter[0], dbInfo.allParameter[2]);
                bool isAllFinish = false;
                while (!isAllFinish)
                {
                    List<Network.Messages.EquipRefineLevel> tmpList = equipRefines.FindAll(item => item.m_level >= improLv);
                    // Example with parameters 10/10/50, all eight at 20 or more and five at 30 or
                    // more: the pass at 20 counts 8 and continues, and the pass at 30 counts 5 and
                    // stops, showing 30 with 5/8.
                    isAllFinish = tmpList.Count < allNum;
                    curNum = tmpList.Count;
                    needLevel = improLv;
                    // At the cap the loop ends even when all 8 qualify, showing the cap with 8/8.
                    if (improLv >= dbInfo.allParameter[2])
                        isAllFinish = true;
                    improLv = improLv + dbInfo.allParameter[1];
                    improLv = Mathf.Clamp(improLv, dbInfo.allParameter[0], dbInfo.allParameter[2]);
                }
            }
            // With no refine data, the description shows allParameter[0] and the bar shows 0/8.
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, needLevel), curNum, allNum);
        }
        #endregion

        #region ◊∞±∏¥±ÊÃÂ“˛≤ŒºÏ(µ⁄Ø¡∏ˆΩ‚æˆ)
        /// <summary>
        /// Uses the same stepping as SetEquipRefine with a target of 3 entries, but the count in
        /// each pass uses the level left by the previous pass, so the first two passes both test
        /// allParameter[0].
        /// </summary>
        private void SetEquipCompound(CfgImprovePower dbInfo)
        {
            int improLv = dbInfo.allParameter[0];
            int nextLv = dbInfo.allParameter[0];
            int curNum = 0;
            int allNum = 3;
            List<Network.Messages.EquipRefineLevel> equipRefines = Singleton<EquipRefiningManager>.Instance.equipRefines;
            if (equipRefines != null && equipRefines.Count > 0)
            {
                nextLv = dbInfo.allParameter[0];
                nextLv = Mathf.Clamp(nextLv, dbInfo.allParameter[0], dbInfo.allParameter[2]);
                bool isAllFinish = false;
                while (!isAllFinish)
                {
                    curNum = equipRefines.FindAll(a => a.m_level >= improLv).Count;
                    isAllFinish = curNum < 3;
                    improLv = nextLv;
                    if (nextLv >= dbInfo.allParameter[2])
                        isAllFinish = true;
                    nextLv += dbInfo.allParameter[1];
                    nextLv = Mathf.Clamp(nextLv, dbInfo.allParameter[0], dbInfo.allParameter[2]);
                }
            }
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, improLv), curNum, allNum);
        }
        #endregion
        #region ≥ÁÕÏ Ù≤ŒºÏ(µ⁄»˝∏ˆΩ‚æˆ)
        private void SetWing(CfgImprovePower dbInfo)
        {
            RolePropertyComponent baseProps = LPersistentData.props;
            // Reads the closet level from base props and falls back to 1 when no props exist. A
            // level with no Cfgwing row produces no list row.
            int wingLv = baseProps == null ? 1 : baseProps.GetBaseProp<int>(RolebaseAttribute.PriProp_ClosetLevel);
            int startLv = dbInfo.allParameter[0];
            int interval = dbInfo.allParameter[1];
            int targetLv = dbInfo.allParameter[2];
            int nextValue = dbInfo.allParameter[0];
            int allNum = wingLv;
            Cfgwing cfg = Cfgwing.Get(wingLv);
            if (cfg == null)
                return;
            // Example: closet level 27 with non-negative exp gives wingLv 26, showLv 26 / 12 = 2,
            // showStar 26 % 12 + 1 = 3 and bar 2/12. With negative exp, showLv uses 25 (still 2)
            // and the star shows 12.
            wingLv = wingLv - 1;
            allNum = wingLv;
            ComputeNext(ref nextValue, allNum, startLv, interval, targetLv);
            int curLv = cfg.exp < 0 ? wingLv - 1 : wingLv;
            int showLv = curLv / 12;
            int showStar = (cfg.exp < 0 ? 12 : (wingLv % 12 + 1));

            SetPageInfo(dbInfo, string.Format(dbInfo.Description, showLv, showStar), (allNum % 12), 12);
        }
        #endregion
        #region ±¶ ØŒ‰◊∞( ÆŒÂΩ‚æˆ)
        private void SetGem(CfgImprovePower dbInfo)
        {
            int startLv = dbInfo.allParameter[0];
            int interval = dbInfo.allParameter[1];
            int targetLv = dbInfo.allParameter[2];
            int nextValue = dbInfo.allParameter[0];
            // The sum of inlaid gem levels goes through ComputeNext to get the next milestone,
            // which appears in the text and as the bar total. Parameters 10/10/100 with total 37
            // give target 40 and bar 37/40.
            int allNum = Singleton<InlayGemManager>.Instance.TotalLevel;
            ComputeNext(ref nextValue, allNum, startLv, interval, targetLv);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, nextValue), allNum, nextValue);
        }
        #endregion
        #region ªÒµ√◊®œÓªª∑˛ ˝¡ø∑Ω∑®(µ⁄¡˘∏ˆΩ‚æˆ)
        private void SetFasionableDresss(CfgImprovePower dbInfo)
        {
            List<Network.Messages.FashionInfo> list = Singleton<FashionManager>.Instance.FashionList;
            int startLv = dbInfo.allParameter[0];
            int interval = dbInfo.allParameter[1];
            int targetLv = dbInfo.allParameter[2];
            int nextValue = dbInfo.allParameter[0];
            int allNum = 0;
            // The owned fashion count from ClosetManager drives the milestone, the same way as in
            // SetGem.
            allNum = ClosetManager.GetInterface().GetMyFashionCount();
            ComputeNext(ref nextValue, allNum, startLv, interval, targetLv);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, nextValue), allNum, nextValue);
        }
        #endregion
        #region ª√ ﬁº˚œÈ ˝¡ø(µ⁄ŒÂΩ‚æˆ)
        /// <summary>
        /// Walks quality values from allParameter[0] in steps of allParameter[1] and stops at the
        /// first value that no pet has exactly, or at allParameter[2]. With no pets the bar shows
        /// allParameter[0] out of itself.
        /// </summary>
        private void SetPetGain(CfgImprovePower dbInfo)
        {
            List<MAPNode> MAPetList = Singleton<MAndPManager>.Instance.MAPetList;
            int startLv = dbInfo.allParameter[0];
            int interval = dbInfo.allParameter[1];
            int targetLv = dbInfo.allParameter[2];
            int curNum = 0;
            int nextValue = dbInfo.allParameter[0];
            curNum += startLv;
            if (MAPetList != null && MAPetList.Count > 0)
            {
                MAPetList.Sort((a, b) => { return a.Quality > b.Quality ? 1 : -1; });
                bool isAllFinish = false;
                while (!isAllFinish)
                {
                    curNum = nextValue;
                    // Example with parameters 1/1/5 and pet qualities 1, 2 and 4: the passes at 1
                    // and 2 continue, the pass at 3 stops, and it shows target 4 with bar 3/4.
                    isAllFinish = MAPetList.Find(item => item.Quality == curNum) == null;
                    ComputeNext(ref nextValue, curNum, startLv, interval, targetLv);
                    if (curNum == dbInfo.allParameter[2])
                        isAllFinish = true;
                }
            }
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, nextValue), curNum, nextValue);
        }
        #endregion
        #region —¯ ±÷˜ÃÂ(µ⁄¡˘∏ˆΩ‚æˆ)
        /// <summary>
        /// Takes the highest Star among lit pets. The target is that value plus allParameter[1],
        /// capped at allParameter[2], and the target's colour band fills the description's first
        /// argument.
        /// </summary>
        private void SetPetStar(CfgImprovePower dbInfo)
        {
            int startLv = dbInfo.allParameter[0];
            int interval = dbInfo.allParameter[1];
            int targetLv = dbInfo.allParameter[2];
            int nextValue = dbInfo.allParameter[0];
            int curNum = startLv;
            string str = "";
            int showStarNum = 0;
            List<MAPNode> MAPetList = Singleton<MAndPManager>.Instance.MAPetList;
            if (MAPetList != null)
            {
                List<MAPNode> tmp = MAPetList.FindAll((item) => { return item.IsLight; });
                if (tmp.Count > 0)
                {
                    // The descending sort puts the highest Star first.
                    tmp.Sort((a, b) => { return b.Star.CompareTo(a.Star); });
                    curNum = tmp[0].Star;
                    nextValue = curNum + interval;
                    nextValue = nextValue >= targetLv ? targetLv : nextValue;
                    str = GetColorLabel(nextValue);
                    // Stars are shown five per colour band, with five stars once targetLv is
                    // reached. Example: target 13 gives 3 stars, target 10 a full band of 5.
                    showStarNum = curNum == targetLv ? 5 : ((nextValue - 1) % 5 + 1);
                }
            }
            // With no lit pets, the colour text stays empty, the star count stays 0 and the bar
            // shows allParameter[0] out of itself.
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, str, showStarNum), curNum, nextValue);
        }
        /// <summary>
        /// Maps a star count to a localized colour name in bands of five: 1-5, 6-10, 11-15, 16-20
        /// and 21-25. Anything outside 1-25 gives an empty string.
        /// </summary>
        private string GetColorLabel(int star)
        {
            string _colorLabel = "";
            if (star > 0 && star <= 5) _colorLabel = Locale.TextManager.GetText_S(Locale.TextDef.color_yellow);
            else if (star > 5 && star <= 10) _colorLabel = Locale.TextManager.GetText_S(Locale.TextDef.color_green);
            else if (star > 10 && star <= 15) _colorLabel = Locale.TextManager.GetText_S(Locale.TextDef.color_blue);
            else if (star > 15 && star <= 20) _colorLabel = Locale.TextManager.GetText_S(Locale.TextDef.bussy_quality_red);
            else if (star > 20 && star <= 25) _colorLabel = Locale.TextManager.GetText_S(Locale.TextDef.bussy_quality_purple);
            return _colorLabel;
        }

        #endregion
        #region —¯ ±÷˜ÃÂµ©…˙(µ⁄ÀƒÂΩ‚æˆ)
        /// <summary>
        /// The highest reBorn across all pets in MAPetList, not only lit ones, sets the bar and the
        /// next target. The sort reorders the manager's list.
        /// </summary>
        private void SetPetTransform(CfgImprovePower dbInfo)
        {
            int startLv = dbInfo.allParameter[0];
            int interval = dbInfo.allParameter[1];
            int targetLv = dbInfo.allParameter[2];
            int nextValue = dbInfo.allParameter[0];
            int curNum = startLv;
            MAPNode curNode = Singleton<MAndPManager>.Instance.CurBattleInfo;
            List<MAPNode> MAPetList = Singleton<MAndPManager>.Instance.MAPetList;
            if (MAPetList != null && MAPetList.Count > 0)
            {
                MAPetList.Sort((a, b) => { return b.reBorn.CompareTo(a.reBorn); });
                curNum = MAPetList[0].reBorn;
                ComputeNext(ref nextValue, curNum, startLv, interval, targetLv);
            }
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, nextValue), curNum, nextValue);
        }
        #endregion
        #region ª√ ÁÕÏº˚(µ⁄ŒÂΩ‚æˆ)
        /// <summary>
        /// Sums m_level over wake entries whose m_activeProgress equals exactly 10000. With no
        /// entries, the bar shows 0 over allParameter[0].
        /// </summary>
        private void SetGoddss(CfgImprovePower dbInfo)
        {
            List<Network.Messages.WakeInfo> list = Singleton<TransformManager>.Instance.listWakeInfo;
            int startLv = dbInfo.allParameter[0];
            int interval = dbInfo.allParameter[1];
            int targetLv = dbInfo.allParameter[2];
            int nextValue = dbInfo.allParameter[0];
            int curNum = 0;
            if (list != null && list.Count > 0)
            {
                list.ForEach(a =>
                {
                    if (a.m_activeProgress == 10000)
                        curNum += a.m_level;
                });
                ComputeNext(ref nextValue, curNum, startLv, interval, targetLv);
            }
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, nextValue), curNum, nextValue);
        }
        #endregion
        #region ªÒµ√◊‘º∫µ»º∂µƒ≤ŒºÏ(µ⁄ŒÂΩ‚æˆ)
        /// <summary>
        /// Uses the local player's level, or 0 when no scene is active, in which case ComputeNext
        /// returns allParameter[0].
        /// </summary>
        private void SetLevel(CfgImprovePower dbInfo)
        {
            int startLv = dbInfo.allParameter[0];
            int interval = dbInfo.allParameter[1];
            int targetLv = dbInfo.allParameter[2];
            int nextValue = dbInfo.allParameter[0];
            int curNum = 0;
            if (WorldState.activeScene != null)
                curNum = WorldState.activeScene.GetLocalPlayer().props.GetBaseProp<int>(RolebaseAttribute.Level);
            ComputeNext(ref nextValue, curNum, startLv, interval, targetLv);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, nextValue), curNum, nextValue);
        }
        #endregion
        #region …Ò∆˜ Ù≤ŒºÏ(µ⁄¡˘∏ˆΩ‚æˆ)
        /// <summary>
        /// Uses the same stepping as SetEquipRefine over weapons with a target of 4, after dropping
        /// weapons whose Cfgshenqi row has id 5 or 6. Weapons with no Cfgshenqi row at their level
        /// are kept.
        /// </summary>
        private void SetSuperWeapon(CfgImprovePower dbInfo)
        {
            int needLevel = dbInfo.allParameter[0];
            int improLv = dbInfo.allParameter[0];
            int curNum = 0;
            int allNum = 4;
            Dictionary<int, WeaponImproveManager.WeaponInfo> weaponInfo = Singleton<WeaponImproveManager>.Instance.m_weaponInfo;
            if (weaponInfo != null && weaponInfo.Count > 0)
            {
                // Works on a new list of the dictionary values, so removing and sorting leave
                // m_weaponInfo itself unchanged.
                List<WeaponImproveManager.WeaponInfo> tmpWeapons = new List<WeaponImproveManager.WeaponInfo>(weaponInfo.Values);
                tmpWeapons.RemoveAll(a =>
                {
                    Cfgshenqi shenqi = Cfgshenqi.GetByIdAndLevel(a.id, a.weaponLv);
                    if (shenqi == null) return false;
                    return shenqi.id == 5 || shenqi.id == 6;
                });
                tmpWeapons.Sort((a, b) => { return a.weaponLv > b.weaponLv ? 1 : -1; });
                improLv = tmpWeapons[0].weaponLv;
                improLv = Mathf.Clamp(improLv, dbInfo.allParameter[0], dbInfo.allParameter[2]);
                bool isAllFinish = false;
                while (!isAllFinish)
                {
                    List<WeaponImproveManager.WeaponInfo> result = tmpWeapons.FindAll(item => item.weaponLv >= improLv);
                    isAllFinish = result.Count < allNum;
                    curNum = result.Count;
                    needLevel = improLv;
                    if (improLv >= dbInfo.allParameter[2])
                        isAllFinish = true;
                    improLv = improLv + dbInfo.allParameter[1];
                    improLv = Mathf.Clamp(improLv, dbInfo.allParameter[0], dbInfo.allParameter[2]);
                }
            }
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, needLevel), curNum, allNum);
        }
        #endregion
        #region ◊∞±∏µ»º∂(ŒÂ∏ˆΩ‚æˆ)
        /// <summary>
        /// Counts equipped items whose Cfgequipment EquipLevel reaches the threshold from
        /// GetMaxParameter for the player level, out of the container's opened slots. Items without
        /// a Cfgequipment row don't count, and no row is added when the container or its goods are
        /// missing.
        /// </summary>
        private void SetEquipLv(CfgImprovePower dbInfo)
        {
            BackpackInfo info = Singleton<BackpackInfoManager>.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Dress);
            if (info == null || info.m_goodsOfUid == null)
                return;
            int allNum = info.m_openedCount;
            int curNum = 0;
            int needNum = dbInfo.GetMaxParameter(ItemCheck.GetLevel);
            foreach (var item in info.m_goodsOfUid.Values)
            {
                Cfgequipment dbInfo2 = Cfgequipment.GetFromDict((int)item.m_id);
                if (dbInfo2 != null && dbInfo2.EquipLevel >= needNum)
                    curNum++;
            }
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, needNum), curNum, allNum);
        }
        #endregion
        #region ◊∞±∏∆∑÷ 
        /// <summary>
        /// Finds the highest m_quality among equipped EquipInfo items and how many share it, then
        /// lets SetIsAllFinish choose the target. The description gets that quality's RGB colour
        /// and name.
        /// </summary>
        private void SetEquipQuality(CfgImprovePower dbInfo)
        {
            BackpackInfo info = Singleton<BackpackInfoManager>.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Dress);
            if (info == null || info.m_goodsOfUid == null)
                return;
            int allNum = info.m_openedCount;
            int curValue = 0;
            int haveCount = 0;
            foreach (var item in info.m_goodsOfUid.Values)
            {
                EquipInfo equipInfo = item as EquipInfo;
                if (equipInfo != null)
                {
                    SetHaveInfo(ref haveCount, ref curValue, equipInfo.m_quality);
                }
            }
            SetIsAllFinish(ref haveCount, ref curValue, allNum, dbInfo);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, new object[] { GoodsValue.GetRGBColor(curValue), GoodsValue.GetQualityColorName(curValue) }), haveCount, allNum);
        }
        #endregion
        #region ◊∞±∏æ´¡¶
        private void SetTransformLv(CfgImprovePower dbInfo)
        {
        }
        #endregion
        #region —¯ ±÷˜ÃÂ∆∑÷ 
        /// <summary>
        /// Treats the battle pet as the only item: with one, the bar is 1 of 1 at its Quality.
        /// Without one, it is 0 of 1 at quality 0, which SetIsAllFinish replaces with the start
        /// parameter when that is above 0.
        /// </summary>
        private void SetPetQuality(CfgImprovePower dbInfo)
        {
            int curValue = 0;
            int haveCount = 0;
            int allNum = 1;
            MAPNode item = Singleton<MAndPManager>.Instance.CurBattleInfo;
            if (item != null)
            {
                curValue = item.Quality;
                haveCount = 1;
            }
            SetIsAllFinish(ref haveCount, ref curValue, allNum, dbInfo);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, new object[] { GoodsValue.GetRGBColor(curValue), GoodsValue.GetQualityColorName(curValue) }), haveCount, allNum);
        }
        #endregion
        #region —¯ ±÷˜ÃÂ∞Ω≈‰ ˝¡ø
        /// <summary>
        /// The bar is the battle pet's Star over MaxStarLevel, or 0 without a battle pet.
        /// </summary>
        private void SetPetImprove(CfgImprovePower dbInfo)
        {
            int curValue = 0;
            int maxValue = Singleton<MAndPManager>.Instance.MaxStarLevel;
            MAPNode curNode = Singleton<MAndPManager>.Instance.CurBattleInfo;
            if (curNode != null)
            {
                curValue = curNode.Star;
                int minValue = dbInfo.GetMinParameter(curValue);
            }
            // Example: maxValue 25 gives GetQualityName(25 / 11 = 2) followed by (25 % 11) / 2 =
            // 1.
            string str = string.Format("{0}{1}", GoodsValue.GetQualityName(maxValue / 11), (maxValue % 11) / 2);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, str), curValue, maxValue);
        }
        #endregion
        #region …Ò∆˜º∂º∂
        /// <summary>
        /// Starting curValue at 1 means only weapons at level 1 or higher are counted. The result
        /// is the top weaponLv and how many weapons share it, out of
        /// WeaponImproveManager.weaponCount.
        /// </summary>
        private void SetSuperWeaponLv(CfgImprovePower dbInfo)
        {
            int curValue = 1;
            int haveCount = 0;
            int allNum = WeaponImproveManager.weaponCount;
            Dictionary<int, WeaponImproveManager.WeaponInfo> weaponInfo = Singleton<WeaponImproveManager>.Instance.m_weaponInfo;
            if (weaponInfo != null)
            {
                foreach (var item in weaponInfo.Values)
                {
                    if (item != null)
                    {
                        SetHaveInfo(ref haveCount, ref curValue, item.weaponLv);
                    }
                }
            }
            SetIsAllFinish(ref haveCount, ref curValue, allNum, dbInfo);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, curValue), haveCount, allNum);
        }
        #endregion
        #region …Ò∆˜Ã·…˝µ»º∂
        /// <summary>
        /// Works the same as SetSuperWeaponLv but reads skillLv instead of weaponLv.
        /// </summary>
        private void SetSuperWeaponSkillLv(CfgImprovePower dbInfo)
        {
            int curValue = 1;
            int haveCount = 0;
            int allNum = WeaponImproveManager.weaponCount;
            Dictionary<int, WeaponImproveManager.WeaponInfo> weaponInfo = Singleton<WeaponImproveManager>.Instance.m_weaponInfo;
            if (weaponInfo != null)
            {
                foreach (var item in weaponInfo.Values)
                {
                    if (item != null)
                    {
                        SetHaveInfo(ref haveCount, ref curValue, item.skillLv);

                    }
                }
            }
            SetIsAllFinish(ref haveCount, ref curValue, allNum, dbInfo);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, curValue), haveCount, allNum);
        }
        #endregion
        #endregion
        /// <summary>
        /// Tracks the highest value seen and how many items share it. Example: 3, 5, 5, 2 gives
        /// curValue 5 and haveCount 2.
        /// </summary>
        private void SetHaveInfo(ref int haveCount, ref int curValue, int nextValue)
        {
            // Values below curValue change nothing, so the starting curValue acts as a floor.
            if (nextValue > curValue)
            {
                curValue = nextValue;
                haveCount = 1;
            }
            else if (nextValue == curValue)
                haveCount++;
        }
        /// <summary>
        /// Chooses the target shown after counting. Below the start parameter, the target becomes
        /// the start parameter with 0 reached. When the count fills every slot, a nonzero
        /// GetMinParameter result that differs from the value becomes the new target and the count
        /// restarts at 0.
        /// </summary>
        private void SetIsAllFinish(ref int cur, ref int value, int all, CfgImprovePower dbInfo)
        {
            int startValue = dbInfo.GetStartParameter();
            if (value < startValue)
            {
                cur = 0;
                value = startValue;
                return;
            }
            if (cur >= all)
            {
                int minValue = dbInfo.GetMinParameter(value);
                if (minValue != 0 && minValue != value)
                {
                    cur = 0;
                    value = minValue;
                }
            }
        }
        /// <summary>
        /// Returns the first milestone strictly above curValue on the grid startValue + k *
        /// interval, capped at maxValue and never below startValue.
        /// </summary>
        private void ComputeNext(ref int nextValue, int curValue, int startValue, int interval, int maxValue)
        {
            int tmp = curValue - startValue;
            // A current value below the start maps to -interval, so the formula yields startValue.
            tmp = tmp >= 0 ? tmp : -interval;
            // tmp / interval is already integer division. Example with start 10, interval 5,
            // current 23: 13 / 5 = 2 and 2 * 5 + 5 + 10 = 25. Current 40 with max 40 gives 45,
            // which is capped to 40.
            nextValue = Mathf.FloorToInt(tmp / interval) * interval + interval + startValue;
            nextValue = nextValue > maxValue ? maxValue : nextValue;
            nextValue = Mathf.Clamp(nextValue, startValue, maxValue);
        }
    }
}
