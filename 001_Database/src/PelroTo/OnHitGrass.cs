using System.Collections.Generic;
using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// On a role's body: keeps the colliders it is passing through, so the grass among them can
    /// bend out of its way.
    /// </summary>
    public class OnHitGrass : MonoBehaviour
    {
        private List<Collider> m_touching = new List<Collider>();

        public List<Collider> touching
        {
            get { return m_touching; }
        }

        void OnTriggerEnter(Collider other)
        {
            if (!m_touching.Contains(other))
                m_touching.Add(other);
        }

        void OnTriggerExit(Collider other)
        {
            m_touching.Remove(other);
        }

        void OnDisable()
        {
            m_touching.Clear();
        }
    }
}
