public enum EscortType
{
    /// <summary>
    /// Starts at 1; 0 is not a valid type.
    /// </summary>
    EscortType_Solo = 1,  //单人护送

    EscortType_Team = 2,  //组队护送

    EscortType_Rob = 3,   //劫镖
}
