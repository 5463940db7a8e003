/// <summary>
/// Three start-flow states in order: START 0, SELECT 1 and CREATE 2.
/// </summary>
public enum StartBG
{
    START,
    SELECT,
    CREATE
}
