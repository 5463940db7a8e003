/*
 * Track group for the multi-actor genre that keeps a serialized list of actor transforms; the
 * setter replaces the list reference itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
	[TrackGroup("MultiActor Track Group", TimelineTrackGenre.MultiActorTrack)]
	public class MultiActorTrackGroup : TrackGroup
	{
		[SerializeField]
		private List<Transform> actors = new List<Transform>();

		public List<Transform> Actors
		{
			get { return actors; }
			set { actors = value; }
		}
	}
}
