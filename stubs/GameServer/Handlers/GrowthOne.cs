// Game server stand-in: character growth, part one. The role's skills and skill slots,
// the bag and the warehouse (use, wear, sort, move, sell, lock, new slots), the character sheet's
// properties, and the equipment's growth: strengthen, refine, star up, recast, wash, gems, resolve,
// exchange and craft, and the god weapon. Costs come from the config tables the client reads.
using System;
using System.Collections.Generic;
using System.Linq;
using Database;
using Goods;
using Network.Messages;

namespace GameServer
{
    /// <summary>One good of the role: an item stack or an equipment, in a container (Goods.ContainerType).</summary>
    public sealed class Good
    {
        public ulong uid;
        public uint itemId;
        public byte bag;
        public ushort count = 1;
        public bool bind;
        public bool locked;
        public bool equip;
        public byte quality;
        public ushort recast;
        public List<EquipPropInfo> props = new List<EquipPropInfo>();
    }

    public sealed partial class Role
    {
        public List<Good> goods = new List<Good>();
        /// <summary>Open slots by container number.</summary>
        public Dictionary<byte, byte> openSlots = new Dictionary<byte, byte>();
        /// <summary>Skill levels by skill id; the active skill slots (slot number to skill id).</summary>
        public Dictionary<uint, uint> skills = new Dictionary<uint, uint>();
        public Dictionary<uint, uint> skillSlots = new Dictionary<uint, uint>();
        public ulong skillPoints;
        /// <summary>Per body place (0 to 7): strengthen level, star level, recast attributes, inlaid gems (hole number to gem item).</summary>
        public Dictionary<byte, byte> refineLevels = new Dictionary<byte, byte>();
        public Dictionary<byte, byte> starLevels = new Dictionary<byte, byte>();
        public Dictionary<ushort, RecastPosInfo> recasts = new Dictionary<ushort, RecastPosInfo>();
        public Dictionary<ushort, Dictionary<byte, uint>> gems = new Dictionary<ushort, Dictionary<byte, uint>>();
        /// <summary>Exchanges done by sourceshop row (for its limit); the god weapons' levels and skill levels by weapon id.</summary>
        public Dictionary<uint, int> exchanged = new Dictionary<uint, int>();
        public Dictionary<byte, ushort> weaponLevels = new Dictionary<byte, ushort>();
        public Dictionary<byte, ushort> weaponSkillLevels = new Dictionary<byte, ushort>();
    }
}

namespace GameServer.Handlers
{
    public sealed class GrowthOneJobs : IHandlers
    {
        // Containers (Goods.ContainerType) and the money kinds (WealthType) the replies name.
        const byte Bag = 1, Storage = 2, EquipBag = 3, EquipStorage = 4, Recycle = 5, Dress = 6, PetBag = 8, MaterialBag = 10, Furniture = 12, Containers = 13;
        const byte Gold = 0, BindGold = 1, Diamond = 2, BindDiamond = 5, PurpleEssence = 7;
        const ushort SkillPointProp = 10030;
        const byte Parts = 8;
        static readonly Random s_Random = new Random();

        // What a new role starts with: items (id, count) and equipment (id, worn); their rows are in config.05-growthone.txt.
        static readonly uint[][] s_StartItems =
        {
            new uint[] { 18001, 5 }, new uint[] { 18002, 1 }, new uint[] { 18003, 3 }, new uint[] { 18011, 5 }, new uint[] { 18012, 3 },
            new uint[] { 18014, 5 }, new uint[] { 18015, 5 }, new uint[] { 18021, 1 }, new uint[] { 18031, 2 }, new uint[] { 18033, 2 }, new uint[] { 18041, 3 }, new uint[] { 18042, 3 },
        };
        /// <summary>The gold (WealthType.Gold) a new role has for the growth costs (bound gold comes from the settings' newRole).</summary>
        const uint StartGold = 5000;
        static readonly uint[][] s_StartEquips = { new uint[] { 318101, 0 }, new uint[] { 318102, 0 }, new uint[] { 318103, 0 }, new uint[] { 318104, 0 }, new uint[] { 318105, 0 } };

