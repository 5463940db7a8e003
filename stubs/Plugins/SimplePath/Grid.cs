// Stand-in for the SimplePath (SimpleAI navigation) library: the regular grid of square cells on
// the XZ plane that the project's PathWorld derives from. Cells are numbered row by row from the
// grid origin (index = row * columns + column); positions off the grid give index -1.
using UnityEngine;

namespace SimpleAI.Navigation
{
    public class Grid
    {
        protected Vector3 m_origin;
        protected int m_numberOfRows;
        protected int m_numberOfColumns;
        protected float m_cellSize;
        protected float m_halfCellSize;
        protected float m_invCellSize;
        protected bool m_debugShow;

        public Vector3 Origin { get { return m_origin; } }
        public float InvCellSize { get { return m_invCellSize; } }

        public void Awake(Vector3 origin, int numRows, int numCols, float cellSize, bool show)
        {
            m_origin = origin;
            m_numberOfRows = numRows;
            m_numberOfColumns = numCols;
            m_cellSize = cellSize;
            m_halfCellSize = cellSize * 0.5f;
            m_invCellSize = 1.0f / cellSize;
            m_debugShow = show;
        }

        public int GetRow(int index)
        {
            return index < 0 ? -1 : index / m_numberOfColumns;
        }

        public int GetColumn(int index)
        {
            return index < 0 ? -1 : index % m_numberOfColumns;
        }

        public bool IsInBounds(int col, int row)
        {
            return col >= 0 && col < m_numberOfColumns && row >= 0 && row < m_numberOfRows;
        }

        public bool IsInBounds(int index)
        {
            return index >= 0 && index < m_numberOfRows * m_numberOfColumns;
        }

        public int GetCellIndex(ref Vector3 pos)
        {
            return GetCellIndex(pos.x, pos.z);
        }

        /// <summary>A 2D position is (x, z).</summary>
        public int GetCellIndex(ref Vector2 pos)
        {
            return GetCellIndex(pos.x, pos.y);
        }

        int GetCellIndex(float x, float z)
        {
            int col = Mathf.FloorToInt((x - m_origin.x) * m_invCellSize);
            int row = Mathf.FloorToInt((z - m_origin.z) * m_invCellSize);
            return IsInBounds(col, row) ? row * m_numberOfColumns + col : -1;
        }

        /// <summary>The cell's lower-left corner, at the grid origin height.</summary>
        public Vector3 GetCellPosition(int index)
        {
            return new Vector3(m_origin.x + GetColumn(index) * m_cellSize, m_origin.y, m_origin.z + GetRow(index) * m_cellSize);
        }

        public Vector3 GetCellCenter(int index)
        {
            Vector3 pos = GetCellPosition(index);
            pos.x += m_halfCellSize;
            pos.z += m_halfCellSize;
            return pos;
        }

        /// <summary>Flat box over the whole grid at the origin height.</summary>
        public Bounds GetGridBounds()
        {
            Vector3 size = new Vector3(m_numberOfColumns * m_cellSize, 0.0f, m_numberOfRows * m_cellSize);
            return new Bounds(m_origin + size * 0.5f, size);
        }
    }
}
