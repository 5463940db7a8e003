// Game server stand-in: the social jobs, part one. Chat on the world, team, guild and
// private channels (and GM commands, world chat beginning with '&'), voice messages kept by the
// server in chunks, friends (lists, search, applications, blacklist, gifts, nearby players, friend
// chat), the ID card and its head picture, mail, teams and guilds. The other players are roles the
// stand-in keeps in its world (an account of its own, from the settings' "socialOne" section); they
// have no AI, they only answer as the replies need.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        public List<ulong> friends = new List<ulong>();
        public List<ulong> strangers = new List<ulong>();
        public List<ulong> blacklist = new List<ulong>();
        public List<ulong> applicants = new List<ulong>();
        public List<GiftRecord> gifts = new List<GiftRecord>();
        public List<MailRecord> mails = new List<MailRecord>();
        public IdCard card = new IdCard();
        public ulong guildId;
        public byte guildTitle;
        /// <summary>The stacks this stand-in put in the bag (mail attachments), by item uid: item id, count.</summary>
        public Dictionary<ulong, uint[]> givenItems = new Dictionary<ulong, uint[]>();
    }

    public sealed class MailRecord
    {
        public ulong id;
        public ulong fromId;
        public string from;
        public string title;
        public string text;
        public ulong sent;
        public bool read;
        public bool locked;
        public List<uint[]> items = new List<uint[]>();
        public uint coin;
    }

    public sealed class GiftRecord
    {
        public ulong from;
        public ulong to;
        public ushort item;
        public ushort count;
        public uint time;
    }

    public sealed class IdCard
    {
        public byte age;
        public byte birthMonth;
        public byte birthDay;
        public byte zodiac;
        public byte blood;
        public byte homeProvince;
        public byte homeCity;
        public byte locProvince;
        public byte locCity;
        public string sign = string.Empty;
        public List<byte> tags = new List<byte>();
        public List<byte> face = new List<byte>();
        public uint like;
        public uint charm;
        /// <summary>The head picture, as uploaded (base64), by its md5.</summary>
        public string picture;
    }
}

namespace GameServer.Handlers
{
    public sealed partial class SocialOneJobs : IHandlers
    {
        sealed class Settings
        {
            public List<Other> players { get; set; } = new List<Other>();
            public List<GuildSeed> guilds { get; set; } = new List<GuildSeed>();
            public List<MailSeed> mails { get; set; } = new List<MailSeed>();
            public List<string> friends { get; set; } = new List<string>();
            public List<string> strangers { get; set; } = new List<string>();
            public List<string> applicants { get; set; } = new List<string>();
            public List<string> guildApplicants { get; set; } = new List<string>();
            public List<TeamSeed> teams { get; set; } = new List<TeamSeed>();
            public string startGuildLeader { get; set; }
        }

        sealed class Other
        {
            public string name { get; set; }
            public short level { get; set; }
            public uint career { get; set; }
            public sbyte race { get; set; }
            public sbyte sex { get; set; }
            public float lat { get; set; }
            public float lng { get; set; }
            public string sign { get; set; }
        }

        sealed class GuildSeed
        {
            public string name { get; set; }
            public string leader { get; set; }
            public List<string> members { get; set; } = new List<string>();
            public byte level { get; set; }
            public byte icon { get; set; }
            public string notice { get; set; }
        }

        sealed class MailSeed
        {
            public string from { get; set; }
            public string title { get; set; }
            public string text { get; set; }
            public List<uint[]> items { get; set; } = new List<uint[]>();
            public uint coin { get; set; }
        }

        sealed class TeamSeed
        {
            public string leader { get; set; }
            public List<string> members { get; set; } = new List<string>();
            public int map { get; set; }
        }

        /// <summary>A guild: the seeded ones and those the players create (kept while the server runs).</summary>
        sealed partial class Guild
        {
            public ulong id;
            public string name;
            public ulong leader;
            public byte level = 1;
            public byte icon = 1;
            public string notice = string.Empty;
            public List<ulong> members = new List<ulong>();
            public Dictionary<ulong, byte> titles = new Dictionary<ulong, byte>();
            public List<ulong> applicants = new List<ulong>();
            public uint recruitCd;
        }

        /// <summary>A team (kept while the server runs).</summary>
        sealed class Team
        {
            public ulong id;
            public ulong leader;
            public List<ulong> members = new List<ulong>();
            public int map;
            public int searched;
        }

        const int MaxGuildMembers = 30;
        const byte Patriarch = 9;
        const byte Member = 1;

        Server m_server;
        Settings m_settings = new Settings();
        readonly Dictionary<ulong, Guild> m_guilds = new Dictionary<ulong, Guild>();
        readonly Dictionary<ulong, Team> m_teams = new Dictionary<ulong, Team>();
        readonly Dictionary<string, List<byte>> m_pictureUploads = new Dictionary<string, List<byte>>();
        readonly Dictionary<string, List<GS2U_RespChatVoice>> m_voices = new Dictionary<string, List<GS2U_RespChatVoice>>();
        ulong m_nextId = 1;

        public void Register(Server server)
        {
            m_server = server;
            JsonNode section = server.settings["socialOne"];
            if (section != null) m_settings = JsonSerializer.Deserialize<Settings>(section.ToJsonString()) ?? new Settings();

            server.world.roleCreated += (role, start) => SeedRole(role);
            server.enteredWorld += EnterWorld;
            server.Every(seconds => SeedOthers());

            RegisterChat(server);
            RegisterVoice(server);
            RegisterFriends(server);
            RegisterCard(server);
            RegisterMail(server);
            RegisterTeams(server);
            RegisterGuilds(server);
            RegisterGm();
            RegisterGuildActivities(server);
        }

        #region World: the other players, a new role's social state, the state sent at world entry
        bool m_seeded;
        Guild m_startGuild;
        byte m_startTitle;

        /// <summary>
        /// The other players of the settings, as roles of the stand-in's own account, their guilds and
        /// teams; made at the server's first frame (every handler registered), before any role is
        /// created, so their names are taken and no role of a player is ever one of them.
        /// </summary>
        void SeedOthers()
        {
            if (m_seeded) return;
            m_seeded = true;
            Account others = m_server.world.AccountOf("socialOne:others");
            foreach (Other o in m_settings.players)
            {
                Role role = others.roles.Find(r => r.name == o.name) ?? m_server.world.NewRole(others, o.name);
                role.level = o.level;
                role.career = o.career;
                role.race = o.race;
                role.sex = o.sex;
                role.card.sign = o.sign ?? string.Empty;
            }
            foreach (GuildSeed g in m_settings.guilds)
            {
                Role leader = m_server.world.RoleByName(g.leader);
                if (leader == null) continue;
                Guild guild = new Guild { id = NewId(), name = g.name, leader = leader.id, level = g.level, icon = g.icon, notice = g.notice ?? string.Empty };
                AddMember(guild, leader, Patriarch);
                foreach (string m in g.members)
                {
                    Role member = m_server.world.RoleByName(m);
                    if (member != null) AddMember(guild, member, Member);
                }
                m_guilds[guild.id] = guild;
            }
            // The guild a new role starts in, where the settings give one (socialTwo's "guild", whose
            // boss the guild boss job fights): its id, name and level, and the role's title in it; its
            // leader is the seeded player startGuildLeader; the roles kept in it come back into it.
            JsonNode start = m_server.settings["socialTwo"]?["guild"];
            Role startLeader = m_server.world.RoleByName(m_settings.startGuildLeader ?? string.Empty);
            if (start != null && startLeader != null)
            {
                m_startGuild = new Guild { id = (ulong)start["id"], name = start["name"].ToString(), leader = startLeader.id, level = (byte)(int)(start["level"] ?? 1) };
                m_startTitle = (byte)(int)(start["title"] ?? Member);
                AddMember(m_startGuild, startLeader, Patriarch);
                foreach (Role kept in m_server.world.accounts.SelectMany(a => a.roles).Where(r => r.guildId == m_startGuild.id && r != startLeader).ToList())
                    AddMember(m_startGuild, kept, kept.guildTitle);
                m_guilds[m_startGuild.id] = m_startGuild;
            }
            foreach (TeamSeed t in m_settings.teams)
            {
                Role leader = m_server.world.RoleByName(t.leader);
                if (leader == null) continue;
                Team team = new Team { id = NewId(), leader = leader.id, map = t.map, searched = 1 };
                team.members.Add(leader.id);
                foreach (string m in t.members)
                {
                    Role member = m_server.world.RoleByName(m);
                    if (member != null) team.members.Add(member.id);
                }
                m_teams[team.id] = team;
            }
        }

