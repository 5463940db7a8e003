// Game server stand-in, issue 20 job 32: the pet PvE stages and the pet PvP cities (PetActivityPanel).
// The role's stages won, stamina and the two formations, sent at world entry; a battle's outcome is
// decided plainly from the pets' power against the stage's or city's (no simulation, no reports).
using System.Collections.Generic;
using Database;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        /// <summary>Pet PvE: the stars of each stage won (stage id to stars).</summary>
        public Dictionary<ushort, byte> petPveStars = new Dictionary<ushort, byte>();
        /// <summary>Pet PvE stamina (-1: not yet given).</summary>
        public int petPvePower = -1;
        /// <summary>The PvE formation and the PvP defence formation (pet ids).</summary>
        public List<ushort> petPveTeam = new List<ushort>();
        public List<ushort> petPvpTeam = new List<ushort>();
        /// <summary>The PvP cities the role holds and the pets guarding each.</summary>
        public Dictionary<byte, List<ushort>> petPvpCities = new Dictionary<byte, List<ushort>>();
        public ushort petPvpPoint;
    }
}

namespace GameServer.Handlers
{
    public sealed class PetActivitiesJobs : IHandlers
    {
        const int PvePowerMax = 100;
        // A pet's power when its record carries none.
        const int PetPowerPlain = 200;

        public void Register(Server server)
        {
            server.enteredWorld += s =>
            {
                if (s.role.petPvePower < 0) s.role.petPvePower = PvePowerMax;
                SendCatalog(s);
                s.Send(new GS2U_UpdatePower { m_power = s.role.petPvePower });
                s.Send(new GS2U_AckStandSort { m_petList = s.role.petPveTeam });
            };

            // PvE: the formation, a stage's battle, a sweep.
            server.On<U2GS_StandSort>((s, msg) =>
            {
                s.role.petPveTeam = Team(s, msg.m_petList);
                s.Send(new GS2U_AckStandSort { m_petList = s.role.petPveTeam });
            });
            server.On<U2GS_RequestBattle>((s, msg) =>
            {
                CfgpetWar stage = CfgpetWar.Get(msg.m_id);
                if (stage == null || s.role.petPvePower < stage.cost) return;
                s.role.petPvePower -= stage.cost;
                s.Send(new GS2U_UpdatePower { m_power = s.role.petPvePower });
                bool won = s.role.petPveTeam.Count > 0 && Power(s, s.role.petPveTeam) >= stage.monsterpower;
                // The client reads 0 as won.
                var result = new GS2U_PVEBattleResult { m_res = (sbyte)(won ? 0 : 1), m_itemList = new List<PveItem>() };
                if (won)
                {
                    result.m_coin = stage.money;
                    result.m_exp = stage.exp;
                    result.m_score = 3;
                    s.role.petPveStars[(ushort)stage.id] = 3;
                    SendCatalog(s);
                }
                // No round battle (its battlefield and actors are not here): the outcome at once.
                s.Send(result);
            });
            server.On<U2GS_PetPveSweep>((s, msg) =>
            {
                CfgpetWar stage = CfgpetWar.Get(msg.m_id);
                byte stars;
                if (stage == null || !s.role.petPveStars.TryGetValue(msg.m_id, out stars) || stars < 3) return;
                var sweeps = new List<PveSweep>();
                for (byte i = 1; i <= 10 && s.role.petPvePower >= stage.cost; i++)
                {
                    s.role.petPvePower -= stage.cost;
                    sweeps.Add(new PveSweep { m_num = i, m_coin = stage.money, m_exp = stage.exp, m_itemList = new List<PveItem>() });
                }
                s.Send(new GS2U_UpdatePower { m_power = s.role.petPvePower });
                s.Send(new GS2U_PetPveSweepAck { m_sweepList = sweeps });
            });

            // PvP: the cities, the defence formation, a city's battle (its result at once).
            server.On<U2GS_PvpBattleInfo>((s, msg) => s.Send(new GS2U_PvpBattleInfoRes
            {
                m_reel = 5, m_point = s.role.petPvpPoint, m_pl = s.role.petPvpTeam, m_bpl = new List<PvpBattleReportInfo>(),
                m_cl = Cities(s),
            }));
            server.On<U2GS_PvpPosSave>((s, msg) =>
            {
                s.role.petPvpTeam = Team(s, msg.m_petList);
                s.Send(new GS2U_PvpPosSaveAck { m_petList = s.role.petPvpTeam });
            });
            server.On<U2GS_RequestPvpBattle>((s, msg) =>
            {
                Cfgpet_pvp cfg = Cfgpet_pvp.Get(msg.m_cityID);
                if (cfg == null || s.role.petPvpTeam.Count == 0) return;
                bool won = Power(s, s.role.petPvpTeam) >= CityForce(cfg);
                if (won)
                {
                    // The formation now guards the city (the client then empties its defence slots).
                    s.role.petPvpCities[msg.m_cityID] = s.role.petPvpTeam;
                    s.role.petPvpTeam = new List<ushort>();
                    s.role.petPvpPoint += (ushort)cfg.integral;
                }
                s.Send(new GS2U_PvpBattleResult
                {
                    m_res = (sbyte)(won ? 0 : 1), m_coin = won ? 500 : 0, m_exp = 0, m_pi = City(s, cfg),
                });
            });
        }

        static void SendCatalog(Session s)
        {
            var list = new List<CatalogNode>();
            foreach (var kv in s.role.petPveStars) list.Add(new CatalogNode { m_id = kv.Key, m_starLevel = kv.Value });
            s.Send(new GS2U_UpdateCatalogList { m_catalogList = list });
        }

        /// <summary>The pets of a formation the role owns (an empty slot is 0).</summary>
        static List<ushort> Team(Session s, List<ushort> ids)
        {
            var team = new List<ushort>();
            if (ids == null) return team;
            foreach (ushort id in ids)
                if (id != 0 && s.role.pets.Exists(p => p.m_petID == id) && !team.Contains(id)) team.Add(id);
            return team;
        }

        static int Power(Session s, List<ushort> team)
        {
            int power = 0;
            foreach (ushort id in team)
            {
                PetBaseInfo pet = s.role.pets.Find(p => p.m_petID == id);
                if (pet != null) power += pet.m_petForce > 0 ? (int)pet.m_petForce : PetPowerPlain;
            }
            return power;
        }

        // A city's guards: 300 power a level.
        static uint CityForce(Cfgpet_pvp cfg) { return (uint)(300 * cfg.level); }

        static List<PvPCityInfo> Cities(Session s)
        {
            var list = new List<PvPCityInfo>();
            foreach (Cfgpet_pvp cfg in Cfgpet_pvp.GetAll()) list.Add(City(s, cfg));
            return list;
        }

        static PvPCityInfo City(Session s, Cfgpet_pvp cfg)
        {
            List<ushort> guards;
            bool mine = s.role.petPvpCities.TryGetValue((byte)cfg.id, out guards);
            return new PvPCityInfo
            {
                m_cityID = (byte)cfg.id, m_force = mine ? (uint)Power(s, guards) : CityForce(cfg),
                m_roleID = mine ? s.role.id : 0, m_roleName = mine ? s.role.name : "",
                m_cityHp = 100, m_cityMax = 100, m_petList = mine ? guards : new List<ushort>(),
            };
        }
    }
}

