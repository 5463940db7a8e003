/// <summary>
/// Request codes for changing line or cancelling a pending change.
/// </summary>
public enum ChangeLineRequest
{
    CHANGELINE = 0,
    CANCELCHANGELINE = 1,
}