        /// <summary>A new role starts with the settings' friends, a stranger, an application and two mails.</summary>
        void SeedRole(Role role)
        {
            if (m_server == null || m_server.world.AccountOf("socialOne:others").roles.Contains(role)) return;
            SeedOthers();
            foreach (string name in m_settings.friends) AddId(role.friends, RoleId(name));
            foreach (string name in m_settings.strangers) AddId(role.strangers, RoleId(name));
            foreach (string name in m_settings.applicants) AddId(role.applicants, RoleId(name));
            if (m_startGuild != null) AddMember(m_startGuild, role, m_startTitle);
            ulong sent = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (MailSeed m in m_settings.mails)
            {
                Role from = m_server.world.RoleByName(m.from);
                role.mails.Add(new MailRecord
                {
                    id = NewMailId(), fromId = from?.id ?? 0, from = m.from, title = m.title, text = m.text, sent = sent++,
                    items = m.items.Select(i => new uint[] { i[0], i[1], (uint)NewMailId() }).ToList(), coin = m.coin,
                });
            }
        }

        void EnterWorld(Session s)
        {
            SeedOthers();
            // The chat channels the client shows (the player's settings bits 1769603 to 1769607), the
            // nearby-players tab (1673663) and the character panel's ID card tab (1673637).
            List<uint> on = new List<uint> { 1769603, 1769604, 1769605, 1769606, 1769607, 1673663, 1673637 };
            s.Send(new Any_UpdateBitVariant { m_updateVariantList = on.Select(bit => new SwitchVariantInfo { m_bitIndex = bit, m_bitValue = true }).ToList() });
            s.Send(new GS2U_MailInfo { m_mailInfoList = s.role.mails.Select(MailInfoOf).ToList() });
            s.Send(new GS2U_GiftHistory_Sync { m_listHistory = new List<GiftHistory>(), m_nameTables = new List<NameTable>(), m_listItemID = new List<ushort>(), m_listItemCount = new List<ushort>() });
            // The guild battle's state, which the guild panel reads (phase 0: no battle now).
            s.Send(new GS2U_ActivityState { m_activityID = (ushort)Daily.ActivityType.NewGuildBattle, m_mapID = 0, m_phase = 0 });
            SendMyGuild(s);
            Team team = TeamOf(s.role.id);
            if (team != null) SendTeam(s, team);
            else s.Send(new GS2U_TeamReset { m_reason = -1 });
        }
        #endregion

        #region Helpers
        ulong NewId()
        {
            return 21000000UL + m_nextId++;
        }

        ulong NewMailId()
        {
            return m_server.world.NewId();
        }

        static void AddId(List<ulong> list, ulong id)
        {
            if (id != 0 && !list.Contains(id)) list.Add(id);
        }

        ulong RoleId(string name)
        {
            return m_server.world.RoleByName(name)?.id ?? 0;
        }

        Role RoleById(ulong id)
        {
            foreach (Account a in m_server.world.accounts)
                foreach (Role r in a.roles)
                    if (r.id == id) return r;
            return null;
        }

        Session SessionOf(ulong roleId)
        {
            return m_server.Players.FirstOrDefault(p => p.role.id == roleId);
        }

        static uint Now()
        {
            return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>A role's code in the world: its id while it is online (the stand-in's players always are), 0 while offline.</summary>
        ulong CodeOf(Role r)
        {
            return SessionOf(r.id) != null || m_settings.players.Any(p => p.name == r.name) ? r.id : 0;
        }

        static string Text(string content)
        {
            // The client's transfer form: <t=type>param3,param2,param1</t> per node.
            return string.Format("<t=0>,,{0}</t>", content);
        }
        #endregion

        #region Chat
        void RegisterChat(Server server)
        {
            server.On<U2GS_ChatInfo>((s, msg) =>
            {
                if (s.role == null) return;
                GS2U_Chatinfo info = ChatFrom(s.role, msg.m_channel, msg.m_content);
                switch ((ChatChannel)msg.m_channel)
                {
                    case ChatChannel.TEAM:
                        Team team = TeamOf(s.role.id);
                        if (team == null)
                        {
                            s.Send(new GS2U_ChatErrorResult { m_reason = -2 });
                            return;
                        }
                        SendTo(team.members, info);
                        break;
                    case ChatChannel.CLIQUE:
                        Guild guild = GuildOf(s.role);
                        if (guild == null)
                        {
                            s.Send(new GS2U_ChatErrorResult { m_reason = -5 });
                            return;
                        }
                        SendTo(guild.members, info);
                        break;
                    case ChatChannel.PRIVATE:
                        Role receiver = msg.m_receiverID != 0 ? RoleById(msg.m_receiverID) : m_server.world.RoleByName(msg.m_receiverName);
                        if (receiver != null && receiver.id != s.role.id) SessionOf(receiver.id)?.Send(info);
                        s.Send(info);
                        break;
                    default:
                        foreach (Session p in m_server.Players) p.Send(info);
                        break;
                }
            });
        }

        GS2U_Chatinfo ChatFrom(Role r, sbyte channel, string content)
        {
            return new GS2U_Chatinfo
            {
                m_channel = channel, m_senderID = r.id, m_senderCode = r.id, m_senderName = r.name, m_senderRace = r.race,
                m_senderCareer = r.career, m_senderSex = r.sex, m_senderHead = r.head, m_senderLevel = r.level, m_content = content,
            };
        }

        void SendTo(IEnumerable<ulong> roleIds, BaseMessage msg)
        {
            foreach (ulong id in roleIds) SessionOf(id)?.Send(msg);
        }
        #endregion

        #region Voice messages
        void RegisterVoice(Server server)
        {
            // The chunks of a recording are kept; once all arrived the sender is told it may post it.
            server.On<U2GS_ChatVoice>((s, msg) =>
            {
                string key = msg.m_playerID + "_" + msg.m_key;
                List<GS2U_RespChatVoice> chunks;
                if (!m_voices.TryGetValue(key, out chunks) || msg.m_index == 1) m_voices[key] = chunks = new List<GS2U_RespChatVoice>();
                chunks.Add(new GS2U_RespChatVoice { m_count = msg.m_count, m_index = msg.m_index, m_playerID = msg.m_playerID, m_key = msg.m_key, m_data = msg.m_data });
                if (chunks.Count == msg.m_count)
                    s.Send(new GS2U_RespChatVoiceError { m_playerID = msg.m_playerID, m_key = msg.m_key, m_errorCode = 0 });
            });
            server.On<U2GS_ReqChatVoice>((s, msg) =>
            {
                List<GS2U_RespChatVoice> chunks;
                if (!m_voices.TryGetValue(msg.m_playerID + "_" + msg.m_key, out chunks))
                {
                    s.Send(new GS2U_RespChatVoiceError { m_playerID = msg.m_playerID, m_key = msg.m_key, m_errorCode = 1 });
                    return;
                }
                foreach (GS2U_RespChatVoice chunk in chunks) s.Send(chunk);
            });
        }

        /// <summary>A voice message from another player: a second of a tone, kept as the USpeak compressor writes it.</summary>
        void PostVoice(Role from, ChatChannel channel)
        {
            uint key = (uint)(Now() % 1000);
            byte[] data = new byte[16000];
            for (int i = 0; i < data.Length; i++) data[i] = (byte)(i % 32 < 16 ? 0x20 : 0xA0);
            m_voices[from.id + "_" + key] = new List<GS2U_RespChatVoice>
            {
                new GS2U_RespChatVoice { m_count = 1, m_index = 1, m_playerID = from.id, m_key = key, m_data = data.ToList() },
            };
            GS2U_Chatinfo info = ChatFrom(from, (sbyte)channel, string.Format("<t=7>{0},{1},{2}</t>", from.id, "1.00", key));
            foreach (Session p in m_server.Players) p.Send(info);
        }
        #endregion

