/*
 * A step that keeps each ActionUnit default, so every hook returns true.
 */
namespace ActionSequence
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class AUNull : ActionUnit
    {
        public AUNull()
        {
        }
    }
}
