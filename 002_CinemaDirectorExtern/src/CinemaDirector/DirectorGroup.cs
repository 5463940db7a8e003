/*
 * Declares a sealed track group registered under the global track genre.
 */
namespace CinemaDirector
{
	[TrackGroup("Director Group", TimelineTrackGenre.GlobalTrack)]
	public sealed class DirectorGroup : TrackGroup
	{
	}
}
