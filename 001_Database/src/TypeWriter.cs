/*
 * Reveals a UILabel's text one character at a time using unscaled RealTime. On its first Update it
 * captures the label's current text, keeps the label blank for an optional StartDelay, and then
 * appends characters at charsPerSecond.
 */
using UnityEngine;

/// <summary>
/// Sample script showing how easy it is to implement a typewriter effect.
/// </summary>

[RequireComponent(typeof(UILabel))]
[AddComponentMenu("NGUI/Examples/Typewriter Effect")]
public class TypeWriter : MonoBehaviour
{
    public int charsPerSecond = 35;
    public float StartDelay = 0f;

    UILabel mLabel;
    string mText;
    int mOffset = 0;
    float mNextChar = 0f;
    float mDelayTime = 0f;

    public void Update()
    {
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
            mText = mLabel.text;
        }

        if (mOffset < mText.Length)
        {
            // The start delay builds up from real frame time, and the label is cleared on every
            // frame until the delay is used up.
            if (StartDelay > 0f && StartDelay > mDelayTime)
            {
                mDelayTime += RealTime.deltaTime;
                mLabel.text = "";
                return;
            }
            if (mNextChar <= RealTime.time)
            {
                // charsPerSecond is clamped to at least 1 so that the division cannot fail. At 35
                // characters per second the gap is about 0.029 seconds, and after a period,
                // newline or exclamation mark it is about 0.114 seconds.
                charsPerSecond = Mathf.Max(1, charsPerSecond);
                float delay = 1f / charsPerSecond;
                char c = mText[mOffset];

                
                // 乘数增加感觉自然一些，可以自己调整大小或根据内容设置大小
                if (c == '.' || c == '\n' || c == '!') delay *= 4;

                else if (c == '[')
                {
                    // From a '[' the offset jumps ahead to the matching ']', so a bracketed markup
                    // tag is revealed all at once. Without a closing bracket it stops at the last
                    // character.
                    while (c != ']' && mOffset + 1 < mText.Length)
                    {
                        ++mOffset;
                        c = mText[mOffset];
                    }
                }
                
                mNextChar = RealTime.time + delay;
                mLabel.text = mText.Substring(0, Mathf.Min(mText.Length, ++mOffset));
            }
        }
    }

    /// <summary>
    /// The text is read again from the label here, so new text must be set before this call. The
    /// first character is then due at once.
    /// </summary>
    public void ResetToBeginning()
    {
        mOffset = 0;
        mNextChar = RealTime.time;
        mDelayTime = 0f;

        mLabel = GetComponent<UILabel>();
        mText = mLabel.text;
    }
}
