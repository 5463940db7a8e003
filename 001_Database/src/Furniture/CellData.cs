using System.Collections.Generic;
using UnityEngine;

namespace Furniture
{
    /// <summary>
    /// One cell of the house grid: its id, its grid position, the surface it lies on (m_part:
    /// 1 left wall, 2 floor, 3 right wall) and the furniture put on it, in the order put.
    /// </summary>
    public class CellData
    {
        public int m_cellId;
        public Vector3 m_pos;
        public int m_part;
        public List<FurnitureBase> m_furnitureList = new List<FurnitureBase>();

        public CellData(int cellId, Vector3 pos, int part)
        {
            m_cellId = cellId;
            m_pos = pos;
            m_part = part;
        }

        public void AddFurniture(FurnitureBase furniture)
        {
            if (!m_furnitureList.Contains(furniture))
                m_furnitureList.Add(furniture);
        }

        public void RemoveFurniture(FurnitureBase furniture)
        {
            m_furnitureList.Remove(furniture);
        }

        /// <summary>
        /// The cell takes the furniture when nothing else stands on it (the furniture itself may).
        /// </summary>
        public bool CheckCanPutInCurCell(FurnitureBase furniture)
        {
            for (int i = 0; i < m_furnitureList.Count; i++)
            {
                if (m_furnitureList[i] != furniture)
                    return false;
            }
            return true;
        }
    }
}
