namespace Selrifen.UpdateForm.Center
{
    /// <summary>
    /// Stamp of the application build, given to the updater with the packed resources.
    /// </summary>
    public static class BuildVersion
    {
        public const string AppVer = "1.0.0";
    }
}
