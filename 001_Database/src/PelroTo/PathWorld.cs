/*
 * Presents level path data as a square-cell grid for the pathfinder and the graph planner. Queries
 * turn a position or index into a column and row. Anything outside the grid counts as blocked,
 * maximally weighted or in a dead zone; otherwise the stored weight, block flag or height is read.
 * Neighbours are the four cells one cell size away on X or Z, with -1 for none. Path costs use
 * squared XZ distance, and the heuristic adds a weight penalty far from the goal.
 */
using UnityEngine;
using SimpleAI;
using SimpleAI.Navigation;
using Common;

namespace PelroTo
{
    public class PathWorld : Grid, IPathTerrain, IPlanningWorld
    {
        /// <summary>
        /// Values 0 to 3 double as loop indices over the four directions; kNumNeighbors is their
        /// count and kNoNeighbor marks a cell that is not adjacent.
        /// </summary>
        public enum eNeighborDirection
        {
            kNoNeighbor = -1,
            kLeft,
            kTop,
            kRight,
            kBottom,
            kNumNeighbors
        };

        /// <summary>
        /// Multiplier for a cell's byte weight in the heuristic; the largest weight, 255, adds
        /// 6120.
        /// </summary>
        private const float WeightScale = 24.0f;
        private PathGridData m_gridData;
        /// <summary>
        /// Stored squared so it can be compared with squared distances without a square root; a
        /// radius of 3 gives 9.
        /// </summary>
        private float m_weightRadiusSq;
        public float weightRadiusSq { get { return m_weightRadiusSq; } }

        /**
         * @brief 寻路世界构造
         * @param data 关卡寻路数据
         */
        public PathWorld(PathGridData data)
        {
            m_gridData = data;
            m_weightRadiusSq = data.weightRadius * data.weightRadius;
        }

        /**
         * @brief 初始化寻路信息
         * @remark 此处简化数据，不考虑网格寻路的数据结构了
         */
        public void Awake()
        {
            // Hands the origin, the row and column counts and the cell size from the level data to
            // the base Grid, whose geometry the index and position conversions below rely on.
            base.Awake(m_gridData.position, m_gridData.numberOfRows, m_gridData.numberOfColumns, m_gridData.cellSize, false);
        }

        /**
         * @brief 地形是否包含高度信息
         */
        public bool HasHeightMap() { return true; }


        // IGrid接口_用于ZeroAI网格体寻路
        #region IGrid Interfaces

        public int GetMaxNeighborNumber() { return (int)eNeighborDirection.kNumNeighbors; }

        /// <summary>
        /// The caller's array must hold at least four entries. Slots for directions that leave the
        /// grid get -1, yet the count returned is still four.
        /// </summary>
        public int GetNeighbors(int index, ref int[] neighbors)
        {
            for (int i = 0; i < (int)eNeighborDirection.kNumNeighbors; ++i)
            {
                neighbors[i] = GetNeighbor(index, (eNeighborDirection)i);
            }
            return (int)eNeighborDirection.kNumNeighbors;
        }

        public int GetNumNodes() { return m_gridData.numberOfRows * m_gridData.numberOfColumns; }

        /// <summary>
        /// Reads the weight with no bounds check, so the caller must pass a column and row inside
        /// the grid.
        /// </summary>
        public byte GetWeight_Unsafe(int col, int row) { return m_gridData.GetWeightData_unsafe(col, row); }

        public byte GetWeight(int col, int row)
        {
            if (!IsInBounds(col, row))
            {
                // Cells outside the grid report the largest possible weight.
                return byte.MaxValue;
            }

            return m_gridData.GetWeightData_unsafe(col, row);
        }

        public byte GetWeight(int index)
        {
            int row = GetRow(index);
            int col = GetColumn(index);
            if (!IsInBounds(col, row))
            {
                return byte.MaxValue;
            }

            return m_gridData.GetWeightData_unsafe(col, row);
        }

