// Stand-in for SecurityElement.SetAttribute of Mono's class library (the engine's runtime has it,
// the .NET one has only AddAttribute): sets an attribute, replacing the value it had.
using System.Collections;
using System.Security;

namespace Mono.Xml
{
    public static class SecurityElementExtensions
    {
        public static void SetAttribute(this SecurityElement element, string name, string value)
        {
            Hashtable attributes = element.Attributes ?? new Hashtable();
            attributes[name] = SecurityElement.Escape(value);
            element.Attributes = attributes;
        }
    }
}
