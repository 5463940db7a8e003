/*
 * Keeps a walkability grid sized from the PathGridComponent on the same object, in three layers:
 * baked cells, per-cell user overrides, and their merge, where true means passable.
 * UpdatePathGridData or ResetBakedData must allocate the arrays before SetUerBlockFlag,
 * MergeOutput or the weight methods index them. MergeOutput applies the overrides to the baked
 * layer and then recounts, for every cell, how many neighbours within m_weightRadius are blocked,
 * with cells outside the grid counted as blocked. OnDrawGizmos draws flat coloured cubes over
 * cells to show these layers in the scene view.
 */
using UnityEngine;
 
[RequireComponent(typeof(PathGridComponent))]
public class PathBlockComponent : MonoBehaviour
{
    /// <summary>
    /// Per-cell override kept in m_userPathGridOutput. None keeps the baked value, AddBlock forces
    /// the merged cell blocked, and RemoveBlock forces it passable.
    /// </summary>
    public enum UserPathFlag : byte
    {
        None = 0,       // 无
        AddBlock,       // 添加标识(char 1)
        RemoveBlock,    // 去除标识(char 2)
    }

    // 基础配置数据
    public bool m_showBakeInfo = true;              // 显示烘培的基础格子数据
    public bool m_showUserBlockInfo = true;         // 显示用户修改的格子数据
    /// <summary>
    /// Start shifts both bounds by the object's world y, so they act relative to the object's
    /// height: with the object at y = 10 the defaults become 8 and 60.
    /// </summary>
    public float m_bakeHeightRangeMin = -2.0f;     // 烘培高度下限，少于这个高度的会被剔除
    public float m_bakeHeightRangeMax = 50.0f;     // 烘培高度上限，大于这个高度的会被剔除

    // debug 显示的数据
    public bool m_showWeightInfo = false;           // 显示权重map信息
    public bool m_showMergedInfo = false;           // 显示合并Blocks后的信息
    public bool m_showBlockInfo = false;            // 显示自定义Blocks后的信息
    /// <summary>
    /// Read directly by the weight methods and OnDrawGizmos. Only the weightRadius property
    /// range-checks it, so a value written straight to this field skips the 1..16 check.
    /// </summary>
    public int m_weightRadius = 1;                  // 检测权重map的半径配置
    public Color32 m_blockColor = Color.red;        // 权重地图中Block的颜色
    public const int DefaultWeightRadius = 1;       // 权重map默认检测范围

    // 格子数据
    public PathGridComponent m_gird;
    /// <summary>
    /// All grid arrays are indexed [row, column], with row along world z and column along world x
    /// as OnDrawGizmos places them; true means passable.
    /// </summary>
    public bool[,] m_bakePathGridOutput;            // 基础的格子数据(烘培而出)
    public bool[,] m_mergedPathGrid;                // 合并数据
    public byte[,] m_mergedWeightPathGrid;          // 格子权重图数据
    /// <summary>
    /// Supplies the y of each gizmo cube. UpdatePathGridData fills it with float.MinValue, and the
    /// same-size branch of ResetBakedData leaves it at zeros.
    /// </summary>
    public float[,] m_heightMap;                    // 高度信息图
    public UserPathFlag[,] m_userPathGridOutput;    // 用户自定义修改过的数据信息列表

    /// <summary>
    /// Grid size recorded at the last allocation. Start sets both to 0, so the first ResetBakedData
    /// sees a size change and does a full allocation unless the grid itself is 0×0.
    /// </summary>
    public int numberOfRows
    {
        get;
        set;
    }

    public int numberOfColumns
    {
        get;
        set;
    }

    public int weightRadius
    {
        get
        {
            return m_weightRadius;
        }
        set
        {
            m_weightRadius = value;
            // Out-of-range values fall back to 1 instead of being clamped to the nearest bound: 0
            // and 20 both give 1, while 5 is kept.
            if (m_weightRadius <= 0 || m_weightRadius > 16)
            {
                m_weightRadius = DefaultWeightRadius;
            }
        }
    }