        public void Register(Server server)
        {
            server.world.roleCreated += (role, start) =>
            {
                // The start's goods are bound: they are used and grown, not traded on the market (BussySell).
                foreach (uint[] item in s_StartItems) NewGood(server.world, role, item[0], (ushort)item[1]).bind = true;
                foreach (uint[] equip in s_StartEquips)
                {
                    Good good = NewGood(server.world, role, equip[0], 1);
                    good.bind = true;
                    if (equip[1] == 1) good.bag = Dress;
                }
                role.skillPoints = 10;
                role.money[Gold] = Money(role, Gold) + StartGold;
            };
            server.enteredWorld += SendState;
            // The skills go a second after world entry: the client's skill logic binds its handlers
            // when its world state starts (PanelLogicManager.Initialize), after the map's entry is sent.
            server.Every(dt =>
            {
                foreach (Session s in s_SkillsDue.Keys.ToList())
                    if ((s_SkillsDue[s] -= dt) <= 0)
                    {
                        s_SkillsDue.Remove(s);
                        if (!s.closed && s.role != null) SendSkillState(s);
                    }
            });

            // Skills.
            server.On<U2GS_UpSkill>(UpSkill);
            server.On<U2GS_ResetSkill>((s, msg) =>
            {
                foreach (uint id in s.role.skills.Keys.ToList()) s.role.skills[id] = 1;
                s.role.skillPoints = 10;
                SendSkills(s);
                SendSkillPoints(s);
            });
            server.On<U2GS_ChangeSkillSlotRequest>((s, msg) =>
            {
                SkillSlotInfo slot = msg.m_changeSkillInfo;
                if (msg.m_changeType == 0) s.role.skillSlots[slot.m_index] = slot.m_skillID;
                else s.role.skillSlots.Remove(slot.m_index);
                s.Send(new GS2U_ChangeSkillSlotResult { m_changeType = msg.m_changeType, m_skillType = msg.m_skillType, m_oldIndex = slot.m_index, m_newSkillInfo = slot });
            });

            // The bag.
            server.On<U2GS_UseItem>(UseItem);
            server.On<U2GS_SortItem>((s, msg) => SendContainer(s, msg.m_type));
            server.On<MoveGoods>(Move);
            server.On<OpenNewBagSlot>((s, msg) =>
            {
                // Fee rows count from 1 at the first slot after the bag's default ones (ItemStorage.GetOpenBagMoney).
                byte open = Open(s.role, msg.m_bagType);
                int first = GoodsValue.GetDefaultBox();
                uint fee = 0;
                for (int slot = open; slot < open + msg.m_openNum; slot++)
                {
                    Cfgopenbag row = Cfgopenbag.Get(slot - first + 1);
                    if (row != null) fee += (uint)row.needNum;
                }
                Cfgopenbag kind = Cfgopenbag.Get(open - first + 1);
                if (fee > 0 && !Pay(s, (byte)(kind == null ? BindGold : kind.needType), fee)) return;
                s.role.openSlots[msg.m_bagType] = (byte)Math.Min(MaxSlots(msg.m_bagType), open + msg.m_openNum);
                s.Send(new OpenNewBagSlot { m_bagType = msg.m_bagType, m_openNum = msg.m_openNum });
            });
            server.On<U2GS_LockGoods>((s, msg) =>
            {
                Good good = s.role.goods.Find(g => g.uid == msg.m_goodsUID);
                if (good == null) return;
                good.locked = !good.locked;
                s.Send(new GS2U_LockGoods { m_goodsUID = good.uid, m_bagType = good.bag, m_isLocked = good.locked });
            });

            // Strengthen, star up, recast, wash, gems (the body places 0 to 7).
            server.On<U2GS_EquipRefine>(Refine);
            server.On<U2GS_EquipUpStar>(UpStar);
            server.On<U2GS_EquipRecast>((s, msg) => Recast(s, msg.m_equipPos, 0));
            server.On<U2GS_EquipRecastAdvance>((s, msg) => Recast(s, msg.m_equipPos, msg.m_pos));
            server.On<U2GS_WashEquip>(Wash);
            server.On<U2GS_GemOperate>(Gem);

            // Resolve, exchange and craft, the god weapon.
            server.On<U2GS_EquipResolve>(Resolve);
            server.On<U2GS_RequestExchangeResource>((s, msg) => SendExchanges(s));
            server.On<U2GS_ResourceExchange>(Exchange);
            server.On<U2GS_EqupmentCombin>(Craft);
            server.On<U2GS_LevelUpGodWeapon>(LevelUpWeapon);
            server.On<U2GS_LevelUpGodWeaponSkill>((s, msg) =>
            {
                ushort level;
                s.role.weaponSkillLevels.TryGetValue(msg.m_weaponID, out level);
                s.role.weaponSkillLevels[msg.m_weaponID] = ++level;
                s.Send(new GS2U_LevelUpGodWeaponSkillResult { m_weaponID = msg.m_weaponID, m_skillLevel = level });
            });
        }

        #region State

        static Good NewGood(World world, Role role, uint itemId, ushort count)
        {
            Cfgequipment equip = Cfgequipment.GetFromDict((int)itemId);
            Good good = new Good { uid = world.NewId(), itemId = itemId, count = count, equip = equip != null };
            good.bag = equip != null ? EquipBag : BagOf(itemId);
            if (equip != null)
            {
                good.quality = (byte)equip.QualityType;
                good.props = BaseProps(equip);
            }
            role.goods.Add(good);
            return good;
        }

        /// <summary>The bag a normal item goes to, as BackpackInfoManager.GetItemCountInBag counts it.</summary>
        static byte BagOf(uint itemId)
        {
            Cfgitem item = Cfgitem.GetFromDict((int)itemId);
            int type = item == null ? 0 : item.itemType;
            if (type == 28 || type == 57) return PetBag;
            if (type == 41) return Furniture;
            if ((type >= 37 && type <= 41 && type != 38) || type == 31) return MaterialBag;
            return Bag;
        }

        /// <summary>
        /// The equipment's attributes: the fixed ones of its row (PropTypeN with the middle of
        /// MinN..MaxN); a random one (PROP_TYPE_WASH, which a resolve counts) for each kind of its
        /// Randomprop, at the top of equipWash's range; an extra one (PROP_TYPE_EXTEA, which the
        /// wash page washes) for each kind equipWash gives its level group and quality, at the
        /// range's lowest value.
        /// </summary>
        static List<EquipPropInfo> BaseProps(Cfgequipment equip)
        {
            List<EquipPropInfo> props = new List<EquipPropInfo>();
            int[][] rows = { new[] { equip.PropType1, equip.Min1, equip.Max1 }, new[] { equip.PropType2, equip.Min2, equip.Max2 }, new[] { equip.PropType3, equip.Min3, equip.Max3 } };
            foreach (int[] p in rows)
                if (p[0] != 0) props.Add(new EquipPropInfo { m_propType = (byte)PropType.PROP_TYPE_BASIC, m_propKey = (byte)p[0], m_propValue = (p[1] + p[2]) / 2 });
            CfgequipWash[] washes = (CfgequipWash.GetAll() ?? new CfgequipWash[0]).Where(w => w != null && w.equipLevel == equip.LevelGroup && w.equipQuality == equip.QualityType).ToArray();
            foreach (int kind in equip.Randomprop ?? new int[0])
            {
                CfgequipWash wash = washes.FirstOrDefault(w => w.valueKind == kind);
                if (wash != null) props.Add(new EquipPropInfo { m_propType = (byte)PropType.PROP_TYPE_WASH, m_propKey = (byte)kind, m_propValue = wash.valueMax });
            }
            foreach (CfgequipWash wash in washes)
                props.Add(new EquipPropInfo { m_propType = (byte)PropType.PROP_TYPE_EXTEA, m_propKey = (byte)wash.valueKind, m_propValue = wash.valueMin });
            return props;
        }

