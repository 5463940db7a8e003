namespace Network.Messages
{
    /// <summary>
    /// A role's career as the role messages carry it.
    /// </summary>
    public enum eRoleCareer
    {
    }
}
