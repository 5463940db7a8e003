/*
 * At construction, builds an index of which maps hold each NPC, monster, collection and
 * usable-object id, plus a graph of map connections, and then answers shortest-route queries
 * between maps. The constructor lists the minimap .bytes files to get map names and loads each
 * map's data. It records each map's triggers as edges to their destination maps, files the entity
 * ids by kind, and finally runs FloydIni over the adjacency matrix. GetShortPathIndex reads the
 * predecessor table that FloydIni fills, and GetMapInfo turns the indices it returns back into map
 * names and trigger positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using MapElement;
using Sprite = UnityEngine.Sprite;
using UnityEngine;


namespace TaskSys
{
    class EntityMappingTable
    {
        /// <summary>
        /// One known map: its name and the trigger positions that lead out of it, each tagged with
        /// the name of the map it leads to.
        /// </summary>
        public class MapInfo
        {
            public MapInfo(string mapName)
            {
                m_mapName = mapName;


            }

            public class TriggerInfo
            {
                public TriggerInfo(UnityEngine.Vector3 triggerPosition, string desMapName)
                {
                    m_triggerPosition = triggerPosition;
                    m_destinationMapName = desMapName;
                }
                public UnityEngine.Vector3 m_triggerPosition;
                public string m_destinationMapName;
            }
            public string m_mapName;
            public List<TriggerInfo> m_lstTriggers = new List<TriggerInfo>();

        }

        /// <summary>
        /// Keyed by entity id; each list holds the names of the maps where that id appears, in load
        /// order.
        /// </summary>
        Dictionary<int, List<string>> m_npcsfromMap;
        Dictionary<int, List<string>> m_monstersfromMap;
        Dictionary<int, List<string>> m_collectionsfromMap;
        Dictionary<int, List<string>> m_useableObjsfromMap;

        /// <summary>
        /// The index in this list is the row and column index used by every matrix below.
        /// </summary>
        List<MapInfo> m_mapInfos;
        int[,] m_mapAdjacentMatrix;            //地图相邻矩阵
        /// <summary>
        /// Entry [i,j] is the map just before j on the best route from i, with i itself for a
        /// direct link.
        /// </summary>
        int[,] m_shortPath;                    //最短路径里存地图index, -1 地图未连通
        int[,] m_dist;                         //用在Floyd计算中，存路径的权值
        /// <summary>
        /// Marks a missing link; it is small enough that two INF values added in the Floyd loop
        /// (1999998) still fit in an int.
        /// </summary>
        const int INF = 999999;
        string miniMapDirPath = Common.FileUtils.GetAssetRoot() + "/MapInfo/Minimap";
        
        public EntityMappingTable()
        {
            m_npcsfromMap = new Dictionary<int, List<string>>();
            m_monstersfromMap = new Dictionary<int, List<string>>();
            m_collectionsfromMap = new Dictionary<int, List<string>>();
            m_useableObjsfromMap = new Dictionary<int, List<string>>();
            m_mapInfos = new List<MapInfo>();

            //读取Mini图
            if (Directory.Exists(miniMapDirPath))
            {
                string[] fileArr = Directory.GetFiles(this.miniMapDirPath);
                for (int i = 0; i < fileArr.Length; ++i)
                {
                    if (fileArr[i].EndsWith(".bytes"))
                    {
                        // The map name is the file name up to its first underscore, so a file
                        // named town_01.bytes gives town.
                        string[] mapInfoName = (new FileInfo(fileArr[i])).Name.Split('_');
                        m_mapInfos.Add(new MapInfo(mapInfoName[0]));
                    }
                }
            }
            //初始化包含的entity以及相邻矩阵
            m_mapAdjacentMatrix = new int[m_mapInfos.Count, m_mapInfos.Count];//构造相邻table
            for (int i = 0; i < m_mapInfos.Count; ++i)
            {
                MapInfoData.MapBody mapObjs = MapInfoData.LoadSceneMsg(m_mapInfos[i].m_mapName, null, true);       //构造相邻矩阵
                if (mapObjs != null)
                {
                    // Each row starts as 0 on the diagonal and INF elsewhere before this map's
                    // triggers add links.
                    for (int j = 0; j < m_mapInfos.Count; ++j)
                    {
                        if (i == j)
                        {
                            m_mapAdjacentMatrix[i, j] = 0;
                        }
                        else
                        {
                            m_mapAdjacentMatrix[i, j] = INF;
                        }
                    }
                    for (int index = 0; index < mapObjs.mapTriggers.Count; ++index)
                    {
                        // Only triggers with in-arguments are used; their first argument is taken
                        // as the destination map name.
                        if (mapObjs.mapTriggers[index].m_inArgs != null)
                        {
                            //填充triggerTable
                            m_mapInfos[i].m_lstTriggers.Add(new MapInfo.TriggerInfo(mapObjs.mapTriggers[index].m_pos,mapObjs.mapTriggers[index].m_inArgs[0]));
                           int targetIndex = m_mapInfos.FindIndex((t) => { return t.m_mapName == mapObjs.mapTriggers[index].m_inArgs[0]; });
                            // A trigger to a map with no minimap file is still kept in
                            // m_lstTriggers but adds no edge, so routes never pass through that
                            // map.
                            if (targetIndex != -1)
                            {
                                // Every link has weight 1, so the shortest path is the one with
                                // the fewest map transitions.
                                m_mapAdjacentMatrix[i, targetIndex] = 1;
                            }
                        }
                    }
                    for (int j = 0; j < mapObjs.mapMonsterStubs.Count; ++j)
                    {
                        AddIdToDir(mapObjs.mapMonsterStubs[j].m_id, m_mapInfos[i].m_mapName, m_monstersfromMap);
                    }
                    for (int j = 0; j < mapObjs.mapNpcStubs.Count; ++j)
                    {
                        AddIdToDir(mapObjs.mapNpcStubs[j].m_id, m_mapInfos[i].m_mapName, m_npcsfromMap);
                    }
                    for (int j = 0; j < mapObjs.mapCollections.Count; ++j)
                    {
                        AddIdToDir(mapObjs.mapCollections[j].m_id, m_mapInfos[i].m_mapName, m_collectionsfromMap);
                    }
                    for (int j = 0; j < mapObjs.mapUseableObjs.Count; ++j)
                    {
                        AddIdToDir(mapObjs.mapUseableObjs[j].m_id, m_mapInfos[i].m_mapName, m_useableObjsfromMap);
                    }
                }
                else
                {
                    Common.ULogFile.sharedInstance.LogError("Mapinfo is null " + i.ToString());
                }
            }
            // Needs the finished matrix, so it runs after every map has been loaded.
            FloydIni();

        }

        #region 最短路线
        public MapInfo GetMapInfo(int mapIndex)
        {
            return m_mapInfos[mapIndex];
        }
        /// <summary>
        /// Returns map indices from the destination back to the source, both ends included. It
        /// returns null when either name is unknown or no route exists. It also returns null when
        /// both ends are the same map, because the diagonal predecessor is -1. Example: links
        /// A(0)→B(1)→C(2) give shortPath[0,2]=1 and shortPath[0,1]=0, so the walk builds [2,1,0].
        /// </summary>
        public List<int> GetShortPathIndex(string mapFrom, string mapDestination)
        {

            int fromIndex = m_mapInfos.FindIndex((t) => { return t.m_mapName.Equals(mapFrom); });
            int destinationIndex = m_mapInfos.FindIndex((t) => { return t.m_mapName.Equals(mapDestination); });

            if(fromIndex < 0 || destinationIndex < 0)
            {
                return null;
            }

           if (m_shortPath == null && fromIndex == -1 && destinationIndex == -1 && m_shortPath[fromIndex, destinationIndex] == -1)
            {
                return null;
            }
            List<int> returnPath = new List<int>();
            returnPath.Add(destinationIndex);
                
            // Follows predecessors from the destination until it reaches the source; meeting -1
            // means the pair is not connected.
            while (m_shortPath[fromIndex,destinationIndex] != fromIndex)
            {
                returnPath.Add(m_shortPath[fromIndex,destinationIndex]);
                destinationIndex = m_shortPath[fromIndex, destinationIndex];
                if(destinationIndex == -1)
                {
                    return null;
                }
            }
            returnPath.Add(fromIndex);
            return returnPath;
        }
        #endregion

        #region load map bytes
        /// <summary>
        /// Files mapName under id, creating a one-element list the first time the id is seen.
        /// </summary>
        private bool AddIdToDir(int id, string mapName, Dictionary<int,List<String>> dir)
        {
            List<String> _val = null;
            if (!dir.TryGetValue(id, out _val))
            {
                List<string> mapNameList = new List<string>();
                mapNameList.Add(mapName);
                dir.Add(id, mapNameList);
            }
            else
            {
                for (int i = 0; i < _val.Count; ++i)
                {
                    if (_val[i] != mapName)
                    {
                        _val.Add(mapName);
                        break;
                    }
                }
            }
            return false;
        }
        #endregion

        #region FLOYD
        /// <summary>
        /// Floyd–Warshall all-pairs shortest paths over m_dist, an O(n³) pass in the number of
        /// maps; existing arrays are reused if already allocated.
        /// </summary>
        void FloydIni()
        {
            int _num = m_mapInfos.Count;

            if (m_shortPath == null)
            {
                m_shortPath = new int[_num, _num];
            }

            if (m_dist == null)
            {
                m_dist = new int[_num, _num];
            }

            for (int i = 0; i < _num; ++i)          //遍历每一行
            {
                for (int j = 0; j < _num; ++j)      //遍历每一列
                {
                    m_dist[i, j] = m_mapAdjacentMatrix[i, j];
                    // Only real links get the row index as predecessor; the diagonal and unlinked
                    // pairs start at -1.
                    if (i != j && m_mapAdjacentMatrix[i, j] < INF)
                    {
                        m_shortPath[i, j] = i;
                    }
                    else
                    {
                        m_shortPath[i, j] = -1;
                    }
                }
            }

            for(int k = 0; k < _num; ++k)
            {
                for(int i = 0; i < _num; ++i)
                {
                    for(int j = 0; j< _num; ++j)
                    {
                        if(m_dist[i,k]+ m_dist[k,j] < m_dist[i,j])
                        {
                            m_dist[i, j] = m_dist[i, k] + m_dist[k, j];
                            // When the route goes through k, the predecessor of j is the one on
                            // the best route from k to j.
                            m_shortPath[i, j] = m_shortPath[k, j];
                        }
                    }
                }
            }

        }
        #endregion

        #region 查询

        /// <summary>
        /// Returns the first map listing the NPC, or an empty string if none does. The result flag
        /// from GetMapName is ignored, so an id found in several maps also yields its first map.
        /// The three lookups below work the same way on their own indexes.
        /// </summary>
        public string GetMapNameOfNpc(int id)
        {
            string result;
            if (!GetMapName(id, m_npcsfromMap, out result))
            {
            }
            return result;
            
        }

        public string GetMapNameOfMonster(int id)
        {
            string result;
            if( !GetMapName(id, m_monstersfromMap, out result))
            {
            }
            return result;

        }

        public string GetMapNameOfCollection(int id)
        {
            string result;
            if (!GetMapName(id, m_collectionsfromMap, out result))
            {
            }
            return result;
        }

        public string GetMapNameOfUseableObj(int id)
        {
            string result;
            if (!GetMapName(id, m_useableObjsfromMap, out result))
            {
            }
            return result;

        }


        /// <summary>
        /// Sets result to the first map listed for id and returns true only when exactly one map
        /// holds it. Several maps give false with the first map still set, and an unknown id gives
        /// false with an empty string.
        /// </summary>
        public bool GetMapName(int id, Dictionary<int, List<string>> dir,out string result)
        {
            List<String> mapName = null;
            if (dir.TryGetValue(id, out mapName))
            {
                if(mapName.Count > 1)
                {
                    result = mapName[0];
                    return false;
                }
                else
                {
                    result = mapName[0];
                    return true;
                }

            }
            else
            {
                result = "";
                return false;
            }
        }

        #endregion

    }

}