        static byte MaxSlots(byte bag)
        {
            return bag == Dress ? (byte)8 : (byte)100;
        }

        static byte Open(Role role, byte bag)
        {
            byte open;
            return role.openSlots.TryGetValue(bag, out open) ? open : bag == Dress ? (byte)8 : bag == Recycle ? (byte)10 : (byte)30;
        }

        static void SendState(Session s)
        {
            // The career's skills at level 1, the first in slot 1 (the career is set after roleCreated).
            if (s.role.skills.Count == 0)
            {
                foreach (Cfgskill skill in Cfgskill.GetAll())
                    if (skill != null && skill.SkillClass == s.role.career && skill.Hiden == 0 && skill.BaseLevel <= s.role.level) s.role.skills[(uint)skill.SkillID] = 1;
                uint first = s.role.skills.Keys.OrderBy(k => k).FirstOrDefault();
                if (first != 0) s.role.skillSlots[1] = first;
            }
            List<BagSlot> slots = new List<BagSlot>();
            for (byte bag = Bag; bag < Containers; bag++) slots.Add(new BagSlot { m_max = MaxSlots(bag), m_used = Open(s.role, bag) });
            s.Send(new GS2U_InitSlot { m_slots = slots });
            for (byte bag = Bag; bag < Containers; bag++)
                if (bag != Recycle) SendContainer(s, bag);
            s_SkillsDue[s] = 1f;
            SendProps(s);
            List<EquipRefineLevel> refines = new List<EquipRefineLevel>();
            List<EquipUpStarInfo> stars = new List<EquipUpStarInfo>();
            List<RecastPosInfo> recasts = new List<RecastPosInfo>();
            List<EquipGemInfo> gems = new List<EquipGemInfo>();
            for (byte part = 0; part < Parts; part++)
            {
                refines.Add(new EquipRefineLevel { m_type = part, m_level = Level(s.role.refineLevels, part) });
                stars.Add(new EquipUpStarInfo { m_pos = part, m_level = Level(s.role.starLevels, part) });
                recasts.Add(RecastOf(s.role, (ushort)(part + 1)));
                if (GemsOf(s.role, part).m_gemList.Count > 0) gems.Add(GemsOf(s.role, part));
            }
            s.Send(new GS2U_EquipRefineLevel { m_equipRefines = refines });
            s.Send(new GS2U_EquipUpStarInfoList { m_equipUpStars = stars });
            s.Send(new GS2U_EquipRecastInfoInit { m_recastInfoList = recasts });
            // An empty list reads back as null, which the client does not expect here.
            if (gems.Count > 0) s.Send(new GS2U_EquipGemInfos { m_equipGemInfos = gems });
            SendExchanges(s);
            List<GodWeaponInfo> weapons = new List<GodWeaponInfo>();
            for (byte id = 1; id <= WeaponImproveManager.weaponCount; id++)
            {
                ushort level, skill;
                s.role.weaponLevels.TryGetValue(id, out level);
                s.role.weaponSkillLevels.TryGetValue(id, out skill);
                weapons.Add(new GodWeaponInfo { m_weaponID = id, m_weaponLevel = level, m_skillLevel = skill });
            }
            s.Send(new GS2U_InitGodWeapon { m_infos = weapons });
        }

        static readonly Dictionary<Session, float> s_SkillsDue = new Dictionary<Session, float>();

        static void SendSkillState(Session s)
        {
            SendSkills(s);
            List<OpenSlot> open = new List<OpenSlot>();
            for (byte i = 1; i <= 4; i++) open.Add(new OpenSlot { m_slot = i, m_type = 0 });
            OpenSlot_List openList = new OpenSlot_List();
            openList.AddRange(open);
            s.Send(new GS2U_OpenSlotList { m_slotList = openList });
            s.Send(new GS2U_InitiativeSkillSlotInfoList { m_skillSlotList = s.role.skillSlots.Select(p => new SkillSlotInfo { m_index = p.Key, m_skillID = p.Value }).ToList() });
            SendSkillPoints(s);
        }

        /// <summary>
        /// The character sheet's battle attributes (AllBattleProp): the role's own (SessionJobs'
        /// world entry sends them) with the worn equipment's attributes added, after the world
        /// entry's and at each change of the worn equipment; the combat power
        /// (PriProp_PlayerForce) is a tenth of their sum.
        /// </summary>
        static void SendProps(Session s)
        {
            List<float> props = SessionJobs.BattleProps(s.role);
            foreach (Good g in s.role.goods.Where(g => g.bag == Dress))
                foreach (EquipPropInfo p in g.props)
                    if (p.m_propKey < props.Count) props[p.m_propKey] += p.m_propValue;
            s.Send(new GS2U_AllBattleProp { m_code = s.role.id, m_battlePropInfo = props });
            PropInt64_List force = new PropInt64_List();
            force.Add(new PropInt64 { m_index = (ushort)RolebaseAttribute.PriProp_PlayerForce, m_value = (ulong)props.Sum() / 10 });
            s.Send(new GS2U_PropSync { m_code = s.role.id, m_ints = new PropInt_List(), m_int64s = force, m_floats = new PropFloat_List(), m_strs = new List<PropString>() });
        }

