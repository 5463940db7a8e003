/*
 * A draggable widget that sends press and drag gestures from itself and its children to the
 * enclosing DragablePanel, and animates itself back into place or one page over. Init must run
 * first: it finds the parent panel, sizes the widget and collider to the panel's clip region,
 * hooks Press and Drag on every descendant transform, and makes sure disabled SpringPosition and
 * TweenPosition components exist. OnDrag stores the latest delta, and DragFinish reads it on
 * drag-out or drag-over. The panel is told to Drag only when the motion matches its direction.
 * SpringBegin and TweenPosBegin both move relative to mOriginalLocation and hold the panel's
 * Moving flag until their animation finishes.
 */
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(BoxCollider))]
public class DragableObject : UIWidget
{
    [HideInInspector]
    [SerializeField]
    private DragablePanel mDragablePanel;

    /// <summary>
    /// Base position for spring and tween moves. Only ResetOriginalPos sets it, and TweenPosBegin's
    /// finish callback calls that after a page move.
    /// </summary>
    private Vector3 mOriginalLocation = Vector3.zero;
    /// <summary>
    /// Last delta from OnDrag. DragFinish zeroes it only after the direction test passes and the
    /// panel has been told to drag.
    /// </summary>
    private Vector2 mDelta = Vector2.zero;

    private SpringPosition mSpringPos;
    private TweenPosition mTweenPosition;
    /// <summary>
    /// True from TweenPosBegin until its tween finishes. While it is set, a call with dir 0 is
    /// ignored.
    /// </summary>
    private bool mIsTweenStarted;
    private bool mIsSpringStarted;

    /// <summary>
    /// Every transform under this object, including itself, whose UIEventListener received Press
    /// and Drag in Init. OnFinish walks this list to unsubscribe, so calling Init twice would
    /// double both the entries and the handlers.
    /// </summary>
    List<Transform> mEventListenerList = new List<Transform>();

    public void Init()
    {
        mDragablePanel = NGUITools.FindInParents<DragablePanel>(transform);
        if (GetComponent<BoxCollider>() != null && mDragablePanel != null)
        {
            // The clip region's four components are passed to SetRect as given, and the collider
            // is then resized to the new rect.
            Vector4 pRegion = mDragablePanel.GetComponent<UIPanel>().baseClipRegion;
            SetRect(pRegion.x, pRegion.y, pRegion.z, pRegion.w);
            ResizeCollider();
        }

        //添加按下抬起，拖拽监听
        mEventListenerList.AddRange(GetComponentsInChildren<Transform>());
        if (mEventListenerList.Count > 0)
        {
            for (int i = 0; i < mEventListenerList.Count; i++)
            {
				// Hooking the children as well means presses and drags on child colliders still
				// reach this widget through the Press and Drag wrappers.
				UIEventListener.Get (mEventListenerList [i].gameObject).onPress += Press;
				UIEventListener.Get (mEventListenerList [i].gameObject).onDrag += Drag;
            }
        }

        SpringPosition sp = gameObject.GetComponent<SpringPosition>();
        if (sp == null)
        {
            sp = gameObject.AddComponent<SpringPosition>();
        }
        mSpringPos = sp;
        // The component stays disabled until SpringPosition.Begin enables it.
        mSpringPos.enabled = false;

        TweenPosition tp = gameObject.GetComponent<TweenPosition>();
        if (tp == null)
        {
            tp = gameObject.AddComponent<TweenPosition>();
        }
        mTweenPosition = tp;
        mTweenPosition.enabled = false;
    }

    /// <summary>
    /// Removes the handlers added in Init, skipping transforms that were destroyed since, then
    /// empties the list.
    /// </summary>
    protected override void OnFinish()
    {
        if (mEventListenerList.Count > 0)
        {
            for (int i = 0; i < mEventListenerList.Count; i++)
            {
                if (mEventListenerList[i] != null)
                {
                    UIEventListener.Get(mEventListenerList[i].gameObject).onPress -= Press;
                    UIEventListener.Get(mEventListenerList[i].gameObject).onDrag -= Drag;
                }
            }
            mEventListenerList.Clear();
        }
    }

