/*
 * Sets up a territory raid: the defender's pets and total force on one side, the player's chosen
 * pets and force on the other, and the vigor available for attacking. Open stores the
 * find-territory ack and swaps visibility with the panel it came from. The self slots open the
 * shared pet editor, whose choices arrive through UpdatePetInBattle and fill robPetList. ClickRob
 * checks that pets are chosen and that vigor covers the configured cost, then plays a scale tween;
 * the tween's finish callback sends the plunder request. Back and Back2 clear the raid state and
 * the defender slots, and Back also shows the previous panel again.
 */
using UnityEngine;
using UICommon;
using Daily;
using Goods;
using Database;
using Locale;
using Network;
using Network.Messages;
using System.Collections.Generic;
using Common;

namespace MountAndPet
{
    public class PetTerritoryRobPanel : UIScene
    {
        private static Transform mTran;
        private MAndPManager mgr;
        private PetTerritoryPanel ptp;
        private GameObject closeLast;// object to hide and set active when back
        private List<uint> robPetList = new List<uint>(); // list of pets to be in battle

        private GameObject attkBtn;
        private GameObject backBtn;

        private UILabel energyLabel;
        private UILabel selfFightLabel;
        private Transform selfPetBtns;
        private UILabel otherFightLabel;
        private Transform otherPetBtns;
        private TweenScale labelTween;

        /// <summary>
        /// robInfo supplies the target role and territory for the plunder request, and m_listInfo
        /// is the defender's pet list taken from it.
        /// </summary>
        private GS2U_FindTerritory_Ack robInfo;
        private List<PetTerritoryInfo> m_listInfo;

        /// <summary>
        /// The vigor last passed to UpdateEnergy; it stays 0 until that method runs.
        /// </summary>
        private uint energy;