        static void SendContainer(Session s, byte bag)
        {
            List<Good> goods = s.role.goods.FindAll(g => g.bag == bag);
            if (goods.Exists(g => g.equip) || bag == EquipBag || bag == EquipStorage || bag == Dress)
                s.Send(new GS2U_InitEquip { m_type = bag, m_items = goods.FindAll(g => g.equip).Select(EquipInfoOf).ToList() });
            if (!(bag == EquipBag || bag == EquipStorage || bag == Dress))
                s.Send(new GS2U_InitItem { m_type = bag, m_items = goods.FindAll(g => !g.equip).Select(ItemInfoOf).ToList() });
        }

        internal static NormalItemInfo ItemInfoOf(Good g)
        {
            return new NormalItemInfo { m_itemID = g.itemId, m_itemUID = g.uid, m_itemSum = g.count, m_isBind = g.bind, m_isLocked = g.locked };
        }

        static EquipItemInfo EquipInfoOf(Good g)
        {
            return new EquipItemInfo { m_itemID = g.itemId, m_itemUID = g.uid, m_recastNum = g.recast, m_quality = g.quality, m_isBind = g.bind, m_isLocked = g.locked, m_equipProps = g.props };
        }

        static void SendSkills(Session s)
        {
            s.Send(new GS2U_SkillInfoList { m_code = s.role.id, m_skillInfoList = s.role.skills.Select(p => new SkillInfo { m_id = p.Key, m_level = p.Value }).ToList() });
        }

        static void SendSkillPoints(Session s)
        {
            PropInt64_List points = new PropInt64_List();
            points.Add(new PropInt64 { m_index = SkillPointProp, m_value = s.role.skillPoints });
            s.Send(new GS2U_PropSync { m_code = s.role.id, m_ints = new PropInt_List(), m_int64s = points, m_floats = new PropFloat_List(), m_strs = new List<PropString>() });
        }

        #endregion

        #region Money and items

        static uint Money(Role role, byte kind)
        {
            uint value;
            return role.money.TryGetValue(kind, out value) ? value : 0;
        }

        /// <summary>Takes the amount (bound money first, then the unbound kind, as the client counts them); false if the role has too little.</summary>
        static bool Pay(Session s, byte kind, uint amount)
        {
            byte other = kind == BindGold ? Gold : kind == BindDiamond ? Diamond : kind;
            uint have = Money(s.role, kind) + (other != kind ? Money(s.role, other) : 0);
            if (have < amount) return false;
            uint first = Math.Min(amount, Money(s.role, kind));
            SetMoney(s, kind, Money(s.role, kind) - first);
            if (amount > first) SetMoney(s, other, Money(s.role, other) - (amount - first));
            return true;
        }

        static void SetMoney(Session s, byte kind, uint value)
        {
            s.role.money[kind] = value;
            s.Send(new GS2U_PlayerChangedWealth { m_type = kind, m_wealth = value, m_reason = 0 });
        }

        public static int Count(Role role, uint itemId)
        {
            return role.goods.Where(g => g.itemId == itemId && g.bag != Storage && g.bag != EquipStorage && g.bag != Dress && g.bag != Recycle).Sum(g => g.count);
        }

        /// <summary>Takes the items from the bag stacks; false (and nothing taken) if there are too few.</summary>
        public static bool Take(Session s, uint itemId, int count)
        {
            if (Count(s.role, itemId) < count) return false;
            foreach (Good g in s.role.goods.Where(g => g.itemId == itemId && g.bag == BagOf(itemId)).ToList())
            {
                if (count <= 0) break;
                int used = Math.Min(count, g.count);
                count -= used;
                g.count -= (ushort)used;
                if (g.count == 0) Remove(s, g);
                else s.Send(new GS2U_UpdateNormalItem { m_type = g.bag, m_items = new List<NormalItemInfo> { ItemInfoOf(g) } });
            }
            return true;
        }

        internal static void Remove(Session s, Good g)
        {
            s.role.goods.Remove(g);
            s.Send(new GS2U_DeleteGoods { m_type = g.bag, m_goodsUIDs = new List<ulong> { g.uid } });
        }

        /// <summary>Adds items (to a stack of the same id, else a new one) or one equipment per count; code: the monster that dropped them (0: none).</summary>
        internal static void Give(Session s, uint itemId, int count, ulong code = 0)
        {
            if (Cfgequipment.GetFromDict((int)itemId) != null)
            {
                for (int i = 0; i < count; i++)
                {
                    Good equip = NewGood(s.server.world, s.role, itemId, 1);
                    s.Send(new GS2U_AddEquipItemToBag { m_type = equip.bag, m_code = code, m_items = new List<EquipItemInfo> { EquipInfoOf(equip) } });
                }
                return;
            }
            Good good = s.role.goods.Find(g => g.itemId == itemId && g.bag == BagOf(itemId));
            if (good != null) good.count += (ushort)count;
            else good = NewGood(s.server.world, s.role, itemId, (ushort)count);
            s.Send(new GS2U_AddNormalItemToBag { m_type = good.bag, m_code = code, m_addNum = (uint)count, m_items = new List<NormalItemInfo> { ItemInfoOf(good) } });
        }

        #endregion

        #region Skills

