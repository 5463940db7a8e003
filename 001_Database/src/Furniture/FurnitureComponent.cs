/*
 * Links a Unity scene object back to its FurnitureBase; SetFurnitureSkin adds one to the skin
 * root.
 */
using UnityEngine;

namespace Furniture
{
    public class FurnitureComponent : MonoBehaviour
    {
        private int m_id = 0;
        private FurnitureBase m_furniture = null;

        public int id
        {
            get { return m_id; }
            set
            {
                // Only the first assignment made while m_id is 0 sticks.
                if (m_id == 0)
                    m_id = value;
            }
        }

        public FurnitureBase furniture { get { return m_furniture; } }

        public virtual void SetFurniture(FurnitureBase furniture)
        {
            m_furniture = furniture;
        }
    }
}
