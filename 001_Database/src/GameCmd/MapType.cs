namespace GameCmd
{
    /// <summary>
    /// Map subtypes (map table subtype) of the exp and world boss maps. No table here gives their
    /// numbers, so they follow after Database.TMapSubType's and match no other map.
    /// </summary>
    public enum MapType
    {
        MTP_EXP = Database.TMapSubType.End + 1,
        MTP_WORLDBOSS,
    }
}