        #region Friends
        void RegisterFriends(Server server)
        {
            server.On<U2GS_Friend2Formal_Request>((s, msg) => SendFriends(s));
            server.On<U2GS_Friend2Temp_Request>((s, msg) => SendStrangers(s));
            server.On<U2GS_Friend2Black_Request>((s, msg) => SendBlacklist(s));
            server.On<U2GS_Friend2Applicant_Request>((s, msg) => SendApplicants(s));
            server.On<U2GS_Friend2CrossAll_Request>((s, msg) => s.Send(new GS2U_Friend2CrossAll_Sync { m_type = msg.m_type, m_listAll = new List<Friend2InfoCross>() }));
            server.On<U2GS_Friend2SimpleList_Requets>((s, msg) =>
            {
                List<ulong> ids = msg.m_type == 0 ? s.role.friends : msg.m_type == 1 ? s.role.strangers : msg.m_type == 2 ? s.role.blacklist : s.role.applicants;
                List<Friend2InfoSimple> list = ids.Select(RoleById).Where(r => r != null).Select(Simple).ToList();
                s.Send(new GS2U_Friend2SimpleList_Ack { m_type = msg.m_type, m_count = (ushort)list.Count, m_index = 0, m_listInfo = list });
            });
            server.On<U2GS_Friend2Recommend_Request>((s, msg) =>
            {
                List<Friend2InfoBase> list = Others(s.role).Where(r => !s.role.friends.Contains(r.id) && (msg.m_sex == 2 || r.sex == msg.m_sex))
                    .Select(r => Base(r)).ToList();
                s.Send(new GS2U_Friend2Recommend_Ack { m_listInfo = list, m_isPush = msg.m_isPush });
            });
            server.On<U2GS_Friend2Search_Request>((s, msg) =>
            {
                List<Friend2InfoBase> list = AllRoles().Where(r => r.id != s.role.id && r.name.Contains(msg.m_name ?? string.Empty)).Select(r => Base(r)).ToList();
                s.Send(new GS2U_Friend2Search_Ack { m_listInfo = list });
            });
            // An application to another player: the stand-in's players accept at once.
            server.On<U2GS_Friend2Add_Request>((s, msg) =>
            {
                Role other = RoleById(msg.m_id);
                if (other == null || other.id == s.role.id) return;
                Session online = SessionOf(other.id);
                if (online != null)
                {
                    AddId(other.applicants, s.role.id);
                    SendApplicants(online);
                    return;
                }
                MakeFriends(s, other);
            });
            server.On<U2GS_Friend2ApplicantUse_Request>((s, msg) => Answer(s, msg.m_id, msg.m_isAgreed));
            server.On<U2GS_Friend2ApplicantUseOneKey_Request>((s, msg) =>
            {
                foreach (ulong id in s.role.applicants.ToList()) Answer(s, id, msg.m_isAgreed);
            });
            server.On<U2GS_Friend2Del_Request>((s, msg) =>
            {
                s.role.friends.Remove(msg.m_id);
                RoleById(msg.m_id)?.friends.Remove(s.role.id);
                SendFriends(s);
            });
            // Blacklisting a friend asks first whether to drop the friendship.
            server.On<U2GS_Friend2Ban_Request>((s, msg) =>
            {
                Role other = RoleById(msg.m_id);
                if (other == null) return;
                if (s.role.friends.Contains(other.id))
                {
                    s.Send(new GS2U_Friend2BanFromFormal_Ask { m_id = other.id, m_name = other.name });
                    return;
                }
                Ban(s, other);
            });
            server.On<U2GS_Friend2BanWithDel_Reply>((s, msg) =>
            {
                Role other = RoleById(msg.m_id);
                if (other == null || !msg.m_isAgreed) return;
                s.role.friends.Remove(other.id);
                other.friends.Remove(s.role.id);
                Ban(s, other);
                SendFriends(s);
            });
            server.On<U2GS_Friend2Unban_Request>((s, msg) =>
            {
                s.role.blacklist.Remove(msg.m_id);
                SendBlacklist(s);
            });
            // Taking one back from the blacklist as a friend.
            server.On<U2GS_Friend2AddFromBlack_Reply>((s, msg) =>
            {
                Role other = RoleById(msg.m_id);
                if (other == null || !msg.m_isAgreed) return;
                s.role.blacklist.Remove(other.id);
                SendBlacklist(s);
                MakeFriends(s, other);
            });
            server.On<U2GS_Friend2ForLook_Request>((s, msg) =>
            {
                Role other = RoleById(msg.m_id);
                if (other == null) return;
                s.Send(new GS2U_Friend2ForLook_Ack
                {
                    m_id = other.id, m_name = other.name, m_relation = (byte)(s.role.friends.Contains(other.id) ? 0 : 1), m_like = other.card.like,
                    m_isGiveLike = false, m_level = (ushort)other.level, m_charm = other.card.charm,
                });
            });
            // A like (0) or flowers (1).
            server.On<U2GS_Friend2FormalOP_Request>((s, msg) =>
            {
                Role other = RoleById(msg.m_id);
                if (other == null) return;
                other.card.like++;
                s.Send(new GS2u_Friend2Like_Ack { m_id = other.id, m_name = other.name, m_like = other.card.like });
            });
            server.On<U2GS_Friend2WantChat_Request>((s, msg) =>
            {
                Role other = RoleById(msg.m_id);
                if (other == null) return;
                if (!s.role.friends.Contains(other.id)) AddId(s.role.strangers, other.id);
                s.Send(new GS2U_Friend2WantChat_Ack
                {
                    m_id = other.id, m_info = Base(other), m_relation = (byte)(s.role.friends.Contains(other.id) ? 0 : 1),
                    m_count = (ushort)s.role.friends.Count, m_page = 0, m_listInfo = s.role.friends.Select(RoleById).Where(r => r != null).Select(Formal).ToList(),
                });
            });
            // Friend chat: both ends get the line; an offline friend answers with a line of their own.
            server.On<U2GS_Friend2FormalChat_Request>((s, msg) =>
            {
                Role other = RoleById(msg.m_receiverID);
                if (other == null) return;
                byte relation = (byte)(s.role.friends.Contains(other.id) ? 0 : 1);
                GS2U_Friend2FormalChat_Ack line = new GS2U_Friend2FormalChat_Ack { m_senderID = s.role.id, m_receiverID = other.id, m_time = Now(), m_relation = relation, m_content = msg.m_content };
                s.Send(line);
                Session online = SessionOf(other.id);
                if (online != null) online.Send(line);
                else
                    s.Send(new GS2U_Friend2FormalChat_Ack { m_senderID = other.id, m_receiverID = s.role.id, m_time = Now() + 1, m_relation = relation, m_content = "[" + other.name + "] " + (other.card.sign ?? string.Empty) });
            });
            server.On<U2GS_Friend2FormalChatVoice_Request>((s, msg) =>
            {
                s.Send(new GS2U_Friend2FormalChatVoice_AckS { m_senderID = s.role.id, m_receiverID = msg.m_receiverID, m_time = msg.m_time });
                SessionOf(msg.m_receiverID)?.Send(new GS2U_Friend2FormalChatVoice_AckR
                {
                    m_senderID = s.role.id, m_receiverID = msg.m_receiverID, m_time = msg.m_time, m_duration = msg.m_duration, m_count = msg.m_count,
                    m_index = msg.m_index, m_data = msg.m_data, m_relation = 0,
                });
            });
            // A gift: the items leave the bag, the receiver's charm grows by their value (the item's useParam1).
            server.On<U2GS_Gift_Request>((s, msg) =>
            {
                Role other = RoleById(msg.m_tarRoleID);
                if (other == null || !TakeItem(s, msg.m_itemID, msg.m_itemCount)) return;
                Database.Cfgitem cfg = Database.Cfgitem.Get(msg.m_itemID);
                uint charm = (uint)(msg.m_itemCount * Math.Max(1, cfg != null ? cfg.useParam1 : 1));
                other.card.charm += charm;
                GiftRecord gift = new GiftRecord { from = s.role.id, to = other.id, item = msg.m_itemID, count = msg.m_itemCount, time = Now() };
                s.role.gifts.Add(gift);
                s.Send(new GS2U_Gift_Ack
                {
                    m_history = new GiftHistory { m_index = (ulong)s.role.gifts.Count, m_time = gift.time, m_roleID = s.role.id, m_tarRoleID = other.id, m_itemID = gift.item, m_itemCount = gift.count, m_charmUpdate = charm },
                    m_nameTables = new List<NameTable> { new NameTable { m_id = s.role.id, m_name = s.role.name }, new NameTable { m_id = other.id, m_name = other.name } },
                });
                s.Send(new GS2U_IdentityCharm_Sync { m_roleID = s.role.id, m_tarRoleID = other.id, m_valueUpdate = charm, m_valueNew = other.card.charm });
            });
            // Nearby players: the stand-in's players at their settings' positions, within the distance asked.
            server.On<U2GS_LBS_Request>((s, msg) => { });
            server.On<U2GS_LBS_BesideRole_Request>((s, msg) =>
            {
                List<LBSRole> near = new List<LBSRole>();
                foreach (Other o in m_settings.players)
                {
                    Role r = m_server.world.RoleByName(o.name);
                    if (r == null) continue;
                    float dist = Distance(msg.m_lat, msg.m_lng, o.lat, o.lng);
                    if (dist <= msg.m_dist)
                        near.Add(new LBSRole { m_id = r.id, m_name = r.name, m_server = s.line.name, m_level = (ushort)r.level, m_career = r.career, m_race = (byte)r.race, m_sex = (byte)r.sex, m_head = r.head, m_face = new List<byte>(), m_maxForceAll = (ulong)(r.level * 100), m_lat = o.lat, m_lng = o.lng, m_dist = dist });
                }
                s.Send(new GS2U_LBS_BesideRole_Ack { m_lat = msg.m_lat, m_lng = msg.m_lng, m_dist = msg.m_dist, m_listRole = near.Count > 0 ? near : null });
            });
        }

        /// <summary>Metres between two positions (haversine).</summary>
        static float Distance(float lat1, float lng1, float lat2, float lng2)
        {
            double r = 6371000, p1 = lat1 * Math.PI / 180, p2 = lat2 * Math.PI / 180;
            double dp = p2 - p1, dl = (lng2 - lng1) * Math.PI / 180;
            double a = Math.Sin(dp / 2) * Math.Sin(dp / 2) + Math.Cos(p1) * Math.Cos(p2) * Math.Sin(dl / 2) * Math.Sin(dl / 2);
            return (float)(2 * r * Math.Asin(Math.Sqrt(a)));
        }

