// Game server stand-in: the world map. The switch that shows the
// world map's teleport button (1673611, read by WorldMap's teleport button) is sent at world entry;
// the teleport itself (U2GS_TransferMap) and the map lines are answered in WorldAndCombat and SessionJobs.
using System.Collections.Generic;
using Network.Messages;

namespace GameServer.Handlers
{
    public sealed class WorldMapJobs : IHandlers
    {
        const uint TeleportButton = 1673611;

        public void Register(Server server)
        {
            server.enteredWorld += s => s.Send(new Any_UpdateBitVariant
            {
                m_updateVariantList = new List<SwitchVariantInfo> { new SwitchVariantInfo { m_bitIndex = TeleportButton, m_bitValue = true } },
            });
        }
    }
}
