/*
 * Shows a placement cursor for a piece of furniture as one skin per covered cell: either the
 * single main cell for a free cursor, or every cell of an existing piece (m_baseFurniture) that is
 * being moved. The Part setter picks a rotation for the surface part. SetFurnitureSkin unloads all
 * skins and rebuilds them on a layer through UpdateSkin, which adds skins for uncovered cells and
 * picks the asset variant by whether each cell accepts the piece. UpdatePos either moves a lone
 * free cursor through the base class or resyncs cells from the base piece, dropping skins for
 * cells it no longer covers.
 */
using UnityEngine;
using Game;
using Database;
using System.Collections.Generic;
using Furniture;
using Common;

public class FurnitureCursor : FurnitureBase
{
    /// <summary>
    /// Pairs a shown skin with the cell it stands on, so skins can be found, re-keyed or dropped by
    /// cell.
    /// </summary>
    public class SkinWithCell
    {
        public FurnitureSkin skin;
        public CellData cell;
    }
    public List<SkinWithCell> m_skinList = new List<SkinWithCell>();
    private FurnitureBase m_baseFurniture = null;
    private int m_layer = 0;
    /// <summary>
    /// Positions from m_cellList with duplicates removed, rebuilt whenever CellList is assigned.
    /// </summary>
    List<Vector3> m_cellPosList = new List<Vector3>();

    public override int Part
    {
        get { return m_part; }
        set
        {
            m_part = value;

            // Part sets the rotation: 1 gives x 90 and y 90, 2 gives 0 and 0, and 3 gives 90 and
            // 0. Any other value keeps the current x and y, and z is always kept.
            Vector3 euler = m_rotation;
            switch (m_part)
            {
                case 1:
                    euler.x = 90;
                    euler.y = 90;
                    break;
                case 2:
                    euler.x = 0;
                    euler.y = 0;
                    break;
                case 3:
                    euler.x = 90;
                    euler.y = 0;
                    break;
            }
            SetFurnitureAbstractInfo();
            Rotation = euler;
        }
    }

    public override Vector3 Position
    {
        get
        {
            return m_position;
        }
        set
        {
            m_position = value;

            if (m_skin != null && m_skin.Root != null)
            {
                m_skin.Root.localPosition = m_position;
            }
            // Only a free cursor reports what it points at: the last furniture in the main cell's
            // list. It reports null while another piece is being controlled or when the cell is
            // empty.
            if (m_baseFurniture == null)
            {
                FurnitureBase findFur = null;
                if (m_mainCell.m_furnitureList.Count > 0 && FurnitureManager.Instance.m_curContrlFurniture == null)
                {
                    findFur = m_mainCell.m_furnitureList[m_mainCell.m_furnitureList.Count - 1];
                }
                if (Singleton<FurnitureDataManager>.Instance.CursorFindFurniture != null)
                {
                    Singleton<FurnitureDataManager>.Instance.CursorFindFurniture(findFur);
                }
            }
        }
    }
    List<CellData> CellList
    {
        set
        {
            m_cellList = value;
            m_cellPosList.Clear();
            for (int i = 0; i < m_cellList.Count; i++)
            {
                // Two cells at the same position but on different parts yield only one entry.
                if (!m_cellPosList.Contains(m_cellList[i].m_pos))
                {
                    m_cellPosList.Add(m_cellList[i].m_pos);
                }
            }
        }
    }

    public FurnitureBase BaseFurniture
    {
        get { return m_baseFurniture; }
    }

    public FurnitureCursor(int furnitureId, CellData mainCell, int unitLength, FurnitureBase baseFurniture = null)
    {
        Cfghome_furniture fur = Cfghome_furniture.Get(furnitureId);
        m_assetsPath = m_basePath + fur.path;

        m_id = furnitureId;
        m_uintLength = unitLength;
        // With a base piece the cursor copies its part and its full cell list; otherwise it covers
        // just the main cell.
        if (baseFurniture != null)
        {
            SetCursorByFurniture(baseFurniture);
        }
        else
        {
            Part = mainCell.m_part;
            SetFurnitureTRS(mainCell);
        }
    }

    public void SetFurnitureSkin(int layer)
    {
        m_layer = layer;

        // Each old skin is unloaded before the list is cleared. m_skin is reset so that UpdateSkin
        // makes the first new skin the primary one.
        if (m_skinList.Count > 0)
        {
            for (int i = 0; i < m_skinList.Count; i++)
            {
                m_skinList[i].skin.Unload();
            }
            m_skinList.Clear();
            m_skin = null;
        }

        UpdateSkin();
    }

    bool GetPosContain(CellData cell)
    {
        for (int i = 0; i < m_skinList.Count; i++)
        {
            if (m_skinList[i].cell == cell)
            {
                return true;
            }
        }
        return false;
    }

