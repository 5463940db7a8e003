/*
 * Keeps the object snapped to the terrain every frame, in the editor too, at the height from
 * GetHeightOnTerrain plus m_offset.
 */
using UnityEngine;

namespace PelroTo
{
    [ExecuteInEditMode]
    public class EntityPositionFixer : MonoBehaviour
    {

        public float m_offset = 0.0f;
        // Use this for initialization
        void Awake()
        {

        }

        void OnDestroy()
        {
        }

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            _Update();
        }

        void _Update()
        {
            Vector3 pos = transform.position;
            float height;
            if (BaseScene.GetHeightOnTerrain(pos.x, pos.z, out height))
            {
                // That height already includes 0.1, so ground at 3 with an offset of 0.5 gives
                // 3.6; when the ray misses, the position stays as it is.
                height += m_offset;
                transform.position = new Vector3(pos.x, height, pos.z);
            }
        }
    }
}