        /// <summary>The next level's row of player_skills_upgrading (its currency, items and skill points), as RoleSkill checks it.</summary>
        static void UpSkill(Session s, U2GS_UpSkill msg)
        {
            uint level;
            if (!s.role.skills.TryGetValue(msg.m_id, out level)) return;
            Cfgplayer_skills_upgrading next = null;
            Cfgplayer_skills_upgrading.GetByIdAndLevel((int)msg.m_id, (int)level, ref next);
            if (next == null || next.player_level > s.role.level || (ulong)next.skillcoin_cost > s.role.skillPoints)
            {
                s.Send(new GS2U_UpgradeSkill_Result { m_resultCode = 1, m_skillinfo = new SkillInfo { m_id = msg.m_id, m_level = level } });
                return;
            }
            foreach (Cfgplayer_skills_upgrading.Node cost in next.listCurrency)
                if (Money(s.role, (byte)cost.ID) + (cost.ID == BindGold ? Money(s.role, Gold) : 0) < cost.count)
                {
                    s.Send(new GS2U_UpgradeSkill_Result { m_resultCode = 1, m_skillinfo = new SkillInfo { m_id = msg.m_id, m_level = level } });
                    return;
                }
            foreach (Cfgplayer_skills_upgrading.Node cost in next.listCurrency) Pay(s, (byte)cost.ID, (uint)cost.count);
            foreach (Cfgplayer_skills_upgrading.Node item in next.listItem) Take(s, (uint)item.ID, item.count);
            s.role.skillPoints -= (ulong)next.skillcoin_cost;
            s.role.skills[msg.m_id] = level + 1;
            s.Send(new GS2U_SkillInfo { m_id = msg.m_id, m_level = level + 1 });
            s.Send(new GS2U_UpgradeSkill_Result { m_resultCode = 0, m_skillinfo = new SkillInfo { m_id = msg.m_id, m_level = level + 1 } });
            SendSkillPoints(s);
        }

        #endregion

        #region Equipment growth

        static byte Level(Dictionary<byte, byte> levels, byte part)
        {
            byte level;
            return levels.TryGetValue(part, out level) ? level : (byte)0;
        }

        /// <summary>Strengthen: the material of equipIntenLevel's row of the current level and place (as the page shows it) buys the next level.</summary>
        static void Refine(Session s, U2GS_EquipRefine msg)
        {
            byte level = Level(s.role.refineLevels, msg.m_type);
            CfgequipIntenLevel row = CfgequipIntenLevel.GetDataByLevelAndPart(level, msg.m_type);
            if (row == null || CfgequipIntenLevel.GetDataByLevelAndPart(level + 1, msg.m_type) == null) return;
            bool paid = row.arrMaterialcost == null || row.arrMaterialcost.id == 0 || Take(s, (uint)row.arrMaterialcost.id, row.arrMaterialcost.needNum);
            if (paid) s.role.refineLevels[msg.m_type] = ++level;
            s.Send(new GS2U_EquipRefineResult { m_code = s.role.id, m_type = msg.m_type, m_bless = 0, m_level = level });
        }

        /// <summary>
        /// Star up one place (type 0) or the lowest worn one (type 2): equipstar's row of the
        /// current level (as EquipUpStar reads it) costs its item and gold, if a next level exists.
        /// </summary>
        static void UpStar(Session s, U2GS_EquipUpStar msg)
        {
            byte part = msg.m_pos;
            if (msg.m_type == 2)
                part = s.role.goods.Where(g => g.bag == Dress).Select(g => (byte)Cfgequipment.GetFromDict((int)g.itemId).Type).OrderBy(p => Level(s.role.starLevels, p)).FirstOrDefault();
            byte level = Level(s.role.starLevels, part);
            Cfgequipstar row = Cfgequipstar.GetStarByLvAndPart(level, part);
            if (row == null || Cfgequipstar.GetStarByLvAndPart(level + 1, part) == null) return;
            bool enough = Count(s.role, (uint)row.cost_item) >= row.cost_num && Money(s.role, Gold) >= row.cost_coin;
            if (enough)
            {
                Take(s, (uint)row.cost_item, row.cost_num);
                SetMoney(s, Gold, Money(s.role, Gold) - (uint)row.cost_coin);
                s.role.starLevels[part] = ++level;
            }
            s.Send(new GS2U_EquipUpStarRes
            {
                m_equipUpStarInfo = new EquipUpStarInfo { m_pos = part, m_level = level }, m_type = msg.m_type, m_index = part,
                m_costList = enough ? new List<starCostItem> { new starCostItem { m_itemID = (ushort)row.cost_item, m_itemNum = (ushort)row.cost_num } } : new List<starCostItem>(),
                m_coin = enough ? (uint)row.cost_coin : 0, m_res = (byte)(enough ? GS2U_EquipUpStarRes.RESULT.SUCCESS : GS2U_EquipUpStarRes.RESULT.CONSUMABLE_ENOUGH),
            });
        }

        /// <summary>A place's recast attributes (equipPos 1 to 8): two base ones and three advanced ones, each with its ceiling.</summary>
        static RecastPosInfo RecastOf(Role role, ushort equipPos)
        {
            RecastPosInfo info;
            if (!role.recasts.TryGetValue(equipPos, out info))
            {
                info = new RecastPosInfo
                {
                    m_equipPos = equipPos, m_recastVal = 0,
                    m_recastInfo = new List<RecastPropInfo>
                    {
                        new RecastPropInfo { m_pos = 1, m_propIndex = 137, m_propValue = 10, m_propValMax = 100 },
                        new RecastPropInfo { m_pos = 2, m_propIndex = 139, m_propValue = 5, m_propValMax = 50 },
                    },
                    m_recastInfo_ext = new List<RecastPropInfo>
                    {
                        new RecastPropInfo { m_pos = 1, m_propIndex = 137, m_propValue = 1, m_propValMax = 20 },
                        new RecastPropInfo { m_pos = 2, m_propIndex = 138, m_propValue = 1, m_propValMax = 20 },
                        new RecastPropInfo { m_pos = 3, m_propIndex = 139, m_propValue = 1, m_propValMax = 20 },
                    },
                };
                role.recasts[equipPos] = info;
            }
            return info;
        }

