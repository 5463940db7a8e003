/*
 * Drives the home-furnishing screen, where a build mode lets the player place, move, rotate,
 * delete and save furniture through the shared furniture data manager. Entering build mode creates
 * a cursor. Item clicks then create furniture at the cursor's cell, and direction buttons move
 * that furniture together with the cursor. Apply commits the placement, while Delete and Choice
 * act on furniture the data manager reports under the cursor. Two fields are shared across
 * handlers: m_controlFurn (mirrored into the manager's m_curContrlFurniture) is the piece being
 * moved, and m_curSelectFurn is the piece Delete targets. Saving is asynchronous, and build mode
 * ends only in OnSaveResult.
 */
using UnityEngine;
using Common;
using Database;

public class FurniturePanel : UIScene
{
    private PelroTo.BaseScene m_scene;
    private int m_homeSize;
    private int m_unitlength;

    /// <summary>
    /// The piece currently being moved; it is cleared on Apply, on Delete and when a new item is
    /// picked.
    /// </summary>
    private Furniture.FurnitureBase m_controlFurn;
    private Furniture.FurnitureBase m_curSelectFurn;
    /// <summary>
    /// Exists only during build mode: it is created in ChangeForBuild(true) and unloaded on a
    /// successful save or on destroy.
    /// </summary>
    private FurnitureCursor m_cursor;
    /// <summary>
    /// Set by clicks and presses on the direction buttons, and reset to Stop when a button is
    /// released.
    /// </summary>
    private MoveDir m_moveDir;

    private Transform m_buildTrans;
    private TweenPosition m_tweenPos;
    private Transform m_setBtn; //放置设施
    private UILabel m_setBtnLab;
    private Transform m_applyBtn; //应用
    private Transform m_deleteBtn; //删除
    private Transform m_choiceBtn; //选中
    private Transform m_rotateBtn;

    private UIPanel m_panel;
    private UIGrid m_grid;
    private Transform m_clone;

    private Transform m_moveBtnLeft;
    private Transform m_moveBtnRight;
    private Transform m_moveBtnTop;
    private Transform m_moveBtnDown;
    private Vector2 m_dragVec = Vector2.zero;
    private Vector3 m_moveVec = Vector3.zero;
    private Vector3 m_dragCameraPos = Vector3.zero;
    /// <summary>
    /// Held-button time in seconds, reset on every direction click and after each 2-second
    /// interval.
    /// </summary>
    private float m_timer = 0;

    private Furniture.FurnitureDataManager m_dataManager;
    private Furniture.FurnitureManager m_manager;

