// Game server stand-in: the session jobs. The login server's sign-in and line list, the
// game server's login, the role list, creating, renaming and deleting roles, entering the world
// with the state the main panel reads, the heartbeat and the line change; the in-game notice.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        /// <summary>The line of its map the role is on (a map's lines).</summary>
        public uint mapLine = 1;
    }
}

namespace GameServer.Handlers
{
    public sealed class SessionJobs : IHandlers
    {
        public void Register(Server server)
        {
            // Login server: the platform's sign-in is trusted as the client sends it.
            server.On<U2LS_Login_Normal>((s, msg) =>
            {
                s.account = s.server.world.AccountOf(msg.m_platformAccount);
                s.account.identity = Guid.NewGuid().ToString("N");
                s.Send(new LS2U_LoginResult { m_result = 0, m_accountID = s.account.id, m_identity = s.account.identity, m_msg = string.Empty });
            });
            server.On<U2LS_RequestGSLine>((s, msg) => s.Send(new LS2U_GameLineServerList { m_gameServers = Lines(s.server) }));

            // Game server: the key the login server handed out opens the account's role list.
            server.On<U2GS_RequestLogin>((s, msg) =>
            {
                Account account = s.server.world.AccountById(msg.m_accountID);
                if (account == null || account.identity != msg.m_key)
                {
                    s.Close();
                    return;
                }
                s.account = account;
                SendRoles(s);
            });
            server.On<U2GS_RequestCreatePlayer>((s, msg) =>
            {
                // A taken name: role 0 with error 0, which the client shows as the name in use.
                if (s.account == null || s.server.world.RoleByName(msg.m_name) != null)
                {
                    s.Send(new GS2U_CreatePlayerResult { m_errorCode = 0, m_roleID = 0 });
                    return;
                }
                Role role = s.server.world.NewRole(s.account, msg.m_name);
                role.camp = msg.m_camp;
                role.race = msg.m_race;
                role.sex = msg.m_sex;
                role.head = msg.m_head;
                role.career = msg.m_career;
                s.Send(new GS2U_CreatePlayerResult { m_errorCode = 0, m_roleID = role.id });
            });
            server.On<U2GS_RequestDeletePlayer>((s, msg) =>
            {
                Role role = RoleOf(s, msg.m_roleID);
                if (role != null) s.account.roles.Remove(role);
                s.Send(new GS2U_DeletePlayerResult { m_roleID = msg.m_roleID, m_errorCode = role != null ? 0 : 1 });
            });
            server.On<U2GS_ChangeName>((s, msg) =>
            {
                // A refusal names no role, with the error code (ErrorCode.txt): 1 no such role, 2 the name is taken.
                Role role = RoleOf(s, msg.m_roleID);
                Role other = s.server.world.RoleByName(msg.m_name);
                uint error = role == null ? 1u : other != null && other != role ? 2u : 0u;
                if (error == 0) role.name = msg.m_name;
                s.Send(new GS2U_ChangeNameResult { m_roleID = error == 0 ? msg.m_roleID : 0, m_name = msg.m_name, m_errorCode = error });
            });
            server.On<U2GS_SelPlayerEnterGame>((s, msg) =>
            {
                Role role = RoleOf(s, msg.m_roleID);
                if (role == null)
                {
                    s.Close();
                    return;
                }
                s.role = role;
                s.inWorld = false;
                s.Send(new Any_ChangeMap { m_mapId = role.mapId, m_lineID = role.mapLine, m_x = role.x, m_y = role.y });
            });
            // The client has loaded the map and listens to the world's messages: on the first map of
            // the session, the role itself, then the state each job's panels read, then the end of it.
            server.On<U2GS_EnteredMap>((s, msg) =>
            {
                if (s.role == null) return;
                if (s.inWorld)
                {
                    s.server.EnterMap(s);
                    return;
                }
                s.inWorld = true;
                s.Send(new GS2U_PlayerBaseInfo { m_baseInfo = BaseInfo(s) });
                s.Send(new GS2U_AllBattleProp { m_code = s.role.id, m_battlePropInfo = BattleProps(s.role) });
                s.server.EnterWorld(s);
                s.Send(new GS2U_PlayerInitEnd());
            });
            // The lines of a map (two for every map), and moving to another.
            server.On<U2GS_RequestMapLineList>((s, msg) =>
            {
                List<MapLineInfo> lines = new List<MapLineInfo>();
                for (uint line = 1; line <= MapLines; line++)
                {
                    int players = 0;
                    foreach (Session p in s.server.Players)
                        if (p.role.mapId == msg.m_mapID && p.role.mapLine == line) players++;
                    lines.Add(new MapLineInfo { m_lineID = line, m_number = (ushort)players, m_inStates = (byte)(s.role != null && s.role.mapLine == line ? 1 : 0) });
                }
                s.Send(new GS2U_MapLineList { m_mapID = msg.m_mapID, m_lineList = lines });
            });
            server.On<U2GS_RequestEnterMapLine>((s, msg) =>
            {
                if (s.role == null || msg.m_lineID < 1 || msg.m_lineID > MapLines) return;
                s.role.mapLine = msg.m_lineID;
                s.Send(new Any_ChangeMap { m_mapId = s.role.mapId, m_lineID = s.role.mapLine, m_x = s.role.x, m_y = s.role.y });
            });
            // The in-game notice (NoticePanel): the settings' notice of the type asked for, with its sign.
            server.On<U2GS_XmlNoticeRequest>((s, msg) =>
            {
                GS2U_XmlNoticeResponse answer = new GS2U_XmlNoticeResponse { m_type = msg.m_type };
                foreach (JsonNode n in s.server.settings["xmlNotices"]?.AsArray() ?? new JsonArray())
                    if ((int)n["type"] == msg.m_type)
                    {
                        answer.m_content = n["content"].ToJsonString();
                        answer.m_sign = n["sign"].ToString();
                    }
                s.Send(answer);
            });
            server.On<Any_PlayerLogout>((s, msg) => s.Close());
            server.On<U2GS_HeartBeatReal>((s, msg) => { });
            server.On<U2GS_HeartBeat>((s, msg) => { });
        }