        protected override void OnUIResLoaded()
        {
            mgr = Singleton<MAndPManager>.Instance;
            mTran = rootTransform;
            attkBtn = mTran.Find("attackBtn").gameObject;
            UIEventListener.Get(attkBtn).onClick += ClickRob;
            backBtn = mTran.Find("backBtn").gameObject;
            UIEventListener.Get(backBtn).onClick += Back;
            UIEventListener.Get(mTran.Find("Static/close").gameObject).onClick += Back;

            energyLabel = mTran.Find("energyCount/value").GetComponent<UILabel>();
            mTran.Find("energyCount/label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.pet_territory_title_movepower);
            selfFightLabel = mTran.Find("attackFight/value").GetComponent<UILabel>();
            selfPetBtns = mTran.Find("attack");
            otherFightLabel = mTran.Find("defenceFight/value").GetComponent<UILabel>();
            otherPetBtns = mTran.Find("defence");

            mgr.RequestTerritoryVigor();
            labelTween = mTran.Find("beginTips").GetComponent<TweenScale>();
            // The beginTips tween's finish event calls LabelTweenFinished, which is where the
            // plunder request goes out.
            labelTween.onFinished.Add(new EventDelegate(LabelTweenFinished));
            Init();
        }

        public void Open(GameObject closeObj, GS2U_FindTerritory_Ack msg)
        {
            // m_listInfo is taken from the ack only when msg is not null; otherwise the previous
            // list stays. The given object is hidden and remembered so that Back can show it
            // again.
            robInfo = msg;
            if(robInfo != null)
            {
                m_listInfo = msg.m_listInfo;
            }
            closeLast = closeObj;
            closeLast.SetActive(false);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Clears the chosen pets and target, blanks every defender slot and clears the shared pet
        /// editor's data if it exists, then shows the previous panel and hides this one. The self
        /// slots and fight labels are not reset here.
        /// </summary>
        private void Back(GameObject obj)
        {
            robPetList.Clear();
            m_listInfo = null;
            robInfo = null;
            for (int i = 0; i < otherPetBtns.childCount; i++)
            {
                otherPetBtns.GetChild(i).Find("Icon").GetComponent<UISprite>().spriteName = "None";
                otherPetBtns.GetChild(i).Find("bg").GetComponent<UISprite>().spriteName = "PetFrame0" ;
                SelectPetTerritoryPanel.SetPetStars(false, 0, otherPetBtns.GetChild(i).Find("stars"));
                otherPetBtns.GetChild(i).Find("battle").gameObject.SetActive(false);
                otherPetBtns.GetChild(i).Find("lv").gameObject.SetActive(false);
            }
            PetTerritoryPanel ptp = UIManager.Instance.FindUISceneByType<PetTerritoryPanel>(false);
            if(ptp != null)
            {
                if(ptp.EditPetPanel != null)
                {
                    ptp.EditPetPanel.ClearData();
                }
            }
            closeLast.SetActive(true);
            gameObject.SetActive(false);
        }
        /// <summary>
        /// Does the same reset as Back but never reactivates closeLast, so the previous panel stays
        /// hidden.
        /// </summary>
        public void Back2()
        {
            robPetList.Clear();
            m_listInfo = null;
            robInfo = null;
            for (int i = 0; i < otherPetBtns.childCount; i++)
            {
                otherPetBtns.GetChild(i).Find("Icon").GetComponent<UISprite>().spriteName = "None";
                otherPetBtns.GetChild(i).Find("bg").GetComponent<UISprite>().spriteName = "PetFrame0";
                SelectPetTerritoryPanel.SetPetStars(false, 0, otherPetBtns.GetChild(i).Find("stars"));
                otherPetBtns.GetChild(i).Find("battle").gameObject.SetActive(false);
                otherPetBtns.GetChild(i).Find("lv").gameObject.SetActive(false);
            }
            PetTerritoryPanel ptp = UIManager.Instance.FindUISceneByType<PetTerritoryPanel>(false);
            if (ptp != null)
            {
                if (ptp.EditPetPanel != null)
                {
                    ptp.EditPetPanel.ClearData();
                }
            }
            gameObject.SetActive(false);
        }

        public void Init()
        {
            InitOtherPet();
            InitSelfPetInBattle();
        }

        /// <summary>
        /// Defender pet i fills the child named i+1, so the first pet goes to slot "1". A missing
        /// slot skips that pet entirely, including its force. A pet without config still adds its
        /// m_petForce to the total, which is summed as ulong.
        /// </summary>
        private void InitOtherPet()
        {
            if (m_listInfo == null)
            {
                return;
            }
            ulong total = 0;
            PetTerritoryInfo cell = null;
            Transform t = null;
            Cfgpet pet = null;
            for(int i=0;i<m_listInfo.Count;i++)
            {
                cell = m_listInfo[i];
                t = otherPetBtns.Find((i + 1).ToString());
                if (t == null)
                {
                    continue;
                }
                pet = Cfgpet.Get(cell.m_petID);
                if(pet != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, t.Find("Icon").GetComponent<UISprite>(), pet.PetHeadIco.ToString());
                    t.Find("bg").GetComponent<UISprite>().spriteName = "PetFrame" + pet.Petquality;
                    SelectPetTerritoryPanel.SetPetStars(true, cell.m_star, t.Find("stars"));
                    t.Find("battle").gameObject.SetActive(true);
                    t.Find("lv/label").GetComponent<UILabel>().text = cell.m_petLevel.ToString();
                    t.Find("lv").gameObject.SetActive(true);
                }
                total += cell.m_petForce;
            }
            otherFightLabel.text = total.ToString();
        }

        /// <summary>
        /// Blanks every self slot and wires its background to EditPet; robPetList is not emptied
        /// here.
        /// </summary>
        private void InitSelfPetInBattle()
        {
            Transform t = null;
            for (int i = 0; i < selfPetBtns.childCount; i++)
            {
                t = selfPetBtns.GetChild(i);
                UIEventListener.Get(t.Find("bg").gameObject).onClick = EditPet;
                t.Find("Icon").GetComponent<UISprite>().spriteName = "None";
                t.Find("bg").GetComponent<UISprite>().spriteName = "PetFrame0";
                SelectPetTerritoryPanel.SetPetStars(false, 0, t.Find("stars"));
                t.Find("battle").gameObject.SetActive(false);
                t.Find("lv").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Keys are self slot names. robPetList is rebuilt from the non-null entries whose slot
        /// exists, and null entries blank their slot. UpdateFight totals force over the whole
        /// dictionary, so an entry whose key matches no slot still counts toward force.
        /// </summary>
        public void UpdatePetInBattle(Dictionary<int, PetTerritoryInfo> pet, string countStr)
        {
            if (pet == null)
            {
                return;
            }
            Transform t = null;
            robPetList.Clear();
            foreach (KeyValuePair<int,PetTerritoryInfo> kvp in pet)
            {
                t = selfPetBtns.Find(kvp.Key.ToString());
                if (t == null)
                {
                    continue;
                }
                if(kvp.Value != null)
                {
                    robPetList.Add((uint)kvp.Value.m_petID);
                    // Icon, quality, stars and level come from the player's own pet data via
                    // GetInfoByID, not from the PetTerritoryInfo.
                    MAPNode node = mgr.GetInfoByID(kvp.Value.m_petID);
                    UIResourPath.SetAllIcon(ResourceType.Item, t.Find("Icon").GetComponent<UISprite>(), node.Icon.ToString());
                    t.Find("bg").GetComponent<UISprite>().spriteName = "PetFrame" + node.Quality;
                    SelectPetTerritoryPanel.SetPetStars(true, node.Star, t.Find("stars"));
                    t.Find("battle").gameObject.SetActive(true);
                    t.Find("lv/label").GetComponent<UILabel>().text = node.level.ToString();
                    t.Find("lv").gameObject.SetActive(true);
                }else
                {
                    t.Find("Icon").GetComponent<UISprite>().spriteName = "None";
                    t.Find("bg").GetComponent<UISprite>().spriteName = "PetFrame0";
                    SelectPetTerritoryPanel.SetPetStars(false, 0, t.Find("stars"));
                    t.Find("battle").gameObject.SetActive(false);
                    t.Find("lv").gameObject.SetActive(false);
                }
            }
            UpdateFight(pet);
        }

        private void UpdateFight(Dictionary<int, PetTerritoryInfo> pet)
        {
            ulong total = 0;
            if (pet != null)
            {
                foreach (KeyValuePair<int, PetTerritoryInfo> kvp in pet)
                {
                    if (kvp.Value != null)
                    {
                        total += kvp.Value.m_petForce;
                    }
                }
            }
            selfFightLabel.text = total.ToString();
        }

        /// <summary>
        /// On first use the editor component is added to PetTerritoryPanel's EditePet object and
        /// opened; later opens also call SetPet.
        /// </summary>
        private void EditPet(GameObject obj)
        {
            EventSound.play(14);
            PetTerritoryPanel ptp = UIManager.Instance.FindUISceneByType<PetTerritoryPanel>(false);
            if (ptp != null)
            {
                if (ptp.EditPetPanel == null)
                {
                    ptp.EditPetPanel = ptp.EditePet.RequireComponent<EditPetPanel>();
                    ptp.EditPetPanel.Open(gameObject, true);
                }else{
                    ptp.EditPetPanel.Open(gameObject, true);
                    ptp.EditPetPanel.SetPet();
                }
            }
        }
        private void ClickRob(GameObject obj)
        {
            // Needs at least one chosen pet and energy at or above the first value of
            // petTerritory_vigorCost. If either check fails, a prompt is shown and the method
            // stops before the tween.
            if(robPetList.Count <= 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_territory_text_select), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            if(energy < Cfgglobalsetup.GetIntArray("petTerritory_vigorCost")[0])
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.energy_tittle1), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            labelTween.enabled = true;
            labelTween.transform.localScale = Vector3.one;
            labelTween.PlayForward();
        }

        /// <summary>
        /// Hides the tips label by zeroing its scale, then sends the plunder with the chosen pet
        /// ids, but only while a target ack is held.
        /// </summary>
        private void LabelTweenFinished()
        {
            labelTween.PlayReverse();
            labelTween.transform.localScale = Vector3.zero;
            if (robInfo != null)
            {
                mgr.RequestTerritoryPlunder(robInfo.m_roleID, robInfo.m_info.m_territoryID, robPetList);
            }
        }

        public void UpdateEnergy(uint energyCount)
        {
            energy = energyCount;
            // Shows the current vigor minus the cost in red over the maximum, using NGUI color
            // tags; for example, energy 50, cost 10 and max 100 give (50-[FF0000FF]10[-])/100.
            energyLabel.text = "(" + energyCount + "-[FF0000FF]" + Cfgglobalsetup.GetIntArray("petTerritory_vigorCost")[0] + "[-])/" + Cfgglobalsetup.GetIntArray("petTerritory_vigorMax")[0];
        }
        protected override void OnPreDestroy()
        {
        }
    }
}
