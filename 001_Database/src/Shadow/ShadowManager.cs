/*
 * Draws blob shadows for up to 100 objects as one dynamic mesh. Other code calls RequestNode each
 * frame with a position and radius, which claims a slot in a fixed node array: slot 0 for the
 * local player, slots 1 to 99 found by a key built from the position. Update then walks every
 * slot, places the five points of each requested node by raycasting down onto the ground, parks
 * unrequested slots far below the world, and uploads every vertex to the mesh. Update clears every
 * request flag, so a shadow stays visible only while it is requested again each frame. Start
 * builds the buffers that Update writes into, and Unity runs Start before the first Update.
 */
using UnityEngine;
using Common;

namespace Shadow
{
    public class ShadowManager : MonoBehaviour
    {
        private static ShadowManager _manager;
        private const int SHADOW_COUNT = 100;
        private static bool hasInit = false;
        /// <summary>
        /// Slot 0 belongs to the local player only; the position-keyed search and the free-slot
        /// search both start at 1.
        /// </summary>
        private ShadowNode[] arrShadowNode = new ShadowNode[SHADOW_COUNT];
        /// <summary>
        /// Unused slots have all five vertices moved here, so their triangles collapse to a point
        /// far below the scene.
        /// </summary>
        private static Vector3 UN_SHOW_POS = new Vector3(0, -999, 0);
        private Mesh mesh;
        private MeshFilter meshFilter;
        private Renderer meshRenderer;
        /// <summary>
        /// Five vertices per shadow (500 = 100 * 5) and twelve indices per shadow (1200 = 100 *
        /// 12), in the same slot order as arrShadowNode.
        /// </summary>
        private Vector3[] meshVerts;
        private Vector2[] meshUVs;
        private int[] meshIndices;
        private Material shadowMaterial;
        /// <summary>
        /// One ray is reused for every raycast; its direction is set once in Start and only its
        /// origin changes.
        /// </summary>
        private Ray ray;
        private RaycastHit raycastHit;
        public LayerMask layerMask = -1;

        void Start()
        {
            ShadowManager[] arrMgr = (ShadowManager[])FindObjectsOfType(typeof(ShadowManager));
            if (arrMgr.Length > 1)
            {
                ULogFile.sharedInstance.LogWarning("只能有一个 ShadowManger. 找到：" + arrMgr.Length);
            }
            InitMeshComponent();
            InitMeshData();
            ray.direction = Vector3.down;
            // Overrides any value set on the component in the inspector, so raycasts only hit the
            // layers in this mask.
            layerMask = PelroTo.LayerUtils.TerrainPath_Mask;
        }

        /// <summary>
        /// The first call finds an existing manager or creates one that persists across scene
        /// loads. Later calls return the cached instance while it still exists.
        /// </summary>
        public static ShadowManager Instance()
        {
            if (!hasInit || _manager == null)
            {
                hasInit = true;
                // A manager found already in the scene is not marked DontDestroyOnLoad here,
                // unlike one created below.
                ShadowManager mgr = (ShadowManager)FindObjectOfType(typeof(ShadowManager));
                if (mgr == null)
                {
                    GameObject go = new GameObject("[ShadowManager]");
                    _manager = go.AddComponent<ShadowManager>();
                    DontDestroyOnLoad(go);
                    return _manager;
                }
                else
                {
                    _manager = mgr;
                    return _manager;
                }
            }
            return _manager;
        }

        private void InitMeshComponent()
        {
            if (shadowMaterial == null)
            {
                shadowMaterial = (Material)Resources.Load("Default/Shadow/FS_ShadowMaterial");
            }
            if (shadowMaterial == null)
            {
                Debug.LogError("Material not find: Default/Shadow/FS_ShadowMaterial");
            }

            if (meshFilter == null)
            {
                meshFilter = GetComponent<MeshFilter>();
            }

            if (meshFilter == null)
            {
                meshFilter = this.gameObject.AddComponent<MeshFilter>();
            }

            if (meshRenderer == null)
            {
                meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
            }

            // The shadow material is assigned only when the renderer is added here; a MeshRenderer
            // already on the object keeps its own material.
            if (meshRenderer == null)
            {
                meshRenderer = this.gameObject.AddComponent<MeshRenderer>();
                meshRenderer.material = shadowMaterial;
            }

            mesh = new Mesh();
            mesh.name = "shadow mesh";
            // The mesh is rewritten every frame, so it is marked dynamic.
            mesh.MarkDynamic();
            mesh.hideFlags = HideFlags.None;
            meshFilter.mesh = mesh;
        }

