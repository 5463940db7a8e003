/*
 * Lets the player pick a friend or type a name to sell an item only to that role. Awake finds the
 * nodes and wires the buttons, and each OnEnable rebuilds the friend list from FriendsManager.
 * Clicking a friend copies the name into the input field. Confirming the dialog hides the panel
 * and passes the input text to OnSpecifiedSell, while the Close and Cancel buttons return to the
 * parent's shelf view.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using Network.Messages;
using Locale;

namespace Bussiness
{
    public class BussySpecifiedSell : MonoBehaviour
    {
        public delegate void SpecifiedSellCallBack(string name);

        private BussySell m_parentPanel;

        private Transform m_friendsList;
        private UIInput m_friendName;
        private GameObject m_desc;

        /// <summary>
        /// Receives the input text as it stands when the dialog is confirmed, with no check for an
        /// empty name.
        /// </summary>
        public SpecifiedSellCallBack OnSpecifiedSell;

        private bool hasLoaded = false;

        public BussySell parentPanel
        {
            set { m_parentPanel = value; }
        }

        #region MonoBehaviour functions
        void Awake()
        {
            m_friendsList = transform.Find("Left/List");
            m_friendName = transform.Find("Right/Input").GetComponent<UIInput>();
            m_desc = transform.Find("Left/Desc").gameObject;
            InitEvent();

            hasLoaded = true;
        }

        void OnEnable()
        {
            if(hasLoaded)
            {
                SetFriends();
            }
        }

        void Start()
        {

        }

        void Update()
        {

        }

        void OnDestroy()
        {

        }
        #endregion

        #region init events

        private void InitEvent()
        {
            UIEventListener.Get(transform.Find("Close").gameObject).onClick += OnClick_Close;
            UIEventListener.Get(transform.Find("Right/Cancel").gameObject).onClick += OnClick_Close;
            UIEventListener.Get(transform.Find("Right/OK").gameObject).onClick += OnClick_Sell;
        }

        #endregion

        #region change view

        /// <summary>
        /// Clears the input and shows the Desc placeholder first, so an empty or null friend list
        /// keeps it visible. Existing rows are reused and the first child is cloned as a template
        /// when more are needed.
        /// </summary>
        private void SetFriends()
        {
            for (int i = 0; i < m_friendsList.childCount; i++)
            {
                m_friendsList.GetChild(i).gameObject.SetActive(false);
            }
            m_friendName.value = "";
            m_desc.SetActive(true);

            List<Friend2InfoSimple> list = Singleton<FriendsManager>.Instance.allFriends;
            if(list == null || list.Count == 0)
            {
                return;
            }
            Transform friend = null;
            GameObject frArr = m_friendsList.GetChild(0).gameObject;
            for (int i = 0; i < list.Count; i++)
            {
                if (i < m_friendsList.childCount)
                {
                    friend = m_friendsList.GetChild(i);
                }else
                {
                    friend = GameObject.Instantiate(frArr, m_friendsList).transform;
                }
                friend.gameObject.SetActive(true);
                friend.Reset();
                friend.Find("Name").GetComponent<UILabel>().text = list[i].m_name;

                // OnClick_Friend reads this parameter back to fill in the name.
                UIEventListener.Get(friend.gameObject).parameter = list[i];
                UIEventListener.Get(friend.gameObject).onClick += OnClick_Friend;

            }

            UIGrid grid = m_friendsList.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
            UIScrollView scrollView = m_friendsList.GetComponent<UIScrollView>();
            if (scrollView != null)
            {
                scrollView.ResetPosition();
            }
            m_desc.SetActive(false);
        }
        #endregion

        #region event callback

        private void OnClick_Close(GameObject go)
        {
            this.gameObject.SetActive(false);
            m_parentPanel.ShowOnShelf();
        }

        /// <summary>
        /// Opens a confirmation dialog; only its confirm button hides this panel and fires the
        /// callback, and its cancel button does nothing.
        /// </summary>
        private void OnClick_Sell(GameObject go)
        {
            ButtonInformation button1 = new ButtonInformation();
            button1.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            button1.buttonFunc = () =>
            {
                this.gameObject.SetActive(false);
                if (OnSpecifiedSell != null)
                {
                    OnSpecifiedSell(m_friendName.value);
                }
            };
            ButtonInformation button2 = new ButtonInformation();
            button2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            button2.buttonFunc = null;
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.trade_agreeTrade), button1, button2, 0, MsgPriority.Low, true, true);
        }

        private void OnClick_Friend(GameObject go)
        {
            // The parameter is cast with as, so a row without a friend record is ignored.
            Friend2InfoSimple info = UIEventListener.Get(go).parameter as Friend2InfoSimple;
            if(info != null)
            {
                m_friendName.value = info.m_name;
            }
        }
        #endregion
    }
}