        /// <summary>
        /// Recast (pos 0) raises the base attributes, advanced recast the advanced one at pos, each
        /// by a roll below its ceiling; the cost is the first of equipRecastInit's (or
        /// equipRecastAdvance's) costs for the place and the role's first career.
        /// </summary>
        static void Recast(Session s, ushort equipPos, ushort pos)
        {
            if (equipPos < 1 || equipPos > Parts) return;
            int career = Cfgplayer_desc.GetBaseCareer((int)s.role.career);
            int[] cost = null;
            if (pos == 0)
            {
                CfgequipRecastInit row = CfgequipRecastInit.GetAll().LastOrDefault(r => r != null && r.Slot == equipPos && r.Career == career && r.Level <= s.role.level);
                if (row != null && row.cost.Length > 0) cost = row.cost[0];
            }
            else
            {
                CfgequipRecastAdvance row = CfgequipRecastAdvance.GetAll().LastOrDefault(r => r != null && r.Slot == equipPos && r.Career == career && r.Level <= s.role.level);
                int[][] costs = row == null ? null : pos == 1 ? row.Cost_1 : pos == 2 ? row.Cost_2 : row.Cost_3;
                if (costs != null && costs.Length > 0) cost = costs[0];
            }
            if (cost != null && cost.Length >= 2 && !Take(s, (uint)cost[0], cost[1])) return;
            RecastPosInfo info = RecastOf(s.role, equipPos);
            ushort score = 0;
            foreach (RecastPropInfo p in pos == 0 ? info.m_recastInfo : info.m_recastInfo_ext.Where(p => p.m_pos == pos))
            {
                float gain = Math.Min(p.m_propValMax - p.m_propValue, s_Random.Next(1, 11));
                p.m_propValue += gain;
                score += (ushort)gain;
            }
            info.m_recastVal += score;
            s.Send(new GS2U_EquipRecastInfo { m_recastType = (ushort)(pos == 0 ? 1 : 2), m_score = score, m_recastInfo = info });
        }

        /// <summary>Wash one attribute of a worn equipment: a roll in equipWash's range of its level, quality and kind; the better value is kept.</summary>
        static void Wash(Session s, U2GS_WashEquip msg)
        {
            Good equip = s.role.goods.Find(g => g.bag == Dress && Cfgequipment.GetFromDict((int)g.itemId)?.Type == msg.m_equipPos);
            if (equip == null || msg.m_index >= equip.props.Count) return;
            Cfgequipment row = Cfgequipment.GetFromDict((int)equip.itemId);
            CfgequipWashEco eco = CfgequipWashEco.GetAll().FirstOrDefault(e => e != null && e.equipLevel == row.LevelGroup && e.equipQuality == equip.quality && e.equipPart == row.Type);
            if (eco != null && eco.item != 0 && !Take(s, (uint)eco.item, eco.itemNum)) return;
            EquipPropInfo prop = equip.props[msg.m_index];
            CfgequipWash range = CfgequipWash.GetAll().FirstOrDefault(w => w != null && w.equipLevel == row.LevelGroup && w.equipQuality == equip.quality && w.valueKind == prop.m_propKey);
            float value = range == null ? prop.m_propValue + 1 : s_Random.Next(range.valueMin, range.valueMax + 1);
            EquipPropInfo rolled = new EquipPropInfo { m_propType = prop.m_propType, m_propKey = prop.m_propKey, m_propAffix = prop.m_propAffix, m_calcType = prop.m_calcType, m_propValue = value };
            if (value > prop.m_propValue) prop.m_propValue = value;
            s.Send(new GS2U_WashEquip { m_equipPos = msg.m_equipPos, m_index = msg.m_index, m_propInfo = rolled });
        }

        static EquipGemInfo GemsOf(Role role, byte part)
        {
            Dictionary<byte, uint> holes;
            List<GemEmbedInfo> list = new List<GemEmbedInfo>();
            if (role.gems.TryGetValue(part, out holes))
                foreach (KeyValuePair<byte, uint> h in holes) list.Add(new GemEmbedInfo { m_slot = h.Key, m_gemID = h.Value });
            return new EquipGemInfo { m_equipPos = part, m_gemList = list };
        }

