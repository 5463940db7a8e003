using UnityEngine;

namespace CinemaDirectorExtern
{
    /// <summary>
    /// A role model the game gives to a cutscene (the local player or a custom role).
    /// </summary>
    public interface ICinemaLocalPlayer
    {
        Transform GetTransform();

        void PlayAnim(string animName);

        void Update();

        void Destroy();
    }
}
