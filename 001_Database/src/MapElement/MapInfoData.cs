/*
 * Reads and writes the binary map-info file that lists a scene's triggers, NPC stubs, monster
 * stubs, spawn points, waypoints, collection stubs and useable-object stubs. Saving gathers those
 * components from under a root GameObject. It writes a placeholder MapHeader, appends each section
 * while recording its count, offset and length, then rewrites the header at the start of the file.
 * Loading parses the MapHeader first and hands it to MapBody, which seeks to each section's offset
 * and fills one data object per record through that type's FillData. A separate loader rebuilds
 * the editable scene tree from an XML file and a waypoint byte file. Loaders that build paths from
 * the asset root fall back to the streaming assets path on iPhone players when the file is
 * missing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Common;
using Network.Messages;
using System;

namespace MapElement
{
    public static class MapInfoData
    {
        public static string FileSuffixName = "_MapInfo";
        /// <summary>
        /// Suffix plus extension appended to the bare scene name, so a scene "Town" maps to
        /// "Town_MapInfo.bytes".
        /// </summary>
        public static string FileExtName = FileSuffixName + ".bytes";
        public static string XmlExtName = FileSuffixName + ".xml";
        public static string MapInfoFolderName = "MapInfo";
        /// <summary>
        /// Appended to "/MapInfo/&lt;scene&gt;[_suffix]" by the XML scene loader to find the
        /// waypoint data loaded beside the object tree.
        /// </summary>
        public static string WayPointByteName = @"_wayPoint.bytes";

        /// <summary>
        /// Fixed-layout header at the start of a map-info file. Every field after the tag is a
        /// 32-bit int, so rewriting it after the body is written overwrites exactly the same bytes.
        /// Each section is described by a count, an absolute byte offset from the start of the
        /// file, and a byte length.
        /// </summary>
        public class MapHeader
        {
            public const int Version = 1;
            public static byte[] Tag = { 0x53, 0x43, 0x45, 0x4E }; // "SCEN"

            /// <summary>
            /// Filled by Read with the tag found in the file; Save writes the static Tag rather
            /// than this field.
            /// </summary>
            public byte[] tag = new byte[4];
            /// <summary>
            /// Read overwrites this with the file's value, but Save always writes the constant
            /// Version.
            /// </summary>
            public int version = Version;

            /// <summary>
            /// Byte position just past the header, set by SaveScene after the first header write.
            /// </summary>
            public int headerSize;
            /// <summary>
            /// Total bytes written, including the trailing "EOF" marker; set just before the header
            /// is rewritten.
            /// </summary>
            public int fileSize;

            public int numTrigger;
            /// <summary>
            /// -1 marks a section that has no recorded position. MapBody.Read only seeks when the
            /// matching count is positive, so an offset of -1 is never sought.
            /// </summary>
            public int triggerDataOffset = -1;
            public int triggerDataLength;

            public int numNpcStub;
            public int npcDataOffset = -1;
            public int npcDataLength;

            public int numMonsterStub;
            public int monsterDataOffset = -1;
            public int monsterDataLength;

            public int numSpawnPoint;
            public int spawnPointDataOffset = -1;
            public int spawnPointDataLength;

            public int numWaypoint;
            public int wayPointDataOffset = -1;
            public int wayPointDataLength;

            public int numCollectionStub;
            public int collectionDataOffset = -1;
            public int collectionLength;

            public int numUseableObjStub;
            public int useableObjDataOffset = -1;
            public int useableObjLength;

            /// <summary>
            /// Five reserved count/offset/length triples are written and read so the header keeps
            /// its width, but nothing in this file fills or consumes them.
            /// </summary>
            public int numReservedObj_1;
            public int reservedObjDataOffset_1 = -1;
            public int reservedObjDataLength_1;

            public int numReservedObj_2;
            public int reservedObjDataOffset_2 = -1;
            public int reservedObjDataLength_2;
            public int numReservedObj_3;
            public int reservedObjDataOffset_3 = -1;
            public int reservedObjDataLength_3;
            public int numReservedObj_4;
            public int reservedObjDataOffset_4 = -1;
            public int reservedObjDataLength_4;
            public int numReservedObj_5;
            public int reservedObjDataOffset_5 = -1;
            public int reservedObjDataLength_5;

            /// <summary>
            /// Field order here must match Read exactly, because the reader consumes the same
            /// sequence of ints with no per-field tags.
            /// </summary>
            public void Save(BinaryWriter w)
            {
                MessageSerializer.Write_BytesFixSize(w, Tag, ushort.MaxValue);
                MessageSerializer.Write_Int32(w, Version);

                MessageSerializer.Write_Int32(w, headerSize);
                MessageSerializer.Write_Int32(w, fileSize);

                MessageSerializer.Write_Int32(w, numTrigger);
                MessageSerializer.Write_Int32(w, triggerDataOffset);
                MessageSerializer.Write_Int32(w, triggerDataLength);

                MessageSerializer.Write_Int32(w, numNpcStub);
                MessageSerializer.Write_Int32(w, npcDataOffset);
                MessageSerializer.Write_Int32(w, npcDataLength);

                MessageSerializer.Write_Int32(w, numMonsterStub);
                MessageSerializer.Write_Int32(w, monsterDataOffset);
                MessageSerializer.Write_Int32(w, monsterDataLength);

                MessageSerializer.Write_Int32(w, numSpawnPoint);
                MessageSerializer.Write_Int32(w, spawnPointDataOffset);
                MessageSerializer.Write_Int32(w, spawnPointDataLength);

                MessageSerializer.Write_Int32(w, numWaypoint);
                MessageSerializer.Write_Int32(w, wayPointDataOffset);
                MessageSerializer.Write_Int32(w, wayPointDataLength);

                MessageSerializer.Write_Int32(w, numCollectionStub);
                MessageSerializer.Write_Int32(w, collectionDataOffset);
                MessageSerializer.Write_Int32(w, collectionLength);

                MessageSerializer.Write_Int32(w, numUseableObjStub);
                MessageSerializer.Write_Int32(w, useableObjDataOffset);
                MessageSerializer.Write_Int32(w, useableObjLength);

                MessageSerializer.Write_Int32(w, numReservedObj_1);
                MessageSerializer.Write_Int32(w, reservedObjDataOffset_1);
                MessageSerializer.Write_Int32(w, reservedObjDataLength_1);

                MessageSerializer.Write_Int32(w, numReservedObj_2);
                MessageSerializer.Write_Int32(w, reservedObjDataOffset_2);
                MessageSerializer.Write_Int32(w, reservedObjDataLength_2);

                MessageSerializer.Write_Int32(w, numReservedObj_3);
                MessageSerializer.Write_Int32(w, reservedObjDataOffset_3);
                MessageSerializer.Write_Int32(w, reservedObjDataLength_3);

                MessageSerializer.Write_Int32(w, numReservedObj_4);
                MessageSerializer.Write_Int32(w, reservedObjDataOffset_4);
                MessageSerializer.Write_Int32(w, reservedObjDataLength_4);

                MessageSerializer.Write_Int32(w, numReservedObj_5);
                MessageSerializer.Write_Int32(w, reservedObjDataOffset_5);
                MessageSerializer.Write_Int32(w, reservedObjDataLength_5);
            }

            /// <summary>
            /// Returns false as soon as the tag or version differs, leaving every later field at
            /// its previous value. Otherwise it reads all remaining triples in Save's order and
            /// returns true.
            /// </summary>
            public bool Read(BinaryReader r)
            {
                // Compared element by element against the static Tag, so a file whose first four
                // bytes differ is rejected before anything else is read.
                tag = MessageSerializer.Read_BytesFixSize(r, MessageSerializer.StandardLengths.Bytes4);
                if (!tag.SequenceEqual(Tag))
                {
                    return false;
                }

                // Only files written with exactly the current Version are accepted; any other
                // value stops the read here.
                version = MessageSerializer.Read_Int32(r);
                if (version != Version)
                {
                    return false;
                }

                headerSize = MessageSerializer.Read_Int32(r);
                fileSize = MessageSerializer.Read_Int32(r);

                numTrigger = MessageSerializer.Read_Int32(r);
                triggerDataOffset = MessageSerializer.Read_Int32(r);
                triggerDataLength = MessageSerializer.Read_Int32(r);

                numNpcStub = MessageSerializer.Read_Int32(r);
                npcDataOffset = MessageSerializer.Read_Int32(r);
                npcDataLength = MessageSerializer.Read_Int32(r);

                numMonsterStub = MessageSerializer.Read_Int32(r);
                monsterDataOffset = MessageSerializer.Read_Int32(r);
                monsterDataLength = MessageSerializer.Read_Int32(r);

                numSpawnPoint = MessageSerializer.Read_Int32(r);
                spawnPointDataOffset = MessageSerializer.Read_Int32(r);
                spawnPointDataLength = MessageSerializer.Read_Int32(r);

                numWaypoint = MessageSerializer.Read_Int32(r);
                wayPointDataOffset = MessageSerializer.Read_Int32(r);
                wayPointDataLength = MessageSerializer.Read_Int32(r);

                numCollectionStub = MessageSerializer.Read_Int32(r);
                collectionDataOffset = MessageSerializer.Read_Int32(r);
                collectionLength = MessageSerializer.Read_Int32(r);

                numUseableObjStub = MessageSerializer.Read_Int32(r);
                useableObjDataOffset = MessageSerializer.Read_Int32(r);
                useableObjLength = MessageSerializer.Read_Int32(r);


                numReservedObj_1 = MessageSerializer.Read_Int32(r);
                reservedObjDataOffset_1 = MessageSerializer.Read_Int32(r);
                reservedObjDataLength_1 = MessageSerializer.Read_Int32(r);

                numReservedObj_2 = MessageSerializer.Read_Int32(r);
                reservedObjDataOffset_2 = MessageSerializer.Read_Int32(r);
                reservedObjDataLength_2 = MessageSerializer.Read_Int32(r);

                numReservedObj_3 = MessageSerializer.Read_Int32(r);
                reservedObjDataOffset_3 = MessageSerializer.Read_Int32(r);
                reservedObjDataLength_3 = MessageSerializer.Read_Int32(r);

                numReservedObj_4 = MessageSerializer.Read_Int32(r);
                reservedObjDataOffset_4 = MessageSerializer.Read_Int32(r);
                reservedObjDataLength_4 = MessageSerializer.Read_Int32(r);

                numReservedObj_5 = MessageSerializer.Read_Int32(r);
                reservedObjDataOffset_5 = MessageSerializer.Read_Int32(r);
                reservedObjDataLength_5 = MessageSerializer.Read_Int32(r);
                return true;
            }
        }

        /// <summary>
        /// Holds the per-type record lists parsed from a map-info file. The header passed to the
        /// constructor supplies the counts and offsets. The properties return the same list
        /// instances the class fills, so callers see and can change the loaded data directly.
        /// </summary>
        public class MapBody
        {
            private List<TriggerData> triggers = new List<TriggerData>();
            public List<TriggerData> mapTriggers { get { return triggers; } }

            private List<NpcStubData> npcStubs = new List<NpcStubData>();
            public List<NpcStubData> mapNpcStubs { get { return npcStubs; } }

            private List<SpawnPointData> spawnPoints = new List<SpawnPointData>();
            public List<SpawnPointData> mapSpawnPoints { get { return spawnPoints; } }

            private List<MonsterStubData> monsterStubs = new List<MonsterStubData>();
            public List<MonsterStubData> mapMonsterStubs { get { return monsterStubs; } }

            private List<WayPointData> wayPoints = new List<WayPointData>();
            public List<WayPointData> mapWayPoints { get { return wayPoints; } }
            
            private List<CollectionData> collections = new List<CollectionData>();
            public List<CollectionData> mapCollections { get { return collections; } }
            
            private List<UseableObjData> useableObjs = new List<UseableObjData>();
            public List<UseableObjData> mapUseableObjs { get { return useableObjs; } }

            /// <summary>
            /// Supplies the count and byte offset Read uses for each section. It must already have
            /// been filled by MapHeader.Read.
            /// </summary>
            private MapHeader myHeader;
            public MapBody(MapHeader header)
            {
                myHeader = header;
            }

            /// <summary>
            /// Each section is located by absolute seek, so the order of sections in the file does
            /// not matter and a stream left at position 0 works. Sections with a count of zero or
            /// less are skipped entirely. Records are appended to the existing lists, so reading
            /// twice into the same body doubles the entries.
            /// </summary>
            public bool Read(BinaryReader r, bool needReadName)
            {
                try
                {
                    // Read TriggerData
                    if (myHeader.numTrigger > 0)
                    {
                        // Seeks from the file start because the offsets SaveScene stores are
                        // absolute stream positions.
                        r.BaseStream.Seek(myHeader.triggerDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numTrigger; ++i)
                        {
                            TriggerData info = new TriggerData();
                            // Every record is read whether or not it is kept, because that keeps
                            // the stream aligned with the next record. When names are read, only
                            // entries with a non-empty name are added.
                            if (info.FillData(r, needReadName))
                            {
                                triggers.Add(info);
                            }
                        }
                    }

                    // Read NpcStubData
                    if (myHeader.numNpcStub > 0)
                    {
                        // Same pattern as the trigger section: seek to the stored offset, then
                        // read exactly numNpcStub fixed-size records.
                        r.BaseStream.Seek(myHeader.npcDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numNpcStub; ++i)
                        {
                            NpcStubData info = new NpcStubData();
                            if (info.FillData(r, needReadName))
                            {
                                npcStubs.Add(info);
                            }
                        }
                    }

                    // Read SpawnPointData
                    if (myHeader.numSpawnPoint > 0)
                    {
                        r.BaseStream.Seek(myHeader.spawnPointDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numSpawnPoint; ++i)
                        {
                            SpawnPointData info = new SpawnPointData();
                            if (info.FillData(r, needReadName))
                            {
                                spawnPoints.Add(info);
                            }
                        }
                    }

                    // Read MonsterStubData
                    if (myHeader.numMonsterStub > 0)
                    {
                        r.BaseStream.Seek(myHeader.monsterDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numMonsterStub; ++i)
                        {
                            MonsterStubData info = new MonsterStubData();
                            if (info.FillData(r, needReadName))
                            {
                                monsterStubs.Add(info);
                            }
                        }
                    }

                    // Read WayPointData
                    if (myHeader.numWaypoint > 0)
                    {
                        // Waypoint records carry a variable-length id list, and
                        // WayPointData.FillData consumes it so that the next record starts in the
                        // right place.
                        r.BaseStream.Seek(myHeader.wayPointDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numWaypoint; ++i)
                        {
                            WayPointData info = new WayPointData();
                            if (info.FillData(r, needReadName))
                            {
                                wayPoints.Add(info);
                            }
                        }
                    }
                    
                    // Read collectionData
                    if (myHeader.numCollectionStub > 0)
                    {
                        r.BaseStream.Seek(myHeader.collectionDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numCollectionStub; ++i)
                        {
                            CollectionData info = new CollectionData();
                            if (info.FillData(r, needReadName))
                            {
                                collections.Add(info);
                            }
                        }
                    }
                    
                    // Read UseableObjData
                    if (myHeader.numUseableObjStub > 0)
                    {
                        r.BaseStream.Seek(myHeader.useableObjDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numUseableObjStub; ++i)
                        {
                            UseableObjData info = new UseableObjData();
                            if (info.FillData(r, needReadName))
                            {
                                useableObjs.Add(info);
                            }
                        }
                    }
                }
                catch (IOException)
                {
                }

                // An IOException, including running past the end of the stream, ends reading
                // early. The lists keep whatever records were parsed before the failure, and the
                // method still reports success.
                return true;
            }
        }

        // 读取地图场景数据
        public static MapBody LoadSceneMsg(string sceneName, string gameObjectName = null, bool needReadName = true)
        {
            // Split always yields at least one element, and the last element is treated as the
            // file part of the scene path.
            string[] nameArray = sceneName.Split('/');
            if (nameArray.Length == 0)
            {
                return null;
            }
            string fileName;
            // The extension is cut at the first dot, so "Scenes/Town.unity" becomes "Town" and
            // "a.b.unity" becomes "a". "Town_MapInfo.bytes" is then formed below.
            int extIndex = nameArray[nameArray.Length - 1].IndexOf('.');
            if (extIndex != -1)
            {
                fileName = nameArray[nameArray.Length - 1].Substring(0, extIndex);
            }
            else
            {
                fileName = nameArray[nameArray.Length - 1];
            }
            fileName += FileExtName;

            FileStream fs = null;
            // Minimap map-info files are looked up under "<asset root>/MapInfo/Minimap/".
            string filePath = StringUtils.CombineString(FileUtils.GetAssetRoot(),
                    "/MapInfo/Minimap/",
                    fileName);
            if (Application.platform == RuntimePlatform.IPhonePlayer && !File.Exists(filePath))
            {
                filePath = Application.streamingAssetsPath +
                    "/MapInfo/Minimap/" + fileName;
            }
            if (File.Exists(filePath))
            {
                try
                {
                    fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    BinaryReader r = new BinaryReader(fs);

                    MapHeader header = new MapHeader();
                    // Only the header is needed to locate the sections; MapBody.Read seeks to each
                    // offset on its own.
                    header.Read(r);

                    // Rewinding is harmless because the body reader seeks absolutely before every
                    // section.
                    r.BaseStream.Seek(0, SeekOrigin.Begin);

                    MapBody body = new MapBody(header);
                    // Any exception while opening or parsing falls through to the null return
                    // below, and the finally block closes the stream in every case.
                    if (body.Read(r, needReadName))
                    {
                        return body;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
            }

            // Reached when the file is absent or loading threw.
            return null;
        }

        /// <summary>
        /// Variant that uses the last path segment exactly as given, with no extension stripping
        /// and no "_MapInfo.bytes" suffix. The caller must therefore pass the full file name. Names
        /// are always read, so only records with a non-empty name are kept.
        /// </summary>
        public static MapBody LoadSceneMsg_ForWorldMap(string sceneName, string gameObjectName)
        {
            string[] nameArray = sceneName.Split('/');
            if (nameArray.Length == 0)
            {
                return null;
            }
            string fileName = nameArray[nameArray.Length - 1];

            FileStream fs = null;
            try
            {
                string filePath = FileUtils.GetAssetRoot() + 
                    "/MapInfo/Minimap/" + fileName;
                if (Application.platform == RuntimePlatform.IPhonePlayer && !File.Exists(filePath))
                {
                    filePath = Application.streamingAssetsPath +
                        "/MapInfo/Minimap/" + fileName;
                }

                // No existence check precedes opening. A missing file raises
                // FileNotFoundException, which derives from IOException, so it is caught below and
                // null is returned.
                fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);

                MapHeader header = new MapHeader();
                header.Read(r);

                r.BaseStream.Seek(0, SeekOrigin.Begin);

                MapBody body = new MapBody(header);
                if (body.Read(r, true))
                {
                    return body;
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

            return null;
        }

        // 读取二进制场景文件
        public static GameObject LoadScene(string pathName, string sceneName, string gameObjectName)
        {
            string[] nameArray = sceneName.Split('/');
            if (nameArray.Length == 0)
            {
                return null;
            }
            string fileName;
            int extIndex = nameArray[nameArray.Length - 1].IndexOf('.');
            if (extIndex != -1)
            {
                fileName = nameArray[nameArray.Length - 1].Substring(0, extIndex);
            }
            else
            {
                fileName = nameArray[nameArray.Length - 1];
            }
            fileName += FileExtName;

            FileStream fs = null;
            try
            {
                fs = new FileStream(pathName + "/" + fileName, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);

                MapHeader header = new MapHeader();
                header.Read(r);
            }
            catch (IOException)
            {
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

            return null;
        }

        /// <summary>
        /// Writes the map-info file for the components found under root and returns true once the
        /// header has been rewritten. The file name is the scene's last path segment, cut at its
        /// first dot, plus an optional "_&lt;suffix&gt;", plus "_MapInfo.bytes". For example,
        /// "Maps/Town.unity" with suffix "hard" gives "Town_hard_MapInfo.bytes". FileMode.Create
        /// truncates any existing file of that name.
        /// </summary>
        public static bool SaveScene(string pathName, string sceneName,
            GameObject root, string suffix = null)
        {
            string[] nameArray = sceneName.Split('/');
            if (nameArray.Length == 0)
            {
                return false;
            }

            string fileName;
            int extIndex = nameArray[nameArray.Length - 1].IndexOf('.');
            if (extIndex != -1)
            {
                fileName = nameArray[nameArray.Length - 1].Substring(0, extIndex);
            }
            else
            {
                fileName = nameArray[nameArray.Length - 1];
            }
            if (!string.IsNullOrEmpty(suffix))
            {
                fileName = fileName + "_" + suffix;
            }
            fileName += FileExtName;

            FileStream fs = null;
            try
            {

                // Passing true includes inactive children, so disabled objects are still written
                // to the file.
                WayPoint[] wayPoints = root.GetComponentsInChildren<WayPoint>(true);
                if (wayPoints.Length == 0)
                {
                    // A scene without waypoints only logs an error; saving continues and writes an
                    // empty waypoint section.
                    ULogFile.sharedInstance.LogError("No WayPoint for this scene! Please add WayPoint for this scene: " + sceneName);
                }
                Trigger[] triggers = root.GetComponentsInChildren<Trigger>(true);
                NpcStub[] npcStubs = root.GetComponentsInChildren<NpcStub>(true);
                SpawnPoint[] spawnPoints = root.GetComponentsInChildren<SpawnPoint>(true);
                MonsterStub[] monsterStubs = root.GetComponentsInChildren<MonsterStub>(true);
                CollectionStub[] collections = root.GetComponentsInChildren<CollectionStub>(true);
                UseableObjStub[] useableObjs = root.GetComponentsInChildren<UseableObjStub>(true);
                TransferTrigger[] transferTriggers = root.GetComponentsInChildren<TransferTrigger>(true);
                

                fs = new FileStream(pathName + "/" + fileName, FileMode.Create, FileAccess.Write);

                BinaryWriter w = new BinaryWriter(fs);

                // The first Save writes the header with zero counts and -1 offsets purely to
                // reserve its bytes; the real values are written at the end.
                MapHeader header = new MapHeader();
                header.Save(w);
                // The stream position after the placeholder header equals the header's byte size,
                // since every field after the tag has a fixed width.
                header.headerSize = (int)w.BaseStream.Position;

                // Save triggers
                header.numTrigger = triggers.Length;
                // Each section records its start as the current position, and its length as the
                // position afterwards minus that start. For example, triggers starting at byte 160
                // and ending at byte 360 store offset 160 and length 200.
                header.triggerDataOffset = (int)w.BaseStream.Position;
                for (int i = 0; i < triggers.Length; ++i)
                {
                    // Trigger ids are renumbered from 1 in the order GetComponentsInChildren
                    // returns them. This runs on every save, so ids can change when objects are
                    // added or reordered.
                    triggers[i].m_id = i + 1;
                    triggers[i].Serialize(w);
                }
                header.triggerDataLength = (int)w.BaseStream.Position - header.triggerDataOffset;

                // Save spawnPoints
                header.numSpawnPoint = spawnPoints.Length;
                header.spawnPointDataOffset = (int)w.BaseStream.Position;
                for (int i = 0; i < spawnPoints.Length; ++i)
                {
                    // Spawn points are likewise renumbered from 1 before serializing; NPC,
                    // monster, collection and useable-object stubs keep their existing ids.
                    spawnPoints[i].m_id = i + 1;
                    spawnPoints[i].Serialize(w);
                }
                header.spawnPointDataLength = (int)w.BaseStream.Position - header.spawnPointDataOffset;

                // Save Npcs
                header.numNpcStub = npcStubs.Length;
                header.npcDataOffset = (int)w.BaseStream.Position;
                for (int i = 0; i < npcStubs.Length; ++i)
                {
                    npcStubs[i].Serialize(w);
                }
                header.npcDataLength = (int)w.BaseStream.Position - header.npcDataOffset;

                // Save monsters
                header.numMonsterStub = monsterStubs.Length;
                header.monsterDataOffset = (int)w.BaseStream.Position;
                for (int i = 0; i < monsterStubs.Length; ++i)
                {
                    monsterStubs[i].Serialize(w);
                }
                header.monsterDataLength = (int)w.BaseStream.Position - header.monsterDataOffset;

                // Save collections
                header.numCollectionStub = collections.Length;
                header.collectionDataOffset = (int)w.BaseStream.Position;
                for (int i = 0; i < collections.Length; ++i)
                {
                    collections[i].Serialize(w);
                }
                header.collectionLength = (int)w.BaseStream.Position - header.collectionDataOffset;

                // Save useableObjs
                header.numUseableObjStub = useableObjs.Length;
                header.useableObjDataOffset = (int)w.BaseStream.Position;
                for (int i = 0; i < useableObjs.Length; ++i)
                {
                    useableObjs[i].Serialize(w);
                }
                header.useableObjLength = (int)w.BaseStream.Position - header.useableObjDataOffset;

                // Save WayPoints
                if (wayPoints.Length != 0)
                {
                    // Only waypoints named exactly "WayPoint" are renamed. The first keeps its
                    // name and the others gain "_1", "_2" and so on, so three such objects become
                    // "WayPoint", "WayPoint_1" and "WayPoint_2". This gives each serialized
                    // waypoint a distinct name.
                    WayPoint[] wyps = Array.FindAll<WayPoint>(wayPoints, (wp) =>
                    {
                        return wp.gameObject.name.Equals("WayPoint");
                    });
                    if (wyps.Length != 0)
                    {
                        for (int i = 1; i < wyps.Length; i++)
                        {
                            wyps[i].gameObject.name = wyps[i].gameObject.name + string.Format("_{0}", i);
                        }
                    }
                }
                
                // Unlike triggers and spawn points, waypoint ids start at 0.
                for (int i = 0; i < wayPoints.Length; ++i)
                {
                    wayPoints[i].m_id = i;
                }
                header.numWaypoint = wayPoints.Length;
                header.wayPointDataOffset = (int)w.BaseStream.Position;
                foreach (WayPoint wyp in wayPoints)
                {
                    // The GameObject name, after any renaming above, is copied into the
                    // component's serialized name before writing.
                    wyp.m_name = wyp.name;
                    wyp.Serialize(w);
                }
                header.wayPointDataLength = (int)w.BaseStream.Position - header.wayPointDataOffset;

                // A fixed-size "EOF" marker follows the last section and is counted in fileSize.
                MessageSerializer.Write_StringFixSize(w, "EOF", MessageSerializer.StandardLengths.String4);

                header.fileSize = (int)w.BaseStream.Position;

                // Resave the header.
                w.Seek(0, SeekOrigin.Begin);
                // Rewriting at offset 0 replaces the placeholder with the real counts, offsets and
                // lengths. It overwrites the same bytes because the header's width does not
                // change.
                header.Save(w);
                // The stream is closed in the finally block after this return value is set.
                return true;
            }
            catch (IOException)
            {
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the editable scene tree from "&lt;asset
        /// root&gt;/MapInfo/&lt;scene&gt;[_suffix]_MapInfo.xml". For example, scene "Town" with
        /// suffix "hard" reads "Town_hard_MapInfo.xml". This method never returns null: a missing
        /// or unreadable XML file yields an empty root that still gets a waypoint node.
        /// </summary>
        public static GameObject LoadScene(string sceneName, string suffix = null)
        {
            string relativePath = "/MapInfo/" + sceneName;
            if (!string.IsNullOrEmpty(suffix))
            {
                relativePath = relativePath + "_" + suffix;
            }

            // On iPhone players the streaming assets copy is used only when the asset-root file
            // does not exist.
            string filePath = FileUtils.GetAssetRoot() + relativePath + XmlExtName;
            if (Application.platform == RuntimePlatform.IPhonePlayer && !File.Exists(filePath))
            {
                filePath = Application.streamingAssetsPath + relativePath + XmlExtName;
            }

            GameObject sceneRoot = null;
            if (File.Exists(filePath))
            {
                sceneRoot = ObjectSerializer.DeserializeTree(filePath);
            }
            else
            {
                Debug.LogError("Load scene failed:" + filePath);
            }
            // Covers both a missing file and a deserializer that produced nothing, so the steps
            // below always have a root to work on.
            if (sceneRoot == null)
            {
                sceneRoot = new GameObject();
            }
            // The root is renamed and reset to the origin with identity rotation and unit scale,
            // whatever the XML stored.
            sceneRoot.name = "[SceneObjects]";
            sceneRoot.transform.position = Vector3.zero;
            sceneRoot.transform.rotation = Quaternion.identity;
            sceneRoot.transform.localScale = Vector3.one;

            // Looks only at direct children named "[WayPoint]". When none exists, a fresh node is
            // created on the root's layer so the waypoint loader below always has a parent.
            Transform wayPointNodeTransform = sceneRoot.transform.FindChild("[WayPoint]");
            if (wayPointNodeTransform == null)
            {
                GameObject wayPointNodeObject = new GameObject("[WayPoint]");
                wayPointNodeTransform = wayPointNodeObject.transform;
                wayPointNodeTransform.position = Vector3.zero;
                wayPointNodeTransform.rotation = Quaternion.identity;
                wayPointNodeTransform.localScale = Vector3.one;
                wayPointNodeTransform.parent = sceneRoot.transform;
                wayPointNodeTransform.gameObject.layer = sceneRoot.layer;
            }

            // The waypoint data sits beside the XML file, for example
            // "/MapInfo/Town_hard_wayPoint.bytes", with the same iPhone fallback.
            filePath = FileUtils.GetAssetRoot() + relativePath + WayPointByteName;
            if (Application.platform == RuntimePlatform.IPhonePlayer && !File.Exists(filePath))
            {
                filePath = Application.streamingAssetsPath + relativePath + WayPointByteName;
            }
            // Called whether or not the waypoint file exists.
            WayPointPlanData.LoadWayPointDate(wayPointNodeTransform.gameObject, filePath);
            return sceneRoot;
        }
    }

    /// <summary>
    /// Record read from the trigger section. The binary layout starts with the prefix shared by
    /// every record type: position, rotation, a 32-byte name field and an id. Trigger-specific
    /// fields follow, and most of them are read only to advance the stream.
    /// </summary>
    public class TriggerData
    {
        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction;
        public string m_appendMsg = string.Empty;
        public List<string> m_inArgs;

        /// <summary>
        /// Returns true when the record should be kept: always when names are not read, otherwise
        /// only when the name is non-empty.
        /// </summary>
        public bool FillData(BinaryReader r, bool needReadName)
        {
            m_pos = MessageSerializer.Read_Vector3(r);
            Quaternion rot = MessageSerializer.Read_Quaternion(r);
            // Only the quaternion's y component is kept as the direction; the other components are
            // discarded.
            m_direction = rot.y;
            if (needReadName)
            {
                m_name = MessageSerializer.Read_StringFixSize(r, MessageSerializer.StandardLengths.Bytes32);
            }
            else
            {
                // Skipping the name field by seeking keeps the stream at the same place a read of
                // Bytes32 would leave it.
                r.BaseStream.Seek(MessageSerializer.StandardLengths.Bytes32, SeekOrigin.Current);
            }
            m_id = MessageSerializer.Read_Int32(r);
            // The volume type decides how many shape bytes close the record, so it must be read
            // before those bytes.
            TriggerVolume.VolumeType type = (TriggerVolume.VolumeType)MessageSerializer.Read_Int32(r);
            // Four fixed-size strings, two floats and one int are consumed and discarded to reach
            // the argument lists.
            MessageSerializer.Read_StringFixSize(r, MessageSerializer.StandardLengths.String32);
            MessageSerializer.Read_StringFixSize(r, MessageSerializer.StandardLengths.String32);
            MessageSerializer.Read_StringFixSize(r, MessageSerializer.StandardLengths.String32);
            MessageSerializer.Read_StringFixSize(r, MessageSerializer.StandardLengths.String32);
            MessageSerializer.Read_Single(r);
            MessageSerializer.Read_Single(r);
            MessageSerializer.Read_Int32(r);

            // Only the first string list is kept as m_inArgs; the second is read and dropped.
            m_inArgs = MessageSerializer.ReadList_String(r);
            MessageSerializer.ReadList_String(r);

            // Box records end with two Vector3 values and sphere records with a Vector3 and a
            // float. Any other volume type has no trailing shape data here.
            switch (type)
            {
                case TriggerVolume.VolumeType.Box:
                    {
                        MessageSerializer.Read_Vector3(r);
                        MessageSerializer.Read_Vector3(r);
                    }
                    break;

                case TriggerVolume.VolumeType.Sphere:
                    {
                        MessageSerializer.Read_Vector3(r);
                        MessageSerializer.Read_Single(r);
                    }
                    break;
            }
            return !needReadName || !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// Record read from the NPC section; its layout is only the shared prefix of position,
    /// rotation, 32-byte name field and id.
    /// </summary>
    public class NpcStubData
    {
        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction;
        public string m_appendMsg = string.Empty;

        public bool FillData(BinaryReader r, bool needReadName)
        {
            m_pos = MessageSerializer.Read_Vector3(r);
            Quaternion rot = MessageSerializer.Read_Quaternion(r);
            m_direction = rot.y;
            if (needReadName)
            {
                m_name = MessageSerializer.Read_StringFixSize(r, MessageSerializer.StandardLengths.Bytes32);
            }
            else
            {
                r.BaseStream.Seek(MessageSerializer.StandardLengths.Bytes32, SeekOrigin.Current);
            }
            m_id = MessageSerializer.Read_Int32(r);

            // With needReadName false every record is accepted, even one whose stored name is
            // empty.
            return !needReadName || !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// Spawn point record with the same four-field layout as NpcStubData.
    /// </summary>
    public class SpawnPointData
    {
        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction;
        public string m_appendMsg = string.Empty;

        public bool FillData(BinaryReader r, bool needReadName)
        {
            m_pos = MessageSerializer.Read_Vector3(r);
            Quaternion rot = MessageSerializer.Read_Quaternion(r);
            m_direction = rot.y;
            if (needReadName)
            {
                m_name = MessageSerializer.Read_StringFixSize(r, MessageSerializer.StandardLengths.Bytes32);
            }
            else
            {
                r.BaseStream.Seek(MessageSerializer.StandardLengths.Bytes32, SeekOrigin.Current);
            }
            m_id = MessageSerializer.Read_Int32(r);

            return !needReadName || !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// Monster stub record with the same four-field layout as NpcStubData.
    /// </summary>
    public class MonsterStubData
    {
        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction;
        public string m_appendMsg = string.Empty;

        public bool FillData(BinaryReader r, bool needReadName)
        {
            m_pos = MessageSerializer.Read_Vector3(r);
            Quaternion rot = MessageSerializer.Read_Quaternion(r);
            m_direction = rot.y;
            if (needReadName)
            {
                m_name = MessageSerializer.Read_StringFixSize(r, MessageSerializer.StandardLengths.Bytes32);
            }
            else
            {
                r.BaseStream.Seek(MessageSerializer.StandardLengths.Bytes32, SeekOrigin.Current);
            }
            m_id = MessageSerializer.Read_Int32(r);

            return !needReadName || !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// Waypoint record. After the shared prefix it holds a count followed by that many ints, then
    /// one more int. Those values are read only to move past them.
    /// </summary>
    public class WayPointData
    {
        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction;
        public string m_appendMsg = string.Empty;

        public bool FillData(BinaryReader r, bool needReadName)
        {
            m_pos = MessageSerializer.Read_Vector3(r);
            Quaternion rot = MessageSerializer.Read_Quaternion(r);
            m_direction = rot.y;
            if (needReadName)
            {
                m_name = MessageSerializer.Read_StringFixSize(r, MessageSerializer.StandardLengths.Bytes32);
            }
            else
            {
                r.BaseStream.Seek(MessageSerializer.StandardLengths.Bytes32, SeekOrigin.Current);
            }
            m_id = MessageSerializer.Read_Int32(r);
            // The loop reads and discards one id per entry. For example, a stored length of 3
            // consumes 12 bytes after the count, which leaves the stream at the next record.
            int i, id, length = MessageSerializer.Read_Int32(r);
            for (i = 0; i < length; i++)
            {
                id = MessageSerializer.Read_Int32(r);
            }
            // A final int closes each waypoint record and is read only to advance the stream.
            length = MessageSerializer.Read_Int32(r);

            return !needReadName || !string.IsNullOrEmpty(m_name);
        }
    }
    
    /// <summary>
    /// Collection stub record with the same four-field layout as NpcStubData.
    /// </summary>
    public class CollectionData
    {
        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction;
        public string m_appendMsg = string.Empty;

        public bool FillData(BinaryReader r, bool needReadName)
        {
            m_pos = MessageSerializer.Read_Vector3(r);
            Quaternion rot = MessageSerializer.Read_Quaternion(r);
            m_direction = rot.y;
            if (needReadName)
            {
                m_name = MessageSerializer.Read_StringFixSize(r, MessageSerializer.StandardLengths.Bytes32);
            }
            else
            {
                r.BaseStream.Seek(MessageSerializer.StandardLengths.Bytes32, SeekOrigin.Current);
            }
            m_id = MessageSerializer.Read_Int32(r);
            return !needReadName || !string.IsNullOrEmpty(m_name);
        }

    }
}