        public bool IsBlocked(ref Vector3 pos)
        {
            int index = GetCellIndex(ref pos);
            if (!IsInBounds(index))
            {
                // Positions off the grid count as blocked.
                return true;
            }

            int col = GetColumn(index);
            int row = GetRow(index);
            return m_gridData.IsBlock_unsafe(col, row);
        }

        public bool IsBlocked(int index)
        {
            int row = GetRow(index);
            int col = GetColumn(index);
            if (!IsInBounds(col, row))
            {
                return true;
            }

            return m_gridData.IsBlock_unsafe(col, row);
        }

        /**
         * @brief 是否在死区中
         */
        public bool IsInDeadZone(int index, int minArea, bool skipRoot)
        {
            int row = GetRow(index);
            int col = GetColumn(index);
            if (!IsInBounds(col, row))
            {
                // Cells off the grid are treated as dead zone; minArea and skipRoot pass unchanged
                // to the level data.
                return true;
            }

            return m_gridData.IsInDeadZone(col, row, minArea, skipRoot);
        }

        /**
         * @brief 查询指定单元格是否可阻挡
         */
        public bool IsBlocked(int col, int row)
        {
            if (!IsInBounds(col, row))
            {
                return true;
            }

            return m_gridData.IsBlock_unsafe(col, row);
        }

        #endregion

        // IPlanningWorld接口_用于GraphPlanning图规划
        #region IPlanningWorld Interfaces

        public float GetGCost(int startIndex, int goalIndex)
        {
            // Squared XZ distance between node positions, with height ignored; two nodes 2 apart
            // along X cost 4.
            Vector3 pos0 = GetPathNodePos(startIndex);
            Vector3 pos1 = GetPathNodePos(goalIndex);
            float dis = MathLib.GetDistanceSq_XOZ(ref pos0, ref pos1);
            return dis; 
        }

        /// <summary>
        /// Twice the squared XZ distance, plus the start cell's weight times WeightScale once the
        /// goal lies beyond the weight radius. Example: a goal 5 away along X gives a distance of
        /// 25 and h of 50. With a squared radius of 9 and a start weight of 10, 25 exceeds 9, so
        /// 240 is added for a total of 290. Inside the radius, weights are ignored.
        /// </summary>
        public float GetHCost(int startIndex, int goalIndex)
        {
            Vector3 pos0 = GetPathNodePos(startIndex);
            Vector3 pos1 = GetPathNodePos(goalIndex);
            float weight = 2.0f;
            float dis = MathLib.GetDistanceSq_XOZ(ref pos0, ref pos1);
            float h = weight * dis;
            if (dis > weightRadiusSq)
            {
                h += GetWeight(startIndex) * WeightScale;
            }
            return h;
        }

        public bool IsNodeBlocked(int index)
        {
            bool blocked = IsBlocked(index);
            return blocked;
        }

        public Vector3 GetPathNodePos(int index)
        {
            Vector3 pos = GetCellPosition(index);
            // Shifts the cell position by half a cell on X and Z and keeps Y; with a cell size of
            // 2, (4,0,6) becomes (5,0,7).
            pos.x += m_halfCellSize;
            pos.z += m_halfCellSize;
            return pos;
        }

        public int GetPathNodeIndex(Vector3 pos)
        {
            int index = GetCellIndex(ref pos);
            if (!IsInBounds(index))
            {
                // -1 marks a position outside the grid; the other three overloads follow the same
                // rule for Vector2 and by-reference arguments.
                index = -1;
            }

            return index;
        }

        public int GetPathNodeIndex(Vector2 pos)
        {
            int index = GetCellIndex(ref pos);
            if (!IsInBounds(index))
            {
                index = -1;
            }

            return index;
        }

        public int GetPathNodeIndex(ref Vector3 pos)
        {
            int index = GetCellIndex(ref pos);
            if (!IsInBounds(index))
            {
                index = -1;
            }

            return index;
        }

        public int GetPathNodeIndex(ref Vector2 pos)
        {
            int index = GetCellIndex(ref pos);
            if (!IsInBounds(index))
            {
                index = -1;
            }

            return index;
        }

