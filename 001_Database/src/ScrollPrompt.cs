/*
 * Animates left and right page-hint arrows beside an NGUI scroll bar and lets clicks on them
 * scroll it. The arrows stay hidden at zero scale until the scroll bar's onChange shows the left
 * one when value is at least 0.05 and the right one when it is at most 0.95. Each frame,
 * TurnPageButton steps the bar 0.05 toward the clicked side until it nears that end.
 * UpdatePageButtonPos then slides each visible arrow outward by speed and snaps it back after
 * maxMoveDis, so the arrows bob.
 */
using UnityEngine;

public class ScrollPrompt : MonoBehaviour
{

    public UIScrollBar uiScrollBar;
    public Transform leftProTrs;
    public Transform rightProTrs;
    /// <summary>
    /// Per-frame offset for the bob; the left arrow moves by -speed, the right by +speed.
    /// </summary>
    public Vector3 speed = new Vector3(0.2f,0,0);
    /// <summary>
    /// With the defaults of 0.2 per frame and 2, an arrow snaps back after 10 frames.
    /// </summary>
    public float maxMoveDis = 2;

    /// <summary>
    /// Rest positions captured in Start; the bob resets to these.
    /// </summary>
    private Vector3 leftProPos = Vector3.zero;
    private Vector3 rightProPos = Vector3.zero;
    /// <summary>
    /// Set by arrow clicks and cleared by the stepping once the bar is near the matching end.
    /// </summary>
    private bool turnLeft = false;
    private bool turnRight = false;
   

    private bool showLeftPro = false;
    private bool showRightPro = false;

    void Start ()
    {

        if(leftProTrs != null)
        {
            leftProPos = leftProTrs.localPosition;
            // Zero scale hides the arrow until the scroll bar reports a position.
            leftProTrs.localScale = Vector3.zero;
            UIEventListener.Get(leftProTrs.gameObject).onClick = (GameObject _go) =>
            {
                turnLeft = true;
            };
        }

        if(rightProTrs != null)
        {
            rightProPos = rightProTrs.localPosition;
            rightProTrs.localScale = Vector3.zero;
            UIEventListener.Get(rightProTrs.gameObject).onClick = (GameObject _go) =>
            {
                turnRight = true;
            };
        }

        if(uiScrollBar != null)
        {
            EventDelegate.Add(uiScrollBar.onChange,delegate
            {
                if(uiScrollBar == null)
                {
                    return;
                }

                var value = uiScrollBar.value;
                
                // With value 0.5 both arrows show; at 0 only the right one shows, at 1 only the
                // left.
                showLeftPro = value >= 0.05f;
                leftProTrs.localScale = showLeftPro ? Vector3.one : Vector3.zero;

                showRightPro = value <= 0.95;
                rightProTrs.localScale = showRightPro ? Vector3.one : Vector3.zero;
            });
        }
	}

    /// <summary>
    /// Same stepping as TurnPageButton.
    /// </summary>
    void ShowTurn()
    {
        if(turnLeft)
        {
            uiScrollBar.value -= 0.05f;
            if (uiScrollBar.value < 0.01f)
            {
                turnLeft = false;
            }
        }

        if(turnRight)
        {
            uiScrollBar.value += 0.05f;
            if (uiScrollBar.value > 0.99f)
            {
                turnRight = false;
            }
        }
    }
    void Update()
    {
        // Scrolling runs before the arrow animation each frame.
        TurnPageButton();

        UpdatePageButtonPos();
    }

    void UpdatePageButtonPos()
    {
        if (showLeftPro && leftProTrs != null)
        {
            leftProTrs.localPosition -=speed;
            // Distance is measured from the rest position; reaching maxMoveDis puts the arrow back
            // there.
            if (Vector3.Distance(leftProTrs.localPosition,leftProPos) >= maxMoveDis)
            {
                leftProTrs.localPosition = leftProPos;
            }
        }
        if (showRightPro && rightProTrs != null)
        {
            rightProTrs.localPosition += speed;
            if (Vector3.Distance(rightProTrs.localPosition,rightProPos) >= maxMoveDis)
            {
                rightProTrs.localPosition = rightProPos;
            }
        }
    }

    void TurnPageButton()
    {
        if(uiScrollBar == null)
        {
            return;
        }
        if(turnLeft)
        {
            // Steps 0.05 per frame, so going from 1 to under 0.01 takes about 20 frames. The
            // right-hand flag clears once value passes 0.99.
            uiScrollBar.value -= 0.05f;
            if (uiScrollBar.value < 0.01f)
            {
                turnLeft = false;
            }
        }

        if(turnRight)
        {
            uiScrollBar.value += 0.05f;
            if (uiScrollBar.value > 0.99f)
            {
                turnRight = false;
            }
        }
    }
}
