/*
 * Holds only an empty constructor and does not derive from ActionUnit.
 */
namespace ActionSequence
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class AUMoveToMap
    {
        public AUMoveToMap()
        {
        }
    }
}