        IEnumerable<Role> AllRoles()
        {
            return m_server.world.accounts.SelectMany(a => a.roles);
        }

        IEnumerable<Role> Others(Role self)
        {
            return AllRoles().Where(r => r.id != self.id && m_settings.players.Any(p => p.name == r.name));
        }

        void MakeFriends(Session s, Role other)
        {
            AddId(s.role.friends, other.id);
            AddId(other.friends, s.role.id);
            s.role.strangers.Remove(other.id);
            s.role.applicants.Remove(other.id);
            s.Send(new GS2U_Friend2MakeFormal_Sync { m_id = other.id });
            SendFriends(s);
            Session online = SessionOf(other.id);
            if (online != null) SendFriends(online);
        }

        void Answer(Session s, ulong id, bool agree)
        {
            Role other = RoleById(id);
            s.role.applicants.Remove(id);
            if (other != null && agree) MakeFriends(s, other);
            SendApplicants(s);
        }

        void Ban(Session s, Role other)
        {
            AddId(s.role.blacklist, other.id);
            s.role.strangers.Remove(other.id);
            SendBlacklist(s);
        }

        Friend2InfoSimple Simple(Role r)
        {
            return new Friend2InfoSimple { m_id = r.id, m_name = r.name, m_level = (ushort)r.level, m_career = r.career, m_race = (byte)r.race, m_sex = (byte)r.sex, m_head = r.head };
        }

        Friend2InfoBase Base(Role r)
        {
            return new Friend2InfoBase
            {
                m_simple = Simple(r), m_code = CodeOf(r), m_face = r.card.face.ToList(), m_vipLv = 0, m_familyName = GuildOf(r)?.name ?? string.Empty,
                m_force = (ulong)(r.level * 100), m_timeRelation = Now(), m_timeLastOnline = Now(), m_timeLastInteractive = Now(), m_like = r.card.like,
                m_charm = r.card.charm, m_isGiveLike = false, m_isBeGiveLike = false, m_isMarried = false, m_distance = 0,
            };
        }

        Friend2InfoFormal Formal(Role r)
        {
            return new Friend2InfoFormal { m_base = Base(r), m_closeness = 10 };
        }

        void SendFriends(Session s)
        {
            List<Friend2InfoFormal> list = s.role.friends.Select(RoleById).Where(r => r != null).Select(Formal).ToList();
            s.Send(new GS2U_Friend2FormalReset_Sync { m_count = (ushort)list.Count, m_hasAP = false, m_page = 0, m_listInfo = list });
        }

        void SendStrangers(Session s)
        {
            List<Friend2InfoBase> list = s.role.strangers.Select(RoleById).Where(r => r != null).Select(r => Base(r)).ToList();
            s.Send(new GS2U_Friend2TempReset_Sync { m_count = (ushort)list.Count, m_page = 0, m_listInfo = list });
        }

        void SendBlacklist(Session s)
        {
            List<Friend2InfoBase> list = s.role.blacklist.Select(RoleById).Where(r => r != null).Select(r => Base(r)).ToList();
            s.Send(new GS2U_Friend2BlackReset_Sync { m_count = (ushort)list.Count, m_page = 0, m_listInfo = list });
        }

        void SendApplicants(Session s)
        {
            List<Friend2InfoBase> list = s.role.applicants.Select(RoleById).Where(r => r != null).Select(r => Base(r)).ToList();
            s.Send(new GS2U_Friend2ApplicantReset_Sync { m_count = (ushort)list.Count, m_page = 0, m_listInfo = list });
        }
        #endregion

        #region ID card and head picture
        void RegisterCard(Server server)
        {
            server.On<U2GS_Identity_Request>((s, msg) =>
            {
                Role r = RoleById(msg.m_id);
                if (r != null) s.Send(Card(r));
            });
            // The inspect panel's card page (the player report of Welfare.cs) asks for it too.
            CardOf = Card;
            // Each edit is kept and comes back as it was sent.
            server.On<U2GS2U_IdentityEditAge>((s, msg) => { s.role.card.age = msg.m_idi_age; s.Send(msg); });
            server.On<U2GS2U_IdentityEditBirth>((s, msg) => { s.role.card.birthMonth = msg.m_idi_birthmonth; s.role.card.birthDay = msg.m_idi_birthday; s.Send(msg); });
            server.On<U2GS2U_IdentityEditZodiac>((s, msg) => { s.role.card.zodiac = msg.m_idi_zodiac; s.Send(msg); });
            server.On<U2GS2U_IdentityEditBloodType>((s, msg) => { s.role.card.blood = msg.m_idi_bloodType; s.Send(msg); });
            server.On<U2GS2U_IdentityEditHometown>((s, msg) => { s.role.card.homeProvince = msg.m_idi_hometown1; s.role.card.homeCity = msg.m_idi_hometown2; s.Send(msg); });
            server.On<U2GS2U_IdentityEditLocation>((s, msg) => { s.role.card.locProvince = msg.m_idi_location1; s.role.card.locCity = msg.m_idi_location2; s.Send(msg); });
            server.On<U2GS2U_IdentityEditSign>((s, msg) => { s.role.card.sign = msg.m_idi_sign ?? string.Empty; s.Send(msg); });
            server.On<U2GS2U_IdentityEditFace>((s, msg) => { s.role.card.face = msg.m_idi_face ?? new List<byte>(); s.Send(msg); });
            server.On<U2GS_IdentityEditTagAdd_Request>((s, msg) =>
            {
                foreach (byte tag in msg.m_idi_listTag ?? new List<byte>())
                    if (!s.role.card.tags.Contains(tag)) s.role.card.tags.Add(tag);
                s.Send(new GS2U_IdentityEditTag_Ack { m_idi_listTag = s.role.card.tags.ToList() });
            });
            server.On<U2GS_IdentityEditTagDel_Request>((s, msg) =>
            {
                s.role.card.tags.Remove(msg.m_idi_tag);
                s.Send(new GS2U_IdentityEditTag_Ack { m_idi_listTag = s.role.card.tags.ToList() });
            });
            // The head picture comes in chunks: the begin asks for the data, the last chunk completes it.
            server.On<U2GS_IdentityPicUploadBegin_Request>((s, msg) =>
            {
                m_pictureUploads[Key(msg.m_md5)] = new List<byte>();
                s.Send(new GS2U_IdentityPicUpload_Ack { m_md5 = msg.m_md5, m_isComplete = false });
            });
            server.On<U2GS_IdentityPicUploadData_Request>((s, msg) =>
            {
                List<byte> data;
                if (!m_pictureUploads.TryGetValue(Key(msg.m_md5), out data)) return;
                data.AddRange(msg.m_data ?? new List<byte>());
                if (msg.m_index + 1 < msg.m_count) return;
                m_pictureUploads.Remove(Key(msg.m_md5));
                s.role.card.picture = Convert.ToBase64String(data.ToArray());
                s.role.card.face = msg.m_md5.ToList();
                s.Send(new GS2U_IdentityPicUpload_Ack { m_md5 = msg.m_md5, m_isComplete = true });
            });
            // Which roles' pictures differ from what the client holds.
            server.On<U2GS2U_RequestRoleHeadPic>((s, msg) =>
            {
                List<RoleHeadPic> changed = new List<RoleHeadPic>();
                foreach (RoleHeadPic head in msg.m_heads ?? new List<RoleHeadPic>())
                {
                    Role r = RoleById(head.m_roleID);
                    if (r != null && r.card.picture != null && Key(r.card.face) != Key(head.m_md5)) changed.Add(new RoleHeadPic { m_roleID = r.id, m_md5 = r.card.face.ToList() });
                }
                if (changed.Count > 0) s.Send(new U2GS2U_RequestRoleHeadPic { m_heads = changed });
            });
            server.On<U2GS_IdentityPicDownloadBegin_Request>((s, msg) => SendPictureChunk(s, msg.m_md5, RoleById(msg.m_id), 0));
            server.On<U2GS_IdentityPicDownloadContinue_Request>((s, msg) =>
            {
                int next;
                m_downloads.TryGetValue(s.role.id + ":" + Key(msg.m_md5), out next);
                Role owner = AllRoles().FirstOrDefault(r => r.card.picture != null && Key(r.card.face) == Key(msg.m_md5));
                SendPictureChunk(s, msg.m_md5, owner, next);
            });
        }

        /// <summary>The role's ID card as GS2U_Identity_Ack tells it.</summary>
        GS2U_Identity_Ack Card(Role r)
        {
            IdCard c = r.card;
            Guild guild = GuildOf(r);
            return new GS2U_Identity_Ack
            {
                m_id = r.id, m_code = CodeOf(r), m_name = r.name, m_level = (ushort)r.level, m_career = r.career, m_race = (byte)r.race, m_sex = (byte)r.sex,
                m_like = c.like, m_charm = c.charm, m_familyName = guild?.name ?? string.Empty, m_idi_age = c.age, m_idi_birthmonth = c.birthMonth,
                m_idi_birthday = c.birthDay, m_idi_zodiac = c.zodiac, m_idi_bloodType = c.blood, m_idi_hometown1 = c.homeProvince, m_idi_hometown2 = c.homeCity,
                m_idi_location1 = c.locProvince, m_idi_location2 = c.locCity, m_idi_sign = c.sign ?? string.Empty, m_idi_face = c.face.ToList(),
                m_idi_listTag = c.tags.ToList(), m_idi_listPic = c.face.Count > 0 ? new List<MD5> { new MD5 { m_md5 = c.face.ToList() } } : new List<MD5>(),
            };
        }

