using System.Collections.Generic;
using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// Pooled path lists of one capacity. Up to maxPathNum freed lists are kept for reuse; an
    /// extendable pool makes new lists past that number, a fixed one hands out no more than it.
    /// </summary>
    public class Path2dSubPool
    {
        private int m_pathLength;
        private int m_maxPathNum;
        private bool m_extendAble;
        private int m_allocated = 0;
        private Stack<List<Vector2>> m_free = new Stack<List<Vector2>>();

        public Path2dSubPool(int pathLength, int maxPathNum, bool extendAble)
        {
            m_pathLength = pathLength;
            m_maxPathNum = maxPathNum;
            m_extendAble = extendAble;
        }

        /// <summary>
        /// An empty list of the pool's capacity; null when a fixed pool has none left.
        /// </summary>
        public List<Vector2> Allocate()
        {
            if (m_free.Count > 0)
                return m_free.Pop();
            if (!m_extendAble && m_allocated >= m_maxPathNum)
                return null;
            ++m_allocated;
            return new List<Vector2>(m_pathLength);
        }

        public void Free(ref List<Vector2> path)
        {
            if (path != null && path.Capacity == m_pathLength && !m_free.Contains(path)) {
                path.Clear();
                if (m_free.Count < m_maxPathNum)
                    m_free.Push(path);
                else
                    --m_allocated;
            }
            path = null;
        }

        /// <summary>
        /// Points held by the kept lists.
        /// </summary>
        public int GetTotalSize()
        {
            return m_free.Count * m_pathLength;
        }

        /// <summary>
        /// Lets the kept lists go.
        /// </summary>
        public void Sweep()
        {
            m_allocated -= m_free.Count;
            m_free.Clear();
        }
    }
}
