namespace Network.Messages
{
    /// <summary>
    /// Kinds of the mall's goods.
    /// </summary>
    public class MallProto
    {
        public enum MallGoodsSubType
        {
            Fashion,
        }
    }
}