    private void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        m_gird = gameObject.GetComponent<PathGridComponent>();
        numberOfRows = 0;
        numberOfColumns = 0;
        m_bakeHeightRangeMin += transform.position.y;
        m_bakeHeightRangeMax += transform.position.y;
    }

    /// <summary>
    /// Records an override for one cell, taking column before row but storing it at [row, column].
    /// Coordinates outside the grid are ignored silently. The merged grid is not touched, so the
    /// change reaches IsBlockPassable and the weights only after MergeOutput.
    /// </summary>
    public void SetUerBlockFlag(int column, int row, UserPathFlag flag = UserPathFlag.AddBlock)
    {
        if (row < 0 || row >= m_gird.m_numberOfRows)
        {
            return;
        }
        if (column < 0 || column >= m_gird.m_numberOfColumns)
        {
            return;
        }

        m_userPathGridOutput[row, column] = flag;
    }

    /// <summary>
    /// Rebuilds every merged cell from its baked value and user flag, then recounts all weights.
    /// Example: a baked-passable cell flagged AddBlock becomes false, and a baked-blocked cell
    /// flagged RemoveBlock becomes true. Does nothing while the merged grid is unallocated.
    /// </summary>
    public void MergeOutput()
    {
        if (m_mergedPathGrid != null)
        {
            for (int i = 0; i < m_gird.m_numberOfRows; i++)
            {
                for (int j = 0; j < m_gird.m_numberOfColumns; j++)
                {
                    switch (m_userPathGridOutput[i, j])
                    {
                        case UserPathFlag.None:
                            m_mergedPathGrid[i, j] = m_bakePathGridOutput[i, j];
                            break;
                        case UserPathFlag.AddBlock:
                            m_mergedPathGrid[i, j] = false;
                            break;
                        case UserPathFlag.RemoveBlock:
                            m_mergedPathGrid[i, j] = true;
                            break;
                    }
                }
            }

            // Weights are read from the merged grid, so they have to be recounted after it
            // changes.
            UpdateWeightPathGridData();
        }
    }

    /// <summary>
    /// Marks every baked cell passable. User flags, the merged grid and the weights keep their
    /// values until the next MergeOutput.
    /// </summary>
    public void ClearBakedData()
    {
        if (m_bakePathGridOutput != null)
        {
            for (int i = 0; i < m_gird.m_numberOfRows; i++)
            {
                for (int j = 0; j < m_gird.m_numberOfColumns; j++)
                {
                    m_bakePathGridOutput[i, j] = true;
                }
            }
        }
    }

    /// <summary>
    /// Drops every user override and copies the baked layer into the merged grid, which gives the
    /// same merged result as MergeOutput with no flags. The weight grid is left as it was.
    /// </summary>
    public void ClearUserData()
    {
        if (m_bakePathGridOutput != null)
        {
            for (int i = 0; i < m_gird.m_numberOfRows; i++)
            {
                for (int j = 0; j < m_gird.m_numberOfColumns; j++)
                {
                    m_userPathGridOutput[i, j] = UserPathFlag.None;
                    m_mergedPathGrid[i, j] = m_bakePathGridOutput[i, j];
                }
            }
        }
    }

    /// <summary>
    /// Marks every merged cell passable without touching baked data, user flags or weights.
    /// </summary>
    public void ClearMergedData()
    {
        if (m_bakePathGridOutput != null)
        {
            for (int i = 0; i < m_gird.m_numberOfRows; i++)
            {
                for (int j = 0; j < m_gird.m_numberOfColumns; j++)
                {
                    m_mergedPathGrid[i, j] = true;
                }
            }
        }
    }

    /// <summary>
    /// Reallocates the baked and merged layers as all passable. If the grid size differs from the
    /// recorded one, UpdatePathGridData reallocates everything, including user flags. If the size
    /// matches, user flags survive and the height map is a new zero-filled array. Without a
    /// PathGridComponent both layers stay null.
    /// </summary>
    public void ResetBakedData()
    {
        m_mergedPathGrid = null;
        m_bakePathGridOutput = null;

        m_gird = gameObject.GetComponent<PathGridComponent>();
        if (null != m_gird)
        {
            // Example: a recorded 0×0 size (after Start) and a 10×20 grid give true; a second call
            // with the same 10×20 grid gives false.
            bool bNeedUpdate = !(numberOfRows == m_gird.m_numberOfRows && numberOfColumns == m_gird.m_numberOfColumns);

            numberOfColumns = m_gird.m_numberOfColumns;
            numberOfRows = m_gird.m_numberOfRows;

            if (bNeedUpdate)
            {
                UpdatePathGridData();
            }
            else
            {
                m_bakePathGridOutput = new bool[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
                m_mergedPathGrid = new bool[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];

                m_heightMap = new float[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
                
                for (int i = 0; i < m_gird.m_numberOfRows; i++)
                {
                    for (int j = 0; j < m_gird.m_numberOfColumns; j++)
                    {
                        m_bakePathGridOutput[i, j] = true;
                        m_mergedPathGrid[i, j] = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Allocates all four per-cell arrays at the current grid size. Baked and merged cells start
    /// passable, user flags start at None and heights at float.MinValue, so any earlier overrides
    /// are lost.
    /// </summary>
    public void UpdatePathGridData()
    {
        m_bakePathGridOutput = null;
        m_mergedPathGrid = null;
        m_userPathGridOutput = null;

        m_gird = gameObject.GetComponent<PathGridComponent>();
        if (null != m_gird)
        {
            bool bNeedUpdate =(numberOfRows != m_gird.m_numberOfRows || numberOfColumns != m_gird.m_numberOfColumns);

            numberOfColumns = m_gird.m_numberOfColumns;
            numberOfRows = m_gird.m_numberOfRows;

            m_bakePathGridOutput = new bool[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
            m_userPathGridOutput = new UserPathFlag[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
            m_heightMap = new float[m_gird.m_numberOfRows, m_gird.m_numberOfColumns]; 
            m_mergedPathGrid = new bool[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
            m_heightMap = new float[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
            
            for (int i = 0; i < m_gird.m_numberOfRows; i++)
            {
                for (int j = 0; j < m_gird.m_numberOfColumns; j++)
                {
                    m_bakePathGridOutput[i, j] = true;
                    m_userPathGridOutput[i, j] = UserPathFlag.None;
                    m_mergedPathGrid[i, j] = true;
                    m_heightMap[i, j] = float.MinValue;
                }
            }          
        }
    }

    /// <summary>
    /// Cells outside the grid answer false, so the border counts as blocked in CalBlockWeight.
    /// Inside the grid, the merged layer decides.
    /// </summary>
    public bool IsBlockPassable(int rowPos, int columnPos)
    {
        bool ret = true;
        if (rowPos < 0 || columnPos < 0
        || rowPos >= m_gird.m_numberOfRows
        || columnPos >= m_gird.m_numberOfColumns)
        {
            ret = false;
        }
        else
        {
            ret = m_mergedPathGrid[rowPos, columnPos];
        }

        return ret;
    }

    /// <summary>
    /// Counts the blocked cells in the (2r+1)×(2r+1) square around the cell, skipping the cell
    /// itself. Example: r = 1 at corner (0, 0) of an all-passable grid gives 5, since five of the
    /// eight neighbours lie outside the grid. The largest count, (2r+1)²−1, fits the byte counter
    /// only up to r = 7; past that the unchecked increment wraps around.
    /// </summary>
    public byte CalBlockWeight(int rowPos, int columnPos, int nCalRange)
    {
        byte nBlockedNum = 0;

        int nLowRow = rowPos - nCalRange;
        int nLowColumn = columnPos - nCalRange;
        int nHighRow = rowPos + nCalRange;
        int nHighColumn = columnPos + nCalRange;

        int nCalNeighBorNum = 0;
        int nCalnLoopNum = 0;
        for (int nIndexRow = nLowRow; nIndexRow <= nHighRow; nIndexRow++)
        {
            for (int nIndexColumn = nLowColumn; nIndexColumn <= nHighColumn; nIndexColumn++)
            {
                nCalnLoopNum++;
                if (nIndexRow != rowPos || nIndexColumn != columnPos)
                {
                    nCalNeighBorNum++;

                    if (IsBlockPassable(nIndexRow, nIndexColumn) == false)
                    {
                        nBlockedNum++;
                    }
                }
            }
        }
        

        return nBlockedNum;
    }

    /// <summary>
    /// Recounts the weight of one cell only, so neighbours whose squares include it keep their old
    /// weights. Coordinates outside the grid return after the size check, leaving the array
    /// allocated.
    /// </summary>
    public void UpdateWeightPathGridData(int rowPos, int columnPos)
    {
        // The weight grid is allocated at the grid size at that moment, and reallocated when the
        // grid size changes.
        if (m_mergedWeightPathGrid == null
        || m_mergedWeightPathGrid.GetLength(0) != m_gird.m_numberOfRows
        || m_mergedWeightPathGrid.GetLength(1) != m_gird.m_numberOfColumns)
        {
            m_mergedWeightPathGrid = new byte[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
        }
        if (rowPos < 0 || columnPos < 0
        || rowPos >= m_gird.m_numberOfRows
        || columnPos >= m_gird.m_numberOfColumns)
        {
            return;
        }
        m_mergedWeightPathGrid[rowPos, columnPos] = CalBlockWeight(rowPos, columnPos, m_weightRadius);
    }

    /// <summary>
    /// Recounts every cell's weight from the merged grid.
    /// </summary>
    public void UpdateWeightPathGridData()
    {
        if (m_mergedWeightPathGrid == null
        || m_mergedWeightPathGrid.GetLength(0) != m_gird.m_numberOfRows
        || m_mergedWeightPathGrid.GetLength(1) != m_gird.m_numberOfColumns)
        {
            m_mergedWeightPathGrid = new byte[m_gird.m_numberOfRows, m_gird.m_numberOfColumns];
        }

        for (int i = 0; i < m_gird.m_numberOfRows; i++)
        {
            for (int j = 0; j < m_gird.m_numberOfColumns; j++)
            {
                m_mergedWeightPathGrid[i, j] = CalBlockWeight(i, j, m_weightRadius);
            }
        }
    }

    /// <summary>
    /// Each cube sits at its cell centre: x = posBase.x + (j + 0.5) × cellSize and z = posBase.z +
    /// (i + 0.5) × cellSize, with y from the height map. With cellSize 2, column 3 lands 7 units
    /// along x. Cubes are 0.75 of a cell wide and a tenth of that tall.
    /// </summary>
    public void OnDrawGizmos()
    {
        if (null != m_gird)
        {
            Vector3 posBase = transform.position;

            float cubeWidth = m_gird.m_cellSize * 0.75f;
            Vector3 cubeSize = new Vector3(cubeWidth, cubeWidth / 10f, cubeWidth);

            // This mode excludes the others. When user flags exist, it draws the effective blocked
            // cells (user AddBlock, or baked-blocked and not undone by RemoveBlock) and returns.
            // When user flags are absent, nothing is drawn.
            if (m_showBlockInfo) // 高亮阻挡数据
            {
                if (null != m_userPathGridOutput )
                {
                    for (int i = 0; i < m_gird.m_numberOfRows; i++)
                    {
                        for (int j = 0; j < m_gird.m_numberOfColumns; j++)
                        {
                            if (m_userPathGridOutput[i, j] == UserPathFlag.AddBlock || 
                                (!m_bakePathGridOutput[i, j] && m_userPathGridOutput[i,j] != UserPathFlag.RemoveBlock))
                            {
                                Gizmos.color = m_blockColor;
                                Gizmos.DrawCube(
                                    new Vector3(posBase.x + j * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f
                                                , m_heightMap[i,j]
                                                , posBase.z + i * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f)
                                                , cubeSize);
                            }                            
                        }
                    }

                    return;
                }
            }
            else
            {
                // The layers are drawn one after another at the same spot, so with several
                // switches on, later colours overlay earlier ones.
                for (int i = 0; i < m_gird.m_numberOfRows; i++)
                {
                    for (int j = 0; j < m_gird.m_numberOfColumns; j++)
                    {
                        // 高亮烘培数据
                        if (m_showBakeInfo && null != m_bakePathGridOutput)
                        {
                            if (m_bakePathGridOutput[i, j] == false)
                            {
                                Gizmos.color = Color.yellow;
                                Gizmos.DrawCube(
                                    new Vector3(posBase.x + j * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f
                                                , m_heightMap[i,j]
                                                , posBase.z + i * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f)
                                                , cubeSize);
                            }
                        }

                        // 高亮阻挡数据
                        if (m_showUserBlockInfo && null != m_userPathGridOutput)
                        {
                            if (m_userPathGridOutput[i, j] != UserPathFlag.None)
                            {
                                if (m_userPathGridOutput[i, j] == UserPathFlag.AddBlock)
                                {
                                    Gizmos.color = Color.magenta;
                                }
                                else if (m_userPathGridOutput[i, j] == UserPathFlag.RemoveBlock)
                                {
                                    Gizmos.color = Color.green;
                                }
                                Gizmos.DrawCube(
                                    new Vector3(posBase.x + j * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f
                                                , m_heightMap[i,j]
                                                , posBase.z + i * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f)
                                                , cubeSize);
                            }
                        }

                        // 高亮合并阻挡数据
                        if (m_showMergedInfo && null != m_mergedPathGrid)
                        {
                            if (m_mergedPathGrid[i, j] == false)
                            {
                                Gizmos.color = m_blockColor;
                                Gizmos.DrawCube(new Vector3(posBase.x + j * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f
                                                            , m_heightMap[i,j]
                                                            , posBase.z + i * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f)
                                                            , cubeSize);
                            }
                        }

                        if (m_showWeightInfo && null != m_mergedWeightPathGrid)
                        {
                            // Largest possible count, the square minus its centre, which is 8 for
                            // radius 1. A weight of 4 then scales cyan by 0.5, and because Unity
                            // colour multiplication scales alpha too, lower weights draw more
                            // transparent.
                            int nMaxValue = (m_weightRadius * 2 + 1) * (m_weightRadius * 2 + 1) - 1;
                            float nColorVlaue = (float)m_mergedWeightPathGrid[i, j] / (float)nMaxValue;
                            if (nColorVlaue != 0.0f)
                            {
                                Gizmos.color = Color.cyan * nColorVlaue; // 修正到[0, 1]
                                Gizmos.DrawCube(new Vector3(posBase.x + j * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f
                                                            , m_heightMap[i,j]
                                                            , posBase.z + i * m_gird.m_cellSize + m_gird.m_cellSize * 0.5f)
                                                            , cubeSize);
                            }
                        }
                    }
                }
            }
        }
    }
}
