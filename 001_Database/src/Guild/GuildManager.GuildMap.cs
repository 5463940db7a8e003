using System.Collections.Generic;
using Common;
using Database;
using Network;
using Network.Messages;
using UnityEngine;

namespace Guild
{
    /// <summary>
    /// The guild's map: invitations, the ride sets (facility NPCs members place from items and
    /// ride), the snowmen and the flag battle; each kept from its messages.
    /// </summary>
    public partial class GuildManager
    {
        #region 招募
        /// <summary>
        /// Invitations not answered yet, oldest first.
        /// </summary>
        public List<GS2U_Recruit> recruitList = new List<GS2U_Recruit>();
        /// <summary>
        /// The last invitation: who sent it and for which guild.
        /// </summary>
        public ulong recruitRoleID = 0;
        public string recruitRoleName = string.Empty;
        public GuildInfo recruitGuildInfo = null;

        private void OnNetMessage(GS2U_Recruit msg)
        {
            recruitList.Add(msg);
            recruitRoleID = msg.m_roleID;
            recruitRoleName = msg.m_roleName;
            recruitGuildInfo = msg.m_guildInfo;
            MainPanel panel = UIManager.Instance.FindUISceneByType<MainPanel>(false);
            if (panel != null && recruitGuildInfo != null)
            {
                panel.ShowGuildRecruited(true);
            }
        }
        #endregion

        #region 坐骑设施
        /// <summary>
        /// The ride sets placed on the map, by their NPC code.
        /// </summary>
        public Dictionary<ulong, RideInfo> rideSetInfo = new Dictionary<ulong, RideInfo>();
        /// <summary>
        /// The facility NPCs of the map (placed or the system's), NPC id → NPC code.
        /// </summary>
        public Dictionary<int, ulong> NpcAndFacilities = new Dictionary<int, ulong>();
        /// <summary>
        /// The player's ride set items, by item uid.
        /// </summary>
        private Dictionary<ulong, RideItem> rideItems = new Dictionary<ulong, RideItem>();

        /// <summary>
        /// The NPC is a ride set (the ride table has a row for it).
        /// </summary>
        public bool NpcIsSet(int npcID)
        {
            return Cfgride.GetCfgride(npcID) != null;
        }

        public void SetSetNpcs(LookInfoNpc info, Cfgnpc npcSet)
        {
            NpcAndFacilities[npcSet.id] = info.m_code;
        }

        public void SetSystemNPCSet(ulong code, Cfgride_system rideSet)
        {
            Cfgride ride = Cfgride.Get(rideSet.id);
            if (ride != null)
            {
                NpcAndFacilities[ride.npcId] = code;
            }
        }

