// Game server stand-in (the home, more): the furniture a new role owns, so that its home
// can be decorated through the client's build panel (BuildRoomPanel); the layout's save and a
// piece's removal are answered in Companions.cs.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer.Handlers
{
    public sealed class HomeMoreJobs : IHandlers
    {
        // The furniture bag (Goods.ContainerType), where items of type 41 go.
        const byte FurnitureBag = 12;

        public void Register(Server server)
        {
            // The settings' "homeMore" section: furniture item id to count.
            server.world.roleCreated += (role, start) =>
            {
                JsonObject furniture = server.settings["homeMore"]?["furniture"]?.AsObject();
                if (furniture == null) return;
                foreach (KeyValuePair<string, JsonNode> item in furniture)
                    role.goods.Add(new Good { uid = server.world.NewId(), itemId = uint.Parse(item.Key), count = (ushort)(int)item.Value, bag = FurnitureBag, bind = true });
            };
        }
    }
}