    FurnitureSkin GetSkinByCell(CellData cell)
    {
        for (int i = 0; i < m_skinList.Count; i++)
        {
            if (m_skinList[i].cell == cell)
            {
                return m_skinList[i].skin;
            }
        }
        return null;
    }

    void UpdateSkin()
    {
        for (int i = 0; i < m_cellList.Count; i++)
        {
            if (!GetPosContain(m_cellList[i]))
            {
                FurnitureSkin skin = FurnitureManager.Instance.NewFurnitureSkin<FurnitureSkin>(m_layer, this, FurnitureManager.Instance.m_cursor);
                // "0" is appended to the asset path when the cell accepts the piece; otherwise the
                // plain path is used.
                skin.SetSkin(m_assetsPath + (m_cellList[i].CheckCanPutInCurCell(m_baseFurniture) ? "0" : ""));
                Vector3 euler = m_rotation;
                // Cells on the main cell's part are offset from the cursor position: with the main
                // cell at (2,0,3), a cell at (3,0,3) and unit 10, the skin goes to Position +
                // (10,0,0). Cells on another part go to that face's cell centre, so a part-2 cell
                // at (1,0,2) gives (15,0,25).
                if (m_mainCell.m_part == m_cellList[i].m_part)
                {
                    skin.Root.localPosition = m_position + (m_cellList[i].m_pos - m_mainCell.m_pos) * m_uintLength;
                }
                else
                {
                    switch (m_cellList[i].m_part)
                    {
                        case 1:
                            euler.x = 90;
                            euler.y = 90;
                            skin.Root.localPosition = (m_cellList[i].m_pos + new Vector3(0, 0.5f, 0.5f)) * m_uintLength;
                            break;
                        case 2:
                            euler.x = 0;
                            euler.y = 0;
                            skin.Root.localPosition = (m_cellList[i].m_pos + new Vector3(0.5f, 0f, 0.5f)) * m_uintLength;
                            break;
                        case 3:
                            euler.x = 90;
                            euler.y = 0;
                            skin.Root.localPosition = (m_cellList[i].m_pos + new Vector3(0.5f, 0.5f, 0)) * m_uintLength;
                            break;
                        default:
                            break;
                    }
                }
                skin.Root.localEulerAngles = euler;
                SkinWithCell skinWithCell = new SkinWithCell();
                skinWithCell.cell = m_cellList[i];
                skinWithCell.skin = skin;
                m_skinList.Add(skinWithCell);
                if (m_skin == null)
                {
                    m_skin = skin;
                }
            }
            else
            {
                // Existing skins are only switched to the plain path here, when their cell no
                // longer accepts the piece.
                if (!m_cellList[i].CheckCanPutInCurCell(m_baseFurniture))
                {
                    GetSkinByCell(m_cellList[i]).SetSkin(m_assetsPath);
                }
            }
        }
    }

    public void SetCursorByFurniture(FurnitureBase furniture)
    {
        m_baseFurniture = furniture;
        Part = furniture.m_part;
        CellList = furniture.m_cellList;
    }

    public override void UpdatePos(MoveDir dir, bool needChange)
    {
        // A lone free cursor moves through the base class, and its one skin is re-keyed to the new
        // main cell so cell lookups still find it.
        if (m_skinList.Count == 1 && m_baseFurniture == null)
        {
            base.UpdatePos(dir , needChange);
            m_skinList[0].cell = m_mainCell;
        }
        else
        {
            UpdateCellList();
        }
    }

    public void UpdateCellList()
    {
        if (m_baseFurniture != null)
        {
            if (m_cellList.Count > 1)
            {
                m_skin = null;
            }
            CellList = m_baseFurniture.m_cellList;
            UpdateSkin();
            // The loop walks backwards so removing an entry does not skip the next one. Skins
            // whose cell has left the list are unloaded before removal.
            for (int i = m_skinList.Count-1; i >= 0; i--)
            {
                if (!m_cellList.Contains(m_skinList[i].cell))
                {
                    m_skinList[i].skin.Unload();
                    m_skinList.Remove(m_skinList[i]);
                }
            }
        }
    }

    public void ResetCursorToCell(CellData mainCell, FurnitureBase baseFurniture = null)
    {
        if (baseFurniture != null)
        {
            SetCursorByFurniture(baseFurniture);
        }
        else
        {
            // Without a base piece the cursor falls back to the single cell mainCell, and every
            // skin is then rebuilt on the current layer.
            m_baseFurniture = null;
            Part = mainCell.m_part;
            SetFurnitureTRS(mainCell);
            m_cellList.Clear();
            m_cellList.Add(mainCell);
        }
        m_skin = null;
        SetFurnitureSkin(m_layer);
    }

}
