using System;
using System.Collections.Generic;
using Common;
using Database;
using Game;
using UICommon;
using UnityEngine;
using Goods;
using Locale;
using Res;

namespace MountAndPet
{
    /// <summary>
    /// Pet battle setup screen for one city. It shows the player's team, the owner's team, rewards,
    /// sacks and income time.
    /// </summary>
    public class PetPVPBattlePanel:UIScene
    {
        private Transform m_myTeamlist;
        private Transform m_teamNode;
        private UILabel m_myTeamBattleValue;
        private float m_myTeamfirstX;

        private Transform m_otherTeamBar; 
        private Transform m_otherTeamlist;
        private UILabel m_otherTeamBattleValue;
        private UILabel m_captureName;
        private UILabel m_otherTittle;
        private UILabel m_noTip;
        private UnityEngine.Object m_itemNode;
        private Transform m_giftlist;
        private GameObject m_curSelectedGift;
        private UILabel m_sack;
        private UILabel m_time;

        private string m_sackStrText = string.Empty;
        private string m_timeStrText = string.Empty;
        public CityInfo m_data;

        /// <summary>
        /// Reuses an open instance and reactivates it, so only one panel exists. Setdata refreshes
        /// it either way.
        /// </summary>
        public static PetPVPBattlePanel Open(CityInfo data)
        {
            PetPVPBattlePanel panel = UIManager.Instance.FindUISceneByType<PetPVPBattlePanel>();
            if (null == panel)
            {
                panel = UIManager.Instance.OpenScene<PetPVPBattlePanel>("UI/Panel/MountAndPet/PetPVPBattlePanel");
            }
            else
            {
                panel.gameObject.SetActive(true);
            }

            panel.Setdata(data);

            return panel;
        }
        protected override void OnUIResLoaded()
        {
            // These subscriptions must stay paired with the removals in OnPreDestroy, or a
            // destroyed panel keeps receiving sack and position notices.
            Sig.MountAndPet.slot_NoticeSackNum += DisplaySack;
            Sig.MountAndPet.slot_NoticePosition += DisplayMyTeam;
            UIResourPath.SetAllIcon(ResourceType.Item, rootTransform.Find("Anchor/Operate/Icon").GetComponent<UISprite>(),"522");

            m_myTeamBattleValue = rootTransform.Find("Anchor/MyTeam/BattleValue").GetComponent<UILabel>();
            m_myTeamlist = rootTransform.Find("Anchor/MyTeam/List");
            // Child "0" is the template for every team slot in both lists. It must never be
            // destroyed, and its x sets where the player's row starts.
            m_teamNode = m_myTeamlist.Find("0");
            m_myTeamfirstX = m_teamNode.localPosition.x;

            m_otherTeamBar = rootTransform.Find("Anchor/OtherTeam");
            m_otherTeamlist = rootTransform.Find("Anchor/OtherTeam/List");
            m_otherTeamBattleValue = rootTransform.Find("Anchor/OtherTeam/BattleValue").GetComponent<UILabel>();
            m_captureName = rootTransform.Find("Anchor/OtherTeam/BelongName").GetComponent<UILabel>();
            m_otherTittle = rootTransform.Find("Anchor/OtherTeam/Tittle").GetComponent<UILabel>();
            m_noTip = rootTransform.Find("Anchor/NoDesc").GetComponent<UILabel>();
            m_noTip.gameObject.SetActive(false);

            m_itemNode = ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/PlayerInfoPanel/GoodsNode");
            (m_itemNode as UnityEngine.GameObject).AddComponent<GoodsNodeInfo>();
            m_giftlist = rootTransform.Find("Anchor/Gift/List");
            m_sack = rootTransform.Find("Anchor/Operate/Number").GetComponent<UILabel>();
            // The prefab label text is kept as the format string, because later updates overwrite
            // the label.
            m_sackStrText = m_sack.text;
            m_time = rootTransform.Find("Anchor/Operate/TimeLabel").GetComponent<UILabel>();
            // Same as the sack label: the original text is the format string for the income time.
            m_timeStrText = m_time.text;

            UIEventListener.Get(rootTransform.Find("Anchor/Operate/ButtonBattle").gameObject).onClick += OnBattle;
            UIEventListener.Get(rootTransform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;
        }

        void Setdata(CityInfo data)
        {
            m_data = data;
            // A null city only stores the reference. The previous contents stay on screen.
            if (null != data)
            {
                DisplayMyTeam();
                DisplayOtherTeam(data);
                DisplayGift(data);
                DisplaySack(Singleton<PetActivityManager>.Instance.Sack);
                m_time.text     =   string.Format(m_timeStrText,PetPVPPanel.GetIncomeTimeStr((uint)data.DuringTime));
            }
        }
        protected override void OnPreDestroy()
        {
            Sig.MountAndPet.slot_NoticeSackNum -= DisplaySack;
            Sig.MountAndPet.slot_NoticePosition -= DisplayMyTeam;
            for (int i =  m_giftlist.childCount -1;i >=0  ;i--)
            {
                GameObject.Destroy(m_giftlist.GetChild(i).gameObject);
            }

            // Stops at index 1 so the template child "0" survives for the next open.
            for (int i = m_myTeamlist.childCount - 1; i > 0; i--)
            {
                GameObject.Destroy(m_myTeamlist.GetChild(i).gameObject);
            }

            for (int i = m_otherTeamlist.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(m_otherTeamlist.GetChild(i).gameObject);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak", delegate(UnityEngine.Object retObject)
            {
                UnityEngine.Texture2D tex = retObject as UnityEngine.Texture2D;
                if (tex != null)
                {
                    // The texture may arrive after the panel is gone. It is only kept when the
                    // panel can track it. Otherwise it is unloaded here so it does not leak.
                    if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                    {
                        m_dynaUsedTextures.Add(tex);

                        Transform trans = rootTransform.FindChild("Anchor/Static/Texture1");
                        if (trans != null)
                        {
                            UITexture uit = trans.GetComponent<UITexture>();
                            if (uit != null)
                                uit.mainTexture = tex;
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref tex);
                    }
                }
            }, 0);
        }

        private void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this);
        }