        /// <summary>The ID card of a role (SocialTwo's inspect answer for the card page).</summary>
        internal static Func<Role, GS2U_Identity_Ack> CardOf;

        const int PictureChunk = 4096;
        readonly Dictionary<string, int> m_downloads = new Dictionary<string, int>();

        static string Key(IEnumerable<byte> md5)
        {
            return md5 == null ? string.Empty : Convert.ToHexString(md5.ToArray());
        }

        void SendPictureChunk(Session s, List<byte> md5, Role owner, int index)
        {
            if (owner == null || owner.card.picture == null)
            {
                s.Send(new GS2U_IdentityPicDownloadError_Ack { m_md5 = md5, m_error = 1 });
                return;
            }
            byte[] data = Convert.FromBase64String(owner.card.picture);
            int count = Math.Max(1, (data.Length + PictureChunk - 1) / PictureChunk);
            int start = index * PictureChunk;
            s.Send(new GS2U_IdentityPicDownloadData_Ack
            {
                m_md5 = owner.card.face.ToList(), m_size = (uint)data.Length, m_count = (ushort)count, m_index = (ushort)index,
                m_data = data.Skip(start).Take(PictureChunk).ToList(),
            });
            m_downloads[s.role.id + ":" + Key(md5)] = index + 1;
        }
        #endregion

        #region Mail
        void RegisterMail(Server server)
        {
            server.On<U2GS_ReadMail>((s, msg) =>
            {
                MailRecord mail = s.role.mails.Find(m => m.id == msg.m_mailID);
                if (mail == null) return;
                mail.read = true;
                s.Send(new GS2U_Mail { m_detail = Detail(mail) });
            });
            server.On<U2GS_GetMailItem>((s, msg) =>
            {
                MailRecord mail = s.role.mails.Find(m => m.id == msg.m_mailID);
                uint[] item = mail?.items.Find(i => i[2] == msg.m_itemUID);
                if (item == null) return;
                mail.items.Remove(item);
                GiveItem(s, item[0], item[1]);
                s.Send(new GS2U_DelMailItem { m_mailID = mail.id, m_itemUID = msg.m_itemUID });
            });
            server.On<U2GS_GetMailCoin>((s, msg) =>
            {
                MailRecord mail = s.role.mails.Find(m => m.id == msg.m_mailID);
                if (mail == null || mail.coin == 0) return;
                GiveGold(s, mail.coin);
                mail.coin = 0;
                s.Send(new GS2U_DelMailCoin { m_mailID = mail.id });
            });
            // Every attachment of every mail; the client then offers to delete the mails emptied.
            server.On<U2GS_GetMailItemAll>((s, msg) =>
            {
                List<MailRecord> emptied = s.role.mails.Where(m => m.items.Count > 0 || m.coin > 0).ToList();
                List<MailItemAll> items = new List<MailItemAll>();
                List<MailCoin> coins = new List<MailCoin>();
                foreach (MailRecord mail in emptied)
                {
                    foreach (uint[] item in mail.items)
                    {
                        GiveItem(s, item[0], item[1]);
                        items.Add(new MailItemAll { m_itemID = item[0], m_itemNumber = item[1] });
                    }
                    mail.items.Clear();
                    if (mail.coin > 0)
                    {
                        GiveGold(s, mail.coin);
                        coins.Add(new MailCoin { m_coinType = 1, m_coinNum = mail.coin });
                        mail.coin = 0;
                    }
                }
                s.Send(new GS2U_GetMailItemAll { m_mailIDs = emptied.Select(m => m.id).ToList(), m_number = (ushort)emptied.Count, m_items = items, m_coins = coins });
            });
            server.On<U2GS_LockMail>((s, msg) => Lock(s, msg.m_mailID, true));
            server.On<U2GS_UnlockMail>((s, msg) => Lock(s, msg.m_mailID, false));
            server.On<U2GS_DeleteMail>((s, msg) => DeleteMails(s, new[] { msg.m_mailID }));
            server.On<U2GS_GetDeleteMails>((s, msg) => DeleteMails(s, msg.m_mailIDs ?? new List<ulong>()));
            server.On<U2GS_DeleteAllReadMail>((s, msg) => DeleteMails(s, s.role.mails.Where(m => m.read && m.items.Count == 0 && m.coin == 0).Select(m => m.id).ToList()));
            server.On<U2GS_SendMail>((s, msg) =>
            {
                Role to = m_server.world.RoleByName(msg.m_toRoleName ?? string.Empty);
                if (to == null || to.id == s.role.id)
                {
                    s.Send(new GS2U_SendMailAck { m_toRoleName = msg.m_toRoleName, m_isOK = false });
                    return;
                }
                MailRecord mail = new MailRecord { id = NewMailId(), fromId = s.role.id, from = s.role.name, title = msg.m_mailTitle, text = msg.m_mailContent, sent = (ulong)Now() };
                to.mails.Add(mail);
                SessionOf(to.id)?.Send(new GS2U_MailInfo { m_mailInfoList = new List<MailInfo> { MailInfoOf(mail) } });
                s.Send(new GS2U_SendMailAck { m_toRoleName = to.name, m_isOK = true });
            });
        }

        static MailInfo MailInfoOf(MailRecord m)
        {
            return new MailInfo { m_mailID = m.id, m_mailTitle = m.title, m_mailReadTime = m.read ? m.sent : 0, m_mailSendTime = m.sent, m_ishaveAttach = m.items.Count > 0 || m.coin > 0, m_senderName = m.from };
        }

        static MailDetail Detail(MailRecord m)
        {
            return new MailDetail
            {
                m_mailID = m.id, m_sendRoleID = m.fromId, m_isLocked = m.locked, m_remainDay = 30, m_sendPlayerName = m.from, m_mailTitle = m.title, m_mailContent = m.text,
                m_itemList = m.items.Select(i => new MailItem { m_itemUID = i[2], m_itemID = i[0], m_itemNumber = i[1], m_quality = 1, m_isBind = true }).ToList(),
                m_coinList = m.coin > 0 ? new List<MailCoin> { new MailCoin { m_coinType = 1, m_coinNum = m.coin } } : new List<MailCoin>(),
            };
        }

        void Lock(Session s, ulong mailId, bool locked)
        {
            MailRecord mail = s.role.mails.Find(m => m.id == mailId);
            if (mail == null) return;
            mail.locked = locked;
            retMailOpt ret = new retMailOpt { m_mailID = mailId, m_result = true };
            if (locked) s.Send(new GS2U_LockMail { m_ret = ret });
            else s.Send(new GS2U_UnlockMail { m_ret = ret });
        }

        void DeleteMails(Session s, IEnumerable<ulong> ids)
        {
            foreach (ulong id in ids.ToList())
            {
                MailRecord mail = s.role.mails.Find(m => m.id == id);
                if (mail == null || mail.locked) continue;
                s.role.mails.Remove(mail);
                s.Send(new GS2U_DeleteMail { m_mailID = id });
            }
        }

        /// <summary>An item into the bag (a new stack, as the bag's add message tells it).</summary>
        void GiveItem(Session s, uint itemId, uint count)
        {
            ulong uid = m_server.world.NewId();
            s.role.givenItems[uid] = new uint[] { itemId, count };
            s.Send(new GS2U_AddNormalItemToBag
            {
                m_type = 1, m_code = 0, m_addNum = count,
                m_items = new List<NormalItemInfo> { new NormalItemInfo { m_itemID = itemId, m_itemUID = uid, m_itemSum = (ushort)count, m_isBind = true } },
            });
        }

        /// <summary>Takes items out of the stacks this stand-in gave; false when they are not there.</summary>
        bool TakeItem(Session s, uint itemId, uint count)
        {
            List<KeyValuePair<ulong, uint[]>> stacks = s.role.givenItems.Where(g => g.Value[0] == itemId).ToList();
            if (stacks.Sum(g => (long)g.Value[1]) < count) return false;
            foreach (KeyValuePair<ulong, uint[]> stack in stacks)
            {
                if (count == 0) break;
                uint taken = Math.Min(count, stack.Value[1]);
                stack.Value[1] -= taken;
                count -= taken;
                if (stack.Value[1] == 0)
                {
                    s.role.givenItems.Remove(stack.Key);
                    s.Send(new GS2U_DeleteGoods { m_type = 1, m_goodsUIDs = new List<ulong> { stack.Key } });
                }
                else
                    s.Send(new GS2U_UpdateNormalItem { m_type = 1, m_items = new List<NormalItemInfo> { new NormalItemInfo { m_itemID = itemId, m_itemUID = stack.Key, m_itemSum = (ushort)stack.Value[1], m_isBind = true } } });
            }
            return true;
        }

