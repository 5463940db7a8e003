/*
 * Holds a rectangular walkability grid for one level, along with per-cell height, baked-block,
 * user-flag and weight layers, and moves it between a PathBlockComponent, a binary file and
 * memory. Save writes the tag, version and grid header. SavePathGridData then writes a placeholder
 * offset table, the five per-cell sections and an end marker, and both methods seek back to patch
 * offsets and sizes once they are known. Load reads the header and offset table, seeks to each
 * section and unpacks the merged and baked layers into 32-cells-per-int bitmasks, where bit 1
 * means open and 0 means blocked. Point queries map a position to a cell by subtracting position
 * and scaling by the inverse of cellSize; flood fill, range scans and raycasts build on _IsBlock,
 * which treats cells outside the grid as blocked.
 */
using Common;
using Network.Messages;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 记录了网格是否阻挡.
/// 重要设计:
/// 每一行有32列代表阻挡与否的1和0值.
/// 即一个int描述足够了,而不需要浪费4字节空间描述.
/// 
/// 判断第row行,第col列是否阻挡就需要检查一个int值的二进制bit是否为零(mergedData[row, col >> 5] & (1 << (col & 31))).
/// </summary>
public class PathGridData
{
    /// <summary>
    /// Overwritten by Load with the version read from the file; Save writes the static Version
    /// instead, so this field never affects what is written.
    /// </summary>
    public int version = Version;
    /// <summary>
    /// Four-byte magic written first by Save and compared byte by byte by IsTag during Load.
    /// </summary>
    public static byte[] TAG = { (byte)'P', (byte)'A', (byte)'T', (byte)'H' };  // csharp 1 byte : ascii
    /// <summary>
    /// Load returns false for any file whose version differs from this value.
    /// </summary>
    public static int Version = 1;

    public string levelName = string.Empty;

    /// <summary>
    /// Set by SavePathGridData to the stream position just after the offset table, where the first
    /// section begins, and written into the header by Save. Load reads it back but locates sections
    /// by their own offsets.
    /// </summary>
    public int headerSize;
    /// <summary>
    /// Stream position just after the trailing end marker, set by SavePathGridData and patched into
    /// the header by Save.
    /// </summary>
    public int fileSize;

    public int weightRadius;
    /// <summary>
    /// Column and row counts bound every index check; per-cell arrays are indexed [row, column] and
    /// must be sized from these values before any _unsafe accessor is used.
    /// </summary>
    public int numberOfColumns;
    public int numberOfRows;
    /// <summary>
    /// cellSize and _recipCellSize must change together; SetCellSize and the end of Load keep them
    /// in step, while assigning cellSize directly leaves the reciprocal stale for the
    /// position-based queries.
    /// </summary>
    public float cellSize = 1f;
    protected float _recipCellSize = 1f;
    public float recipCellSize { get { return _recipCellSize; } }
    public Vector3 position = Vector3.zero;
    /// <summary>
    /// The default spans the whole float range; GetHeight returns the lower bound x when the
    /// position is outside the grid.
    /// </summary>
    public Vector2 heightRangeLimit = new Vector2(float.MinValue, float.MaxValue);

    /// <summary>
    /// 阻挡行列格子的二进制描述(1=非阻挡,0=阻挡).没每一行每32列的格子内容被编码到了一个int中.
    /// 可以通过mergedData[row,column>>5]获取需要访问的int,(mergedData[row,column>>5]&(1<<(column&31)))的二进位判断该格子阻挡与否
    /// </summary>
    private int[,] mergedData;
    /// <summary>
    /// 烘焙后的阻挡行列格子的二进制描述(1=非阻挡,0=阻挡).没每一行每32列的格子内容被编码到了一个int中.
    /// 可以通过bakedData[row,column>>5]获取需要访问的int,(bakedData[row,column>>5]&(1<<(column&31)))的二进位判断该格子阻挡与否
    /// </summary>
    private int[,] bakedData;
    /// <summary>
    /// 每个格子的高度
    /// </summary>
    private float[,] heightMap;
    /// <summary>
    /// 玩家自定义数据
    /// </summary>
    private Flag[,] userData;
    /// <summary>
    /// per cell weight data
    /// </summary>
    private byte[,] mergeWeightData;

    /// <summary>
    /// Written and read as one byte per cell in the user section, so values must fit in a byte.
    /// </summary>
    public enum Flag : byte
    {
        None = 0,
        AddBlock = 1,
        RemoveBlock,
    }

    #region public
    /// <summary>
    /// Caches the reciprocal so position queries multiply instead of divide: for size 0.5 the
    /// reciprocal is 2, so a world offset of 3.2 maps to column 6. A size of zero makes the
    /// reciprocal infinite.
    /// </summary>
    public void SetCellSize(float size)
    {
        cellSize = size;
        _recipCellSize = 1f / cellSize;
    }

