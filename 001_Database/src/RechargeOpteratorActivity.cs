/// <summary>
/// The recharge activity panel's kinds.
/// </summary>
public static class RechargeOpteratorActivity
{
    /// <summary>
    /// The activity tabs, counted from Start (the panel walks five of them).
    /// </summary>
    public enum TType
    {
        Start,
    }
}
