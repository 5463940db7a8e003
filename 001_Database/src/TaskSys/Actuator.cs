/*
 * Runs one step of a task as a chain of actions polled once per update. Each Actuator calls its
 * Func<bool?> until it returns true or null, then passes polling on to the next Actuator in its
 * chain. The head reports true only when its own action and every later step have reported done. A
 * null from an action ends the chain at that step, and Reset rewinds the whole chain so it can run
 * again.
 */
using System;

namespace TaskSys
{
    /// <summary>
    /// 保存每个状态的策略
    /// </summary>
    class Actuator
    {
        public Actuator(Func<bool?> funcAction)
        {
            mUpdateAction = funcAction;
        }   

        bool? mMark = false; // 当前是否结束
        bool? mResult = false;// 当前Action是否结束
        /// <summary>
        /// 操纵状态机的行为
        /// </summary>
        /// <returns>下一个状态的标识，为真，当前状态结束。</returns>
        public bool? Refrash()
        {
            if (mMark == true)
            {
                return mMark;
            }
            else if (mUpdateAction == null)
            {
                mMark = true;
                return mMark;
            }
            if (mResult == false)
            {
                // The action is not called again once it has returned true or null.
                mResult = mUpdateAction();
            }
            if (mResult == true)
            {
        
                if (mNextActuator != null)
                {
                   mMark = mNextActuator.Refrash();
                }
                else
                {
                    mMark = true;
                }
            }
            else if(mResult == null)
            {
                mMark = true;
            }
            // Set only after a call with a non-null action, so IsFlying reports false before the
            // first poll.
            mIsStart = true;
     
            return mMark;
        }

        /// <summary>
        /// Rewinds this step and all later steps; mIsStart stays set.
        /// </summary>
        public void Reset()
        {
            mMark = false;
            mResult = false;
            if (mNextActuator != null)
            {
                mNextActuator.Reset();
            }
        }

        /// <summary>
        /// Appends to the tail: setting A.NextActuator to B and then to C gives A→B→C, not a
        /// replacement.
        /// </summary>
        public Actuator NextActuator
        {
            set
            {
                if (mNextActuator == null)
                {
                    mNextActuator = value;
                }
                else
                {
                    mNextActuator.NextActuator = value;
                }
            }
        }

        #region 判断当前任务是否在进行中
        /// <summary>
        /// 判断当前任务是否在执行
        /// </summary>
        /// <returns>返回True表正在执行，False表未开始或已结束</returns>
        public bool? IsFlying()
        {
            if (mUpdateAction == null)
            {
                return false;
            }
            else if (!mIsStart)
            {
                return false;
            }
            else
            {
                var ret = mMark;
                if (ret == null)
                {
                    return null;
                }
                else
                    return !ret.Value;
            }
        }
        #endregion

        private bool mIsStart = false;
        private Func<bool?> mUpdateAction;

        private Actuator mNextActuator;//下一步
    }
}
