/*
 * Finds the grid cells whose centers fall inside a rotated rectangle given by center, size and
 * direction. Its four corners are built from the direction and its perpendicular to get an
 * axis-aligned bounding range. That range, padded by one cell, is scanned. Each existing cell
 * center is projected onto the box's two local axes and kept when both projections are within the
 * half extents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Common;

namespace PelroTo
{
    public class OBB : DynamicBlock
    {
        private Vector2 m_center;
        private Vector2 m_direction;
        private Vector2 m_halfSize;

        public OBB(Vector2 center, Vector2 size, Vector2 dir)
        {
            m_center = center;
            m_halfSize = size * 0.5f;
            m_type = DyBlockType.OBB;
            // Projections are compared with half extents in world units, so the direction must be
            // unit length; CreateOBB normalizes it before calling this.
            m_direction = dir;
        }

        public override List<int> GetConverCells(PathGridData grid)
        {
            List<int> blockCells = new List<int>();
            Vector2 center = m_center - MathLib.ToVector2_XOZ(ref grid.position);
            // Perpendicular of the direction, (dx,dy) becomes (dy,-dx); for direction (1,0) it is
            // (0,-1).
            Vector2 v90 = new Vector2(m_direction.y, -m_direction.x);
            Vector2 x = m_direction * m_halfSize.x;
            Vector2 y = v90 * m_halfSize.y;
            Vector2 p1 = center + x + y;
            Vector2 p2 = center + x - y;
            Vector2 p3 = center - x + y;
            Vector2 p4 = center - x - y;
            // Here the *1 bounds are maxima and the *2 bounds are minima, the reverse of the AABB
            // and Circle files, so the loop ranges below use the *2 values as start.
            float boundX1 = Math.Max(Math.Max(p1.x, p2.x), Math.Max(p3.x, p4.x));
            float boundY1 = Math.Max(Math.Max(p1.y, p2.y), Math.Max(p3.y, p4.y));
            float boundX2 = Math.Min(Math.Min(p1.x, p2.x), Math.Min(p3.x, p4.x));
            float boundY2 = Math.Min(Math.Min(p1.y, p2.y), Math.Min(p3.y, p4.y));

            float cellSize = grid.cellSize;
            Vector2 halfSize = Vector2.one * cellSize * 0.5f;

            // The range starts at the minimum (boundY2/boundX2) and ends at the maximum, each
            // padded by one cell after truncation.
            int c1 = (int)(boundY2 * grid.recipCellSize) - 1;
            int c2 = (int)(boundY1 * grid.recipCellSize) + 1;
            int r1 = (int)(boundX2 * grid.recipCellSize) - 1;
            int r2 = (int)(boundX1 * grid.recipCellSize) + 1;

            Vector2 boundCenter = Vector2.zero;
            Vector2 offset = Vector2.zero;
            Vector2 ab = Vector2.zero;
            for (int c = c1; c <= c2; c++)
            {
                boundCenter.y = halfSize.y + c * cellSize;
                for (int r = r1; r <= r2; r++)
                {
                    boundCenter.x = halfSize.x + r * cellSize;
                    int bIndex = grid.GetCellID(r, c);
                    if (bIndex != -1)
                    {
                        offset = boundCenter - center;
                        // Dot products give the cell center's coordinates along the box's length
                        // (x) and width (y) axes; with direction (1,0) and offset (3,-1), ab is
                        // (3,1).
                        ab.x = MathLib.VectorDot(ref offset, ref m_direction);
                        ab.y = MathLib.VectorDot(ref offset, ref v90);
                        if (MathLib.FastAbs(ab.x) <= m_halfSize.x &&
                            MathLib.FastAbs(ab.y) <= m_halfSize.y)
                        {
                            blockCells.Add(bIndex);
                        }
                    }
                }
            }
            return blockCells;
        }
    }
}