    /// <summary>
    /// Writes the offset table and then the section data. The table is first filled with -1 offsets
    /// and zero sizes so its layout is fixed; after the sections are appended, the writer seeks
    /// back and overwrites the table, so the stream must support seeking. When pb.m_mergedPathGrid
    /// is null no sections are written and the placeholders stay, which Load reads as absent
    /// sections.
    /// </summary>
    public virtual void SavePathGridData(BinaryWriter w, PathBlockComponent pb)
    {
        // Remembers where the offset table starts so it can be rewritten once the section
        // positions are known.
        long _headerSizeOffset = w.Seek(0, SeekOrigin.Current);

        int _mergedDataOffset = -1;
        int _heightMapOffset = -1;
        int _bakedDataOffset = -1;
        int _userDataOffset = -1;
        int _mergeWeightDataOffset = -1;
        int _mergedDataSize = 0;
        int _heightMapSize = 0;
        int _bakedDataSize = 0;
        int _userDataSize = 0;
        int _mergeWeightDataSize = 0;

        // Ten placeholder ints, five offsets then five sizes, in the same order Load reads them.
        MessageSerializer.Write_Int32(w, _mergedDataOffset);
        MessageSerializer.Write_Int32(w, _heightMapOffset);
        MessageSerializer.Write_Int32(w, _bakedDataOffset);
        MessageSerializer.Write_Int32(w, _userDataOffset);
        MessageSerializer.Write_Int32(w, _mergeWeightDataOffset);
        MessageSerializer.Write_Int32(w, _mergedDataSize);
        MessageSerializer.Write_Int32(w, _heightMapSize);
        MessageSerializer.Write_Int32(w, _bakedDataSize);
        MessageSerializer.Write_Int32(w, _userDataSize);
        MessageSerializer.Write_Int32(w, _mergeWeightDataSize);

        // An absolute position, so the value also counts the tag, version and grid header that
        // Save wrote earlier.
        headerSize = (int)w.Seek(0, SeekOrigin.Current);

        if (pb.m_mergedPathGrid != null)
        {
            // merge output
            pb.MergeOutput();
            // Both calls run before any section is read from pb, so the bytes written reflect pb's
            // state after them.
            pb.UpdateWeightPathGridData();

            // Each layer is stored row-major with rows outer. A 10 by 40 grid gives 400-byte
            // merged, baked, user and weight sections and a 1600-byte height section.
            int rowMaskColumnNum = numberOfRows * numberOfColumns;
            _mergedDataOffset = (int)w.Seek(0, SeekOrigin.Current);
            _mergedDataSize = rowMaskColumnNum;
            for (int j = 0; j < numberOfRows; ++j)
            {
                for (int i = 0; i < numberOfColumns; ++i)
                {
                    // One full byte per cell in the file, 1 for true and 0 for false; Load packs
                    // these back into 32 cells per int.
                    w.Write(pb.m_mergedPathGrid[j, i] ? (byte)1 : (byte)0);
                }
            }

            _heightMapOffset = (int)w.Seek(0, SeekOrigin.Current);
            _heightMapSize = numberOfRows * numberOfColumns * 4;
            for (int j = 0; j < numberOfRows; ++j)
            {
                for (int i = 0; i < numberOfColumns; ++i)
                {
                    // BinaryWriter writes each float as four little-endian bytes, which Load
                    // copies back byte by byte.
                    w.Write(pb.m_heightMap[j, i]);
                }
            }

            _bakedDataOffset = (int)w.Seek(0, SeekOrigin.Current);
            _bakedDataSize = rowMaskColumnNum;
            for (int j = 0; j < numberOfRows; ++j)
            {
                for (int i = 0; i < numberOfColumns; ++i)
                {
                    w.Write(pb.m_bakePathGridOutput[j, i] ? (byte)1 : (byte)0);
                }
            }

            _userDataOffset = (int)w.Seek(0, SeekOrigin.Current);
            rowMaskColumnNum = numberOfRows * numberOfColumns;
            _userDataSize = rowMaskColumnNum;
            for (int j = 0; j < numberOfRows; ++j)
            {
                for (int i = 0; i < numberOfColumns; ++i)
                {
                    // Flag is byte-backed, so the cast keeps the value and the section stays at
                    // one byte per cell.
                    byte t = (byte)pb.m_userPathGridOutput[j, i];
                    w.Write(t);
                }
            }


            _mergeWeightDataOffset = (int)w.Seek(0, SeekOrigin.Current);
            rowMaskColumnNum = numberOfRows * numberOfColumns;
            _mergeWeightDataSize = rowMaskColumnNum;
            for (int j = 0; j < numberOfRows; ++j)
            {
                for (int i = 0; i < numberOfColumns; ++i)
                {
                    byte wei = pb.m_mergedWeightPathGrid[j, i];
                    w.Write(wei);
                }
            }
        }

        // The end marker follows the last section; fileSize is taken after it, so it includes the
        // marker.
        MessageSerializer.Write_StringFixSize(w, "EOF", 4);
        fileSize = (int)w.Seek(0, SeekOrigin.Current);

        // Patches the table with the real offsets and sizes. The writer is not moved back to the
        // end afterwards, so it is left just after the table.
        w.Seek((int)_headerSizeOffset, SeekOrigin.Begin);
        MessageSerializer.Write_Int32(w, _mergedDataOffset);
        MessageSerializer.Write_Int32(w, _heightMapOffset);
        MessageSerializer.Write_Int32(w, _bakedDataOffset);
        MessageSerializer.Write_Int32(w, _userDataOffset);
        MessageSerializer.Write_Int32(w, _mergeWeightDataOffset);
        MessageSerializer.Write_Int32(w, _mergedDataSize);
        MessageSerializer.Write_Int32(w, _heightMapSize);
        MessageSerializer.Write_Int32(w, _bakedDataSize);
        MessageSerializer.Write_Int32(w, _userDataSize);
        MessageSerializer.Write_Int32(w, _mergeWeightDataSize);
    }

    /// <summary>
    /// Writes the complete file: tag, version, two size slots, the fixed-width grid header, then
    /// the offset table and sections via SavePathGridData. Header fields are written in exactly the
    /// order Load reads them, so reordering either side breaks reading.
    /// </summary>
    public void Save(BinaryWriter w, PathBlockComponent pb)
    {
        MessageSerializer.Write_BytesFixSize(w, TAG, 4);
        MessageSerializer.Write_Int32(w, Version);

        // headerSize and fileSize are unknown until SavePathGridData runs, so this slot is
        // remembered and rewritten at the end; the first write uses whatever values the fields
        // held before.
        long d_offset = w.Seek(0, SeekOrigin.Current);
        MessageSerializer.Write_Int32(w, headerSize);
        MessageSerializer.Write_Int32(w, fileSize);

        MessageSerializer.Write_StringFixSize(w, levelName, 60);
        MessageSerializer.Write_Int32(w, weightRadius);
        MessageSerializer.Write_Int32(w, numberOfColumns);
        MessageSerializer.Write_Int32(w, numberOfRows);
        MessageSerializer.Write_Single(w, cellSize);
        MessageSerializer.Write_Vector3(w, position);
        MessageSerializer.Write_Vector2(w, heightRangeLimit);

        // Must directly follow the header, because Load reads the offset table immediately after
        // heightRangeLimit.
        SavePathGridData(w, pb);

        // Leaves the writer just after the patched fileSize, inside the header, not at the end of
        // the file.
        w.Seek((int)d_offset, SeekOrigin.Begin);
        MessageSerializer.Write_Int32(w, headerSize);
        MessageSerializer.Write_Int32(w, fileSize);
    }

