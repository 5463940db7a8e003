/*
 * UI scene with no per-frame work; Close asks UIManager to close it.
 */
using UnityEngine;
using Common;
using Database;

public class LogoTexAnimation : UIScene
{
    protected override void OnStart()
    {
        base.OnStart();
    }

    public override void OnUpdate()
    {
    }
    public void Close()
    {
        UIManager.Instance.CloseScene(this, true);
    }
}
