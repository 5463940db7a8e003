/*
 * Lays out the direct child widgets of this object in a single row or column, one after another
 * with a fixed gap, then shifts each across the row so they line up on one side or the centre.
 * Composing gathers the children and takes a starting offset from the root's own widget. It then
 * places each enabled child with its pivot on the edge facing the root, aligns the children
 * against the widest one and re-runs the layout on nested instances. Finally it records the extent
 * of the whole subtree in Left, Top, Right and Bottom. Direction and alignment must lie on
 * different axes, which CheckDirAndAlignment enforces before anything is placed.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 物体自动布局并添加相应数据
/// 
/// 使用说明：
/// 1. 将组件NGUIComposing绑定到需要排列的根节点物体上，
///    然后将需要参与分布的Sprite往进该节点之中
/// 2. 设置方向 Direction
/// 3. 设置对齐方式 Alignment
/// 4. 点击左侧按钮Composing
/// 
/// 注意：
/// 1. 所有需要分布的子Sprite组件的父节点必须是该根节点
/// 2. 若需要及其灵活地编辑，尽量将子Sprite的锚点设置为中点Center
/// </summary>
namespace HUDSys.NGUIExtern
{
    /// <summary>
    /// Axis and sense in which children are stacked away from the root; each value picks a unit
    /// vector, a pivot edge, and whether height or width is the stacking length.
    /// </summary>
    public enum eDirection
    {
        Up,
        Down,
        Left,
        Right,
    }

    /// <summary>
    /// Cross-axis alignment: Left and Right only make sense for Up/Down stacking and Up and Down
    /// only for Left/Right stacking; CheckDirAndAlignment resets other pairings to Center.
    /// </summary>
    public enum eAlignment
    {
        Left,
        Up,
        Center,
        Down,
        Right,
    }

    public class NGUIComposing : UIWidgetContainer
    {
        [HideInInspector]
        [SerializeField]
        private eDirection mDirection = eDirection.Up;
        /// <summary>
        /// Distance along the stacking axis from this object's origin to the first child's edge,
        /// filled in by SetSelfAtt.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private float mOffsetFromRoot = 0;
        /// <summary>
        /// Gap added after every child, the last one included, though the trailing gap only moves
        /// the running position and no widget.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private float mSpaceBetween = 0;
        [HideInInspector]
        [SerializeField]
        private eAlignment mAlignment = eAlignment.Center;

        /// <summary>
        /// Direct children taking part in the most recent Composing; rebuilt on every call.
        /// </summary>
        private List<UIWidget> mWidgetList = new List<UIWidget>();

        /// <summary>
        /// Extremes of the subtree's widget sides in this object's local space, written by
        /// ComputeFinalSize at the end of each Composing; they stay zero until the first call.
        /// </summary>
        private Vector3 mLeft = Vector3.zero;
        private Vector3 mTop = Vector3.zero;
        private Vector3 mRight = Vector3.zero;
        private Vector3 mBottom = Vector3.zero;

        public eDirection Direction
        {
            get { return mDirection; }
            set { mDirection = value; }
        }

        public Vector3 Left
        {
            get { return mLeft; }
        }

        public Vector3 Top
        {
            get { return mTop; }
        }

        public Vector3 Right
        {
            get { return mRight; }
        }

        public Vector3 Bottom
        {
            get { return mBottom; }
        }

        [ContextMenu("Composing")]
        public void Composing()
        {
            // The result includes this object's own widget and widgets on grandchildren; inactive
            // objects are left out because includeInactive is false.
            UIWidget[] widgets = GetComponentsInChildren<UIWidget>(false);

            if (null == widgets)
            {
                return;
            }
            if (widgets.Length == 0)
            {
                return;
            }

            mWidgetList = new List<UIWidget>(widgets);

            // Walks backwards so RemoveAt does not shift entries still to be visited. This
            // object's own widget feeds the start offset and is then dropped, because its parent
            // is not this transform, and widgets deeper than one level are dropped the same way.
            for (int i = mWidgetList.Count - 1; i >= 0; i--)
            {
                if (mWidgetList[i].gameObject == gameObject)
                {
                    SetSelfAtt(mWidgetList[i]);
                }
                if (mWidgetList[i].transform.parent != transform)
                {
                    mWidgetList.RemoveAt(i);
                }
            }

            // compose
            CheckDirAndAlignment();

            // Unit step along the stacking axis; the same vector scales the start offset and every
            // advance.
            Vector3 posDir = GetPositionDir();

            // The first child starts half the root widget's size away from the centre. For Up with
            // a root 40 tall, mOffsetFromRoot is 20, so the first child sits at (0,20). If this
            // object has no widget, the offset keeps its last value.
            Vector3 dis = mOffsetFromRoot * GetPositionDir();
            // Largest cross-axis size among the placed children; the alignment pass measures each
            // child against it.
            float maxSize = 0.0f;

            // Example for Up with mOffsetFromRoot 20, mSpaceBetween 5 and children 30 and 20 tall:
            // the first bottom edge goes to y 20 and the running position moves to 55. The second
            // then sits at y 55 and the position ends at 80. Disabled widgets and inactive objects
            // keep their old position and do not advance it.
            for (int i = 0; i < mWidgetList.Count; i++)
            {
                UIWidget widget = mWidgetList[i];
                if (null == widget)
                {
                    continue;
                }
                if (!(widget.enabled && widget.gameObject.activeSelf))
                {
                    continue;
                }
                // With the pivot on the edge facing the root, localPosition is that edge, so each
                // child starts exactly where the previous one ended plus the gap.
                SetWidgetPivot(widget);
                widget.transform.localPosition = dis;

                dis += posDir * GetWidgetOffset(widget);

                float size = GetSize(widget);
                maxSize = maxSize > size ? maxSize : size;
            }

            Vector3 alignmentDir = GetAligmentDir();

            // Shifts each child by half its shortfall from the widest one. For Up with Right
            // alignment, maxSize 100 and a child 60 wide, the shift is (20,0), so its right edge
            // lands at 50 like the widest child's; Center gives a zero vector and moves nothing.
            for (int i = 0; i < mWidgetList.Count; i++)
            {
                UIWidget widget = mWidgetList[i];
                if (null == widget)
                {
                    continue;
                }
                if (!(widget.enabled && widget.gameObject.activeSelf))
                {
                    continue;
                }
                widget.transform.localPosition += alignmentDir * (maxSize - GetSize(widget)) / 2;
            }

            // Nested composing objects are laid out after this level is placed; the search also
            // returns this component, which is skipped so the call does not recurse into itself.
            NGUIComposing[] composings = gameObject.GetComponentsInChildren<NGUIComposing>(false);
            if (null != composings && composings.Length > 0)
            {
                for (int i = 0; i < composings.Length; i++)
                {
                    if (null != composings[i] && composings[i].gameObject != gameObject)
                    {
                        composings[i].Composing();
                    }
                }
            }

            // Runs last so the recorded bounds include children moved by the nested layouts.
            ComputeFinalSize();
        }

        private Vector3 GetPositionDir()
        {
            Vector3 posDir = Vector3.up;
            switch (mDirection)
            {
                case eDirection.Up:
                    posDir = Vector3.up;
                    break;
                case eDirection.Down:
                    posDir = Vector3.down;
                    break;
                case eDirection.Left:
                    posDir = Vector3.left;
                    break;
                case eDirection.Right:
                    posDir = Vector3.right;
                    break;
            }
            return posDir;
        }

        /// <summary>
        /// Length one child occupies along the stacking axis plus the gap; SetSelfAtt subtracts the
        /// gap again to get the root's own length.
        /// </summary>
        private float GetWidgetOffset(UIWidget widget)
        {
            float offset = 0.0f;
            switch (mDirection)
            {
                case eDirection.Up:
                case eDirection.Down:
                    offset = widget.height;
                    break;
                case eDirection.Left:
                case eDirection.Right:
                    offset = widget.width;
                    break;
            }
            return offset + mSpaceBetween;
        }

        /// <summary>
        /// Puts the pivot on the side nearest the root: stacking Up anchors each child at its
        /// bottom, stacking Left at its right.
        /// </summary>
        private void SetWidgetPivot(UIWidget widget)
        {
            switch (mDirection)
            {
                case eDirection.Up:
                    widget.pivot = UIWidget.Pivot.Bottom;
                    break;
                case eDirection.Down:
                    widget.pivot = UIWidget.Pivot.Top;
                    break;
                case eDirection.Left:
                    widget.pivot = UIWidget.Pivot.Right;
                    break;
                case eDirection.Right:
                    widget.pivot = UIWidget.Pivot.Left;
                    break;
            }
        }

        /// <summary>
        /// Size across the stacking axis, the quantity alignment compares: width for vertical
        /// stacking, height for horizontal.
        /// </summary>
        private float GetSize(UIWidget widget)
        {
            float size = 0.0f;
            switch (mDirection)
            {
                case eDirection.Up:
                case eDirection.Down:
                    size = widget.width;
                    break;
                case eDirection.Left:
                case eDirection.Right:
                    size = widget.height;
                    break;
            }
            return size;
        }

        /// <summary>
        /// Combines the cross axis with a sign from the alignment: Left or Down gives -1, Right or
        /// Up gives +1, Center gives 0. Stacking Left with Up alignment yields (0,1,0).
        /// </summary>
        private Vector3 GetAligmentDir()
        {
            Vector3 alignDir = Vector3.left;

            switch (mDirection)
            {
                case eDirection.Up:
                case eDirection.Down:
                    alignDir = Vector3.right;
                    break;
                case eDirection.Left:
                case eDirection.Right:
                    alignDir = Vector3.up;
                    break;
            }

            float factor = 0.0f;
            if (mAlignment == eAlignment.Center)
            {
                factor = 0.0f;
            }
            else if (mAlignment == eAlignment.Left || mAlignment == eAlignment.Down)
            {
                factor = -1.0f;
            }
            else if (mAlignment == eAlignment.Right || mAlignment == eAlignment.Up)
            {
                factor = 1.0f;
            }

            alignDir = factor * alignDir;

            return alignDir;
        }

        /// <summary>
        /// Unions the sides of every widget in the subtree, this object's included, in this
        /// transform's space, reading sides 0 to 3 as left, top, right and bottom. The running
        /// extremes start at zero, so the bounds always contain this object's origin.
        /// </summary>
        private void ComputeFinalSize()
        {
            UIWidget[] widgets = GetComponentsInChildren<UIWidget>(false);

            if (null == widgets)
            {
                return;
            }
            if (widgets.Length == 0)
            {
                return;
            }

            List<UIWidget> widgetList = new List<UIWidget>(widgets);

            Vector3 left = Vector3.zero;
            Vector3 top = Vector3.zero;
            Vector3 right = Vector3.zero;
            Vector3 bottom = Vector3.zero;

            for (int i = widgetList.Count - 1; i >= 0; i--)
            {
                UIWidget widget = widgetList[i];
                Vector3[] sides = widget.GetSides(transform);
                left = left.x < sides[0].x ? left : sides[0];
                top = top.y > sides[1].y ? top : sides[1];
                right = right.x > sides[2].x ? right : sides[2];
                bottom = bottom.y < sides[3].y ? bottom : sides[3];
            }

            mLeft = left;
            mTop = top;
            mRight = right;
            mBottom = bottom;
        }

        // 检查方向和对齐方式
        public bool CheckDirAndAlignment()
        {
            if (mDirection == eDirection.Up || mDirection == eDirection.Down)
            {
                if (mAlignment == eAlignment.Up || mAlignment == eAlignment.Down)
                {
                    mAlignment = eAlignment.Center;
                    return false;
                }
            }
            if (mDirection == eDirection.Left || mDirection == eDirection.Right)
            {
                if (mAlignment == eAlignment.Left || mAlignment == eAlignment.Right)
                {
                    mAlignment = eAlignment.Center;
                    return false;
                }
            }
            return true;
        }

        // 设置自己的数据
        private void SetSelfAtt(UIWidget widget)
        {
            if (null == widget)
            {
                return;
            }
            // A centred pivot spreads the root widget evenly around this object's origin, which is
            // what makes half its length the distance to its edge.
            widget.pivot = UIWidget.Pivot.Center;
            // This sets the half length the first child is offset by. It uses the size along the
            // layout axis, which is height for Up or Down.
            mOffsetFromRoot = (GetWidgetOffset(widget) - mSpaceBetween) / 2;
        }
    }
}