    /// <summary>
    /// 判断某个格子是否阻挡,不作越界检查,（列数0-numberOfColumns，行数为0-numberOfRows）
    /// </summary>
    /// <param name="column">列数</param>
    /// <param name="row">行数</param>
    /// <returns></returns>
    public virtual bool IsBlock_unsafe(int column, int row)
    {
        //判断（column，row）的格子是否阻挡,mergedData的意义：每一行的格子占一个二进制位（1代表不阻挡，0代表阻挡）
        int t = (int)column >> 5;
        // Column 37 selects word 37 >> 5 = 1 and bit 37 & 31 = 5, so the test reads mask 32 of
        // mergedData[row, 1]; a clear bit means blocked. Requires mergedData built by Load.
        int c = column & 0x1f;
        return (mergedData[row, t] & (1 << c)) == 0;
    }

    /// <summary>
    /// Same bit test as IsBlock_unsafe, applied to the baked layer, without bounds checks.
    /// </summary>
    public bool IsBakedBlock_unsafe(int column, int row)
    {
        // With no baked layer every cell reports not blocked.
        if (bakedData == null)
            return false;
        int t = (int)column >> 5;
        int c = column & 0x1f;
        return (bakedData[row, t] & (1 << c)) == 0;
    }

    /// <summary>
    /// No bounds check; heightMap is indexed [row, column], the reverse of the parameter order.
    /// </summary>
    public virtual float GetHeight_unsafe(int column, int row)
    {
        return heightMap[row, column];
    }
    public Flag GetUserData_unsafe(int column, int row)
    {
        if (userData != null)
            return userData[row, column];
        return Flag.None;
    }

    /// <summary>
    /// 获取(column,row)格子的权值，不作越界检查
    /// </summary>
    /// <param name="column"></param>
    /// <param name="row"></param>
    /// <returns></returns>
    public virtual byte GetWeightData_unsafe(int column, int row)
    {
        // No bounds or null check; mergeWeightData is only set by Load when the file has a weight
        // section.
        return mergeWeightData[row, column];
    }

    /// <summary>
    /// Maps pos.x and pos.z to a cell and returns its stored height, or heightRangeLimit.x when the
    /// cell falls outside the grid.
    /// </summary>
    public float GetHeight(ref Vector3 pos)
    {
        if (position.y < heightRangeLimit.x || position.y > heightRangeLimit.y)
            return heightRangeLimit.x;
        var recip = 1f / cellSize;
        // The cast truncates toward zero, so with cellSize 1 an x offset of -0.5 gives column 0
        // and counts as inside the grid.
        var column = (int)((pos.x - position.x) * recip);
        var row = (int)((pos.z - position.z) * recip);
        if (column < 0 || column >= numberOfColumns)
        {
            return heightRangeLimit.x;
        }
        if (row < 0 || row >= numberOfRows)
        {
            return heightRangeLimit.x;
        }
        return GetHeight_unsafe(column, row);
    }

    /// <summary>
    /// 判断pos所在格子是否阻挡，带检查，范围从（0，0）到
    /// （numberOfColumns-1，numberOfRows-1）,其他情况返回不阻挡
    /// </summary>
    /// <param name="pos">世界坐标</param>
    /// <returns></returns>
    public bool IsBlock(Vector3 pos)
    {
        if (position.y < heightRangeLimit.x || position.y > heightRangeLimit.y)
            return false;
        // Uses the cached reciprocal; cells outside the grid report not blocked, the opposite of
        // _IsBlock.
        var column = (int)((pos.x - position.x) * _recipCellSize);
        if (column < 0 || column >= numberOfColumns)
        {
            return false;
        }
        var row = (int)((pos.z - position.z) * _recipCellSize);
        if (row < 0 || row >= numberOfRows)
        {
            return false;
        }

        return IsBlock_unsafe(column, row);
    }

