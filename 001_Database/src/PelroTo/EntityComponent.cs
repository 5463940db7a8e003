/*
 * Base component tying a Unity object to its owning entity and to an id that can be set only once.
 */
using UnityEngine;

namespace PelroTo
{
    public class EntityComponent : MonoBehaviour
    {
        ulong m_id;

    
        Entity m_owner;

        public ulong id
        {
            get { return m_id; }
            set
            {
                // Accepted only while the id is still 0: setting 5 then 9 keeps 5.
                if (m_id == 0)
                    m_id = value;
            }
        }

        public Entity owner
        {
            get { return m_owner; }
        }

        public virtual void SetOwner(Entity owner)
        {
            m_owner = owner;
        }
    }
}
