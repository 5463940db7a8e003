/*
 * Base type for blocking shapes: each subclass sets its type tag and returns the ids of the grid
 * cells it covers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelroTo
{
    public abstract class DynamicBlock
    {
        /// <summary>
        /// Shape tag, assigned by each subclass constructor.
        /// </summary>
        protected DyBlockType m_type;

        internal struct BlockInfo
        {
            public int cellIndex;
            public bool block;

            public BlockInfo(int _cellIndex, bool _block)
            {
                cellIndex = _cellIndex;
                block = _block;
            }
        }

        /// <summary>
        /// Returns a new list of cell ids on every call; it may be empty.
        /// </summary>
        public abstract List<int> GetConverCells(PathGridData grid);
    }
}
