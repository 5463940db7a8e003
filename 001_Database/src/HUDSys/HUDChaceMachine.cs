/*
 * Retries deferred work. Each queued Func<bool> runs once per Refrash until it returns true or has
 * failed more than 30 times, and is then dropped. Owners queue actions with AddChaceAction and
 * must keep calling Refrash to drive the retries.
 */
using System;
using System.Collections.Generic;
using PelnoTra;
using PelroTo;


namespace HUDSys
{
    /// <summary>
    /// 追踪机：
    /// 
    /// 用于赶不上当前帧做的事情，等到有空闲的时候由追踪机来完成。
    /// 
    /// 目前意向是：主要是用来注册调用，将Unity Awake后30帧的未注册回调从追踪机中复活，来解决Unity回调函数排序的问题
    /// 由于HUD系统本身含有元素管理机制，具有一定是安全性，在不频繁调用的情况下暂时不用考虑安全性问题
    /// 
    /// </summary>
    class HUDChaceMachine
    {
        const int mChaceFrames = 30;
        List<ChaceAction> mActionList = new List<ChaceAction>();
        public HUDChaceMachine()
        {
        }
        ~HUDChaceMachine()
        {
        }

        public void AddChaceAction(Func<bool> action)
        {
            ChaceAction backAction = new ChaceAction();
            backAction.mUnusedTime = 0;
            backAction.mAction = action;
            // New actions go to the front while Refrash walks from the back, so older actions run
            // first and removing an entry during the loop skips no others.
            mActionList.Insert(0, backAction);
        }

        public void AddChaceAction(global::PelnoTra.Character character, Func<bool> action)
        {
            if (null == action)
            {
                return;
            }

            if (character == null)
            {

                ChaceAction backAction = new ChaceAction();
                backAction.mUnusedTime = 0;
                backAction.mAction = action;
                mActionList.Insert(0, backAction);                
            }
            else
            {
                // When a character is given, the action runs once immediately and its result is
                // ignored; it is queued only when character is null.
                action.Invoke();
            }
        }

        public void Refrash()
        {
            if (mActionList.Count > 0)
            {
                for (int i = mActionList.Count - 1; i >= 0; i--)
                {
                    if (mActionList[i].mAction.Invoke() == true)
                    {                       
                        mActionList.RemoveAt(i);
                    }
                    else
                    {
                        mActionList[i].mUnusedTime++;

                        // mUnusedTime counts failed runs, so an action that always returns false
                        // runs 31 times. The 31st failure raises the count to 31, which exceeds
                        // mChaceFrames, and the action is removed.
                        if (mActionList[i].mUnusedTime > mChaceFrames)
                        {
                            
                            mActionList.RemoveAt(i);
                        }
                    }
                }
            }
        }


        class ChaceAction
        {
            public int mUnusedTime = 0;
            public Func<bool> mAction;
        }
    }
}
