/*
 * Models one piece of home furniture on a grid of cells that covers the floor and two walls,
 * keeping its footprint, cell occupancy, world position and rotation in step with a loaded skin.
 * Construction reads the furniture config and sets the surface (Part), which rebuilds the
 * footprint offsets. It then places the piece at a main cell and applies the starting direction.
 * Placement resolves each footprint offset against FurnitureDataManager's cells; when a cell is
 * missing, the out-of-range position is kept so the main cell can be nudged back inside and tried
 * again. Moves, surface changes and quarter turns all re-run that placement, while OnFurniturePut
 * and ClearCellInfo register and release the piece on its cells, and the skin root mirrors
 * Position and Rotation whenever it exists.
 */
using System.Collections.Generic;
using UnityEngine;
using Database;

namespace Furniture
{
    public class FurnitureBase
    {
        //基础信息
        public ulong m_uid;  //家具对象Uid
        public int m_id;  //家具Id
        public ulong m_roleId;  //玩家Uid
        public int m_lifeSkillId;  //家具生活技能池Id（卖给商店）
        /// <summary>
        /// Selects which grid axes the footprint spans (see SetFurnitureAbstractInfo); it starts as
        /// RightVertical until a constructor copies the main cell's part.
        /// </summary>
        public int m_part = (int)DirType.RightVertical;  //放置形式 1左侧竖直 2水平 3右侧竖直
        /// <summary>
        /// Footprint size in cells; these stay 1 when no config row is found, and RotateFurniture
        /// swaps length and width on each quarter turn that fits.
        /// </summary>
        protected int m_length = 1;   //长
        protected int m_width = 1;    //宽
        /// <summary>
        /// SetMainCell treats this as how many cells deep GetNearbyCellList reaches onto an
        /// adjoining surface; at 0 no adjoining cells are added.
        /// </summary>
        protected int m_height = 1;    //高
        public string m_assetsPath = "";    //资源路径
        protected string m_name = "";    //名字
        public FurniturePutType m_type;   //放置类型 0地板 1台面 2墙上  3地板+墙上
        public FurnitureFunctionType m_functionType;   //功能类型 0普通 1书桌 2沙发 3地毯 4其他
        protected int m_direction;  //方向
        protected Vector3 m_position = Vector3.zero;   //坐标
        protected Vector3 m_rotation = Vector3.zero;    //朝向
        protected bool m_isInteractive;   //是否可交互
        protected bool m_isPlant;  //是否栽培装饰物
        protected bool m_avilable;   //是否可用
        protected bool m_collsion;   //穿透性
        protected int m_shareType;  //互动类型
        protected bool m_buildCanMove;  //建造状态下是否可移动
        /// <summary>
        /// Cells taken by the last successful placement, including adjoining-surface cells;
        /// SetMainCell replaces the whole list, OnFurniturePut registers the piece on it and
        /// ClearCellInfo releases it.
        /// </summary>
        public List<CellData> m_cellList = new List<CellData>();   //所占格子
        public CellData m_mainCell;   //主格子

        /// <summary>
        /// Footprint centre and rotation centre in grid units on the current surface; their
        /// difference is the offset from the main cell to the point where the model is placed.
        /// </summary>
        public Vector3 m_furnitureCenter = Vector3.zero;
        public Vector3 m_rotateCenter = Vector3.zero;
        /// <summary>
        /// Grid offset of every footprint cell from the main cell, which sits at offset zero.
        /// </summary>
        public List<Vector3> m_cellInfoList = new List<Vector3>();

        //骨骼
        public FurnitureSkin m_skin;

        /// <summary>
        /// World length of one cell; SetFurnitureTRS multiplies grid coordinates by it.
        /// </summary>
        public int m_uintLength;   //坐标缩小量

        // 保存getMain空格子坐标（辅助功能）
        private Vector3 m_tmpOutPos = Vector3.zero;

        // 旋转时已尝试过的主格子
        private List<CellData> m_rotateTriedCells = new List<CellData>();

        // 家具创建状态
        public bool m_furnitureCreateSuccess = true;

        #region API

        //家具名字
        public string Name
        {
            get { return m_name; }
        }

        //家具方向（顺时针）（朝向家具垂线正方向为0）
        public virtual int Direction
        {
            // Only a Horizontal piece turns; on a wall part the value is ignored and m_direction
            // keeps its old value. A value of 0 is ignored too, so a zero starting direction
            // leaves m_direction at 0.
            set
            {
                if (value == 0) return;
                if (m_part == (int)DirType.Horizontal)
                {
                    int newDir = value % 360;
                    // delta is the clockwise turn still needed, folded into 0..359: going from 90
                    // to 360 gives newDir 0 and delta ((0 - 90) % 360 + 360) % 360 = 270.
                    int delta = (((newDir - m_direction) % 360) + 360) % 360;
                    if (delta == 0) return;
                    if (delta > 90)
                    {
                        // Larger turns are split into quarter turns, each one going through this
                        // setter again: from 0 to 180, delta 180 gives two steps, which set 90 and
                        // then 180.
                        int rotateCount = delta / 90;
                        for (int i = 0; i < rotateCount; i++)
                        {
                            this.Direction += 90;
                        }
                    }
                    else
                    {
                        // A delta of 1 to 90 turns the footprint one quarter at the current main
                        // cell, and the model angle changes only if the new footprint fits.
                        bool b = RotateFurniture();
                        if (b)
                        {           
                            // The direction is stored only after the footprint fits, and the skin
                            // root's y angle follows it.
                            m_direction = newDir;
                            Vector3 angles = m_rotation;
                            angles.y = m_direction;
                            m_rotation = angles;
                            if (m_skin!=null && m_skin.Root!=null)
                            {
                                m_skin.Root.eulerAngles = angles;
                            }
                        }
                        else
                        {
                            // 旋转之前检测是否可以旋转
                            CellData tmpCell = GetNewOffsetCell(m_mainCell);
                            // m_mainCell moves to the nudged cell before the recursive call
                            // because RotateFurniture always places at m_mainCell.
                            if (tmpCell != null && !m_rotateTriedCells.Contains(tmpCell))
                            {
                                // Only the outermost call seeds the tried list with the starting
                                // cell and clears it once the recursion returns, so all nested
                                // calls share one list.
                                bool isFirstTry = m_rotateTriedCells.Count == 0;
                                if (isFirstTry)
                                    m_rotateTriedCells.Add(m_mainCell);
                                m_rotateTriedCells.Add(tmpCell);
                                m_mainCell = tmpCell;
                                // This recursion stops when a rotation succeeds, no offset cell
                                // exists, or the offset cell has already been tried.
                                this.Direction = value;
                                if (isFirstTry)
                                    m_rotateTriedCells.Clear();
                            }
                        }
                    }

                }
                return;
            }
            // Holds the last direction whose turn fitted.
            get { return m_direction; }
        }

