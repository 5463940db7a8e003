/*
 * Drives the overlay shown inside the player's own home: the level, progress toward the highest
 * configured level, the home name and the stylish score. It also holds entry points to decorating,
 * leveling and the friend and furniture lists. Once resources load, OnUIResLoaded binds widgets,
 * attaches the chat, friend-list and furniture-list components, then runs InitPanel and InitEvent.
 * UpdateHomeInfo rereads home data from HomeManager on level-up and furniture updates, while red
 * point changes go to UpdateRedPoint, and OnPreDestroy removes these subscriptions. Close also
 * sends a leave-map message unless told not to.
 */
using UnityEngine;
using Common;
using Network;
using Network.Messages;
using Database;
using PelroTo;

    public class MyRoomPanel : UIScene
    {
        private GS2U_HomeInfo homeInfo;

        /// <summary>
        /// Holds the highest home level, taken from the last configured entry. InitPanel sets it
        /// before UpdateHomeInfo uses it as the progress denominator.
        /// </summary>
        private int m_MaxLv;

        private Transform m_ReturnBtn;
        private Transform m_BuildBtn;
        private UILabel m_HomeLvLab;
        private Transform m_HomeLvBtn;
        private Transform m_HomeLvRedPoint;
        private UIProgressBar m_HomeLvBar;
        private UILabel m_HomeLvPrsLab;
        private UILabel m_HomeNameLab;
        private UILabel m_stylishLab;
        private Transform m_furListPanelTrans;
        private GameObject friendTmp;
        private NewteamChatPanel chatPanel;
        private HomeFriendListPanel friendListPanel;
        private HomeFurListPanel m_furListPanel;
        private GameObject friendListObj;

        private Transform PanelListTrans;
        private Transform PanelListCloseBtn;

        public static MyRoomPanel Open()
        {
            MyRoomPanel _self = UIManager.Instance.FindUISceneByType<MyRoomPanel>();
            if (_self == null)
            {
                _self = UIManager.Instance.OpenScene<MyRoomPanel>("UI/Panel/Home/MyRoomPanel", true, true);
            }
            else
            {
                _self.rootGameObject.SetActive(true);
            }
            // Runs on both first open and reactivation, so a reused instance gets the same
            // collider setting as a new one.
            _self.SetPanelBoxCollider(false);
            return _self;
        }

        public static void Close(bool needLeaveMap = true)
        {
            // Local furniture interaction is ended first, even when no panel instance is found.
            Furniture.FurnitureDataManager.Instance.EndLocalFurnitureInteraction();
            var _self = UIManager.Instance.FindUISceneByType<MyRoomPanel>();
            if (_self != null)
            {
                UIManager.Instance.CloseScene(_self);
            }
            // With false, only the view closes and no U2GS_LeaveCopyMap message is sent.
            if (needLeaveMap)
            {
                U2GS_LeaveCopyMap msg = new U2GS_LeaveCopyMap();
                Network.Networker.Instance.SendMessage(msg);
            }
        }

        public override UISceneType sceneType
        {
            get
            {
                return UISceneType.Debug;
            }
        }

        protected override void OnUIResLoaded()
        {
            m_ReturnBtn = _rootTransform.FindChild("Anchor/TopRight/ReturnBtn");
            m_BuildBtn = _rootTransform.FindChild("Anchor/TopRight/DecorationBtn");
            m_HomeLvLab = _rootTransform.FindChild("Anchor/TopLeft/RoomInfo/Level").GetComponent<UILabel>();
            m_HomeLvBtn = _rootTransform.FindChild("Anchor/TopLeft/RoomInfo/LevelBtn");
            m_HomeLvRedPoint = _rootTransform.FindChild("Anchor/TopLeft/RoomInfo/LevelBtn/RedPoint");
            m_HomeLvBar = _rootTransform.FindChild("Anchor/TopLeft/RoomInfo/LevelProgress").GetComponent<UIProgressBar>();
            m_HomeLvPrsLab = _rootTransform.FindChild("Anchor/TopLeft/RoomInfo/LevelProgress/Label").GetComponent<UILabel>();
            m_HomeNameLab = _rootTransform.FindChild("Anchor/TopLeft/RoomInfo/Name").GetComponent<UILabel>();
            m_stylishLab = _rootTransform.FindChild("Anchor/TopLeft/RoomInfo/stylish").GetComponent<UILabel>();
            friendTmp = _rootTransform.Find("Anchor/TopLeft/RoomInfo/Toggle/Trans/FriendsPanel/Clone").gameObject;
            PanelListTrans = _rootTransform.Find("Anchor/TopLeft/RoomInfo/Toggle/Trans");
            PanelListCloseBtn = _rootTransform.Find("Anchor/TopLeft/RoomInfo/Toggle/Trans/CloseBtn");
            friendListObj = _rootTransform.Find("Anchor/TopLeft/RoomInfo/Toggle/Trans/FriendsPanel/Panel").gameObject;
            // The chat, friend-list and furniture-list behaviours are added at load time rather
            // than found on the prefab. The friend list is given the Clone object as its row
            // template.
            chatPanel = _rootTransform.Find("Anchor/BottomLeft/ChatPanel/chat").gameObject.AddComponent<NewteamChatPanel>();
            friendListPanel = friendListObj.AddComponent<HomeFriendListPanel>();
            friendListPanel.Init(friendTmp, 0);

            m_furListPanelTrans = _rootTransform.Find("Anchor/TopLeft/RoomInfo/Toggle/Trans/FurniturePanel");
            m_furListPanel = m_furListPanelTrans.gameObject.AddComponent<HomeFurListPanel>();
            m_furListPanel.Init();

            InitPanel();
            InitEvent();
            UIMask.forceHide = true;
            VFXManager.Instance.PreloadPrefab("other/vfx_26_144", true);

            SetPanelBoxCollider(false);
        }

        private void InitPanel()
        {
            Cfghome_level[] lvCfg = Cfghome_level.GetAll();
            // Relies on GetAll returning at least one entry whose last element holds the top
            // level. An empty table would fail on this index.
            m_MaxLv = lvCfg[lvCfg.Length - 1].id;
            // Red point state is read once here; later changes arrive through UpdateRedPoint.
            m_HomeLvRedPoint.gameObject.SetActive(RedPointManager.Instance.GetRedPointState(RedPointType.HomeLevelUp));
            UpdateHomeInfo();
        }

        private void InitEvent()
        {
            UIEventListener.Get(m_ReturnBtn.gameObject).onClick += OnClickReturn;
            UIEventListener.Get(m_BuildBtn.gameObject).onClick += OnClickBuild;
            UIEventListener.Get(m_HomeLvBtn.gameObject).onClick += OnClickHomeLv;
            HomeManager.Instance.homeUpLevelHandle += UpdateHomeUpLv;
            // Furniture updates call UpdateHomeInfo directly, so placing items refreshes the
            // stylish score without a level change.
            Furniture.FurnitureDataManager.Instance.FurnitureUpdateList += UpdateHomeInfo;
            UIEventListener.Get(PanelListCloseBtn.gameObject).onClick += (GameObject _go) =>
            {
                PanelListTrans.gameObject.SetActive(false);
            };
            // The friends and furniture buttons both show the shared list container, but only the
            // friends path repositions its list. The close button hides the container for both.
            UIEventListener.Get(_rootTransform.Find("Anchor/TopLeft/RoomInfo/Toggle/FriendsBtn").gameObject).onClick += (GameObject _go) =>
            {
                PanelListTrans.gameObject.SetActive(true);
                friendListPanel.Reposition();
            };
            UIEventListener.Get(_rootTransform.Find("Anchor/TopLeft/RoomInfo/Toggle/FurnitureBtn").gameObject).onClick += (GameObject _go) =>
            {
                PanelListTrans.gameObject.SetActive(true);
            };
            RedPointManager.Instance.AddRedPointUpdateUI(UpdateRedPoint, RedPointType.HomeLevelUp);
        }

        /// <summary>
        /// The new level argument is ignored, and the whole display is refreshed from HomeManager.
        /// </summary>
        private void UpdateHomeUpLv(int Lv)
        {
            UpdateHomeInfo();
        }

        private void UpdateHomeInfo()
        {
            homeInfo = HomeManager.Instance.GetMyHomeInfo();
            // Without home data, every label keeps its previous text.
            if (homeInfo == null) return;
            Cfghome_level lvCfg = Cfghome_level.Get((int)homeInfo.m_homeLvl);
            m_HomeLvLab.text = homeInfo.m_homeLvl.ToString();
            // The float cast avoids integer division: level 3 with m_MaxLv 10 gives 0.3 and the
            // label 3/10.
            m_HomeLvBar.value = homeInfo.m_homeLvl / (float)m_MaxLv;
            m_HomeLvPrsLab.text = string.Format("{0}/{1}", homeInfo.m_homeLvl, m_MaxLv);
            m_HomeNameLab.text = homeInfo.m_homeName;
            // The stylish cap comes from the current level's config, which this line expects to
            // exist.
            m_stylishLab.text = string.Format("{0}/{1}", homeInfo.m_stylish, lvCfg.stylish_limit);
            // The level button appears only if a config for the next level exists, so at the top
            // level it is hidden.
            lvCfg = Cfghome_level.Get((int)homeInfo.m_homeLvl + 1);
            if (lvCfg != null)
            {
                m_HomeLvBtn.gameObject.SetActive(true);
            }
            else
            {
                m_HomeLvBtn.gameObject.SetActive(false);
            }
        }

        private void UpdateRedPoint(RedPointType type)
        {
            if (type == RedPointType.HomeLevelUp)
            {
                m_HomeLvRedPoint.gameObject.SetActive(RedPointManager.Instance.GetRedPointState(type));
            }
        }

        protected override void OnPreDestroy()
        {
            base.OnPreDestroy();
            UIEventListener.Get(m_ReturnBtn.gameObject).onClick -= OnClickReturn;
            UIEventListener.Get(m_BuildBtn.gameObject).onClick -= OnClickBuild;
            UIEventListener.Get(m_HomeLvBtn.gameObject).onClick -= OnClickHomeLv;
            // Each manager is null-checked before unsubscribing, so teardown still proceeds when a
            // manager instance no longer exists.
            if (HomeManager.Instance != null)
            {
                HomeManager.Instance.homeUpLevelHandle -= UpdateHomeUpLv;
            }
            if (Furniture.FurnitureDataManager.Instance != null)
            {
                Furniture.FurnitureDataManager.Instance.FurnitureUpdateList -= UpdateHomeInfo;
            }
            if (RedPointManager.Instance != null)
            {
                RedPointManager.Instance.RemoveRedPointUpdateUI(UpdateRedPoint, RedPointType.HomeLevelUp);
            }
        }

        void OnClickReturn(GameObject go)
        {
            Close();
        }

        void OnClickBuild(GameObject go)
        {
            // Decorating goes through a confirmation dialog. Only confirm opens BuildRoomPanel;
            // the cancel button has no action.
            ButtonInformation button = new ButtonInformation();
            ButtonInformation cancelButton = new ButtonInformation();
            string text = Locale.TextManager.GetText_S(Locale.TextDef.home_buildconfirm);
            button.buttonFunc = () =>{BuildRoomPanel.Open();};
            button.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            cancelButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, button, cancelButton, 0, MsgPriority.Low, true, true);
        }

        void OnClickHomeLv(GameObject go)
        {
            // Open reuses an existing level panel when there is one.
            LevelHomePanel.Open();
        }
    }
