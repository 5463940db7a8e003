// Part of the game server stand-in: the accounts and their roles, kept in memory and written to a
// JSON file after each request so that they outlive a restart. A role holds what the replies need;
// a file of Handlers/ may add its own fields to Role (it is partial) and fill them for a new role
// through World.roleCreated, from the settings' "newRole" section or the config tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class Account
    {
        public string userId;
        public ulong id;
        /// <summary>The key the login server hands out and the game server checks (U2GS_RequestLogin).</summary>
        public string identity;
        public List<Role> roles = new List<Role>();
    }

    public sealed partial class Role
    {
        public ulong id;
        public string name;
        public short level = 1;
        public uint exp;
        public sbyte camp;
        public sbyte race;
        public sbyte sex;
        public int head;
        public uint career;
        public uint mapId;
        public float x;
        public float y;
        public bool canRename;
        /// <summary>Money by its type number (RoleDefine's WealthType).</summary>
        public Dictionary<byte, uint> money = new Dictionary<byte, uint>();
    }

    public sealed class World
    {
        static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public List<Account> accounts = new List<Account>();
        public ulong nextId = 1000;

        [System.Text.Json.Serialization.JsonIgnore]
        public JsonObject settings;

        /// <summary>Called for each new role after the base fields are set: handlers fill their own fields.</summary>
        public event Action<Role, JsonObject> roleCreated;

        public static World Load(string path, JsonObject settings)
        {
            World world = path != null && File.Exists(path) ? JsonSerializer.Deserialize<World>(File.ReadAllText(path), s_Json) : new World();
            world.settings = settings;
            return world;
        }

        public void Save(string path)
        {
            if (path == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(this, s_Json));
        }

        public ulong NewId()
        {
            return nextId++;
        }

        public Account AccountOf(string userId)
        {
            Account account = accounts.Find(a => a.userId == userId);
            if (account == null)
            {
                account = new Account { userId = userId, id = NewId() };
                accounts.Add(account);
            }
            return account;
        }

        public Account AccountById(ulong id)
        {
            return accounts.Find(a => a.id == id);
        }

        public Role RoleByName(string name)
        {
            foreach (Account a in accounts)
                foreach (Role r in a.roles)
                    if (r.name == name) return r;
            return null;
        }

        /// <summary>A new role with the settings' "newRole" start (map, position, money), then each handler's own.</summary>
        public Role NewRole(Account account, string name)
        {
            JsonObject start = settings["newRole"]?.AsObject() ?? new JsonObject();
            Role role = new Role
            {
                id = NewId(),
                name = name,
                mapId = (uint)(start["mapId"] ?? 0),
                x = (float)(start["x"] ?? 0),
                y = (float)(start["y"] ?? 0),
            };
            JsonObject money = start["money"]?.AsObject();
            if (money != null)
                foreach (KeyValuePair<string, JsonNode> m in money) role.money[byte.Parse(m.Key)] = (uint)m.Value;
            account.roles.Add(role);
            roleCreated?.Invoke(role, start);
            return role;
        }
    }
}
