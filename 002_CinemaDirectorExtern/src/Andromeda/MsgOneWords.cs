/*
 * Declares a single-string message class that AndromedaSys serializes as XML.
 */
namespace Andromeda
{
    public class MsgOneWords
    {
        public string words;
    }
}
