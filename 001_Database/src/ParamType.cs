/// <summary>
/// Kinds of chat message part. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum ParamType
{
    PARAM_VOICE,
}