        private void OnBattle(GameObject go)
        {
            // A 0.5 second cooldown blocks repeated battle requests from fast clicks.
            if (!OperateCD.OpCdHandle(0,true,0.5f))
                return ;
            Singleton<PetActivityManager>.Instance.PVPBattle((byte)m_data.ID);
            List<ushort> arr = Singleton<PetActivityManager>.Instance.PostBattlePetList;
            // The panel closes only if at least one slot holds a nonzero pet ID. With an empty
            // team it stays open after the request.
            for (int i = 0;i < arr.Count;i++)
            {
                if (arr[i] > 0)
                {
                    OnClose(null);
                    return;
                }
            }
        }

        private void OnSelectedMyTeam(GameObject go)
        {
            MAndPStandSortPanel.Open(false);
        }

        private void OnSelectedGift(GameObject go)
        {
            GoodsInfoBase goodsInfo = UICustomDataHolder.Get(go).data as GoodsInfoBase;
            if (goodsInfo != null)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow(
                (int)goodsInfo.m_id, go, true, null, null, null, true);
            }
            // Only one gift shows the "Selected" mark at a time, so the previous one is cleared
            // first.
            if (null != m_curSelectedGift)
            {
                (m_curSelectedGift.transform.Find("Selected")).gameObject.SetActive(false);
            }

            m_curSelectedGift = go;