        //变更放置类型
        public virtual int Part
        {
            set
            {
                // m_part is set first because SetFurnitureAbstractInfo maps the footprint onto the
                // axes of the new part. A Horizontal part keeps the current y angle, while the
                // wall parts force 90 or 0. Only the footprint is rebuilt: the occupied cells and
                // the position stay as they are until the piece is placed again.
                m_part = value;
                Vector3 curRotation = m_rotation;
                switch (m_part)
                {
                    case (int)DirType.LeftVertical:
                        curRotation.y = 90;
                        break;
                    case (int)DirType.RightVertical:
                        curRotation.y = 0;
                        break;

                }
                SetFurnitureAbstractInfo();
                // Goes through the Rotation setter so the skin root, when there is one, gets the
                // new angles.
                Rotation = curRotation;
            }
            get { return m_part; }
        }

        //家具坐标
        public virtual Vector3 Position
        {
            set
            {
                // The skin root takes the value as its local position, so it is read in the space
                // of the root's parent.
                m_position = value;
                if (m_skin != null && m_skin.Root != null)
                    m_skin.Root.localPosition = m_position;
            }
            get { return m_position; }
        }

        //家具朝向
        public Vector3 Rotation
        {
            set
            {
                // Applied as world euler angles, unlike Position, which is local.
                m_rotation = value;
                if (m_skin != null && m_skin.Root != null)
                {
                    m_skin.Root.eulerAngles = m_rotation;
                }
            }
            get { return m_rotation; }
        }

        //家具互动类型
        public int ShareType
        {
            get { return m_shareType; }
        }

        //碰撞性
        public bool Collsion
        {
            get { return m_collsion; }
        }

        // 长
        public int Length
        {
            get { return m_length; }
        }

        // 宽
        public int Width
        {
            get { return m_width; }
        }

        // 是否可交互
        public bool IsInteractive 
        { 
            get { return m_isInteractive; }
        }

        // 是否栽培
        public bool IsPlant 
        { 
            get { return m_isPlant; } 
        }

        // 家具的可用性
        public bool Available
        {
            get { return m_avilable; }
            // Settable within the assembly; SetFurnitureSkin refuses to build a skin while this is
            // false.
            internal set { m_avilable = value; }
        }

        // 家具归属
        public ulong OnwerFlag
        {
            get { return m_roleId; }
            internal set { m_roleId = value; }
        }

        // 获取家具覆盖区域中的主格子
        public CellData MainCell { get { return m_mainCell; } }

