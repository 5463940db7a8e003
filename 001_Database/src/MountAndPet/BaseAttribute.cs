namespace MountAndPet
{
    /// <summary>
    /// Attribute ids the pet leader bonus is shown as. No message or table here gives the numbers:
    /// the names in plain order.
    /// </summary>
    public enum BaseAttribute
    {
        PhisicalDefence,
    }
}
