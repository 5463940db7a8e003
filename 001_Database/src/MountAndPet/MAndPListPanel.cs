/*
 * Builds a scrollable list of mount and pet entries from the manager's list, grouped under quality
 * headers, and shows the selected entry in the info panel. Awake caches the template children and
 * subscribes to single-entry updates. Start then lays out the whole list once, cloning the entry
 * and header templates. DisplayOne paints each entry and attaches its data and click handler.
 * OnSelected tracks the highlighted entry in m_curSelected and pushes its data to m_baseInfoPanel,
 * and OnDestroy unsubscribes and removes the clones.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Game;
using Goods;

namespace MountAndPet
{
    public class MAndPListPanel: MonoBehaviour {

        private MAndPInfoBasePanel m_baseInfoPanel = null;

        private Transform m_list = null;
        private Transform m_node = null;
        private Transform m_quality = null;
        private Transform m_back = null;
        /// <summary>
        /// Entry currently tinted red; OnSelected compares against it to ignore repeated clicks on
        /// the same entry.
        /// </summary>
        private GameObject m_curSelected = null;

        void Awake(){
            Sig.MountAndPet.slot_OnUpdateOne += NoticeUpdateListOne;
            
            m_baseInfoPanel = transform.Find("MAndPInfoBasePanel").GetComponent<MAndPInfoBasePanel>();
            m_list = transform.Find("Content/List");
            // The child "0" is reused as the first entry and "quality0" as the first header; every
            // later entry or header is a clone of these.
            m_node = transform.Find("Content/List/0");
            m_quality = m_list.Find("quality0");
            m_back = m_list.Find("back");
        }

        void Start(){
            OnUpdateListAll();
        }

        void OnDestroy(){
            Sig.MountAndPet.slot_OnUpdateOne -= NoticeUpdateListOne;
            // Reparented clones are appended after the existing children, so keeping the first
            // three children leaves only the original ones.
            for (int i = m_list.childCount - 1; i > 2; --i) {
                Object.Destroy(m_list.GetChild(i).gameObject);
            }
        }

        private void NoticeUpdateListOne(MAPNode info){
            // Entries are looked up by name, which OnUpdateListAll sets to the list index when it
            // clones an entry.
            var node = m_list.Find (info.Index.ToString ());
            if (node != null) {
                DisplayOne(info, node);
                if(node.gameObject == m_curSelected)
                {
                    // Clearing the field first stops OnSelected's repeat-click check from
                    // returning early, so the red highlight and the info panel are refreshed with
                    // the updated data.
                    m_curSelected = null;
                    OnSelected(node.gameObject);
                }
            }
        }

        private void OnUpdateListAll(){

            float heigt = 90;
            float Ypos = 288;
            sbyte curQuality = -1;
            sbyte qNum = 0;
            int entryCount = 0;
            int nnum = 0;
            bool hasSpec = false;
            int MAPQIndex = 0;
            Transform curDeployGo = null;
            for (int k = 0; k < Singleton<MAndPManager>.Instance.MAPetList.Count; ++k) {
                MAPNode info = Singleton<MAndPManager>.Instance.MAPetList[k];
                if(info.IsSpecial)
                {
                    // A special entry stays lit only while server time has not passed its Time;
                    // after that it is drawn gray.
                    info.IsLight = GameTime.GetCurServeTime <= info.Time;
                }
                //品质
                if(curQuality != info.Quality || (!hasSpec && info.IsSpecial))
                {
                    // A header starts when the quality changes or at the first special entry; a
                    // special entry then overrides the quality index with the last type name.
                    if(curQuality != info.Quality)
                    {
                        MAPQIndex = info.Quality;
                    }
                    if(info.IsSpecial)
                    {
                        hasSpec = true;
                        MAPQIndex = Singleton<MAndPManager>.Instance.MAPTypeName.Length - 1;
                    }
                    Transform q_node = m_quality;
                    if(qNum != 0)
                    {
                        q_node = GameObject.Instantiate(m_quality.gameObject).transform;
                        q_node.name = "quality" + qNum.ToString();
                        q_node.parent = m_list;
                        q_node.localScale = Vector3.one;
                    }
                    // Each header takes 90 units above and 90 below; from the starting 288, the
                    // first header sits at 198 and its entries start at 108.
                    Ypos -= heigt;
                    q_node.localPosition = new Vector3(m_quality.transform.localPosition.x, Ypos, 0);
                    Ypos -= heigt;
                    q_node.Find("Value").GetComponent<UILabel>().text = Singleton<MAndPManager>.Instance.MAPTypeName[MAPQIndex];
                    curQuality = (sbyte)info.Quality;
                    ++qNum;
                    nnum = 0;
                }

                //宝宝内容
                Transform node = m_node;
                if(entryCount != 0)
                {
                    node = GameObject.Instantiate(m_node.gameObject).transform;
                    node.name = k.ToString();
                    info.Index = k;
                    node.parent = m_list;
                    node.localScale = Vector3.one;
                }
                // Rows hold three entries; the fourth drops 128 and restarts at column 0.
                if(nnum > 2)
                {
                    nnum = 0;
                    Ypos -= 128;
                }
                // nnum is 0 to 2 here, giving x positions of -125, 0 and 125.
                node.localPosition = new Vector3(-125 + (nnum % 4) * 125, Ypos, 0);
                ++entryCount;
                ++nnum;
                DisplayOne(info, node);

                if(Singleton<MAndPManager>.Instance.CurBattleInfo != null && Singleton<MAndPManager>.Instance.CurBattleInfo.ID == info.ID)
                {
                    curDeployGo = node;
                }
            }
            // With no deployed entry, the first entry (the reused template) is selected.
            if(curDeployGo == null && Singleton<MAndPManager>.Instance.MAPetList.Count > 0)
            {
                curDeployGo = m_node;
            }
            OnSelected(curDeployGo == null ? null : curDeployGo.gameObject);
            // Templates stay hidden when the list has no entries or headers.
            m_node.gameObject.SetActive(entryCount > 0);
            m_quality.gameObject.SetActive(qNum > 0);
            UISprite tempSprite = m_back.GetComponent<UISprite>();
            // Height spans from 230 down to the last row, plus a 61 margin; one header and one
            // entry leave Ypos at 108, giving 183.
            tempSprite.height = (int)(230 - Ypos + 61);
            BoxCollider col = m_back.GetComponent<BoxCollider>();
            // The collider is resized to the sprite's new height so both cover the same area.
            col.size = new Vector3(col.size.x, tempSprite.height, 0);
            m_list.GetComponent<UIScrollView>().ResetPosition();
        }

        private void DisplayOne(MAPNode info, Transform node)
        {
            UISprite item = node.Find("Item/Icon").GetComponent<UISprite>();
            UIResourPath.SetQualityBgGrid(node.Find("Item/Quality").GetComponent<UISprite>(), info.Quality);
            Database.Cfgpet config = Database.Cfgpet.Get(info.ID);
            if (config != null) {
                UIResourPath.SetAllIcon(ResourceType.Item, item, info.Icon.ToString());
            }
            // Unlit entries are grayed, and the node's own sprite gets the same tint below.
            item.color = info.IsLight ? Color.white : Color.gray;

            node.Find ("Battle").gameObject.SetActive (info.Status >= TState.BattleIn);
            node.GetComponent<UISprite> ().color = info.IsLight ? Color.white : Color.gray;
            
            // OnSelected reads the MAPNode back from this holder.
            UICustomDataHolder.Get(node.gameObject).data = info;
            UIEventListener.Get(node.gameObject).onClick = OnSelected;

            int itemID = 0;
            int stuffNum = 0;
            // Without a config or avatar, itemID and stuffNum stay 0.
            if(config != null && config.avatar != null)
            {
                MAndPAttributePanel.GetStuffIDAndNumber(0, config.avatar, info.reBorn, ref stuffNum, ref itemID, 1);
            }
            int curNum = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(itemID);
            // The upgrade marker shows only for a lit entry below the maximum rebirth level whose
            // required stuff count is already in the bag.
            node.Find ("Up").GetComponent<UISprite> ().gameObject.SetActive (info.IsLight && info.reBorn < Singleton<MAndPManager>.Instance.MaxRebornLevel && stuffNum <= curNum);
        }

        private void OnSelected(GameObject go){
            // Clicking the already selected entry does nothing.
            if (m_curSelected != null && go == m_curSelected)
                return;
            
            MAPNode info = null;
            if (go != null) {
                info = UICustomDataHolder.Get (go).data as MAPNode;
            }

            if (m_curSelected != null) {
                MAPNode node = UICustomDataHolder.Get (m_curSelected).data as MAPNode;
                // Restores the previous entry's normal tint: white if lit, gray otherwise.
                m_curSelected.GetComponent<UISprite>().color = node != null && node.IsLight ? Color.white : Color.gray;
            }
            m_curSelected = go;
            if ( m_curSelected!=null) {
                m_curSelected.GetComponent<UISprite>().color = Color.red;
            }

            // A null selection clears the highlight but leaves the info panel unchanged.
            if (go != null) {
                m_baseInfoPanel.UpdataUI (info, true);
            }
        }
    }
}
