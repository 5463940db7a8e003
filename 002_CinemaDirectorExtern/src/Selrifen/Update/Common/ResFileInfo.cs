namespace Selrifen.Update.Common
{
    /// <summary>
    /// One resource of a version file: its path under the store folder, its version, its size in
    /// bytes and the md5 of its content (lowercase hex).
    /// </summary>
    public class ResFileInfo
    {
        public string Path;
        public int Version;
        public long Size;
        public string Md5;
    }
}
