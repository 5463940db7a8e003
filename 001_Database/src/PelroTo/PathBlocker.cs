/*
 * Places a blocking shape on a path grid and removes it again. At construction the shape's covered
 * cells are computed once, together with each cell's blocked state at that moment. Enable marks
 * those cells blocked, and Disable writes the recorded states back. UpdatePathGridInfo re-reads
 * the states, so it belongs where the blocker is not enabled: called while enabled, it records the
 * blocker's own blocking, and a later Disable then leaves those cells blocked. GetFillCells
 * recomputes the covered cells on demand without touching the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PelroTo
{
    public class PathBlocker
    {
        /// <summary>
        /// A new blocker starts Inactive, the enum's default. Enable works from Inactive or
        /// Disabled; Disable works only from Enabled.
        /// </summary>
        enum State
        {
            Inactive,
            Enabled,
            Disabled,
        }

        public struct CellInfo
        {
            public int column;
            public int row;
            /// <summary>
            /// The cell's blocked state before this blocker applied itself; Disable writes it back.
            /// </summary>
            public bool ori_blocked;

            public CellInfo(int c, int r, bool blocked)
            {
                column = c;
                row = r;
                ori_blocked = blocked;
            }
        }

        int m_instId;
        PathGridData m_grid;
        DynamicBlock m_blockShape;
        State m_state;
        List<CellInfo> m_fillInfo;

        public int instId { get { return m_instId; } }

        public static PathBlocker CreateAABB(PathGridData grid, ref Vector2 center, ref Vector2 size, int instId = 0)
        {
            return new PathBlocker(grid, new AABB(center, size), instId);
        }

        public static PathBlocker CreateCircle(PathGridData grid, ref Vector2 center, float radius, int instId = 0)
        {
            return new PathBlocker(grid, new Circle(center, radius), instId);
        }

        /// <summary>
        /// The direction is normalized on a copy, so the caller's vector is untouched and OBB's
        /// projections measure world lengths.
        /// </summary>
        public static PathBlocker CreateOBB(PathGridData grid, ref Vector2 center, ref Vector2 size, ref Vector2 dir, int instId = 0)
        {
            Vector2 norDir = dir;
            norDir.Normalize();
            return new PathBlocker(grid, new OBB(center, size, norDir), instId);
        }

        /// <summary>
        /// One static counter is shared by all blockers, so generated ids start at 1 and rise;
        /// explicit ids are not checked against them.
        /// </summary>
        static int InstIDGen = 0;
        private static int GenId()
        {
            return ++InstIDGen;
        }
        PathBlocker(PathGridData grid, DynamicBlock shape, int instId = 0)
        {
            // A positive instId argument is stored; otherwise a generated id is taken.
            m_instId = instId > 0 ? instId : GenId();
            m_grid = grid;
            m_blockShape = shape;

            // Covered cells are fixed here; later changes to the grid layout are not picked up by
            // Enable or Disable.
            List<int> convCells = m_blockShape.GetConverCells(grid);

            m_fillInfo = new List<CellInfo>(convCells.Count);
            // Each cell's current blocked state is recorded so Disable can restore it.
            if (instId > 0)
            {
                for (int i = 0; i < convCells.Count; i++)
                {
                    int column;
                    int row;
                    // Cell ids that GetCellCoord rejects are left out.
                    if (grid.GetCellCoord(convCells[i], out column, out row))
                        m_fillInfo.Add(new CellInfo(column, row, grid.IsBlock_unsafe(column, row)));
                }
            }
            else
            {
                for (int i = 0; i < convCells.Count; i++)
                {
                    int column;
                    int row;
                    if (grid.GetCellCoord(convCells[i], out column, out row))
                        m_fillInfo.Add(new CellInfo(column, row, grid.IsBlock_unsafe(column, row)));
                }
            }
        }

        /// <summary>
        /// Recomputes the covered cells from the shape on each call. ori_blocked is always false
        /// here, and neither the grid nor the state is changed.
        /// </summary>
        public List<CellInfo> GetFillCells()
        {
            List<int> convCells = m_blockShape.GetConverCells(m_grid);
            List<CellInfo> res = new List<CellInfo>(convCells.Count);
            for (int i = 0; i < convCells.Count; i++)
            {
                int column;
                int row;
                if (m_grid.GetCellCoord(convCells[i], out column, out row))
                    res.Add(new CellInfo(column, row, false));
            }
            return res;
        }

        public bool Enable()
        {
            // Returns false when already enabled, so repeated calls do not overwrite cells again.
            if (m_grid == null || m_state == State.Enabled)
                return false;
            m_state = State.Enabled;
            for (int i = 0; i < m_fillInfo.Count; i++)
            {
                CellInfo info = m_fillInfo[i];
                m_grid.SetBlock(info.column, info.row, true);
            }
            return true;
        }

        public bool Disable()
        {
            // Returns false unless enabled, so the recorded states are restored at most once per
            // Enable.
            if (m_grid == null || m_state != State.Enabled)
                return false;
            m_state = State.Disabled;
            for (int i = 0; i < m_fillInfo.Count; i++)
            {
                CellInfo info = m_fillInfo[i];
                m_grid.SetBlock(info.column, info.row, info.ori_blocked);
            }
            return true;
        }
        /// <summary>
        /// Refreshes each recorded cell's original blocked state from the grid, leaving the cell
        /// list as it is.
        /// </summary>
        public void UpdatePathGridInfo()
        {
            if (m_grid != null)
            {
                for (int i = 0; i < m_fillInfo.Count; i++)
                {
                    CellInfo info = m_fillInfo[i];
                    info.ori_blocked = m_grid.IsBlock_unsafe(info.column, info.row);
                    // CellInfo is a struct, so the changed copy must be stored back into the list.
                    m_fillInfo[i] = info;
                }
            }
        }
    }
}
