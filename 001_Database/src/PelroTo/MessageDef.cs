/*
 * A registry of message definitions keyed by name, filled once in the static constructor. Each
 * definition's name is its MessageId's enum name. GetDef with a MessageId and GetDef with that
 * name as a string therefore find the same entry, and an unknown key yields null.
 */
using System.Collections.Generic;


namespace PelroTo
{
    public class MessageDef
    {
        public MessageId id;	// message id
        public string name = string.Empty;		// message name
        public string format = string.Empty;		// message format
        public string description = string.Empty;// messege description

        public MessageDef()
        { }

        public MessageDef(MessageId _id, string _format, string _desc)
        {
            id = _id;
            // The enum name is also the dictionary key, so two definitions with the same id cannot
            // both be registered.
            name = _id.ToString();
            format = _format;
            description = _desc;
        }

        private static Dictionary<string, MessageDef> msgDefines = new Dictionary<string, MessageDef>();

        public static MessageDef GetDef(string id)
        {
            MessageDef def = null;

            // TryGetValue leaves def null on a miss. A null id string makes Dictionary throw
            // ArgumentNullException.
            msgDefines.TryGetValue(id, out def);

            return def;
        }

        public static MessageDef GetDef(MessageId id)
        {
            MessageDef def = null;

            msgDefines.TryGetValue(id.ToString(), out def);

            return def;
        }

        static bool IsDefined(string id)
        {
            MessageDef def = null;

            return msgDefines.TryGetValue(id, out def);

        }

        /// <summary>
        /// Returns false and keeps the existing entry when the name is already taken, so the first
        /// registration wins.
        /// </summary>
        static bool AddDef(MessageDef def)
        {
            if (IsDefined(def.name))
            {
                return false;
            }
            else
            {
                msgDefines.Add(def.name, def);
                return true;
            }
        }

        /// <summary>
        /// Runs before the first access to any static member, so GetDef always sees these entries.
        /// The format strings are stored as given and are not interpreted in this class.
        /// </summary>
        static MessageDef()
        {
            AddDef(new MessageDef(MessageId.UnDefine, "", "invalid trigger message id"));


            AddDef(new MessageDef(MessageId.LaunchScript, "s,...", "Run a script from file"));

            AddDef(new MessageDef(MessageId.DeleteObject, "i", ""));

            AddDef(new MessageDef(MessageId.RefleshObject, "", "Reflesh object's state"));


            AddDef(new MessageDef(MessageId.EnterScene, "", "Notify enter scene"));
            AddDef(new MessageDef(MessageId.ExitScene, "", "Notify exit scene"));

            AddDef(new MessageDef(MessageId.Teleport, "s, s, i", "Teleport a person to a destination position"));


            AddDef(new MessageDef(MessageId.PickNPC, "i", "NPC picked"));
            AddDef(new MessageDef(MessageId.PickPlayer, "i", "Player picked"));

            AddDef(new MessageDef(MessageId.MissionStatusChanged, "", "Notify mission status changed"));
            AddDef(new MessageDef(MessageId.PlayAnimation, "s,s", "Play animation on GameObject with path and name"));
            AddDef(new MessageDef(MessageId.RequestRevive, "s,u", "Send RequestRevive to server"));

            //  LUA 事件
            AddDef(new MessageDef(MessageId.ShowObject, "s", "ShowObject??????"));
            AddDef(new MessageDef(MessageId.HideObject, "s", "HideObject"));
        }
    }
}
