/*
 * Detail levels for visual effects, from Default (0) through ShowIfYouCan to Hide.
 */
namespace PelroTo
{
    public enum VFXLODLevel
    {
        Default = 0,
        ShowIfYouCan,
        Hide,
    }
}
