namespace Furniture
{
    /// <summary>
    /// The furniture ids of the room's own floor and wall, which no bag holds: floor 0 (none) and
    /// wall 1, the ids FurnitureDataManager.RefreshFloorOrWall falls back to.
    /// </summary>
    public enum FurnitureServerType
    {
        Floor = 0,
        Wall = 1,
    }
}
