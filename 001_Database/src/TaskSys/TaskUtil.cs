/*
 * Gives task code one shared place to find which map holds an entity, load that map's data, and
 * list the trigger positions to walk through to reach another map. It can also clear the player
 * blackboard. The singleton owns one EntityMappingTable, built when Instance is first read, and
 * every map query goes through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PelnoTra;
using MapElement;
using UnityEngine;

namespace TaskSys
{
    /// <summary>
    /// Pairs a guild task with its state.
    /// </summary>
    class sGuildTaskState
    {
        public eGuildTaskState mTaskState;
        public Task mTask;
    }
    class TaskUtil
    {

        #region 查询地图使用
        /// <summary>
        /// Finds the map holding the entity, then loads that map's data. For an unlisted item type
        /// or an unknown id, the map name passed on is an empty string.
        /// </summary>
        public MapElement.MapInfoData.MapBody GetBriefMapInfo(int id, eTaskItemType itemType)
        {
            var mapName = "";

            switch (itemType)
            {
                case eTaskItemType.Npc:
                    mapName = mEntityMappingTable.GetMapNameOfNpc(id);
                    break;
                case eTaskItemType.Monster:
                    mapName = mEntityMappingTable.GetMapNameOfMonster(id);
                    break;
                case eTaskItemType.Collection:
                    mapName = mEntityMappingTable.GetMapNameOfCollection(id);
                    break;
                case eTaskItemType.UseableObj:
                    mapName = mEntityMappingTable.GetMapNameOfUseableObj(id);
                    break;
                default:
                    break;
            } 

            var mapBrief = MapInfoData.LoadSceneMsg(mapName, null, true);
            return mapBrief;
        }

        public string GetMapName(int id ,eTaskItemType itemType)
        {
            var mapName = "";

            switch (itemType)
            {
                case eTaskItemType.Npc:
                    mapName = mEntityMappingTable.GetMapNameOfNpc(id);
                    break;
                case eTaskItemType.Monster:
                    mapName = mEntityMappingTable.GetMapNameOfMonster(id);
                    break;
                case eTaskItemType.Collection:
                    mapName = mEntityMappingTable.GetMapNameOfCollection(id);
                    break;
                case eTaskItemType.UseableObj:
                    mapName = mEntityMappingTable.GetMapNameOfUseableObj(id);
                    break;
                default:
                    break;
            } 
            return mapName;
        }

        /// <summary>
        /// from and dest are map-setting keys, and their name fields are the map names the route
        /// table knows. Returns trigger positions in travel order, or an empty list when either key
        /// is missing, no route exists, or both keys are the same map.
        /// </summary>
        public List<UnityEngine.Vector3> GetMapTriggerPathToTargetMap(string from, string dest)
        {
            List<UnityEngine.Vector3> lst = new List<UnityEngine.Vector3>();
            Database.Cfgmapsetting fromM = Database.Cfgmapsetting.Get(from);
            Database.Cfgmapsetting toM = Database.Cfgmapsetting.Get(dest);
            if (null == fromM || null == toM)
            {
                return lst;
            }
            var path = mEntityMappingTable.GetShortPathIndex(fromM.name, toM.name);
            if (null == path)
            {
                return lst;
            }
            if (path.Count < 2)
            {
                return lst;
            }
            else
            {
                // The route comes back destination-first, so reversing it makes path[i] the map to
                // leave and path[i+1] the one to enter. For example, [2,1,0] becomes [0,1,2],
                // giving map 0's trigger to map 1 and then map 1's trigger to map 2.
                path.Reverse();
                for (int i = 0; i < path.Count - 1; ++i)
                {
                    var info = mEntityMappingTable.GetMapInfo(path[i]);
                    var nextMapInfo = mEntityMappingTable.GetMapInfo(path[i + 1]);
                    // Stops at the first map with no matching trigger, so the list may cover only
                    // the start of the route.
                    if (info.m_lstTriggers.Count == 0)
                    {
                        break;
                    }
                    var tri = info.m_lstTriggers.Find(item => item.m_destinationMapName == nextMapInfo.m_mapName);
                    if(tri == null)
                    {
                        break;
                    }
                    lst.Add(tri.m_triggerPosition);
                }
            }

            return lst;
        }
        #endregion

        #region 资源、状态删除相关

        public void ClearAllState()
        {
            PelnoTra.PlayerBT.Blackboard b = LPersistentData.backboard;
            if (b != null)
            {
                b.EraseAll();
            }
        }
        #endregion 

        private EntityMappingTable mEntityMappingTable;
        private static TaskUtil mInstance = null;

        /// <summary>
        /// Created lazily with no locking. The first read builds the table, which scans the minimap
        /// folder and loads every map, so it is costly.
        /// </summary>
        public static TaskUtil Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new TaskUtil();
                }
                return mInstance;
            }
        }
        private TaskUtil()
        {
            mEntityMappingTable = new EntityMappingTable();

        }
        ~TaskUtil()
        {
        }
    }
}
