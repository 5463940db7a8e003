/*
 * Finds the grid cells whose centers fall inside an axis-aligned rectangle. The rectangle's center
 * is moved into grid-local coordinates, and a padded range of rows and columns around its bounds
 * is scanned. The id of each existing cell whose center lies within the half extents is kept.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace PelroTo
{
    public class AABB : DynamicBlock
    {
        private Vector2 m_center;
        private Vector2 m_halfSize;

        public AABB(Vector2 center, Vector2 size)
        {
            m_center = center;
            // Only half extents are stored, because every test measures distance from the center;
            // a size of (4,2) gives (2,1).
            m_halfSize = size * 0.5f;
            m_type = DyBlockType.AABB;
        }

        public override List<int> GetConverCells(PathGridData grid)
        {
            List<int> blockCells = new List<int>();
            Vector2 center = m_center - MathLib.ToVector2_XOZ(ref grid.position);
            float boundY1 = center.y - m_halfSize.y;
            float boundY2 = center.y + m_halfSize.y;
            float boundX1 = center.x - m_halfSize.x;
            float boundX2 = center.x + m_halfSize.x;

            float cellSize = grid.cellSize;
            Vector2 halfSize = Vector2.one * cellSize * 0.5f;

            // The cast truncates, and the extra -1/+1 widens the scan by one cell on each side so
            // no edge cell is missed; with bounds 1.7 to 3.2 and cellSize 1, rows 0 through 4 are
            // scanned.
            int c1 = (int)(boundY1 * grid.recipCellSize) - 1;
            int c2 = (int)(boundY2 * grid.recipCellSize) + 1;
            int r1 = (int)(boundX1 * grid.recipCellSize) - 1;
            int r2 = (int)(boundX2 * grid.recipCellSize) + 1;

            Vector2 boundCenter = Vector2.zero;
            Vector2 offset = Vector2.zero;
            for (int c = c1; c <= c2; c++)
            {
                // Cell center is half a cell plus index times cellSize; with cellSize 2 and c = 3
                // this gives 7.
                boundCenter.y = halfSize.y + c * cellSize;
                for (int r = r1; r <= r2; r++)
                {
                    boundCenter.x = halfSize.x + r * cellSize;
                    int bIndex = grid.GetCellID(r, c);
                    if (bIndex != -1)
                    {
                        offset = boundCenter - center;
                        // A cell is kept only when its center is inside the box, edges included,
                        // so partly covered cells can be left out.
                        if (MathLib.FastAbs(offset.x) <= m_halfSize.x && 
                            MathLib.FastAbs(offset.y) <= m_halfSize.y)
                            blockCells.Add(bIndex);
                    }
                }
            }
            return blockCells;
        }
    }
}
