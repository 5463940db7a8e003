// Game server stand-in: the pet PvE stages and the pet PvP cities (PetActivityPanel).
// The role's stages won, stamina and the two formations, sent at world entry; a battle is
// played round by round from the pets' and monsters' rows and sent as the client's round battle:
// the fighters, then its reports as the client asks for them, then its result.
using System;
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
        // A battle without a pet in the formation (ErrorCode.05-petbattle.txt).
        const uint ErrorNoPet = 3401;

        /// <summary>A pet (type 1) or monster (type 2) in a battle: camp 1 the role's pets, camp 0 the other side.</summary>
        sealed class Fighter { public byte type, camp, pos; public ulong id; public ushort skill; public int attack, hp; }

        /// <summary>A battle played out at its request: its reports (those sent so far: next) and outcome.</summary>
        sealed class Battle
        {
            public CfgpetWar stage;
            public Cfgpet_pvp city;
            public List<TrunBattleResult> reports = new List<TrunBattleResult>();
            public int next, petsLost;
            public bool won;
        }

        readonly Dictionary<Session, Battle> m_Battles = new Dictionary<Session, Battle>();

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
                if (s.role.petPveTeam.Count == 0) { Error(s, ErrorNoPet); return; }
                s.role.petPvePower -= stage.cost;
                s.Send(new GS2U_UpdatePower { m_power = s.role.petPvePower });
                Fight(s, new Battle { stage = stage }, s.role.petPveTeam);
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
                if (cfg == null) return;
                if (s.role.petPvpTeam.Count == 0) { Error(s, ErrorNoPet); return; }
                // A city's guards: the monsters of the PvE stage of its level.
                Fight(s, new Battle { stage = CfgpetWar.Get(cfg.level), city = cfg }, s.role.petPvpTeam);
            });

            // The round battle: the reports the client asks for (the last followed by GS2U_ResponseBattleAck);
            // 0 skips to the result, as does the battle's end.
            server.On<U2GS_RequestBattleAck>((s, msg) =>
            {
                Battle battle;
                if (!m_Battles.TryGetValue(s, out battle)) return;
                if (msg.m_num == 0) { End(s); return; }
                int count = Math.Min(msg.m_num, battle.reports.Count - battle.next);
                s.Send(new GS2U_TrunBattleResultList { m_rl = battle.reports.GetRange(battle.next, count) });
                battle.next += count;
                if (battle.next == battle.reports.Count) s.Send(new GS2U_ResponseBattleAck());
            });
            server.On<U2GS_RequestBattleEnd>((s, msg) => End(s));
        }

        /// <summary>
        /// Plays the battle of the team's pets (camp 1) against the stage's monsters (camp 0) to its end: each
        /// round every fighter still standing, pets first, hits the first one standing on the other side with its
        /// skill for its attack, until one side has fallen or the stage's rounds are over (lost). Sends the
        /// fighters; the reports follow as the client asks.
        /// </summary>
        void Fight(Session s, Battle battle, List<ushort> team)
        {
            var fighters = new List<Fighter>();
            foreach (ushort id in team)
            {
                PetBaseInfo pet = s.role.pets.Find(p => p.m_petID == id);
                Cfgpet cfg = Cfgpet.Get(id);
                CfgpetLevelProperty level = CfgpetLevelProperty.Get((int)pet.m_petLevel);
                fighters.Add(new Fighter
                {
                    type = 1, camp = 1, pos = (byte)fighters.Count, id = id, skill = (ushort)(cfg.BaseSkill != null && cfg.BaseSkill.Length > 0 ? cfg.BaseSkill[0] : 0),
                    attack = level != null ? level.PhysicalAttack : 0, hp = level != null ? level.MaxHP2 : 1,
                });
            }
            int pets = fighters.Count;
            foreach (int id in battle.stage.monster)
            {
                Cfgmonster cfg = Cfgmonster.Get(id);
                ushort skill;
                ushort.TryParse((cfg.MonsterSkill ?? "").Split(',', ';')[0], out skill);
                fighters.Add(new Fighter { type = 2, camp = 0, pos = (byte)(fighters.Count - pets), id = (ulong)id, skill = skill, attack = cfg.PhysicalAttack, hp = cfg.MaxHP });
            }
            s.Send(new GS2U_TrunBattleInitList
            {
                m_il = fighters.ConvertAll(f => new TurnBattleInit { m_id = f.id, m_type = f.type, m_camp = f.camp, m_pos = f.pos, m_hp = (uint)f.hp }),
            });

            for (int round = 1; round <= battle.stage.roundoff && !battle.won && battle.petsLost < pets; round++)
                foreach (Fighter f in fighters)
                {
                    Fighter target = f.hp > 0 ? fighters.Find(t => t.camp != f.camp && t.hp > 0) : null;
                    if (target == null) continue;
                    int damage = Math.Max(1, f.attack);
                    target.hp -= damage;
                    // The client counts the rounds used from the rounds left; a hit's hp is the change.
                    battle.reports.Add(new TrunBattleResult
                    {
                        m_camp = f.camp, m_pos = f.pos, m_id = f.skill, m_turn = (byte)(battle.stage.roundoff - round),
                        m_bl = new List<BeAttack> { new BeAttack { m_camp = target.camp, m_pos = target.pos, m_hp = -damage } },
                    });
                    battle.petsLost = fighters.FindAll(p => p.camp == 1 && p.hp <= 0).Count;
                    battle.won = !fighters.Exists(m => m.camp == 0 && m.hp > 0);
                }
            m_Battles[s] = battle;
        }

        /// <summary>The battle's result (0 won, as the client reads it): a stage's stars, 3 less the pets lost, or the city taken.</summary>
        void End(Session s)
        {
            Battle battle;
            if (!m_Battles.TryGetValue(s, out battle)) return;
            m_Battles.Remove(s);
            if (battle.city == null)
            {
                var result = new GS2U_PVEBattleResult { m_res = (sbyte)(battle.won ? 0 : 1), m_itemList = new List<PveItem>() };
                if (battle.won)
                {
                    result.m_coin = battle.stage.money;
                    result.m_exp = battle.stage.exp;
                    result.m_score = (sbyte)Math.Max(1, 3 - battle.petsLost);
                    byte stars;
                    s.role.petPveStars.TryGetValue((ushort)battle.stage.id, out stars);
                    s.role.petPveStars[(ushort)battle.stage.id] = (byte)Math.Max(stars, result.m_score);
                    SendCatalog(s);
                }
                s.Send(result);
                return;
            }
            Cfgpet_pvp cfg = battle.city;
            if (battle.won)
            {
                // The formation now guards the city (the client then empties its defence slots).
                s.role.petPvpCities[(byte)cfg.id] = s.role.petPvpTeam;
                s.role.petPvpTeam = new List<ushort>();
                s.role.petPvpPoint += (ushort)cfg.integral;
            }
            s.Send(new GS2U_PvpBattleResult
            {
                m_res = (sbyte)(battle.won ? 0 : 1), m_coin = battle.won ? 500 : 0, m_exp = 0, m_pi = City(s, cfg),
            });
        }

        static void Error(Session s, uint code)
        {
            s.Send(new GS2U_Error { m_errorCode = code, m_params = new List<string>() });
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