        private void InitMeshData()
        {
            // The buffers and their fixed topology are built once and reused.
            if (meshVerts != null)
            {
                return;
            }
            meshVerts = new Vector3[500];
            meshIndices = new int[1200];
            meshUVs = new Vector2[500];

            int index = 0;
            int j = 0;

            for (int i = 0; i < SHADOW_COUNT; ++i)
            {
                index = i * 12;
                j = i * 5;

                // Each shadow is a fan of four triangles around the center vertex j: (0,1,2),
                // (0,2,3), (0,3,4), (0,4,1), matching the +x, -z, -x, +z corner order used when
                // the points are placed.
                meshIndices[index + 0] = j + 0;
                meshIndices[index + 1] = j + 1;
                meshIndices[index + 2] = j + 2;

                meshIndices[index + 3] = j + 0;
                meshIndices[index + 4] = j + 2;
                meshIndices[index + 5] = j + 3;

                meshIndices[index + 6] = j + 0;
                meshIndices[index + 7] = j + 3;
                meshIndices[index + 8] = j + 4;

                meshIndices[index + 9] = j + 0;
                meshIndices[index + 10] = j + 4;
                meshIndices[index + 11] = j + 1;

                // The center maps to the middle of the texture and each corner to one texture
                // corner, so the square texture is laid on the diamond of four points.
                meshUVs[j + 0] = new Vector2(0.5f, 0.5f);
                meshUVs[j + 1] = new Vector2(1f, 1f);
                meshUVs[j + 2] = new Vector2(1f, 0f);
                meshUVs[j + 3] = new Vector2(0f, 0f);
                meshUVs[j + 4] = new Vector2(0f, 1f);
            }
        }

        public void RequestNode(Vector3 pos, float radius, bool isLocalPlayer)
        {
            // A zero or negative radius is ignored.
            if (radius <= 0)
            {
                return;
            }

            ShadowNode node;

            if (isLocalPlayer)
            {
                if (arrShadowNode[0] == null)
                {
                    arrShadowNode[0] = new ShadowNode();
                }
                node = arrShadowNode[0];
            }
            else
            {
                // Position key for shadows other than the local player. For example, pos (2, y, 3)
                // gives 200003, so a later request at the same x and z reuses that slot.
                float posCode = pos.x * 100000 + pos.z;
                node = GetShadowNode(posCode);
                if (node == null)
                {
                    // No slot has this key, so the first empty slot or a slot not yet requested
                    // this frame is taken. When all 99 are taken the request is dropped.
                    node = GetUnRequestedShadowNode();
                }

                if (node == null)
                {
                    return;
                }

                node.posCode = posCode;
            }

            // Within a frame the radius only grows, capped at 4. Recalculation resets it to 1, so
            // requests below 1 still give radius 1.
            if (node.radius < radius)
            {
                node.radius = radius > 4 ? 4 : radius;
            }
            node.pos = pos;
            node.requested = true;
        }

        private ShadowNode GetShadowNode(float posCode)
        {
            for (int i = 1; i < SHADOW_COUNT; ++i)
            {
                if (arrShadowNode[i] != null && arrShadowNode[i].posCode == posCode)
                {
                    return arrShadowNode[i];
                }
            }
            return null;
        }