        void GiveGold(Session s, uint gold)
        {
            uint have;
            s.role.money.TryGetValue(1, out have);
            s.role.money[1] = have + gold;
        }
        #endregion

        #region Teams
        void RegisterTeams(Server server)
        {
            // The team operations (CS_Team_OP and the panels' numbers): 1 create, 2 and 18 invite,
            // 3 join a team, 6 the team's copy map, 8 leave, 9 searchable, 13 stop matching,
            // 15 join a player's team; the others (hall opened, recruit, ready, assist) need no answer.
            server.On<U2GS_TeamOp>((s, msg) =>
            {
                Team team = TeamOf(s.role.id);
                switch (msg.m_operateType)
                {
                    case 1:
                        if (team != null) return;
                        team = new Team { id = NewId(), leader = s.role.id, map = (int)msg.m_operatedID };
                        team.members.Add(s.role.id);
                        m_teams[team.id] = team;
                        SendTeam(s, team);
                        break;
                    case 2:
                    case 18:
                        Invite(s, team, RoleById(msg.m_operatedID));
                        break;
                    case 3:
                        Team wanted;
                        if (team == null && m_teams.TryGetValue(msg.m_operatedID, out wanted)) Join(s, wanted);
                        break;
                    case 15:
                        Team theirs = TeamOf(msg.m_operatedID);
                        if (team == null && theirs != null) Join(s, theirs);
                        break;
                    case 6:
                        if (team == null || team.leader != s.role.id) return;
                        team.map = (int)msg.m_operatedID;
                        SendTo(team.members, new GS2U_UpdateTeamInfo { m_base = TeamBase(team) });
                        break;
                    case 9:
                        if (team == null || team.leader != s.role.id) return;
                        team.searched = (int)msg.m_operatedID;
                        SendTo(team.members, new GS2U_UpdateTeamInfo { m_base = TeamBase(team) });
                        break;
                    case 8:
                        if (team != null) Leave(s, team);
                        break;
                    case 13:
                        s.Send(new GS2U_QuickTeamMatchAck { m_result = 0, m_startTime = 0 });
                        break;
                }
            });
            server.On<U2GS_QueryTeamList>((s, msg) =>
            {
                List<int> maps = msg.m_mapIDList ?? new List<int>();
                s.Send(new GS2U_QueryTeamListAck { m_teamSnapshot = m_teams.Values.Where(t => !t.members.Contains(s.role.id) && (maps.Count == 0 || maps.Contains(t.map))).Select(Snapshot).ToList() });
            });
            server.On<U2GS_QueryTeamListThisLine>((s, msg) =>
            {
                List<TeamSnapshot> list = m_teams.Values.Where(t => !t.members.Contains(s.role.id)).Select(Snapshot).ToList();
                s.Send(new GS2U_QueryTeamListThisLineAck { m_teamSnapshot = list.Count > 0 ? list : null });
            });
            // Quick matching puts the player into the first team waiting for one of the maps.
            server.On<U2GS_QuickTeamMatch>((s, msg) =>
            {
                List<ushort> maps = msg.m_mapList ?? new List<ushort>();
                Team found = m_teams.Values.FirstOrDefault(t => !t.members.Contains(s.role.id) && t.members.Count < 4 && (maps.Count == 0 || maps.Contains((ushort)t.map)));
                s.Send(new GS2U_QuickTeamMatchAck { m_result = 2, m_startTime = Now() });
                if (found != null && TeamOf(s.role.id) == null) Join(s, found);
            });
            server.On<U2GS_QuickJoinTeam>((s, msg) =>
            {
                Team theirs = TeamOf(msg.m_roleID);
                if (theirs != null && TeamOf(s.role.id) == null) Join(s, theirs);
            });
            server.On<U2GS_AckInviteJoinTeam>((s, msg) =>
            {
                Team theirs = TeamOf(msg.m_inviterPlayerID);
                if (msg.m_isAgree == 1 && theirs != null && TeamOf(s.role.id) == null) Join(s, theirs);
            });
            // Players to invite: 1 recommended, 2 friends, 3 guild members, 4 nearby.
            server.On<U2GS_QueryRoleList>((s, msg) =>
            {
                IEnumerable<Role> roles = msg.m_queryType == 2 ? s.role.friends.Select(RoleById)
                    : msg.m_queryType == 3 ? (GuildOf(s.role)?.members.Select(RoleById) ?? Enumerable.Empty<Role>())
                    : Others(s.role);
                Team team = TeamOf(s.role.id);
                List<OnlineMemberSnapshot> list = roles.Where(r => r != null && r.id != s.role.id && (team == null || !team.members.Contains(r.id)))
                    .Select(r => new OnlineMemberSnapshot
                    {
                        m_playerID = r.id, m_code = r.id, m_guildID = GuildOf(r)?.id ?? 0, m_playerName = r.name, m_guildName = GuildOf(r)?.name ?? string.Empty,
                        m_career = r.career, m_level = (ushort)r.level, m_friendState = (byte)(s.role.friends.Contains(r.id) ? 1 : 0), m_race = (byte)r.race,
                        m_sex = (byte)r.sex, m_head = r.head, m_force = (uint)(r.level * 100),
                    }).ToList();
                s.Send(new GS2U_QueryRoleListAck { m_queryType = msg.m_queryType, m_playerList = list });
            });
            server.On<U2GS_NearbyPlayer_Request>((s, msg) =>
            {
                s.Send(new GS2U_NearbyPlayer_Ack
                {
                    m_list = Others(s.role).Select(r => new NotTeamMemberInfo { m_id = r.id, m_name = r.name, m_level = (ushort)r.level, m_career = r.career, m_race = (byte)r.race, m_sex = (byte)r.sex, m_head = r.head, m_serverID = 1 }).ToList(),
                });
            });
            // A member reminds the leader to start.
            server.On<U2GS_NoticeLeader>((s, msg) =>
            {
                Team team = TeamOf(s.role.id);
                if (team != null) SessionOf(team.leader)?.Send(new GS2U_ReceiveNotice { m_sendRoleName = s.role.name, m_mapID = (ushort)team.map });
            });
        }

        Team TeamOf(ulong roleId)
        {
            return m_teams.Values.FirstOrDefault(t => t.members.Contains(roleId));
        }

        /// <summary>An invitation: the stand-in's players join at once, a player online is asked.</summary>
        void Invite(Session s, Team team, Role other)
        {
            if (team == null || other == null || TeamOf(other.id) != null || team.members.Count >= 4) return;
            Session online = SessionOf(other.id);
            if (online != null)
            {
                online.Send(new GS2U_InviteUJoinTeam
                {
                    m_copyMapID = team.map, m_inviterPlayerID = s.role.id, m_inviterPlayerName = s.role.name, m_guildID = GuildOf(s.role)?.id ?? 0,
                    m_guildName = GuildOf(s.role)?.name ?? string.Empty, m_friendState = (byte)(other.friends.Contains(s.role.id) ? 1 : 0),
                });
                return;
            }
            team.members.Add(other.id);
            SendTo(team.members, new GS2U_NewMemberJoin { m_info = MemberInfo(other) });
        }

        void Join(Session s, Team team)
        {
            if (team.members.Count >= 4) return;
            team.members.Add(s.role.id);
            foreach (ulong id in team.members)
                if (id != s.role.id) SessionOf(id)?.Send(new GS2U_NewMemberJoin { m_info = MemberInfo(s.role) });
            SendTeam(s, team);
        }

        /// <summary>Leaving: a leader hands the team to the next member; a team with no player left is gone.</summary>
        void Leave(Session s, Team team)
        {
            team.members.Remove(s.role.id);
            bool dissolved = team.leader == s.role.id && !team.members.Any(id => SessionOf(id) != null);
            if (dissolved) m_teams.Remove(team.id);
            else
            {
                if (team.leader == s.role.id) team.leader = team.members[0];
                foreach (ulong id in team.members)
                {
                    Session member = SessionOf(id);
                    if (member == null) continue;
                    member.Send(new GS2U_TeammateLeave { m_teammateID = s.role.id });
                    member.Send(new GS2U_UpdateTeamInfo { m_base = TeamBase(team) });
                }
            }
            s.Send(new GS2U_TeamReset { m_reason = dissolved ? 0 : 2 });
            SendProps(s);
        }

        void SendTeam(Session s, Team team)
        {
            s.Send(new GS2U_MyTeamInfo { m_base = TeamBase(team), m_infos = team.members.Select(RoleById).Where(r => r != null).Select(MemberInfo).ToList() });
            SendProps(s);
        }

        static TeamBaseInfo TeamBase(Team team)
        {
            return new TeamBaseInfo { m_teamID = team.id, m_leaderID = team.leader, m_copyMapID = team.map, m_canBeSearched = team.searched, m_searchStartTime = team.searched != 0 ? Now() : 0 };
        }

