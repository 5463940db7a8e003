/*
 * Four Unity PropertyAttribute subclasses, each carrying one setting for a property drawer to read
 * from the field it marks. The two TriggerBehavior attributes hold an integer index. The two
 * TriggerMessage attributes hold a triggerIn flag, which defaults to true when the constructor
 * argument is omitted.
 */
using UnityEngine;
using PelroTo;

namespace MapElement
{ 
    public class TriggerBehaviorMessageIdAttribute : PropertyAttribute
    {
        public int index = 0;
        public TriggerBehaviorMessageIdAttribute(int _index)
        {
            index = _index;
        }
    }

    public class TriggerBehaviorMessageFromatAttribute : PropertyAttribute
    {
        public int index = 0;
        public TriggerBehaviorMessageFromatAttribute(int _index)
        {
            index = _index;
        }
    }

    public class TriggerMessageIdAttribute : PropertyAttribute
    {
        public bool triggerIn = true;

        public TriggerMessageIdAttribute(bool _triggerIn = true)
        {
            triggerIn = _triggerIn;
        }
    }

    public class TriggerMessageFormatAttribute : PropertyAttribute
    {
        public bool triggerIn = true;

        public TriggerMessageFormatAttribute(bool _triggerIn = true)
        {
            triggerIn = _triggerIn;
        }
    }
}
