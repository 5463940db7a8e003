// Stand-in for CinemaDirector's event arguments (CutsceneEventArgs, ShotEventArgs) named by the
// project's CutsceneHandler and shot delegates.
using System;

namespace CinemaDirector
{
    public class CutsceneEventArgs : EventArgs
    {
    }

    public class ShotEventArgs : EventArgs
    {
        public CinemaShot shot;

        public ShotEventArgs(CinemaShot shot)
        {
            this.shot = shot;
        }
    }
}
