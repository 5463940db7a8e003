// Game server stand-in: the entry points. GMPanel's commands (world chat beginning with
// '&'): &additem <item> <count> puts goods in the bag, &addcoin <type> <amount> adds money (the
// panel's types count from 1: 1 gold, 2 bound gold, 3 diamonds, 6 bound diamonds). &cinema <animation>
// starts a cutscene (a copy map's schedule would); the client's word that it is over is kept on the role.
// &goto <map> takes the role to a map (its mapsetting row may name a cutscene for the entry). The
// update rewards (the welfare panel's page, switch 1673610): two stages, each taken once.
using System;
using System.Collections.Generic;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        /// <summary>The last cutscene the client said it played to the end (U2GS_CopyMapSchedulePlayAnimationOver).</summary>
        public uint animationOver;
        /// <summary>The update rewards' stages taken (U2GS_GetUpdateReward's count).</summary>
        public List<byte> updateRewards = new List<byte>();
    }
}

namespace GameServer.Handlers
{
    public sealed class EntryPoints : IHandlers
    {
        /// <summary>The update rewards: per stage (1, 2) its goods as item, count pairs.</summary>
        static readonly ushort[][] UpdateRewards = { new ushort[] { 7000, 1, 26002, 2 }, new ushort[] { 7000, 2 } };

        static GS2U_GetRewardUpdateResource UpdateRewardList(Role role)
        {
            GS2U_GetRewardUpdateResource list = new GS2U_GetRewardUpdateResource { m_resultList = new List<RewardUpdateResource>() };
            for (int i = 0; i < UpdateRewards.Length; i++)
            {
                RewardUpdateResource stage = new RewardUpdateResource { m_count = (byte)(i + 1), m_flag = role.updateRewards.Contains((byte)(i + 1)), m_rewardList = new List<UpdateReward>() };
                for (int k = 0; k < UpdateRewards[i].Length; k += 2)
                    stage.m_rewardList.Add(new UpdateReward { m_itemid = UpdateRewards[i][k], m_number = UpdateRewards[i][k + 1] });
                list.m_resultList.Add(stage);
            }
            return list;
        }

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
                    new SwitchVariantInfo { m_bitIndex = 1673610, m_bitValue = true },
                },
            });
            server.enteredWorld += s => s.Send(UpdateRewardList(s.role));
            server.On<U2GS_GetUpdateReward>((s, msg) =>
            {
                if (msg.m_count < 1 || msg.m_count > UpdateRewards.Length || s.role.updateRewards.Contains(msg.m_count)) return;
                s.role.updateRewards.Add(msg.m_count);
                for (int k = 0; k < UpdateRewards[msg.m_count - 1].Length; k += 2)
                    EconomyJobs.Give(s, UpdateRewards[msg.m_count - 1][k], UpdateRewards[msg.m_count - 1][k + 1]);
                s.Send(UpdateRewardList(s.role));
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
