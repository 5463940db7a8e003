/*
 * Plays a scripted exchange of lines among NPC dancers. The constructor splits the source text on
 * '$', keeps entries that start with a {header}, maps each distinct header to a dancer and arms
 * the talk. Update then steps a three-state cycle: show a line, wait more than 2 seconds of real
 * time, then advance. Subclasses override StartTalk and EndTalk to change what one cycle shows and
 * when the talk ends.
 */
using Common;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace NpcDancer
{
    class NpcDancerTalk
    {
        private NpcDancer mCurNpcDancer;
        protected bool mIsBeginTalk;
        /// <summary>
        /// Talk state: 0 means show the next line, 1 means a line is on screen and waiting, 2 means
        /// the line is finished.
        /// </summary>
        protected int mTrigger;
        /// <summary>
        /// Measured in real time, so the wait does not depend on Time.timeScale.
        /// </summary>
        protected float mTalkStartPoint;
        private int mTalkIndex;
        private Common.CommonHelper.Clocks mTalkClocks;
        protected List<string> mContentList = new List<string>();
        protected List<string> mNpcOrderList = new List<string>();
        //NPC序列号&对象挂接
        protected Dictionary<string, NpcDancer> mNpcDancerList = new Dictionary<string, NpcDancer>();
        /// <summary>
        /// Matches a header: '{' at the start of the entry, then non-space characters up to a '}'.
        /// For '{A}&lt;3&gt;Hi' it yields '{A}'.
        /// </summary>
        protected string REGEX_ORDER = @"^\{\S{1,}\}";
        /// <summary>
        /// Matches an expression tag: digits in angle brackets, such as '&lt;3&gt;'.
        /// </summary>
        protected string REGEX_PLIZ = @"<\d{1,}>";

        public NpcDancerTalk(string sourceData, List<NpcDancer> dancerList)
        {
            if (string.IsNullOrEmpty(sourceData)) return;
            // Input without any '$' is ignored completely, even if it is a single valid line, and
            // the talk never starts.
            if (!sourceData.Contains("$")) return;
            
            string[] mSources = sourceData.Split(new char[1] { '$' }, StringSplitOptions.RemoveEmptyEntries);
            if (mSources == null) return;
            if (mSources.Length == 0) return;
            if (dancerList == null) return;
            if (dancerList.Count == 0) return;

            //初始化NPC
            foreach (NpcDancer npc in dancerList)
            {
                if (npc == null) continue;
                npc.Talk("");
                npc.Expression(0);
            }

            // Entries are walked backwards so RemoveAt does not shift the ones not yet visited. As
            // a result, headers are collected in reverse order: '{A}Hi${B}Yo' gives {B} and then
            // {A}.
            List<string> list = new List<string>(mSources);
            /**************删除无效的对话内容*****************/
            //删除无命令头的对话内容
            for (int idx = list.Count - 1;idx >= 0; idx--)
            {
                string content = list[idx];
                if (Regex.IsMatch(content, REGEX_ORDER) == false)
                {
                    list.RemoveAt(idx);
                    continue;
                }
                //所有NPC唯一的命令头
                Match _mOrder = Regex.Match(content, REGEX_ORDER);
                if (_mOrder.Success)
                {
                    string mOrder = _mOrder.Value;
                    if (mNpcOrderList.Contains(mOrder) == false)
                    {
                        //加入NPC命令头
                        mNpcOrderList.Add(mOrder);
                    }
                }
            }

            //保存关键信息
            mContentList = list;

            //随机选择这些NPC站上去
            if (dancerList != null && dancerList.Count > 0)
            {
                //设定随机种子
                UnityEngine.Random.InitState(0);
                // Seeding with 0 just before the draw gives the same starting dancer on every run.
                // Headers are then assigned round-robin from that index, wrapping to 0, so when
                // there are more headers than dancers, one dancer serves several headers.
                int rand = UnityEngine.Random.Range(0, dancerList.Count - 1);
                foreach (string dancer in mNpcOrderList)
                {
                    NpcDancer mDancer = dancerList[rand];
                    mNpcDancerList.Add(dancer, mDancer);
                    rand++;
                    if (rand > dancerList.Count - 1)
                    {
                        rand = 0;
                    }
                }
            }

			// Start only arms the talk; the first line appears on the next Update.
			Start ();
        }

        private void Start()
        {
            // The talk stays off if parsing left no line, no header or no dancer mapping.
            if (mContentList.Count == 0) return;
            if (mNpcOrderList.Count == 0) return;
            if (mNpcDancerList.Count == 0) return;
            mIsBeginTalk = true;
        }

        //开始对话
        protected virtual void StartTalk()
        {
            if (mTalkIndex >= mContentList.Count)
            {
                mIsBeginTalk = false;
                return;
            }

            string mContent = mContentList[mTalkIndex];
            Match mMatch = Regex.Match(mContent, this.REGEX_ORDER);
            if (mMatch.Success)
            {
                NpcDancer dancer = this.mNpcDancerList[mMatch.Value];
                // A null dancer returns with mTrigger still 0, so the same line is retried on
                // every Update.
                if (dancer == null) return;

                //清除上一个说话人的内容
                if (this.mCurNpcDancer != null)
                {
                    this.mCurNpcDancer.Talk("");
                    this.mCurNpcDancer.Expression(0);
                }

                // Example: '{A}<3>Hi' becomes '<3>Hi', then Expression(3) is played and 'Hi' is
                // shown. Every <digits> tag is stripped, but only the first sets the expression.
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
                this.mCurNpcDancer = dancer;
                // Moves to the waiting state; Update sets 2 once more than 2 seconds of real time
                // have passed.
                this.mTrigger = 1;
                this.mTalkStartPoint = Time.realtimeSinceStartup;
            }

        }

        //结束对话
        protected virtual void EndTalk()
        {
            // When the talk ends, the last line stays on screen, because only StartTalk clears the
            // previous speaker.
            this.mTalkIndex++;
            if (this.mTalkIndex >= this.mContentList.Count)
            {
                this.mIsBeginTalk = false;
            }
            this.mTrigger = 0;
        }

        public void Update()
        {
            // Each call makes at most one state step, so a line takes the 2-second wait plus one
            // frame for StartTalk and one for EndTalk.
            if (!this.mIsBeginTalk) return;
            if (this.mTrigger == 0)
            {
                this.StartTalk();
            }
            else if (this.mTrigger == 1)
            {
                if ((Time.realtimeSinceStartup - this.mTalkStartPoint) > 2)
                {
                    this.mTrigger = 2;
                }
            }
            else if (this.mTrigger == 2)
            {
                this.EndTalk();
            }
        }

        public bool BeginTalk
        {
            get { return this.mIsBeginTalk; }
        }
    }
}
