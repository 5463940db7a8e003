/*
 * Finds the grid cells whose centers fall inside a circle. The center is moved into grid-local
 * coordinates, and the square of cells around it, padded by one cell, is scanned. An existing cell
 * is kept when the squared distance from its center to the circle center is within the squared
 * radius.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace PelroTo
{
    public class Circle : DynamicBlock
    {
        private Vector2 m_center;
        private float m_radius;

        public Circle(Vector2 center, float radius)
        {
            m_center = center;
            m_radius = radius;
            m_type = DyBlockType.Circle;
        }

        public override List<int> GetConverCells(PathGridData grid)
        {
            List<int> blockCells = new List<int>();
            Vector2 center = m_center - MathLib.ToVector2_XOZ(ref grid.position);
            float boundY1 = center.y - m_radius;
            float boundY2 = center.y + m_radius;
            float boundX1 = center.x - m_radius;
            float boundX2 = center.x + m_radius;

            float cellSize = grid.cellSize;
            Vector2 halfSize = Vector2.one * cellSize * 0.5f;

            // Squared distances are compared so no square root is taken; radius 1.5 gives 2.25.
            float radiusSq = m_radius * m_radius;

            // Truncation plus the -1/+1 padding makes the scanned square cover every cell that the
            // circle's bounding box can reach.
            int c1 = (int)(boundY1 * grid.recipCellSize) - 1;
            int c2 = (int)(boundY2 * grid.recipCellSize) + 1;
            int r1 = (int)(boundX1 * grid.recipCellSize) - 1;
            int r2 = (int)(boundX2 * grid.recipCellSize) + 1;

            Vector2 boundCenter = Vector2.zero;
            for (int c = c1; c <= c2; c++)
            {
                boundCenter.y = halfSize.y + c * cellSize;
                for (int r = r1; r <= r2; r++)
                {
                    boundCenter.x = halfSize.x + r * cellSize;
                    int bIndex = grid.GetCellID(r, c);
                    if (bIndex != -1)
                    {
                        // Only the cell center is tested, so a cell that the circle covers only
                        // partly is skipped unless its center is inside.
                        if (MathLib.GetDistanceSq(ref boundCenter, ref center) <= radiusSq)
                            blockCells.Add(bIndex);
                    }
                }
            }
            return blockCells;
        }
    }
}