    /// <summary>
    /// 判断(column,row)格子是否越界
    /// </summary>
    /// <param name="column"></param>
    /// <param name="row"></param>
    /// <returns>如果没越界则返回true，否则返回false</returns>
    public bool IsValid(int column, int row)
    {
        // A pure index range check; valid cells run from 0 to numberOfColumns - 1 and from 0 to
        // numberOfRows - 1.
        if (column < 0 || column >= numberOfColumns)
        {
            return false;
        }
        if (row < 0 || row >= numberOfRows)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 判断(column,row)格子是否越界
    /// </summary>
    /// <param name="pos"></param>
    /// <returns>如果没越界则返回true，否则返回false</returns>
    public bool IsValid(Vector2 pos)
    {
        // For 2D positions, the vector's y component is measured against the grid's world z, as in
        // the other Vector2 overloads.
        var column = (int)((pos.x - position.x) * _recipCellSize);
        if (column < 0 || column >= numberOfColumns)
        {
            return false;
        }
        var row = (int)((pos.y - position.z) * _recipCellSize);
        if (row < 0 || row >= numberOfRows)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// 获取位于pos处的格子编码,返回-1代表在范围外
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public int GetCellID(ref Vector3 pos)
    {
        // Returns -1 for positions outside the grid; otherwise returns the packed id built at the
        // return.
        var column = (int)((pos.x - position.x) * _recipCellSize);
        if (column < 0 || column >= numberOfColumns)
        {
            return -1;
        }
        var row = (int)((pos.z - position.z) * _recipCellSize);
        if (row < 0 || row >= numberOfRows)
        {
            return -1;
        }

        // The row goes in the upper 16 bits and the column in the lower 16, so row 3, column 5
        // gives 3 * 65536 + 5 = 196613. GetCellCoord and GetCellPosition2d recover the column only
        // while it fits in 16 bits.
        return row << 16 | column;
    }

    public int GetCellID(ref Vector2 pos)
    {
        var column = (int)((pos.x - position.x) * _recipCellSize);
        if (column < 0 || column >= numberOfColumns)
        {
            return -1;
        }
        var row = (int)((pos.y - position.z) * _recipCellSize);
        if (row < 0 || row >= numberOfRows)
        {
            return -1;
        }

        return row << 16 | column;
    }

    public int GetCellID(float x, float y)
    {
        var column = (int)((x - position.x) * _recipCellSize);
        if (column < 0 || column >= numberOfColumns)
        {
            return -1;
        }
        var row = (int)((y - position.z) * _recipCellSize);
        if (row < 0 || row >= numberOfRows)
        {
            return -1;
        }

        return row << 16 | column;
    }

    /// <summary>
    /// Packs without any bounds check, so out-of-grid coordinates produce an id instead of -1.
    /// </summary>
    public int GetCellID(int column, int row)
    {
        return row << 16 | column;
    }

    public Vector2 GetCellPosition2d(int column, int row)
    {
        // The result is the cell's lower corner measured from the grid origin; position is not
        // added.
        return new Vector2(column * cellSize, row * cellSize);
    }
    public Vector2 GetCellPosition2d(int id)
    {
        // Decodes a packed id: id 196613 with cellSize 0.5 gives (5 * 0.5, 3 * 0.5) = (2.5, 1.5).
        return new Vector2((id & 0xFFFF) * cellSize, (id >> 16) * cellSize);
    }
    public bool GetCellCoord(int id, out int column, out int row)
    {
        // -1 is the out-of-grid result of GetCellID; any other id is decoded without checking it
        // against the grid size.
        if (id == -1)
        {
            column = -1;
            row = -1;
            return false;
        }

        row = (int)(id >> 16);
        column = (int)(id & 0xFFFF);
        return true;
    }

    /// <summary>
    /// The Vector2 form of IsBlock: y is world z, cells outside the grid count as not blocked, and
    /// no height limit is checked.
    /// </summary>
    public bool IsBlock(Vector2 pos)
    {
        var column = (int)((pos.x - position.x) * _recipCellSize);
        if (column < 0 || column >= numberOfColumns)
        {
            return false;
        }
        var row = (int)((pos.y - position.z) * _recipCellSize);
        if (row < 0 || row >= numberOfRows)
        {
            return false;
        }
        return IsBlock_unsafe(column, row);
    }

    /// <summary>
    /// Returns false when the centre cell is outside the grid; otherwise scans a square of cells
    /// around it for any open cell.
    /// </summary>
    public bool HasPathInRange(Vector3 pos, float radius = 1f)
    {
        if (position.y < heightRangeLimit.x || position.y > heightRangeLimit.y)
            return false;
        var column = (int)((pos.x - position.x) * _recipCellSize);
        if (column < 0 || column >= numberOfColumns)
        {
            return false;
        }
        var row = (int)((pos.z - position.z) * _recipCellSize);
        if (row < 0 || row >= numberOfRows)
        {
            return false;
        }
        // The radius converts to whole cells by truncation: radius 1 with cellSize 0.5 gives r =
        // 2, a 5 by 5 square, while cellSize 2 gives r = 0, so only the centre cell is tested.
        var r = (int)(radius * _recipCellSize);
        return _HasPathInRange(column, row, r);
    }

    public bool HasPathInRange(Vector2 pos, float radius = 1f)
    {
        var column = (int)((pos.x - position.x) * _recipCellSize);
        if (column < 0 || column >= numberOfColumns)
        {
            return false;
        }
        var row = (int)((pos.y - position.z) * _recipCellSize);
        if (row < 0 || row >= numberOfRows)
        {
            return false;
        }
        var r = (int)(radius * _recipCellSize);
        return _HasPathInRange(column, row, r);
    }

    /// <summary>
    /// Returns a new array in which true means blocked; with transpose it is indexed [column, row],
    /// otherwise [row, column].
    /// </summary>
    public bool[,] GetSolidity(bool transpose)
    {
        bool[,] r;
        if (transpose == true)  // reverse order: leading dimention goes last
        {
            r = new bool[numberOfColumns, numberOfRows];
            for (int row = 0; row < numberOfRows; ++row)
            {
                for (int column = 0; column < numberOfColumns; ++column)
                {
                    r[column, row] = IsBlock_unsafe(column, row);
                }
            }
            return r;
        }
        else
        {
            r = new bool[numberOfRows, numberOfColumns];
            for (int row = 0; row < numberOfRows; ++row)
            {
                for (int column = 0; column < numberOfColumns; ++column)
                {
                    r[row, column] = IsBlock_unsafe(column, row);
                }
            }
            return r;
        }
    }

    /// <summary>
    /// 获取weight grid map
    /// </summary>
    /// <param name="transpose"></param>
    /// <returns></returns>
    public byte[,] GetWeight(bool transpose)
    {
        byte[,] r;
        if (transpose == true)  // reverse order: leading dimention goes last
        {
            // The transposed layout is indexed [column, row]; values come straight from
            // mergeWeightData, which must have been loaded.
            r = new byte[numberOfColumns, numberOfRows];
            for (int row = 0; row < numberOfRows; ++row)
            {
                for (int column = 0; column < numberOfColumns; ++column)
                {
                    r[column, row] = GetWeightData_unsafe(column, row);
                }
            }
            return r;
        }
        else
        {
            r = new byte[numberOfRows, numberOfColumns];
            for (int row = 0; row < numberOfRows; ++row)
            {
                for (int column = 0; column < numberOfColumns; ++column)
                {
                    r[row, column] = GetWeightData_unsafe(column, row);
                }
            }
            return r;
        }
    }

    /// <summary>
    /// 判断(column,row)格子是否阻挡，带检查，范围从（0，0）到
    /// （numberOfColumns-1，numberOfRows-1）,其他情况返回阻挡
    /// </summary>
    /// <param name="column">格子列数</param>
    /// <param name="row"></param>
    /// <returns></returns>
    protected virtual bool _IsBlock(int column, int row)
    {
        // A bounds-checked bit test where any cell outside the grid counts as blocked, so range
        // scans and raycasts treat the grid edge as a wall.
        if (column < 0 || column >= numberOfColumns)
        {
            return true;
        }
        if (row < 0 || row >= numberOfRows)
        {
            return true;
        }

        int t = column >> 5;
        int c = column & 0x1f;
        return (mergedData[row, t] & (1 << c)) == 0;
    }

    /// <summary>
    /// Clears the cell's bit to block it or sets it to open it; out-of-grid coordinates return
    /// false and change nothing. Only mergedData changes, and Save writes from pb, so this edit is
    /// never saved.
    /// </summary>
    public virtual bool SetBlock(int column, int row, bool block = true)
    {
        if (column < 0 || column >= numberOfColumns)
        {
            return false;
        }
        if (row < 0 || row >= numberOfRows)
        {
            return false;
        }

        // Same word and bit split as IsBlock_unsafe: column 37 maps to word 1, bit 5.
        int t = column >> 5;
        int c = column & 0x1f;

        if (block)
            mergedData[row, t] &= ~(1 << c);
        else
            mergedData[row, t] |= (1 << c);
        return true;
    }

    /// <summary>
    /// 判断(col,row)位置是否是死区，如果和格子上相邻的其他格子组成的集合不足最小区域，那么这个格子就是死区
    /// 这个问题可以建模为一个简单的深度搜索问题
    /// </summary>
    /// <param name="col"></param>
    /// <param name="row"></param>
    /// <param name="minArea">搜索的最大区域</param>
    /// <param name="skipRoot">是否需要跳过根节点，因为根节点有可能是阻挡格子，如果你只关心非阻挡格子则传入false</param>
    /// <returns></returns>
    public bool IsInDeadZone(int col, int row, int minArea, bool skipRoot)
    {
        // With skipRoot false, a blocked start cell returns true at once; with skipRoot true the
        // start cell's own state is ignored, but every neighbour added later must be open.
        if (!skipRoot && _IsBlock(col, row))
            return true;  // 如果自己就是阻挡，则为死区

        // Needed when skipRoot is true, since the start cell is otherwise pushed without a bounds
        // check.
        if (!IsValid(col, row))
            return true;  // 如果越界，则为死区

        // Starts at 1 and grows by one per cell popped, so the root alone brings it to 2; the loop
        // stops as soon as area reaches minArea, which bounds the work for large regions.
        int area = 1;
        //采用深度优先遍历
        //用openTable保存遍历的子节点，这些子节点还没有被遍历
        //用closedTable保存子节点，这些子节点已经被遍历过了。
        List<Point> openTable = IsInDeadZone_openTable;
        // Both lists are static and shared by every instance; the finally block clears them so the
        // next call starts empty even if an exception escapes.
        List<Point> closedTable = IsInDeadZone_closedTable;
        try
        {
            openTable.Add(new Point(col, row));
            // Example with minArea 3 on an isolated open cell: the root is popped (area 2), it has
            // no open neighbours, the open list empties, and 2 < 3 returns true.
            while (openTable.Count > 0 && area < minArea)
            {
                ++area;
                // Taking from the end makes the list a stack, giving depth-first order.
                int ii = openTable.Count - 1;
                Point t = openTable[ii];
                openTable.RemoveAt(ii);
                closedTable.Add(t);
                Point p;
                p = new Point(t.x + 1, t.y);
                // Neighbours are the four edge-adjacent cells, so diagonals never join a region.
                // closedTable.Contains is a linear search, so each step costs time proportional to
                // the cells already visited.
                if (IsValid(p.x, p.y) && !IsBlock_unsafe(p.x, p.y) && !closedTable.Contains(p))
                {
                    openTable.Add(p);
                }
                p = new Point(t.x - 1, t.y);
                if (IsValid(p.x, p.y) && !IsBlock_unsafe(p.x, p.y) && !closedTable.Contains(p))
                {
                    openTable.Add(p);
                }
                p = new Point(t.x, t.y + 1);
                if (IsValid(p.x, p.y) && !IsBlock_unsafe(p.x, p.y) && !closedTable.Contains(p))
                {
                    openTable.Add(p);
                }
                p = new Point(t.x, t.y - 1);
                if (IsValid(p.x, p.y) && !IsBlock_unsafe(p.x, p.y) && !closedTable.Contains(p))
                {
                    openTable.Add(p);
                }
            }
        }
        finally
        {
            openTable.Clear();
            closedTable.Clear();
        }

        // True means the search ran out of reachable open cells before area reached minArea.
        if (area < minArea)
        {
            return true;
        }
        return false;
    }

    #endregion
    #region floodfill util
    private static List<Point> IsInDeadZone_openTable = new List<Point>();
    private static List<Point> IsInDeadZone_closedTable = new List<Point>();

    /// <summary>
    /// 判断（column,row）格子的半径范围内是否存在不阻挡的格子
    /// </summary>
    /// <param name="column"></param>
    /// <param name="row"></param>
    /// <param name="radius">传入格子数值，而不是绝对距离</param>
    /// <returns></returns>
    private bool _HasPathInRange(int column, int row, int radius)
    {
        // Scans the square from row - radius to row + radius and column - radius to column +
        // radius, stopping at the first open cell; cells beyond the grid count as blocked through
        // _IsBlock, so a square that extends past the edge needs no clamping.
        int sRow = row - radius;
        int sColumn = column - radius;
        int eRow = row + radius;
        int eColumn = column + radius;
        for (int r = sRow; r <= eRow; ++r)
        {
            for (int c = sColumn; c <= eColumn; ++c)
            {
                if (!_IsBlock(c, r))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 判断（column,row）格子的半径范围内是否存在阻挡的格子
    /// </summary>
    /// <param name="column"></param>
    /// <param name="row"></param>
    /// <param name="radius">传入格子数值，而不是绝对距离</param>
    /// <returns></returns>
    private bool _HasBlockInRange(int column, int row, int radius)
    {
        // Mirror of _HasPathInRange that stops at the first blocked cell; because out-of-grid
        // cells count as blocked, any square reaching past the grid edge returns true.
        int sRow = row - radius;
        int sColumn = column - radius;
        int eRow = row + radius;
        int eColumn = column + radius;
        for (int r = sRow; r <= eRow; ++r)
        {
            for (int c = sColumn; c <= eColumn; ++c)
            {
                if (_IsBlock(c, r))
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    #region raycast

    /// <summary>
    /// Cell coordinate used by the flood fill; List.Contains compares Points by their x and y
    /// fields through default struct equality.
    /// </summary>
    public struct Point
    {
        public int x;
        public int y;
        public Point(int _x, int _y)
        {
            x = _x;
            y = _y;
        }
    }

    /// <summary>
    /// Upper bound on loop iterations in both raycasts; a ray that needs more steps returns false
    /// with hit at zero, even if a block lies further along.
    /// </summary>
    private const int MaxRaycastCellNum = 300;

    /// <summary>
    /// Walks the cells crossed by the segment in order and returns the entry point of the first
    /// blocked cell, scaled back to world units. Coordinates are only multiplied by the reciprocal
    /// cell size, with position not subtracted, so cell indices come straight from start and end.
    /// The start cell is never tested, and a segment that begins and ends in one cell returns
    /// false.
    /// </summary>
    public bool Raycast2d(Vector2 start, Vector2 end, out Vector2 hit)
    {
        var s = new Vector2(start.x * _recipCellSize, start.y * _recipCellSize);
        var e = new Vector2(end.x * _recipCellSize, end.y * _recipCellSize);
        hit = Vector2.zero;
        if ((int)s.x == (int)e.x && (int)s.y == (int)e.y)
        {
            return false;
        }
        // The direction of travel on each axis; a zero component counts as -1, but that axis never
        // steps because its start and end cells match.
        int differX = e.x > s.x ? 1 : -1;
        int differY = e.y > s.y ? 1 : -1;
        Vector2 eS = new Vector2(e.x - s.x, e.y - s.y);
        float hitRatioLeft2Right = eS.x / eS.y;
        float hitRatioRight2Left = eS.y / eS.x;
        float stepX = e.x - s.x;
        float stepY = e.y - s.y;
        stepY = stepY < 0 ? -stepY : stepY;
        stepX = stepX < 0 ? -stepX : stepX;
        int ix = (int)s.x;
        int iy = (int)s.y;
        // comX and comY say how far along the segment the next x and y cell boundaries lie, both
        // scaled by stepX * stepY to avoid division. Example: s = (0.5, 0.5), e = (2.5, 1.5) gives
        // stepX 2, stepY 1, comX 0.5 and comY 1.0, and the walk visits (1,0), (1,1), (2,1), then
        // stops at the end cell.
        float comX = stepY * (differX > 0 ? (1.0f - (s.x % 1.0f)) : (s.x % 1.0f));
        float comY = stepX * (differY > 0 ? (1.0f - (s.y % 1.0f)) : (s.y % 1.0f));
        int ex = (int)e.x;
        int ey = (int)e.y;
        Vector2 hp;
        int reqTimes = 0;
        bool yetX = ix == ex ? false : true;
        bool yetY = iy == ey ? false : true;
        // Loops until both axes have reached the end cell's index.
        while (yetX || yetY)
        {
            reqTimes += 1;
            if (reqTimes > MaxRaycastCellNum)
            {
                break;
            }
            // The smaller value is the nearer boundary; ties go to the y branch.
            if (comX < comY)
            {
                if (yetX)
                {
                    comX += stepY;
                    ix += differX;
                    if (this._IsBlock(ix, iy))
                    {
                        // The entry boundary of the new cell is its left edge ix when moving right
                        // and its right edge ix + 1 when moving left; y then follows from the line
                        // through s.
                        hp.x = ix;
                        if (differX < 0)
                            hp.x += 1;
                        // hitRatioRight2Left is dy/dx in cell units; the point is scaled by
                        // cellSize back to world units before it is returned.
                        hp.y = s.y + hitRatioRight2Left * (hp.x - s.x);
                        hp.x *= cellSize;
                        hp.y *= cellSize;
                        hit = hp;
                        return true;
                    }
                }
                else
                {
                    if (yetY == false)
                        break;
                    else
                    {
                        // x has already reached the end column but its boundary is still nearer,
                        // so comX is pushed forward in whole stepY increments until it is no less
                        // than comY, letting the next iteration take the y branch.
                        comX = comX + ((float)Mathf.Ceil((comY - comX) / stepY) * stepY);
                    }
                }
                //在水平方向判断障碍。
            }
            else
            {
                if (yetY)
                {
                    comY += stepX;
                    iy += differY;
                    if (this._IsBlock(ix, iy))
                    {
                        hp.y = iy;
                        if (differY < 0)
                            hp.y += 1;
                        hp.x = s.x + hitRatioLeft2Right * (hp.y - s.y);
                        hp.x *= cellSize;
                        hp.y *= cellSize;
                        hit = hp;
                        return true;
                    }
                }
                else
                {
                    if (yetX == false)
                        break;
                    else
                    {
                        // The matching catch-up for y. Because ties go to the y branch, comY must
                        // end strictly greater than comX for the x branch to run next, hence the
                        // extra stepX when they come out equal.
                        comY = comY + ((float)Mathf.Ceil((comX - comY) / stepX) * stepX);
                        if (comY <= comX)
                        {
                            comY += stepX;
                        }
                    }
                }
            }

            yetX = ix == ex ? false : true;
            yetY = iy == ey ? false : true;
        }
        return false;
    }

    /// <summary>
    /// start->end的射线，由func判断经过的格子是否碰撞
    /// </summary>
    /// <param name="start">射线起点</param>
    /// <param name="end"></param>
    /// <param name="hit">碰撞点</param>
    /// <param name="func">参数为(列,行,是否阻挡)，返回true表示碰撞</param>
    /// <returns></returns>
    public bool RaycastEx2d(Vector2 start, Vector2 end, out Vector2 hit, Func<int, int, bool, bool> func)
    {
        // Same traversal as Raycast2d, except that each entered cell goes to func with its column,
        // row and _IsBlock result, and the first cell for which func returns true ends the walk;
        // out-of-grid cells arrive with blocked set to true.
        var s = new Vector2(start.x * _recipCellSize, start.y * _recipCellSize);
        var e = new Vector2(end.x * _recipCellSize, end.y * _recipCellSize);
        hit = Vector2.zero;
        if ((int)s.x == (int)e.x && (int)s.y == (int)e.y)
        {
            return false;
        }
        int differX = e.x > s.x ? 1 : -1;
        int differY = e.y > s.y ? 1 : -1;
        Vector2 eS = new Vector2(e.x - s.x, e.y - s.y);
        float hitRatioLeft2Right = eS.x / eS.y;
        float hitRatioRight2Left = eS.y / eS.x;
        float stepX = e.x - s.x;
        float stepY = e.y - s.y;
        stepY = stepY < 0 ? -stepY : stepY;
        stepX = stepX < 0 ? -stepX : stepX;
        int ix = (int)s.x;
        int iy = (int)s.y;
        float comX = stepY * (differX > 0 ? (1.0f - (s.x % 1.0f)) : (s.x % 1.0f));
        float comY = stepX * (differY > 0 ? (1.0f - (s.y % 1.0f)) : (s.y % 1.0f));
        int ex = (int)e.x;
        int ey = (int)e.y;
        Vector2 hp;
        int reqTimes = 0;
        bool yetX = ix == ex ? false : true;
        bool yetY = iy == ey ? false : true;
        while (yetX || yetY)
        {
            reqTimes += 1;
            if (reqTimes > MaxRaycastCellNum)
            {
                break;
            }
            if (comX < comY)
            {
                if (yetX)
                {
                    comX += stepY;
                    ix += differX;
                    // func sees cells in traversal order, so it can stop the ray on open cells or
                    // let it pass over blocked ones.
                    if (func(ix, iy, this._IsBlock(ix, iy)) == true)
                    {
                        hp.x = ix;
                        if (differX < 0)
                            hp.x += 1;
                        hp.y = s.y + hitRatioRight2Left * (hp.x - s.x);
                        hp.x *= cellSize;
                        hp.y *= cellSize;
                        hit = hp;
                        return true;
                    }
                }
                else
                {
                    if (yetY == false)
                        break;
                    else
                    {
                        comX = comX + ((float)Mathf.Ceil((comY - comX) / stepY) * stepY);
                    }
                }
                //在水平方向判断障碍。
            }
            else
            {
                if (yetY)
                {
                    comY += stepX;
                    iy += differY;
                    // Same hit computation as the x branch, using dx/dy to place x on the
                    // horizontal boundary.
                    if (func(ix, iy, this._IsBlock(ix, iy)) == true)
                    {
                        hp.y = iy;
                        if (differY < 0)
                            hp.y += 1;
                        hp.x = s.x + hitRatioLeft2Right * (hp.y - s.y);
                        hp.x *= cellSize;
                        hp.y *= cellSize;
                        hit = hp;
                        return true;
                    }
                }
                else
                {
                    if (yetX == false)
                        break;
                    else
                    {
                        comY = comY + ((float)Mathf.Ceil((comX - comY) / stepX) * stepX);
                        if (comY <= comX)
                        {
                            comY += stepX;
                        }
                    }
                }
            }

            yetX = ix == ex ? false : true;
            yetY = iy == ey ? false : true;
        }

        return false;
    }
    #endregion

    #region i/o
    /// <summary>
    /// Null or wrong-length input is rejected before the byte comparison.
    /// </summary>
    private static bool IsTag(byte[] id)
    {
        if (id == null || id.Length != TAG.Length)
            return false;
        for (int i = 0; i < TAG.Length; ++i)
        {
            if (id[i] != TAG[i])
                return false;
        }
        return true;
    }

    /// <summary>
    /// Reads a file written by Save. A tag mismatch returns false before any field changes, and a
    /// version mismatch returns false after only version has changed. Header fields are then read
    /// in Save's order, and each section is found by seeking to its offset from the start of the
    /// stream. Those offsets are the writer's stream positions, so the reader's stream must hold
    /// the file at the same positions and support seeking.
    /// </summary>
    public virtual unsafe bool Load(BinaryReader r)
    {
        var id = MessageSerializer.Read_BytesFixSize(r, 4);
        if (IsTag(id) == false)
            return false;

        version = MessageSerializer.Read_Int32(r);
        if (version != Version)
            return false;

        headerSize = MessageSerializer.Read_Int32(r);
        fileSize = MessageSerializer.Read_Int32(r);

        levelName = MessageSerializer.Read_StringFixSize(r, 60);
        weightRadius = MessageSerializer.Read_Int32(r);
        numberOfColumns = MessageSerializer.Read_Int32(r);
        numberOfRows = MessageSerializer.Read_Int32(r);
        // cellSize is assigned directly here, so _recipCellSize is refreshed at the end of the
        // method.
        cellSize = MessageSerializer.Read_Single(r);
        position = MessageSerializer.Read_Vector3(r);
        heightRangeLimit = MessageSerializer.Read_Vector2(r);

        // The offset table sits right after the header, in the order SavePathGridData wrote it.
        var _mergedDataOffset = MessageSerializer.Read_Int32(r);
        var _heightMapOffset = MessageSerializer.Read_Int32(r);
        var _bakedDataOffset = MessageSerializer.Read_Int32(r);
        var _userDataOffset = MessageSerializer.Read_Int32(r);
        var _mergeWeightDataOffset = MessageSerializer.Read_Int32(r);
        var _mergedDataSize = MessageSerializer.Read_Int32(r);
        var _heightMapSize = MessageSerializer.Read_Int32(r);
        var _bakedDataSize = MessageSerializer.Read_Int32(r);
        var _userDataSize = MessageSerializer.Read_Int32(r);
        var _mergeWeightDataSize = MessageSerializer.Read_Int32(r);

        Action T_LoadMergedData = null;
        Action T_LoadHeightMap = null;
        Action T_LoadBakedData = null;
        Action T_LoadUserData = null;
        Action T_LoadMergeWeightData = null;

        // Section lengths come from the header's dimensions, not from the stored sizes; ReadBytes
        // may return fewer bytes if the stream ends early.
        int rowMaskColumnNum = numberOfRows * numberOfColumns;
        int heightMapSize = numberOfRows * numberOfColumns * 4;
        // Ints per row in the packed bitmasks: 40 columns give (40 + 32) / 32 = 2 words, and 32
        // columns also give 2, with only the first holding cells.
        int numOfMaskColumn = (numberOfColumns + 32) / 32;

        // Sections are located by the absolute offsets from the header rather than read in
        // sequence. When the file was written without grid data and the offsets are -1, the merged,
        // height and baked sections are left zero-filled.
        byte[] raw_mergedData = new byte[rowMaskColumnNum];
        // A zero merged bit means blocked, so a file written without grid data loads with every
        // cell blocked.
        if (_mergedDataOffset >= 0)
        {
            r.BaseStream.Seek(_mergedDataOffset, SeekOrigin.Begin);
            raw_mergedData = r.ReadBytes(rowMaskColumnNum);
        }

        byte[] raw_heightMap = new byte[heightMapSize];
        if (_heightMapOffset >= 0)
        {
            r.BaseStream.Seek(_heightMapOffset, SeekOrigin.Begin);
            raw_heightMap = r.ReadBytes(heightMapSize);
        }

        byte[] raw_bakedData = new byte[rowMaskColumnNum];
        if (_bakedDataOffset >= 0)
        {
            r.BaseStream.Seek(_bakedDataOffset, SeekOrigin.Begin);
            raw_bakedData = r.ReadBytes(rowMaskColumnNum);
        }

        // The user and weight sections are keyed on their stored sizes instead; when a section is
        // absent its decoder is never created, and the matching field keeps whatever it held
        // before this call.
        byte[] raw_userData = null;
        if (_userDataSize > 0)
        {
            r.BaseStream.Seek(_userDataOffset, SeekOrigin.Begin);
            raw_userData = r.ReadBytes(rowMaskColumnNum);
        }
        byte[] raw_mergeWeightData = null;
        if (_mergeWeightDataSize > 0)
        {
            r.BaseStream.Seek(_mergeWeightDataOffset, SeekOrigin.Begin);
            raw_mergeWeightData = r.ReadBytes(rowMaskColumnNum);
        }

        // Each decoder builds and assigns its own field from its own raw buffer, so the decoders
        // share no mutable state with one another.
        T_LoadMergedData = () =>
            {
                mergedData = new int[numberOfRows, numOfMaskColumn];
                int rawIndex = 0;
                for (int i = 0; i < numberOfRows; i++)
                {
                    for (int j = 0; j < numberOfColumns; j++)
                    {
                        // Each stored 0 or 1 is shifted into bit j & 31 of word j >> 5; the new
                        // array starts at zero, so the OR sets bits only for open cells.
                        mergedData[i, j >> 5] |= raw_mergedData[rawIndex++] << (j & 0x1F);
                    }
                }
            };

        T_LoadHeightMap = () =>
            {
                heightMap = new float[numberOfRows, numberOfColumns];
                int rawIndex = 0;
                for (int i = 0; i < numberOfRows; i++)
                {
                    for (int j = 0; j < numberOfColumns; j++)
                    {
                        // Copies the four stored bytes into the float's memory in file order; on a
                        // little-endian host this reproduces the value that BinaryWriter wrote.
                        fixed (float* p = &heightMap[i, j])
                        {
                            byte* pp = (byte*)p;
                            *pp = raw_heightMap[rawIndex + 0];
                            *(pp + 1) = raw_heightMap[rawIndex + 1];
                            *(pp + 2) = raw_heightMap[rawIndex + 2];
                            *(pp + 3) = raw_heightMap[rawIndex + 3];
                        }
                        rawIndex += 4;
                    }
                }
            };

        T_LoadBakedData = () =>
            {
                int rawIndex = 0;
                bakedData = new int[numberOfRows, numOfMaskColumn];
                for (int i = 0; i < numberOfRows; i++)
                {
                    for (int j = 0; j < numberOfColumns; j++)
                    {
                        bakedData[i, j >> 5] |= raw_bakedData[rawIndex++] << (j & 0x1F);
                    }
                }
            };

        if (raw_userData != null)
        {
            T_LoadUserData = () =>
            {
                userData = new Flag[numberOfRows, numberOfColumns];
                int rawIndex = 0;
                for (int i = 0; i < numberOfRows; i++)
                {
                    for (int j = 0; j < numberOfColumns; j++)
                    {
                        userData[i, j] = (Flag)raw_userData[rawIndex++];
                    }
                }
            };
        }

        if (raw_mergeWeightData != null)
        {
            T_LoadMergeWeightData = () =>
            {
                int rawIndex = 0;
                mergeWeightData = new byte[numberOfRows, numberOfColumns];
                for (int i = 0; i < numberOfRows; i++)
                {
                    for (int j = 0; j < numberOfColumns; j++)
                    {
                        mergeWeightData[i, j] = raw_mergeWeightData[rawIndex++];
                    }
                }
            };
        }

        // All five decoders are handed to Utils.ThreadParallelRun together; the user and weight
        // entries are null when their sections were absent.
        Utils.ThreadParallelRun(T_LoadMergedData, T_LoadHeightMap, T_LoadBakedData, T_LoadUserData, T_LoadMergeWeightData);

        // Refreshes the cached reciprocal for the loaded cellSize; the position queries read the
        // cached value, so without this they would use the value from before Load.
        _recipCellSize = 1f / cellSize;
        return true;
    }
    #endregion
}
