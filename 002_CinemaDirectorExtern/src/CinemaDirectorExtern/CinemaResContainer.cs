/*
 * Holds saved descriptions of a cutscene's resources and binds the loaded objects into the sibling
 * CinemaDirector cutscene at run time. Each sGameObjectInfo entry carries an asset path, a track
 * ordinal, a placement and per-track item data. Start, in play mode, parks the child cameras far
 * away and prepares the fade textures, the VFX loads and the local-player actor. PrepareResource
 * is a coroutine. It waits for an active scene, starts pool loads for the entries that apply to
 * the local player's career, reports progress, waits for every load callback and then activates
 * the cutscene. LoadCutscene uses only entries whose object has loaded: it places them, assigns
 * them as track actors and restores saved item data. mResPathHeapName and mResPathHeapInfo are
 * parallel lists matched by index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CinemaDirectorExtern
{
    public class CinemaResContainer : MonoBehaviour
    {
        /// <summary>
        /// Saved data for one timeline item: typeName selects how DesTimelineItem restores it, and
        /// respath is the clip name, object name or audio path that case uses.
        /// </summary>
        [System.Serializable]
        public class sTimelineItemInfo
        {
            [SerializeField]
            public string respath;

            [SerializeField]
            public string typeName;
        }

        /// <summary>
        /// Saved data for one track inside a track group; timelineItems is paired with the track's
        /// items by position, and DesTrack reads resPath for HUD tracks as a track ordinal written
        /// as text.
        /// </summary>
        [System.Serializable]
        public class sTrackInfo
        {
            [SerializeField]
            public int trackOrdinal = -1;

            [SerializeField]
            public string resPath;

            [SerializeField]
            public List<sTimelineItemInfo> timelineItems = new List<sTimelineItemInfo>();
        }

        /// <summary>
        /// One resource entry: path is the pooled asset to load, trackOrdinal the track group it
        /// belongs to, and location, eularAngles and scale the world placement applied in
        /// LoadCutscene.
        /// </summary>
        [System.Serializable]
        public class sGameObjectInfo
        {
            [SerializeField]
            public int trackOrdinal = -1;

            [SerializeField]
            public string path;

            [SerializeField]
            public Vector3 location;

            [SerializeField]
            public Vector3 eularAngles;

            [SerializeField]
            public Vector3 scale;

            /// <summary>
            /// Filled in by a load callback and not serialized, so it starts null each session.
            /// </summary>
            [System.NonSerialized]
            public GameObject go;

            [SerializeField]
            public List<sTrackInfo> trackInfoes = new List<sTrackInfo>();
        }

        /// <summary>
        /// Names for the entries of mResPathHeapInfo at the same index; LoadCutscene renames
        /// objects from it, and the global enable/disable items look up their targets by it.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        public List<string> mResPathHeapName = new List<string>();

        [SerializeField]
        [HideInInspector]
        public List<sGameObjectInfo> mResPathHeapInfo = new List<sGameObjectInfo>();

        /// <summary>
        /// Actor for Self track groups, created once by CreateLocalPlayer and reused; Update
        /// forwards frames to it and Destory releases it.
        /// </summary>
        ICinemaLocalPlayer mLocalPlayerModel = null;
        /// <summary>
        /// Objects registered by AddSpecialResNeedDestory, destroyed together in Destory.
        /// </summary>
        private List<GameObject> mSpecialResNeedDestory = new List<GameObject>();
        /// <summary>
        /// A 1x1 white texture shared by every fade GUITexture, built on first use in
        /// GenGUITexture.
        /// </summary>
        private Texture2D mT2D;
        /// <summary>
        /// VFX objects loaded in ExpcetionDealCinemaRes, hidden again by HideAllVfx.
        /// </summary>
        private List<GameObject> mVfxList = new List<GameObject>();
        public void Start()
        {
            // In play mode only: cameras are moved out of the way first, then fades, VFX and the
            // local player are set up.
            if (Application.isPlaying)
            {
                HideCameraAtFirstPoint();
                ExpcetionDealCinemaRes();
            }
        }

        void Update()
        {
            // Forwards each frame to the local player model while one exists.
            if (mLocalPlayerModel != null)
            {
                mLocalPlayerModel.Update();
            }
        }

        /// <summary>
        /// Releases the local player model and destroys registered objects; entries that compare
        /// equal to null, such as already destroyed Unity objects, are skipped.
        /// </summary>
        void Destory()
        {
            if (mLocalPlayerModel != null)
            {
                mLocalPlayerModel.Destroy();
                mLocalPlayerModel = null;
            }

			foreach(GameObject go in mSpecialResNeedDestory)
			{
				if(go != null)
					Destroy(go);
			}
			mSpecialResNeedDestory.Clear();
        }

        public void Release()
        {
            // Public entry point for the cleanup in Destory.
            Destory();
        }

        public void AddSpecialResNeedDestory(GameObject go)
        {
            mSpecialResNeedDestory.Add(go);
        }


        /// <summary>
        /// Coroutine. startAction runs once the cutscene is found, updateAction receives a fraction
        /// after each handled entry, and finishAction runs after every started load has called
        /// back. With no parent, trigger or cutscene it stops without calling any callback.
        /// </summary>
        public IEnumerator PrepareResource(System.Action startAction,System.Action<float> updateAction,System.Action finishAction)
        {
            // Polls once per frame until the world reports an active scene.
            while (!ExMethodRegForCinema._HasWorldStateActiveScene())
            {
                yield return null;
            }
            if (transform.parent == null)
            {
                yield break;
            }
            CinemaDirector.CutsceneTrigger ct = transform.parent.gameObject.GetComponentInChildren<CinemaDirector.CutsceneTrigger>();
            if (ct == null)
            {
                yield break;
            }

            if (ct.Cutscene == null)
            {
                yield break;
            }
		
            if (startAction != null)
            {
                startAction.Invoke();
            }

            // propress counts the entries handled in the loop; realtimePropress counts loads that
            // have started but not yet called back.
            float propress = 0f;
            float realtimePropress = 0f;

            Log("CinemaResContainer PrepareResource Start Foreach");
            foreach (sGameObjectInfo data in mResPathHeapInfo)
            {
                // In play mode, entries for tracks of another career are skipped. Skipped entries
                // still count in the divisor below: with 4 entries and 1 skipped, the last report
                // is 3/4 = 0.75.
                if (Application.isPlaying && !NeedLoadThisTrack(ct, data.trackOrdinal))
                    continue;

                if (data.go == null)
                {
                    Log("CinemaResContainer PrepareResource path: " + data.path);
                    // The pending count rises only for non-empty paths; each callback lowers it
                    // again.
                    if (!string.IsNullOrEmpty(data.path))
                    {
                        realtimePropress++;
                    }
                    ExMethodRegForCinema._LoadAssetsFromPool(data.path, (Transform trans, string str, object[] objs) =>
                    {
                        // Lowered before the null check, so a failed load also counts as finished.
                        realtimePropress--;
                        if (trans == null)
                        {
                            Log("CinemaResContainer PrepareResource prefab ====== null");
                            return;
                        }
                        GameObject go = trans.gameObject;
                        data.go = go;
                        // Kept inactive until LoadCutscene places and enables it.
                        go.SetActive(false);

                        string resPath = data.path;
                        if (!string.IsNullOrEmpty(resPath))
                        {
                            // Paths containing "monster" get their shader reset through
                            // _SetNormalShader.
                            if (resPath.Contains("monster"))
                            {
                                ExMethodRegForCinema._SetNormalShader(trans);
                            }
                        }

                        Log("CinemaResContainer PrepareResource prefab !!!!!!!!!!!!!!!!!!!!!!= null");
                        return;
                    });
                    
                }else
                {
                    Log("CinemaResContainer PrepareResource data.go !!!!!!!!== null");
                }

                ++propress;
                if (updateAction != null)
                {
                    updateAction.Invoke(propress / (float)mResPathHeapInfo.Count);
                }
                // Yields once per handled entry, which spreads the loop over frames.
                yield return true;

            }
            // Waits until every started load has called back.
            while(realtimePropress != 0)
            {
                yield return true;
            }
            Log("CinemaResContainer PrepareResource  propress: " + propress);
            Log("CinemaResContainer PrepareResource  (float)mResPathHeapInfo.Count: " + (float)mResPathHeapInfo.Count);
            if (finishAction != null)
            {
                finishAction.Invoke();
            }

            // The cutscene object is activated only after loading has finished.
            CinemaDirector.Cutscene cutscene = transform.parent.gameObject.GetComponentInChildren<CinemaDirector.Cutscene>();
            if (cutscene != null)
            {
                cutscene.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Places each loaded object under this container with its saved name and transform and
        /// gives it to its actor track. In play mode it then attaches Self actor groups and
        /// restores Director groups. Entries whose object has not loaded are skipped.
        /// </summary>
        public void LoadCutscene()
        {
            if (transform.parent == null)
            {
                return;
            }

            CinemaDirector.CutsceneTrigger ct = transform.parent.gameObject.GetComponentInChildren<CinemaDirector.CutsceneTrigger>();
            if (ct == null)
            {
                return;
            }

            if (ct.Cutscene == null)
            {
                return;
            }

            foreach (sGameObjectInfo data in mResPathHeapInfo)
            {
                if (Application.isPlaying && !NeedLoadThisTrack(ct, data.trackOrdinal))
                    continue;

                if (data.go == null)
                    continue;

                data.go.SetActive(true);
                // IndexOf uses reference equality for these entries, so it finds this entry and
                // reads the name at the same index.
                data.go.name = mResPathHeapName[mResPathHeapInfo.IndexOf(data)];
                data.go.transform.SetParent(transform);
                // position and eulerAngles are set in world space after reparenting.
                data.go.transform.position = data.location;
                data.go.transform.eulerAngles = data.eularAngles;
                data.go.transform.localScale = data.scale;
            
                AttachToTrack(ct, data.go, data);
            }

            if (Application.isPlaying)
            {
                CinemaDirector.TrackGroup[] trackGroups = ct.Cutscene.TrackGroups;
                if (trackGroups != null)
                {
                    foreach (CinemaDirector.TrackGroup track in trackGroups)
                    {
                        if (track != null)
                        {
                            // Find returns the first entry with this group's ordinal, or null;
                            // AttachSelfToTrack and AttachDirectorTrack both return early on null.
                            sGameObjectInfo info = mResPathHeapInfo.Find(item => { return item.trackOrdinal == track.Ordinal; });
                            if (track is CinemaDirector.ActorTrackGroup)
                            {
                                CinemaDirector.ActorTrackGroup atg = track as CinemaDirector.ActorTrackGroup;
                                if (atg.ActorType == CinemaDirector.eActorType.Self)
                                {
                                    AttachSelfToTrack(atg, info);

                                    // Shows the local player even when Start attached and hid it
                                    // earlier; AttachSelfToTrack skips a group that already has an
                                    // actor.
                                    if (atg.Actor != null)
                                    {
                                        atg.Actor.gameObject.SetActive(true);
                                    }
                                }
                            }
                        }
                    }

                    // Director groups are restored in a second pass, after all Self groups have
                    // been handled.
                    foreach (CinemaDirector.TrackGroup track in trackGroups)
                    {
                        if (track != null)
                        {

                            sGameObjectInfo info = mResPathHeapInfo.Find(item => { return item.trackOrdinal == track.Ordinal; });
                            if (track is CinemaDirector.DirectorGroup)
                            {
                                CinemaDirector.DirectorGroup dg = track as CinemaDirector.DirectorGroup;
                                AttachDirectorTrack(dg, info);
                            }
                        }
                    }
                }
            }
            // VFX loaded during Start are hidden again before the cinema panel opens.
            HideAllVfx();
            ExMethodRegForCinema._OpenCinemaPanel();
        }

        /// <summary>
        /// Returns the ordinal of the first actor group whose actor is go's transform, or -1 when
        /// there is no trigger, no cutscene or no match.
        /// </summary>
        int FindTrackOrdinal(CinemaDirector.CutsceneTrigger ct, GameObject go)
        {
            int ret = -1;
            if (ct == null)
            {
                return ret;
            }

            if (ct.Cutscene == null)
            {
                return -1;
            }



            CinemaDirector.TrackGroup[] trackGroups = ct.Cutscene.TrackGroups;

            foreach (CinemaDirector.TrackGroup track in trackGroups)
            {
                if (!(track is CinemaDirector.ActorTrackGroup))
                {
                    continue;
                }
                CinemaDirector.ActorTrackGroup enemyTrack = track as CinemaDirector.ActorTrackGroup;

                if (enemyTrack.Actor == go.transform)
                {
                    ret = enemyTrack.Ordinal;
                    return ret;
                }
            }
            return ret;
        }

        /// <summary>
        /// Same search as FindTrackOrdinal, but returns the group itself or null.
        /// </summary>
        CinemaDirector.ActorTrackGroup FindTrack(CinemaDirector.CutsceneTrigger ct, GameObject go)
        {
            if (ct == null)
            {
                return null;
            }

            if (ct.Cutscene == null)
            {
                return null;
            }

            CinemaDirector.TrackGroup[] trackGroups = ct.Cutscene.TrackGroups;

            foreach (CinemaDirector.TrackGroup track in trackGroups)
            {
                if (!(track is CinemaDirector.ActorTrackGroup))
                {
                    continue;
                }
                CinemaDirector.ActorTrackGroup enemyTrack = track as CinemaDirector.ActorTrackGroup;

                if (enemyTrack.Actor == go.transform)
                {
                    return enemyTrack;
                }
            }
            return null;
        }

        /// <summary>
        /// Makes go the actor of the first actor group with info's ordinal and restores that
        /// group's saved track data; a group that already has an actor is left unchanged.
        /// </summary>
        void AttachToTrack(CinemaDirector.CutsceneTrigger ct, GameObject go,sGameObjectInfo info)
        {
            if (info == null)
                return;

            if (ct == null)
            {
                return;
            }

            if (ct.Cutscene == null)
            {
                return;
            }

            CinemaDirector.TrackGroup[] trackGroups = ct.Cutscene.TrackGroups;

            foreach (CinemaDirector.TrackGroup track in trackGroups)
            {
                if (track is CinemaDirector.ActorTrackGroup)
                {
                    CinemaDirector.ActorTrackGroup enemyTrack = track as CinemaDirector.ActorTrackGroup;
                    if (enemyTrack.Ordinal == info.trackOrdinal)
                    {
                        if (enemyTrack.Actor != null)
                            return;

                        enemyTrack.Actor = go.transform;
                        DeserializationTracksInfo(enemyTrack, info);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns early once the group has an actor, so calls from both Start and LoadCutscene
        /// restore data only when the actor is first set; if no model can be created, the data is
        /// still restored with no actor.
        /// </summary>
        void AttachSelfToTrack(CinemaDirector.ActorTrackGroup atg,sGameObjectInfo info)
        {
            if (atg == null || info == null)
            {
                return;
            }
            if (atg.Actor != null)
            {
                return;
            }
            CreateLocalPlayer(atg);
            DeserializationTracksInfo(atg, info);
        }

        /// <summary>
        /// Director groups have no actor to bind, so only their saved track data is restored, on
        /// every call.
        /// </summary>
        void AttachDirectorTrack(CinemaDirector.DirectorGroup dg, sGameObjectInfo info)
        {
            if (dg == null || info == null)
            {
                return;
            }
            DeserializationTracksInfo(dg, info);
        }

        /// <summary>
        /// For each track, every sTrackInfo with the same ordinal is applied. Item data is restored
        /// only when the counts match exactly, pairing items by index; a track with 3 items and
        /// saved data for 2 gets DesTrack but no item restore.
        /// </summary>
        void DeserializationTracksInfo(CinemaDirector.TrackGroup atg, sGameObjectInfo info)
        {
            CinemaDirector.TimelineTrack[] timelineTrackArray = atg.GetTracks();
            if (timelineTrackArray != null)
            {
                foreach (CinemaDirector.TimelineTrack track in timelineTrackArray)
                {
                    foreach (sTrackInfo trackInfo in info.trackInfoes)
                    {
                        if (trackInfo.trackOrdinal == track.Ordinal)
                        {
                            DesTrack(track, trackInfo);
                            if (track.TimelineItems.Length > 0 && track.TimelineItems.Length == trackInfo.timelineItems.Count)
                            {
                                for (int i = 0; i < track.TimelineItems.Length; ++i)
                                {
                                    DesTimelineItem(track.TimelineItems[i], trackInfo.timelineItems[i]);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores one item according to its saved typeName; a typeName matching none of the four
        /// cases leaves the item unchanged.
        /// </summary>
        void DesTimelineItem(CinemaDirector.TimelineItem item, sTimelineItemInfo info)
        {
            if (info.typeName == "PlayAnimationEvent" && item is CinemaDirector.PlayAnimationEvent)
            {
                AnimationClip clip = null;
                CinemaDirector.PlayAnimationEvent pae = (CinemaDirector.PlayAnimationEvent)item;
                if (pae.TimelineTrack.TrackGroup is CinemaDirector.ActorTrackGroup)
                {
                    CinemaDirector.ActorTrackGroup atgroup = (CinemaDirector.ActorTrackGroup)pae.TimelineTrack.TrackGroup;
                    if (atgroup.Actor != null)
                    {
                        // For the local player model only, the clip name is registered in the
                        // common or weapon set according to isCommonClip before PlayAnim is called
                        // with it.
                        if (atgroup.ActorType == CinemaDirector.eActorType.Self && mLocalPlayerModel != null)
                        {
                            if (pae.isCommonClip)
                            {
                                ExMethodRegForCinema._AddPublicClipName(info.respath);
                            }
                            else
                            {
                                ExMethodRegForCinema._AddWeaponClipName(info.respath);
                            }

                            mLocalPlayerModel.PlayAnim(info.respath);
                            mLocalPlayerModel.PlayAnim("idle");
                        }
                        
                        Animation ani = atgroup.Actor.GetComponent<Animation>();
                        if(ani != null)
                        {
                            clip = ani.GetClip(info.respath);
                        }
                    }
                }
                // The clip is looked up by name on the actor's Animation component. It is null
                // when the group is not an actor group, has no actor, has no Animation or lacks
                // that clip, and it replaces any earlier clip either way.
                pae.animationClip = clip;
            }

            if (info.typeName == "EnableGameObjectGlobal" && item is CinemaDirector.EnableGameObjectGlobal)
            {
                CinemaDirector.EnableGameObjectGlobal enableGameObject = item as CinemaDirector.EnableGameObjectGlobal;
                // Every name equal to respath is visited, but IndexOf returns the first such
                // index, so duplicate names all resolve to the first entry; the target is null if
                // that entry has not loaded.
                foreach (string itemName in mResPathHeapName)
                {
                    if (itemName == info.respath)
                    {
                        sGameObjectInfo resInfo = mResPathHeapInfo[mResPathHeapName.IndexOf(itemName)];
                        if (resInfo != null)
                        {
                            enableGameObject.target = resInfo.go;
                        }
                    }
                }
            }

            if (info.typeName == "DisableGameObjectGlobal" && item is CinemaDirector.DisableGameObjectGlobal)
            {
                CinemaDirector.DisableGameObjectGlobal disableGameObject = item as CinemaDirector.DisableGameObjectGlobal;
                foreach (string itemName in mResPathHeapName)
                {
                    if (itemName == info.respath)
                    {
                        sGameObjectInfo resInfo = mResPathHeapInfo[mResPathHeapName.IndexOf(itemName)];
                        if (resInfo != null)
                        {
                            disableGameObject.target = resInfo.go;
                        }
                    }
                }
            }

            if (info.typeName == "CinemaAudio")
            {
                // Strips the extension for Resources.Load, which takes paths without one; for
                // example, "Sound/hit.wav" becomes "Sound/hit".
                string clipPath = System.Text.RegularExpressions.Regex.Replace(info.respath, ".\\w+$", string.Empty);
                AudioClip clip = (AudioClip)Resources.Load(clipPath, typeof(AudioClip));

                if (clip == null)
                {
                    // When everything loads from Resources there is nothing else to try: the clip stays null.
                    if (Common.Global.LoadMode != BrameroResources.GAMELOADMODE.RESOURCESLOAD)
                    {
                        clip = (AudioClip)ExMethodRegForCinema._SyncLoadAsset(clipPath);
                    }
                }

                // The AudioSource on the item's object gets the clip even when both loads returned
                // null.
                CinemaDirector.CinemaAudio audio = (CinemaDirector.CinemaAudio)item;
                AudioSource source = audio.transform.GetComponent<AudioSource>();
                source.clip = clip;
            }
        }

        /// <summary>
        /// Only HUD tracks take data here. Their actor is the loaded object whose track ordinal as
        /// text equals resPath; for example, "3" selects an entry with trackOrdinal 3.
        /// </summary>
        void DesTrack(CinemaDirector.TimelineTrack track, sTrackInfo trackInfo)
        {
            if (track == null || trackInfo == null)
                return;

            if (track.Ordinal != trackInfo.trackOrdinal)
                return;

            if (track is HUDTrack)
            {
                HUDTrack ht = track as HUDTrack;
                ht.Actor = FindGo(trackInfo.resPath);
            }
        }

        /// <summary>
        /// Returns false without a trigger or cutscene. For the first actor group with this
        /// ordinal, Self groups and groups with career None load, and other groups load only when
        /// their career as an int equals the local player's. An ordinal with no actor group, such
        /// as a director group's, loads.
        /// </summary>
        bool NeedLoadThisTrack(CinemaDirector.CutsceneTrigger ct,int trackOrdinal)
        {
            if (ct == null)
            {
                return false;
            }

            if (ct.Cutscene == null)
            {
                return false;
            }

            CinemaDirector.TrackGroup[] trackGroups = ct.Cutscene.TrackGroups;

            foreach (CinemaDirector.TrackGroup track in trackGroups)
            {
                if (!(track is CinemaDirector.ActorTrackGroup))
                {
                    continue;
                }
                CinemaDirector.ActorTrackGroup enemyTrack = track as CinemaDirector.ActorTrackGroup;

                if (enemyTrack.Ordinal == trackOrdinal)
                {

                    if (enemyTrack.ActorType != CinemaDirector.eActorType.Self)
                    {
                        int curCareer = ExMethodRegForCinema._GetLocalPlayerCareer();

                        return (enemyTrack.ActorCareer == CinemaDirector.eActorCareer.None 
                            || (int)enemyTrack.ActorCareer == curCareer);
                    }
                   return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Matches by trackOrdinal written as text. Entries whose object is not loaded are passed
        /// over, so a later matching entry is still found.
        /// </summary>
        GameObject FindGo(string name)
        {
            if (mResPathHeapInfo == null)
            {
                return null;
            }

            foreach (sGameObjectInfo item in mResPathHeapInfo)
            {
                if (item.go == null)
                {
                    continue;
                }
                if (item.trackOrdinal.ToString() == name)
                {
                    return item.go;
                }
            }
            return null;
        }

        /// <summary>
        /// Reuses an existing model and shows it; a new model starts hidden and is moved, with all
        /// its children, to the Default layer; if creation returns null the group keeps no actor.
        /// </summary>
        void CreateLocalPlayer(CinemaDirector.ActorTrackGroup track)
        {
            if (mLocalPlayerModel != null)
            {
                mLocalPlayerModel.GetTransform().gameObject.SetActive(true);
                track.Actor = mLocalPlayerModel.GetTransform();
                return;
            }

            mLocalPlayerModel = ExMethodRegForCinema._CreateCinemaLocalPlayer();

            if (mLocalPlayerModel != null)
            {
                track.Actor = mLocalPlayerModel.GetTransform();
                track.Actor.gameObject.SetActive(false);
                track.Actor.gameObject.layer = PelroTo.LayerUtils.Default;

                // The returned array includes the root transform itself.
                Transform[] childs = track.Actor.GetComponentsInChildren<Transform>();
                foreach (Transform child in childs)
                {
                    if (child != null && child.gameObject != null)
                    {
                        child.gameObject.layer = PelroTo.LayerUtils.Default;
                    }
                }
            }
        }

		/// <summary>
		/// Iterating transform visits only direct children. Each camera among them has its rect
		/// set, is moved 9999999 units along world forward, loses its AudioListener, clears to
		/// black and stops rendering the UI, role, player and cinema-UI layers.
		/// </summary>
		public void HideCameraAtFirstPoint()
		{
			if(!Application.isPlaying)
				return;

            Camera[] cameras = transform.GetComponentsInChildren<Camera>();

			foreach(Transform item in transform)
			{
				Camera cam = item.GetComponent<Camera>();

				if(cam != null)
				{
					ScreenTool.SetCameraRect(cam);

					// A camera already at the parking point keeps its other settings, so repeated
					// calls only reapply the rect.
					if(cam.transform.position == Vector3.forward * 9999999f)
						continue;
					
					cam.transform.position = Vector3.forward * 9999999f;

                    AudioListener al = (AudioListener)cam.GetComponent<AudioListener>();
                    if (al != null)
                    {
                        Destroy(al);
                    }

                    cam.clearFlags = CameraClearFlags.Color;
                    cam.backgroundColor = Color.black;

                    cam.cullingMask = cam.cullingMask 
                        & ~(PelroTo.LayerUtils.LayerToMask(PelroTo.LayerUtils.UI)
                        |PelroTo.LayerUtils.LayerToMask(PelroTo.LayerUtils.UIRole)
                        |PelroTo.LayerUtils.LayerToMask(PelroTo.LayerUtils.LocalPlayer)
                        |PelroTo.LayerUtils.LayerToMask(PelroTo.LayerUtils.RemotePlayer)
                        |PelroTo.LayerUtils.LayerToMask(PelroTo.LayerUtils.Role)
                        |PelroTo.LayerUtils.LayerToMask(PelroTo.LayerUtils.UIRole)
                        |PelroTo.LayerUtils.LayerToMask(PelroTo.LayerUtils.UICinema));
				}
			}

		}

        /// <summary>
        /// Start-time setup. Fade objects get the shared white texture, with the to-black and
        /// to-white GUITextures disabled. Entries whose path contains "VFX/" start a pool load that
        /// binds the object to its track on arrival. Other entries on Self actor groups get the
        /// local player attached and hidden until LoadCutscene shows it.
        /// </summary>
        void ExpcetionDealCinemaRes()
        {
            CinemaDirector.CutsceneTrigger ct = transform.parent.gameObject.GetComponentInChildren<CinemaDirector.CutsceneTrigger>();
            if (ct == null)
            {
                return;
            }

            if (ct.Cutscene == null)
            {
                return;
            }

            //Prepare GUITexture
            CinemaDirector.FadeFromBlack[] fadeFromBlackArray = ct.Cutscene.transform.GetComponentsInChildren<CinemaDirector.FadeFromBlack>();
            if(fadeFromBlackArray != null)
            {
                foreach (CinemaDirector.FadeFromBlack fromBlack in fadeFromBlackArray)
                {
                    GenGUITexture(fromBlack.gameObject);
                }
            }

            CinemaDirector.FadeToBlack[] fromBlackArray = ct.Cutscene.transform.GetComponentsInChildren<CinemaDirector.FadeToBlack>();
            if (fromBlackArray != null)
            {
                foreach (CinemaDirector.FadeToBlack toBlack in fromBlackArray)
                {
                    GenGUITexture(toBlack.gameObject);
                    toBlack.gameObject.GetComponent<GUITexture>().enabled = false;
                }
            }

            CinemaDirector.FadeFromWhite[] fromWhiteArray = ct.Cutscene.transform.GetComponentsInChildren<CinemaDirector.FadeFromWhite>();
            if(fromWhiteArray != null)
            {
                foreach (CinemaDirector.FadeFromWhite fromWhite in fromWhiteArray)
                {
                    GenGUITexture(fromWhite.gameObject);
                }
            }

            CinemaDirector.FadeToWhite[] toWhiteArray = ct.Cutscene.transform.GetComponentsInChildren<CinemaDirector.FadeToWhite>();
            if (toWhiteArray != null)
            {
                foreach (CinemaDirector.FadeToWhite toWhite in toWhiteArray)
                {
                    GenGUITexture(toWhite.gameObject);
                    toWhite.gameObject.GetComponent<GUITexture>().enabled = false;
                }
            }

            // Replaced on each call, so HideAllVfx covers only VFX loaded by the latest call.
            mVfxList = new List<GameObject>();

            List<CinemaDirector.TrackGroup> trackList = new List<CinemaDirector.TrackGroup>(ct.Cutscene.GetTrackGroups());

            foreach (sGameObjectInfo data in mResPathHeapInfo)
            {
                if (Application.isPlaying && !NeedLoadThisTrack(ct, data.trackOrdinal))
                    continue;

                if (data.path.Contains("VFX/"))                
                {
                    // An already loaded VFX object is neither reloaded nor added to mVfxList.
                    if (data.go == null)
                    {
                        ExMethodRegForCinema._LoadAssetsFromPool(data.path, (Transform trans, string str, object[] objs) =>
                        {
                            if (trans == null)
                            {
                                return;
                            }
                            GameObject go = trans.gameObject;
                            data.go = go;
                            go.SetActive(false);
                            mVfxList.Add(go);

                            // Bound as soon as the load calls back, without waiting for
                            // LoadCutscene.
                            AttachToTrack(ct, go, data);
                        });
                    }
                }
                else
                {
                    // Find returns null when no group has this ordinal, and the type test below
                    // then fails.
                    CinemaDirector.TrackGroup t = trackList.Find(tg => tg.Ordinal == data.trackOrdinal);
                    if (t is CinemaDirector.ActorTrackGroup)
                    {
                        CinemaDirector.ActorTrackGroup atg = t as CinemaDirector.ActorTrackGroup;
                        if (atg.ActorType == CinemaDirector.eActorType.Self)
                        {
                            AttachSelfToTrack(atg, data);

                            if (atg.Actor != null)
                            {
                                atg.Actor.gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the shared texture to item's GUITexture and leaves objects without one alone;
        /// HideAndDontSave keeps the texture out of the hierarchy and out of saved scenes.
        /// </summary>
        void GenGUITexture(GameObject item)
        {
            if (mT2D ==null)
            {
                mT2D = new Texture2D(1, 1);
                mT2D.SetPixel(0, 0, Color.white);
                mT2D.Apply();
                mT2D.hideFlags = HideFlags.HideAndDontSave;
            }

            GUITexture gUITexture = null;
            gUITexture = item.gameObject.GetComponent<GUITexture>();
            if (gUITexture != null)
            {
                gUITexture.texture = mT2D;
            }
        }

        void HideAllVfx()
        {
            if (mVfxList != null && mVfxList.Count > 0)
            {
                // Null entries, such as destroyed objects, are skipped.
                for (int i = 0; i < mVfxList.Count; i++)
                {
                    if (mVfxList[i] != null)
                    {
                        mVfxList[i].SetActive(false);
                    }
                }
            }
        }

        void Log(string str)
        {
        }
    }
}
