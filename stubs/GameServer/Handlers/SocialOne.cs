// Game server stand-in, issue 21: the social jobs, part one. Chat on the world, team, guild and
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
using System.Text.RegularExpressions;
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

    /// <summary>GM commands: world chat beginning with '&amp;' (as GMPanel sends), by the command's first word.</summary>
    public static class GmCommands
    {
        static readonly Dictionary<string, Action<Session, string[]>> s_commands = new Dictionary<string, Action<Session, string[]>>(StringComparer.OrdinalIgnoreCase);

        public static void On(string name, Action<Session, string[]> command)
        {
            s_commands[name] = command;
        }

        /// <summary>Runs "&amp;name arg ..." if it names a command; false otherwise.</summary>
        public static bool Run(Session s, string text)
        {
            string[] words = text.TrimStart('&').Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Action<Session, string[]> command;
            if (words.Length == 0 || !s_commands.TryGetValue(words[0], out command)) return false;
            command(s, words);
            return true;
        }
    }
}

namespace GameServer.Handlers
{
    public sealed class SocialOneJobs : IHandlers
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
        sealed class Guild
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
            SeedOthers();

            server.world.roleCreated += (role, start) => SeedRole(role);
            server.enteredWorld += EnterWorld;

            RegisterChat(server);
            RegisterVoice(server);
            RegisterFriends(server);
            RegisterCard(server);
            RegisterMail(server);
            RegisterTeams(server);
            RegisterGuilds(server);
            RegisterGm();
        }

        #region World: the other players, a new role's social state, the state sent at world entry
        /// <summary>The other players of the settings, as roles of the stand-in's own account.</summary>
        void SeedOthers()
        {
            Account others = m_server.world.AccountOf("socialOne:others");
            foreach (Other o in m_settings.players)
            {
                Role role = m_server.world.RoleByName(o.name) ?? m_server.world.NewRole(others, o.name);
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
            if (m_server == null || m_settings.players.Any(p => p.name == role.name)) return;
            foreach (string name in m_settings.friends) AddId(role.friends, RoleId(name));
            foreach (string name in m_settings.strangers) AddId(role.strangers, RoleId(name));
            foreach (string name in m_settings.applicants) AddId(role.applicants, RoleId(name));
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
            // The chat channels the client shows (the player's settings words), and the nearby-players tab.
            s.Send(new GS2U_VariantInfo
            {
                m_variantList = new List<VariantInfo>
                {
                    new VariantInfo { m_index = (ushort)(1769603 / 32), m_value = 0xF8 },
                    new VariantInfo { m_index = (ushort)(1673663 / 32), m_value = 1u << (1673663 % 32) },
                },
            });
            s.Send(new GS2U_MailInfo { m_mailInfoList = s.role.mails.Select(MailInfoOf).ToList() });
            s.Send(new GS2U_GiftHistory_Sync { m_listHistory = new List<GiftHistory>(), m_nameTables = new List<NameTable>(), m_listItemID = new List<ushort>(), m_listItemCount = new List<ushort>() });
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

        /// <summary>A role's code in the world: its id while it is online, 0 while offline.</summary>
        ulong CodeOf(Role r)
        {
            return SessionOf(r.id) != null ? r.id : 0;
        }

        static string Text(string content)
        {
            // The client's transfer form: <t=type>param3,param2,param1</t> per node.
            return string.Format("<t=0>,,{0}</t>", content);
        }
        #endregion

        #region Chat (job 35)
        void RegisterChat(Server server)
        {
            server.On<U2GS_ChatInfo>((s, msg) =>
            {
                if (s.role == null) return;
                Match command = Regex.Match(msg.m_content ?? string.Empty, @"^<t=0>,,(&[^<]*)</t>$");
                if (command.Success && GmCommands.Run(s, command.Groups[1].Value)) return;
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

        #region Voice messages (job 36)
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

        #region Friends (job 37)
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
            // A gift: the item leaves the bag, the receiver's charm grows.
            server.On<U2GS_Gift_Request>((s, msg) =>
            {
                Role other = RoleById(msg.m_tarRoleID);
                if (other == null) return;
                uint charm = (uint)msg.m_itemCount;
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
                        near.Add(new LBSRole { m_id = r.id, m_name = r.name, m_server = s.line.name, m_level = (ushort)r.level, m_career = r.career, m_race = (byte)r.race, m_sex = (byte)r.sex, m_head = r.head, m_face = new List<byte>(), m_lat = o.lat, m_lng = o.lng, m_dist = dist });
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

        #region ID card and head picture (job 38)
        void RegisterCard(Server server)
        {
        }
        #endregion

        #region Mail (job 39)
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
            s.Send(new GS2U_AddNormalItemToBag
            {
                m_type = 1, m_code = 0, m_addNum = count,
                m_items = new List<NormalItemInfo> { new NormalItemInfo { m_itemID = itemId, m_itemUID = m_server.world.NewId(), m_itemSum = (ushort)count, m_isBind = true } },
            });
        }

        void GiveGold(Session s, uint gold)
        {
            uint have;
            s.role.money.TryGetValue(1, out have);
            s.role.money[1] = have + gold;
        }
        #endregion

        #region Teams (job 40)
        void RegisterTeams(Server server)
        {
        }

        Team TeamOf(ulong roleId)
        {
            return m_teams.Values.FirstOrDefault(t => t.members.Contains(roleId));
        }

        void SendTeam(Session s, Team team)
        {
        }
        #endregion

        #region Guilds (job 41)
        void RegisterGuilds(Server server)
        {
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

        void SendMyGuild(Session s)
        {
        }
        #endregion

        #region GM commands
        void RegisterGm()
        {
        }
        #endregion
    }
}
