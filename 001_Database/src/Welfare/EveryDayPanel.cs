/*
 * Shows the daily sign-in reward panel. Once its UI resources are loaded, it caches child widgets
 * and starts three asynchronous texture loads: two character pictures and a background. It then
 * lays out the reward items of the first sign-in entry from WelfareManager and sets the sign-in
 * buttons from that entry's state. Clicking the sign-in button only sends an EveryDaySignIn
 * message. The visible button state changes only when ChangeBtnState is called, which does nothing
 * until OnUIResLoaded has set isAwake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;
using Common;
using Res;
using PelnoTra;
using Network;
using Network.Messages;
using Locale;

namespace Welfare
{
    /// <summary>
    /// 每日签到
    /// </summary>
    public class EveryDayPanel : UIScene
    {
        string m_bgPath = "Textures/UI/QianDao_bak";
        string m_roleOneName = "Textures/Image_npc/NpcShow_21";
        string m_roleTwoName = "Textures/Image_npc/NpcShow_18";

        /// <summary>
        /// Set true in OnUIResLoaded once the button and animation references exist; ChangeBtnState
        /// is ignored while it is false.
        /// </summary>
        private bool isAwake = false;

        // 签到信息
        private SignInInfo[] checkInfo;

        // 日常奖励描述
        UILabel m_desc = null;
        // 签到物品列表
        GameObject m_goodsParent = null;

        // 签到按钮
        GameObject m_clickBtn = null;
        GameObject m_clickedBtn = null;

        /// <summary>
        /// Animation on the checked-button object; ChangeBtnState plays it only for the Checked
        /// state with playAni set.
        /// </summary>
        Animation m_checkInAni = null;

        /// <summary>
        /// Items per row in SetCurItems, and the most columns a row is centred over.
        /// </summary>
        private const int MaxShowCount = 4;

        /// <summary>
        /// 初始化ui
        /// </summary>
        protected override void OnUIResLoaded()
        {
            isAwake = true;

            checkInfo = Singleton<WelfareManager>.Instance.m_checkInInfo;

            m_desc = rootTransform.FindChild("Describel").GetComponent<UILabel>();
            m_goodsParent = rootTransform.FindChild("Goods").gameObject;

            m_clickBtn = rootTransform.FindChild("CheckButton").gameObject;
            m_clickedBtn = rootTransform.FindChild("CheckedButton").gameObject;
            m_checkInAni = m_clickedBtn.GetComponent<Animation>();

            // The callback clears its captured reference after running; when that reference
            // compares equal to null, the loaded texture is unloaded instead of being shown.
            EveryDayPanel tPanel = this;
            TextureLoader.AsyncLoadTexture(m_roleOneName, delegate(UnityEngine.Object retObject)
            {
                Texture2D tex = retObject as Texture2D;
                if (tPanel != null)
                {
                    
                    UITexture picRoleOne = rootTransform.FindChild("RoleOne").GetComponent<UITexture>();
                    if (picRoleOne != null && tex != null)
                    {
                        picRoleOne.mainTexture = tex;
                        // The widget takes the texture's pixel size before ResizeUIByObj adjusts
                        // it by the loaded object.
                        picRoleOne.width = tex.width;
                        picRoleOne.height = tex.height;
                        TextureLoader.ResizeUIByObj(picRoleOne, retObject);
                    }
                    m_dynaUsedTextures.Add(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
                tPanel = null;
            }, 0);

            EveryDayPanel tPanel2 = this;
            TextureLoader.AsyncLoadTexture(m_roleTwoName, delegate(UnityEngine.Object retObject)
            {
                Texture2D tex = retObject as Texture2D;
                if (tPanel2 != null)
                {

                    UITexture picRoleTwo = rootTransform.FindChild("RoleTwo").GetComponent<UITexture>();
                    if (picRoleTwo != null && tex != null)
                    {
                        picRoleTwo.mainTexture = tex;
                        picRoleTwo.width = tex.width;
                        picRoleTwo.height = tex.height;
                        TextureLoader.ResizeUIByObj(picRoleTwo, retObject);
                    }
                    m_dynaUsedTextures.Add(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
                tPanel2 = null;
            }, 0);

            EveryDayPanel tPanel3 = this;
            TextureLoader.AsyncLoadTexture(m_bgPath, delegate(UnityEngine.Object retObject)
            {
                Texture2D tex = retObject as Texture2D;
                if (tPanel3 != null)
                {
                    UITexture bg = rootTransform.FindChild("LeftBg/LeftBgBak").GetComponent<UITexture>();
                    if (bg != null && tex != null)
                    {
                        bg.mainTexture = tex;
                    }
                    m_dynaUsedTextures.Add(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
                tPanel3 = null;

            }, 0);

            // Runs after the buttons and animation are found, since it calls ChangeBtnState, which
            // uses them.
            InitEveryData();

            // Sends the sign-in request only while entry 0 holds raw state 0, the same value
            // InitEveryData casts to CheckState; nothing on screen changes here.
            UIEventListener.Get(m_clickBtn).onClick = delegate(GameObject _go)
            {
                int index = 0;

                if(checkInfo != null && checkInfo[index] != null)
                {
                    if(checkInfo[index].m_signState == 0)
                    {
                        EveryDaySignIn msgEveryDay = new EveryDaySignIn();
                        Network.Networker.Instance.SendMessage(msgEveryDay);
                    }
                }
            };
        }

        void OnEnable()
        {
            // Stops the check-in animation whenever the panel is enabled, so it plays only when
            // ChangeBtnState later asks for it.
            m_checkInAni.enabled = false;
        }

        /// <summary>
        /// 改变签到按钮状态情况
        /// </summary>
        /// <param name="state">状态</param>
        public void ChangeBtnState(CheckState state, bool playAni)
        {
            if (isAwake)
            {
                // Check shows the clickable button, Checked the signed button, and UnCheck hides
                // both; any other value leaves both buttons as they were.
                switch (state)
                {
                    case CheckState.Check:
                        m_clickBtn.SetActive(true);
                        m_clickedBtn.SetActive(false);
                        break;
                    case CheckState.Checked:
                        m_clickBtn.SetActive(false);
                        m_clickedBtn.SetActive(true);
                        break;
                    case CheckState.UnCheck:
                        m_clickBtn.SetActive(false);
                        m_clickedBtn.SetActive(false);
                        break;
                }

                // Every call that is not Checked with playAni disables the animation, so opening
                // the panel in the Checked state, where InitEveryData passes false, does not
                // replay it.
                if (playAni && state == CheckState.Checked)
                {
                    m_checkInAni.enabled = true;
                    m_checkInAni.Play("CheckIn");
                }
                else
                {
                    m_checkInAni.enabled = false;
                }
            }
        }

        /// <summary>
        /// 初始化每日签到数据
        /// </summary>
        private void InitEveryData()
        {
            int index = 0;

            // Only the first sign-in entry drives the items and buttons; with a null array or a
            // null first entry, nothing is filled in.
            if (checkInfo != null && checkInfo[index] != null)
            {
                SetCurItems(checkInfo[index].m_itemList);

                ChangeBtnState((CheckState)checkInfo[index].m_signState,false);
            }
        }

        /// <summary>
        /// 设置当前签到物品
        /// </summary>
        /// <param name="itemList"></param>
        void SetCurItems(List<SignItem> itemList)
        {
            if(itemList != null)
            {
                for(int i = 0;i < itemList.Count;i++)
                {
                    GameObject curItem = null;

                    curItem = ItemSet.SetItem(m_goodsParent, (int)itemList[i].m_itemID, (uint)itemList[i].m_itemNumber, true);
                    if (curItem != null)
                    {
                        // Counts the items left from the start of this item's row, capped at
                        // MaxShowCount, so a short last row is centred on its own width.
                        int showCount = itemList.Count - (int)(i/MaxShowCount) * MaxShowCount;
                        showCount = showCount > MaxShowCount ? MaxShowCount : showCount;

                        curItem.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
                        // Column i % 4 is spaced 100 apart and shifted left by 50*(showCount-1) to
                        // centre the row, and row i / 4 moves up by 100. With 6 items, row 0 sits
                        // at x -150, -50, 50, 150 and row 1 (showCount 2) at x -50, 50 with y 100.
                        curItem.transform.localPosition = new Vector3((int)(i % MaxShowCount) * 100 - 50 * (showCount - 1), (int)(i / MaxShowCount) * 100, 0);
                        // The name carries the item ID, so the click handler can parse it back
                        // with int.TryParse and open that item's tips beside the clicked object.
                        curItem.name = itemList[i].m_itemID.ToString();
                        UIEventListener.Get(curItem).onClick = delegate(GameObject _go)
                        {
                            if (_go != null)
                            {
                                int itemId = -1;
                                if (int.TryParse(_go.name, out itemId))
                                {
                                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)itemId, _go);
                                }
                            }
                        };
                    }
                }
            }
        }
    }
}