            if (null != m_curSelectedGift)
            {
                (m_curSelectedGift.transform.Find("Selected")).gameObject.SetActive(true);
            }
        }

        void DisplayMyTeam()
        {
            int totalAttribute = 0;
            int index = 0;
            List<ushort> petList = Singleton<PetActivityManager>.Instance.PostBattlePetList;
            // The template is hidden first. It is shown again only when slot 0 is filled below, so
            // an empty list shows no stray slot.
            m_teamNode.gameObject.SetActive(false);
            for (int i = 0; i < petList.Count; i++)
            {
                // An ID with no pet info counts as an empty slot. It adds no power and shows the
                // "Add" sprite instead of an icon.
                MAPNode pet = Singleton<MAndPManager>.Instance.GetInfoByID(petList[i]);
                if (pet != null)
                {
                    totalAttribute += pet.BattleValue;
                }
                // Slots are named by index and reused across refreshes. New ones are cloned from
                // the template only when missing.
                Transform nodeItem = m_myTeamlist.Find(index.ToString());
                if (nodeItem == null)
                {
                    nodeItem = GameObject.Instantiate(m_teamNode.gameObject).transform;
                    nodeItem.name = index.ToString();
                    nodeItem.parent = m_myTeamlist;
                    nodeItem.localScale = Vector3.one;
                }

                // Slots are 105 apart from the template's x. For example, slot 2 sits at firstX +
                // 210.
                nodeItem.localPosition = new Vector3(m_myTeamfirstX + index * 105, 0, 0);
                nodeItem.gameObject.SetActive(true);
                UISprite icon = nodeItem.Find("Icon").GetComponent<UISprite>();
                icon.gameObject.SetActive(pet != null);
                if (pet != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, icon, pet.Icon.ToString());
                }
                UISprite qualityIcon = nodeItem.Find("Quality").GetComponent<UISprite>();
                qualityIcon.gameObject.SetActive(pet != null);
                if (pet != null)
                {
                    UIResourPath.SetQualityBgGrid(qualityIcon, (byte)pet.Quality);
                }
                nodeItem.Find("Add").GetComponent<UISprite>().gameObject.SetActive(pet == null);

                // Any slot opens the sort panel. Plain assignment keeps a reused node from
                // stacking handlers.
                UIEventListener.Get(nodeItem.gameObject).onClick = OnSelectedMyTeam;
                index++;
            }
            // The lower bound is at least 1, so the template "0" is kept even when the pet list is
            // empty.
            for (int i = m_myTeamlist.childCount - 1, j = Math.Max(index,1); i >= j; i--)
            {
                GameObject.Destroy(m_myTeamlist.GetChild(i).gameObject);
            }

            m_myTeamBattleValue.text = string.Format(TextManager.GetText_S(TextDef.pet_teamBattle), totalAttribute);
        }

        void DisplayOtherTeam(CityInfo data)
        {
            // The "no" tip is shown by default and hidden once any listed pet resolves from
            // config.
            m_noTip.gameObject.SetActive(true);
            // RoleID 0 means the city has no owner. The whole owner bar is hidden, and nothing
            // else is updated.
            m_otherTeamBar.gameObject.SetActive(data.RoleID != 0);
            if (data.RoleID == 0)
            {
                return;
            }
            int index = 0;
            for (int i = 0; i < data.PetList.Count; i++)
            {
                // Pet IDs missing from config are skipped without using an index, so the shown
                // slots stay contiguous.
                Cfgpet pet = Cfgpet.Get(data.PetList[i]);
                if (pet != null)
                {
                    Transform nodeItem = m_otherTeamlist.Find(index.ToString());
                    if (nodeItem == null)
                    {
                        nodeItem = GameObject.Instantiate(m_teamNode.gameObject).transform;
                        nodeItem.name = index.ToString();
                        nodeItem.parent = m_otherTeamlist;
                        nodeItem.localScale = Vector3.one;
                    }

                    // The owner's row starts at x = 0, not at the template's x, with the same 105
                    // spacing.
                    nodeItem.localPosition = new Vector3(index * 105, 0, 0);
                    nodeItem.gameObject.SetActive(true);
                    m_noTip.gameObject.SetActive(false);
                    UISprite icon = nodeItem.Find("Icon").GetComponent<UISprite>();
                    nodeItem.Find("Quality").GetComponent<UISprite>().gameObject.SetActive(false); 
                    icon.gameObject.SetActive(true);
                    UIResourPath.SetAllIcon(ResourceType.Item, icon, pet.PetHeadIco.ToString());
                    nodeItem.Find("Add").gameObject.SetActive(false);
                    index++;
                }
            }

            // Every child past the last filled index is removed. This list holds only clones, so
            // index 0 may go too.
            for (int i = m_otherTeamlist.childCount - 1, j = Math.Max(index,0); i >= j; i--)
            {
                GameObject.Destroy(m_otherTeamlist.GetChild(i).gameObject);
            }

            m_otherTeamBattleValue.text = string.Format(TextManager.GetText_S(TextDef.pet_teamBattle), data.Force);
            m_captureName.text = data.RoleName;
            m_otherTittle.text = string.Format("{0}LV.{1}",data.Name,data.Level);
        }

        void DisplayGift(CityInfo data)
        {
            int index = 0;
            for (int i = 0; i < data.RewardList.Count; i++)
            {
                RewardItem rewardItem = data.RewardList[i];
                // Rewards whose item ID is not in config are skipped and leave no gap.
                if (Cfgitem.GetFromDict(rewardItem.ID) != null)
                {
                    Transform item = m_giftlist.Find(index.ToString());
                    if (item == null)
                    {
                        item = (GameObject.Instantiate(m_itemNode) as GameObject).transform;
                        item.name = index.ToString();
                        item.parent = m_giftlist;
                        item.localScale = Vector3.one;
                    }
                    // Gift nodes are 90 apart. For example, the third shown gift sits at x = 180.
                    item.localPosition = new Vector3(index * 90, 0, 0);
                    ItemInfo info = new ItemInfo();
                    info.isBind = false;
                    info.m_id = (uint)rewardItem.ID;
                    info.m_count = (uint)rewardItem.Count;
                    // The item info is stored on the node. OnSelectedGift reads it back to open
                    // the tips.
                    UICustomDataHolder.Get(item.gameObject).data = info;
                    item.GetComponent<GoodsNodeInfo>().UpdateData();
                    UIEventListener.Get(item.gameObject).onClick = OnSelectedGift;
                    index++;
                }
            }

            // Gifts from an earlier city beyond the current count are destroyed.
            for (int i = m_giftlist.childCount - 1, j = Math.Max(index,0); i >= j; i--)
            {
                GameObject.Destroy(m_giftlist.GetChild(i).gameObject);
            }
        }

        void DisplaySack(int num)
        {
            m_sack.text = string.Format(m_sackStrText, num);
        }
    }
}
