// Game server stand-in, the remaining pet parts: the goods a new role needs for its
// pets' star-up, rebirth, levelling and skill rerolls, from the settings' "petsMore" section. The
// pet requests themselves are answered in Companions.cs.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer.Handlers
{
    public sealed class PetsMoreJobs : IHandlers
    {
        public void Register(Server server)
        {
            JsonObject goods = server.settings["petsMore"]?["goods"]?.AsObject();
            server.world.roleCreated += (role, start) =>
            {
                if (goods == null) return;
                foreach (KeyValuePair<string, JsonNode> g in goods)
                    role.growthGoods[int.Parse(g.Key)] = GrowthTwoJobs.Count(role, int.Parse(g.Key)) + (int)g.Value;
            };
        }
    }
}
