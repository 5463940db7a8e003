/*
 * Runs a numeric keypad that builds a price of up to six digits and passes it to the owning
 * BussySell through SetSellPrice. Awake clones the first key for digits 1 to 9 and wires the 0, C
 * and OK keys, and OnEnable clears the entry each time the pad opens. OK passes the parsed number
 * and Close passes 0; both hide the pad, so parentPanel must be set before either is pressed.
 */
using UnityEngine;
using Locale;
using Common;

namespace Bussiness
{
    public class BussyNumberInput : MonoBehaviour
    {
        private BussySell m_parentPanel;
        public BussySell parentPanel
        {
            set { m_parentPanel = value; }
        }

        private Transform m_numList;
        private UILabel m_inputNum;
        private int m_maxLength = 6;

        private bool hasLoaded = false;
        void Awake()
        {
            m_inputNum = this.transform.Find("Num").GetComponent<UILabel>();
            m_numList = this.transform.Find("List");
            Transform child = null;
            // Child 0 becomes key 1 and keys 2 to 9 are clones of it; each key's BG carries its
            // digit as the click parameter.
            for (int i = 1; i <= 9; i++)
            {
                if (i == 1)
                    child = m_numList.GetChild(0);
                else
                    child = Instantiate(m_numList.GetChild(0).gameObject, m_numList).transform;
                Common.UnityUtils.Reset(child);
                child.name = i.ToString();
                child.GetComponent<UIArrayTexture>().SetStrContent(i.ToString(), Color.white);
                UIEventListener.Get(child.Find("BG").gameObject).parameter = i;
                UIEventListener.Get(child.Find("BG").gameObject).onClick += OnClick_Number;
            }

            child = this.transform.Find("0");
            child.GetComponent<UIArrayTexture>().SetStrContent(0.ToString(), Color.white);
            UIEventListener.Get(child.Find("BG").gameObject).parameter = 0;
            UIEventListener.Get(child.Find("BG").gameObject).onClick += OnClick_Number;

            child = this.transform.Find("C");
            child.GetComponent<UIArrayTexture>().SetStrContent("0", Color.white, '\n');
            UIEventListener.Get(child.Find("BG").gameObject).onClick += OnClick_Canel;
            child = this.transform.Find("OK");
            child.GetComponent<UIArrayTexture>().SetStrContent("1", Color.white, '\n');
            UIEventListener.Get(child.Find("BG").gameObject).onClick += OnClick_OK;

            InitEvent();
            hasLoaded = true;
        }

        void OnEnable()
        {
            m_inputNum.text = "";
        }

        void OnDestroy()
        {
        }

        private void InitEvent()
        {
            UIEventListener.Get(this.transform.Find("Close").gameObject).onClick = OnClick_Close;


        }

        void OnClick_Close(GameObject go)
        {
            this.gameObject.SetActive(false);
            m_parentPanel.SetSellPrice(0);
        }

        void OnClick_Number(GameObject go)
        {
            int digit = (int)UIEventListener.Get(go).parameter;
            // A leading 0 is ignored, so the text never starts with zero.
            if (m_inputNum.text.Length == 0 && digit == 0)
                return;
            // At six digits, another press does not append; it sets the text to 999999 and shows
            // the limit message.
            if (m_inputNum.text.Length < m_maxLength)
                m_inputNum.text += digit;
            else
            {
                m_inputNum.text = "999999";
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                    string.Format(TextManager.GetText_S(TextDef.bribery_words_limit), m_maxLength));
            }
        }

        /// <summary>
        /// Deletes the last digit; empty text stays empty.
        /// </summary>
        void OnClick_Canel(GameObject go)
        {
            if (m_inputNum.text.Length > 0)
                m_inputNum.text = m_inputNum.text.Substring(0, m_inputNum.text.Length - 1);
        }

        void OnClick_OK(GameObject go)
        {
            this.gameObject.SetActive(false);
            int price = 0;
            // Empty text fails to parse and leaves price at 0.
            int.TryParse(m_inputNum.text, out price);
            m_parentPanel.SetSellPrice(price);
        }
    }
}