        private ShadowNode GetUnRequestedShadowNode()
        {
            for (int i = 1; i < SHADOW_COUNT; ++i)
            {
                if (arrShadowNode[i] == null)
                {
                    arrShadowNode[i] = new ShadowNode();
                    return arrShadowNode[i];
                }
                else if (arrShadowNode[i].requested == false)
                {
                    return arrShadowNode[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Places a shadow on flat ground. A single ray from the node position, up to 200 units
        /// down, finds the center, and all four corners share its height, set out by radius along
        /// the x and z axes.
        /// </summary>
        private void RecalculatePoint(ShadowNode node)
        {
            ray.origin = node.pos;
            if (Physics.Raycast(ray, out raycastHit, 200, layerMask))
            {
                node.arrPoint[0] = raycastHit.point;
            }
            else
            {
                node.arrPoint[0] = node.pos;
            }
            // Raised 0.3 so the quad sits above the hit surface rather than in it.
            node.arrPoint[0].y += 0.3f;
            node.arrPoint[1] = node.arrPoint[2] = node.arrPoint[3] = node.arrPoint[4] = node.arrPoint[0];
            node.arrPoint[1].x += node.radius;
            node.arrPoint[2].z -= node.radius;
            node.arrPoint[3].x -= node.radius;
            node.arrPoint[4].z += node.radius;
            // Reset so the next frame's requests grow the radius again from 1.
            node.radius = 1;
        }

        /// <summary>
        /// Local-player variant that raycasts each of the five points on its own, so the corners
        /// follow uneven ground. node.pos is moved to each corner in turn and restored. With radius
        /// r from P it visits P+(r,0,0), P+(0,0,-r), P+(-r,0,0), P+(0,0,r), then returns to P.
        /// </summary>
        private void RecalculateLPPoint(ShadowNode node)
        {
            ray.origin = node.pos;
            if (Physics.Raycast(ray, out raycastHit, 200, layerMask))
            {
                node.arrPoint[0] = raycastHit.point;
            }
            else
            {
                node.arrPoint[0] = node.pos;
            }

            node.pos.x += node.radius;
            ray.origin = node.pos;
            if (Physics.Raycast(ray, out raycastHit, 200, layerMask))
            {
                node.arrPoint[1] = raycastHit.point;
            }
            else
            {
                node.arrPoint[1] = node.pos;
            }

            node.pos.x -= node.radius;
            node.pos.z -= node.radius;
            ray.origin = node.pos;
            if (Physics.Raycast(ray, out raycastHit, 200, layerMask))
            {
                node.arrPoint[2] = raycastHit.point;
            }
            else
            {
                node.arrPoint[2] = node.pos;
            }

            node.pos.z += node.radius;
            node.pos.x -= node.radius;
            ray.origin = node.pos;
            if (Physics.Raycast(ray, out raycastHit, 200, layerMask))
            {
                node.arrPoint[3] = raycastHit.point;
            }
            else
            {
                node.arrPoint[3] = node.pos;
            }

            node.pos.x += node.radius;
            node.pos.z += node.radius;
            ray.origin = node.pos;
            if (Physics.Raycast(ray, out raycastHit, 200, layerMask))
            {
                node.arrPoint[4] = raycastHit.point;
            }
            else
            {
                node.arrPoint[4] = node.pos;
            }
            // This final step returns pos to where it started; the radius must still be unchanged
            // here, so the reset to 1 comes last.
            node.pos.z -= node.radius;

            node.arrPoint[0].y += 0.3f;
            node.arrPoint[1].y += 0.3f;
            node.arrPoint[2].y += 0.3f;
            node.arrPoint[3].y += 0.3f;
            node.arrPoint[4].y += 0.3f;

            node.radius = 1;
        }

        /// <summary>
        /// Runs once per frame. Requests made after this Update in a frame are drawn on the next
        /// one.
        /// </summary>
        void Update()
        {
            int vertexIndex = 0;
            for (int i = 0; i < SHADOW_COUNT; ++i)
            {
                ShadowNode node = arrShadowNode[i];
                vertexIndex = i * 5;

                if (node == null || node.requested == false)
                {
                    for (int j = 0; j < 5; ++j)
                    {
                        meshVerts[vertexIndex + j] = UN_SHOW_POS;
                    }
                    continue;
                }
                // The flag is cleared here, so a shadow that is not requested again disappears
                // next frame.
                node.requested = false;

                // In this class dirty is never set to false, so requested nodes are placed again
                // each frame.
                if (node.dirty)
                {
                    if (i == 0)
                    {
                        RecalculateLPPoint(node);
                    }
                    else
                    {
                        RecalculatePoint(node);
                    }
                }

                for (int j = 0; j < 5; ++j)
                {
                    meshVerts[vertexIndex + j] = node.arrPoint[j];
                }
            }
            // Vertices are assigned before triangles because Unity checks triangle indices against
            // the current vertex array.
            mesh.Clear(true);
            mesh.vertices = meshVerts;
            mesh.uv = meshUVs;
            mesh.triangles = meshIndices;
            // Vertices move anywhere in the world each frame, so the bounds are rebuilt for
            // culling.
            mesh.RecalculateBounds();
        }

    }

    /// <summary>
    /// One shadow slot. RequestNode fills it and sets requested; Update clears requested and copies
    /// arrPoint into the mesh.
    /// </summary>
    class ShadowNode
    {
        public Vector3 pos;
        /// <summary>
        /// Key from RequestNode, used only for slots 1 and above.
        /// </summary>
        public float posCode;
        public bool requested = false;
        /// <summary>
        /// Half-width of the shadow in world units, between 1 and 4 by the rules in RequestNode.
        /// </summary>
        public float radius = 1;
        public bool dirty = true;
        /// <summary>
        /// Center, then the +x, -z, -x and +z corners, in the order the index fan expects.
        /// </summary>
        public Vector3[] arrPoint = new Vector3[5];
    }
}
