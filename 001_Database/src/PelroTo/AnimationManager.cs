namespace PelroTo
{
    /// <summary>
    /// 动画管理：the play modes by the names action states use (the engine's wrap modes).
    /// </summary>
    public static class AnimationManager
    {
        public static class WrapMode
        {
            public const UnityEngine.WrapMode Loop = UnityEngine.WrapMode.Loop;
        }
    }
}
