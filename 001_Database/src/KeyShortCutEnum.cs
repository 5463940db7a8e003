/// <summary>
/// Keys of the per-player values the client keeps in the server's setting data.
/// </summary>
public enum KeyShortCutEnum
{
    NewbieGuide,
    NewbieGuideOther
}
