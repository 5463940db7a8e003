/*
 * Holds a pair of Vector4 values, Day and Night, on a GameObject.
 */
using UnityEngine;

namespace DayNightSwitch
{
    public class SkyDayNightPar : MonoBehaviour
    {
        public Vector4 Day, Night;
    }
}
