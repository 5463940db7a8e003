/*
 * A camera component that chains post-process callbacks. Each registered action reads one texture
 * and writes another, and OnRenderImage runs the actions in list order, swapping source and
 * destination between steps. The static Add and Remove helpers walk every shot track in a
 * cutscene's director groups. They attach a callback to, or detach it from, each shot camera, and
 * Add creates the component on first use. PostprocessBase registers its RenderImage through these
 * helpers.
 */
using UnityEngine;
using System.Collections.Generic;
using CinemaDirector;

namespace CinemaDirectorExtern
{
    public class ImageEffectContainer : MonoBehaviour
    {
        private System.Action<RenderTexture, RenderTexture> RenderAction;

        /// <summary>
        /// The order of this list is the order in which effects are applied.
        /// AddImageEffectContainer stores a given delegate at most once per camera.
        /// </summary>
        private List<System.Action<RenderTexture, RenderTexture>> RenderActionList = new List<System.Action<RenderTexture, RenderTexture>>();

        void Start()
        {

        }

        void Update()
        {
        }

        // Postprocess the image
        public void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // With nothing registered, the frame is copied through unchanged.
            if (RenderActionList.Count == 0)
            {
                Graphics.Blit(source, destination);
            }
            else
            {
                //获取临时RenderTexture,用于依次处理各个效果。
                RenderTexture currentSource = source;
                // Only one temporary texture is allocated, and the buffers ping-pong between it
                // and the camera's own source. With two actions, A writes source into temp, then B
                // writes temp back into source, and the final Blit copies from source.
                RenderTexture currentDestination = RenderTexture.GetTemporary(source.width, source.height, source.depth);
                // This reference is kept because the swaps lose track of which buffer came from
                // GetTemporary; it is the one released at the end.
                RenderTexture Midtemp = currentDestination;
                foreach (System.Action<RenderTexture, RenderTexture> action in RenderActionList)
                {
                    // A null entry is skipped without a swap, so the next action still reads the
                    // latest result.
                    if (action != null)
                    {
                        action(currentSource, currentDestination);

                        RenderTexture temp = currentSource;
                        currentSource = currentDestination;
                        currentDestination = temp;
                    }
                }
                Graphics.Blit(currentSource, destination);
                RenderTexture.ReleaseTemporary(Midtemp);
            }
        }

        public static void AddImageEffectContainer(Cutscene cutscene, System.Action<RenderTexture, RenderTexture> renderAction)
        {
            foreach (TrackGroup trackGroup in cutscene.TrackGroups)
            {
                if (trackGroup is DirectorGroup)
                {
                    foreach (TimelineTrack timelineTrack in trackGroup.GetTracks())
                    {
                        if (timelineTrack is ShotTrack)
                        {
                            ShotTrack shotTrack = timelineTrack as ShotTrack;
                            foreach (TimelineItem timelineItem in shotTrack.TimelineItems)
                            {
                                CinemaShot cs = timelineItem as CinemaShot;

                                // Each item on a shot track is treated as a CinemaShot, and its
                                // shotCamera receives the container. A camera used by several
                                // shots gets the callback only once because of the Contains check
                                // below.
                                ImageEffectContainer iec = cs.shotCamera.GetComponent<ImageEffectContainer>();
                                if (iec == null)
                                {
                                    iec = cs.shotCamera.gameObject.AddComponent<ImageEffectContainer>();
                                }
                                // Delegate equality compares the target and the method, so the
                                // same effect instance's RenderImage counts as one entry and is
                                // not stacked on a camera.
                                if (!iec.RenderActionList.Contains(renderAction))
                                {
                                    iec.RenderActionList.Add(renderAction);
                                }
                            }
                        }
                    }
                }

            }
        }

        public static void RemoveImageEffectContainer(Cutscene cutscene, System.Action<RenderTexture, RenderTexture> renderAction)
        {
            foreach (TrackGroup trackGroup in cutscene.TrackGroups)
            {
                if (trackGroup is DirectorGroup)
                {
                    foreach (TimelineTrack timelineTrack in trackGroup.GetTracks())
                    {
                        if (timelineTrack is ShotTrack)
                        {
                            ShotTrack shotTrack = timelineTrack as ShotTrack;
                            foreach (TimelineItem timelineItem in shotTrack.TimelineItems)
                            {
                                CinemaShot cs = timelineItem as CinemaShot;

                                ImageEffectContainer iec = cs.shotCamera.GetComponent<ImageEffectContainer>();
                                if (iec != null)
                                {
                                    // List.Remove drops only the first matching entry, which is
                                    // enough because Add never stores duplicates.
                                    iec.RenderActionList.Remove(renderAction);
                                }
                            }
                        }
                    }
                }

            }
        }
    }
}
