using UnityEngine;
using System.Collections.Generic;

namespace PelroTo
{
    /// <summary>
    /// Data for one loaded scene; m_id stays -1 until a scene is assigned.
    /// </summary>
    public class SceneParams
	{    
        public GameObject m_sceneObjects; // 场景对象根节点
        public int m_id = -1; // 场景ID
        public string m_sceneObjectName; // 场景对象名称
        public global::PathGridData m_pathGirdData; // 场景寻路网格数据对象
        public MapElement.MapInfoData.MapBody m_mapBody; // 地图body数据对象
        public SceneParams() 
        {
        }
	} // end of class SceneParams

    /// <summary>
    /// 跟当前场景相关的参数
    /// 比如： 地图Body、寻路格子数据、场景的GameObject等
    /// </summary>
    public class SceneParamsDict : Dictionary<int, SceneParams>
    {
    }// end of class SceneParamsDictionary

} // end of namespace PelroTo