        /// <summary>
        /// Gems (GwMsgId.ITEMOP_T and InlayGemUpPanel's kinds): 2 inlays the bag gem whose uid is
        /// the parameter into the hole (the one there goes back to the bag), 3 takes it out, 1
        /// upgrades the inlaid gem with one more of its kind (2 make the next level, useParam2),
        /// 4 makes the next level from two in the bag; gemproperty's cost is paid in gold (as InlayGemUpPanel counts it).
        /// </summary>
        static void Gem(Session s, U2GS_GemOperate msg)
        {
            byte part = (byte)msg.m_equipPos;
            Dictionary<byte, uint> holes;
            if (!s.role.gems.TryGetValue(part, out holes)) s.role.gems[part] = holes = new Dictionary<byte, uint>();
            uint inlaid;
            holes.TryGetValue(msg.m_gemPos, out inlaid);
            switch (msg.m_opType)
            {
                case 2:
                    Good gem = s.role.goods.Find(g => g.uid == msg.m_params);
                    if (gem == null) return;
                    Take(s, gem.itemId, 1);
                    if (inlaid != 0) Give(s, inlaid, 1);
                    holes[msg.m_gemPos] = gem.itemId;
                    break;
                case 3:
                    if (inlaid == 0) return;
                    holes.Remove(msg.m_gemPos);
                    Give(s, inlaid, 1);
                    break;
                case 1:
                case 4:
                    Cfgitem item = Cfgitem.GetFromDict((int)msg.m_params);
                    if (item == null || item.useParam2 == 0) return;
                    int need = msg.m_opType == 1 ? 1 : InlayGemManager.UpGemCostNum;
                    Cfggemproperty row = Cfggemproperty.GetFromDict(item.useParam4, (int)item.useParam3);
                    uint gold = row != null && row.cost.Length > 0 ? (uint)row.cost[0][1] : 0;
                    if (Count(s.role, (uint)item.id) < need || Money(s.role, Gold) < gold) return;
                    Take(s, (uint)item.id, need);
                    Pay(s, Gold, gold);
                    if (msg.m_opType == 1) holes[msg.m_gemPos] = (uint)item.useParam2;
                    else Give(s, (uint)item.useParam2, 1);
                    break;
                default:
                    return;
            }
            s.Send(new GS2U_EquipGemInfoUpdate { m_equipGemInfo = GemsOf(s.role, part) });
        }

        #endregion

        #region Resolve, exchange and craft, the god weapon

        /// <summary>
        /// Breaks the chosen equipment of the equipment bag as PriceMath.CalculateResolveGet counts
        /// it: eq_charge's source1 of the item level in purple essence, and for quality 3 and up
        /// equipWashEco's item for the washed attributes above equipWash's valueDown.
        /// </summary>
        static void Resolve(Session s, U2GS_EquipResolve msg)
        {
            uint purple = 0;
            Dictionary<uint, int> items = new Dictionary<uint, int>();
            foreach (ulong uid in msg.m_equipUIDs ?? new List<ulong>())
            {
                Good equip = s.role.goods.Find(g => g.uid == uid && g.bag == EquipBag && !g.locked);
                Cfgequipment row = equip == null ? null : Cfgequipment.GetFromDict((int)equip.itemId);
                if (row == null) continue;
                Cfgeq_charge charge = Cfgeq_charge.Get(row.ItemLevel);
                if (charge != null) purple += (uint)charge.source1;
                CfgequipWashEco eco = CfgequipWashEco.GetAll().FirstOrDefault(e => e != null && e.equipLevel == row.LevelGroup && e.equipQuality == equip.quality && e.equipPart == row.Type);
                if (equip.quality > 2 && eco != null)
                {
                    float x = 0;
                    foreach (EquipPropInfo p in equip.props.Where(p => p.m_propType == (byte)PropType.PROP_TYPE_WASH))
                    {
                        CfgequipWash wash = CfgequipWash.GetAll().LastOrDefault(w => w != null && w.equipLevel == row.LevelGroup && w.equipQuality == equip.quality && w.valueKind == p.m_propKey);
                        if (wash != null && wash.breakUpPara != 0) x += Math.Max(0, (p.m_propValue - wash.valueDown) / wash.breakUpPara);
                    }
                    int count;
                    items.TryGetValue((uint)eco.item, out count);
                    items[(uint)eco.item] = count + (int)x;
                }
                Remove(s, equip);
            }
            if (purple > 0) SetMoney(s, PurpleEssence, Money(s.role, PurpleEssence) + purple);
            foreach (KeyValuePair<uint, int> item in items)
                if (item.Value > 0) Give(s, item.Key, item.Value);
        }

        /// <summary>The exchanges of sourceshop (ResExchangePanel, FixedEquipExchangePanel) with what is left of each one's limit.</summary>
        static void SendExchanges(Session s)
        {
            List<ExchangeResource> list = new List<ExchangeResource>();
            foreach (Cfgsourceshop row in Cfgsourceshop.GetAll() ?? new Cfgsourceshop[0])
            {
                if (row == null) continue;
                int done;
                s.role.exchanged.TryGetValue((uint)row.id, out done);
                list.Add(new ExchangeResource
                {
                    m_id = (uint)row.id, m_groupID = (byte)row.groupid, m_itemID = (uint)row.itemid, m_playerLevel = (byte)row.level,
                    m_payItem = row.payItem.Where(p => p.Length >= 2).Select(p => new PayItemOfExchange { m_item = p[0], m_number = (ushort)p[1] }).ToList(),
                    m_limit = (ushort)Math.Max(0, (row.maxchange > 0 ? row.maxchange : ushort.MaxValue) - done),
                });
            }
            if (list.Count > 0) s.Send(new GS2U_ResourceExchangeList { m_resources = list });
        }

        /// <summary>What a row of [id, count] costs: an id of 0 or below is money (its WealthType negated), else an item.</summary>
        static bool Afford(Role role, int[][] costs, int times)
        {
            foreach (int[] c in costs.Where(c => c.Length >= 2))
                if ((c[0] <= 0 ? Money(role, (byte)-c[0]) + (c[0] == -BindGold ? Money(role, Gold) : 0) : (uint)Count(role, (uint)c[0])) < (long)c[1] * times) return false;
            return true;
        }

        static void Spend(Session s, int[][] costs, int times)
        {
            foreach (int[] c in costs.Where(c => c.Length >= 2))
                if (c[0] <= 0) Pay(s, (byte)-c[0], (uint)(c[1] * times));
                else Take(s, (uint)c[0], c[1] * times);
        }