    #region 打开关闭
    public static FurniturePanel Open()
    {
        // A panel that already exists is reactivated rather than loaded again, so repeated Open
        // calls share one instance.
        FurniturePanel panel = UIManager.Instance.FindUISceneByType<FurniturePanel>();
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<FurniturePanel>("UI/Panel/FurniturePanel/FurniturePanel", false, true);
        }
        else
        {
            panel.rootGameObject.SetActive(true);
        }
        return panel;
    }

    public static void Close()
    {
        FurniturePanel panel = UIManager.Instance.FindUISceneByType<FurniturePanel>();
        if (panel != null)
            UIManager.Instance.CloseScene(panel);
    }
    #endregion

    #region 重写函数
    protected override void OnUIResLoaded()
    {
        m_dataManager = Furniture.FurnitureDataManager.Instance;
        m_manager = Furniture.FurnitureManager.Instance;
        m_scene = WorldState.activeScene;
        m_homeSize = m_dataManager.m_homeSize;
        // Passed halved to GetCenterCell when the cursor is created, so the argument is 4 / 2 = 2.
        m_unitlength = 4;

        m_buildTrans = _rootTransform.FindChild("Bottom/Build");
        m_buildTrans.gameObject.SetActive(false);
        m_tweenPos = m_buildTrans.GetComponent<TweenPosition>();
        m_panel = _rootTransform.FindChild("Bottom/Build/Panel").GetComponent<UIPanel>();
        m_clone = _rootTransform.FindChild("Bottom/Build/Clone");
        m_grid = _rootTransform.FindChild("Bottom/Build/Panel").GetComponent<UIGrid>();

        m_setBtn = _rootTransform.FindChild("Bottom/Set");
        m_setBtnLab = m_setBtn.FindChild("Label").GetComponent<UILabel>();
        UIEventListener.Get(m_setBtn.gameObject).onClick = OnClickSet;
        m_applyBtn = _rootTransform.FindChild("Bottom/Apply");
        UIEventListener.Get(m_applyBtn.gameObject).onClick = OnClickApply;
        m_deleteBtn = _rootTransform.FindChild("Bottom/Delete");
        UIEventListener.Get(m_deleteBtn.gameObject).onClick = OnClickDelete;
        // Delete and Choice stay hidden until a furniture piece is created or found under the
        // cursor.
        m_deleteBtn.gameObject.SetActive(false);
        m_choiceBtn = _rootTransform.FindChild("Bottom/Choice");
        UIEventListener.Get(m_choiceBtn.gameObject).onClick = OnClickChoice;
        m_choiceBtn.gameObject.SetActive(false);
        m_rotateBtn = _rootTransform.FindChild("Bottom/Build/rotate");
        UIEventListener.Get(m_rotateBtn.gameObject).onClick = OnClickRotate;

        m_moveBtnLeft = _rootTransform.FindChild("Bottom/Build/Driction/Left");
        m_moveBtnRight = _rootTransform.FindChild("Bottom/Build/Driction/Right");
        m_moveBtnTop = _rootTransform.FindChild("Bottom/Build/Driction/Top");
        m_moveBtnDown = _rootTransform.FindChild("Bottom/Build/Driction/Down");
        // Each direction button stores its MoveDir as the listener parameter, which OnClickDri and
        // OnPressDir read back.
        UIEventListener.Get(m_moveBtnLeft.gameObject).parameter = MoveDir.Left;
        UIEventListener.Get(m_moveBtnRight.gameObject).parameter = MoveDir.Right;
        UIEventListener.Get(m_moveBtnTop.gameObject).parameter = MoveDir.Up;
        UIEventListener.Get(m_moveBtnDown.gameObject).parameter = MoveDir.Down;
        UIEventListener.Get(m_moveBtnLeft.gameObject).onClick = OnClickDri;
        UIEventListener.Get(m_moveBtnRight.gameObject).onClick = OnClickDri;
        UIEventListener.Get(m_moveBtnTop.gameObject).onClick = OnClickDri;
        UIEventListener.Get(m_moveBtnDown.gameObject).onClick = OnClickDri;

        UIEventListener.Get(m_moveBtnLeft.gameObject).onPress = OnPressDir;
        UIEventListener.Get(m_moveBtnRight.gameObject).onPress = OnPressDir;
        UIEventListener.Get(m_moveBtnTop.gameObject).onPress = OnPressDir;
        UIEventListener.Get(m_moveBtnDown.gameObject).onPress = OnPressDir;


        // Clearing first leaves only the empty delegate added below on the tween's finish event.
        m_tweenPos.onFinished.Clear();

        EventDelegate.Add(m_tweenPos.onFinished, delegate()
        {
        });
        // The data manager calls back into this panel with the furniture found under the cursor
        // (or null) and with each save result.
        m_dataManager.CursorFindFurniture = GetFurnitureByCursor;
        m_dataManager.GetSaveResult = OnSaveResult;
    }

    protected override void OnStart()
    {
        InitFurniture();
        InitPanel();
    }

    public override void OnUpdate()
    {
        // While building with a direction held, this adds up time and logs the held direction
        // every 2 seconds; it does not move anything itself.
        if (m_manager.Building && isDriPress)
        {
            m_timer += Time.deltaTime;
            if (m_timer > 2.0f)
            {
                Debug.LogError(m_moveDir);
                m_timer = 0;
            }
        }
    }

    protected override void OnPreDestroy()
    {
        // The cursor is non-null only when the panel is destroyed mid-build, so it is unloaded
        // here.
        if (m_cursor != null)
            m_dataManager.UnloadCursor(m_cursor);
        m_controlFurn = null;
        m_curSelectFurn = null;
        m_cursor = null;
    }
    #endregion

    #region 逻辑功能
    private void InitFurniture()
    {
    }

    //检查角色是否可以移动到目标点
    public bool PreRoleMove(Vector2 pos)
    {
        return true;
    }

    private void InitPanel()
    {
        UpdateItemPanel();
    }

    /// <summary>
    /// Adds one grid child per config row whose type is not Default, named by id and labelled
    /// id_type_name. For example, id 101, type 2, name Sofa gives 101_2_Sofa. The grid is
    /// repositioned once after all children are added.
    /// </summary>
    private void UpdateItemPanel()
    {
        Cfghome_furniture[] arr = Cfghome_furniture.GetAll();
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i].type != (int)Furniture.FurniturePutType.Default)
            {
                GameObject backPack = NGUITools.AddChild(m_panel.gameObject, m_clone.gameObject);
                backPack.name = arr[i].id.ToString();
                backPack.transform.FindChild("Name").GetComponent<UILabel>().text = arr[i].id + "_" + arr[i].type + "_" + arr[i].name;
                UIEventListener.Get(backPack).parameter = arr[i];
                UIEventListener.Get(backPack).onClick = OnFurnItemClick;
            }
        }
        m_grid.Reposition();
    }

    private void FurnSkinMove(MoveDir dir)
    {
        // Without a controlled piece that has a skin, only the cursor moves (flag true). Otherwise
        // the furniture and the cursor move together with flag false. The direction comes from
        // m_moveDir, which OnClickDri sets before calling.
        if (m_controlFurn == null || m_controlFurn.m_skin == null)
        {
            m_cursor.UpdatePos(m_moveDir, true);
            return;
        }

        m_controlFurn.UpdatePos(m_moveDir, false);
        m_cursor.UpdatePos(m_moveDir, false);
    }

    private void ChangeForBuild(bool isBuild)
    {
        m_tweenPos.enabled = true;
        if (isBuild)
        {
            // This toggles rather than sets the flag; OnClickSet passes !Building, so entering
            // build mode flips it from false to true.
            m_manager.Building = !m_manager.Building;
            m_buildTrans.gameObject.SetActive(true);
            m_tweenPos.PlayForward();
            m_setBtnLab.text = "保存方案！";
            // The cursor starts at the home's center cell, found with argument 2.
            m_cursor = m_dataManager.CreateFurnitureCursor(m_dataManager.GetCenterCell(m_unitlength / 2));
        }
        else
        {
            // Leaving build mode only sends the save request; the flag, drawer and cursor are
            // restored in OnSaveResult when the save succeeds.
            m_dataManager.ReqSaveFurnitureInfo();
           
        
        }
    }
    #endregion

    #region 按钮操作
    private void OnFurnItemClick(GameObject go)
    {
        Cfghome_furniture fur = UIEventListener.Get(go).parameter as Cfghome_furniture;
        if (fur == null)
            return;
        // Floor and wall ids skip the stock check. The owned count minus pending additions of the
        // same id must stay above zero. For example, 3 owned with 3 already in m_tmpAddList gives
        // 0, so the click is refused.
        if (fur.id!=(int)Furniture.FurnitureServerType.Floor&&fur.id!=(int)Furniture.FurnitureServerType.Wall)
        {
            int total = (int)Goods.BackpackInfoManager.GetItemNum((int)Bussiness.GoodsType.GOODSTYPE_HOUSE, fur.id, false);
            int temp = 0;
            for (int i = 0; i < m_dataManager.m_tmpAddList.Count; i++)
            {
                if (m_dataManager.m_tmpAddList[i].m_id == fur.id)
                    temp = temp + 1;
            }
            if (total - temp <= 0)
            {
                Debug.Log("当前背包里面没有此家具！");
                return;
            }
        }
        // A piece still being placed (not yet applied) is unloaded before the new pick replaces
        // it.
        if (m_controlFurn != null && m_controlFurn.m_skin != null)
        {
             
            
            m_dataManager.UnloadFurniture(m_controlFurn);
          
            
            
            m_curSelectFurn = null;
        }
       
        m_controlFurn = null;
        m_manager.m_curContrlFurniture = null;
        
                
           
            // Floor and wall items repaint the whole floor or wall instead of creating a movable
            // piece; the first argument chooses floor.
            if (fur.type == (int)Furniture.FurniturePutType.Floor || fur.type == (int)Furniture.FurniturePutType.Wall)
            {

                m_dataManager.RefreshFloorOrWall(fur.type == (int)Furniture.FurniturePutType.Floor, fur.id,false);

            }
            else
            {
                Furniture.CellData cell = null;
                bool isCanPut = true;
                cell = m_cursor.m_mainCell;
                // If this furniture type cannot go into the cursor's cell, the cursor is reset and
                // nothing is created.
                if (m_cursor != null && !m_dataManager.CanPutFurnitureIntoCurCell(m_cursor.m_mainCell, (Furniture.FurniturePutType)fur.type))
                {
                    m_cursor.ResetCursorToCell(cell);
                    Debug.Log("当前类型家具不能放在此格子");
                    isCanPut = false;
                }
                if (cell != null && isCanPut)
                {
                    m_controlFurn = m_dataManager.CreateFurniture(fur.id, PelnoTra.LPersistentData.lpRoleId, 0, 0, cell, false);
                    if (m_controlFurn != null)
                    {
                        // The cursor snaps to the new piece's main cell and is bound to it. Rotate
                        // is shown only for Part 2 pieces. Set is hidden until Apply or Delete, so
                        // a save cannot start mid-placement.
                        m_cursor.ResetCursorToCell(m_controlFurn.m_mainCell, m_controlFurn);
                        m_manager.m_curContrlFurniture = m_controlFurn;
                        m_curSelectFurn = m_controlFurn;
                        m_deleteBtn.gameObject.SetActive(true);
                        m_rotateBtn.gameObject.SetActive((m_controlFurn.Part == 2));
                        m_setBtn.gameObject.SetActive(false);
                    }
                }
            }
                     
    }

    private void OnClickSet(GameObject go)
    {
       
        // One button both enters build mode and, when already building, requests the save.
        ChangeForBuild(!m_manager.Building);
    }

    private void OnClickApply(GameObject go)
    {
        if (m_controlFurn != null)
        {
            // Placement happens only if every occupied cell accepts the piece. Furniture already
            // in the house is recorded once in m_tmpChangeList so the save includes its move.
            // Control is then released, and the cursor returns to the cell where the piece was
            // put.
            if (CheckCanPut())
            {
                if (m_dataManager.m_houseFurnitureList.Contains(m_controlFurn) && !m_dataManager.m_tmpChangeList.Contains(m_controlFurn))
                    m_dataManager.m_tmpChangeList.Add(m_controlFurn);
                m_controlFurn.OnFurniturePut();
                Furniture.CellData cell = m_controlFurn.m_mainCell;
                m_controlFurn = null;
                m_manager.m_curContrlFurniture = null;
                m_cursor.ResetCursorToCell(cell);
                    m_setBtn.gameObject.SetActive(true);
            }
            else
            {
                Debug.Log("此处无法放置");
            }
        }

    }

    private bool CheckCanPut()
    {
        // Fails on the first occupied cell that rejects the piece; an empty cell list passes.
        for (int i = 0; i < m_controlFurn.m_cellList.Count; i++)
        {
            if (!m_controlFurn.m_cellList[i].CheckCanPutInCurCell(m_controlFurn))
            {
                return false;
            }
        }
        return true;
    }

    private void OnClickRotate(GameObject go)
    {
        if (m_controlFurn != null && m_controlFurn.Part == 2)
        {
            // Each click adds 90 to Direction. The cursor's cell list is then recomputed so it
            // covers the rotated footprint.
            m_controlFurn.Direction += 90;
            m_cursor.UpdateCellList();
        }
    }

    /// <summary>
    /// True while any direction button is held down; OnUpdate reads it.
    /// </summary>
    private bool isDriPress = false;

    private void OnClickDri(GameObject go)
    {
        m_moveDir = (MoveDir)UIEventListener.Get(go).parameter;
        FurnSkinMove((MoveDir)UIEventListener.Get(go).parameter);
        // A click moves one step and restarts the held-time count.
        m_timer = 0;
    }

    private void OnPressDir(GameObject go,bool bol)
    {
        // Pressing records the direction, and releasing clears both the flag and the direction.
        if (bol)
        {
            isDriPress = true;
            m_moveDir = (MoveDir)UIEventListener.Get(go).parameter;
        }
        else
        {
            isDriPress = false;
            m_moveDir = MoveDir.Stop;
        }
    }

    private void GetFurnitureByCursor(Furniture.FurnitureBase furn)
    {
        // A found piece becomes the Delete target and is stored as the Choice button's parameter
        // for OnClickChoice; null hides both buttons.
        if (furn != null)
        {
            //显示点击选中ui
            Debug.Log(furn.m_id);
            m_choiceBtn.gameObject.SetActive(true);
            UIEventListener.Get(m_choiceBtn.gameObject).parameter = furn;
            m_deleteBtn.gameObject.SetActive(true);
            m_curSelectFurn = furn;

        }
        else
        {
            
            m_choiceBtn.gameObject.SetActive(false);
            m_deleteBtn.gameObject.SetActive(false);
            m_curSelectFurn = null;
        }
    }

    private void OnClickDelete(GameObject go)
    {
        // Deleting unloads the selected piece, releases any control, re-anchors the cursor on its
        // own main cell and brings back the Set button.
        if (m_curSelectFurn != null)
        {
            
            m_deleteBtn.gameObject.SetActive(false);
            m_dataManager.UnloadFurniture(m_curSelectFurn);
            m_curSelectFurn = null;
            m_cursor.ResetCursorToCell(m_cursor.MainCell);
            m_controlFurn = null;
            m_manager.m_curContrlFurniture = null;
            m_setBtn.gameObject.SetActive(true);
        }
        
    }

    private void OnClickChoice(GameObject go)
    {
        Furniture.FurnitureBase furn = UIEventListener.Get(go).parameter as Furniture.FurnitureBase;
        if (furn == null)
            return;
        // Takes control of the piece stored on the Choice button and binds the cursor to it, as a
        // new item pick does, but without touching the Set button.
        m_controlFurn = furn;
        if (m_controlFurn != null)
        {
            m_cursor.ResetCursorToCell(m_controlFurn.m_mainCell, m_controlFurn);
            m_manager.m_curContrlFurniture = m_controlFurn;
            m_curSelectFurn = m_controlFurn;
            m_deleteBtn.gameObject.SetActive(true);
            m_rotateBtn.gameObject.SetActive((m_controlFurn.Part == 2));
        }
        m_choiceBtn.gameObject.SetActive(false);
    }

    //回调函数
    private void OnSaveResult(bool isSuccess,bool noChange)
    {
        // On success, the flag flips back, the drawer tweens away, the label is restored and the
        // cursor is unloaded; noChange only suppresses the success log. On failure, build mode
        // stays active so saving can be retried.
        if (isSuccess)
        {
            m_manager.Building = !m_manager.Building;
            m_tweenPos.PlayReverse();
            m_setBtnLab.text = "布置家园！";
            m_dataManager.UnloadCursor(m_cursor);
            m_cursor = null;
            m_controlFurn = null;
            if (!noChange)
            {
                Debug.Log("保存成功");
            }
        }
        else
        {
            Debug.Log("保存失败！");
        }
    }
    #endregion
}
