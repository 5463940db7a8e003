/*
 * Shows a button owned by the track when the event fires in play mode. It fills the button's
 * sprite and label from this event's fields, then pauses the cutscene. The click handler resumes
 * playback and hides the button again, so the cutscene waits at this point until the player
 * clicks.
 */
using UnityEngine;
using CinemaDirector;
using CinemaDirectorExtern;

[CutsceneItem("UI", "Button", CutsceneItemGenre.UIItem)]
public class CinemaButton : CinemaGlobalEvent
{
    private UITrack mUITrack;
    private UIEventListener mBtn;

    [SerializeField]
    public Vector3 Offset = Vector3.zero;
    [SerializeField]
    public string Content = string.Empty;
    [SerializeField]
    public string ButtonSprite = string.Empty;
    [SerializeField]
    public Vector2 ButtonSize = Vector2.zero;

    public override void Trigger()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        if (TimelineTrack != null)
        {
            mUITrack = TimelineTrack as UITrack;
            mBtn = mUITrack.CinemaButton;
            mBtn.gameObject.SetActive(true);
            mBtn.transform.localPosition = Offset;
            UISprite sprite = mBtn.GetComponentInChildren<UISprite>();
            // An empty ButtonSprite or Content keeps what the button already shows instead of
            // clearing it; the same rule applies to the label below.
            sprite.spriteName = string.IsNullOrEmpty(ButtonSprite) ? sprite.spriteName : ButtonSprite;
            sprite.MakePixelPerfect();
            UILabel lable = mBtn.GetComponentInChildren<UILabel>();
            lable.text = string.IsNullOrEmpty(Content) ? lable.text : Content;
            lable.MakePixelPerfect();

            mUITrack.Cutscene.Pause();
            // Plain assignment replaces any earlier click handler on this button, so only the most
            // recently triggered button event resumes the cutscene.
            mBtn.onClick = delegate(GameObject go)
            {
                mUITrack.Cutscene.Play();
                mBtn.gameObject.SetActive(false);
            };
        }
    }
}