        const uint MapLines = 2;

        static List<GameServerInfo> Lines(Server server)
        {
            List<GameServerInfo> list = new List<GameServerInfo>();
            foreach (Line line in server.lines)
                list.Add(new GameServerInfo { m_lineid = line.id, m_name = line.name, m_ip = server.address, m_port = (short)line.port, m_state = 2 });
            return list;
        }

        static Role RoleOf(Session s, ulong roleId)
        {
            return s.account == null ? null : s.account.roles.Find(r => r.id == roleId);
        }

        static void SendRoles(Session s)
        {
            List<UserPlayerData> roles = new List<UserPlayerData>();
            foreach (Role r in s.account.roles)
                roles.Add(new UserPlayerData
                {
                    m_roleID = r.id, m_name = r.name, m_level = r.level, m_race = r.race, m_sex = r.sex, m_career = r.career,
                    m_head = r.head, m_mapID = r.mapId, m_oldMapID = r.mapId, m_canRename = true,
                });
            s.Send(new GS2U_UserPlayerList { m_unlockNewRace = 0, m_info = roles });
        }

        /// <summary>The role's battle properties by AllBattleProp number, grown plainly with its level.</summary>
        public static List<float> BattleProps(Role r)
        {
            List<float> props = new List<float>(new float[(int)AllBattleProp.Count]);
            props[(int)AllBattleProp.PriProp_HP] = MaxHp(r);
            props[(int)AllBattleProp.PriProp_PhysicalAttack] = 20 + 5 * r.level;
            props[(int)AllBattleProp.PriProp_MagicAttack] = 20 + 5 * r.level;
            props[(int)AllBattleProp.PriProp_PhysicalDefence] = 10 + 3 * r.level;
            props[(int)AllBattleProp.PriProp_MagicDefence] = 10 + 3 * r.level;
            props[(int)AllBattleProp.PriProp_MoveSpeed] = 6;
            // The skills' cool-downs at their full length (the factor the client multiplies them by).
            props[(int)AllBattleProp.PriProp_SkillMinusCDFactor] = 1;
            return props;
        }

        public static uint MaxHp(Role r)
        {
            return (uint)(100 + 20 * r.level);
        }

        static RoleBaseInfo BaseInfo(Session s)
        {
            Role r = s.role;
            List<MoneyInit> money = new List<MoneyInit>();
            foreach (KeyValuePair<byte, uint> m in r.money) money.Add(new MoneyInit { m_moneyType = m.Key, m_value = m.Value });
            return new RoleBaseInfo
            {
                m_code = r.id, m_roleID = r.id, m_name = r.name, m_servername = s.line.name, m_myServerName = s.line.name,
                m_x = r.x, m_y = r.y, m_head = (uint)r.head, m_level = r.level, m_camp = r.camp, m_career = r.career,
                m_race = r.race, m_sex = r.sex, m_hp_per = 100, m_exp = r.exp, m_maxExp = 100, m_cur_hp = MaxHp(r), m_max_hp = MaxHp(r), m_mp = 100,
                m_otherCode = r.id, m_moneys = money,
            };
        }
    }
}
