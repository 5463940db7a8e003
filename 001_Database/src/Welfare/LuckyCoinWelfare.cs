/*
 * Fills the lucky-coin welfare page with the player's coin count, up to five showcase items from
 * the lottery table, one text row per coin-gain record, localized captions and an asynchronously
 * loaded background. All data is read from LuckyCoinLogic when the UI resources load, in this
 * order: count, records, captions, icons, background. One button closes the welfare panel and
 * walks the player to a fixed NPC; the other sends a one-key give request to the server. Showcase
 * icons are named by their item id so their click handler can recover it for the tip panel.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Res;
using Locale;
using Network;
using Network.Messages;
using Database;
using Common;
using Game;
using Goods;
using PelnoTra;


namespace Welfare
{
    public class LuckyCoinWelfare : UIScene
    {

        #region 组件节点

        UILabel m_luckyCoinNum;
        Transform m_goHead;
        Transform m_giveBack;
        Transform m_giveRecordPanel;

        /// <summary>
        /// Slot roots Goods/1 to Goods/5; index i holds the slot for the i-th showcase item.
        /// </summary>
        List<Transform> m_goodsTrans = new List<Transform>();

        #endregion

        #region 内部参数，字段
        /// <summary>
        /// NPC id that the GoTo button passes to MoveToNpcById.
        /// </summary>
        const int m_pathfindingNPC = 370;
        /// <summary>
        /// Caps both the number of slot roots looked up and the number of showcase items
        /// GetShowItem returns, so items and slots line up one to one.
        /// </summary>
        const int m_maxGoodsNum = 5;


        private string m_bgPath = "Textures/UI/laba";
        #endregion

        protected override void OnUIResLoaded()
        {
            m_luckyCoinNum = rootTransform.Find("LuckIcon/Num").GetComponent<UILabel>();
            m_goHead = rootTransform.Find("FriendsSend/Btn/GoTo");
            m_giveBack = rootTransform.Find("FriendsSend/Btn/GiveBack");
            m_giveRecordPanel = rootTransform.Find("FriendsSend/Content/ContentPanel");

            Transform goodsRootTrans =  rootTransform.Find("Goods");
            // Slot names are 1-based, so index 0 looks up Goods/1.
            for (int i = 0; i < m_maxGoodsNum; i++)
            {
                m_goodsTrans.Add(goodsRootTrans.Find((i + 1).ToString()));
            }

            UIEventListener.Get(m_goHead.gameObject).onClick += OnClick_GoTo;
            UIEventListener.Get(m_giveBack.gameObject).onClick += OnClick_GiveBack;

            // 渲染数据
            WriteLuckyCoinNum();
            LoadLuckyCoinGain(Singleton<LuckyCoinLogic>.Instance.gainLucyCoinInfoList);

            // 文字信息
            FillFont();

            // 设置item
            SetGoodsIcon(GetShowItem());
            
            // The callback checks this captured reference. When it is null, the texture is
            // unloaded rather than attached, and the reference is cleared at the end so the
            // closure no longer holds the panel.
            LuckyCoinWelfare tPanel = this; 

            // 设置背景图片
            TextureLoader.AsyncLoadTexture(m_bgPath, delegate(UnityEngine.Object retObject)
            {
                Texture2D texture = retObject as Texture2D;
                if (tPanel != null)
                {
                    UITexture rightTexture = rootTransform.FindChild("BG/LeftBgBak").GetComponent<UITexture>();
                    if (rightTexture != null && texture != null)
                    {
                        rightTexture.mainTexture = texture;
                    }
                    // The texture is added to m_dynaUsedTextures even when the UITexture lookup
                    // fails.
                    m_dynaUsedTextures.Add(texture);                    
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture);
                }
                tPanel = null;
            }, 0);

        }

        #region 功能接口

        /// <summary>
        /// 设置icon图片
        /// </summary>
        /// <param name="itemList">抽奖表内的道具id</param>
        void SetGoodsIcon(List<int> itemList)
        {
            // A null list leaves the slots empty, and ids beyond the number of slots are ignored.
            if (itemList != null)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    if (i < m_goodsTrans.Count)
                    {
                        // Each icon is created under slot i with a count of 1, given a 100 by 100
                        // collider, centred in the slot and renamed to its item id.
                        GameObject trans = ItemSet.SetItem(m_goodsTrans[i].gameObject, itemList[i], 1, false, false);
                        if (trans != null)
                        {
                            trans.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
                            trans.transform.localPosition = Vector3.zero;
                            trans.name = itemList[i].ToString();
                            UIEventListener.Get(trans).onClick = delegate(GameObject _go) 
                            {
                                if (_go != null)
                                {
                                    int goodsID = -1;
                                    // The item id is parsed back from the object name; a name that
                                    // is not a number shows no tip.
                                    if (int.TryParse(_go.name, out goodsID))
                                    {
                                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(goodsID, _go, true, null, null, null, true);
                                    }
                                }
                                
                            };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the lottery table in order and collects Item_id from rows whose Is_show equals 1,
        /// stopping at five. For example, if the shown rows are the 2nd, 3rd, 5th, 6th, 8th and
        /// 9th, the 9th is left out. A null table yields an empty list.
        /// </summary>
        List<int> GetShowItem()
        {

            List<int> ret = new List<int>();

            CfgLottery[] lotterys = CfgLottery.GetAll();
            int i = 0;
            if (lotterys != null)
            {
                for (int id = 0; id < lotterys.Length; id++)
                {
                    CfgLottery lottery = lotterys[id];
                    if (lottery != null && lottery.Is_show == 1)
                    {
                        ret.Add(lottery.Item_id);
                        i++;
                        if (i >= m_maxGoodsNum)
                        {
                            break;
                        }
                    }
                }
            }
            return ret;
        }


        public void Destroy()
        {
            
        }

        /// <summary>
        /// 渲染文字
        /// </summary>
        void FillFont()
        {
            rootTransform.Find("Describel").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.luckDraw_welfareDesc);
            rootTransform.Find("FriendsSend/Title/Desc").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.luckDraw_sendDescTitle);
            rootTransform.Find("FriendsSend/Btn/GoTo/Desc").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.luckDraw_btnGotoLuckDraw);
            rootTransform.Find("FriendsSend/Btn/GiveBack/Desc").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.luckDraw_btnGiveBack);
        }

        /// <summary>
        /// 渲染玩家自己拥有的奇遇币数目
        /// </summary>
        void WriteLuckyCoinNum()
        {
            int curNum = Singleton<LuckyCoinLogic>.Instance.luckyCoinNum;
            m_luckyCoinNum.text = curNum.ToString();
        }

        /// <summary>
        /// 渲染玩家赠送的好友
        /// </summary>
        void LoadLuckyCoinGain(List<GainLuckyCoinInfo> m_gainlockyCoinInfoList)
        {
            // A null list adds no rows.
            if (m_gainlockyCoinInfoList != null)
            {
                int startY = 100;
                for (int i = 0; i < m_gainlockyCoinInfoList.Count; i++)
                {
                    GainLuckyCoinInfo info = m_gainlockyCoinInfoList[i];

                    // The record prefab is loaded synchronously once per record, and nothing is
                    // added for a record whose load returns null.
                    UnityEngine.Object originalObj = ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>(@"UI/Panel/WelfarePanel/GiveRecord");
                    if (originalObj != null)
                    {
                        GameObject obj = GameObject.Instantiate(originalObj) as GameObject;

                        UILabel label = obj.transform.GetComponent<UILabel>();
                        if (label != null)
                        {
                            // m_time is split into minutes and seconds, and each part is
                            // zero-padded when below 10: 125 gives 2 and 5, shown as 02 and 05,
                            // while 754 gives 12 and 34 unchanged.
                            uint minute = info.m_time / 60;
                            uint second = info.m_time % 60;
                            
                            StringBuilder temp = StringUtils.newStringBuilder;
                            temp.Append("0");
                            temp.Append(minute.ToString());
                            string finalMinute = minute > 9 ? minute.ToString() : temp.ToString();
                            temp = StringUtils.newStringBuilder;
                            temp.Append("0");
                            temp.Append(second.ToString());
                            string finalSecond = second > 9 ? second.ToString() : temp.ToString();

                            // The localized format takes minutes, seconds and the friend name as
                            // arguments 0, 1 and 2.
                            string content = String.Format(TextManager.GetText_S(TextDef.luckDraw_sendDesc), finalMinute, finalSecond, GetFriendsName(info.m_friendID));
                            label.text = content;
                        }

                        obj.transform.parent = m_giveRecordPanel;
                        // Rows stack downward 50 units apart starting from y = 100, so the third
                        // record sits at y = 0.
                        obj.transform.localPosition = new Vector3(10, startY - i * 50, 0);
                        obj.transform.localScale = Vector3.one;

                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty string when FriendsManager has no entry for the id, so the record still
        /// shows, just without a name.
        /// </summary>
        string GetFriendsName(UInt64 friendID)
        {
            string ret = string.Empty;
            Friend2InfoFormal friendInfo = Singleton<FriendsManager>.Instance.GetFriendInfo(friendID);
            if (friendInfo != null)
            {
                ret = friendInfo.m_base.m_simple.m_name;
            }
            return ret;
            
        }
        #endregion

        #region ui响应事件
        void OnClick_GoTo(GameObject go)
        {
            // The welfare panel is closed before the move starts.
            CloseWelfarePanel();

            Singleton<Daily.DailyManager>.Instance.MoveToNpcById(m_pathfindingNPC);
        }

        void OnClick_GiveBack(GameObject go)
        {
            // 点击一键赠送
            U2GS_OneKeyGiveLucky msg = new U2GS_OneKeyGiveLucky();
            Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// 关闭福利界面
        /// </summary>
        void CloseWelfarePanel()
        {
            // Nothing is closed when TryWelfarePanel returns null.
            var panel = Singleton<SinglePanelMgr>.Instance.TryWelfarePanel();
            if (panel != null)
                UIManager.Instance.CloseScene(panel, true);
        }
        #endregion
    }

}
