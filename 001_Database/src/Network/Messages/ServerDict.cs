namespace Network.Messages
{
    /// <summary>
    /// Keys of the settings the server sends into GameSettingData: switches indexed by enum and
    /// numbers indexed by number.
    /// </summary>
    public class ServerDict
    {
        public enum eEnumIndexType
        {
            TimedAwardDailyEvaluation,
        }

        public enum eNumIndexType
        {
            TreasureBagProbability,
        }
    }
}
