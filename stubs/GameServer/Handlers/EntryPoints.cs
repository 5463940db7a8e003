// Game server stand-in, issue 27: the entry points. GMPanel's commands (world chat beginning with
// '&'): &additem <item> <count> puts goods in the bag, &addcoin <type> <amount> adds money (the
// panel's types count from 1: 1 gold, 2 bound gold, 3 diamonds, 6 bound diamonds). &cinema <animation>
// starts a cutscene (a copy map's schedule would); the client's word that it is over is kept on the role.
// &goto <map> takes the role to a map (its mapsetting row may name a cutscene for the entry).
using System;
using System.Collections.Generic;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        /// <summary>The last cutscene the client said it played to the end (U2GS_CopyMapSchedulePlayAnimationOver).</summary>
        public uint animationOver;
    }
}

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
            server.Gm("cinema", (s, words) => s.Send(new GS2U_CopyMapSchedulePlayAnimation { m_animationID = uint.Parse(words[1]) }));
            server.Gm("goto", (s, words) =>
            {
                s.role.mapId = uint.Parse(words[1]);
                s.Send(new Any_ChangeMap { m_mapId = s.role.mapId, m_lineID = (uint)s.line.id, m_x = s.role.x, m_y = s.role.y });
            });
            server.On<U2GS_CopyMapSchedulePlayAnimationOver>((s, msg) => s.role.animationOver = msg.m_animationID);
            server.Gm("addcoin", (s, words) => EconomyJobs.AddMoney(s, (WealthType)(int.Parse(words[1]) - 1), uint.Parse(words[2])));
        }
    }
}
