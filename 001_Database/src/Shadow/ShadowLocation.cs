/*
 * Each frame, requests a shadow node from ShadowManager at this object's position, with 3.5 times
 * radius and the local-player flag.
 */
using UnityEngine;

namespace Shadow
{
    public class ShadowLocation : MonoBehaviour
    {
        public float radius = 1f;
        private Transform _thisTransform;
        public bool isLocalPlayer;

        void Start()
        {
            _thisTransform = transform;
        }

        void Update()
        {
            ShadowManager.Instance().RequestNode(_thisTransform.position, radius * 3.5f, isLocalPlayer);
        }
    }
}
