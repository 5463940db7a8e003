/*
 * Performs the same swap as NormalForm, using the object from the _AddCinemaCustomRole factory.
 * When the factory yields an ICinemaLocalPlayer, that object takes the placeholder's parent and
 * pose and becomes the group's actor, and the placeholder is hidden. Outside play mode the method
 * only logs an error.
 */
using UnityEngine;
using CinemaDirector;
using CinemaDirectorExtern;

[CutsceneItem("RoleForm", "Spcial", CutsceneItemGenre.ActorItem)]
public class SpecialForm : CinemaActorEvent
{
    public override void Trigger(GameObject Actor)
    {
        if (ActorTrackGroup.ActorType != eActorType.Self)
        {
            return;
        }

        if (Application.isPlaying)
        {
            ICinemaLocalPlayer clp = ExMethodRegForCinema._AddCinemaCustomRole.Invoke() as ICinemaLocalPlayer;

            // If the factory result is null or not an ICinemaLocalPlayer, the placeholder stays
            // active and remains the group's actor.
            if (clp != null)
            {
                Transform clpTransform = clp.GetTransform();
                clpTransform.parent = Actor.transform.parent;
                clpTransform.position = Actor.transform.position;
                clpTransform.rotation = Actor.transform.rotation;
                clpTransform.localScale = Actor.transform.localScale;
                ActorTrackGroup.Actor = clpTransform;

                Actor.SetActive(false);
                Actor.transform.position = new Vector3(1000000f, 0f, 0f);
            }
        }
        else
        {
            Debug.LogError("NormalForm need be running in gamepalyer.");
        }
    }

}
