// Game server stand-in, issue 18's rest (job 20): the server switch of the rune function
// (GlobalBitVarReadOnly_PlayerRune), which opens the crafting panel's Runes page. Its word holds other
// switches the stand-in sends, so the client's default for it is hidden and it is sent here. The crystal
// merchant's exchanges (ResExchangePanel) and the crafting requests are answered by GrowthOne.cs.
using System.Collections.Generic;
using Network.Messages;

namespace GameServer.Handlers
{
    public sealed class GrowthOneMoreJobs : IHandlers
    {
        const uint PlayerRune = (uint)GameSettingData.GameSettingType.GlobalBitVarReadOnly_PlayerRune;

        public void Register(Server server)
        {
            server.enteredWorld += s => s.Send(new Any_UpdateBitVariant
            {
                m_updateVariantList = new List<SwitchVariantInfo> { new SwitchVariantInfo { m_bitIndex = PlayerRune, m_bitValue = true } }
            });
        }
    }
}
