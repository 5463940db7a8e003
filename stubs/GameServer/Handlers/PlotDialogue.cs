// Game server stand-in, the NPC talks' plot dialogue: the seer on the start map gives her vision
// task when talked to (WorldAndCombat's talk); with it the role is taken into the vision, a plane
// of the start map (mapsetting type 2), where the client reloads in place and says the plot's end
// with U2GS_PlotDialogueEnd. WorldAndCombat's answer to that hands the task in and calls Back.
using System.Collections.Generic;
using Network.Messages;

namespace GameServer.Handlers
{
    public sealed class PlotDialogue : IHandlers
    {
        /// <summary>The seer's vision task and its plane; the map the plane belongs to.</summary>
        public const int Task = 1791;
        public const uint Plane = 1791, Home = 1001;

        public void Register(Server server)
        {
            // The accepted vision task takes the role from the start map into its plane, once the
            // seer's words have had a moment on the screen.
            server.Every(dt =>
            {
                foreach (Session s in server.Players)
                {
                    if (s.role.mapId != Home || !s.role.tasks.Exists(t => t.id == Task && t.cur < t.max))
                    {
                        m_Waited.Remove(s);
                        continue;
                    }
                    float waited;
                    m_Waited.TryGetValue(s, out waited);
                    if ((m_Waited[s] = waited + dt) < Delay) continue;
                    m_Waited.Remove(s);
                    s.role.mapId = Plane;
                    s.Send(new Any_ChangeMap { m_mapId = Plane, m_lineID = (uint)s.line.id, m_x = s.role.x, m_y = s.role.y });
                }
            });
        }

        const float Delay = 1f;
        readonly Dictionary<Session, float> m_Waited = new Dictionary<Session, float>();

        /// <summary>
        /// Takes the role back from the plane to the start map: the client leaves the plane in place
        /// (dropping the map's NPCs, monsters and objects, and hiding the task list as on leaving a
        /// plane for a map that is no starting point), then enters the start map as any map change,
        /// whose scene entry shows the task list again and answers U2GS_EnteredMap (the objects come back).
        /// </summary>
        public static void Back(Session s)
        {
            s.role.mapId = Home;
            s.Send(new Any_ChangeMap { m_mapId = Home, m_lineID = (uint)s.line.id, m_x = s.role.x, m_y = s.role.y });
            s.Send(new Any_ChangeMap { m_mapId = Home, m_lineID = (uint)s.line.id, m_x = s.role.x, m_y = s.role.y });
        }
    }
}