        public Cfgguild_ride GetRideByIDAndLevel(int id, int level)
        {
            Cfgguild_ride[] all = Cfgguild_ride.GetAll();
            for (int i = 0; i < all.Length; i++)
            {
                if (all[i].id == id && all[i].level == level)
                {
                    return all[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The player sits on one of the ride sets.
        /// </summary>
        public bool IsPlayingSet()
        {
            return FindSelfSeat() != null;
        }

        /// <summary>
        /// The item's ride set stands on the map.
        /// </summary>
        public bool IsPlaying(Goods.GoodsInfoBase item)
        {
            if (item == null)
            {
                return false;
            }
            ulong roleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            foreach (RideInfo info in rideSetInfo.Values)
            {
                if (info.m_ownerID == roleID && info.m_itemID == item.m_id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The uses left on a ride set item (0 for an item the server has not told of).
        /// </summary>
        public int GetRideItemLeftTime(ulong itemUID)
        {
            RideItem item;
            return rideItems.TryGetValue(itemUID, out item) ? (int)item.m_number : 0;
        }

        /// <summary>
        /// No placed ride set stands nearer the player than the distance.
        /// </summary>
        public bool CanBuildSet(int distance)
        {
            PelnoTra.Scene scene = WorldState.activeScene;
            if (scene == null || scene.GetLocalPlayer() == null)
            {
                return false;
            }
            Vector2 self = scene.GetLocalPlayer().position2d;
            foreach (ulong code in rideSetInfo.Keys)
            {
                PelroTo.Entity npc = scene.FindEntity(code);
                if (npc != null && Vector2.Distance(self, npc.position2d) < distance)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Places the item's ride set; useLimit: 1 everyone may ride, 2 the others, 3 the owner.
        /// </summary>
        public void RequestUseRideSet(ulong itemUID, byte useLimit)
        {
            RequestUse req = new RequestUse();
            req.m_itemUID = itemUID;
            req.m_useLimit = useLimit;
            Networker.Instance.SendMessage(req);
        }

        public void RequestRideRecycle(ulong itemUID)
        {
            RequestRecycle req = new RequestRecycle();
            req.m_itemUID = itemUID;
            Networker.Instance.SendMessage(req);
        }

        public void RequestDownRideSet()
        {
            Networker.Instance.SendMessage(new RequestDownRide());
        }

        /// <summary>
        /// Talking to a ride set NPC asks to get on it.
        /// </summary>
        public void TalkToNpc(ulong code, Cfgnpc npc, Cfgride ride)
        {
            RequestUpRide req = new RequestUpRide();
            req.m_npcCode = code;
            Networker.Instance.SendMessage(req);
        }

        /// <summary>
        /// The player leaves the seat on his side (the map changes or another job takes him).
        /// </summary>
        public void RideSetDown()
        {
            ulong roleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            foreach (RideInfo info in rideSetInfo.Values)
            {
                if (info.m_players != null)
                {
                    info.m_players.RemoveAll(p => p.m_roleID == roleID);
                }
            }
            GuildFacilitiesPlayPanel.Close();
        }

        private RidePlayerInfo FindSelfSeat()
        {
            ulong roleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            foreach (RideInfo info in rideSetInfo.Values)
            {
                if (info.m_players != null)
                {
                    RidePlayerInfo seat = info.m_players.Find(p => p.m_roleID == roleID);
                    if (seat != null)
                    {
                        return seat;
                    }
                }
            }
            return null;
        }

        private void OnNetMessage(SyncRideItem msg)
        {
            rideItems.Clear();
            if (msg.m_items != null)
            {
                for (int i = 0; i < msg.m_items.Count; i++)
                {
                    rideItems[msg.m_items[i].m_itemUID] = msg.m_items[i];
                }
            }
        }

        private void OnNetMessage(SyncRideInfo msg)
        {
            if (msg.m_infos == null)
            {
                return;
            }
            for (int i = 0; i < msg.m_infos.Count; i++)
            {
                rideSetInfo[msg.m_infos[i].m_npcCode] = msg.m_infos[i];
            }
        }

        private void OnNetMessage(DeleteRide msg)
        {
            rideSetInfo.Remove(msg.m_npcCode);
        }

        /// <summary>
        /// A rider gets on (state not 0) or off (0) a seat; the player's own ride shows its panel.
        /// </summary>
        private void OnNetMessage(SyncPlayerInfo msg)
        {
            RideInfo info;
            if (msg.m_info == null || !rideSetInfo.TryGetValue(msg.m_npcCode, out info))
            {
                return;
            }
            if (info.m_players == null)
            {
                info.m_players = new List<RidePlayerInfo>();
            }
            info.m_players.RemoveAll(p => p.m_roleID == msg.m_info.m_roleID);
            if (msg.m_state != 0)
            {
                info.m_players.Add(msg.m_info);
            }
            if (msg.m_info.m_roleID == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
            {
                if (msg.m_state != 0)
                {
                    GuildFacilitiesPlayPanel.Open(msg.m_info);
                }
                else
                {
                    GuildFacilitiesPlayPanel.Close();
                }
            }
        }
        #endregion

        #region 游乐场
        public void RequestFairgroundEnter(ulong guildID)
        {
            U2GS_Guild_FairgroundEnter_Request req = new U2GS_Guild_FairgroundEnter_Request();
            req.m_targetGuildID = guildID;
            Networker.Instance.SendMessage(req);
        }
        #endregion

        #region 雪人
        /// <summary>
        /// The snowman NPCs of the snowman map, by NPC id in ascending order; a snowman's index is
        /// its place here (the server counts them from 1).
        /// </summary>
        private List<uint> snowNpcIDs = new List<uint>();

        public void SetSnowModel(LookInfoNpc info)
        {
            if (!snowNpcIDs.Contains(info.m_id))
            {
                snowNpcIDs.Add(info.m_id);
                snowNpcIDs.Sort();
            }
        }

        /// <summary>
        /// The snowman's index, -1 for an NPC that is no snowman.
        /// </summary>
        public int GetSnowIndexByID(uint npcID)
        {
            return snowNpcIDs.IndexOf(npcID);
        }
        #endregion

        #region 夺旗战
        /// <summary>
        /// The flag battle as the server last told: the owner and target guilds, their flags and
        /// the players' points.
        /// </summary>
        public GS2U_OccupyOwnerChange guildCollectFlagInfo = null;

        public void RequestScoreRank()
        {
            Networker.Instance.SendMessage(new U2GS_RequestGuildBattleResult());
        }

        /// <summary>
        /// The player's guild holds this flag already.
        /// </summary>
        public bool IsSelfCollectFlag(uint flagID)
        {
            if (guildCollectFlagInfo == null || guildID == 0)
            {
                return false;
            }
            OccupyGuildInfo self = null;
            if (guildCollectFlagInfo.m_owner != null && guildCollectFlagInfo.m_owner.m_guildID == guildID)
            {
                self = guildCollectFlagInfo.m_owner;
            }
            else if (guildCollectFlagInfo.m_target != null && guildCollectFlagInfo.m_target.m_guildID == guildID)
            {
                self = guildCollectFlagInfo.m_target;
            }
            return self != null && self.m_occupyIDs != null && self.m_occupyIDs.Contains(flagID);
        }

        /// <summary>
        /// The signs of the target and owner guilds: owner first (sign 1 before the battle is told).
        /// </summary>
        public List<byte> GetT_Oguildsignid()
        {
            List<byte> signs = new List<byte>();
            signs.Add(guildCollectFlagInfo != null && guildCollectFlagInfo.m_owner != null ? guildCollectFlagInfo.m_owner.m_denoter : (byte)1);
            signs.Add(guildCollectFlagInfo != null && guildCollectFlagInfo.m_target != null ? guildCollectFlagInfo.m_target.m_denoter : (byte)1);
            return signs;
        }

        /// <summary>
        /// The flag NPC (30027 or 30028) last placed on the guild battle map; 0 before one is.
        /// </summary>
        private uint placedBaseNpc = 0;

        public void SetOwnerBaseNpc(LookInfoNpc info)
        {
            if (info.m_id == 30027 || info.m_id == 30028)
            {
                placedBaseNpc = info.m_id;
            }
        }

        /// <summary>
        /// The owner guild's flag NPC (30027 or 30028): the one among its held points; before the
        /// battle is told, the flag NPC placed on the map; 0 when it holds neither.
        /// </summary>
        public uint GetOwnerBaseNpc
        {
            get
            {
                if (guildCollectFlagInfo == null || guildCollectFlagInfo.m_owner == null || guildCollectFlagInfo.m_owner.m_occupyIDs == null)
                {
                    return placedBaseNpc;
                }
                List<uint> ids = guildCollectFlagInfo.m_owner.m_occupyIDs;
                return ids.Contains(30027) ? 30027u : ids.Contains(30028) ? 30028u : 0u;
            }
        }

        /// <summary>
        /// The name of the guild that holds the point with this id; empty when neither does.
        /// </summary>
        public string GetMapStringById(uint id)
        {
            if (guildCollectFlagInfo == null)
            {
                return string.Empty;
            }
            OccupyGuildInfo[] guilds = { guildCollectFlagInfo.m_owner, guildCollectFlagInfo.m_target };
            for (int i = 0; i < guilds.Length; i++)
            {
                if (guilds[i] != null && guilds[i].m_occupyIDs != null && guilds[i].m_occupyIDs.Contains(id))
                {
                    return guilds[i].m_guildName;
                }
            }
            return string.Empty;
        }

        private void OnNetMessage(GS2U_OccupyOwnerChange msg)
        {
            guildCollectFlagInfo = msg;
            GuildCountBattlePanel panel = UIManager.Instance.FindUISceneByType<GuildCountBattlePanel>(false);
            if (panel != null)
            {
                panel.UpdateInfo();
            }
        }

        private void OnNetMessage(GS2U_GuildBattleResult msg)
        {
            GuildBattleInfoPanel panel = UIManager.Instance.FindUISceneByType<GuildBattleInfoPanel>(false);
            if (panel != null)
            {
                panel.UpdateScoreRank(msg);
            }
            else
            {
                GuildBattleInfoPanel.Open(msg);
            }
        }
        #endregion
    }
}