        /// <summary>A sourceshop exchange, itemCount times: its payItem buys itemNumber of its itemid each time.</summary>
        static void Exchange(Session s, U2GS_ResourceExchange msg)
        {
            Cfgsourceshop row = Cfgsourceshop.Get((int)msg.m_id);
            int count = Math.Max(1, (int)msg.m_itemCount);
            if (row == null || !Afford(s.role, row.payItem, count)) return;
            Spend(s, row.payItem, count);
            Give(s, (uint)row.itemid, Math.Max(1, row.itemNumber) * count);
            int done;
            s.role.exchanged.TryGetValue(msg.m_id, out done);
            s.role.exchanged[msg.m_id] = done + count;
            // The client keeps the count as what is left of the exchange's limit (as the list gives it).
            s.Send(new GS2U_ExchangeResult { m_id = msg.m_id, m_itemCount = (ushort)Math.Max(0, (row.maxchange > 0 ? row.maxchange : ushort.MaxValue) - done - count) });
        }

        /// <summary>Crafting an ItemTinker row combinNum times from its payItem (an equipment of those given by uid, an item or money).</summary>
        static void Craft(Session s, U2GS_EqupmentCombin msg)
        {
            CfgItemTinker row = CfgItemTinker.Get((int)msg.m_combinID);
            int count = Math.Max(1, (int)msg.m_combinNum);
            bool ok = row != null && Afford(s.role, row.payItem.Where(c => c.Length >= 2 && Cfgequipment.GetFromDict(c[0]) == null).ToArray(), count);
            List<Good> equips = row == null ? new List<Good>() : (msg.m_equpmentUIDList ?? new List<ulong>()).Select(uid => s.role.goods.Find(g => g.uid == uid && g.equip)).Where(g => g != null).ToList();
            if (ok)
                foreach (int[] c in row.payItem.Where(c => c.Length >= 2 && Cfgequipment.GetFromDict(c[0]) != null))
                    if (equips.Count(g => g.itemId == c[0]) < c[1] * count) ok = false;
            if (ok)
            {
                Spend(s, row.payItem.Where(c => c.Length >= 2 && Cfgequipment.GetFromDict(c[0]) == null).ToArray(), count);
                foreach (Good g in equips) Remove(s, g);
                Give(s, (uint)row.itemid, count);
            }
            s.Send(new GS2U_EqupmentCombinAck { m_combinID = msg.m_combinID, m_success = ok });
        }

        /// <summary>A god weapon's next level (shenqi's row of its id and that level) costs its first upitem and first upgrade money.</summary>
        static void LevelUpWeapon(Session s, U2GS_LevelUpGodWeapon msg)
        {
            ushort level;
            s.role.weaponLevels.TryGetValue(msg.m_weaponID, out level);
            Cfgshenqi next = Cfgshenqi.GetByIdAndLevel(msg.m_weaponID, level + 1);
            if (next == null) return;
            int[][] costs = next.upitem.Take(1).Concat(next.upgrade.Take(1).Select(m => m.Length >= 2 ? new[] { -m[0], m[1] } : m)).ToArray();
            if (!Afford(s.role, costs, 1)) return;
            Spend(s, costs, 1);
            s.role.weaponLevels[msg.m_weaponID] = ++level;
            s.Send(new GS2U_LevelUpGodWeaponResult { m_weaponID = msg.m_weaponID, m_weaponLevel = level, m_exp = 0, m_wakeSkillLv = 0 });
        }

        #endregion

        #region The bag

        static void UseItem(Session s, U2GS_UseItem msg)
        {
            Good good = s.role.goods.Find(g => g.uid == msg.m_itemUID);
            Cfgitem item = good == null ? null : Cfgitem.GetFromDict((int)good.itemId);
            ushort num = (ushort)Math.Max(1, (int)msg.m_useNum);
            if (item == null || good.count < num || item.level > s.role.level) return;
            Take(s, good.itemId, num);
            s.Send(new GS2U_UseItemResult { m_itemID = (ushort)item.id, m_itemNum = num, m_result = item.useParam1 * num });
        }

        /// <summary>
        /// A move between bag and warehouse, onto the body (Dress: the worn one of that place goes
        /// back) or off it is echoed as the client applies it; a move to no container (0) sells.
        /// </summary>
        static void Move(Session s, MoveGoods msg)
        {
            Good good = s.role.goods.Find(g => g.uid == msg.m_itemUID && g.bag == msg.m_source);
            if (good == null) return;
            if (msg.m_target == 0)
            {
                // The price the tips show: the item's price a piece, an equipment's PriceMath.CalculateSellPrice; paid in gold.
                Cfgitem item = Cfgitem.GetFromDict((int)good.itemId);
                uint price = good.equip ? (uint)PriceMath.CalculateSellPrice((int)good.itemId, good.quality) : item != null ? (uint)(item.price * good.count) : 0;
                Remove(s, good);
                if (price > 0) SetMoney(s, Gold, Money(s.role, Gold) + price);
                return;
            }
            if (msg.m_target == Dress)
            {
                Cfgequipment equip = Cfgequipment.GetFromDict((int)good.itemId);
                Good worn = s.role.goods.Find(g => g.bag == Dress && Cfgequipment.GetFromDict((int)g.itemId)?.Type == equip?.Type);
                if (worn != null) worn.bag = msg.m_source;
                good.bind = true;
            }
            good.bag = msg.m_target;
            s.Send(new MoveGoods { m_itemUID = msg.m_itemUID, m_source = msg.m_source, m_target = msg.m_target });
            if (msg.m_target == Dress || msg.m_source == Dress) SendProps(s);
        }

        #endregion
    }
}
