/*
 * Keeps the client's model of a home room: a grid of numbered cells covering the floor and two
 * walls, the saved furniture layout from the server, the live pieces built on those cells, and who
 * sits on which piece. Server messages bound in Initialize feed this state: the full sync builds
 * cells, floor and wall tiles and saved pieces, while save, delete, build-mode and use results
 * patch it. Build-mode edits stay local in m_tmpAddList and m_tmpChangeList until
 * ReqSaveFurnitureInfo sends them. The save result then turns new pieces into placed ones, while
 * ResetAllFurniture rolls edits back from m_houseData. Leaving the room's map unloads every piece
 * and empties the cell list and layout, which InitData and InitFurnitureList append to without
 * clearing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network.Messages;
using Network;
using Common;

namespace Furniture
{
    /// <summary>
    /// 家园信息管理器
    /// </summary>
    public class FurnitureDataManager : Singleton<FurnitureDataManager>
    {
        #region 变量
        // 家园数据
        public int m_houseLevel;
        /// <summary>
        /// Side length and wall height in cells, taken from area[0] and area[1] of the home level
        /// config on the full sync; upgrades change only the side. Both cell id calculations below
        /// read the height.
        /// </summary>
        public int m_homeSize = 10;
        public int m_homeHeight = 4;
        /// <summary>
        /// The same two measures multiplied by m_unitLength, set in InitData and, for the side, in
        /// UpgradeHomeSize; the default 10 by 4 cells become 40 and 16.
        /// </summary>
        public int m_houseSize = 0;
        public int m_houseHeight = 0;
        /// <summary>
        /// Every cell of the room, with ids from 1 upward in the ring order that CalculatePartById
        /// decodes. InitData and UpgradeHomeSize only append to it; LeaveMap is the only place it
        /// is emptied.
        /// </summary>
        public List<CellData> m_homeCellList = new List<CellData>();
        public int houseWall { get { return m_houseWall; } }
        public int houseFloor { get { return m_houseFloor; } }
        // 家具数据
        public int m_houseWall = 0;
        /// <summary>
        /// m_houseWall and m_houseFloor are the skin ids as last saved on the server, while
        /// m_curWall and m_curFloor hold the ones shown; ReqSaveFurnitureInfo compares the two
        /// pairs to decide whether anything changed.
        /// </summary>
        public int m_houseFloor = 0;
        /// <summary>
        /// Saved layout entries keyed by m_uid. It changes only through server results (full sync,
        /// save, delete) and is what resets and change detection go back to.
        /// </summary>
        private List<HomeLayoutInfo> m_houseData = new List<HomeLayoutInfo>();
        public List<HomeLayoutInfo> houseFurInfoList { get { return m_houseData; } }

        /// <summary>
        /// Pieces known to the server. New pieces wait in m_tmpAddList until a save result gives
        /// them a uid; m_tmpChangeList holds saved pieces whose cell or direction may differ from
        /// m_houseData.
        /// </summary>
        public List<FurnitureBase> m_houseFurnitureList = new List<FurnitureBase>();
        public List<FurnitureBase> m_tmpAddList = new List<FurnitureBase>();
        public List<FurnitureBase> m_tmpChangeList = new List<FurnitureBase>();
        // 环墙环地
        public int m_curFloor = 0;
        /// <summary>
        /// Defaults of 0 for the floor and 1 for the wall match RefreshFloorOrWall, which turns a
        /// wall id of 0 into 1; UnloadAll restores these values.
        /// </summary>
        public int m_curWall = 1;
        /// <summary>
        /// Tile pieces built by RefreshFloorOrWall, one per wall or floor cell; they are never part
        /// of the saved layout.
        /// </summary>
        public List<FurnitureBase> m_houseWallList = new List<FurnitureBase>();
        public List<FurnitureBase> m_houseFloorList = new List<FurnitureBase>();
        // 家园全局状态
        public string m_greetingWord = "";
        /// <summary>
        /// Set only by a successful build-mode reply, and cleared by the full sync and by every
        /// save result.
        /// </summary>
        public bool m_isBuildingStage = false;
        // 家具互动数据
        public List<FurniInteractTrueData> m_interactionDataList = new List<FurniInteractTrueData>();
        #endregion
        #region 网络变量
        /// <summary>
        /// Created only while null, so a repeated Initialize doesn't bind the handlers a second
        /// time.
        /// </summary>
        protected NetMessageReg m_msgReg = null;
        /// <summary>
        /// Resolved when the singleton is constructed. Save, delete, expand and build-mode requests
        /// take the home id from GetMyHomeInfo, while use requests take the current map's home.
        /// </summary>
        private HomeManager m_homeManager = Singleton<HomeManager>.Instance;
        #endregion

        #region 事件
        public delegate void CursorGetFurniture(FurnitureBase furniture);
        public CursorGetFurniture CursorFindFurniture;
        /// <summary>
        /// isSuccess is the server flag, or true when nothing was sent; noChange is true when
        /// ReqSaveFurnitureInfo had nothing to send and for a successful single delete.
        /// </summary>
        public delegate void SaveResult(bool isSuccess, bool noChange);
        public SaveResult GetSaveResult;
        public delegate void FurInfoChange();
        public FurInfoChange FurInfoChangeHandle;
        /// <summary>
        /// Run by Update on each call; UnloadAll drops every subscriber.
        /// </summary>
        public delegate void UpdateFurniture();
        public UpdateFurniture FurnitureUpdateList;
        public delegate void FurnitureClick(FurnitureBase furniture);
        public FurnitureClick FurnitureOnClick;
        public delegate void DeleteFurniture(ulong uid);
        public DeleteFurniture FurnitureDeleteList;
        /// <summary>
        /// Raised only for the local player's role; isUp is true after sitting down and false after
        /// standing up.
        /// </summary>
        public delegate void GetFurnitureInteractionResult(FurnitureInteraction furniture, bool isUp);
        public GetFurnitureInteractionResult GetSelfInteractionResult;
        #endregion

        /// <summary>
        /// Length of one cell; it scales the cell counts into m_houseSize and m_houseHeight and is
        /// handed to every created piece.
        /// </summary>
        public const int m_unitLength = 4;
        /// <summary>
        /// Looks only at m_houseFurnitureList, so plant pieces still waiting in m_tmpAddList don't
        /// make this true.
        /// </summary>
        public bool HasPlant
        { 
            get 
            {
                for (int i = 0; i < m_houseFurnitureList.Count; i++)
				{
					if(m_houseFurnitureList[i].IsPlant)
                        return true;
				}
                return false;
            }
        }
		#region 网络服务端事件
		/// <summary>
		/// 网络事件注册
		/// </summary>
		public override void Initialize()
        {
            base.Initialize();

            if (null == m_msgReg)
            {
                m_msgReg = new NetMessageReg(
                        NetMessageReg.Bind<GS2U_SendAllFurniInfo_Sync>(Recv_InitFurniture),
                        NetMessageReg.Bind<GS2U_UseFurnitrueResult>(Recv_GetPlayerUseFurniture),
                        NetMessageReg.Bind<GS2U_SetGreetingsResult_Sync>(Recv_MasterGreetings),
                        NetMessageReg.Bind<GS2U_SaveFurniTrueResult_Sync>(Recv_SaveFurnitrueResult),
                        NetMessageReg.Bind<GS2U_DelSenceTheFurniTrueResult>(Recv_DeleteFurnitureResult),
                        NetMessageReg.Bind<GS2U_ChangedecorateModelResult>(Recv_ChangeBuildingState)
                        );
            }

            // EnterMap sets up the camera and LeaveMap tears the room down; Uninitialize removes
            // both subscriptions.
            Game.Sig.scene.slot_ChangeMap += EnterMap;
            Game.Sig.scene.slot_LeaveWorldState += LeaveMap;
        }

        /// <summary>
        /// deltaTime isn't used; each call just runs the FurnitureUpdateList subscribers.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (FurnitureUpdateList != null)
                FurnitureUpdateList.Invoke();
        }

        public override void Uninitialize()
        {
            Game.Sig.scene.slot_ChangeMap -= EnterMap;
            Game.Sig.scene.slot_LeaveWorldState -= LeaveMap;

            // 可能不在家园退出游戏时，置为装修模式，等退出建造时就没有反馈了。。
            ReqChangeBuildingState(false);
            EndLocalFurnitureInteraction();
        }

        /// <summary>
        /// 服务端事件：初始化家园数据
        /// </summary>
        /// <param name="msg"></param>
        private void Recv_InitFurniture(GS2U_SendAllFurniInfo_Sync msg)
        {
            m_greetingWord = msg.m_greetings;
            // The level comes from the home of the current map, not from the message.
            m_houseLevel = (int)Singleton<HomeManager>.Instance.GetCurrMapHomeInfo().m_homeLvl;
            // A null layout keeps the previous list, and after LeaveMap that list is empty.
            if (msg.m_betweenExampleData != null)
                m_houseData = msg.m_betweenExampleData;
            // area[0] is used as the side length and area[1] as the wall height, both in cells.
            Database.Cfghome_level homeLvConfig = Database.Cfghome_level.Get(m_houseLevel);
            m_homeSize = homeLvConfig.area[0];
            m_homeHeight = homeLvConfig.area[1];
            m_houseFloor = msg.m_floorID;
            m_houseWall = msg.m_wallID;
            m_isBuildingStage = false;
            // Cells, tiles and saved pieces must exist before seats are applied, because seat data
            // finds pieces by uid in m_houseFurnitureList.
            InitData();
            if (msg.m_interactList != null)
            {
                m_interactionDataList = msg.m_interactList;
                // Seats are filled one second later from a timer; a null list keeps the previous
                // data and schedules nothing.
                TimerUtil.SetTimeOut(1f, () => {
                    InitAllFurnitureInteraction();
                });
            }
            if(FurInfoChangeHandle !=null){ FurInfoChangeHandle(); }
        }

        /// <summary>
        /// 服务端事件：保存家园信息
        /// </summary>
        /// <param name="msg"></param>
        private void Recv_SaveFurnitrueResult(GS2U_SaveFurniTrueResult_Sync msg)
        {
            // The layout below is updated whatever this flag says; the flag is only handed on to
            // GetSaveResult.
            bool isSuccess = msg.m_isSucc;
            m_isBuildingStage = false;
            m_houseWall = msg.m_change_wallID;
            m_houseFloor = msg.m_chang_floorID;
            if (msg.m_change_furnitrueData != null)
            {
                List<HomeLayoutInfo> changeData = msg.m_change_furnitrueData;
                // Each saved entry whose uid appears in the change list is replaced by the
                // server's version; other entries stay as they were.
                for (int i = m_houseData.Count - 1; i >= 0; i--)
                {
                    for (int j = 0; j < changeData.Count; j++)
                    {
                        if (m_houseData[i].m_uid == changeData[j].m_uid)
                        {
                            m_houseData[i] = changeData[j];
                            break;
                        }
                    }
                }
                
            }
            // Each added entry is appended to the layout, and the pending piece whose main cell
            // matches its grid id takes the server uid, joins m_houseFurnitureList and is started.
            // The first pending piece in list order with that cell wins.
            if (msg.m_add_furnitrueData != null)
            {
                List<HomeLayoutInfo> addData = msg.m_add_furnitrueData;
                for (int i = 0; i < addData.Count; i++)
                {
                    m_houseData.Add(addData[i]);
                    for (int j = 0; j < m_tmpAddList.Count; j++)
                    {
                        if (m_tmpAddList[j].MainCell.m_cellId == addData[i].m_gridID)
                        {
                            m_tmpAddList[j].m_uid = addData[i].m_uid;
                            m_houseFurnitureList.Add(m_tmpAddList[j]);
                            m_tmpAddList[j].OnFurnitureStart();
                            break;
                        }
                    }
                }
            }
            // Both pending lists are emptied after matching, so the next ReqSaveFurnitureInfo
            // starts with nothing pending.
            m_tmpChangeList.Clear();
            m_tmpAddList.Clear();
            if (GetSaveResult != null)
                GetSaveResult(isSuccess, false);
            if (FurInfoChangeHandle != null)
                FurInfoChangeHandle();
        }

        /// <summary>
        /// 服务端事件：删除单件家具
        /// </summary>
        /// <param name="msg"></param>
        private void Recv_DeleteFurnitureResult(GS2U_DelSenceTheFurniTrueResult msg)
        {
            // A failed delete changes nothing and raises no event.
            if (msg.m_isSucc)
            {
                // The layout entry must go first: UnloadFurniture sends a delete request for any
                // piece still found in m_houseData, so with the entry gone it unloads the piece
                // locally instead.
                for (int i = 0; i < m_houseData.Count; i++)
                {
                    if (m_houseData[i].m_uid == msg.m_uid)
                    {
                        m_houseData.Remove(m_houseData[i]);
                        break;
                    }
                }
                // GetFurnitureByUid gives null when no placed piece has the uid, and
                // UnloadFurniture then returns at once.
                UnloadFurniture(GetFurnitureByUid(msg.m_uid));
                if (FurnitureDeleteList != null)
                    FurnitureDeleteList(msg.m_uid);
                if (FurInfoChangeHandle != null)
                    FurInfoChangeHandle();
                // Reported with noChange set, so listeners can tell it from a full layout save.
                if (GetSaveResult != null)
                    GetSaveResult(msg.m_isSucc, true);
            }
        }

        /// <summary>
        /// 服务端事件：设置问候语结果
        /// </summary>
        /// <param name="msg"></param>
        private void Recv_MasterGreetings(GS2U_SetGreetingsResult_Sync msg)
        {
            // 暂时无效
        }

        /// <summary>
        /// 服务端事件：进入/退出建造模式
        /// </summary>
        /// <param name="msg"></param>
        private void Recv_ChangeBuildingState(GS2U_ChangedecorateModelResult msg)
        {
            // Any successful reply sets the flag, whether the request entered or left build mode.
            if (msg.m_isSucc)
            {
                m_isBuildingStage = true;
            }
            // The mask panel and the interaction end run even when the reply reports failure.
            OtherRoomPanel otherPanel = Common.UIManager.Instance.FindUISceneByType<OtherRoomPanel>(false);
            if (otherPanel)
            {
                otherPanel.OpenMaskPanel();
            }

            EndLocalFurnitureInteraction();
        }
        #endregion

        #region 家具互动
        /// <summary>
        /// 服务端事件：角色使用家具的结果
        /// </summary>
        /// <param name="msg"></param>
        private void Recv_GetPlayerUseFurniture(GS2U_UseFurnitrueResult msg)
        {
            ChangeFurnitureInteractionInfo(msg);
        }
        #endregion

        #region 网络客户端请求
        /// <summary>
        /// 请求：升级家园尺寸
        /// </summary>
        public void ReqExpandHouse()
        {
            // Only the request is sent; no local state changes here.
            U2GS_UpgradeHomeArea askUpgrade = new U2GS_UpgradeHomeArea();
            GS2U_HomeInfo homeInfo = m_homeManager.GetMyHomeInfo();
            askUpgrade.m_homeID = homeInfo.m_homeID;
            askUpgrade.m_areaID = 1;
            Networker.Instance.SendMessage(askUpgrade);
        }

        /// <summary>
        /// 请求：保存家具信息
        /// </summary>
        public void ReqSaveFurnitureInfo()
        {
            // Nothing is sent when there are no pending adds or moves and the skins match the
            // saved ones. A wall of 1 counts as unchanged over a saved 0, because it is the default
            // that saves as 0. The callback still fires, with noChange set to true.
            if (m_tmpAddList.Count == 0 && m_tmpChangeList.Count == 0 
                && m_curFloor == m_houseFloor && (m_curWall == m_houseWall || (m_curWall == 1 && m_houseWall == 0)))
            {
                if (GetSaveResult != null)
                    GetSaveResult(true, true);
                return;
            }
            // GetFurnitureChangeInfo fills both lists: every pending new piece, and only those
            // moved pieces whose cell or direction differs from the saved entry.
            List<HomeLayoutInfo> addList = new List<HomeLayoutInfo>();
            List<HomeLayoutInfo> changeList = new List<HomeLayoutInfo>();
            GetFurnitureChangeInfo(ref addList, ref changeList);
            U2GS_SaveFurniTrueScheme save = new U2GS_SaveFurniTrueScheme();
            save.m_add_furnitrueData = addList;
            save.m_change_furnitrueData = changeList;
            save.m_chang_floorID = (ushort)m_curFloor;
            save.m_change_wallID = m_curWall == 1 ? (ushort)0 : (ushort)m_curWall;
            GS2U_HomeInfo homeInfo = m_homeManager.GetMyHomeInfo();
            save.m_homeID = homeInfo.m_homeID;
            save.m_areaType = 1;
            Networker.Instance.SendMessage(save);
        }

        /// <summary>
        /// 请求：删除单件家具
        /// </summary>
        /// <param name="uid"></param>
        public void ReqDeleteFurniture(ulong uid)
        {
            // Nothing changes locally until Recv_DeleteFurnitureResult reports success.
            U2GS_DelSenceTheFurniTrue deleteFur = new U2GS_DelSenceTheFurniTrue();
            GS2U_HomeInfo homeInfo = m_homeManager.GetMyHomeInfo();
            deleteFur.m_homeID = homeInfo.m_homeID;
            deleteFur.m_areaType = 1;
            deleteFur.m_uid = uid;
            Networker.Instance.SendMessage(deleteFur);
        }

        /// <summary>
        /// 请求：设置、修改床边问候语
        /// </summary>
        public void ReqSetMasterGreeting()
        { 
            // 暂时无效
        }

        /// <summary>
        /// 请求：进入/退出 建造模式
        /// </summary>
        /// <param name="isBuilding"></param>
        public void ReqChangeBuildingState(bool isBuilding)
        {
            // The local player stands up first, which may send its own use request ahead of this
            // one.
            EndLocalFurnitureInteraction();
            U2GS_ChangedecorateModel changeState = new U2GS_ChangedecorateModel();
            GS2U_HomeInfo homeInfo = m_homeManager.GetMyHomeInfo();
            changeState.m_homeID = homeInfo.m_homeID;
            changeState.m_areaType = 1;
            changeState.m_isDecorate = isBuilding;
            Networker.Instance.SendMessage(changeState);
        }

        /// <summary>
        /// 请求：使用家具，上坐或下坐
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="isUp"></param>
        public void ReqUseFurniture(ulong uid, bool isUp)
        {
            // Unlike the other requests this takes the home id of the current map rather than the
            // player's own home; the seat change is applied when the result reaches
            // ChangeFurnitureInteractionInfo.
            U2GS_UseFurnitrue useFur = new U2GS_UseFurnitrue();
            GS2U_HomeInfo homeInfo = m_homeManager.GetCurrMapHomeInfo();
            useFur.m_homeID = homeInfo.m_homeID;
            useFur.m_areaType = 1;
            useFur.m_itemUID = uid;
            useFur.m_isUp = isUp;
            Networker.Instance.SendMessage(useFur);
        }
        #endregion

        #region 一般方法
        /// <summary>
        /// 刷新家园信息
        /// </summary>
        public void InitData()
        {
            // Ring k holds H cells of one wall, 2k+1 floor cells and H cells of the other wall, so
            // side N gives N squared plus 2NH cells; with N of 10 and H of 4 that is 100 plus 80,
            // ids 1 to 180.
            int count = (int)Math.Pow(m_homeSize, 2) + 2 * (m_homeSize * m_homeHeight);
            // Cells are appended without clearing, so this expects LeaveMap to have emptied
            // m_homeCellList.
            for (int i = 1; i <= count; i++)
            {
                Vector3 dir = new Vector3();
                int part = CalculatePartById(i, out dir);
                CellData cell = new CellData(i, dir, part);
                m_homeCellList.Add(cell);
            }
            m_houseSize = m_homeSize * m_unitLength;
            m_houseHeight = m_homeHeight * m_unitLength;
            // FurnitureManager is set up before any piece is created; InitFurniture then builds
            // tiles, saved pieces and the player position on this same singleton.
            FurnitureManager.Instance.Init();
            Singleton<FurnitureDataManager>.Instance.InitFurniture();
        }

        /// <summary>
        /// 扩充家园大小
        /// </summary>
        /// <param name="newLevel"></param>
        public void UpgradeHomeSize(int newLevel)
        {
            // An unchanged level is ignored, and so is a home whose cells aren't built (outside
            // the home map: its info renamed or upgraded from HomeInfoPanel). Otherwise the new
            // cells are appended after the current last id, because ids run ring by ring outward
            // and a bigger room only adds outer rings.
            if (m_houseLevel == newLevel || m_homeCellList.Count == 0)
                return;
            m_houseLevel = newLevel;
            Database.Cfghome_level homeLvConfig = Database.Cfghome_level.Get(m_houseLevel);
            if (homeLvConfig != null)
            {
                int newSize = homeLvConfig.area[0];
                int difValue = newSize - m_homeSize;
                // The added count is the difference of the two totals N squared plus 2NH; from
                // side 10 to 12 with H of 4 that is 2 times 2 times 4 plus 144 minus 100, so 60
                // new ids, 181 to 240.
                int newCount = 2 * (difValue * m_homeHeight) + (int)Mathf.Pow(newSize, 2) - (int)Math.Pow(m_homeSize, 2);
                int lastId = m_homeCellList[m_homeCellList.Count - 1].m_cellId;
                List<CellData> newCellList = new List<CellData>();
                for (int i = 1; i <= newCount; i++)
                {
                    Vector3 dir = new Vector3();
                    // The height stays m_homeHeight; only the side grows.
                    int part = CalculatePartById(lastId + i, out dir);
                    CellData cell = new CellData(lastId + i, dir, part);
                    newCellList.Add(cell);
                    m_homeCellList.Add(cell);
                }
                // Tiles are rebuilt over all cells, new outer rings included, while m_homeSize
                // still holds the old side; RefreshFloorOrWall reads only the cell list, so this
                // order is harmless to it.
                InitFloorAndWall(true);
                m_homeSize = newSize;
                m_houseSize = m_homeSize * m_unitLength;
            }
            // Runs even when the level has no config, after m_houseLevel has already taken the new
            // value.
            FurnitureManager.Instance.UpdateBarrier();
        }

        /// <summary>
        /// 通过cell id 计算part
        /// </summary>
        /// <param name="cellId"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public int CalculatePartById(int cellId, out Vector3 pos)
        {
            // The id is decoded by peeling off segments until the remainder is zero or below: for
            // ring k the segments are H wall cells, 2k+1 floor cells and H wall cells, with comNum
            // counting the segments taken. The last segment taken gives the part, and the
            // remainder gives the offset within it.
            pos = Vector3.zero;
            int part = 0;
            int comNum = 0;
            int tempValue = cellId;
            // Example with H of 4 and id 75: rings 0 to 4 take 65, ring 5's first wall takes 4
            // leaving 6, and its 11 floor cells leave -5; comNum is 17, so value is 5, part is 2
            // and the position is (5, 0, 5).
            while (tempValue > 0)
            {
                switch (comNum % 3)
                {
                    case 0:
                    case 2:
                        tempValue -= m_homeHeight;
                        break;
                    case 1:
                        tempValue -= Mathf.FloorToInt(comNum / 3) * 2 + 1;
                        break;
                }
                comNum++;
            }
            int value = Mathf.FloorToInt(comNum / 3);
            part = comNum % 3;
            // Part 1 is the wall in the x = 0 plane at depth z = k; its first id is the top row y
            // = H-1 and its last is y = 0.
            if (comNum % 3 == 1)
            {
                pos = new Vector3(0, -tempValue, value);
            }
            else if (comNum % 3 == 2)
            {
                // Floor ring k is the L of cells whose larger coordinate is k: its first k ids run
                // along z = k from x = 0 to k-1, and the rest go from (k, k) down to (k, 0).
                if (Mathf.Abs(tempValue) > value)
                {
                    pos = new Vector3((value + 1) * 2 - 2 + tempValue, 0, value);
                }
                else
                {
                    pos = new Vector3(value, 0, Mathf.Abs(tempValue));
                }
            }
            else
            {
                // Part 3 is the wall in the z = 0 plane at x = k, filled from y = 0 upward; value
                // is k+1 here because the third segment already pushed comNum into the next ring.
                // An id of zero or below skips the loop and lands here with x of -1.
                part = 3;
                pos = new Vector3(value - 1, m_homeHeight + tempValue - 1, 0);
            }
            return part;
        }

        /// <summary>
        /// Inverse of CalculatePartById: each ring i before k adds 2H + 2i + 1 ids, then the part
        /// picks the offset inside ring k. It returns -1 for negative coordinates and, on walls,
        /// for a row of H or more, but not for a ring beyond the room, so GetCenterCell depends on
        /// GetCellById giving null for such ids.
        /// </summary>
        public int CalculateCellIdByPosition(int part, Vector3 pos)
        {
            Vector2 pos2 = Vector2.zero;
            int resultId = 0;
            if (part == 1)
            {
                pos2 = new Vector2(pos.z, pos.y);
                if (pos2.x < 0 || pos2.y < 0 || pos2.y >= m_homeHeight)
                {
                    return -1;
                }
                for (int i = 0; i < pos2.x; i++)
                {
                    resultId += 2 * m_homeHeight + (2 * i + 1);
                }
                // Rows count down on this wall: with H of 4, ring 0 row 3 is id 1 and row 0 is id
                // 4.
                resultId += m_homeHeight - (int)pos2.y;
                return resultId;
            }
            else if (part == 2)
            {
                pos2 = new Vector2(pos.z, pos.x);
                if (pos2.x < 0 || pos2.y < 0)
                {
                    return -1;
                }
                // z greater than x puts the cell on the first leg of the L, at offset H + x + 1 in
                // the ring; otherwise it lies on the second leg, one id further per step down from
                // z = k.
                if (pos2.x > pos2.y)
                {
                    for (int i = 0; i < pos2.x; i++)
                    {
                        resultId += 2 * m_homeHeight + (2 * i + 1);
                    }
                    // Example for the other leg: (x 5, z 5) with H of 4 gives 65 for rings 0 to 4
                    // plus 4 + 6 + 0, so id 75.
                    resultId += m_homeHeight + ((int)pos2.y + 1);
                    return resultId;
                }
                else
                {
                    for (int i = 0; i < pos2.y; i++)
                    {
                        resultId += 2 * m_homeHeight + (2 * i + 1);
                    }
                    resultId += m_homeHeight + ((int)pos2.y + 1) + ((int)pos2.y - (int)pos2.x);
                    return resultId;
                }
            }
            else if (part == 3)
            {
                pos2 = new Vector2(pos.x, pos.y);
                if (pos2.x < 0 || pos2.y < 0 || pos2.y >= m_homeHeight)
                {
                    return -1;
                }
                for (int i = 0; i < pos2.x; i++)
                {
                    resultId += 2 * m_homeHeight + (2 * i + 1);
                }
                // Offset H + 2k + 1 skips ring k's first wall and floor, and rows count upward:
                // with H of 4, (0, 0, 0) is id 6.
                resultId += m_homeHeight + (2 * (int)pos2.x + 1) + ((int)pos2.y + 1);
                return resultId;
            }
            return -1;
        }

        /// <summary>
        /// 通过cellId获取cell信息
        /// </summary>
        /// <param name="cellId"></param>
        /// <returns></returns>
        public CellData GetCellById(int cellId)
        {
            // Linear scan that doesn't stop early, so with duplicate ids the last wins; an id not
            // in the list gives null.
            CellData cell = null;
            for (int i = 0; i < m_homeCellList.Count; i++)
            {
                if (m_homeCellList[i].m_cellId == cellId)
                    cell = m_homeCellList[i];
            }
            return cell;
        }

        /// <summary>
        /// 获取地板或墙体中心cell id
        /// </summary>
        /// <param name="part">墙/地板</param>
        /// <returns></returns>
        public CellData GetCenterCell(int part)
        {
            // Integer halves pick the centre; with side 10 and height 4 the centres are id 67 on
            // part 1, 75 on the floor and 83 on part 3. A part outside 1 to 3 looks up id 0, which
            // no cell has, so the result is null.
            int length = m_homeSize / 2;
            int height = m_homeHeight / 2;
            int targetId = 0;
            switch (part)
            {
                case 1:
                    {
                        targetId = CalculateCellIdByPosition(part, new Vector3(0, height, length));
                        break;
                    }
                case 2:
                    {
                        targetId = CalculateCellIdByPosition(part, new Vector3(length, 0, length));
                        break;
                    }
                case 3:
                    {
                        targetId = CalculateCellIdByPosition(part, new Vector3(length, height, 0));
                        break;
                    }
            }
            return GetCellById(targetId);
        }

        /// <summary>
        /// 是否可以放置家具到当前cell
        /// </summary>
        /// <param name="curCell"></param>
        /// <param name="furnitureType"></param>
        /// <returns></returns>
        public bool CanPutFurnitureIntoCurCell(CellData curCell, FurniturePutType furnitureType)
        {
            // Floor kinds need part 2 and wall kinds part 1 or 3; any other put type is refused.
            int part = curCell.m_part;
            switch (furnitureType)
            {
                case FurniturePutType.Floor:
                case FurniturePutType.FurnitureOnFloor:
                    {
                        if (part == 2)
                            return true;
                        else
                            return false;
                    }
                case FurniturePutType.Wall:
                case FurniturePutType.FurnitureOnWall:
                    {
                        if (part == 1 || part == 3)
                            return true;
                        else
                            return false;
                    }
            }
            return false;
        }

        /// <summary>
        /// 初始化地板墙面
        /// </summary>
        public void InitFloorAndWall(bool isUpgrade = false)
        {
            // isUpgrade forces a rebuild even when the ids equal the shown ones, which the full
            // sync needs because the defaults 0 and 1 already equal an unchanged room's ids.
            RefreshFloorOrWall(true, m_houseFloor, isUpgrade);
            RefreshFloorOrWall(false, m_houseWall, isUpgrade);
        }

        /// <summary>
        /// 刷新地板/墙体
        /// </summary>
        /// <param name="isFloor"></param>
        /// <param name="furnitureId"></param>
        public void RefreshFloorOrWall(bool isFloor = true, int furnitureId = 0, bool isUpgrade = false)
        {
            // A floor id of 0 stays 0 and a wall id of 0 becomes 1, the same default
            // ReqSaveFurnitureInfo writes back as 0.
            furnitureId = isFloor ? furnitureId == 0 ? 0 : furnitureId : furnitureId == 0 ? 1 : furnitureId;
            // Nothing happens when the id is already shown, unless isUpgrade is set.
            if (furnitureId == (isFloor ? m_curFloor : m_curWall) && !isUpgrade)
            {
                return;
            }
            Database.Cfghome_furniture homeConfig = Database.Cfghome_furniture.Get(furnitureId);
            // Without a config entry the old tiles stay and the shown id isn't changed.
            if (homeConfig == null)
            {
                return;
            }
            List<FurnitureBase> fbList = isFloor ? m_houseFloorList : m_houseWallList;
            // Old tiles are unloaded before new ones are made; one tile is built per floor cell,
            // or per cell of either wall.
            ClearAllFurniture(ref fbList);
            List<CellData> cellList = new List<CellData>();
            for (int i = 0; i < m_homeCellList.Count; i++)
			{
                if (m_homeCellList[i].m_part == 2 & isFloor)
                {
                    cellList.Add(m_homeCellList[i]);
                }
                else if (m_homeCellList[i].m_part != 2 && !isFloor)
                {
                    cellList.Add(m_homeCellList[i]);
                }
			} 
            for (int i = 0; i < cellList.Count; i++)
            {
                FurnitureBase wall = new FurnitureBase((int)homeConfig.id, 0, 0, 0, cellList[i], m_unitLength);
                // A tile whose creation fails is left out, leaving that cell bare.
                if (wall.m_furnitureCreateSuccess)
                {
                    wall.Available = true;
                    wall.SetFurnitureSkin(wall);
                    wall.m_skin.id = homeConfig.id;
                    fbList.Add(wall);
                }
            }
            // The shown id is recorded only after a rebuild, so ReqSaveFurnitureInfo compares
            // against what is on screen.
            if (isFloor)
                m_curFloor = furnitureId;
            else
                m_curWall = furnitureId;
        }

        public void InitFurnitureList()
        {
            // Each saved entry is rebuilt on its grid cell and added to m_houseFurnitureList;
            // entries whose cell isn't in the room or whose config is missing are skipped. Nothing
            // is cleared first.
            if (m_houseData.Count > 0)
            {
                for (int i = 0; i < m_houseData.Count; i++)
                {
                    HomeLayoutInfo curFurniture = m_houseData[i];
                    CellData curCell = GetCellById(curFurniture.m_gridID);
                    if (curCell != null)
                    {
                        FurnitureBase curFurn = CreateFurniture(curFurniture.m_itemID, curFurniture.m_roleID, curFurniture.m_uid, (int)curFurniture.m_rotationY, curCell, true);
                        if (curFurn != null)
                            curFurn.OnFurniturePut();
                    }
                }
            }

            // An open HomesteadPanel is refreshed even when there were no entries.
            HomesteadPanel homePan = Common.UIManager.Instance.FindUISceneByType<HomesteadPanel>(false);
            if (homePan != null)
            {
                homePan.UpdateUI();
            }
        }

        /// <summary>
        /// 取消当前所作改变并重置家具信息
        /// </summary>
        public void ResetAllFurniture()
        {
            // Each moved piece goes back to the cell and direction of its saved entry; a piece
            // with no saved entry just drops off the list.
            for (int i = 0; i < m_tmpChangeList.Count; i++)
            {
                FurnitureBase tmpFur = m_tmpChangeList[i];
                for (int j = 0; j < m_houseData.Count; j++)
                {
                    if (m_houseData[j].m_uid == tmpFur.m_uid)
                    {
                        tmpFur.ClearCellInfo();
                        CellData tmpCell = GetCellById(m_houseData[j].m_gridID);
                        if (tmpCell != null)
                            tmpFur.SetFurnitureToCell(tmpCell);
                        tmpFur.Direction = m_houseData[j].m_rotationY;
                        tmpFur.OnFurniturePut();
                        break;
                    }
                }
            }
            m_tmpChangeList.Clear();
            // Pending new pieces have no saved state to go back to, so they are unloaded.
            ClearAllFurniture(ref m_tmpAddList);
        }

        /// <summary>
        /// Restores one piece the same way ResetAllFurniture does, but leaves m_tmpChangeList
        /// unchanged; a uid with no saved entry leaves the piece where it is.
        /// </summary>
        public void ResetFurnitureToUid(FurnitureBase tmpFurn)
        {
            for (int j = 0; j < m_houseData.Count; j++)
            {
                if (m_houseData[j].m_uid == tmpFurn.m_uid)
                {
                    tmpFurn.ClearCellInfo();
                    CellData tmpCell = GetCellById(m_houseData[j].m_gridID);
                    if (tmpCell != null)
                        tmpFurn.SetFurnitureToCell(tmpCell);
                    tmpFurn.Direction = m_houseData[j].m_rotationY;
                    tmpFurn.OnFurniturePut();
                    break;
                }
            }
        }

        /// <summary>
        /// The factory chooses the piece class from the config's function type. Only with isInit is
        /// the piece added to m_houseFurnitureList; otherwise the caller decides which list tracks
        /// it. A missing config or failed create gives null.
        /// </summary>
        public FurnitureBase CreateFurniture(int furnitureId, ulong ownerId, ulong uId, int dir, CellData cell, bool isInit = false)
        {
            Database.Cfghome_furniture config = Database.Cfghome_furniture.Get(furnitureId);
            if (config != null)
            {
                FurnitureInfo furInfo = new FurnitureInfo(config.id, ownerId, uId, dir, cell, m_unitLength);
                FurnitureBase createResult = FurnitureFactory.Create((FurnitureFunctionType)config.function, furInfo);
                if (createResult != null && createResult.m_furnitureCreateSuccess)
                {
                    createResult.Available = true;
                    createResult.SetFurnitureSkin(createResult);
                    createResult.m_skin.id = config.id;
                    if (isInit)
                    {
                        m_houseFurnitureList.Add(createResult);
                    }
                    return createResult;
                }
            }
            return null;
        }

        public void UnloadFurniture(FurnitureBase furn)
        {
            if (furn == null)
            {
                return;
            }
            // A piece whose uid is still in the saved layout isn't unloaded here: a delete request
            // goes out instead, after a confirm dialog if it is a plant piece holding a plant, and
            // Recv_DeleteFurnitureResult calls this again once the entry is gone.
            if (furn.m_uid != 0)
            {
                for (int i = 0; i < m_houseData.Count; i++)
                {
                    if (m_houseData[i].m_uid == furn.m_uid)
                    {
                        if (furn.IsPlant && IsFurnitureHasPlant(furn))
                        {
                            ButtonInformation btnInfo = new ButtonInformation();
                            ButtonInformation btnInfo2 = new ButtonInformation();
                            string dialogText = Locale.TextManager.GetText_S(Locale.TextDef.home_harvestlost);
                            btnInfo.buttonFunc = () =>
                            {
                                ReqDeleteFurniture(m_houseData[i].m_uid);
                            };
                            btnInfo.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                            btnInfo2.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, dialogText, btnInfo, btnInfo2, 0, MsgPriority.Low, true);
                            return;
                        }
                        else
                        {
                            ReqDeleteFurniture(m_houseData[i].m_uid);
                            return;
                        }
                    }
                }
            }
            // Pieces with uid 0 or no saved entry are unloaded at once and removed from all three
            // piece lists.
            FurnitureManager.Instance.UnloadSkin(furn.m_skin);
            furn.OnFurnitureRemove();
            if (m_houseFurnitureList.Contains(furn))
                m_houseFurnitureList.Remove(furn);
            if (m_tmpAddList.Contains(furn))
                m_tmpAddList.Remove(furn);
            if (m_tmpChangeList.Contains(furn))
                m_tmpChangeList.Remove(furn);
        }

        private void ClearAllFurniture(ref List<FurnitureBase> curList)
        {
            // Walks backward so each removal doesn't shift items still to visit; every skin is
            // unloaded and every piece told it was removed.
            for (int i = curList.Count - 1; i >= 0; i--)
            {
                FurnitureManager.Instance.UnloadSkin(curList[i].m_skin);
                curList[i].OnFurnitureRemove();
                curList.Remove(curList[i]);
            }
            curList.Clear();
        }

        public FurnitureCursor CreateFurnitureCursor(CellData cell, FurnitureBase baseFurniture = null)
        {
            Database.Cfghome_furniture cursorConfig = Database.Cfghome_furniture.Get(1000);
            if (cursorConfig != null)
            {
                // With a base piece the cursor starts on that piece's main cell and the cell
                // argument is ignored.
                cell = baseFurniture == null ? cell : baseFurniture.m_mainCell;
                FurnitureCursor cursor = new FurnitureCursor(1000, cell, m_unitLength, baseFurniture);

                cursor.SetFurnitureSkin(PelroTo.LayerUtils.TerrainMesh);
                cursor.m_skin.id = cursorConfig.id;
                return cursor;
            }
            return null;
        }

        public void UnloadCursor(FurnitureCursor cursor)
        {
            if (cursor == null)
            {
                return;
            }
            // Each skin the cursor holds is unloaded, then the list is emptied.
            if (cursor.m_skinList != null && cursor.m_skinList.Count > 0)
            {
                for (int i = 0; i < cursor.m_skinList.Count; i++)
                {
                    cursor.m_skinList[i].skin.Unload();
                }
            }
            cursor.m_skinList.Clear();
        }

        private void GetFurnitureChangeInfo(ref List<HomeLayoutInfo> addList, ref List<HomeLayoutInfo> changeList)
        {
            // Every pending new piece is reported with its own uid, item, function type, main cell
            // and direction.
            for (int i = 0; i < m_tmpAddList.Count; i++)
            {
                FurnitureBase addFur = m_tmpAddList[i];
                HomeLayoutInfo newData = new HomeLayoutInfo();
                newData.m_uid = addFur.m_uid;
                newData.m_roleID = addFur.m_roleId;
                newData.m_itemID = (ushort)addFur.m_id;
                newData.m_type = (byte)addFur.FunctionType;
                newData.m_gridID = addFur.MainCell.m_cellId;
                newData.m_rotationY = (byte)addFur.Direction;
                addList.Add(newData);
            }
            // A moved piece is reported only if its main cell or direction differs from its saved
            // entry; identity fields come from the saved entry, and a piece with no saved entry is
            // skipped.
            for (int i = 0; i < m_tmpChangeList.Count; i++)
            {
                for (int j = 0; j < m_houseData.Count; j++)
                {
                    if (m_houseData[j].m_uid == m_tmpChangeList[i].m_uid)
                    {
                        HomeLayoutInfo olgData = m_houseData[j];
                        FurnitureBase twinFur = m_tmpChangeList[i];
                        if (olgData.m_gridID != twinFur.MainCell.m_cellId || olgData.m_rotationY != twinFur.Direction)
                        {
                            HomeLayoutInfo newData = new HomeLayoutInfo();
                            newData.m_uid = olgData.m_uid;
                            newData.m_roleID = olgData.m_roleID;
                            newData.m_itemID = olgData.m_itemID;
                            newData.m_type = olgData.m_type;
                            newData.m_gridID = twinFur.MainCell.m_cellId;
                            newData.m_rotationY = (byte)twinFur.Direction;
                            changeList.Add(newData);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 进入家园卧室地图时设置相机与宠物
        /// </summary>
        private void EnterMap(Database.Cfgmapsetting map)
        {
            // Only for this map type and subtype: the camera leaves the build setup, and a pet
            // whose status is BattleIn is asked to hide.
            if (map.type == 3 && map.subtype == 31)
            {
                FurnitureManager.Instance.InitOrEndBuildCameraSet(false);

                // 出战中的宠物隐藏
                MountAndPet.MAPNode battleInfo = MountAndPet.MAndPManager.Instance.CurBattleInfo;
                if (battleInfo != null && battleInfo.Status == MountAndPet.TState.BattleIn)
                {
                    U2GS_HideMountPet hidePet = new U2GS_HideMountPet();
                    Networker.Instance.SendMessage(hidePet);
                }
            }
        }

        private void LeaveMap(PelnoTra.Scene scene)
        {
            if (scene == null)
            {
                return;
            }
            // The config of the scene being left decides whether teardown runs, using the same
            // type and subtype as EnterMap.
            Database.Cfgmapsetting map = Database.Cfgmapsetting.Get(scene.mapId);
            if (map.type == 3 && map.subtype == 31)
            {
                WorldState.activeScene.GetLocalPlayer().gameObject.SetActive(true);
                HomesteadPanel con = Common.UIManager.Instance.FindUISceneByType<HomesteadPanel>(false);
                if (con != null)
                {
                    con.ResetPlant();
                }
                // Pieces, tiles and skins are unloaded, then cells and layout emptied; InitData
                // and InitFurnitureList append without clearing, so this emptying keeps the next
                // visit from stacking a second room on the first.
                UnloadAll();
                m_homeCellList.Clear();
                m_houseData.Clear();
                FurnitureManager.Instance.PreDestroy();
            }
        }

        public void UnloadAll()
        {
            // Placed, pending, moved, wall and floor pieces are all unloaded.
            ClearAllFurniture(ref m_houseFurnitureList);
            ClearAllFurniture(ref m_tmpAddList);
            ClearAllFurniture(ref m_tmpChangeList);
            ClearAllFurniture(ref m_houseWallList);
            ClearAllFurniture(ref m_houseFloorList);
            FurnitureManager.Instance.UnloadAllSkin();
            // Shown ids return to the defaults they have at construction.
            m_curFloor = 0;
            m_curWall = 1;
            FurnitureUpdateList = null;
        }

        public FurnitureBase GetFurnitureByUid(ulong uid)
        {
            // Returns the first placed piece with the uid, or null; pending new pieces and tiles
            // aren't searched.
            for (int i = 0; i < m_houseFurnitureList.Count; i++)
            {
                if (m_houseFurnitureList[i].m_uid == uid)
                {
                    return m_houseFurnitureList[i];
                }
            }
            return null;
        }

        public void UpdatePlantOnFurniture(Plant plant, PlantTrans plantTrans)
        {
            // Does nothing unless the uid belongs to a placed FurniturePlant.
            FurniturePlant furn = GetFurnitureByUid(plant.m_itemUid) as FurniturePlant;
            if (furn == null)
            {
                return;
            }
            // An empty resUrl clears the plant shown on the piece by passing null.
            if (!String.IsNullOrEmpty(plantTrans.resUrl))
            {
                furn.UpdatePlant(plant);
            }
            else
            {
                furn.UpdatePlant(null);
            }

        }

        public bool IsFurnitureHasPlant(FurnitureBase furn)
        {
            FurniturePlant plantFurn = furn as FurniturePlant;
            if (plantFurn != null)
            {
                return plantFurn.HasPlant;
            }
            return false;
        }
        #endregion

        public void InitFurniture()
        {
            // Tiles first, then saved pieces, then the player is moved to the door corner.
            InitFloorAndWall(true);
            InitFurnitureList();
            SetPlayerToDoor();
        }

        public void SetPlayerToDoor()
        {
            // The door corner is the far floor cell: with side 10 the player goes to (36, 0, 36),
            // using 4 as the cell length.
            PelnoTra.LPersistentData.localPlayer.SetPosition(new Vector3((m_homeSize - 1) * 4, 0f, (m_homeSize - 1) * 4));
            PelnoTra.LPersistentData.localPlayer.SetTargetPosition(Vector3.zero);
            U2GS_Telesport tele = new U2GS_Telesport();
           
                tele = new U2GS_Telesport();
                // The same value goes into m_x and m_y as into x and z of the local position
                // above.
                tele.m_x = (m_homeSize - 1) * 4;
                tele.m_y = (m_homeSize - 1) * 4;
                Networker.Instance.SendMessage(tele);
        }

        #region 家具互动方法
        /// <summary>
        /// 初始化家园所有家具互动数据
        /// </summary>
        public void InitAllFurnitureInteraction()
        {
            // Seat ids from the server start at 1 and StartInteraction takes them from 0, so seat
            // 1 is index 0. Entries whose piece isn't a placed FurnitureInteraction are skipped
            // but stay in the list.
            for (int i = 0; i < m_interactionDataList.Count; i++)
            {
                FurnitureInteraction tmpFur = GetFurnitureByUid(m_interactionDataList[i].m_itemUID) as FurnitureInteraction;
                if (tmpFur != null && m_interactionDataList[i].m_playerList != null)
                {
                    for (int j = 0; j < m_interactionDataList[i].m_playerList.Count; j++)
                    {
                        tmpFur.StartInteraction(m_interactionDataList[i].m_playerList[j].m_roleID, m_interactionDataList[i].m_playerList[j].m_seatID - 1);
                        // GetSelfInteractionResult fires with isUp true for each seat the local
                        // player holds.
                        if (m_interactionDataList[i].m_playerList[j].m_roleID == PelnoTra.LPersistentData.localPlayer.props.id)
                        {
                            if (GetSelfInteractionResult != null)
                                GetSelfInteractionResult(tmpFur, true);
                        }
                    }
                }
            }
        }

        public void ChangeFurnitureInteractionInfo(GS2U_UseFurnitrueResult data)
        {
            // A result for a piece that isn't a placed FurnitureInteraction is dropped without
            // touching seat data or raising the event.
            FurnitureInteraction tmpFur = GetFurnitureByUid(data.m_itemUID) as FurnitureInteraction;
            if (tmpFur == null)
            {
                return;
            }
            bool isFind = false;
            // Every entry with the item uid is updated: sitting adds the player, standing ends the
            // interaction on each of that role's seats and removes it.
            for (int i = 0; i < m_interactionDataList.Count; i++)
            {
                if (m_interactionDataList[i].m_itemUID == data.m_itemUID)
                {
                    if (data.m_isUp)
                    {
                        // 直接增加数据即可
                        tmpFur.StartInteraction(data.m_roleID, data.m_seatID - 1);
                        FurniTruePlayerInfo playerInfo = new FurniTruePlayerInfo();
                        playerInfo.m_roleID = data.m_roleID;
                        playerInfo.m_seatID = data.m_seatID;
                        if (m_interactionDataList[i].m_playerList == null)
                            m_interactionDataList[i].m_playerList = new List<FurniTruePlayerInfo>();
                        m_interactionDataList[i].m_playerList.Add(playerInfo);
                    }
                    else
                    {
                        if (m_interactionDataList[i].m_playerList != null)
                        {
                            for (int j = 0; j < m_interactionDataList[i].m_playerList.Count; j++)
                            {
                                if (data.m_roleID == m_interactionDataList[i].m_playerList[j].m_roleID)
                                {
                                    tmpFur.EndInteraction(data.m_roleID, m_interactionDataList[i].m_playerList[j].m_seatID - 1);
                                    m_interactionDataList[i].m_playerList.RemoveAt(j);
                                }
                            }
                        }
                    }
                    isFind = true;
                }
            }
            // Sitting on a piece with no entry yet creates one holding just that seat.
            if (data.m_isUp && !isFind)
            {
                tmpFur.StartInteraction(data.m_roleID, data.m_seatID - 1);
                FurniInteractTrueData interactiontData = new FurniInteractTrueData();
                interactiontData.m_roleID = data.m_roleID;
                interactiontData.m_itemUID = data.m_itemUID;
                interactiontData.m_playerList = new List<FurniTruePlayerInfo>();
                FurniTruePlayerInfo playerInfo = new FurniTruePlayerInfo();
                playerInfo.m_roleID = data.m_roleID;
                playerInfo.m_seatID = data.m_seatID;
                interactiontData.m_playerList.Add(playerInfo);
                m_interactionDataList.Add(interactiontData);
            }
            // Only the local player's role raises GetSelfInteractionResult.
            if (data.m_roleID == PelnoTra.LPersistentData.localPlayer.props.id)
            {
                if (GetSelfInteractionResult != null)
                    GetSelfInteractionResult(tmpFur, data.m_isUp);
            }
        }
        /// <summary>
        /// 结束本地角色的家具互动
        /// </summary>
        public void EndLocalFurnitureInteraction()
        {
            // The panel is reset whatever state the player is in.
            FurnitureInteractionPanel farPanel = Common.UIManager.Instance.FindUISceneByType<FurnitureInteractionPanel>(false);
            // 关闭UI 
            if (farPanel != null)
            {
                farPanel.ResetPanel();
            }
            // A seat is looked up only when the local player's state machine reports state 33; the
            // break leaves only the inner loop, so the last entry listing the player decides the
            // uid.
            if (PelnoTra.LPersistentData.localPlayer.fsm.GetCurrentState().GetId() == 33u)
            {
                ulong uid = 0;
                for (int i = 0; i < m_interactionDataList.Count; i++)
                {
                    if (m_interactionDataList[i].m_playerList != null)
                    {
                        for (int j = 0; j < m_interactionDataList[i].m_playerList.Count; j++)
                        {
                            if (m_interactionDataList[i].m_playerList[j].m_roleID == PelnoTra.LPersistentData.localPlayer.props.id)
                            {
                                uid = m_interactionDataList[i].m_itemUID;
                                break;
                            }
                        }
                    }
                }
                // The piece ends the interaction locally and a stand request is sent; the entry in
                // m_interactionDataList is removed only when a use result with m_isUp false
                // reaches ChangeFurnitureInteractionInfo.
                if (uid != 0)
                {
                    FurnitureInteraction outFur = GetFurnitureByUid(uid) as FurnitureInteraction;
                    // 更新本地数据，起身，状态转换
                    outFur.EndInteraction();

                    ReqUseFurniture(uid, false);
                }
            }
        }
        #endregion
    }
}