        TeamMemberInfo MemberInfo(Role r)
        {
            Guild guild = GuildOf(r);
            return new TeamMemberInfo
            {
                m_playerID = r.id, m_code = r.id, m_playerName = r.name, m_guildID = guild?.id ?? 0, m_guildName = guild?.name ?? string.Empty, m_force = (ulong)(r.level * 100),
                m_level = (ushort)r.level, m_career = r.career, m_race = (byte)r.race, m_sex = (byte)r.sex, m_head = r.head, m_hpPercent = 100, m_mapID = (ushort)r.mapId,
                m_x = r.x, m_y = r.y, m_customInfo = string.Empty, m_copyMapLeftCount = 1, m_actionPoint = 100, m_serverID = 1,
            };
        }

        TeamSnapshot Snapshot(Team team)
        {
            return new TeamSnapshot
            {
                m_base = TeamBase(team),
                m_members = team.members.Select(RoleById).Where(r => r != null).Select(r => new TeamMemberSnapshot
                {
                    m_playerID = r.id, m_code = r.id, m_playerName = r.name, m_career = r.career, m_level = (ushort)r.level, m_race = (byte)r.race, m_sex = (byte)r.sex,
                    m_head = r.head, m_force = (ulong)(r.level * 100), m_guildID = GuildOf(r)?.id ?? 0,
                }).ToList(),
            };
        }
        #endregion

