namespace Network.ServerConfig
{
    /// <summary>
    /// The areas of a player's home (the ids of Cfghome_area). Eden is the pet breeding yard, whose
    /// level-1 row gives the breed area's outline (Cfghome_area.listBreedAreaVctr reads row 3).
    /// </summary>
    public enum AreaType
    {
        Eden = 3,
    }
}
