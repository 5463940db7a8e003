// Game server stand-in, the leftovers of character growth, part two: life-skill gathering at a fishing spot. A use
// at the spot (U2GS_UseLifeSkill naming the spot's NPC, GrowthTwo.cs) puts the skill's buff on the
// role, which holds the client in its gathering state; each round of it asks for a catch
// (U2GS_GiveReward), made like a use while the day's uses last; finishing, or the last use, takes
// the buff off and ends the gathering (GS2U_BreakLifeSkill).
using Database;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        /// <summary>The gathering under way: the life skill type and its buff's uid (0: none).</summary>
        public int gatheringType;
        public ulong gatheringBuff;
    }
}

namespace GameServer.Handlers
{
    public sealed class GrowthTwoMoreJobs : IHandlers
    {
        public void Register(Server server)
        {
            // A new entry into the world starts with no gathering (the client's state is gone).
            server.enteredWorld += s => s.role.gatheringBuff = 0;
            server.On<U2GS_GiveReward>((s, msg) =>
            {
                if (s.role.gatheringBuff == 0 || msg.m_type != s.role.gatheringType) return;
                if (!GrowthTwoJobs.UseLifeSkill(s, new U2GS_UseLifeSkill { m_type = msg.m_type, m_times = 1 })) StopGathering(s, msg.m_type);
            });
        }

        /// <summary>The skill level's buff (lifeskill.buff) on the role: the client gathers while it lasts.</summary>
        internal static void StartGathering(Session s, int type)
        {
            Cfglifeskill skill = Skill(s.role, type);
            if (skill == null || skill.buff == 0 || s.role.gatheringBuff != 0) return;
            s.role.gatheringType = type;
            s.role.gatheringBuff = s.server.world.NewId();
            s.Send(new GS2U_BuffInfo { m_code = s.role.id, m_buffUID = s.role.gatheringBuff, m_buffID = (uint)skill.buff, m_level = 1, m_flag = 0 });
        }

        /// <summary>The row of the role's level of that life skill.</summary>
        static Cfglifeskill Skill(Role r, int type)
        {
            return Cfglifeskill.GetSkillDataByTypeAndLevel(type, GrowthTwoJobs.LifeSkill(r, type)[0]);
        }

        /// <summary>The gathering ends: its buff comes off and the client leaves its gathering state.</summary>
        internal static void StopGathering(Session s, short type)
        {
            if (s.role.gatheringBuff != 0)
            {
                Cfglifeskill skill = Skill(s.role, s.role.gatheringType);
                s.Send(new GS2U_BuffInfo { m_code = s.role.id, m_buffUID = s.role.gatheringBuff, m_buffID = (uint)(skill != null ? skill.buff : 0), m_level = 1, m_flag = 1 });
                s.role.gatheringBuff = 0;
            }
            s.Send(new GS2U_BreakLifeSkill { m_type = type });
        }
    }
}
