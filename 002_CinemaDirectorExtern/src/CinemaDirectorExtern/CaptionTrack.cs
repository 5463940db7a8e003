using CinemaDirector;

namespace CinemaDirectorExtern
{
    /// <summary>
    /// A track holding the caption labels that Caption actions fill.
    /// </summary>
    public class CaptionTrack : TimelineTrack
    {
        public UILabel Caption;
        public UILabel CaptionRt;
    }
}
