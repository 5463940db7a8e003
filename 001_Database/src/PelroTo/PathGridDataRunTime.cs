using System.IO;
using UnityEngine;
using Network.Messages;

namespace PelroTo
{
    /// <summary>
    /// A level's path grid as the game loads it: reads back what PathGridData.Save writes (the
    /// fixed fields, the ten-slot section header, then the merged, height, baked, user and weight
    /// sections) and answers the grid queries from the merged, height and weight sections.
    /// </summary>
    public class PathGridDataRunTime : PathGridData
    {
        private bool[,] m_walkable;
        private float[,] m_height;
        private byte[,] m_weight;

        /// <summary>
        /// false for another file type or version, or a file with no grid in it.
        /// </summary>
        public bool Load(BinaryReader r)
        {
            byte[] tag = MessageSerializer.Read_BytesFixSize(r, 4);
            for (int i = 0; i < TAG.Length; ++i) {
                if (tag.Length <= i || tag[i] != TAG[i])
                    return false;
            }
            version = MessageSerializer.Read_Int32(r);
            if (version != Version)
                return false;

            headerSize = MessageSerializer.Read_Int32(r);
            fileSize = MessageSerializer.Read_Int32(r);
            levelName = MessageSerializer.Read_StringFixSize(r, 60);
            weightRadius = MessageSerializer.Read_Int32(r);
            numberOfColumns = MessageSerializer.Read_Int32(r);
            numberOfRows = MessageSerializer.Read_Int32(r);
            SetCellSize(MessageSerializer.Read_Single(r));
            position = new Vector3(MessageSerializer.Read_Single(r), MessageSerializer.Read_Single(r), MessageSerializer.Read_Single(r));
            heightRangeLimit = new Vector2(MessageSerializer.Read_Single(r), MessageSerializer.Read_Single(r));

            int mergedOffset = MessageSerializer.Read_Int32(r);
            int heightOffset = MessageSerializer.Read_Int32(r);
            MessageSerializer.Read_Int32(r);    // baked
            MessageSerializer.Read_Int32(r);    // user
            int weightOffset = MessageSerializer.Read_Int32(r);
            if (mergedOffset < 0 || heightOffset < 0 || weightOffset < 0 || numberOfRows <= 0 || numberOfColumns <= 0)
                return false;

            m_walkable = new bool[numberOfRows, numberOfColumns];
            m_height = new float[numberOfRows, numberOfColumns];
            m_weight = new byte[numberOfRows, numberOfColumns];

            r.BaseStream.Seek(mergedOffset, SeekOrigin.Begin);
            for (int j = 0; j < numberOfRows; ++j)
                for (int i = 0; i < numberOfColumns; ++i)
                    m_walkable[j, i] = r.ReadByte() != 0;

            r.BaseStream.Seek(heightOffset, SeekOrigin.Begin);
            for (int j = 0; j < numberOfRows; ++j)
                for (int i = 0; i < numberOfColumns; ++i)
                    m_height[j, i] = r.ReadSingle();

            r.BaseStream.Seek(weightOffset, SeekOrigin.Begin);
            for (int j = 0; j < numberOfRows; ++j)
                for (int i = 0; i < numberOfColumns; ++i)
                    m_weight[j, i] = r.ReadByte();
            return true;
        }

        public override bool IsBlock_unsafe(int column, int row)
        {
            return !m_walkable[row, column];
        }

        /// <summary>The ray casts over the grid (Raycast2d) read the cells this grid loaded; outside it is blocked.</summary>
        protected override bool _IsBlock(int column, int row)
        {
            if (column < 0 || column >= numberOfColumns || row < 0 || row >= numberOfRows)
                return true;
            return !m_walkable[row, column];
        }

        public override float GetHeight_unsafe(int column, int row)
        {
            return m_height[row, column];
        }

        public override byte GetWeightData_unsafe(int column, int row)
        {
            return m_weight[row, column];
        }
    }
}
