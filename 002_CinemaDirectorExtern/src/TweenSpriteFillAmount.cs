/*
 * Animates a UISprite's fillAmount between from and to; UITweener supplies the eased factor to
 * OnUpdate and Mathf.Lerp maps it into that range. The sprite is looked up once and cached by
 * cached.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class TweenSpriteFillAmount : UITweener
{
    private UISprite m_sprite;
    [Range(0f, 1f)]
    public float from = 1f;
    [Range(0f, 1f)]
    public float to = 1f;

    public UISprite cached
    {
        get
        {
            if (m_sprite == null)
            {
                m_sprite = GetComponent<UISprite>();
            }
            return m_sprite;
        }
    }

    public float value
    {
        get { return cached.fillAmount; }
        set { cached.fillAmount = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    static public TweenSpriteFillAmount Begin(UISprite sp, float duration, float from, float to)
    {
        TweenSpriteFillAmount comp = UITweener.Begin<TweenSpriteFillAmount>(sp.gameObject, duration);
        comp.from = from;
        comp.to = to;

        // A zero or negative duration jumps straight to the end value and disables the tween, so
        // no frames are animated.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue()   { to = value; }
}
