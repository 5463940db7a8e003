// Stand-in for the stock items of CinemaDirector that the project's cutscenes name: CinemaShot
// (a camera shot), the fades to and from black or white (a full-screen GUITexture), enabling
// and disabling a GameObject, playing an actor's animation, and playing an audio clip.
using UnityEngine;

namespace CinemaDirector
{
    /// <summary>Shows its camera for the length of the shot.</summary>
    public class CinemaShot : CinemaGlobalAction
    {
        public Camera shotCamera;

        public override void Trigger()
        {
            if (shotCamera != null)
            {
                shotCamera.gameObject.SetActive(true);
            }
        }

        public override void End()
        {
            if (shotCamera != null)
            {
                shotCamera.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>Blends the GUITexture on this object from one alpha to another over the duration.</summary>
    public abstract class CinemaFade : CinemaGlobalAction
    {
        protected abstract Color From { get; }
        protected abstract Color To { get; }
        protected abstract bool HideAtEnd { get; }

        private GUITexture Overlay
        {
            get { return GetComponent<GUITexture>(); }
        }

        public override void Trigger()
        {
            GUITexture overlay = Overlay;
            if (overlay != null)
            {
                overlay.enabled = true;
                overlay.color = From;
            }
        }

        public override void UpdateTime(float time, float deltaTime)
        {
            GUITexture overlay = Overlay;
            if (overlay != null)
            {
                overlay.color = Color.Lerp(From, To, duration > 0f ? time / duration : 1f);
            }
        }

        public override void End()
        {
            GUITexture overlay = Overlay;
            if (overlay != null)
            {
                overlay.color = To;
                if (HideAtEnd)
                {
                    overlay.enabled = false;
                }
            }
        }
    }

    public class FadeToBlack : CinemaFade
    {
        protected override Color From { get { return new Color(0f, 0f, 0f, 0f); } }
        protected override Color To { get { return Color.black; } }
        protected override bool HideAtEnd { get { return false; } }
    }

    public class FadeFromBlack : CinemaFade
    {
        protected override Color From { get { return Color.black; } }
        protected override Color To { get { return new Color(0f, 0f, 0f, 0f); } }
        protected override bool HideAtEnd { get { return true; } }
    }

    public class FadeToWhite : CinemaFade
    {
        protected override Color From { get { return new Color(1f, 1f, 1f, 0f); } }
        protected override Color To { get { return Color.white; } }
        protected override bool HideAtEnd { get { return false; } }
    }

    public class FadeFromWhite : CinemaFade
    {
        protected override Color From { get { return Color.white; } }
        protected override Color To { get { return new Color(1f, 1f, 1f, 0f); } }
        protected override bool HideAtEnd { get { return true; } }
    }

    public class EnableGameObjectGlobal : CinemaGlobalEvent
    {
        public GameObject target;

        public override void Trigger()
        {
            if (target != null)
            {
                target.SetActive(true);
            }
        }
    }

    public class DisableGameObjectGlobal : CinemaGlobalEvent
    {
        public GameObject target;

        public override void Trigger()
        {
            if (target != null)
            {
                target.SetActive(false);
            }
        }
    }

    /// <summary>Plays its clip on the actor's Animation component.</summary>
    public class PlayAnimationEvent : CinemaActorEvent
    {
        public AnimationClip animationClip;

        /// <summary>Whether the clip is one of the shared clips rather than a weapon's (chosen by the loader).</summary>
        public bool isCommonClip;

        public override void Trigger(GameObject Actor)
        {
            Animation animation = Actor.GetComponent<Animation>();
            if (animation == null || animationClip == null)
            {
                return;
            }
            animation.Play(animationClip.name);
        }
    }

    /// <summary>Plays the AudioSource on this object for the length of the item.</summary>
    public class CinemaAudio : CinemaGlobalAction
    {
        public override void Trigger()
        {
            AudioSource source = GetComponent<AudioSource>();
            if (source != null && source.enabled)
            {
                source.Play();
            }
        }

        public override void End()
        {
            AudioSource source = GetComponent<AudioSource>();
            if (source != null)
            {
                source.Stop();
            }
        }
    }
}
