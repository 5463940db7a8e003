using UnityEngine;
using CinemaDirector;

namespace CinemaDirectorExtern
{
    /// <summary>
    /// A track group acting on one character object of the scene.
    /// </summary>
    public class LCharacterTrackGroup : TrackGroup
    {
        public GameObject Character;
    }
}
