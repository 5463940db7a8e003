/*
 * Base step with three virtual hooks, OnBegin, OnRefrash and OnEnd, that each return true unless
 * overridden. Its protected constructor lets only subclasses create it, and actionQueue starts
 * empty.
 */
namespace ActionSequence
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class ActionUnit
    {
        public string actionQueue = "";
        protected ActionUnit()
        {
        }

        public virtual bool OnBegin()
        {
            return true;
        }

        public virtual bool OnEnd()
        {
            return true;
        }

        public virtual bool OnRefrash()
        {
            return true;
        }
    }
}
