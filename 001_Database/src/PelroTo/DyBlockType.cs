using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// 动态阻挡类型
    /// </summary>
    public enum DyBlockType
    {
        /// <summary>
        /// None is zero, so a default block type has no blocking shape.
        /// </summary>
        None = 0,
        Circle,
        AABB,//Axis-Aligned Bounding Box
        OBB,
    }
}
