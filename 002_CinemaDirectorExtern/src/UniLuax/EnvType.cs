namespace UniLuax
{
    /// <summary>
    /// How a script's environment table reaches globals: flags, tested with &amp;. Default reads
    /// itself then _G and writes itself.
    /// </summary>
    [System.Flags]
    public enum EnvType
    {
        Default = 0,
        Read = 1,           // reads only itself
        DisableRead = 2,    // reads nothing (wins over Read)
        DisableWrite = 4,   // writes nothing
        GameObject = 8,     // a game object's script writes its own table, reads it then _G
    }
}
