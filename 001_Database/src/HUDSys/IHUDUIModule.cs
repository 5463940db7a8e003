/*
 * Internal contract for a HUD UI module: its size, the transforms that hold cached, hideable,
 * always-shown and template HUD nodes, and a shutdown switch.
 */
using UnityEngine;
namespace HUDSys
{
    interface IHUDUIModule
    {
        /// <summary>
        /// Width and Height are read-only; implementers only expose them.
        /// </summary>
        float Width
        {
            get;
        }
        float Height
        {
            get;
        }

        /// <summary>
        /// HUD组的回收节点
        /// </summary>
        Transform UINodeCache
        {
            get;
        }

        /// <summary>
        /// HUD组中可被隐藏的节点
        /// </summary>
        Transform UINodeRemovableShow
        {
            get;
        }

        /// <summary>
        /// HUD组中不可被隐藏的节点
        /// </summary>
        Transform UINodeImmovableShow
        {
            get;
        }

        
		/// <summary>
		/// HUD组的模板库，用于HUD复用
		/// </summary>
		Transform UINodeTemplateLib
		{
			get;
		}
		
        
        /// <summary>
        /// HUD关闭接口
        /// </summary>
        void ShutDown(bool value);
    }
}