    void OnPress(bool pressed)
    {
        // Under controller input the panel gets no press events.
        if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
        {
            return;
        }
        if (enabled && NGUITools.GetActive(gameObject) && mDragablePanel != null)
        {
            mDragablePanel.Press(pressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        // Only records the delta. DragFinish decides whether it counts.
        mDelta = delta;
    }

    void OnDragOut(GameObject draggedObject)
    {
        // Drag-out and drag-over end the gesture the same way.
        DragFinish();
    }

    void OnDragOver(GameObject draggedObject)
    {
        DragFinish();
    }

    void DragFinish()
    {
        if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
        {
            return;
        }
        // A horizontal panel ignores drags that move more up or down than sideways. A vertical
        // panel ignores drags that move more sideways than up or down.
        if (mDragablePanel.DirectionOfDrag == DragablePanel.DirOfDrag.Horizontal)
        {
            // Example: delta (3, 5) on a horizontal panel gives 3 - 5 = -2, so it returns without
            // Drag and mDelta stays (3, 5). Equal magnitudes pass the test.
            if (Mathf.Abs(mDelta.x) - Mathf.Abs(mDelta.y) < 0)
            {
                return;
            }
        }
        else if (mDragablePanel.DirectionOfDrag == DragablePanel.DirOfDrag.Vertical)
        {
            if (Mathf.Abs(mDelta.y) - Mathf.Abs(mDelta.x) < 0)
            {
                return;
            }
        }
        if (enabled && NGUITools.GetActive(gameObject) && mDragablePanel != null)
        {
            mDragablePanel.Drag();
        }
        mDelta = Vector2.zero;
    }

    /// <summary>
    /// Adapts UIEventListener's (GameObject, state) signature to OnPress. The sender is ignored.
    /// </summary>
    void Press(GameObject go, bool state)
    {
        OnPress(state);
    }

    void Drag(GameObject go, Vector2 delta)
    {
        OnDrag(delta);
    }

    public void ResetOriginalPos()
    {
        mOriginalLocation = transform.localPosition;
    }

    public void SpringBegin()
    {
        // The spring has strength 10 and heads back to mOriginalLocation.
        SpringPosition.Begin(gameObject, mOriginalLocation, 10f);
        mIsSpringStarted = true;
        // This is an assignment, so each call replaces the previous finish handler. The handler
        // clears the panel's Moving flag.
        mSpringPos.onFinished = delegate()
        {
            mIsSpringStarted = false;
            mDragablePanel.Moving = false;
        };
        mDragablePanel.Moving = true;
    }

    public void TweenPosBegin(int dir)
    {
        if (dir == 0 && mIsTweenStarted)
        {
            return;
        }
        Vector3 toPos = mOriginalLocation;
        if (mDragablePanel.DirectionOfDrag == DragablePanel.DirOfDrag.Horizontal)
        {
            // For nonzero dir, dir / Mathf.Abs(dir) is integer division giving ±1. Example: dir -3
            // gives -1, so the target is one widget width to the left of the origin.
            toPos.x += dir / Mathf.Abs(dir) * width;
        }
        else
        {
            toPos.y += dir / Mathf.Abs(dir) * height;
        }
        // The move takes half a second.
        TweenPosition.Begin(gameObject, 0.5f, toPos);
        mIsTweenStarted = true;
        // On finish, the reached position becomes the new origin, so the next spring or tween
        // starts from the new page. The panel is then told to change its shown index.
        mTweenPosition.SetOnFinished(delegate()
        {
            ResetOriginalPos();
            mIsTweenStarted = false;
            mDragablePanel.Moving = false;
            mDragablePanel.ChangeShowIndex();
        });
        mDragablePanel.Lock = false;
        mDragablePanel.Moving = true;
    }
}
