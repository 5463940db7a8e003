namespace PelnoTra
{
    /// <summary>
    /// Indexes of the server's switches that open UI functions, read through
    /// GameSettingData.TryGetEnumIndexedServerDataFromDict_Bool.
    /// </summary>
    public static class eOpenUiPower
    {
        public const uint newSkill = 0;
    }
}
