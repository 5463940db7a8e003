/*
 * Plain data holder pairing a name string with an integer count.
 */
using UnityEngine;
using Locale;

namespace Locale
{
    public class MagicCrystalGetInfo
    {
        public string name;
        public int num;
    }
}
