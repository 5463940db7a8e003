/*
 * Supplies a message base whose Dispose, Clone (which returns null), PreCall and PostCall do
 * nothing until a subclass overrides them, plus MessageProxy, which pairs a message with a float
 * delay.
 */
using System;

namespace Common.BitMsger
{
    public class BaseMessage :IDisposable, ICloneable
    {
        public virtual void Dispose() { }

        public virtual object Clone()
        { return null; }

        public virtual void PreCall()
        {
        }

        public virtual void PostCall()
        {
        }
    }

    public class MessageProxy
    {
        public BaseMessage msg;
        public float delay;

        public MessageProxy(BaseMessage rawMsg)
        {
            msg = rawMsg;
        }

        /// <summary>
        /// Zeroes only the delay; the wrapped message stays attached.
        /// </summary>
        public void Reset()
        {
            delay = 0;
        }
    }
}
