/*
 * Declares three message classes for XML transport; the field-less one is identified only by its
 * root element name.
 */
namespace Andromeda
{
    public class MsgGuideAction
    {
        public int id;
        public int triggerType;
        public bool isFinished;
        public bool isNormal;
        public string errorInfo;
    }


    public class MsgGuideSkipAction
    { 
    
    }


    public class MsgRunGuideAction
    {
        public ushort id;
    }
}
