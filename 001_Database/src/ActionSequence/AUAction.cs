/*
 * Wraps a delegate as a sequence step: OnBegin calls it when it is set, skips a null one, and
 * reports true either way.
 */
namespace ActionSequence
{
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class AUAction : ActionUnit
    {
        public AUAction(Action action)
        {
            this.mAction = action;
        }

        public override bool OnBegin()
        {
            if (this.mAction != null)
            {
                this.mAction();
            }
            return true;
        }

        private Action mAction;
    }
}
