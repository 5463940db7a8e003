namespace PelroTo
{
    /// <summary>
    /// What a skin's change callback reports (its first argument). A skin reports a part loaded
    /// in or taken out as SkinLoadComplete.
    /// </summary>
    public enum SkinChangeType
    {
        StopAll = 0,
        SkinLoadComplete = 1,
        Add = SkinLoadComplete,
        AssembleComplete,
        Remove,
        ChangeMaterial,
        AnimationClipChange,
    }
}
