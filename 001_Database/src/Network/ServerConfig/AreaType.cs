namespace Network.ServerConfig
{
    /// <summary>
    /// The areas of a player's home (the ids of Cfghome_area).
    /// </summary>
    public enum AreaType
    {
        Eden,
    }
}