        // 家具类型（赋值）
        public FurnitureFunctionType FunctionType
        {
            set
            {
                // General clears interactivity and the desk, sofa, carpet and mission types set
                // it; any other type, Plant among them, leaves m_isInteractive as it was.
                m_functionType = value;
                switch (m_functionType)
                {
                    case FurnitureFunctionType.General:
                        m_isInteractive = false;
                        break;
                    case FurnitureFunctionType.DESK:
                    case FurnitureFunctionType.SOFA:
                    case FurnitureFunctionType.CARPET:
                    case FurnitureFunctionType.MISSON:
                        m_isInteractive = true;
                        break;
                }

            }
            get { return m_functionType; }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 创建家具对象
        /// </summary>
        /// <param name="furnitureId">家具ID</param>
        /// <param name="dir">方向 0/90/180/270</param>
        /// <param name="mainCell">主Cell</param>
        public FurnitureBase(int furnitureId, ulong roleId, ulong uid, int dir, CellData mainCell, int unitLength)
        {

            // When no config row exists, id, type, path and the 1x1x1 size keep their field
            // defaults, and only ownership and placement below are set.
            Cfghome_furniture furnitureConifg = Cfghome_furniture.Get(furnitureId);
            if (furnitureConifg != null)
            {
                m_id = furnitureConifg.id;
                m_type = (FurniturePutType)furnitureConifg.type;
                FunctionType = (FurnitureFunctionType)furnitureConifg.function;
                m_lifeSkillId = furnitureConifg.poolid;
                m_assetsPath = m_basePath + furnitureConifg.path;
                // A crashbox of 0 maps to m_collsion true.
                m_collsion = furnitureConifg.crashbox == 0;
                m_shareType = furnitureConifg.share;
                m_length = (int)m_type < 4 && m_type != FurniturePutType.Wall ? furnitureConifg.cover[0] : furnitureConifg.cover[0];
                // Width and height come from cover[2] and cover[1] for types below 4 other than
                // Wall, and from cover[1] and cover[2] otherwise.
                m_width = (int)m_type < 4 && m_type != FurniturePutType.Wall ? furnitureConifg.cover[2] : furnitureConifg.cover[1];
                m_height = (int)m_type < 4 && m_type != FurniturePutType.Wall ? furnitureConifg.cover[1] : furnitureConifg.cover[2];
                m_name = furnitureConifg.name;
            }
            m_roleId = roleId;
            m_uid = uid;
            // The order matters: Part builds the footprint from the sizes above, m_uintLength must
            // be set before placement scales positions by it, and Direction needs the main cell
            // that SetFurnitureToCell sets. mainCell must not be null.
            Part = mainCell.m_part;
            m_uintLength = unitLength;
            SetFurnitureToCell(mainCell);
            Direction = dir;

        }

        /// <summary>
        /// 创建家具对象
        /// </summary>
        /// <param name="info">家具家具对象信息</param>
        public FurnitureBase(FurnitureInfo info)
        {
            Cfghome_furniture furnitureConifg = Cfghome_furniture.Get(info.furnitureId);
            if (furnitureConifg != null)
            {
                m_id = furnitureConifg.id;
                m_lifeSkillId = furnitureConifg.poolid;
                m_type = (FurniturePutType)furnitureConifg.type;
                FunctionType = (FurnitureFunctionType)furnitureConifg.function;
                m_assetsPath = m_basePath + furnitureConifg.path;
                m_collsion = furnitureConifg.crashbox == 0;
                m_shareType = furnitureConifg.share;
                m_length = (int)m_type < 4 && m_type != FurniturePutType.Wall ? furnitureConifg.cover[0] : furnitureConifg.cover[0];
                m_width = (int)m_type < 4 && m_type != FurniturePutType.Wall ? furnitureConifg.cover[2] : furnitureConifg.cover[1];
                m_height = (int)m_type < 4 && m_type != FurniturePutType.Wall ? furnitureConifg.cover[1] : furnitureConifg.cover[2];
                m_name = furnitureConifg.name;
            }
            m_roleId = info.roleId;
            m_uid = info.uid;
            // Same order as the other constructor, with every value taken from info; info.mainCell
            // must not be null.
            Part = info.mainCell.m_part;
            m_uintLength = info.unitLength;
            SetFurnitureToCell(info.mainCell);
            Direction = info.dir;
        }

        /// <summary>
        /// Leaves all fields at their initial values, with no main cell and an empty footprint
        /// list.
        /// </summary>
        public FurnitureBase()
        { }

        #endregion

        #region 抽象设置

        /// <summary>
        /// 抽象化设置家具相关参数
        /// </summary>
        protected void SetFurnitureAbstractInfo()
        {
            // rotateCentre is halfCentre rounded half up, minus one, so the main cell is the
            // middle cell, or the lower of the two middles for even sizes: width 3 and length 2
            // give halfCentre (1.5, 1) and rotateCentre (1, 0).
            Vector2 halfCentre = new Vector2((float)m_width / 2, (float)m_length / 2);
            Vector2 rotateCentre = new Vector2((int)(halfCentre.x + 0.5f) - 1, (int)(halfCentre.y + 0.5f) - 1);
            //计算Cell信息表（以目前所占第一个格子对象的相对的中心点的坐标作为索引）（浮点下标的Vector转变成向下取整的Vector） 
            List<Vector2> xyCellInfoList = new List<Vector2>();
            for (int i = 0; i < m_width; i++)
            {
                for (int j = 0; j < m_length; j++)
                {
                    // With that example the x offsets are -1, 0 and 1 and the y offsets 0 and 1,
                    // giving six cells with the main cell at (0, 0).
                    xyCellInfoList.Add(new Vector2(
                        i - rotateCentre.x,
                        j - rotateCentre.y));
                }
            }
            // Cleared before the switch, so an m_part outside the three DirType cases leaves an
            // empty footprint and the centres unchanged.
            m_cellInfoList.Clear();

            // Each part maps the 2D footprint onto its surface: LeftVertical puts width on z and
            // length on y, Horizontal puts width on z and length on x, and RightVertical puts
            // width on x and length on y.
            switch (m_part)
            {
                case (int)DirType.LeftVertical:
                    m_furnitureCenter = new Vector3(0, halfCentre.y, halfCentre.x); // 中心点
                    m_rotateCenter = new Vector3(0, rotateCentre.y, rotateCentre.x);   // 旋转中心点
                    for (int i = 0; i < xyCellInfoList.Count; i++)
                    { m_cellInfoList.Add(new Vector3(0, xyCellInfoList[i].y, xyCellInfoList[i].x)); }
                    break;
                case (int)DirType.Horizontal:
                    m_furnitureCenter = new Vector3(halfCentre.y, 0, halfCentre.x); // 中心点
                    m_rotateCenter = new Vector3(rotateCentre.y, 0, rotateCentre.x);   // 旋转中心点
                    for (int i = 0; i < xyCellInfoList.Count; i++)
                    { m_cellInfoList.Add(new Vector3(xyCellInfoList[i].y, 0, xyCellInfoList[i].x)); }
                    break;
                case (int)DirType.RightVertical:
                    m_furnitureCenter = new Vector3(halfCentre.x, halfCentre.y, 0); // 中心点
                    m_rotateCenter = new Vector3(rotateCentre.x, rotateCentre.y, 0);   // 旋转中心点
                    for (int i = 0; i < xyCellInfoList.Count; i++)
                    { m_cellInfoList.Add(new Vector3(xyCellInfoList[i].x, xyCellInfoList[i].y, 0)); }
                    break;
            }

        }

        // 临时抽象化
        protected void SetFurnitureAbstractInfo(int width, int length,
            out Vector3 outFurnitureCenter,
            out Vector3 outRotateCenter,
            out List<Vector3> outCellInfoList)
        {
            // Same computation as the overload above, but it writes only to the outputs, so
            // RotateFurniture can test a candidate footprint without touching the fields; an
            // unknown m_part gives zero centres and an empty list.
            outFurnitureCenter = Vector3.zero;
            outRotateCenter = Vector3.zero;
            Vector2 halfCentre = new Vector2((float)width / 2, (float)length / 2);
            Vector2 rotateCentre = new Vector2((int)(halfCentre.x + 0.5f) - 1, (int)(halfCentre.y + 0.5f) - 1);
            //计算Cell信息表（以目前所占第一个格子对象的相对的中心点的坐标作为索引）（浮点下标的Vector转变成向下取整的Vector） 
            List<Vector2> xyCellInfoList = new List<Vector2>();
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < length; j++)
                {
                    xyCellInfoList.Add(new Vector2(
                        i - rotateCentre.x,
                        j - rotateCentre.y));
                }
            }
            outCellInfoList = new List<Vector3>();

