/*
 * Message identifiers numbered implicitly from UnDefine = 0; inserting an entry renumbers every
 * entry after it.
 */
namespace PelroTo
{
    public enum MessageId
    {
        UnDefine,
        LaunchScript,
        DeleteObject,
        RefleshObject,
        EnterScene,
        ExitScene,
        Teleport,
        PickNPC,
        PickPlayer,
        MissionStatusChanged,
        PlayAnimation,
        RequestRevive,
        ShowObject,
        HideObject,
    }
}
