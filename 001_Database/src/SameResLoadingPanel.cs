/*
 * Shows a mask sprite whose alpha fades linearly from a start value to an end value over a set
 * time. Open reuses an existing instance or opens the scene. OpenWith then resets the fade, and
 * OnUpdate advances it each frame once OnUIResLoaded has found the sprite. Close closes any open
 * instance.
 */
using System;
using UnityEngine;

// 相同资源加载
public class SameResLoadingPanel : UIScene
{
    private UISprite spMask;
    
    private float startAlpha;
    private float endAlpha;
    private float totalTime;
    private float deltaTime;

    // 打开
    public static SameResLoadingPanel Open()
    {
        var panel = Common.UIManager.Instance.FindUISceneByType<SameResLoadingPanel>();
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<SameResLoadingPanel>("UI/Panel/LoginProccessPanel/SameResLoadingPanel", false, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        return panel;
    }

    // 指定参数打开
    public static SameResLoadingPanel OpenWith(float startAlpha, float endAlpha, float totalTime)
    {
        var panel = Open();
        panel.InitStartAlpha(startAlpha);
        panel.endAlpha = endAlpha;
        // Duration is floored at 0.1 seconds, so the division in OnUpdate has a nonzero divisor.
        panel.totalTime = Math.Max(0.1f, totalTime);

        return panel;
    }

    // 关闭
    public static void Close()
    {
        var panel = Common.UIManager.Instance.FindUISceneByType<SameResLoadingPanel>();
        if (panel != null)
        {
            Common.UIManager.Instance.CloseScene(panel, true);
        }
    }
    protected override void OnStart()
    {
        
    }
    protected override void OnUIResLoaded()
    {
        this.spMask = this.rootTransform.FindChild("SpMask").GetComponent<UISprite>();
        // If OpenWith ran before the resources loaded, this applies the stored start alpha.
        this.spMask.alpha = this.startAlpha;
    }
    void InitStartAlpha(float alpha)
    {
        // Zeroing the elapsed time restarts the fade. The sprite is updated now only if it has
        // already been found.
        this.deltaTime = 0f;
        this.startAlpha = alpha;

        if (this.spMask != null)
        {
            this.spMask.alpha = alpha;
        }
    }
    protected override void OnPreDestroy()
    {
        
    }
    public override void OnUpdate()
    {
        // Stops once the elapsed time reaches totalTime, leaving the last alpha in place.
        if (this.spMask == null || this.totalTime <= this.deltaTime)
        {
            return;
        }

        this.deltaTime += Time.deltaTime;
        float rate = Math.Min(1f, this.deltaTime / this.totalTime);

        // Linear blend: start 0, end 1 and total 0.5 s give rate 0.5 and alpha 0.5 after 0.25 s.
        // The Math.Min clamp makes the last frame land exactly on endAlpha.
        this.spMask.alpha = this.startAlpha + (this.endAlpha - this.startAlpha) * rate;
    }
    
}
