using UnityEngine;
using Locale;
using Skill.ValueTable.Tables;

namespace Locale
{
    /// <summary>
    /// Holds a name and a count.
    /// </summary>
    public class MagicCrystalGetInfo
    {
        public string name;
        public int num;
    }
}
