// Game server stand-in, the rest of character growth, part one: the server switch of the rune function
// (GlobalBitVarReadOnly_PlayerRune), which opens the crafting panel's Runes page (its word holds other
// switches the stand-in sends, so the client's default for it is hidden and it is sent here); the weapon
// materials copy's course (GS2U_SpiritArea_Tick_Sync, which opens WeaponMaterialPanel): the start's
// countdown, the wave, and its end with the spiritArea row's reward once the wave's time is up (no
// fight is simulated). The crystal merchant's exchanges, the crafting requests and entering or
// leaving the copy are answered by GrowthOne.cs and ActivitiesOne.cs.
using System.Collections.Generic;
using System.Linq;
using Database;
using Network.Messages;

namespace GameServer.Handlers
{
    public sealed class GrowthOneMoreJobs : IHandlers
    {
        const uint PlayerRune = (uint)GameSettingData.GameSettingType.GlobalBitVarReadOnly_PlayerRune;
        /// <summary>The weapon materials copy (activity 2's map), its start countdown and its wave's time (seconds).</summary>
        const uint SpiritArea = 9902, Countdown = 3, WaveTime = 5, LeaveTime = 10;

        /// <summary>The roles in the copy: the seconds to their next step, and the step (0 countdown, 1 the wave).</summary>
        readonly Dictionary<Session, float[]> m_InCopy = new Dictionary<Session, float[]>();

        public void Register(Server server)
        {
            server.enteredWorld += s => s.Send(new Any_UpdateBitVariant
            {
                m_updateVariantList = new List<SwitchVariantInfo> { new SwitchVariantInfo { m_bitIndex = PlayerRune, m_bitValue = true } }
            });
            server.enteredMap += s =>
            {
                m_InCopy.Remove(s);
                if (s.role.mapId != SpiritArea) return;
                // The spirit area runs its own course, not the stages and result of the other copies (ActivitiesOne.cs).
                s.role.copyTime = -1f;
                m_InCopy[s] = new float[] { Countdown, 0 };
                s.Send(new GS2U_SpiritArea_Tick_Sync { m_state = 0, m_wave = 0, m_time = Countdown, m_timeAll = WaveTime });
            };
            server.Every(dt =>
            {
                foreach (KeyValuePair<Session, float[]> e in m_InCopy.ToList())
                {
                    Session s = e.Key;
                    if (s.closed || s.role == null || s.role.mapId != SpiritArea) { m_InCopy.Remove(s); continue; }
                    if ((e.Value[0] -= dt) > 0) continue;
                    if (e.Value[1] == 0)
                    {
                        // The wave starts (state 1, wave 1).
                        e.Value[0] = WaveTime;
                        e.Value[1] = 1;
                        s.Send(new GS2U_SpiritArea_Tick_Sync { m_state = 1, m_wave = 1, m_time = WaveTime, m_timeAll = WaveTime });
                        continue;
                    }
                    // The last wave is over: its reward, and the time left to leave.
                    m_InCopy.Remove(s);
                    CfgspiritArea wave = (CfgspiritArea.GetAll() ?? new CfgspiritArea[0])
                        .Where(c => c != null && c.wave == 1 && c.level <= s.role.level).OrderBy(c => c.level).LastOrDefault();
                    foreach (int[] reward in wave == null ? new int[0][] : wave.reward)
                        if (reward.Length >= 2) GrowthOneJobs.Give(s, (uint)reward[0], reward[1]);
                    s.Send(new GS2U_SpiritArea_Tick_Sync { m_state = 0, m_wave = 1, m_time = LeaveTime, m_timeAll = WaveTime });
                }
            });
        }
    }
}