        #region Guilds
        void RegisterGuilds(Server server)
        {
            server.On<U2GS_GuildList>((s, msg) =>
            {
                ulong applied = AppliedGuild(s.role);
                List<GuildInfo> list = m_guilds.Values.Select(g =>
                {
                    GuildInfo info = GuildInfoOf(g);
                    info.m_isRequest = (byte)(g.id == applied ? 1 : 0);
                    return info;
                }).ToList();
                s.Send(new GS2U_GuildList { m_nowPage = 1, m_maxPage = 1, m_guildInfoList = list });
            });
            // Another guild's details: the guild form with no title of the player's.
            server.On<U2GS_RequestGuildInfo_Request>((s, msg) =>
            {
                Guild guild;
                if (m_guilds.TryGetValue(msg.m_guildID, out guild)) s.Send(Form(guild, null));
            });
            server.On<U2GS_OpenGuildForm>((s, msg) => SendMyGuild(s));
            server.On<U2GS_CreateGuild>((s, msg) =>
            {
                if (GuildOf(s.role) != null || string.IsNullOrEmpty(msg.m_guildName) || m_guilds.Values.Any(g => g.name == msg.m_guildName)) return;
                Guild guild = new Guild { id = NewId(), name = msg.m_guildName, leader = s.role.id, icon = msg.m_denoter, notice = msg.m_guildNotice ?? string.Empty };
                AddMember(guild, s.role, Patriarch);
                foreach (string name in m_settings.guildApplicants) AddId(guild.applicants, RoleId(name));
                m_guilds[guild.id] = guild;
                m_applied.Remove(s.role.id);
                SendMyGuild(s);
            });
            server.On<U2GS_RequestJoinGuild>((s, msg) =>
            {
                if (GuildOf(s.role) != null || !m_guilds.ContainsKey(msg.m_guildID)) return;
                ulong before = AppliedGuild(s.role);
                Guild old;
                if (m_guilds.TryGetValue(before, out old)) old.applicants.Remove(s.role.id);
                m_applied[s.role.id] = msg.m_guildID;
                AddId(m_guilds[msg.m_guildID].applicants, s.role.id);
                s.Send(new GS2U_RequestJoinGuild_Ack { m_guildID = msg.m_guildID, m_cancelID = before });
            });
            // Quick join: the first guild with room takes the player in.
            server.On<U2GS_Guild_FastJoin_Request>((s, msg) =>
            {
                Guild guild = m_guilds.Values.FirstOrDefault(g => g.members.Count < MaxGuildMembers);
                if (GuildOf(s.role) != null || guild == null) return;
                guild.applicants.Remove(s.role.id);
                m_applied.Remove(s.role.id);
                AddMember(guild, s.role, Member);
                s.Send(new GS2U_Guild_FastJoin_Ack { m_guildID = guild.id });
                SendMyGuild(s);
            });
            server.On<U2GS_RequestLookMemberList>((s, msg) => SendMembers(s));
            server.On<U2GS_RequestJoinGuildList>((s, msg) => SendApplications(s));
            server.On<U2GS_DealRequestJoin>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                if (guild == null || s.role.guildTitle < 3) return;
                foreach (ulong id in msg.m_roleIDs ?? new List<ulong>())
                {
                    if (!guild.applicants.Remove(id)) continue;
                    Role applicant = RoleById(id);
                    m_applied.Remove(id);
                    if (msg.m_agree == 1 && applicant != null && GuildOf(applicant) == null && guild.members.Count < MaxGuildMembers) AddMember(guild, applicant, Member);
                }
                SendApplications(s);
                RefreshGuild(guild);
            });
            server.On<U2GS_ChangeNotice>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                if (guild == null || s.role.guildTitle != Patriarch) return;
                guild.notice = msg.m_guildNotice ?? string.Empty;
                SendTo(guild.members, new GS2U_ChangeNotice { m_guildNotice = guild.notice });
            });
            server.On<U2GS_ChangeDenoter>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                if (guild == null || s.role.guildTitle != Patriarch) return;
                guild.icon = msg.m_denoter;
                SendTo(guild.members, new GS2U_ChangeDenoter { m_guildID = guild.id, m_denoter = guild.icon });
            });
            // One-key recruiting: a notice on the world channel, then the wait before the next one.
            server.On<U2GS_OneKeyRecruit_Request>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                if (guild == null) return;
                if (guild.recruitCd > Now())
                {
                    s.Send(new GS2U_OneKeyRecruit_Ack { m_cd = guild.recruitCd - Now(), m_ret = 1 });
                    return;
                }
                guild.recruitCd = Now() + 60;
                GS2U_Chatinfo info = ChatFrom(s.role, (sbyte)ChatChannel.WORLD, string.Format("<t=11>{0},{1},{2}</t> is recruiting: tap its name to join.", s.role.id, guild.name, guild.id));
                foreach (Session p in m_server.Players) p.Send(info);
                s.Send(new GS2U_OneKeyRecruit_Ack { m_cd = 60, m_ret = 0 });
            });
            server.On<U2GS_ChangeLeader>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                Role target = RoleById(msg.m_targetRoleID);
                if (guild == null || s.role.guildTitle != Patriarch || target == null || !guild.members.Contains(target.id)) return;
                guild.leader = target.id;
                SetTitle(guild, target, Patriarch);
                SetTitle(guild, s.role, Member);
                SendTo(guild.members, new GS2U_GivePower { m_targetRoleID = target.id, m_guileLevel = Patriarch });
                RefreshGuild(guild);
            });
            server.On<U2GS_GivePower>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                Role target = RoleById(msg.m_targetRoleID);
                if (guild == null || s.role.guildTitle != Patriarch || target == null || !guild.members.Contains(target.id) || msg.m_guileLevel >= Patriarch) return;
                SetTitle(guild, target, msg.m_guileLevel);
                SendTo(guild.members, new GS2U_GivePower { m_targetRoleID = target.id, m_guileLevel = msg.m_guileLevel });
            });
            server.On<U2GS_KickGuild>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                Role target = RoleById(msg.m_targetRoleID);
                if (guild == null || s.role.guildTitle < 3 || target == null || target.id == s.role.id || !guild.members.Contains(target.id)) return;
                RemoveMember(guild, target);
                Session kicked = SessionOf(target.id);
                if (kicked != null) SendMyGuild(kicked);
                RefreshGuild(guild);
            });
            server.On<U2GS_ExitGuild>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                if (guild == null || guild.leader == s.role.id) return;
                RemoveMember(guild, s.role);
                SendMyGuild(s);
                RefreshGuild(guild);
            });
            server.On<U2GS_DeleteGuild>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                if (guild == null || guild.leader != s.role.id) return;
                m_guilds.Remove(guild.id);
                foreach (Role member in guild.members.Select(RoleById).Where(r => r != null).ToList())
                {
                    RemoveMember(guild, member);
                    Session online = SessionOf(member.id);
                    if (online != null) SendMyGuild(online);
                }
            });
        }

        readonly Dictionary<ulong, ulong> m_applied = new Dictionary<ulong, ulong>();

        ulong AppliedGuild(Role r)
        {
            ulong id;
            return m_applied.TryGetValue(r.id, out id) ? id : 0;
        }

        GuildInfo GuildInfoOf(Guild g)
        {
            return new GuildInfo
            {
                m_guildID = g.id, m_guildName = g.name, m_guildLevel = g.level, m_denoter = g.icon, m_fightForce = (uint)g.members.Count * 1000,
                m_memberNumber = (uint)g.members.Count, m_maxMemberNumber = MaxGuildMembers, m_leaderName = RoleById(g.leader)?.name ?? string.Empty, m_leaderRoleID = g.leader,
            };
        }

        /// <summary>The guild form; for a member it carries the member's title and the applications' count, for others none.</summary>
        GS2U_OpenGuildForm Form(Guild g, Role member)
        {
            return new GS2U_OpenGuildForm
            {
                m_guildID = g.id, m_guildName = g.name, m_guildLevel = g.level, m_fightForce = (uint)g.members.Count * 1000, m_memberNumber = (uint)g.members.Count,
                m_maxMemberNumber = MaxGuildMembers, m_resource = g.resource, m_liveness = g.liveness, m_notice = g.notice, m_denoter = g.icon, m_shopLevel = 1,
                m_requestJoinNum = member != null ? (uint)g.applicants.Count : 0, m_selfContribute = member != null ? member.guildContribute : 0, m_selfGuildLevel = member != null ? member.guildTitle : (byte)0,
                m_cd = g.recruitCd > Now() ? g.recruitCd - Now() : 0,
            };
        }

        void SetTitle(Guild guild, Role r, byte title)
        {
            guild.titles[r.id] = title;
            r.guildTitle = title;
            Session online = SessionOf(r.id);
            if (online != null) SendProps(online);
        }

        void RemoveMember(Guild guild, Role r)
        {
            guild.members.Remove(r.id);
            guild.titles.Remove(r.id);
            r.guildId = 0;
            r.guildTitle = 0;
        }

        /// <summary>The members online see the guild as it is now.</summary>
        void RefreshGuild(Guild guild)
        {
            foreach (ulong id in guild.members)
            {
                Session online = SessionOf(id);
                if (online == null) continue;
                SendMyGuild(online);
                SendMembers(online);
            }
        }

        void SendMembers(Session s)
        {
            Guild guild = GuildOf(s.role);
            List<GuildMemberInfo> list = guild == null ? new List<GuildMemberInfo>() : guild.members.Select(RoleById).Where(r => r != null).Select(r => new GuildMemberInfo
            {
                m_roleID = r.id, m_roleCode = r.id, m_roleName = r.name, m_roleGuildLevel = r.guildTitle, m_liveness = 10, m_combatNum = (uint)(r.level * 100),
                m_offlineTime = 0, m_vipLevel = 0, m_playerLevel = (ushort)r.level, m_career = r.career, m_race = (byte)r.race, m_sex = (byte)r.sex, m_head = r.head,
            }).ToList();
            s.Send(new GS2U_RequestLookMemberList { m_nowPage = 1, m_maxPage = 1, m_memberList = list });
        }

        void SendApplications(Session s)
        {
            Guild guild = GuildOf(s.role);
            List<GuildApplyMemberInfo> list = guild == null ? new List<GuildApplyMemberInfo>() : guild.applicants.Select(RoleById).Where(r => r != null).Select(r => new GuildApplyMemberInfo
            {
                m_roleID = r.id, m_roleCode = r.id, m_roleName = r.name, m_combatNum = (uint)(r.level * 100), m_vipLevel = 0, m_playerLevel = (ushort)r.level,
                m_applyTime = Now(), m_career = r.career, m_race = (byte)r.race, m_sex = (byte)r.sex, m_head = r.head,
            }).ToList();
            s.Send(new GS2U_RequestJoinGuildList { m_requestList = list });
        }

        Guild GuildOf(Role r)
        {
            Guild guild;
            return r.guildId != 0 && m_guilds.TryGetValue(r.guildId, out guild) && guild.members.Contains(r.id) ? guild : null;
        }

        void AddMember(Guild guild, Role r, byte title)
        {
            AddId(guild.members, r.id);
            guild.titles[r.id] = title;
            r.guildId = guild.id;
            r.guildTitle = title;
        }

        /// <summary>The player's guild form (an empty one, guild 0, when the player has none), and the guild on the role's properties.</summary>
        void SendMyGuild(Session s)
        {
            Guild guild = GuildOf(s.role);
            s.Send(guild != null ? Form(guild, s.role) : new GS2U_OpenGuildForm { m_guildName = string.Empty, m_notice = string.Empty });
            SendProps(s);
        }

        /// <summary>The guild and team on the role's properties (the chat channels read them).</summary>
        void SendProps(Session s)
        {
            Guild guild = GuildOf(s.role);
            Team team = TeamOf(s.role.id);
            s.Send(new GS2U_PropSync
            {
                m_code = s.role.id,
                m_ints = new PropInt_List(1) { new PropInt { m_index = (ushort)RolebaseAttribute.GuildLevel, m_value = guild != null ? s.role.guildTitle : 0 } },
                m_int64s = new PropInt64_List(2) { new PropInt64 { m_index = (ushort)RolebaseAttribute.GuildID, m_value = guild?.id ?? 0 }, new PropInt64 { m_index = (ushort)RolebaseAttribute.TeamID, m_value = team?.id ?? 0 } },
                m_floats = new PropFloat_List(0),
                m_strs = new List<PropString> { new PropString { m_index = (ushort)RolebaseAttribute.GuildName, m_value = guild?.name ?? string.Empty } },
            });
        }
        #endregion

        #region GM commands
        /// <summary>
        /// What only the server starts, on the player's GM command: "&amp;friendapply" (a player
        /// applies to be a friend), "&amp;mail" (a mail arrives), "&amp;teaminvite" (a team invites
        /// the player), "&amp;teamnotice" (a team mate reminds the leader), "&amp;guildapply" (a
        /// player applies to the player's guild), "&amp;guildaccept" (the guild applied to takes the
        /// player in), "&amp;voice" (a voice message on the world channel).
        /// </summary>
        void RegisterGm()
        {
            m_server.Gm("friendapply", (s, args) =>
            {
                Role other = Others(s.role).FirstOrDefault(r => !s.role.friends.Contains(r.id) && !s.role.applicants.Contains(r.id));
                if (other == null) return;
                s.role.applicants.Add(other.id);
                SendApplicants(s);
            });
            m_server.Gm("mail", (s, args) =>
            {
                Role from = Others(s.role).FirstOrDefault();
                MailRecord mail = new MailRecord
                {
                    id = NewMailId(), fromId = from?.id ?? 0, from = from?.name ?? string.Empty, title = args.Length > 1 ? string.Join(" ", args.Skip(1)) : "Mail", text = "",
                    sent = (ulong)Now(), items = m_settings.mails.SelectMany(m => m.items).Take(1).Select(i => new uint[] { i[0], i[1], (uint)NewMailId() }).ToList(),
                };
                s.role.mails.Add(mail);
                s.Send(new GS2U_MailInfo { m_mailInfoList = new List<MailInfo> { MailInfoOf(mail) } });
            });
            m_server.Gm("teaminvite", (s, args) =>
            {
                Team team = m_teams.Values.FirstOrDefault(t => !t.members.Contains(s.role.id) && t.members.Count < 4 && SessionOf(t.leader) == null);
                Role leader = team == null ? null : RoleById(team.leader);
                if (leader == null) return;
                s.Send(new GS2U_InviteUJoinTeam
                {
                    m_copyMapID = team.map, m_inviterPlayerID = leader.id, m_inviterPlayerName = leader.name, m_guildID = GuildOf(leader)?.id ?? 0,
                    m_guildName = GuildOf(leader)?.name ?? string.Empty, m_friendState = (byte)(s.role.friends.Contains(leader.id) ? 1 : 0),
                });
            });
            m_server.Gm("teamnotice", (s, args) =>
            {
                Team team = TeamOf(s.role.id);
                Role member = team?.members.Where(id => id != s.role.id).Select(RoleById).FirstOrDefault(r => r != null);
                if (team == null || team.leader != s.role.id || member == null) return;
                s.Send(new GS2U_ReceiveNotice { m_sendRoleName = member.name, m_mapID = (ushort)team.map });
            });
            m_server.Gm("guildapply", (s, args) =>
            {
                Guild guild = GuildOf(s.role);
                Role other = guild == null ? null : Others(s.role).FirstOrDefault(r => GuildOf(r) == null && !guild.applicants.Contains(r.id));
                if (other == null) return;
                guild.applicants.Add(other.id);
                SendMyGuild(s);
                SendApplications(s);
            });
            // The guild the player applied to takes them in (its leader accepts); the guild a new
            // role starts in gives back the title it starts with.
            m_server.Gm("guildaccept", (s, args) =>
            {
                Guild guild;
                if (GuildOf(s.role) != null || !m_guilds.TryGetValue(AppliedGuild(s.role), out guild)) return;
                guild.applicants.Remove(s.role.id);
                m_applied.Remove(s.role.id);
                AddMember(guild, s.role, guild == m_startGuild ? m_startTitle : Member);
                SendMyGuild(s);
                RefreshGuild(guild);
            });
            m_server.Gm("voice", (s, args) =>
            {
                Role from = Others(s.role).FirstOrDefault();
                if (from != null) PostVoice(from, ChatChannel.WORLD);
            });
        }
        #endregion
    }
}
