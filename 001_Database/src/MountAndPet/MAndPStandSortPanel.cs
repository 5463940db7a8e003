/*
 * Shows an editable lineup of pets and sends it to the server. IsPVE selects which stored lineup
 * is loaded and which message saves it. The lineup is kept as a copied list of pet IDs in
 * m_tempSortList, where 0 marks an empty slot. Clicks on slot nodes (OnSelectedSort) and on list
 * rows (OnSelected) edit only that copy. Each edit then calls DisplayContent to redraw the slots
 * and total, and UpdataList to refresh the in-lineup flags on the rows. OnSort sends the copy and
 * closes the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using Random = UnityEngine.Random;
using Locale;
using UI;
using UICommon;

namespace MountAndPet
{
    public class MAndPStandSortPanel : UIScene
    {
        /// <summary>
        /// Assigned by Open after the scene is found or opened, before OnStart reads it to pick the
        /// source lineup; false also hides pets that IsCaptureCity reports.
        /// </summary>
        public bool IsPVE=false;
        private UILabel m_battleValue;
        private Transform m_list;
        private Transform m_node;//列表显示所有宠物节点
        private List<Transform> m_sortList= new List<Transform>();//坐骑排序列表
        /// <summary>
        /// Pets copied from MAndPManager and sorted by battle value, rebuilt on every DisplayList
        /// call.
        /// </summary>
        private List<MAPNode> m_petList = new List<MAPNode>();
        /// <summary>
        /// Working copy of the lineup; index i belongs to slot i, and the value 0 means that slot
        /// is empty.
        /// </summary>
        private List<ushort> m_tempSortList = new List<ushort>();//临时存储的排序列表
        private float m_firstNodeY;//第一个坐骑的y坐标
        private GameObject m_curSelected;//当前选择坐骑
        private GameObject m_curSelectedSort;//当前选择移动的坐骑

        public static MAndPStandSortPanel Open(bool isPVE)
        {
            // An existing instance is reactivated rather than opened a second time.
            MAndPStandSortPanel panel = UIManager.Instance.FindUISceneByType<MAndPStandSortPanel>();
            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<MAndPStandSortPanel>("UI/Panel/MountAndPet/MAndPStandSortPanel", openCloseAnima: true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            panel.IsPVE = isPVE;    
            return panel;
        }

        /// <summary>
        /// Called after on UI res loaded.
        /// </summary>
        protected override void OnUIResLoaded()
        {
            m_battleValue = rootTransform.Find("Anchor/Content/BattleValue").GetComponent<UILabel>();
            m_list = rootTransform.Find("Anchor/PetList/List");
            // Child "0" is the row template; DisplayList clones it for extra rows and also reuses
            // it as the first row.
            m_node = m_list.Find("0");
            m_firstNodeY = m_node.localPosition.y;

            Transform sortTf = rootTransform.Find("Anchor/Content");
            // Slots are looked up by the names "0" to childCount-1, so m_sortList position i is
            // the slot named i only when no name in that range is missing; OnSelected parses the
            // slot name as the lineup index.
            for (int i = 0, imax = sortTf.childCount; i < imax; ++i)
            {
                Transform tf = sortTf.Find(i.ToString());
                if (tf != null)
                    m_sortList.Add(tf);
            }
            UIEventListener.Get(rootTransform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;
            UIEventListener.Get(rootTransform.Find("Anchor/ButtonSort").gameObject).onClick += OnSort;
        }

        /// <summary>
        /// Called before on destroy.
        /// </summary>
        protected override void OnPreDestroy()
        {
            m_petList.Clear();
            m_tempSortList.Clear();
            // Runs downward to index 1 so removals do not shift the children still to visit, and
            // child 0, the template, is kept.
            for (int i = m_list.childCount - 1; i > 0; --i)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// MonoBehaviour.Start
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            m_tempSortList.Clear();
            // AddRange copies the IDs, so edits on this panel leave the manager's list alone until
            // OnSort sends them.
            m_tempSortList.AddRange(IsPVE ? PetActivityManager.Instance.MySortList:PetActivityManager.Instance.PostBattlePetList);
            // DisplayContent runs before DisplayList, but both read only m_tempSortList, which is
            // already filled here.
            DisplayContent();
            DisplayList(m_tempSortList);

            TextureLoader.AsyncLoadTexture("Textures/UI/gem_bak_left_1", delegate (UnityEngine.Object retObject)
            {
                var tmpTexture = retObject as Texture2D;
                if (tmpTexture != null)
                {
                    // The panel may be gone by the time the load finishes; in that case the
                    // texture is unloaded here, not registered.
                    if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                    {
                        m_dynaUsedTextures.Add(tmpTexture);

                        var subRoot = rootTransform.FindChild("Anchor/Content/bak");
                        if (subRoot != null)
                        {
                            var uiTexture = subRoot.GetComponent<UITexture>();
                            if (uiTexture != null)
                            {
                                uiTexture.mainTexture = tmpTexture;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref tmpTexture);
                    }
                }
            }, (int)UISceneTextureType.UISceneCustomTexture);
        }

        //关闭界面
        void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this);
        }

        //上阵列表
        void OnSort(GameObject go)
        {
            if (IsPVE)
            {
                Network.Messages.U2GS_StandSort msg = new Network.Messages.U2GS_StandSort();
                // The message holds the panel's list itself, not a copy of it.
                msg.m_petList = m_tempSortList;
                Network.Networker.Instance.SendMessage(msg);
            }
            else
            {
                Network.Messages.U2GS_PvpPosSave msg = new Network.Messages.U2GS_PvpPosSave();
                msg.m_petList = m_tempSortList;
                Network.Networker.Instance.SendMessage(msg);
            }
            OnClose(null);
        }

        //选择列表坐骑
        void OnSelected(GameObject go)
        {
            if (m_curSelected != null)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(false);
            }
            m_curSelected = go;
            if (m_curSelected != null)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(true);
            }
            // Rows get their MAPNode from DisplayList; anything without one stops here, after the
            // highlight has moved.
            MAPNode info = Common.UICustomDataHolder.Get(go).data as MAPNode;
            if (info == null)
                return;
            //如果已经上阵
            bool isSort = false;
            // A pet that is already in the lineup is removed first, so the same pet never fills
            // two slots.
            for (int i = 0; i < m_tempSortList.Count; ++i)
            {
                if (m_tempSortList[i] == info.ID)
                {
                    m_tempSortList[i] = 0;
                    isSort = true;
                    break;
                }
            }

            int sortIndex = -1;
            if (m_curSelectedSort == null)//列表中只选择坐骑
            {
                // With no slot marked, a click toggles: a pet already in the lineup is only
                // removed; any other pet goes into the first 0 entry. Example: [5,0,7] becomes
                // [5,0,0] when pet 7 is clicked, or [5,9,7] when pet 9 is clicked. When no 0 entry
                // exists, sortIndex stays -1 and nothing is added.
                for (int i = 0; !isSort && i < m_tempSortList.Count; ++i)
                {
                    if (m_tempSortList[i] == 0)
                    {
                        sortIndex = i;
                        break;
                    }
                }
            }
            else//保证具有序号
            {
                // The marked slot's current pet, set by DisplayContent, is cleared by value.
                // Example: slot "0" is marked, the lineup is [5,0,7] and pet 7 is clicked: 7 is
                // removed, then 5, and then 7 is written at index 0, giving [7,0,0].
                MAPNode curSort = Common.UICustomDataHolder.Get(m_curSelectedSort).data as MAPNode;
                if (curSort != null)
                {
                    for (int i = 0; i < m_tempSortList.Count; ++i)
                    {
                        if (m_tempSortList[i] == curSort.ID)
                        {
                            m_tempSortList[i] = 0;
                            break;
                        }
                    }
                }
                int.TryParse(m_curSelectedSort.name, out sortIndex);
                // The mark is used for one placement only; DisplayContent then draws every slot
                // without a Mark.
                m_curSelectedSort = null;
            }

            // The marked slot's index comes from m_sortList, which can have more entries than the
            // lineup. An index past m_tempSortList.Count is ignored here.
            if (sortIndex >= 0 && sortIndex < m_tempSortList.Count)
            {
                m_tempSortList[sortIndex] = info.ID;
            }

            DisplayContent();
            UpdataList();
        }

        //选择上阵的坐骑
        void OnSelectedSort(GameObject go)
        {
            // Clicking a filled slot empties it and refreshes the panel; an empty slot is only
            // marked, and a later click on a row fills it.
            MAPNode info = Common.UICustomDataHolder.Get(go).data as MAPNode;
            if (info != null)
            {
                for (int i = 0; i < m_tempSortList.Count; ++i)
                {
                    if (m_tempSortList[i] == info.ID)
                    {
                        m_tempSortList[i] = 0;
                        // DisplayContent still sees the previous mark here, so the Mark toggles
                        // below correct it afterwards.
                        DisplayContent();
                        UpdataList();
                        break;
                    }
                }
            }
            if (m_curSelectedSort != null)
            {
                m_curSelectedSort.transform.Find("Mark").gameObject.SetActive(false);
            }
            m_curSelectedSort = go;
            if (m_curSelectedSort != null)
            {
                m_curSelectedSort.transform.Find("Mark").gameObject.SetActive(true);
            }
        }

        //显示坐骑列表
        private void DisplayList(List<ushort> sortAry)
        {
            m_petList.Clear();
            m_petList.AddRange(MAndPManager.Instance.MAPetList);
            // Sorts from highest to lowest BattleValue, because y - x is negative when x is the
            // larger value.
            m_petList.Sort(delegate(MAPNode x, MAPNode y)
            {
                return y.BattleValue - x.BattleValue;
            });
            int petCount = 0;
            m_node.gameObject.SetActive(false);
            BoxCollider box = m_node.GetComponent<BoxCollider>();
            for (int i = 0; i < m_petList.Count; ++i)
            {
                MAPNode info = m_petList[i];
                if (!info.IsLight)
                {
                    continue;
                }
                if (!IsPVE && IsCaptureCity(info.ID))
                {
                    continue;
                }
                if (info.IsSpecial)//过滤特殊
                {
                    continue;
                }

                // Rows are reused by name and cloned from the template only when one does not
                // exist yet, so repeated calls do not pile up duplicates.
                Transform go = m_list.Find(petCount.ToString());
                if (go == null)
                {
                    go = GameObject.Instantiate(m_node.gameObject).transform;
                    go.name = petCount.ToString();
                    go.parent = m_list;
                    go.localScale = Vector3.one;
                }
                // Rows are stacked downward by the collider height. Example: first Y 200 and
                // height 60 put row 2 at 200 - 2*60 = 80.
                go.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - petCount * box.size.y, 0f);
                go.gameObject.SetActive(true);
                UIResourPath.SetAllIcon(ResourceType.Item, go.Find("Icon").GetComponent<UISprite>(), info.Icon.ToString());
                UIResourPath.SetQualityBgGrid(go.Find("Quality").GetComponent<UISprite>(), info.Quality);
                UILabel nameLab = go.Find("Name").GetComponent<UILabel>();
                nameLab.text = info.Name;
                nameLab.color = Goods.GoodsValue.GetColor(info.Quality);
                go.Find("Right/BattleValue").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.pet_pveBattle), info.BattleValue);
                go.Find("Right/Flag").gameObject.SetActive(false);
                go.Find("Selected").gameObject.SetActive(false);
                UpdataListOne(go, info);
                Common.UICustomDataHolder.Get(go.gameObject).data = info;
                // Assigned with = instead of +=, so a reused row never gets the handler twice.
                UIEventListener.Get(go.gameObject).onClick = OnSelected;
                 ++petCount;
            }
        }

        //更新坐骑列表上的坐骑
        private void UpdataListOne(Transform node, MAPNode info)
        {
            bool isSort = false;
            for (int i = 0; i < m_tempSortList.Count; ++i)
            {
                if (m_tempSortList[i] == info.ID)
                {
                    isSort = true;
                    break;
                }
            }
            //上阵标识
            node.Find("Right/Choice").gameObject.SetActive(isSort);
        }

        //更新列表
        private void UpdataList()
        {
            // Covers every child, hidden ones included; a child whose data holder has no MAPNode
            // is skipped.
            for (int i = 0; i < m_list.childCount; ++i)
            {
                Transform go = m_list.GetChild(i);
                MAPNode info = Common.UICustomDataHolder.Get(go.gameObject).data as MAPNode;
                if (info != null)
                    UpdataListOne(go, info);
            }
        }

        //显示上阵坐骑
        private void DisplayContent()
        {
            int battleValue = 0;
            // Walks the slots, not the lineup: a slot whose index is past m_tempSortList.Count, or
            // whose ID lookup gives null, is drawn empty and adds nothing to the total.
            for (int i = 0; i < m_sortList.Count; ++i)
            {
                MAPNode info = null;
                if (i < m_tempSortList.Count)
                {
                    info = MAndPManager.Instance.GetInfoByID(m_tempSortList[i]);
                    if (info != null)
                    {
                        battleValue += info.BattleValue;
                    }
                }
                Transform go = m_sortList[i];
                UISprite iconSp = go.Find("Item/Icon").GetComponent<UISprite>();
                iconSp.gameObject.SetActive(info != null);
                if (info != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, iconSp, info.Icon.ToString());
                }
                UISprite quaSp = go.Find("Item/Quality").GetComponent<UISprite>();
                quaSp.gameObject.SetActive(info != null);
                if (info != null)
                {
                    UIResourPath.SetQualityBgGrid(quaSp, info.Quality);
                }
                go.Find("Mark").gameObject.SetActive(m_curSelectedSort == go.gameObject);
                // Stores the slot's pet (or null) so that OnSelectedSort and OnSelected can tell
                // which pet the slot holds.
                Common.UICustomDataHolder.Get(go.gameObject).data = info;
                UIEventListener.Get(go.gameObject).onClick = OnSelectedSort;
            }
            m_battleValue.text = string.Format(TextManager.GetText_S(TextDef.pet_pveBattle), battleValue);
        }

        //是否是被抢占宠物
        private bool IsCaptureCity(ushort petID)
        {
            // A pet counts as captured when any city owned by the current role lists its ID.
            ulong roleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            List<CityInfo> list = PetActivityManager.Instance.GetCityList();
            for (int i = 0; i < list.Count; ++i)
            {
                CityInfo info = list[i];
                if (roleID == info.RoleID && info.PetList.Contains(petID))
                {
                    return true;
                }
            }
            return false;
        }

    }
}
