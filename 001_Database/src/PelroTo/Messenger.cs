/*
 * Messenger over a pool of Message objects, with one shared instance created on first access.
 * PostMessage takes a pooled message from the base class and stamps it with a message id. Call
 * allocates a message, sets its id, lets the caller write parameters through a callback, resets
 * its reader and passes it to the base Call, which reports success as a bool.
 */
using System;
using Common.BitMsger;
using Network.Messages;
using Common;
using BaseMessage = Common.BitMsger.BaseMessage;

namespace PelroTo
{
    public class Messenger : MessageDaemon
    {
        /// <summary>
        /// Pool size for the shared instance, and the size used when the constructor receives 0.
        /// </summary>
        const int PoolSize = 100;

        private static Messenger _sharedInstance = null;
        public static Messenger sharedInstance
        {
            get
            {
                if (null == _sharedInstance)
                {
                    _sharedInstance = new Messenger(PoolSize);
                }
                return _sharedInstance;
            }
        }

        /// <summary>
        /// Any nonzero poolSize is passed to the base as given; 0 falls back to PoolSize.
        /// </summary>
        public Messenger(int poolSize = 0)
            : base(poolSize == 0 ? PoolSize : poolSize, typeof(Message))
        {
        }               

        BaseMessage PostMessage(float delayTime = 0.0f)
        {
            return null;
        }
        public Message PostMessage(MessageId id, float delayTime = 0.0f)
        {
            // The id is set only when the pooled object is a Message; otherwise null is returned.
            var retMsg = base.PostMessage(delayTime) as Message;
            if (retMsg != null)
            {
                retMsg.id = (int)id;
            }
            return retMsg;
        }

        public bool Call(MessageId id, Action<Message> fillParam = null)
        {
            // Returns false when the pool gives no proxy.
            MessageProxy retMsg = AllocMsg();
            if (retMsg != null)
            {
                Message realMsg = retMsg.msg as Message;
                if (realMsg != null)
                {
                    realMsg.id = (int)id;
                }
                if (realMsg != null && fillParam != null)
                {
                    fillParam(realMsg);
                    // The reader is reset only after the callback has written parameters.
                    realMsg.ResetReader();
                }
                return Call(realMsg);
            }
            return false;
        }
    }
}