            switch (m_part)
            {
                case (int)DirType.LeftVertical:
                    outFurnitureCenter = new Vector3(0, halfCentre.y, halfCentre.x); // 中心点
                    outRotateCenter = new Vector3(0, rotateCentre.y, rotateCentre.x);   // 旋转中心点
                    for (int i = 0; i < xyCellInfoList.Count; i++)
                    { outCellInfoList.Add(new Vector3(0, xyCellInfoList[i].y, xyCellInfoList[i].x)); }
                    break;
                case (int)DirType.Horizontal:
                    outFurnitureCenter = new Vector3(halfCentre.y, 0, halfCentre.x); // 中心点
                    outRotateCenter = new Vector3(rotateCentre.y, 0, rotateCentre.x);   // 旋转中心点
                    for (int i = 0; i < xyCellInfoList.Count; i++)
                    { outCellInfoList.Add(new Vector3(xyCellInfoList[i].y, 0, xyCellInfoList[i].x)); }
                    break;
                case (int)DirType.RightVertical:
                    outFurnitureCenter = new Vector3(halfCentre.x, halfCentre.y, 0); // 中心点
                    outRotateCenter = new Vector3(rotateCentre.x, rotateCentre.y, 0);   // 旋转中心点
                    for (int i = 0; i < xyCellInfoList.Count; i++)
                    { outCellInfoList.Add(new Vector3(xyCellInfoList[i].x, xyCellInfoList[i].y, 0)); }
                    break;
            }

        }

        #endregion

        #region 功能实现

        /// <summary>
        /// 尝试占取格子
        /// </summary>
        protected bool SetMainCell(CellData value, List<Vector3> cellInfoList)
        {
            // Builds the occupied set in a local list so nothing changes on failure: m_cellList
            // and m_mainCell are replaced only once every footprint offset resolves to a cell. It
            // does not register the piece on those cells; OnFurniturePut does that.
            List<CellData> cellList = new List<CellData>();
            for (int i = 0; i < cellInfoList.Count; i++)
            {
                // Each offset is added to the main cell's position and resolved on this piece's
                // own surface.
                int Id = FurnitureDataManager.Instance.CalculateCellIdByPosition(m_part, value.m_pos + cellInfoList[i]);
                CellData item = FurnitureDataManager.Instance.GetCellById(Id);
                if (item != null)
                {

                    cellList.Add(item);
                    // 当该家具有高度时需要获取附带高度所占格子
                    if (m_height > 0)
                    {
                        // Adjoining-surface cells are merged without repeats.
                        List<CellData> outCellList = GetNearbyCellList(item);
                        if (outCellList.Count > 0)
                        {
                            for (int k = 0; k < outCellList.Count; k++)
                            {
                                if (!cellList.Contains(outCellList[k]))
                                    cellList.Add(outCellList[k]);
                            }
                        }
                    }
                }
                else
                {
                    // The first missing position is kept for GetNewOffsetCell, which nudges the
                    // main cell away from it.
                    m_tmpOutPos = value.m_pos + cellInfoList[i];

                    return false;
                }
            }

            m_cellList = cellList;
            m_mainCell = value;

            //占取格子成功
            return true;

        }

