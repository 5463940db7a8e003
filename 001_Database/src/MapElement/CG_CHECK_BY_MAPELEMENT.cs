/*
 * Declares trigger kinds and an interface that gets and sets a message id and format for each
 * integer index.
 */
namespace MapElement
{
    public enum TriggerType
    {
        DoTriggerIn = 0,
        GuildSnow,
    }


    public interface ITriggerBehavior
    {
        string GetMessageId(int index);
        void SetMessageId(int index, string id);
        string GetMessageFormat(int index);
        void SetMessageFormat(int index, string format);
    }
}
