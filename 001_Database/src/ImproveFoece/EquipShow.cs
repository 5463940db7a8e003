/*
 * Builds one button for each CfgEquipmentDisplay entry whose Occupation_ID matches the player's
 * career. Buttons are cloned from a template under ChangeButton/Offset, one per frame, by a
 * coroutine. Each button passes its entry to UpdatePageInfo. The exchange button shows a system
 * prompt when curDbInfo needs a level above the player's.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Goods;
using Database;
using Common;

namespace ImproveFoece
{
    public class EquipShow : MonoBehaviour
    {
        /// <summary>
        /// Cursor into the table kept across enables, so re-enabling continues from it instead of
        /// adding the same buttons again.
        /// </summary>
        private int loadNum = 0;
        private int index = 0;
        private Database.CfgEquipmentDisplay curDbInfo;
        private GameObject btnParent;
        private GameObject btnClone;
        private UILabel btnName;
        private UILabel promptLab;
        void Awake()
        {
            btnParent = this.transform.FindChild("ChangeButton/Offset").gameObject;
            Transform tf = btnParent.transform.FindChild("Clone");
            // The template stays active but parked off screen, and cloning copies its current
            // label text.
            tf.position = GameUtil.Impossible_3DPosition;
            btnClone = tf.gameObject;
            btnName = tf.FindChild("Label").GetComponent<UILabel>();
            promptLab = this.transform.FindChild("Prompt").GetComponent<UILabel>();
            UIEventListener.Get(this.transform.FindChild("ExchangeBtn").gameObject).onClick = (GameObject _go) =>
            {
                if (curDbInfo != null && curDbInfo.level > ItemCheck.GetLevel)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.common_FightingForce));
                }
            };
        }
        void OnEnable()
        {
            StartCoroutine(InitPageBtn());
        }

        IEnumerator InitPageBtn()
        {
            CfgEquipmentDisplay[] keys = CfgEquipmentDisplay.GetAll();
            while (loadNum < keys.Length)
            {
                CfgEquipmentDisplay dbInfo = keys[loadNum];
                if (dbInfo != null)
                {
                    if (dbInfo.Occupation_ID == ItemCheck.GetCareer)
                    {
                        AddPage(dbInfo);
                        yield return new WaitForEndOfFrame();
                    }
                }
                ++loadNum;
            }
            yield break;
        }
        void AddPage(CfgEquipmentDisplay dbInfo)
        {
            // The label is set on the template before cloning so the new button carries this name.
            // Buttons stack 70 units apart in creation order.
            btnName.text = dbInfo.name;
            GameObject go = NGUITools.AddChild(btnParent, btnClone);
            if (go != null)
            {
                go.transform.localPosition = new Vector3(0f, -70 * index);
                UIEventListener.Get(go.transform.FindChild("Btn").gameObject).onClick = (GameObject _go) =>
                {
                    UpdatePageInfo(dbInfo);
                };
                index++;
            }
        }
        void UpdatePageInfo(CfgEquipmentDisplay dbInfo)
        {

        }
    }
}