        /// <summary>
        /// 获取驻留格子
        /// </summary>
        /// <returns>附近的Cell</returns>
        protected List<CellData> GetNearbyCellList(CellData cell)
        {
            // Only a cell on an edge where this surface meets another (a coordinate of 0) reaches
            // over, and it reaches m_height cells deep into the adjoining surface, skipping cells
            // that do not exist. A RightVertical cell at (0, 3, 0) with height 2 adds the
            // LeftVertical cells at (0, 3, 0) and (0, 3, 1).
            int tid = 0;
            CellData nearCell = null;
            List<CellData> cellList = new List<CellData>();
            switch (m_part)
            {
                case (int)DirType.LeftVertical:
                    if (cell.m_pos.y == 0)
                    {
                        for (int i = 0; i < m_height; i++)
                        {
                            tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                            (int)DirType.Horizontal, new Vector3(i, 0, cell.m_pos.z));
                            nearCell = FurnitureDataManager.Instance.GetCellById(tid);
                            if (nearCell != null)
                                cellList.Add(nearCell);
                        }
                    }
                    if (cell.m_pos.z == 0)
                    {
                        for (int i = 0; i < m_height; i++)
                        {
                            tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                            (int)DirType.RightVertical, new Vector3(i, cell.m_pos.y, 0));
                            nearCell = FurnitureDataManager.Instance.GetCellById(tid);
                            if (nearCell != null)
                                cellList.Add(nearCell);
                        }
                    }
                    break;
                case (int)DirType.Horizontal:
                    if (cell.m_pos.x == 0)
                    {
                        for (int i = 0; i < m_height; i++)
                        {
                            tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                            (int)DirType.LeftVertical, new Vector3(0, i, cell.m_pos.z));
                            nearCell = FurnitureDataManager.Instance.GetCellById(tid);
                            if (nearCell != null)
                                cellList.Add(nearCell);
                        }
                    }
                    if (cell.m_pos.z == 0)
                    {
                        for (int i = 0; i < m_height; i++)
                        {
                            tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                            (int)DirType.RightVertical, new Vector3(cell.m_pos.x, i, 0));
                            nearCell = FurnitureDataManager.Instance.GetCellById(tid);
                            if (nearCell != null)
                                cellList.Add(nearCell);
                        }
                    }
                    break;
                case (int)DirType.RightVertical:
                    if (cell.m_pos.x == 0)
                    {
                        for (int i = 0; i < m_height; i++)
                        {
                            tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                            (int)DirType.LeftVertical, new Vector3(0, cell.m_pos.y, i));
                            nearCell = FurnitureDataManager.Instance.GetCellById(tid);
                            if (nearCell != null)
                                cellList.Add(nearCell);
                        }
                    }
                    if (cell.m_pos.y == 0)
                    {
                        for (int i = 0; i < m_height; i++)
                        {
                            tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                            (int)DirType.Horizontal, new Vector3(cell.m_pos.x, 0, i));
                            nearCell = FurnitureDataManager.Instance.GetCellById(tid);
                            if (nearCell != null)
                                cellList.Add(nearCell);
                        }
                    }
                    break;
            }
            return cellList;
        }

        /// <summary>
        /// 添加骨骼
        /// </summary>
        /// <param name="furniture">家具信息</param>
        public void SetFurnitureSkin(FurnitureBase furniture)
        {
            // Refused with an error log while the piece is marked unavailable.
            if (!Available)
            {
                Debug.LogError("skin is unloaded");
                return;
            }

            // With a skin already present, the same non-empty path returns at once and a different
            // one unloads the skin so a fresh one is built; an empty path keeps the current skin
            // and carries on.
            if (!string.IsNullOrEmpty(furniture.m_assetsPath) && m_skin != null)
            {
                if (furniture.m_assetsPath == m_assetsPath)
                    return;
                m_skin.Unload();
                m_skin = null;
            }

            // The layer comes from the given furniture's function type: General uses SceneObject,
            // the interactive types and Plant use MissionObjection, and any other type stays on
            // layer 0.
            int layer = 0;
            switch (furniture.m_functionType)
            {
                case FurnitureFunctionType.General:
                    layer = PelroTo.LayerUtils.SceneObject;
                    break;
                case FurnitureFunctionType.DESK:
                case FurnitureFunctionType.SOFA:
                case FurnitureFunctionType.CARPET:
                case FurnitureFunctionType.MISSON:
                case FurnitureFunctionType.Plant:
                    layer = PelroTo.LayerUtils.MissionObjection;
                    break;
            }

            // A new skin is made when there is none, as after the unload above for a new path.
            if (m_skin == null)
            {
                m_skin = FurnitureManager.Instance.NewFurnitureSkin<FurnitureSkin>(layer, this, null);
            }
            // The callback is set before SetSkin so the load completion reaches OnFurnitureStart;
            // SetSkin itself skips loading when the skin already has this path.
            m_skin.SetSkinChangeCallBack(OnFurnitureStart);
            m_skin.SetSkin(furniture.m_assetsPath);
            // The path and the component's link are taken from the argument, not from this object.
            m_assetsPath = furniture.m_assetsPath;
            // The root must exist here; it is posed from the stored position and angles, and the
            // setters keep it in step after this.
            m_skin.Root.localPosition = m_position;
            m_skin.Root.eulerAngles = m_rotation;
            // A call that keeps the skin (an empty path) adds another FurnitureComponent to its
            // root; it does not replace one.
            FurnitureComponent furnitureComponent = m_skin.Root.gameObject.AddComponent<FurnitureComponent>();
            furnitureComponent.SetFurniture(furniture);
        }

        /// <summary>
        /// 放置家具
        /// </summary>
        public void SetFurnitureToCell(CellData cell)
        {

            // When placement fails, the piece is nudged one cell inward and placement is tried
            // again, until it succeeds, no offset cell exists, or an offset cell repeats.
            List<CellData> triedCells = new List<CellData>();
            // nCell starts at the requested cell; when no try fits, m_cellList, m_mainCell and
            // Position keep their earlier values.
            CellData nCell = cell;
            while (nCell != null && !triedCells.Contains(nCell) && !SetFurnitureTRS(nCell))
            {
                // 如果设置不成功则按getMain检测结果偏移
                triedCells.Add(nCell);
                nCell = GetNewOffsetCell(nCell);
            }
        }

        // getMain检测结果偏移
        private CellData GetNewOffsetCell(CellData cell)
        {
            // Steps the main cell back from whichever bound m_tmpOutPos crossed, checked in order:
            // a negative coordinate first, then a coordinate past m_homeHeight or m_homeSize. A
            // negative coordinate moves one up on that axis and one down on the surface's other
            // axis: on RightVertical, x below 0 turns (2, 3, 0) into (3, 2, 0).
            Vector3 t_pos = cell.m_pos;
            switch (m_part)
            {
                case (int)DirType.LeftVertical:
                    if (m_tmpOutPos.y < 0)
                    {
                        t_pos.y += 1;
                        t_pos.z -= 1;
                    }
                    else if (m_tmpOutPos.z < 0)
                    {
                        t_pos.y -= 1;
                        t_pos.z += 1;
                    }
                    else if (m_tmpOutPos.y >= FurnitureDataManager.Instance.m_homeHeight)
                    {
                        t_pos.y -= 1;
                    }
                    else if (m_tmpOutPos.z >= FurnitureDataManager.Instance.m_homeSize)
                    {
                        t_pos.z -= 1;
                    }
                    break;
                case (int)DirType.Horizontal:
                    if (m_tmpOutPos.x < 0)
                    {
                        t_pos.x += 1;
                        t_pos.z -= 1;
                    }
                    else if (m_tmpOutPos.z < 0)
                    {
                        t_pos.x -= 1;
                        t_pos.z += 1;
                    }
                    else if (m_tmpOutPos.x >= FurnitureDataManager.Instance.m_homeSize)
                    {
                        t_pos.x -= 1;
                    }
                    else if (m_tmpOutPos.z >= FurnitureDataManager.Instance.m_homeSize)
                    {
                        t_pos.z -= 1;
                    }
                    break;
                case (int)DirType.RightVertical:
                    if (m_tmpOutPos.x < 0)
                    {
                        t_pos.x += 1;
                        t_pos.y -= 1;
                    }
                    else if (m_tmpOutPos.y < 0)
                    {
                        t_pos.x -= 1;
                        t_pos.y += 1;
                    }
                    else if (m_tmpOutPos.x >= FurnitureDataManager.Instance.m_homeSize)
                    {
                        t_pos.x -= 1;
                    }
                    else if (m_tmpOutPos.y >= FurnitureDataManager.Instance.m_homeHeight)
                    {
                        t_pos.y -= 1;
                    }
                    break;
            }

            // When m_tmpOutPos crossed no bound, t_pos is unchanged and the same cell comes back,
            // which ends the retries in SetFurnitureToCell and Direction because it is already in
            // their tried lists; a null result ends them as well.
            int tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(m_part, t_pos);
            return FurnitureDataManager.Instance.GetCellById(tid);
        }

        /// <summary>
        /// 清除格子附属信息
        /// </summary>
        public void ClearCellInfo()
        {
            // Detaches this piece from every cell of the last placement but keeps m_cellList, so
            // the next placement replaces it or OnFurniturePut registers it again.
            for (int i = 0; i < m_cellList.Count; i++)
            {
                m_cellList[i].RemoveFurniture(this);
            }
        }

        /// <summary>
        /// 设置位置信息
        /// </summary>
        /// <param name="mainCell">主格子坐标</param>
        protected bool SetFurnitureTRS(CellData mainCell)
        {
            // Uses the committed footprint fields; a failed SetMainCell leaves the position and
            // the cells untouched.
            if (!SetMainCell(mainCell, m_cellInfoList))
            {
                return false;
            }
            //! 计算差值，以中心点为基准，位置差值 ＝ 中心点坐标 − 旋转中心点坐标
            Vector3 offset = m_furnitureCenter - m_rotateCenter;
            // 构造TRS变换矩阵
            Matrix4x4 trs = Matrix4x4.identity;
            // Both matrices are pure translations, so their product applied to the origin is the
            // offset plus the main cell, scaled by m_uintLength. A RightVertical 3 by 2 piece has
            // offset (1.5, 1, 0) - (1, 0, 0) = (0.5, 1, 0); at main cell (4, 2, 0) with unit
            // length 2 it lands at (9, 6, 0).
            trs *= Matrix4x4.TRS(offset * m_uintLength, Quaternion.identity, Vector3.one);
            trs *= Matrix4x4.TRS(m_mainCell.m_pos * m_uintLength, Quaternion.identity, Vector3.one);
            Position = trs.MultiplyPoint(Vector3.zero);
            return true;
        }

        /// <summary>
        /// Same placement with a candidate footprint passed in, so RotateFurniture can commit the
        /// swapped sizes only after this succeeds.
        /// </summary>
        protected bool SetFurnitureTRS(CellData mainCell, Vector3 furnitureCenter, Vector3 rotateCenter, List<Vector3> cellInfoList)
        {
            if (!SetMainCell(mainCell, cellInfoList))
            {
                return false;
            }
            //! 计算差值，以中心点为基准，位置差值 ＝ 中心点坐标 − 旋转中心点坐标
            Vector3 offset = furnitureCenter - rotateCenter;
            // 构造TRS变换矩阵
            Matrix4x4 trs = Matrix4x4.identity;
            trs *= Matrix4x4.TRS(offset * m_uintLength, Quaternion.identity, Vector3.one);
            trs *= Matrix4x4.TRS(mainCell.m_pos * m_uintLength, Quaternion.identity, Vector3.one);
            Position = trs.MultiplyPoint(Vector3.zero);
            return true;
        }

        /// <summary>
        /// 上移
        /// </summary>
        /// <param name="needChangePart">需要边界检测</param>
        /// <returns></returns>
        private CellData MoveUP(bool needChangePart = false)
        {
            // Returns the neighbouring cell in the up direction of the current surface, as given
            // by GetCellById. On Horizontal, up is x - 1, and at x 0 with needChangePart it climbs
            // onto LeftVertical at (0, 0, z); UpdatePos changes the part afterwards.
            Vector3 gridPos = m_mainCell.m_pos;
            int tid = 0;
            switch (m_part)
            {
                case (int)DirType.LeftVertical:
                    tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                        m_part, new Vector3(gridPos.x, gridPos.y + 1, gridPos.z));
                    break;
                case (int)DirType.Horizontal:
                    // 边界检查
                    if (gridPos.x - 1 < 0 && needChangePart)      // 边界检查
                        tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                        (int)DirType.LeftVertical, new Vector3(0, 0, gridPos.z));
                    else                                // 正常情况
                        tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                            m_part, new Vector3(gridPos.x - 1, gridPos.y, gridPos.z));
                    break;
                case (int)DirType.RightVertical:
                    tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                        m_part, new Vector3(gridPos.x, gridPos.y + 1, gridPos.z));
                    break;
            }
            return FurnitureDataManager.Instance.GetCellById(tid);
        }

        /// <summary>
        /// 下移
        /// </summary>
        /// <param name="needChangePart">需要边界检测</param>
        /// <returns></returns>
        private CellData MoveDown(bool needChangePart = false)
        {
            // Down is y - 1 on the walls and x + 1 on the floor; at y 0 with needChangePart a wall
            // cell drops to the Horizontal cell along that edge. The RightVertical branch switches
            // Part right away, before UpdatePos compares parts.
            Vector3 gridPos = m_mainCell.m_pos;
            int tid = 0;
            switch (m_part)
            {
                case (int)DirType.LeftVertical:
                    if (gridPos.y - 1 < 0 && needChangePart)      // 边界检查
                        tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                        (int)DirType.Horizontal, new Vector3(0, 0, gridPos.z));
                    else                                // 正常情况
                        tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                            m_part, new Vector3(m_position.x, gridPos.y - 1, gridPos.z));
                    break;
                case (int)DirType.Horizontal:
                    tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                        m_part, new Vector3(gridPos.x + 1, gridPos.y, gridPos.z));
                    break;
                case (int)DirType.RightVertical:
                    if (gridPos.y - 1 < 0 && needChangePart)      // 边界检查
                    {
                        tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                        (int)DirType.Horizontal, new Vector3(gridPos.x, 0, 0));
                        Part = (int)DirType.Horizontal;
                    }
                    else                                // 正常情况
                        tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                            m_part, new Vector3(gridPos.x, gridPos.y - 1, gridPos.z));
                    break;
            }

            return FurnitureDataManager.Instance.GetCellById(tid);
        }

        /// <summary>
        /// 左移
        /// </summary>
        /// <param name="needChangePart">需要边界检测</param>
        /// <returns></returns>
        private CellData MoveLeft(bool needChangePart = false)
        {
            // Left is z - 1 on LeftVertical and on the floor, and x + 1 on RightVertical; crossing
            // z 0 with needChangePart moves onto RightVertical.
            Vector3 gridPos = m_mainCell.m_pos;
            int tid = 0;
            switch (m_part)
            {
                case (int)DirType.LeftVertical:
                    if (gridPos.z - 1 < 0 && needChangePart)      // 边界检查
                        tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                        (int)DirType.RightVertical, new Vector3(0, gridPos.y, 0));
                    else                                // 正常情况
                        tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                            m_part, new Vector3(gridPos.x, gridPos.y, gridPos.z - 1));
                    break;
                case (int)DirType.Horizontal:
                    if (gridPos.z - 1 < 0 && needChangePart)      // 边界检查
                        tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                        (int)DirType.RightVertical, new Vector3(gridPos.x, 0, 0));
                    else                                // 正常情况
                        tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                            m_part, new Vector3(gridPos.x, gridPos.y, gridPos.z - 1));
                    break;
                case (int)DirType.RightVertical:
                    tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                        m_part, new Vector3(gridPos.x + 1, gridPos.y, gridPos.z));
                    break;
            }
            return FurnitureDataManager.Instance.GetCellById(tid);
        }

        /// <summary>
        /// 右移
        /// </summary>
        /// <param name="needChangePart">需要边界检测</param>
        /// <returns></returns>
        private CellData MoveRight(bool needChangePart = false)
        {
            // Right is z + 1 on LeftVertical and on the floor, and x - 1 on RightVertical; at x 0
            // with needChangePart it crosses to LeftVertical at (0, y, 0).
            Vector3 gridPos = m_mainCell.m_pos;
            int tid = 0;
            switch (m_part)
            {
                case (int)DirType.LeftVertical:
                    tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                        m_part, new Vector3(gridPos.x, gridPos.y, gridPos.z + 1));
                    break;
                case (int)DirType.Horizontal:
                    tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                        m_part, new Vector3(gridPos.x, gridPos.y, gridPos.z + 1));
                    break;
                case (int)DirType.RightVertical:
                    if (gridPos.x - 1 < 0 && needChangePart)      // 边界检查
                        tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                        (int)DirType.LeftVertical, new Vector3(0, gridPos.y, 0));
                    else                                // 正常情况
                        tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                            m_part, new Vector3(gridPos.x - 1, gridPos.y, gridPos.z));
                    break;
            }
            return FurnitureDataManager.Instance.GetCellById(tid);
        }

        /// <summary>
        /// 修改了位置（十字操作柄调用）
        /// </summary>
        /// <param name="dir">方向</param>
        public virtual void UpdatePos(MoveDir dir, bool needChange)
        {
            // The piece is released from its cells first and is not registered again here;
            // OnFurniturePut does that. When no target cell exists, nothing else changes.
            ClearCellInfo();
            int oldPart = m_part;
            CellData aimCell = null;
            switch (dir)
            {
                case MoveDir.Up:
                    aimCell = MoveUP(needChange);
                    break;
                case MoveDir.Down:
                    aimCell = MoveDown(needChange);
                    break;
                case MoveDir.Left:
                    // Without needChange, sideways moves still cross onto the neighbouring wall,
                    // except from the floor.
                    if (needChange) aimCell = MoveLeft(needChange);
                    else aimCell = MoveLeft(!(m_part == (int)DirType.Horizontal));
                    break;
                case MoveDir.Right:
                    if (needChange) aimCell = MoveRight(needChange);
                    else aimCell = MoveRight(!(m_part == (int)DirType.Horizontal));
                    break;
                case MoveDir.Stop:
                    break;
            }
            if (aimCell != null)
            {
                // The part switches before placing, since placement resolves the footprint on the
                // target cell's surface.
                if (aimCell.m_part != m_part)
                    Part = aimCell.m_part;
                bool placed = SetFurnitureTRS(aimCell);
                // A failed move onto the floor restores the old part; after any failure that
                // leaves the piece on a wall, CheckChangePart may carry it over to the other wall.
                if (!placed && m_part != oldPart && m_part == (int)DirType.Horizontal)
                    Part = oldPart;
                if (!placed && m_part != (int)DirType.Horizontal)
                {
                    //需要变更朝向
                    CheckChangePart(dir);
                }
            }
        }

        /// <summary>
        /// 位置异常检测变更朝向
        /// </summary>
        /// <param name="dir"></param>
        private void CheckChangePart(MoveDir dir)
        {
            // Only a Left push on LeftVertical or a Right push on RightVertical changes walls. The
            // part is switched first so m_furnitureCenter is rebuilt for the new wall, and that
            // centre coordinate, rounded half up, becomes the new main cell's distance from the
            // corner: width 3 gives 1.5, so 2. If the target cell is missing or the piece does not
            // fit, the part stays switched and the old cells are kept.
            Vector3 gridPos = m_mainCell.m_pos;
            //LeftVertical状态 Left 变更 Right 
            if (dir == MoveDir.Left && m_part == (int)DirType.LeftVertical)
            {
                Part = (int)DirType.RightVertical;
                int tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                    (int)DirType.RightVertical, new Vector3((int)(m_furnitureCenter.x + 0.5f), gridPos.y, 0));
                CellData aimCell = FurnitureDataManager.Instance.GetCellById(tid);
                if (aimCell != null)
                    SetFurnitureTRS(aimCell);
            }
            //RightVertical状态 Right 变更 Left 
            else if (dir == MoveDir.Right && m_part == (int)DirType.RightVertical)
            {
                Part = (int)DirType.LeftVertical;
                int tid = FurnitureDataManager.Instance.CalculateCellIdByPosition(
                    (int)DirType.LeftVertical, new Vector3(0, gridPos.y, (int)(m_furnitureCenter.z + 0.5f)));
                CellData aimCell = FurnitureDataManager.Instance.GetCellById(tid);
                if (aimCell != null)
                    SetFurnitureTRS(aimCell);
            }
        }
        /// <summary>
        /// 旋转输入光标90度
        /// </summary>
        public bool RotateFurniture()
        {
            // Builds the footprint with length and width swapped (length passed as width), tries
            // it at the current main cell, and commits the swap and the new centres only if it
            // fits: a 3 by 2 piece becomes 2 by 3. The angles are left to the Direction setter.
            int tmpLength = m_length;
            int tmpWidth = m_width;
            Vector3 tmpFurnitureCenter = Vector3.zero;
            Vector3 tmpRotateCenter = Vector3.zero;
            List<Vector3> tmpCellInfoList = new List<Vector3>();
            SetFurnitureAbstractInfo(tmpLength, tmpWidth, out tmpFurnitureCenter, out tmpRotateCenter, out tmpCellInfoList);
            if (SetFurnitureTRS(m_mainCell, tmpFurnitureCenter, tmpRotateCenter, tmpCellInfoList))
            {
                m_width = tmpLength;
                m_length = tmpWidth;
                m_furnitureCenter = tmpFurnitureCenter;
                m_rotateCenter = tmpRotateCenter;
                m_cellInfoList = tmpCellInfoList;
                return true;
            }
            return false;
        }

        #endregion

        #region Action
        /// <summary>
        /// 家具被摆放
        /// </summary>
        public virtual void OnFurniturePut()
        {
            // 指向占据的每个格子
            for (int i = 0; i < m_cellList.Count; i++)
            {
                // Registers the piece on every cell of the last placement; ClearCellInfo undoes
                // this.
                m_cellList[i].AddFurniture(this);
            }
        }

        /// <summary>
        /// 家具模型加载完成后的回调
        /// </summary>
        public virtual void OnFurnitureStart(int type = 0)
        {
        }


        // 可选状态下交互
        public virtual void OnFurnitureSelected()
        {
            // Reacts only to pieces in the house list and only outside the building stage, and it
            // needs a loaded skin root as the walk target. The player is sent toward that root
            // unless its current state id is 33, and the click handler runs only for interactive
            // pieces.
            if (FurnitureDataManager.Instance.m_houseFurnitureList.Contains(this) && !FurnitureDataManager.Instance.m_isBuildingStage)
            {
                if (PelnoTra.LPersistentData.localPlayer.fsm.GetCurrentState().GetId() != 33u)
                    PelnoTra.LPersistentData.localPlayer.SetTargetPosition(m_skin.Root.position);

                if (FurnitureDataManager.Instance.FurnitureOnClick != null && IsInteractive)
                    FurnitureDataManager.Instance.FurnitureOnClick(this);
            }
        }

        /// <summary>
        /// 家具被移除
        /// </summary>
        public virtual void OnFurnitureRemove()
        {
            // 清除占格子关系
            ClearCellInfo();
        }

        #endregion

        /// <summary>
        /// Prefix joined to each config path in the constructors.
        /// </summary>
        public static string m_basePath = "Prefab/furniture/";
    }
}