        public void ComputePortalsForPathSmoothing(Vector3[] roughPath, out Vector3[] aLeftPortalEndPts, out Vector3[] aRightPortalEndPts)
        {
            aLeftPortalEndPts = null;
            aRightPortalEndPts = null;
        }

        public Vector3 GetValidPathFloorPos(Vector3 position)
        {
            Vector3 worldPos = position;
            // The position is pulled a quarter cell inside the grid bounds on X and Z, so with a
            // cell size of 2 it stays at least 0.5 from each edge. Y is set to the grid origin.
            float maxOffsetLimit = m_cellSize / 4;
            var worldBounds = GetGridBounds();
            position.x = Mathf.Clamp(position.x, worldBounds.min.x + maxOffsetLimit, worldBounds.max.x - maxOffsetLimit);
            position.y = Origin.y;
            position.z = Mathf.Clamp(position.z, worldBounds.min.z + maxOffsetLimit, worldBounds.max.z - maxOffsetLimit);
            int index = GetCellIndex(ref position);
            // When the clamped cell is blocked, the unblocked neighbour centre closest to the
            // original, unclamped position wins. If all four neighbours are blocked, the clamped
            // position is returned.
            if (IsBlocked(index))
            {
                int[] neighbors = new int[GetMaxNeighborNumber()];
                int count = GetNeighbors(index, ref neighbors);
                float minSqrDis = float.MaxValue;
                for (int i = 0; i < count; i++)
                {
                    int idx = neighbors[i];
                    if (!IsBlocked(idx))
                    {
                        Vector3 pos = GetCellCenter(idx);
                        float dis = (pos - worldPos).sqrMagnitude;
                        if (dis < minSqrDis)
                        {
                            minSqrDis = dis;
                            position = pos;
                        }
                    }

                }

            }

            return position;
        }

        #endregion

        // ITerrain接口
        #region ITerrain Interfaces

        public float GetTerrainHeight(ref Vector3 position)
        {
            int index = GetCellIndex(ref position);
            int row = GetRow(index);
            int col = GetColumn(index);
            if (!IsInBounds(col, row))
            {
                // Off the grid, the height falls back to the level data's origin height.
                return m_gridData.position.y;
            }

            return m_gridData.GetHeight_unsafe(col, row);
        }

        #endregion












        // 网格体Grid_公有接口
        #region Grid Interfaces

        public eNeighborDirection GetNeighborDirection(int index, int neighborIndex)
        {
            // Tries each direction in order and returns the first whose neighbour matches; returns
            // kNoNeighbor when the two cells are not edge-adjacent.
            for (int i = 0; i < (int)eNeighborDirection.kNumNeighbors; ++i)
            {
                if (GetNeighbor(index, (eNeighborDirection)i) == neighborIndex)
                {
                    return (eNeighborDirection)i;
                }
            }

            return eNeighborDirection.kNoNeighbor;
        }

        #endregion











        // 私有成员实现

        // 网格体Grid
        private int GetNeighbor(int index, eNeighborDirection neighborDirection)
        {
            // Moves the centre one cell size along X for left and right, or along Z for top (+Z)
            // and bottom (-Z), then maps it back to an index.
            Vector3 cellPos = GetCellCenter(index);

            switch (neighborDirection)
            {
                case eNeighborDirection.kLeft:
                    cellPos.x -= m_cellSize;
                    break;
                case eNeighborDirection.kTop:
                    cellPos.z += m_cellSize;
                    break;
                case eNeighborDirection.kRight:
                    cellPos.x += m_cellSize;
                    break;
                case eNeighborDirection.kBottom:
                    cellPos.z -= m_cellSize;
                    break;
            }

            int cellIndex = GetCellIndex(ref cellPos);
            if (!IsInBounds(cellIndex))
            {
                // -1 when the step leaves the grid.
                cellIndex = -1;
            }

            return cellIndex;
        }
    }
}
