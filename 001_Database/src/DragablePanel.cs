/*
 * Shows a row of child DragableObject pages inside a UIPanel along one axis, one page at a time.
 * Start collects the active children, sorts them by their coordinate on the drag axis, spaces them
 * one clip-region width or height apart around the current index, and then fires OnInitAction.
 * Pointer input arrives through Press, then Drag. Press fixes a drag plane, and Drag projects
 * pointer motion onto it and passes the world offset to MoveDrabableObject, which shifts every
 * page and starts its tween or spring. ChangeShowIndex steps the current index by the sign of the
 * last stored offset, sets Lock and fires OnIndexChange.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using System.Linq;

[RequireComponent( typeof( UIPanel ) )]
public class DragablePanel : NGUIMonoBehaviour
{
    public enum DirOfDrag
    {
        Horizontal,
        Vertical,
    };

    /// <summary>
    /// Scales the raw world-space drag offset before it is stored in mOffset and applied to pages;
    /// a 0.01 unit pointer move becomes 0.2.
    /// </summary>
    private float sensitivity = 20.0f;
    /// <summary>
    /// Only exposed through Trigger; nothing in this class reads it otherwise.
    /// </summary>
    private float switchTrigger = 4.0f;
    /// <summary>
    /// -10 marks that no touch has been captured; Drag stores the first touch ID it sees.
    /// </summary>
    int mDragID = -10;
    Vector2 mOffset = Vector2.zero;
    /// <summary>
    /// Index into mDragableObjectList of the page centred at the origin. ChangeShowIndex moves it
    /// without clamping, so CurrentShowObject range-checks it before use.
    /// </summary>
    int currentDragObjectIndex = 0;
    GameObject currentShow;
    Vector3 mLastPos;
    Plane mPlane;
    UIPanel mPanel;
    Bounds mBounds;
    /// <summary>
    /// Cleared in OnAwake so the bounds getter computes mBounds once, on its first read.
    /// </summary>
    bool mCalculatedBounds = false;

    /// <summary>
    /// Pages kept in ascending order of their coordinate on the drag axis, so list order matches
    /// on-screen order.
    /// </summary>
    List<DragableObject> mDragableObjectList = new List<DragableObject>();

    /// <summary>
    /// 拖动的方向
    /// </summary>
    DirOfDrag mDirOfDrag = DirOfDrag.Vertical;

    public DragablePanel.DirOfDrag DirectionOfDrag
    {
        get { return mDirOfDrag; }
        // Re-sorts using the pages' current positions and lays them out again along the new axis.
        set
        {
            mDirOfDrag = value;
            SortDragableObject();
        }
    }

    public float ValidDragDis { get; set; }

    /// <summary>
    /// 当前显示的物体
    /// </summary>
    /// <value>The current show object.</value>
    public DragableObject CurrentShowObject
    {
        get
        {
            if (mDragableObjectList.Count > 0 && currentDragObjectIndex >= 0 && currentDragObjectIndex < mDragableObjectList.Count ) 
                return mDragableObjectList[currentDragObjectIndex];
            else
                return null;
        }
    }

    /// <summary>
    /// 当前显示的物体索引
    /// </summary>
    /// <value>The index of the current show.</value>
    public int CurrentShowIndex
    {
        get { return currentDragObjectIndex; }
    }

    public Vector2 DraggedOffset
    {
        get { return mOffset; }
    }

    public float Trigger
    {
        get
        {
            return switchTrigger;
        }
    }

    /// <summary>
    /// 是否已经显示物体
    /// </summary>
    /// <value><c>true</c> if this instance is showed; otherwise, <c>false</c>.</value>
    public bool Lock { get; set; }

    public bool Moving { get; set; }

    public int DragableObjectNum
    {
        get
        {
            return mDragableObjectList.Count;
        }
    }

    /// <summary>
    /// 初始化时委托 ，当所有物体排序好时调用
    /// </summary>
    /// <value>The on init action.</value>
    public Action OnInitAction { get; set; }

    /// <summary>
    /// 物体索引发生变化时委托
    /// </summary>
    /// <value>The on index change.</value>
    public Action OnIndexChange { get; set; }

    /// <summary>
    /// Resets index, lock and motion state before Start builds the page list.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        mPanel = GetComponent<UIPanel>();
        mCalculatedBounds = false;
        currentDragObjectIndex = 0;

        Lock = false;
        Moving = false;
    }

    void Start()
    {
        InitDragableObjects();
    }

    protected override void OnFinish()
    {
        base.OnFinish();
    }

    bool mDragStarted = false;

    /// <summary>
    /// Ignored under the controller scheme. On press-down it records where the drag starts and
    /// snaps the clip offset and panel position to whole units, keeping widgets pixel-aligned.
    /// </summary>
    public void Press( bool pressed )
    {
        if ( UICamera.currentScheme == UICamera.ControlScheme.Controller )
            return;

        if ( enabled && NGUITools.GetActive( gameObject ) )
        {
            if ( pressed )
            {
                mDragStarted = false;
                mDragStartOffset = Vector2.zero;

                mLastPos = UICamera.lastWorldPosition;                
                // The plane faces along the panel's back direction and passes through the press
                // point; Drag raycasts the pointer onto it.
                mPlane = new Plane(transform.rotation * Vector3.back, mLastPos);

                // Ensure that we're working with whole numbers, keeping everything pixel-perfect
                Vector3 v = mPanel.clipOffset;
                v.x = Mathf.Round( v.x );
                v.y = Mathf.Round( v.y );
                mPanel.clipOffset = v;

                v = transform.localPosition;
                v.x = Mathf.Round( v.x );
                v.y = Mathf.Round( v.y );
                transform.localPosition = v;
            }
        }
    }

    /// <summary>
    /// The touch's totalDelta at the first Drag call. Subtracting it from the pointer maps that
    /// first frame back to the press point, so the drag starts with zero offset instead of jumping
    /// by the distance moved before dragging began.
    /// </summary>
    Vector2 mDragStartOffset = Vector2.zero;

    public void Drag()
    {
        if ( UICamera.currentScheme == UICamera.ControlScheme.Controller )
            return;

        if ( enabled && NGUITools.GetActive( gameObject ) )
        {
            if ( mDragID == -10 )
            {
                mDragID = UICamera.currentTouchID;
            }

            // Judges a later release as a click by the touch's total movement, so releasing after
            // a real drag is not treated as a click.
            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

            if ( !mDragStarted )
            {
                mDragStarted = true;
                

                mDragStartOffset = UICamera.currentTouch.totalDelta;
            }

            Ray ray = UICamera.currentCamera.ScreenPointToRay( UICamera.currentTouch.pos - mDragStartOffset );
            float dist = 0f;

            if ( mPlane.Raycast( ray, out dist ) )
            {
                Vector3 currentPos = ray.GetPoint( dist );
                Vector3 offset = currentPos - mLastPos;
                mLastPos = currentPos;

                // Only movement within the plane moves pages; a zero offset would also give no
                // sign in MoveDrabableObject.
                if ( offset.x != 0f || offset.y != 0f )
                {
                    offset = transform.InverseTransformDirection( offset );
                    offset = transform.TransformDirection( offset );


                    MoveDrabableObject( offset );
                }
            }
        }
    }

    /// <summary>
    /// 移动可拖动物体
    /// </summary>
    /// <param name="offset">Offset.</param>
    public void MoveDrabableObject(Vector3 offset )
    {
        // Keeps only the drag-axis component and returns while Moving is set. Example for a
        // horizontal panel: offset (-0.02, 0.01, 0) gives val -0.02, mOffset (-0.4, 0, 0) and a =
        // -1.
        var val = 0f;
        if ( mDirOfDrag == DirOfDrag.Horizontal )
        {
            if ( offset.x == 0 || Moving ) 
                return;
            
            val = offset.x;
            //屏蔽y轴影响
            offset.y = 0;
            offset.z = 0;
        }
        else if ( mDirOfDrag == DirOfDrag.Vertical )
        {
            if ( offset.y == 0 || Moving )
                return;
            
            val = offset.y;
            offset.x = 0;
            offset.z = 0;
        }

        // Also read later by ChangeShowIndex to choose which way the index steps.
        mOffset = offset * sensitivity;

        // Sign of the drag: +1 toward positive x or y, -1 toward negative. val is never zero here
        // because of the early returns above.
        var a = ( int )( val / Mathf.Abs( val ) );

            for ( var i = 0; i < mDragableObjectList.Count; i++ )
            {
                if ( mDragableObjectList[i] != null )
                {
                    // Page positions are local to their parent, so the world offset is converted
                    // into the parent's space first.
                    Vector3 newOffset = mDragableObjectList[i].transform.parent.InverseTransformDirection(mOffset);
                    if ( a > 0 )//向右滑动
                    {   
                        // Pulling toward positive while the first page is shown moves only that
                        // page and springs it back. Returning here leaves every other page where
                        // it was.
                        if ( currentDragObjectIndex == 0 )//已经是第一个，弹性回退
                        {
                            mDragableObjectList[currentDragObjectIndex].transform.localPosition =
                                mDragableObjectList[currentDragObjectIndex].transform.localPosition + newOffset;
                                mDragableObjectList[currentDragObjectIndex].SpringBegin();
                            return;
                        }
                    }
                    else if ( a < 0 )
                    {
                        // Mirror case at the last page when pulling toward negative.
                        if ( currentDragObjectIndex == mDragableObjectList.Count - 1 )
                        {
                            mDragableObjectList[currentDragObjectIndex].transform.localPosition =
                                mDragableObjectList[currentDragObjectIndex].transform.localPosition + newOffset;
                            mDragableObjectList[currentDragObjectIndex].SpringBegin();
                            return;
                        }
                    }

                    // Not at an edge: every page moves by the same amount and tweens in direction
                    // a.
                    mDragableObjectList[i].transform.localPosition =
                            mDragableObjectList[i].transform.localPosition + newOffset;
                    mDragableObjectList[i].TweenPosBegin( a );
                }
            }
    }

    /// <summary>
    /// 初始化可拖动物体
    /// </summary>
    void InitDragableObjects()
    {

        // Only children whose own GameObject is active are kept.
        DragableObject[] gs = GetComponentsInChildren<DragableObject>();

        if (gs.Length > 0)
        {
            for ( int i = 0; i < gs.Length; i++)
            {
                if(gs[i] != null && gs[i].gameObject.activeSelf)
                {
                    mDragableObjectList.Add(gs[i]);
                }
            }

            for (int i = 0; i < mDragableObjectList.Count; i++)
            {
                mDragableObjectList [i].Init ();
                // Placeholder positions (-i, -i) make the ascending sort reverse the found order.
                // With children A, B, C placed at 0, -1 and -2, the sorted list is C, B, A.
                mDragableObjectList [i].transform.localPosition = new Vector3 (-i, -i, 0f);
            }

            // Points at the last list slot, which after the sort holds the first child found, the
            // one placed at 0, when every found child was kept.
            currentDragObjectIndex = gs.Length - 1;
        }

        SortDragableObject();

        if(mDragableObjectList.Count > 0)
        {
            for (int i = 0; i < mDragableObjectList.Count; i++)
            {
                // Runs only after SortDragableObject has put each page in its final slot.
                mDragableObjectList[i].ResetOriginalPos();
            }
        }

        // Fires once, from Start, after the pages are sorted and placed.
        if(OnInitAction != null )
        {
            OnInitAction.Invoke();
        }
              
    }

    /// <summary>
    /// 排序可拖动物体并移动到对应位置
    /// </summary>
    void SortDragableObject()
    {
        if (mDragableObjectList.Count > 1)
        {
            // Ascending by x or y depending on the axis; a pair involving a null compares as
            // equal.
            mDragableObjectList.Sort(delegate (DragableObject a, DragableObject b)
                {
                    if (a != null && b != null)
                    {
                        float aa = 0.0f, bb = 0.0f;
                        Vector3 aPos = a.transform.localPosition;
                        Vector3 bPos = b.transform.localPosition;

                        if (mDirOfDrag == DirOfDrag.Horizontal)
                        {
                            aa = aPos.x;
                            bb = bPos.x;
                        }
                        else if (mDirOfDrag == DirOfDrag.Vertical)
                        {
                            aa = aPos.y;
                            bb = bPos.y;
                        }

                        if (aa > bb)
                        {
                            return 1;
                        }
                        else if (aa == bb)
                        {
                            return 0;
                        }
                        else
                        {
                            return -1;
                        }
                    }

                    return 0;
                }
            );

              
        }

        // Spacing is the clip region's width (z) for horizontal and height (w) for vertical. With
        // width 400 and current index 2 of 4, pages sit at -800, -400, 0 and 400.
        var spaceLength = mPanel.baseClipRegion.z;
        if (mDirOfDrag == DirOfDrag.Horizontal)
        {
            spaceLength = mPanel.baseClipRegion.z;
        }
        else if (mDirOfDrag == DirOfDrag.Vertical)
        {
            spaceLength = mPanel.baseClipRegion.w;
        }

        DragableObject dragObj = CurrentShowObject;
        if (dragObj != null)
        {
            dragObj.transform.localPosition = Vector3.zero;
        }
        

        //设置currentIndex左侧的Sprites位置
        if (currentDragObjectIndex > 0)
        {
            for (int i = currentDragObjectIndex - 1; i >= 0; --i)
            {
                if (mDirOfDrag == DirOfDrag.Horizontal)
                {
                    mDragableObjectList[i].transform.localPosition = new Vector3(-spaceLength * (currentDragObjectIndex - i), 0, 0);
                }
                else if (mDirOfDrag == DirOfDrag.Vertical)
                {
                    mDragableObjectList[i].transform.localPosition = new Vector3(0, -spaceLength * (currentDragObjectIndex - i), 0);
                }
            }
        }


        //设置currentIndex右侧的Sprites位置
        if (currentDragObjectIndex < mDragableObjectList.Count - 1)
        {
            for (int i = currentDragObjectIndex + 1; i < mDragableObjectList.Count; ++i)
            {
                if (mDirOfDrag == DirOfDrag.Horizontal)
                {
                    mDragableObjectList[i].transform.localPosition = new Vector3(spaceLength * (i - currentDragObjectIndex), 0, 0);
                }
                else if (mDirOfDrag == DirOfDrag.Vertical)
                {
                    mDragableObjectList[i].transform.localPosition = new Vector3(0, spaceLength * (i - currentDragObjectIndex), 0);
                }
            }
        }
    }

    /// <summary>
    /// 遍历改变拖动物体动作事件
    /// </summary>
    /// <param name="action">Action.</param>
    public void DrabableObjectsMoveAction(Action<DragableObject, int> action )
    {
        // Calls action with each non-null page and its list index; does nothing when action is
        // null.
        for (int i = 0; i < mDragableObjectList.Count; i++)
        {
            if(mDragableObjectList[i] != null && action != null)
            {
                action( mDragableObjectList[i],i );
            }
        }
    }

    /// <summary>
    /// Checks the bounds.
    /// </summary>
    public virtual Bounds bounds
    {
        // Computed once from the widgets under this transform, relative to it, then cached until
        // OnAwake runs again.
        get
        {
            if ( !mCalculatedBounds )
            {
                mCalculatedBounds = true;                
                mBounds = NGUIMath.CalculateRelativeWidgetBounds( transform, transform );
            }
            return mBounds;
        }
    }

    public void ChangeShowIndex()
    {
        // While Lock is set, further index changes are refused.
        if ( Lock )
            return;

        var a = 0f;
        if ( mDirOfDrag == DirOfDrag.Horizontal )
        {
            // Sign of the last drag. A positive drag steps to a lower index, because lower indices
            // sit at negative coordinates. With mOffset.x = -0.4, a = -1 and the index rises by
            // one; the result is not clamped to the list.
            a = ( int )( mOffset.x / Mathf.Abs( mOffset.x ) );
        }
        else
        {
            a = ( int )( mOffset.y / Mathf.Abs( mOffset.y ) );
        }

        currentDragObjectIndex -= (int)a;
        Lock = true;
        
        if ( OnIndexChange != null )
        {
            OnIndexChange.Invoke();
        }
    }
}
