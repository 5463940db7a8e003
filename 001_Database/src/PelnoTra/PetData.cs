using System.Collections.Generic;
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
    /// <summary>
    /// 缓存的宠物：what a local pet keeps across a scene change, to be rebuilt from.
    /// </summary>
    public class PetData
    {
        public ulong code;
        public ulong host;
        public EntitySkin skin;
        public Transform trans;
        public bool isMount;
        public bool isSleep;
        // Indexed by PetDataIndex.
        public List<object> data = new List<object>();
    }
}
