namespace Selrifen.Update.Platform
{
    /// <summary>
    /// The player the updater runs in. The editor and standalone values keep the resources in
    /// streamingAssets; the device values copy them to the writable folder first.
    /// </summary>
    public enum MyRuntimePlatform
    {
        None = 0,
        Android,
        AndroidEditor,
        IOS,
        IOSEditor,
        Standalone,
        StandaloneEditor,
    }
}
