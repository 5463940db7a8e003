/*
 * Shows every parsed line at once instead of one after another: a single StartTalk gives each line
 * to its dancer, and after the same 2-second real-time wait EndTalk stops the talk.
 */
using Common;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;

namespace NpcDancer
{
    class NpcDancerTalkTogether : NpcDancerTalk
    {
        public NpcDancerTalkTogether(string sourceData, List<NpcDancer> dancerList) :
            base(sourceData, dancerList)
        {
        }

        //开始对话
        protected override void StartTalk()
        {
            if (this.mContentList.Count == 0)
            {
                this.mIsBeginTalk = false;
                return;
            }

            // Lines are applied in list order, and each one first clears its dancer, so when
            // several lines share a header the last one's text and expression win.
            foreach (string content in mContentList)
            {
                string mContent = content;
                Match mMatch = Regex.Match(mContent, this.REGEX_ORDER);
                if (mMatch.Success)
                {
                    NpcDancer dancer = this.mNpcDancerList[mMatch.Value];
                    // A null dancer aborts the whole pass with mTrigger still 0, so the lines
                    // already shown are cleared and shown again on the next Update.
                    if (dancer == null) return;

                    //清除对话內容;
                    dancer.Talk("");
                    dancer.Expression(0);

                    mContent = Regex.Replace(mContent, this.REGEX_ORDER, "");

                    //播放动作
                    Match mPliz = Regex.Match(mContent, this.REGEX_PLIZ);
                    if (mPliz.Success)
                    {
                        string strPliz = Regex.Replace(mPliz.Value, @"(<|>)", "");
                        mContent = Regex.Replace(mContent, this.REGEX_PLIZ, "");
                        dancer.Expression(int.Parse(strPliz));
                    }

                    dancer.Talk(mContent);
                }

            }

            //进入下一个状态
            this.mTrigger = 1;
            this.mTalkStartPoint = Time.realtimeSinceStartup;
        }

        //结束对话
        protected override void EndTalk()
        {
            // Ends after a single cycle and leaves all the lines on screen.
            this.mIsBeginTalk = false;
        }

    }
}
