// Game server stand-in, issue 27: the entry points. GMPanel's commands (world chat beginning with
// '&'): &additem <item> <count> puts goods in the bag, &addcoin <type> <amount> adds money (the
// panel's types count from 1: 1 gold, 2 bound gold, 3 diamonds, 6 bound diamonds).
using System;
using System.Collections.Generic;
using Network.Messages;

namespace GameServer.Handlers
{
    public sealed class EntryPoints : IHandlers
    {
        public void Register(Server server)
        {
            // The system chat channel (the player's settings bit 1769607, beside the other chat channels' bits of its word)
            // shows the stand-in's refusal of an unknown command.
            server.enteredWorld += s => s.Send(new Any_UpdateBitVariant
            {
                m_updateVariantList = new List<SwitchVariantInfo>
                {
                    new SwitchVariantInfo { m_bitIndex = 1769603, m_bitValue = true }, new SwitchVariantInfo { m_bitIndex = 1769604, m_bitValue = true },
                    new SwitchVariantInfo { m_bitIndex = 1769605, m_bitValue = true }, new SwitchVariantInfo { m_bitIndex = 1769606, m_bitValue = true },
                    new SwitchVariantInfo { m_bitIndex = 1769607, m_bitValue = true },
                },
            });
            server.Gm("additem", (s, words) => EconomyJobs.Give(s, uint.Parse(words[1]), words.Length > 2 ? uint.Parse(words[2]) : 1u));
            server.Gm("addcoin", (s, words) => EconomyJobs.AddMoney(s, (WealthType)(int.Parse(words[1]) - 1), uint.Parse(words[2])));
        }
    }
}
