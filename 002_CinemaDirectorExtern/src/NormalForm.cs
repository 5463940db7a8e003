/*
 * For an actor group of type Self, replaces the placeholder actor with the local player object
 * during play. The player comes from the registered _AddCinemaLocalPlayer factory and is placed
 * where the placeholder was. It then becomes the group's actor, and the placeholder is hidden.
 * Outside play mode the method only logs an error.
 */
using UnityEngine;
using CinemaDirector;
using CinemaDirectorExtern;

[CutsceneItem("RoleForm", "Norm", CutsceneItemGenre.ActorItem)]
public class NormalForm : CinemaActorEvent
{
    public override void Trigger(GameObject Actor)
    {
        if (ActorTrackGroup.ActorType != eActorType.Self)
        {
            return;
        }

        if (Application.isPlaying)
        {
            ICinemaLocalPlayer clp = ExMethodRegForCinema._AddCinemaLocalPlayer.Invoke() as ICinemaLocalPlayer;

            Transform clpTransform = clp.GetTransform();
            // The parent is set before the world position and rotation, so the player lands on the
            // same world pose. localScale then matches the placeholder's, since both share the
            // same parent.
            clpTransform.parent = Actor.transform.parent;
            clpTransform.position = Actor.transform.position;
            clpTransform.rotation = Actor.transform.rotation;
            clpTransform.localScale = Actor.transform.localScale;
            ActorTrackGroup.Actor = clpTransform;

            // The placeholder is both deactivated and moved far off along x.
            Actor.SetActive(false);

            Actor.transform.position = new Vector3(1000000f, 0f, 0f);
        }
        else
        {
            Debug.LogError("NormalForm need be running in gamepalyer.");
        }
    }
}
