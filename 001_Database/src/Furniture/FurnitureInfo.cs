namespace Furniture
{
    /// <summary>
    /// What a furniture piece is created from: its table id, owner, server uid, direction and the
    /// cell it stands on.
    /// </summary>
    public class FurnitureInfo
    {
        public int furnitureId;
        public ulong roleId;
        public ulong uid;
        public int dir;
        public CellData mainCell;
        public int unitLength;

        public FurnitureInfo(int furnitureId, ulong roleId, ulong uid, int dir, CellData mainCell, int unitLength)
        {
            this.furnitureId = furnitureId;
            this.roleId = roleId;
            this.uid = uid;
            this.dir = dir;
            this.mainCell = mainCell;
            this.unitLength = unitLength;
        }
    }
}
