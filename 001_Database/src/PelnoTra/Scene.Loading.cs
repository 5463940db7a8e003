/*
 * Loads and tracks the scene's entities, and collects the resource paths they need. Static helpers
 * read "path,number" lists from files, gather the distinct model paths of a map's monsters, NPCs,
 * collections and usable objects (optionally only those near a point), apply lightmaps, and ask
 * for map transfers. Network handlers turn server entity lists into entities: each handler takes
 * the code out of m_defferRemoveCache, then syncs the entity it finds or creates a new one. Most
 * creation goes through LoadEntity, which adds the entity to `entities` or uninitializes it on
 * failure. The base-info handler loads the local player and then moves the loading state on to the
 * world.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Cfg = Database;
using UnityEngine;
using Network;
using Network.Messages;
using PelnoTra.PFSM;
using Entity = PelnoTra.RoleLoader.EntityInfo;
using LocalPlayerInfo = PelnoTra.RoleLoader.LocalPlayerInitInfo;
using NpcInfo = PelnoTra.RoleLoader.NpcInitInfo;
using PlayerInfo = PelnoTra.RoleLoader.PlayerInitInfo;
using MonsterInfo = PelnoTra.RoleLoader.MonsterInitInfo;
using PetInfo = PelnoTra.RoleLoader.PetInitInfo;
using CarrierInfo = PelnoTra.RoleLoader.CarrierInitInfo;
using CollectionInfo = PelnoTra.RoleLoader.CollectionInfo;
using MapObjectInfo = PelnoTra.RoleLoader.UseableObjInfo;

using Action = System.Action<uint>;
using Action_flo = System.Action<float>;
using Game;
using UnityEngine.SceneManagement;
using Common;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace PelnoTra
{
    public partial class Scene : PelroTo.BaseScene
    {
        /// <summary>
        /// Builds on GetEntitiesPathFromFile and splits each line on commas: the first field is the
        /// path and the second is parsed as an int. For example "a/b,3" gives ("a/b", 3) and
        /// "a/b,x" gives ("a/b", 0), because TryParse leaves r at 0 when it fails. Lines with fewer
        /// than two fields are skipped, and fields after the second are ignored. A missing or empty
        /// file gives an empty list, not null.
        /// </summary>
        public static List<ModelPathInfo> GetModelInfoFromFile(string fileName)
        {
            List<ModelPathInfo> list = new List<ModelPathInfo>();

            var lines = GetEntitiesPathFromFile(fileName);
            // lines is null when the file is missing, has zero length, or holds only empty lines.
            if (lines != null)
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    // A whitespace-only line is not empty here, so it reaches Split and is kept
                    // only if it contains a comma.
                    if (!string.IsNullOrEmpty(lines[i]))
                    {
                        string[] strInfo = lines[i].Split(',');
                        if (strInfo.Length >= 2)
                        {
                            int r = 0;
                            int.TryParse(strInfo[1], out r);
                            list.Add(new ModelPathInfo(strInfo[0], r));
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns null rather than an empty list when the file does not exist, has zero length, or
        /// has no non-empty line, so callers must check for null. Lines are read as UTF-8 and kept
        /// exactly as read, without trimming.
        /// </summary>
        public static List<string> GetEntitiesPathFromFile(string fileName)
        {
            List<string> list = null;
            FileInfo f = new FileInfo(fileName);
            if (!f.Exists)
            {
                return null;
            }

            // Open the stream and read it back.
            using (Stream stream = new FileStream(f.FullName, FileMode.Open, FileAccess.Read)) {

                // With a zero-length stream no reader is created and list stays null.
                if (stream.Length > 0)
                {
                    using (StreamReader streamReader = new StreamReader(stream, Encoding.UTF8))
                    {
                        if (streamReader != null)
                        {
                            string line = null;
                            while ((line = streamReader.ReadLine()) != null)
                            {
                                if (!string.IsNullOrEmpty(line))
                                {
                                    // The list is created only when the first non-empty line is
                                    // found, which is what keeps the result null for a file of
                                    // blank lines.
                                    if (list == null)
                                    {
                                        list = new List<string>();
                                    }
                                    list.Add(line);
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Needs an active scene and a map body for mapSetting.id; otherwise it returns null. The
        /// four helpers append to one shared list in a fixed order (monsters, NPCs, collections,
        /// usable objects). Each helper checks new paths against the whole list, so a path shared
        /// by different kinds of entity appears only once. If centerPos is null, every stub counts;
        /// otherwise only stubs closer than distance count.
        /// </summary>
        public static List<string> GetEntitiesPathOfMap(Cfg.Cfgmapsetting mapSetting, Vector3? centerPos = null, float distance = float.MaxValue)
        {
            if (WorldState.activeScene == null)
            {
                return null;
            }

            MapElement.MapInfoData.MapBody mapInfo = WorldState.activeScene.GetMapBody(mapSetting.id);
            if (mapInfo != null)
            {
                var pathList = new List<string>();
                GetMonsterResoursePathOfMap(mapSetting, mapInfo, pathList, centerPos, distance);
                GetNpcResoursePathOfMap(mapInfo, pathList, centerPos, distance);
                GetCollectionResoursePathOfMap(mapInfo, pathList, centerPos, distance);
                GetUseableObjResoursePathOfMap(mapSetting, mapInfo, pathList, centerPos, distance);
                return pathList;
            }

            return null;
        }

        /// <summary>
        /// Works in two passes. The first gathers distinct monster ids from the map stubs, and the
        /// second turns ids into resource paths through the monster config. An id is tested once
        /// per stub, so if its first stub is out of range, a later in-range stub with the same id
        /// still adds it. Ids with no config entry add nothing.
        /// </summary>
        public static void GetMonsterResoursePathOfMap(Cfg.Cfgmapsetting mapSetting, MapElement.MapInfoData.MapBody mapInfo, List<string> result, Vector3? centerPos, float distance = float.MaxValue)
        {
            if (mapInfo != null)
            {
                List<int> monsterIds = new List<int>();
                List<MapElement.MonsterStubData> monsterList = mapInfo.mapMonsterStubs;
                for (int i = 0; i < monsterList.Count; i++)
                {
                    if (!monsterIds.Exists(t => t == monsterList[i].m_id))
                    {
                        // The test is strictly less-than on 3D distance. With center (0,0,0) and
                        // distance 10, a stub at (6,0,8) is exactly 10 away and is left out. With
                        // the default float.MaxValue, every finite position passes.
                        if (centerPos != null &&
                            Vector3.Distance(centerPos.Value, monsterList[i].m_pos) < distance)
                        {
                            monsterIds.Add(monsterList[i].m_id);
                        }
                        else if (centerPos == null)
                        {
                            monsterIds.Add(monsterList[i].m_id);
                        }

                    }
                }
                // Additional monster ids from the map setting are added with no distance test, so
                // they are always loaded when they have a config entry.
                List<int> additionalMonsterList = mapSetting.GetAdditionalMonsterIds();
                for (int i = 0; i < additionalMonsterList.Count; i++)
                {
                    if (!monsterIds.Contains(additionalMonsterList[i]))
                    {
                        monsterIds.Add(additionalMonsterList[i]);
                    }
                }
                for (int i = 0; i < monsterIds.Count; i++)
                {
                    Cfg.Cfgmonster monsterSet = Cfg.Cfgmonster.GetFromDict(monsterIds[i]);
                    if (monsterSet != null)
                    {
                        string path = Entity.GetResourcePath(monsterSet);
                        // The duplicate check runs against the whole result list, including paths
                        // added by earlier calls for other kinds of entity.
                        if (!result.Exists(t => t.Equals(path)))
                        {
                            result.Add(Entity.GetResourcePath(monsterSet));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same two-pass scheme as the monster version, but there are no additional ids and the
        /// config lookup is Cfgnpc.Get.
        /// </summary>
        public static void GetNpcResoursePathOfMap(MapElement.MapInfoData.MapBody mapInfo, List<string> result, Vector3? centerPos, float distance = float.MaxValue)
        {

            if (mapInfo != null)
            {
                List<int> npcIds = new List<int>();
                List<MapElement.NpcStubData> npcList = mapInfo.mapNpcStubs;
                for (int i = 0; i < npcList.Count; i++)
                {
                    if (!npcIds.Exists(t => t == npcList[i].m_id))
                    {
                        if (centerPos != null &&
                            Vector3.Distance(centerPos.Value, npcList[i].m_pos) < distance)
                        {
                            npcIds.Add(npcList[i].m_id);
                        }
                        else if (centerPos == null)
                        {
                            npcIds.Add(npcList[i].m_id);
                        }
                    }
                }
                for (int i = 0; i < npcIds.Count; i++)
                {
                    Cfg.Cfgnpc npcSet = Cfg.Cfgnpc.Get(npcIds[i]);
                    if (npcSet != null)
                    {
                        string path = Entity.GetResourcePath(npcSet);
                        if (!result.Exists(t => t.Equals(path)))
                        {
                            result.Add(Entity.GetResourcePath(npcSet));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collections resolve through Cfgobject, the same table the usable-object helper uses, so
        /// a path shared between the two kinds is added only once.
        /// </summary>
        public static void GetCollectionResoursePathOfMap(MapElement.MapInfoData.MapBody mapInfo, List<string> result, Vector3? centerPos, float distance = float.MaxValue)
        {
            if (mapInfo != null)
            {
                List<int> collectObjIds = new List<int>();
                List<MapElement.CollectionData> collectionList = mapInfo.mapCollections;
                for (int i = 0; i < collectionList.Count; i++)
                {
                    if (!collectObjIds.Exists(t => t == collectionList[i].m_id))
                    {
                        if (centerPos != null &&
                            Vector3.Distance(centerPos.Value, collectionList[i].m_pos) < distance)
                        {
                            collectObjIds.Add(collectionList[i].m_id);
                        }
                        else if (centerPos == null)
                        {
                            collectObjIds.Add(collectionList[i].m_id);
                        }
                    }
                }
                for (int i = 0; i < collectObjIds.Count; i++)
                {
                    Cfg.Cfgobject mapObjSet = Cfg.Cfgobject.Get(collectObjIds[i]);
                    if (mapObjSet != null)
                    {
                        string path = Entity.GetResourcePath(mapObjSet);
                        if (!result.Contains(path))
                        {
                            result.Add(path);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches the monster helper: stub ids are filtered by distance, ids from
        /// mapSetting.GetAdditionalObjIds are added with no distance test, and the ids are resolved
        /// through Cfgobject.
        /// </summary>
        public static void GetUseableObjResoursePathOfMap(Cfg.Cfgmapsetting mapSetting, MapElement.MapInfoData.MapBody mapInfo, List<string> result, Vector3? centerPos, float distance = float.MaxValue)
        {
            if (mapInfo != null)
            {
                List<int> useableObjIds = new List<int>();
                List<MapElement.UseableObjData> useableObjList = mapInfo.mapUseableObjs;
                for (int i = 0; i < useableObjList.Count; i++)
                {
                    if (!useableObjIds.Exists(t => t == useableObjList[i].m_id))
                    {
                        if (centerPos != null &&
                            Vector3.Distance(centerPos.Value, useableObjList[i].m_pos) < distance)
                        {
                            useableObjIds.Add(useableObjList[i].m_id);
                        }
                        else if (centerPos == null)
                        {
                            useableObjIds.Add(useableObjList[i].m_id);
                        }
                    }
                }
                List<int> additionalObjList = mapSetting.GetAdditionalObjIds();
                for (int i = 0; i < additionalObjList.Count; i++)
                {
                    if (!useableObjIds.Contains(additionalObjList[i]))
                    {
                        useableObjIds.Add(additionalObjList[i]);
                    }
                }
                for (int i = 0; i < useableObjIds.Count; i++)
                {
                    Cfg.Cfgobject useableObjSet = Cfg.Cfgobject.Get(useableObjIds[i]);
                    if (useableObjSet != null)
                    {
                        string path = Entity.GetResourcePath(useableObjSet);
                        if (!result.Contains(path))
                        {
                            result.Add(path);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces LightmapSettings.lightmaps with one LightmapData per non-null texture and keeps
        /// their order. Dropping nulls shifts later indices down: [A, null, B] becomes lightmaps
        /// [A, B], so B moves from index 2 to 1. A null or empty list returns before anything
        /// changes, probes included. A list made only of nulls leaves the lightmaps untouched but
        /// still applies c when c is not null.
        /// </summary>
        public static void ApplyLightMap(List<Texture2D> tex, LightProbes c)
        {
            if (tex == null || tex.Count == 0)
            {
                return;
            }

            List<Texture2D> validTex = new List<Texture2D>(tex.Count);
            for (int i = 0; i < tex.Count; ++i)
            {
                if (tex[i] != null)
                {
                    validTex.Add(tex[i]);
                }
            }

            if (validTex.Count > 0)
            {
                var irradiances = new List<LightmapData>(validTex.Count);
                for (int i = 0; i < validTex.Count; ++i)
                {
                    var lightMapData = new LightmapData();
                    lightMapData.lightmapLight = validTex[i];
                    irradiances.Add(lightMapData);
                }

                // Assigning the array replaces every lightmap set before; nothing is merged.
                LightmapSettings.lightmaps = irradiances.ToArray();

                ULogFile.sharedInstance.Log("level {0} Apply light map {1}", Application.loadedLevelName, irradiances.Count);
            }

            // Light probes are applied only when c is not null, so passing null keeps the current
            // probes.
            if (c != null) LightmapSettings.lightProbes = c;
        }

        /// <summary>
        /// Queues movement under the "Transfer2PosAction" key. When the target map is not the
        /// current one, a fly action is queued first, and the move action always follows it. The 2D
        /// (x, y) becomes world (x, 0, y), so y is used as z. WorldState.activeScene must be set,
        /// because its mapId is read without a check.
        /// </summary>
        public static void Transfer2Pos(uint mapid, float x, float y)
        {
            string name = string.Empty;
            Cfg.Cfgmapsetting mapSetting = Cfg.Cfgmapsetting.Get((int)mapid);
            if (mapSetting != null) { name = mapSetting.name; }

            long currentMapID = WorldState.activeScene.mapId;
            if (currentMapID != mapid)
            {
                ActionSequenceMaster.Instance.AddAction("Transfer2PosAction", new ActionSequence.AUDFlyToTreasureMap(mapid));
            }

            ActionSequenceMaster.Instance.AddAction("Transfer2PosAction", new ActionSequence.AUMoveToPosition(new Vector3(x, 0, y), 5));
        }

        /// <summary>
        /// True only when the map has a config entry and its type is 0; an unknown id gives false.
        /// </summary>
        public static bool CheckMapCanTransfer(int mapid)
        {
            Cfg.Cfgmapsetting mapSetting = Cfg.Cfgmapsetting.Get(mapid);
            if (mapSetting != null && mapSetting.type == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 直接飞行 
        /// </summary>
        public static void Transfer2PosByFly(uint mapid, float x, float y)
        {
            // Sends the transfer request to the server only when the map config exists and
            // ResourcePatch.CheckSceneAssetFile passes for the map's level. Otherwise it returns
            // without any feedback. Unlike Transfer2Pos, no local action is queued.
            Cfg.Cfgmapsetting mapSetting = Cfg.Cfgmapsetting.Get((int)mapid);
            if (mapSetting != null && ResourcePatch.CheckSceneAssetFile(mapSetting.id, mapSetting.GetLevelName()))
            {
                var msg = new U2GS_Transfer2NewPos()
                {
                    m_mapID = mapid,
                    m_x = x,
                    m_y = y,
                };
                Network.Networker.Instance.SendMessage(msg);
            }
        }

        /// <summary>
        /// Uses the same config and scene-asset gate as Transfer2PosByFly. The id is narrowed to
        /// ushort for the message, so an id of 65536 would be sent as 0.
        /// </summary>
        public static void EnterCopyMap(int mapid)
        {
            Cfg.Cfgmapsetting mapSetting = Cfg.Cfgmapsetting.Get(mapid);
            if (mapSetting != null && ResourcePatch.CheckSceneAssetFile(mapSetting.id, mapSetting.GetLevelName()))
            {
                var msg = new U2GS_EnterCopyMap()
                {
                    m_copyMapID = (ushort)mapid
                };
                Network.Networker.Instance.SendMessage(msg);
            }
        }

        /// <summary>
        /// Freezes the local player by passing 0.5f to FreezeLocalPlayer.
        /// </summary>
        private void OnEnterPlanesInstance()
        {
            FreezeLocalPlayer(0.5f);
        }

        /// <summary>
        /// For the equip bag, sortId serves both as the slot index and as the EquipmentType. When
        /// CheckNeedEquipType accepts the slot, an empty slot unequips it and an EquipInfo item
        /// equips its id. Goods of any other type leave the model unchanged.
        /// </summary>
        void OnGoodsUpdateOne(byte bagType, byte sortId)
        {
            var localPlayer = this.GetLocalPlayer();
            if (localPlayer != null && localPlayer.props != null && bagType == (byte)Goods.ContainerType.Item_Location_Equip_Bag && Character.CheckNeedEquipType(sortId))
            {
                // 装备
                var goodsInfo = Singleton<Goods.BackpackInfoManager>.Instance.GetGoodsByIndex((Goods.ContainerType)bagType, (byte)sortId);
                if (goodsInfo == null)
                {
                    localPlayer.UnEquip((EquipmentDefine.EquipmentType)sortId);
                }
                else
                {
                    var equipInfo = goodsInfo as Goods.EquipInfo;
                    if (equipInfo != null)
                        localPlayer.Equip((EquipmentDefine.EquipmentType)sortId, (int)goodsInfo.m_id);
                }
            }

            // Every change in the equip bag marks the five equipment red points as changed,
            // including slots that CheckNeedEquipType rejected above. Changes in other bags do not
            // mark them.
            if (localPlayer != null && localPlayer.props != null)
            {
                if (bagType == (byte)Goods.ContainerType.Item_Location_Equip_Bag)
                {
                    Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.EquipRefining, RedPointType.EquipUpStar, RedPointType.EquipInlay, RedPointType.EquipSmelt, RedPointType.EquipRecast);
                }
            }
        }

        /// <summary>
        /// The core loader behind the typed Load* methods. It returns null, not the existing
        /// entity, when the code is already in `entities`, and also when Initialize or entities.Add
        /// fails. The second argument to Add is false only for LocalPlayer. On success the LOD
        /// cooldown is set and the callback runs. userLod is accepted but not read here.
        /// </summary>
        public T LoadEntity<T>(Entity baseInfo, PelroTo.ModelLODLevel userLod = PelroTo.ModelLODLevel.Default,
            Action<T> postLoadCallback = null) where T : PelroTo.Entity, new()
        {
            bool success = false;
            T result = null;

            if (!entities.Contains(baseInfo.m_code))
            {
                T entity = new T();
                try
                {
                    // Short-circuit evaluation means Add is tried only after Initialize has
                    // succeeded.
                    if (entity.Initialize(this, baseInfo) && entities.Add(entity, !(entity is LocalPlayer)))
                    {
                        SetEntityLODColddown(baseInfo.m_code);

                        if (postLoadCallback != null)
                        {
                            // Any exception from the callback is swallowed, so the entity still
                            // counts as loaded and stays in `entities` even if the callback failed
                            // halfway.
                            try
                            {
                                postLoadCallback(entity);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        success = true;
                    }
                }
                finally
                {
                    // The finally block also runs when Initialize or Add throws, so the half-built
                    // entity is uninitialized before the exception propagates.
                    if (!success && entity != null)
                    {
                        entity.Uninitialize();
                        entity = null;
                    }
                }
                result = entity;
            }

            return result;
        }

        public bool LoadNpc(NpcInfo baseInfo)
        {
            // The init signal is emitted before SyncInfo, so listeners see the entity before the
            // NPC info has been synced onto it.
            return LoadEntity<Npc>(baseInfo, postLoadCallback: (Npc e) =>
            {
                Game.Sig.npc.emit_NPCEntityInited.Invoke(e);

                e.SyncInfo(baseInfo);
            }) != null;
        }

        public bool LoadMonster(MonsterInfo baseInfo)
        {
            // Unlike LoadNpc, no SyncInfo follows the signal; only the init event is raised.
            return (LoadEntity<Monster>(baseInfo, postLoadCallback: (Monster e) => 
            {
                Game.Sig.monster.emit_MonsterEntityInited.Invoke(e);
            })) != null;
        }

        public bool LoadCarrier(CarrierInfo baseInfo)
        {
            // Carriers are loaded with no post-load callback.
            return LoadEntity<Carrier>(baseInfo) != null;
        }

        public Pet LoadPet(PetInfo baseInfo)
        {
            // A pet whose host code is 0 is never created. The entity itself is returned, not a
            // bool, so callers can use it straight away.
            if (baseInfo.m_host == 0) return null;
            return LoadEntity<Pet>(baseInfo);
        }

        public bool LoadLocalPlayer(LocalPlayerInfo baseInfo)
        {
            // With an existing local player, fashion equipment is reset first. CrossFlagingChanged
            // is then set to 0 if the incoming cross flag equals the stored one, and to 1
            // otherwise.
            LocalPlayer localPlayer = GetLocalPlayer();
            //我这边先切换场景将时装从脱下来               
            if (localPlayer != null)
            {
                Singleton<BattleRoyaleManager>.Instance.ResetEquip(localPlayer);
            }
            if (localPlayer != null)
            {

                localPlayer.props.SetBaseProp(RolebaseAttribute.CrossFlagingChanged, (localPlayer.props.GetBaseProp<int>(RolebaseAttribute.CrossFlaging) == baseInfo.m_crossFlag) ? 0 : 1);
                // If the code differs, the old player is removed so the new code can load. If the
                // code is the same, the player is synced in place, LoadEntity then finds the code
                // already present, and this method returns false.
                if (localPlayer.code != baseInfo.m_code)
                {
                    entities.Remove(localPlayer.code);
                }
                else
                {
                    localPlayer.SyncInfo(baseInfo);
                }
            }
            // In the callback the root transform is bound, the entity is registered as the local
            // player in `entities`, and SetLocalPlayer is then given the entry read back from
            // `entities`.
            return LoadEntity<LocalPlayer>(baseInfo, postLoadCallback: (LocalPlayer e) =>
            {
                LocalPlayerRoot.BindInstance(e.gameObject.transform);

                entities.SetLocalPlayer(e);

                SetLocalPlayer(entities.localPlayer as LocalPlayer);
            }) != null;
        }

        public bool LoadRemotePlayer(PlayerInfo baseInfo)
        {
            // The empty callback makes this match the other loaders; nothing runs after a remote
            // player loads.
            return LoadEntity<RemotePlayer>(baseInfo, postLoadCallback: (RemotePlayer e) =>
            {
            }) != null;
        }

        public void ReLoadPets()
        {
            // Reads the stored M_x and M_y props as the x and z position for the pets; it does
            // nothing when no local player exists.
            LocalPlayer local = entities.localPlayer as LocalPlayer;
            if (local != null)
            {
                float x = local.props.GetBaseProp<float>(RolebaseAttribute.M_x);
                float z = local.props.GetBaseProp<float>(RolebaseAttribute.M_y);

                ReLoadPets(x, z);
            }
        }

        /// <summary>
        /// Rebuilds pets from the objects cached in LPersistentData. An entry is invalid when its
        /// code is 0, it has no transform or data, or its data count is not PetDataIndex.COUNT. For
        /// an invalid entry the GameObject is destroyed immediately and the data list emptied and
        /// dropped. Valid entries whose code is not yet in `entities` are reinitialized at (x, z)
        /// from the cached transform and skin. Pets already present are left untouched.
        /// </summary>
        public bool ReLoadPets(float x, float z)
        {
            PetsData pets = LPersistentData.petsData;
            if (pets != null)
            {
                for (int i = 0; i < pets.Count; i++)
                {
                    PetData pet = pets[i];
                    if (pet.code == 0 || pet.trans == null || pet.data == null || pet.data.Count != (int)PetDataIndex.COUNT)
                    {
                        if (pet.trans != null) GameObject.DestroyImmediate(pet.trans.gameObject);
                        if (pet.data != null)
                        {
                            for (int k = 0; k < pet.data.Count; k++)
                            {
                                pet.data[k] = null;
                            }
                            pet.data.Clear();
                            pet.data = null;
                        }
                        continue;
                    }

                    if (!entities.Contains(pet.code))
                    {
                        var info = new PetInfo();
                        info.m_code = pet.code;
                        info.m_x = x;
                        info.m_z = z;

                        Pet e = new Pet();
                        Vector2 pos = new Vector2(info.m_x, info.m_z);
                        // The ReInitialize position is built from m_x and m_z only; the rest of
                        // the PetInfo is not passed on.
                        if (e.ReInitialize(pet.trans.gameObject, pet.skin, this, pos, pet.code))
                        {
                            e.ReLoadCachedObject(pet);

                            entities.Add(e, true);
                        }
                        else
                        {
                            e.Uninitialize();
                        }
                    }
                }
            }

            // The cache is cleared after the loop, so each cached pet is reused at most once. The
            // method returns true whatever happened above.
            LPersistentData.petsData.Clear();

            return true;
        }
        /// <summary>
        /// 重新加载LocalPlayer-Object
        /// </summary>
        public bool ReloadPlayer(float x, float z)
        {
            // Rebuilds the local player around the existing root GameObject, using the model and
            // code saved in LPersistentData. It returns false only when there is no root player or
            // ReInitialize fails.
            if (LocalPlayerRoot.player != null)
            {
                LocalPlayer e = new LocalPlayer();
                if (e != null)
                {
                    var pos = new Vector2(x, z);
                    if (e.ReInitialize(LocalPlayerRoot.player.gameObject, LPersistentData.playerModel, this, pos, LPersistentData.playerCode))
                    {
                        e.doubleMounted = LPersistentData.doubleMount;
                        // It returns true once ReInitialize succeeds, even if Add fails. In that
                        // case neither SetLocalPlayer nor the per-scene script runs.
                        if (entities.Add(e, false))
                        {
                            entities.SetLocalPlayer(e);
                            TryRunPerSceneScript();
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        private void OnNetMessage(GS2U_PlayerBaseInfo msg)
        {
            // The camera, direction and payment steps run only when LoadLocalPlayer returns true.
            // That does not happen when the same code was just resynced.
            if (LoadLocalPlayer(new LocalPlayerInfo(msg.m_baseInfo)))
            {
                SetCameraTarget(entities.localPlayer);

                var localPlayer = GetLocalPlayer();
                if (localPlayer != null)
                {
                    if (localPlayer.scene != null)
                    {
                        var mapSetting = Cfg.Cfgmapsetting.Get(localPlayer.scene.mapId);
                        if (mapSetting != null)
                        {
                            // The facing comes from the current map's role_direction.
                            localPlayer.ResetDirection(mapSetting.role_direction);
                        }
                    }
                    
                }

				PlatformInterface.getOrderList( Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.serverid, localPlayer.GetProp_RoleID() );

				RechargeData.dealPayCallback = true;
            }
            // The steps from here on run whatever the load result was, so loading always moves on
            // to the world state once base info arrives.
            Singleton<Welfare.WelfareManager>.Instance.RefreshOperatorAct();
            SceneLoadingState.ChangeStateFromLoadingToWorld();

            TryRunPerSceneScript();
            //实时任务清空
            ItemCheck.UnInitialize();
            //身份在这里清空
            Singleton<LoginLogic>.Instance.ClearSpecialLoginMark();
        }

        private void OnNetMessage(GS2U_LookInfoPlayer msg)
        {
            if (entities != null)
            {
                // ParseNotice turns the raw server name into display text before PlayerInfo is
                // built from msg, so the player gets the parsed name.
                msg.m_servername = Database.Cfgserverstrings.ParseNotice(msg.m_servername);
                // Taking the code out of the deferred-removal cache before the lookup applies to
                // every handler below.
                m_defferRemoveCache.Remove(msg.m_code);

                var remote = Find<RemotePlayer>(msg.m_code);

                PlayerInfo info = new PlayerInfo(msg);
                if (remote == null)
                {
                    LoadRemotePlayer(info);
                }
                else
                {
                    remote.SyncInfo(info);
                }
            }
        }

        private void OnNetMessage(GS2U_MonsterList msg)
        {
            // Each entry gets its display name from the monster config when one exists. m_type 0
            // is a monster and m_type 1 a carrier. Any other type only gets the name and the cache
            // removal.
            if (msg.m_monster_list != null)
            {
                for (int i = 0; i < msg.m_monster_list.Count; i++)
                {
                    LookInfoMonster info = msg.m_monster_list[i];

                    Cfg.Cfgmonster set = Cfg.Cfgmonster.GetFromDict((int)info.m_id);
                    if (set != null)
                    {
                        info.m_name = set.ShowName;
                    }

                    m_defferRemoveCache.Remove(info.m_code);

                    if (info.m_type == 0)
                    {
                        MonsterInfo baseInfo = new MonsterInfo(info);
                        Monster monster = Find<Monster>(baseInfo.m_code);
                        if (monster == null)
                        {
                            Player owner = Find<Player>(info.m_usercode);
                            if (owner != null)
                            {
                                StateBuffGoddess s = null;
                                Vector3 pos = PelroTo.BaseScene.GetTerrainPosition(info.m_x, info.m_y);
                                // When a new monster of config MonsterType 5 has an owner found in
                                // the scene, the owner's GODDESS_BUFF state is pointed at the
                                // terrain position of (m_x, m_y). This happens before the monster
                                // itself is loaded.
                                if (set != null && set.MonsterType == 5)
                                {
                                    s = owner.pfsm.FindById((uint)EntityFSMStateType.GODDESS_BUFF) as StateBuffGoddess;
                                    if (s != null)
                                    {
                                        s.GoToGoddessCreateWorldPos(pos);
                                    }
                                    else
                                    {
                                        // If the state does not exist yet, a transition to it is
                                        // tried and the state is then looked up again.
                                        owner.pfsm.TryTransTo((uint)EntityFSMStateType.GODDESS_BUFF, null);
                                        s = owner.pfsm.FindById((uint)EntityFSMStateType.GODDESS_BUFF) as StateBuffGoddess;
                                        s.GoToGoddessCreateWorldPos(pos);
                                    }
                                }
                            }
                            LoadMonster(baseInfo);
                        }
                        else
                        {
                            monster.SyncInfo(baseInfo);
                        }

                        // The monster is looked up again because LoadMonster returns only a bool.
                        // It is null here when the load failed, and then the user code is not set.
                        Monster monsterInScene = Find<Monster>(baseInfo.m_code);
                        if (monsterInScene != null)
                        {
                            monsterInScene.m_usercode = info.m_usercode;
                        }

                        // The wild-boss check runs for every type 0 entry, whether it was newly
                        // loaded or synced.
                        Singleton<Daily.DailyManager>.Instance.IsWildBossBelongto((int)info.m_id,info.m_code, true);
                    }
                    else if (info.m_type == 1)
                    {
                        CarrierInfo carrierInfo = new CarrierInfo(info);
                        Carrier carrier = Find<Carrier>(carrierInfo.m_code);
                        if (carrier == null)
                        {
                            // Carriers follow the same rule: load when unknown, sync when already
                            // present.
                            LoadCarrier(carrierInfo);
                        }
                        else
                        {
                            carrier.SyncInfo(carrierInfo);
                        }
                    }


                }
            }
        }

        private void OnNetMessage(GS2U_TaskUseItemList msg)
        {
            if (msg.m_useItemlist != null)
            {
                for (int i = 0; i < msg.m_useItemlist.Count; i++)
                {
                    MapObjectInfo info = new MapObjectInfo(msg.m_useItemlist[i]);

                    m_defferRemoveCache.Remove(info.m_code);
                    UseableObject useableObj = Find<UseableObject>(info.m_code);
                    if (useableObj == null)
                    {
                        // Built directly rather than through LoadEntity, so no LOD cooldown is set
                        // for usable objects.
                        UseableObject e = new UseableObject();
                        e.Initialize(this, info);
                        entities.Add(e, true);
                    }
                    else
                    {
                        useableObj.SyncInfo(info);
                    }
                }
            }
        }
        private void OnNetMessage(GS2U_MissionObjectList msg)
        {
            if (msg.m_missionObj_list != null)
            {
                for (int i = 0; i < msg.m_missionObj_list.Count; i++)
                {
                    CollectionInfo info = new CollectionInfo(msg.m_missionObj_list[i]);


                    m_defferRemoveCache.Remove(info.m_code);
                    // The lookup is for a MissionObject, while a new entry is created as a
                    // Collection and initialized directly.
                    MissionObject missionObj = Find<MissionObject>(info.m_code);
                    if (missionObj == null)
                    {
                        Collection col = new Collection();
                        col.Initialize(this, info);
                        entities.Add(col, true);
                    }
                    else
                    {
                        missionObj.SyncInfo(info);
                    }
                }
            }
        }
        internal void InitNpc()
        {
            // The pending list is handled only while a scene is active; otherwise it waits in
            // tempNpcList until the next call. The three guild map checks run once per call, and
            // all three are false when the map has no config.
            if (tempNpcList != null && WorldState.activeScene != null)
            {
                Cfg.Cfgmapsetting curmap = Cfg.Cfgmapsetting.Get(WorldState.activeScene.mapId);
                bool isGuildSnow = curmap != null && Singleton<Daily.DailyManager>.Instance.IsGuildSnowmanMap(curmap);
                bool isGuildFacility = curmap != null && Singleton<Daily.DailyManager>.Instance.IsGuildFacilitiesMap(curmap);
                bool isGuildBattle = curmap != null && Singleton<Daily.DailyManager>.Instance.IsGuildBattle(curmap);
                //客户端屏蔽服务器下发的NPCListMsg里的5400
                for (int i = 0; i < tempNpcList.Count; i++)
                {
                    // Id 5400 is skipped unless the enum-indexed server setting 1673602 reads
                    // true.
                    if (tempNpcList[i].m_id != 5400 || Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673602))
                    {
                        Cfg.Cfgnpc npcSet = Cfg.Cfgnpc.Get((int)tempNpcList[i].m_id);
                        if (npcSet != null)
                        {
                            bool npcIsSet = Singleton<Guild.GuildManager>.Instance.NpcIsSet(npcSet.id);
                            // For set NPCs a name of "_" is replaced by refname, and any other
                            // name has the config name appended: server "A" with config "B"
                            // becomes "AB". For other NPCs the config name replaces the server
                            // name.
                            tempNpcList[i].m_name = npcIsSet ? (tempNpcList[i].m_name == "_" ? npcSet.refname : tempNpcList[i].m_name + npcSet.name) : npcSet.name;

                            NpcInfo info = new NpcInfo(tempNpcList[i]);

                            m_defferRemoveCache.Remove(info.m_code);
                            Npc npc = Find<Npc>(info.m_code);
                            if (npc != null)
                            {
                                npc.SyncInfo(info);
                            }
                            else
                            {
                                LoadNpc(info);
                            }

                            // The guild hooks run after the NPC has been loaded or synced, and
                            // they get the raw list entry.
                            if (isGuildSnow)
                            {
                                Singleton<Guild.GuildManager>.Instance.SetSnowModel(tempNpcList[i]);
                            }
                            if (npcIsSet)
                            {
                                Singleton<Guild.GuildManager>.Instance.SetSetNpcs(tempNpcList[i], npcSet);
                            }

                            Cfg.Cfgride_system rideSet = null;
                            // The ride-system hook is keyed by the NPC's code and needs both a
                            // match and a non-null rideSet.
                            if (Cfg.Cfgride_system.IsSystemNPCSet(npcSet.id, out rideSet)&&rideSet!=null)
                            {
                                Singleton<Guild.GuildManager>.Instance.SetSystemNPCSet(tempNpcList[i].m_code, rideSet);
                            }

                            if (isGuildBattle)
                            {
                                Singleton<Guild.GuildManager>.Instance.SetOwnerBaseNpc(tempNpcList[i]);
                            }
                        }
                    }
                }
                // Clearing the list makes later calls do nothing until a new NPC list arrives.
                tempNpcList = null;
            }
        }
        private void OnNetMessage(GS2U_NpcList msg)
        {
            //服务器NPCListMsg传过来的有5400，需要客户端单独屏蔽掉
            tempNpcList = msg.m_npc_list;
            // The list is stored first, so it survives if InitNpc cannot run yet because no scene
            // is active.
            InitNpc();
        }

        //召命师称号修改
        private void OnNetMessage(GS2U_NpcTitleChange msg)
        {
            // For each listed NPC found in the scene, its GuildName prop is set to the new title.
            // Codes not found in the scene are ignored.
            if (msg.m_npclists != null)
            {
                for (int i = 0; i < msg.m_npclists.Count; i++)
                {
                    NpcTitle info = msg.m_npclists[i];
                    Npc npc = Find<Npc>(info.m_npccode);
                    if (npc != null && npc.props != null)
                    {
                        npc.props.SetBaseProp(RolebaseAttribute.GuildName, msg.m_npclists[i].m_new_title);
                    }
                }
            }
        }


        private void OnNetMessage(GS2U_PetList msg)
        {
            if (entities != null && msg.m_pet_list != null)
            {
                for (int i = 0; i < msg.m_pet_list.Count; ++i)
                {
                    Cfg.Cfgpet petSet = Cfg.Cfgpet.Get((int)msg.m_pet_list[i].m_id);
                    msg.m_pet_list[i].m_name = msg.m_pet_list[i].m_name;

                    // Each pet is synced when present and otherwise loaded. LoadPet returns null
                    // for a host of 0 or a failed load.
                    PetInfo info = new PetInfo(msg.m_pet_list[i]);

                    m_defferRemoveCache.Remove(info.m_code);
                    Pet pet = Find<Pet>(info.m_code);
                    if (pet != null)
                    {
                        pet.SyncInfo(info);
                    }
                    else
                    {
                        pet = LoadPet(info);

                    }
                    // The main panel is updated for every entry, with whatever pet came back,
                    // including null.
                    var panel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
                    if(panel!=null)
                        panel.m_rolePet.SyncInfoPetInfo(pet);
                }
            }
        }

        /// <summary>
        /// Local pets leave local mode before being queued. The codes of all non-null entities go
        /// into one cache item. The handlers above take a code out of this cache when its entity is
        /// reported again. A null list enqueues nothing, while an empty list enqueues an item with
        /// no codes.
        /// </summary>
        public void SetDefferRemoveCache(List<PelroTo.Entity> toBeRemoveEntities)
        {
            if (toBeRemoveEntities != null)
            {
                List<ulong> outcodes = new List<ulong>();
                for (int i = 0; i < toBeRemoveEntities.Count; i++)
                {
                    PelroTo.Entity entity = toBeRemoveEntities[i];
                    if (entity != null)
                    {
                        if (entity.IsLocal())
                        {
                            Pet local_pet = entity as Pet;
                            if (local_pet != null)
                            {
                                local_pet.CancelLocal();
                            }
                        }
                        outcodes.Add(entity.code);
                    }
                }
                EntityDisapearMsgCache.DisapearMsgCacheItem cacheItem = new EntityDisapearMsgCache.DisapearMsgCacheItem(outcodes);
                m_defferRemoveCache.EnCache(cacheItem);
            }
        }

        /// <summary>
        /// Walks the whole list and marks every entry whose code and life index both match, so
        /// duplicates are all marked. Nodes are only marked here, not unlinked.
        /// </summary>
        public void MarkCachedDeadlyMsgInvalid(uint code, int lifeIndex)
        {
            if (m_deadlyMsgCaches.Count > 0)
            {
                for (LinkedListNode<CacheDeadlyMsg> node = m_deadlyMsgCaches.First; node != null; node = node.Next)
                {
                    if (node.Value.m_deadCode == code && node.Value.m_lifeIndex == lifeIndex)
                    {
                        node.Value.MakeDelete();
                    }
                }
            }
        }

        public void ReplaceModelWithPlaceholder()
        {
        }

        /// <summary>
        /// The field is nulled after Dispose so a second call skips it. The UI network messages are
        /// disposed in either case.
        /// </summary>
        public void CloseAllNetMessageHandlers()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }

            Singleton<PanelLogicManager>.Instance.DisposeUINetMsg();
        }
    }
}
