using CinemaDirector;

namespace CinemaDirectorExtern
{
    /// <summary>
    /// A track holding the button that CinemaButton actions show to pause the cutscene.
    /// </summary>
    public class UITrack : TimelineTrack
    {
        public UIEventListener CinemaButton;
    }
}
