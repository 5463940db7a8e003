/*
 * Runs grid pathfinding for a scene and keeps the dynamic blockers on that grid. Initialize
 * creates a helper GameObject with the grid component and debugger. SetPathData then binds loaded
 * PathGridData to a PathWorld and a PathPlanner, and LoadWayPointData may add an A* planner over
 * the scene's way points; the query methods assume SetPathData has run. GetPath picks either a
 * grid-only search or a route made of a grid leg, a way-point chain and a second grid leg, and
 * collects the points in the shared m_pathPoints2d list. Both routes end in SmoothPath, which
 * drops points a clear ray can skip and returns a list drawn from Path2dPool.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;
using Common;

namespace PelroTo
{
    /// <summary>
    /// 导航器
    /// </summary>
    public class Navigator 
    {
        /// <summary>
        /// 预搜索的预估大小
        /// </summary>
        public const int PreSearchSize = 20 * 20;

        /// <summary>
        /// 避障时每个节点的权重大于此不再考虑
        /// </summary>
        public const int AvoidWeight = 4;

        /// <summary>
        /// 避障时与起点或终点曼哈顿距离小于此值时，节点不予考虑
        /// </summary>
        public const int AvoidWeightDis = 2;

        /// <summary>
        /// 碰撞检测时取消直线行走寻路最大限制
        /// </summary>
        public const int MaxLinkStep = int.MaxValue;

        /// <summary>
        /// 地表的层掩码
        /// </summary>
        public readonly static int TerrainLayerMask = UnityUtils.GetLayerMask("Terrain", "TerrainObj", "TerrainMesh");

        /// <summary>
        /// 地表寻路的层掩码
        /// </summary>
        public readonly static int TerrainPathLayerMask = UnityUtils.GetLayerMask("Terrain", "TerrainMesh");

        /// <summary>
        /// Component on the [Navigator] object. SetPathData sizes its PathGrid and cellSize reads
        /// from it, so both need Initialize to have run first.
        /// </summary>
        PathGridComponent m_pathGridComponent = null;

        PathBlockDebuger m_debugger = null;
        PathGridData m_pathGridData = null;
        PathWorld m_pathWorld = null;
        /// <summary>
        /// Grid planner rebuilt by each SetPathData with one search node per cell. Every grid query
        /// in this class reuses it, so each StartANewPlan replaces the previous Solution.
        /// </summary>
        SimpleAI.Navigation.PathPlanner m_pathPlannder = null;
        BaseScene m_owner = null;

        /// <summary>
        /// Stays null unless LoadWayPointData finds usable way-point data; GetPath treats null as
        /// the signal to use grid-only search.
        /// </summary>
        SimpleAI.Planning.AStarPlanner m_wayPointPlanner = null;
        MapElement.WayPointPlanData m_wayPointWorld = null;

        /// <summary>
        /// Scratch list reused by GetPath and GetPathNoWayPoint. Each call clears it, and callers
        /// get a separate pooled list from SmoothPath rather than this one.
        /// </summary>
        List<Vector2> m_pathPoints2d = null;

        public BaseScene scene { get { return m_owner; } }

        static Navigator()
        {
            // Set when the type is first used. The lambda forwards to DebugHelper.Assert only when
            // the condition is false. Uninitialize sets the hook back to null.
            SimpleAI.Planning.AStarPlanner.delegateAssert = (bool t, string msg) =>
            {
                if(t != true)
                {
                    DebugHelper.Assert(t, msg);
                }
            };
        }

        public void Initialize(BaseScene owner)
        {
            m_owner = owner;

            // The helper object sits under Root.root and carries the grid component and the
            // debugger; Uninitialize destroys it.
            GameObject navigatorObject = new GameObject("[Navigator]");
            navigatorObject.transform.parent = Root.root;

            m_pathGridComponent = navigatorObject.AddComponent<PathGridComponent>();
            m_debugger = navigatorObject.AddComponent<PathBlockDebuger>();
            m_debugger.SetOwner(this);

            m_pathPoints2d = new List<Vector2>(32);
        }

        public void Uninitialize()
        {
            // The helper object and the scratch list are released only while the component still
            // exists, so a repeated call skips this block.
            if (m_pathGridComponent != null)
            {
                GameObject.Destroy(m_pathGridComponent.gameObject);
                m_pathGridComponent = null;

                m_pathPoints2d.Clear();
                m_pathPoints2d = null;
            }

            m_pathGridData = null;
            m_pathWorld = null;

            m_wayPointWorld = null;

            m_debugger = null;

            m_owner = null;

            // After this the blocker map is null. EnableBlocker and DisableBlocker test for that
            // and return false, while the add, remove and reset methods expect the map to exist.
            if (null != m_dynamicBlockers)
            {
                m_dynamicBlockers.Clear();
                m_dynamicBlockers = null;
            }

            // These hooks are static, so clearing them affects every AStarPlanner and not only the
            // one this navigator built.
            SimpleAI.Planning.AStarPlanner.delegateAssert = null;
            SimpleAI.Planning.AStarPlanner.debugAddPoint = null;
        }

        public float cellSize
        {
            get
            {
                // Valid only after SetPathData has copied the grid's cell size into the component.
                return m_pathGridComponent.m_cellSize;
            }
        }

        /// <summary>
        /// 获取路径寻路信息
        /// </summary>
        /// <returns></returns>
        public PathGridData GetPathGridData()
        {
            return m_pathGridData;
        }

        /// <summary>
        /// 载入寻路信息
        /// </summary>
        /// <param name="levelName"></param>
        /// <param name="suffix"></param>
        /// <returns></returns>
        public static PathGridDataRunTime LoadPathGridData(string levelName, string suffix = null)
        {
            // The name is the level name, an optional underscore and suffix, then _PathGrid.bytes
            // under /PathGridRunTime/. For example, level L1 with suffix a gives
            // /PathGridRunTime/L1_a_PathGrid.bytes under the asset root.
            string realName = levelName;

            if (!string.IsNullOrEmpty(suffix))
            {
                realName = realName + "_" + suffix;
            }

            realName = realName + "_PathGrid.bytes";    
            realName = "/PathGridRunTime/" + realName;

            string assetRoot = FileUtils.GetAssetRoot();
            string filePath = assetRoot + realName;

            // On iPhone, a file missing from the asset root is looked for under
            // streamingAssetsPath instead; other platforms use only the asset root.
            if (Application.platform == RuntimePlatform.IPhonePlayer && !System.IO.File.Exists(filePath))
            {
                filePath = Application.streamingAssetsPath + realName;
            }

            if (!System.IO.File.Exists(filePath))
            {
                Debug.LogError(string.Format("Load path failed: file not found: {0}", filePath));
                return null;
            }

            // Returns the data only when Load reports success. A false result and an IOException
            // both end in null, and the finally block closes the stream on every path.
            PathGridDataRunTime pathGridDataRunTime = new PathGridDataRunTime();
            System.IO.FileStream fileStream = null;
            try
            {
                fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader reader = new System.IO.BinaryReader(fileStream);
                if (pathGridDataRunTime.Load(reader))
                {
                    return pathGridDataRunTime;
                }
            }
            catch (System.IO.IOException)
            {
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }

            return null;
        }

        /// <summary>
        /// 设置寻路信息
        /// </summary>
        /// <param name="data"></param>
        public bool SetPathData(PathGridData data)
        {
            // A null argument returns false and leaves any earlier grid data, world and planner in
            // place.
            bool ret = false;
            if (data != null)
            {
                m_pathGridData = data;
                // The component's transform is placed at the grid origin with identity rotation
                // and unit scale.
                Transform tran = m_pathGridComponent.transform;
                tran.position = m_pathGridData.position;
                tran.rotation = Quaternion.identity;
                tran.localScale = Vector3.one;

                // The world must be awake before the planner starts on it. The planner gets one
                // search node per cell, for example 100 rows by 80 columns gives 8000, with
                // PreSearchSize (400) as its second size.
                m_pathWorld = new PathWorld(data);
                m_pathWorld.Awake();

                m_pathGridComponent.m_debugShow = false;
                m_pathGridComponent.m_numberOfRows = m_pathGridData.numberOfRows;
                m_pathGridComponent.m_numberOfColumns = m_pathGridData.numberOfColumns;

                int numSearchNodes = m_pathGridData.numberOfRows * m_pathGridData.numberOfColumns;

                m_pathGridComponent.m_cellSize = m_pathGridData.cellSize;
                m_pathGridComponent.PathGrid.Awake(m_pathGridData.position,m_pathGridComponent.m_numberOfRows, m_pathGridComponent.m_numberOfColumns, m_pathGridComponent.m_cellSize, false);

                m_pathPlannder = new SimpleAI.Navigation.PathPlanner();
                m_pathPlannder.Awake(numSearchNodes, PreSearchSize);
                m_pathPlannder.Start(m_pathWorld);

                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 载入路点信息
        /// </summary>
        public bool LoadWayPointData()
        {
            // Looks for a [WayPoint] child of the scene objects root. The planner is built only if
            // that child has WayPointPlanData with point info and a positive neighbour count. The
            // result is true either way, so it says nothing about whether way points exist.
            Transform trans = m_owner.sceneObjectsRoot.FindChild("[WayPoint]");
            if (trans != null)
            {
                m_wayPointWorld = trans.GetComponent<MapElement.WayPointPlanData>();
            }

            if (m_wayPointWorld != null && m_wayPointWorld.m_pointInfo != null && m_wayPointWorld.m_maxNeighborNumber > 0)
            {
                m_wayPointPlanner = new SimpleAI.Planning.AStarPlanner();
                // Sized to one more node than there are way points.
                m_wayPointPlanner.Awake(m_wayPointWorld.m_pointInfo.Length + 1);
                m_wayPointPlanner.Start(m_wayPointWorld);
            }

            return true;
        }

        /// <summary>
        /// 判断坐标点是否落在死区里
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public bool IsInDeadZone(Vector2 position, int minArea, bool skipRoot = false)
        {
            // Converts the position to a cell index and lets the world decide; minArea and
            // skipRoot pass through unchanged.
            int cellIndex = m_pathWorld.GetCellIndex(ref position);
            return m_pathWorld.IsInDeadZone(cellIndex,minArea,skipRoot);
        }

        /// <summary>
        /// 判断世界坐标点是否阻挡
        /// </summary>
        /// <param name="position"></param>
        /// <returns>是否阻挡</returns>
        public bool IsBlocked(Vector2 position)
        {         
            // Same cell lookup as GetCellIndex, followed by the world's block test. The four
            // overloads differ only in argument type and in how the argument is passed.
            int cellIndex = m_pathWorld.GetCellIndex(ref position);
            bool blocked = m_pathWorld.IsBlocked(cellIndex);

            return blocked;
        }

        public bool IsBlocked(Vector3 position)
        {
            int cellIndex = m_pathWorld.GetCellIndex(ref position);
            bool blocked = m_pathWorld.IsBlocked(cellIndex);

            return blocked;
        }

        /// <summary>
        /// The ref overloads pass the caller's own variable on to the world's cell lookup, while
        /// the by-value overloads pass a local copy.
        /// </summary>
        public bool IsBlocked(ref Vector2 position)
        {
            int cellIndex = m_pathWorld.GetCellIndex(ref position);
            bool blocked = m_pathWorld.IsBlocked(cellIndex);

            return blocked;
        }
        public bool IsBlocked(ref Vector3 position)
        {
            int cellIndex = m_pathWorld.GetCellIndex(ref position);
            bool blocked = m_pathWorld.IsBlocked(cellIndex);

            return blocked;
        }

        /// <summary>
        /// 最坏状况下有如下情况之一：AABB部分超出、坐标超出
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public int GetCellIndex(Vector2 position)
        {
            return m_pathWorld.GetCellIndex(ref position);
        }

        public int GetCellIndex(Vector3 position)
        {
            return m_pathWorld.GetCellIndex(ref position);
        }

        public int GetCellIndex(ref Vector2 position)
        {
            return m_pathWorld.GetCellIndex(ref position);
        }

        public int GetCellIndex(ref Vector3 position)
        {
            return m_pathWorld.GetCellIndex(ref position);
        }

        /// <summary>
        /// 获取点的高度值
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public float GetHeight(Vector3 point)
        {
            return m_pathGridData.GetHeight(ref point);
        }

        public float GetHeight(Vector2 point)
        {
            // Lifts the 2D point to x/z, with heightRangeLimit.x as its y, before asking the grid
            // data for the height.
            Vector3 vPoint = new Vector3(point.x, m_pathGridData.heightRangeLimit.x, point.y);
            return this.GetHeight(vPoint);
        }

        public bool Raycast2d(Vector2 start, Vector2 end, out Vector2 hit)
        {
            return m_pathGridData.Raycast2d(start, end, out hit);
        }

        public bool RaycastEx2d(Vector2 start, Vector2 end, out Vector2 hit, Func<int, int, bool, bool> func)
        {
            // func is handed through to the grid data unchanged; SmoothPath passes block_avoider.f
            // here.
            return m_pathGridData.RaycastEx2d(start, end, out hit, func);
        }

        /// <summary>
        /// 直线走
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="endPos"></param>
        /// <returns></returns>
        public bool CanGoDirect(Vector2 startPos, Vector2 endPos)
        {
            Vector2 hitPos;
            // Straight movement is allowed exactly when the grid ray from start to end reports no
            // hit; the hit point is discarded.
            return !m_pathGridData.Raycast2d(startPos, endPos, out hitPos);
        }

        public bool CanGoDirect(Vector3 aStartPos, Vector3 aEndPos)
        {
            Vector2 hitPos;

            // Height is dropped: the x and z of each point become the 2D x and y.
            Vector2 startPos = new Vector2(aStartPos.x, aStartPos.z);
            Vector2 endPos = new Vector2(aEndPos.x, aEndPos.z);

            return !m_pathGridData.Raycast2d(startPos, endPos, out hitPos);
        }

        /// <summary>
        /// Static state read by the predicate f, so every Navigator shares it. SmoothPath fills it
        /// before smoothing and clears grid afterwards. Here endPosition holds cell coordinates,
        /// not world coordinates.
        /// </summary>
        static class block_avoider
        {      
            // cache
            internal static Vector2 endPosition = Vector2.zero;
            /// <summary>
            /// Points to the current PathWorld only while SmoothPath runs.
            /// </summary>
            internal static PathWorld grid = null;

            /// <summary>
            /// A cell stops the ray when it is blocked, or when its weight exceeds AvoidWeight (4)
            /// and its Manhattan distance in cells from endPosition's cell exceeds
            /// AvoidWeightDis (2). Example: with endPosition (10, 10), cell (11, 12) is 3 away so
            /// weight 5 stops it; cell (11, 11) is 2 away and only a real block stops it.
            /// </summary>
            internal static Func<int, int, bool, bool> f = (int x, int z, bool isblock) =>
            {
                bool over = (MathLib.FastAbs(endPosition.x - x) + MathLib.FastAbs(endPosition.y - z) > AvoidWeightDis);
                // Because of short-circuit evaluation, GetWeight_Unsafe is reached only for a cell
                // that is not blocked and lies outside the distance band.
                return ((isblock) || ( over && grid.GetWeight_Unsafe(x, z) > AvoidWeight));
            };
 
        }

        /// <summary>
        /// Greedy line-of-sight thinning. From an anchor it keeps stepping forward while a ray from
        /// the anchor to the next point passes the avoider test, then keeps the farthest point
        /// reached and makes it the next anchor. The first and last input points are always kept,
        /// and an input of 0 or 1 points yields an empty list.
        /// </summary>
        private List<Vector2> SmoothPath(List<Vector2> input, Vector2 endPosition)
        {
            block_avoider.grid = m_pathWorld;
            // Converts the end position to cell coordinates. For example, (10.7, 3.2) with cell
            // size 0.5 (InvCellSize 2) becomes (21, 6).
            block_avoider.endPosition = new Vector2(Mathf.Floor(endPosition.x * m_pathWorld.InvCellSize), Mathf.Floor(endPosition.y * m_pathWorld.InvCellSize));

            var predic_func = block_avoider.f;
            try
            {
                // The result comes from the shared pool with capacity half the input count rounded
                // up to a power of two; for example, 10 points ask for 5 and get 8. The list can
                // still grow past that.
                List<Vector2> inoutPath = Path2dPool.sharedInstance.Allocate(input.Count / 2);
                int length = input.Count;

                if (length > 1)
                {
                    inoutPath.Add(input[0]);

                    Vector2 anchor = Vector2.zero;
                    Vector2 candidate = Vector2.zero;
                    Vector2 hit = Vector2.zero;
                    
                    int optimiCount = -1;
                    for (int i = 0; i < length - 1; )
                    {
                        anchor = input[i];
                        int j = i + 1;
                        // startStp keeps the anchor's index, because i is moved forward inside the
                        // inner loop.
                        int startStp = i;
                        for (int step = 0; j < length && step < MaxLinkStep; step++, j++)
                        {
                            candidate = input[j];
                            // The point right after the anchor is accepted without a ray, so i
                            // advances at least one step each pass and the loop always ends. For
                            // farther points, a predicate hit stops the run. Example: if the ray
                            // P0→P2 is clear and P0→P3 is stopped, P1 and P2 are accepted, and P2
                            // is kept and becomes the next anchor.
                            if (j - startStp > 1 && RaycastEx2d(anchor, candidate, out hit, predic_func))
                            {
                                break;
                            }

                            optimiCount = j;

                            i = j;
                        }
                        // Adds the farthest accepted point. When the inner loop runs out of input,
                        // this is the last point, which also ends the outer loop.
                        inoutPath.Add(input[optimiCount]);
                    }
                }
                return inoutPath;
            }
            finally
            {
                // grid is cleared even if smoothing throws; endPosition keeps its value until the
                // next call overwrites it.
                block_avoider.grid = null;
            }
        }

        /// <summary>
        /// 获取没有路点参与的寻路
        /// </summary>
        /// <returns>The path no way point.</returns>
        /// <param name="startPosition">Start position.</param>
        /// <param name="endPosition">End position.</param>
        public List<Vector2> GetPathNoWayPoint(Vector2 startPosition, Vector2 endPosition)
        {            
            // Grid-only search. Any result is a pooled list from SmoothPath, not the scratch list.
            m_pathPoints2d.Clear();        
            PathWorld world = m_pathWorld;

            // A blocked start or end cell fails at once with null.
            int startCellIndex = world.GetPathNodeIndex(startPosition);
            if (world.IsBlocked(startCellIndex))
                return null;

            int endCellIndex = world.GetPathNodeIndex(endPosition);
            if (world.IsBlocked(endCellIndex))
                return null;

            // The search box is the cell span of the two points. For example, with cell size 1, a
            // gap of 10 by 15 gives 11 by 16 = 176 cells, which is within PreSearchSize (400), so
            // the first plan runs with the flag set to true.
            float diffDX = MathLib.FastAbs(startPosition.x - endPosition.x);
            float diffDZ = MathLib.FastAbs(startPosition.y - endPosition.y);

            float numColumns = diffDX * world.InvCellSize + 1.0f;
            float numRows = diffDZ * world.InvCellSize + 1.0f;

            float searchSize = numColumns * numRows;
            bool withAvoid = false;
            if(searchSize <= PreSearchSize)
            {
                // The loop runs the plan to completion within this call, 50 nodes per Update.
                m_pathPlannder.StartANewPlan(startCellIndex, endCellIndex, true);
                while (!m_pathPlannder.HasPlanCompleted())
                {
                    m_pathPlannder.Update(50);            // 每帧允许化访问的节点数
                }

                withAvoid = m_pathPlannder.HasPlanSucceeded();
                // If this plan fails while search nodes are still available, the method returns
                // null. Only a failure with zero available nodes falls through to the second plan.
                if (!withAvoid && m_pathPlannder.GetAvailableSearchNodeCount() != 0)
                {
                    return null;
                }
            }

            // Runs with the flag false when the box is larger than PreSearchSize or the first plan
            // ran out of search nodes.
            if(!withAvoid)
            {
                m_pathPlannder.StartANewPlan(startCellIndex, endCellIndex, false);
                while (!m_pathPlannder.HasPlanCompleted())
                {
                    m_pathPlannder.Update(50);            // 每帧允许化访问的节点数
                }
            }

            withAvoid = m_pathPlannder.HasPlanSucceeded();
            // Points are built from any non-empty Solution, read from its last entry to its first,
            // between the start and end positions.
            if (m_pathPlannder.Solution.Count > 0)
            {
                Vector2 startPoint = startPosition;
                m_pathPoints2d.Add(startPosition);

                var r = m_pathPlannder.Solution;
                for (int i = r.Count - 1; i >= 0; i--)
                {
                    // Node positions are 3D; ToVector2_XOZ keeps x and z.
                    Vector2 pos = world.GetPathNodePos(r[i].Index).ToVector2_XOZ();
                    // A point within about 0.003 units (squared distance 1e-05) of the last kept
                    // point is skipped. The end position is appended only if it is not such a
                    // repeat.
                    if ((pos - startPoint).sqrMagnitude > 1e-05f)
                    {
                        m_pathPoints2d.Add(pos);
                        startPoint = pos;
                    }
                }

                if ((endPosition - startPoint).sqrMagnitude > 1e-05f)
                    m_pathPoints2d.Add(endPosition);

                // Fewer than two smoothed points counts as no path.
                List<Vector2> smoothedPath = SmoothPath(m_pathPoints2d, endPosition);
                if(smoothedPath.Count >= 2)
                {
                    return smoothedPath;
                }
            }

            return null;
        }

        public Vector2 Get2DSize()
        {
            // Size in world units, columns and rows times cell size; for example, 128 columns at
            // 0.5 gives 64. Both values stay zero before SetPathData.
            Vector2 size = new Vector2(0.0f, 0.0f);
            if (m_pathGridData != null)
            {
                size.x =  m_pathGridData.numberOfColumns * m_pathGridData.cellSize;
                size.y = m_pathGridData.numberOfRows * m_pathGridData.cellSize;
            }
            return size;
        }

        /// <summary>
        /// set data grid block(editor test, 运行时无效)
        /// </summary>
        /// <param name="column"></param>
        /// <param name="row"></param>
        public void SetBlock(int column, int row, bool block = true )
        {
            m_pathGridData.SetBlock(column, row, block);
        }

        public bool ResetBlockerInitStatus(int id)
        {
            PathBlocker blocker = null;
            // Looks up the blocker by id and asks it to refresh its grid info; unknown ids return
            // false.
            if(m_dynamicBlockers.TryGetValue(id, out blocker))
            {
                blocker.UpdatePathGridInfo();
                return true;
            }
            return false;
        }

        public bool RemoveBlocker(ref int id)
        {
            PathBlocker blocker = null;
            // A found blocker is removed and disabled, and the caller's id is reset to 0. An
            // unknown id returns false and leaves id untouched.
            if(m_dynamicBlockers.TryGetValue(id, out blocker))
            {
                if(m_dynamicBlockers.Remove(id))
                {
                    blocker.Disable();
                    id = 0;
                }                
                return true;
            }

            return false;
        }

        public bool EnableBlocker(int id)
        {
            PathBlocker blocker = null;
            // Unlike the add, remove and reset methods, these check for a null map, so they return
            // false after Uninitialize.
            if (m_dynamicBlockers != null && m_dynamicBlockers.TryGetValue(id, out blocker))
            {
                return blocker.Enable();
            }
            return false;
        }

        public bool DisableBlocker(int id)
        {
            PathBlocker blocker = null;
            if (m_dynamicBlockers != null && m_dynamicBlockers.TryGetValue(id, out blocker))
            {
                return blocker.Disable();
            }
            return false;
        }

        public int AddCircleBlocker(ref Vector2 center, float radius, int instId = 0)
        {
            // The blocker is built first, and its instId, not the argument, becomes the key. If
            // that id is already registered, the new blocker is not stored and 0 is returned.
            PathBlocker n = PathBlocker.CreateCircle(m_pathGridData, ref center, radius, instId);
            if (!m_dynamicBlockers.ContainsKey(n.instId))
            {
                m_dynamicBlockers.Add(n.instId, n);
                return n.instId;
            }
            return 0;
        }

        public int AddAABBBlocker(ref Vector2 center, ref Vector2 size, int instId = 0)
        {
            // Same registration rule as AddCircleBlocker: a duplicate instId returns 0.
            PathBlocker n = PathBlocker.CreateAABB(m_pathGridData, ref center, ref size, instId);
            if (!m_dynamicBlockers.ContainsKey(n.instId))
            {
                m_dynamicBlockers.Add(n.instId, n);
                return n.instId;
            }
            return 0;
        }

        public int AddOBBBlocker(ref Vector2 center, ref Vector2 size, ref Vector2 dir, int instId = 0)
        {
            // Same registration rule as AddCircleBlocker: a duplicate instId returns 0.
            PathBlocker n = PathBlocker.CreateOBB(m_pathGridData, ref center, ref size, ref dir,  instId);
            if (!m_dynamicBlockers.ContainsKey(n.instId))
            {
                m_dynamicBlockers.Add(n.instId, n);
                return n.instId;
            }
            return 0;
        }

        /// <summary>
        /// Dynamic blockers keyed by instId; the map is created with the instance and set to null
        /// by Uninitialize.
        /// </summary>
        Dictionary<int, PathBlocker> m_dynamicBlockers = new Dictionary<int, PathBlocker>();
   
        /// <summary>
        /// Draws a red box for each blocked cell within the debugger's radius of the local player,
        /// at the cell centre and at the grid height there.
        /// </summary>
        public void OnDrawGizmos()
        {
            if (m_pathGridData != null)
            {
                Vector3 v3ourPos = m_pathGridData.position;
                float block = m_pathGridData.cellSize;

                float cs = m_pathGridData.cellSize * 0.5f;
                // DrawCube takes a full size, so each box is half a cell wide and a twentieth of a
                // cell tall, for example 0.5 by 0.05 by 0.5 for cell size 1.
                Vector3 vhalfBlock = new Vector3(cs, cs / 10, cs);

                //刷新显示设置
                Entity player = m_owner.GetLocalPlayer();
                // With no local player, the view point is placed at float.MaxValue on both axes.
                Vector2 viewPoint = new Vector2(float.MaxValue, float.MaxValue);
                if (player != null && player.transform != null)
                {
                    viewPoint = player.position2d;
                }

                // A radius of zero or less means no limit. Otherwise it is squared to compare with
                // squared distances; for example, 20 becomes 400.
                float maxR = m_debugger.m_maxRadius;
                if (maxR <= 0.0f)
                    maxR = float.MaxValue;
                else
                    maxR = maxR * maxR;

                if (m_debugger.m_showBlockInfo)
                {
                    Vector2 v2Pos = Vector2.zero;

                    Gizmos.color = Color.red;
                    PathWorld world = m_pathWorld;
                    // The outer index, named zero, runs over rows and j runs over columns.
                    for (int zero = 0; zero < m_pathGridData.numberOfRows; ++zero)
                    {
                        for (int j = 0; j < m_pathGridData.numberOfColumns; ++j)
                        {
                            bool isBlock = world.IsBlocked(j, zero);
                            float height = m_pathGridData.GetHeight_unsafe(j, zero);
                            if (isBlock)
                            {
                                // Cell centre is the origin plus index times cell size plus half a
                                // cell; for example, column 3 with origin x 10 and cell size 1
                                // gives 13.5.
                                v2Pos.x = v3ourPos.x + j * block + cs;
                                v2Pos.y = v3ourPos.z + zero * block + cs;

                                float dist = MathLib.GetDistanceSq(v2Pos,viewPoint);
                                if (dist < maxR)
                                    Gizmos.DrawCube(new Vector3(v2Pos.x, height, v2Pos.y), vhalfBlock);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the way-point route only when way points are loaded and the squared straight
        /// distance is 600 or more (about 24.5 units); otherwise it uses the grid-only search.
        /// </summary>
        public List<Vector2> GetPath(Vector2 startPosition, Vector2 endPosition)
        {
            if(m_wayPointPlanner == null)
            {
                return GetPathNoWayPoint(startPosition, endPosition);
            }

            float fDis = MathLib.GetDistanceSq(startPosition, endPosition);

            //直线距离平方小于600则不需要路点
            if(fDis < 600.0f)
            {
                return GetPathNoWayPoint(startPosition, endPosition);
            }


            m_pathPoints2d.Clear();

            int startCellIndex = m_pathWorld.GetPathNodeIndex(startPosition);
            if (m_pathWorld.IsBlocked(startCellIndex))
                return null;

            int endCellIndex = m_pathWorld.GetPathNodeIndex(endPosition);
            if (m_pathWorld.IsBlocked(endCellIndex))
                return null;

            // A nearest way point of -1 means none was found and ends the search with null. The
            // grid cells of both chosen way points must also be open.
            int startWayPointCellIndex = m_wayPointWorld.GetNearestIndexBypos(ref startPosition);
            int endWayPointCellIndex = m_wayPointWorld.GetNearestIndexBypos(ref endPosition);

            if (startWayPointCellIndex == -1 || endWayPointCellIndex == -1)
                return null;

            int startWayPointRealCellIndex = m_pathWorld.GetPathNodeIndex(m_wayPointWorld.m_pointInfo[startWayPointCellIndex].pos);
            if (m_pathWorld.IsBlocked(startWayPointRealCellIndex))
                return null;

            int endWayPointRealCellIndex = m_pathWorld.GetPathNodeIndex(m_wayPointWorld.m_pointInfo[endWayPointCellIndex].pos);
            if (m_pathWorld.IsBlocked(endWayPointRealCellIndex))
                return null;

            m_pathPoints2d.Add(startPosition);

            // The route is built in the scratch list in order: start position, grid leg to the
            // first way point's cell, way-point chain, then grid leg to the end cell. The legs
            // append node positions, so endPosition itself is not added.
            if (!GetGridPath(startCellIndex, startWayPointRealCellIndex, m_pathPoints2d))
                return null;

            int result = GetWayPointPath(startWayPointCellIndex, endWayPointCellIndex, m_pathPoints2d);
            if(result == (int)PathResult.Error)
                return null;

            // On NoPath the final grid leg is skipped, and smoothing runs on the points gathered
            // so far, which stop before the first way point without a clear line.
            if(result == (int)PathResult.Success)
            {
                if (!GetGridPath(endWayPointRealCellIndex, endCellIndex, m_pathPoints2d))
                    return null;
            }

            List<Vector2> smoothedPath = SmoothPath(m_pathPoints2d, endPosition);
            if(smoothedPath.Count >= 2)
            {
                return smoothedPath;
            }

            return null;
        }

        /// <summary>
        /// Runs the grid planner to completion, 100 nodes per Update, and appends each Solution
        /// node's x/z position from its last entry to its first. On failure it appends nothing and
        /// returns false.
        /// </summary>
        public bool GetGridPath(int startIndex, int endIndex, List<Vector2> pathPosition)
        {
            m_pathPlannder.StartANewPlan(startIndex, endIndex, false);
            while (!m_pathPlannder.HasPlanCompleted())
            {
                m_pathPlannder.Update(100);            // 每帧允许化访问的节点数
            }

            if (!m_pathPlannder.HasPlanSucceeded())
                return false;

            var r = m_pathPlannder.Solution;
            for (int i = r.Count - 1; i >= 0; i--)
            {
                var nodePos = m_pathWorld.GetPathNodePos(r[i].Index);
                pathPosition.Add(new Vector2(nodePos.x, nodePos.z));
            }
            return true;
        }

        /// <summary>
        /// Returns a PathResult as an int. Error means a blocked end way point or an unconnected
        /// pair, both logged; NoPath means a way point has no clear line to the point before it;
        /// Success means every way point was appended. pathPosition must already hold at least one
        /// point, since the first check reads its last entry.
        /// </summary>
        public int GetWayPointPath(int startIndex, int endIndex, List<Vector2> pathPosition)
        {
            if (m_wayPointWorld.IsNodeBlocked(startIndex))
            {
                ULogFile.sharedInstance.LogError("路点ID=：{0}是孤立路点", startIndex.ToString());
                return (int)PathResult.Error;
            }
            if (m_wayPointWorld.IsNodeBlocked(endIndex))
            {
                ULogFile.sharedInstance.LogError("路点ID=：{0}是孤立路点", endIndex.ToString());
                return (int)PathResult.Error;
            }

            m_wayPointPlanner.StartANewPlan(startIndex, endIndex, false);
            while (!m_wayPointPlanner.HasPlanCompleted())
            {
                m_wayPointPlanner.Update(100);            // 每帧允许化访问的节点数
            }

            if (!m_wayPointPlanner.HasPlanSucceeded())
            {
                string errorMsg = string.Format("路点编辑有问题, 起始路点ID：{0}和终点路点ID：{1}不连通！！！", startIndex, endIndex);
                ULogFile.sharedInstance.LogError(errorMsg);
                return (int)PathResult.Error;
            }

            Vector2 pos = Vector2.zero;
            for (int i = m_wayPointPlanner.Solution.Count - 1; i >= 0; i--)
            {
                var pointPos = m_wayPointWorld.m_pointInfo[m_wayPointPlanner.Solution[i].Index].pos;
                pos.x = pointPos.x;
                pos.y = pointPos.z;
                // On NoPath, the way points added before the failing one stay in the list.
                if(!CanGoDirect(pos, pathPosition[pathPosition.Count - 1]))
                {
                    return (int)PathResult.NoPath;
                }
                pathPosition.Add(pos);
            }
            return (int)PathResult.Success;
        }
    }
}
