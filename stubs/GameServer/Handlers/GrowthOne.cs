// Game server stand-in, issue 18: character growth, part one. The role's skills and skill slots,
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
    }
}

namespace GameServer.Handlers
{
    public sealed class GrowthOneJobs : IHandlers
    {
        // Containers (Goods.ContainerType) and the money kinds (WealthType) the replies name.
        const byte Bag = 1, Storage = 2, EquipBag = 3, EquipStorage = 4, Recycle = 5, Dress = 6, PetBag = 8, MaterialBag = 10, Furniture = 12, Containers = 13;
        const byte Gold = 0, BindGold = 1, Diamond = 2, BindDiamond = 5;
        const ushort SkillPointProp = 10030;

        // What a new role starts with: items (id, count) and equipment (id, worn); their rows are in config.issue18.txt.
        static readonly uint[][] s_StartItems = { new uint[] { 18001, 5 }, new uint[] { 18002, 1 }, new uint[] { 18003, 3 } };
        static readonly uint[][] s_StartEquips = { new uint[] { 18101, 1 }, new uint[] { 18102, 0 }, new uint[] { 18103, 0 }, new uint[] { 18104, 0 } };

        public void Register(Server server)
        {
            server.world.roleCreated += (role, start) =>
            {
                foreach (uint[] item in s_StartItems) NewGood(server.world, role, item[0], (ushort)item[1]);
                foreach (uint[] equip in s_StartEquips)
                {
                    Good good = NewGood(server.world, role, equip[0], 1);
                    if (equip[1] == 1) good.bag = Dress;
                }
                foreach (Cfgskill skill in Cfgskill.GetAll())
                    if (skill != null && skill.SkillClass == role.career && skill.Hiden == 0 && skill.BaseLevel <= role.level) role.skills[(uint)skill.SkillID] = 1;
                uint first = role.skills.Keys.OrderBy(k => k).FirstOrDefault();
                if (first != 0) role.skillSlots[1] = first;
                role.skillPoints = 10;
            };
            server.enteredWorld += SendState;

            // Job 13: skills.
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

            // Job 15: the bag.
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

        /// <summary>The equipment's fixed attributes from its row (PropTypeN with the middle of MinN..MaxN).</summary>
        static List<EquipPropInfo> BaseProps(Cfgequipment equip)
        {
            List<EquipPropInfo> props = new List<EquipPropInfo>();
            int[][] rows = { new[] { equip.PropType1, equip.Min1, equip.Max1 }, new[] { equip.PropType2, equip.Min2, equip.Max2 }, new[] { equip.PropType3, equip.Min3, equip.Max3 } };
            foreach (int[] p in rows)
                if (p[0] != 0) props.Add(new EquipPropInfo { m_propType = 0, m_propKey = (byte)p[0], m_propValue = (p[1] + p[2]) / 2 });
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
            List<BagSlot> slots = new List<BagSlot>();
            for (byte bag = Bag; bag < Containers; bag++) slots.Add(new BagSlot { m_max = MaxSlots(bag), m_used = Open(s.role, bag) });
            s.Send(new GS2U_InitSlot { m_slots = slots });
            for (byte bag = Bag; bag < Containers; bag++)
                if (bag != Recycle) SendContainer(s, bag);
            SendSkills(s);
            List<OpenSlot> open = new List<OpenSlot>();
            for (byte i = 1; i <= 4; i++) open.Add(new OpenSlot { m_slot = i, m_type = 0 });
            OpenSlot_List openList = new OpenSlot_List();
            openList.AddRange(open);
            s.Send(new GS2U_OpenSlotList { m_slotList = openList });
            s.Send(new GS2U_InitiativeSkillSlotInfoList { m_skillSlotList = s.role.skillSlots.Select(p => new SkillSlotInfo { m_index = p.Key, m_skillID = p.Value }).ToList() });
            SendSkillPoints(s);
            SendProps(s);
        }

        /// <summary>
        /// The character sheet's battle attributes (AllBattleProp): a base of 100 each for the
        /// attack and defence kinds, 1000 HP, plus the worn equipment's attributes; the combat
        /// power (PriProp_PlayerForce) is their sum.
        /// </summary>
        static void SendProps(Session s)
        {
            List<float> props = Enumerable.Repeat(0f, (int)AllBattleProp.Count).ToList();
            props[(int)AllBattleProp.PriProp_HP] = 1000;
            for (int i = (int)AllBattleProp.PriProp_PhysicalAttack; i <= (int)AllBattleProp.PriProp_MagicDefence; i++) props[i] = 100;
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

        static NormalItemInfo ItemInfoOf(Good g)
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

        static int Count(Role role, uint itemId)
        {
            return role.goods.Where(g => g.itemId == itemId && g.bag != Storage && g.bag != EquipStorage && g.bag != Dress && g.bag != Recycle).Sum(g => g.count);
        }

        /// <summary>Takes the items from the bag stacks; false (and nothing taken) if there are too few.</summary>
        static bool Take(Session s, uint itemId, int count)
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

        static void Remove(Session s, Good g)
        {
            s.role.goods.Remove(g);
            s.Send(new GS2U_DeleteGoods { m_type = g.bag, m_goodsUIDs = new List<ulong> { g.uid } });
        }

        /// <summary>Adds items (to a stack of the same id, else a new one) or one equipment per count.</summary>
        static void Give(Session s, uint itemId, int count)
        {
            if (Cfgequipment.GetFromDict((int)itemId) != null)
            {
                for (int i = 0; i < count; i++)
                {
                    Good equip = NewGood(s.server.world, s.role, itemId, 1);
                    s.Send(new GS2U_AddEquipItemToBag { m_type = equip.bag, m_code = 0, m_items = new List<EquipItemInfo> { EquipInfoOf(equip) } });
                }
                return;
            }
            Good good = s.role.goods.Find(g => g.itemId == itemId && g.bag == BagOf(itemId));
            if (good != null) good.count += (ushort)count;
            else good = NewGood(s.server.world, s.role, itemId, (ushort)count);
            s.Send(new GS2U_AddNormalItemToBag { m_type = good.bag, m_code = 0, m_addNum = (uint)count, m_items = new List<NormalItemInfo> { ItemInfoOf(good) } });
        }

        #endregion

        #region Job 13: skills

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

        #region Job 15: the bag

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
                Cfgitem item = Cfgitem.GetFromDict((int)good.itemId);
                Cfgequipment equip = Cfgequipment.GetFromDict((int)good.itemId);
                int price = item != null ? item.price * good.count : 0;
                Remove(s, good);
                if (price > 0 || equip != null) SetMoney(s, BindGold, Money(s.role, BindGold) + (uint)Math.Max(price, 1));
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
