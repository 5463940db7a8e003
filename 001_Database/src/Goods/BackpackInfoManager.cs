/*
 * Keeps the client-side copy of the player's containers (general bag, equipment bag, worn slots,
 * recycle list and others) and updates it from the server messages bound in Initialize. Each
 * container is a BackpackInfo with two views of the same goods: a slot-to-goods map and a
 * uid-to-goods map. GoodsDicAdd, GoodsDicUpdate and GoodsDicDelete keep the two maps in step, and
 * the Real* helpers wrap them with UI signals. GS2U_InitSlot must arrive first, because it creates
 * the BackpackInfo objects that every other handler looks up. Alongside the contents it tracks
 * new-item marks, item cooldowns by group, worn-equipment force per slot, the quick-use list and a
 * near-full flag, and it checks and sends item-use requests.
 */
namespace Goods
{
    using Database;
    using Locale;
    using Network;
    using Network.Messages;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Common;
    using MountAndPet;
    using UnityEngine;

    public class BackpackInfoManager : Singleton<BackpackInfoManager>
    {
        /// <summary>
        /// The key is the container type cast to byte. Only the GS2U_InitSlot handler fills this
        /// map, so until that message arrives every container lookup returns null.
        /// </summary>
        private Dictionary<int, BackpackInfo> m_backpackDic = new Dictionary<int, BackpackInfo>();
        /// <summary>
        /// Time.time of the last use request that was actually sent; SendPlayerUseItem ignores
        /// calls that come within its cd argument of this value.
        /// </summary>
        private static float useTime = 0f;
        /// <summary>
        /// Indexed by item cooldown group. Each entry holds the wall-clock millisecond at which
        /// that group's cooldown ends, so a group id must be below the array length of 14.
        /// </summary>
        public static long[] itemCd = new long[14];
        /// <summary>
        /// Force value of each worn piece, indexed by worn slot, which equals the equipment config
        /// Type. It is set when a piece is worn or updated in the worn container and zeroed when
        /// the piece is deleted from it.
        /// </summary>
        public static int[] equipForce = new int[8];
        /// <summary>
        /// Items flagged for quick use, sorted by item id whenever new ones arrive; the first entry
        /// is the one passed to updateItemQuickUse.
        /// </summary>
        public List<ItemQuickUseInfo> itemQuickUseList = new List<ItemQuickUseInfo>();
        private const float waitTime = 0.5f;
        private NetMessageReg m_msgReg;
        /// <summary>
        /// True while BackPackIsfull last reported at least one main bag with five or fewer free
        /// slots; BackPackFullSet changes it only when that state flips.
        /// </summary>
        private bool isFull = false;
        public const float sortWaitTime = 5f;
        /// <summary>
        /// Time per container type, indexed by the type's value. It is read and written only
        /// through GetBagSortTime and SetBagSortTime and reset in UninitializeData.
        /// </summary>
        private static float[] sortBackpackTime = new float[13];
        /// <summary>
        /// Called with the head of itemQuickUseList when the list changes, or with null once the
        /// list is empty.
        /// </summary>
        public UpdateItemQuickUse updateItemQuickUse;
        /// <summary>
        /// 有新物品页签显示
        /// </summary>
        public bool bagNew = false;
        public static bool bagStyle = false;

        /// <summary>
        /// Cached result of the use-item choice made by GetUseItem; the curItemId setter clears it.
        /// </summary>
        private GoodsInfoBase curItem;
       

        /// <summary>
        /// Consistency check over container types 0 to 12. It counts the non-null slot entries
        /// within the opened range and logs an error when that count differs from the number of
        /// uids, which means the two maps have drifted apart.
        /// </summary>
        public void TestForCheck()
        {
            for (int i = 0; i < 13; i++)
            {
                var pack = GetBackpackInfoByType((ContainerType)i);
                if (pack != null)
                {
                    int m_indexCount = 0;
                    // Only slots below m_openedCount are counted, so goods sitting in a slot
                    // outside that range also show up as a mismatch.
                    for (int slot = 0; slot < pack.m_openedCount; slot++)
                    {
                        if (pack.m_goodsOfIndex[(byte)slot] != null)
                        {
                            m_indexCount++;
                        }
                    }

                    if (m_indexCount != pack.m_goodsOfUid.Count)
                    {
                        ULogFile.sharedInstance.LogError(((ContainerType)i).ToString()+"---数量不一致！---uid数量为： "+pack.m_goodsOfUid.Count+"            index数量为：： "+m_indexCount);
                    }
                }
            }
        }

        // GET ==============================================================================
        /// <summary>
        /// 获取某容器包内剩余格子数量。当type不存在时返回int.MaxValue
        /// </summary>
        public int GetBackpackLaveNumByType(ContainerType type)
        {
            var pack = GetBackpackInfoByType(type);
            if (pack != null)
            {
                // Free slots are opened slots minus stored goods; for example, 40 opened slots
                // holding 37 goods leave 3.
                return pack.m_openedCount - pack.m_goodsOfUid.Count;
            }

            // An unknown container reports no limit, so the threshold checks in GoodsLaveNumber
            // and BackPackIsfull never treat it as full.
            return Int32.MaxValue;
        }

        /// <summary>
        /// 获取某容器包
        /// </summary>
        public BackpackInfo GetBackpackInfoByType(ContainerType type)
        {
            BackpackInfo info = null;
            if (m_backpackDic != null)
            {
                // The enum is cast to byte to match the keys stored by the GS2U_InitSlot handler.
                m_backpackDic.TryGetValue((byte)type, out info);
            }

            return info;
        }

        /// <summary>
        /// 按Uid获取指定背包中的物品数据
        /// </summary>
        public GoodsInfoBase GetGoodsByUID(ContainerType type, ulong uid)
        {
            GoodsInfoBase info = null;
            var bp = GetBackpackInfoByType(type);
            if (bp != null && bp.m_goodsOfUid != null)
            {
                bp.m_goodsOfUid.TryGetValue(uid, out info);
            }

            return info;
        }

        /// <summary>
        /// 按id遍历所有背包获取物品数据
        /// </summary>
        public GoodsInfoBase GetGoodsByUID(ulong uid)
        {
            // Containers are scanned in ascending enum order, and the first one holding the uid
            // wins.
            for (int i = 0, max = (int)ContainerType.Item_Location_Count; i < max; ++i)
            {
                var goodsInfo = GetGoodsByUID((ContainerType) i, uid);
                if (goodsInfo != null)
                {
                    return goodsInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// 按Uid获取所在背包type
        /// </summary>
        public ContainerType GetContainerByUID(ulong uid)
        {
            for (int i = 0, max = (int) ContainerType.Item_Location_Count; i < max; ++i)
            {
                if (GetGoodsByUID((ContainerType) i, uid) != null)
                {
                    return (ContainerType) i;
                }
            }

            // UnDefine means none of the containers holds the uid.
            return ContainerType.UnDefine;
        }

        /// <summary>
        /// 按index获取物品
        /// </summary>
        public GoodsInfoBase GetGoodsByIndex(ContainerType aType, byte index)
        {
            GoodsInfoBase info = null;
            var bp = GetBackpackInfoByType(aType);
            if (bp != null && bp.m_goodsOfIndex != null)
            {
                bp.m_goodsOfIndex.TryGetValue(index, out info);
            }

            return info;
        }

        /// <summary>
        /// 按id获取物品
        /// </summary>
        public GoodsInfoBase GetGoodsByID(ContainerType type, uint id)
        {
            var bp = GetBackpackInfoByType(type);
            if (bp != null && bp.m_goodsOfUid != null)
            {
                // Dictionary enumeration order is unspecified, so when several stacks share the
                // id, any one of them may be returned.
                foreach (var info in bp.m_goodsOfUid.Values)
                {
                    if (info != null && info.m_id == id)
                    {
                        return info;
                    }
                }
            }

            return null;
        }

        // Get + 穿着检查 =======================================================================
        /// <summary>
        /// 根据装备类型获取穿着位的装备ID
        /// </summary>
        public int GetEquipIDByType(EquipmentDefine.EquipmentType index)
        {
            // Worn equipment sits in the slot whose number equals its equipment type, so the type
            // is used directly as the slot index; an empty slot gives 0.
            var info = GetGoodsByIndex(ContainerType.Item_Location_Dress, (byte) index);
            if (info != null)
            {
                return (int) info.m_id;
            }

            return 0;
        }

        /// <summary>
        /// 根据装备类型获取穿着位的装备
        /// </summary>
        public GoodsInfoBase GetEquipInfoByType(EquipmentDefine.EquipmentType index)
        {
            return GetGoodsByIndex(ContainerType.Item_Location_Dress, (byte) index);
        }
        
        /// <summary>
        /// Returns unlocked pieces from the equipment bag whose quality is at least the given
        /// value; worn equipment is not included.
        /// </summary>
        public List<EquipInfo> GetEquipList(int quality)
        {
            List<EquipInfo> infos = new List<EquipInfo>();

            var bag = GetBackpackInfoByType(ContainerType.Item_Location_Equip_Bag);
            if (bag != null && bag.m_goodsOfUid != null)
            {
                foreach (var info in bag.m_goodsOfUid.Values)
                {
                    var equipInfo = info as EquipInfo;
                    if (equipInfo != null && equipInfo.m_quality >= quality && !equipInfo.isLock)
                    {
                        infos.Add(equipInfo);
                    }
                }
            }

            return infos;
        }

        /// <summary>
        /// Worn equipment comes first in the result, followed by the equipment bag; pass false to
        /// list only the bag.
        /// </summary>
        public List<EquipInfo> GetEquipList(bool isContainDress = true)
        {
            List<EquipInfo> infos = new List<EquipInfo>();

            if (isContainDress)
            {
                var dress = GetBackpackInfoByType(ContainerType.Item_Location_Dress);
                if (dress != null && dress.m_goodsOfUid != null)
                {
                    foreach (var info in dress.m_goodsOfUid.Values)
                    {
                        var equipInfo = info as EquipInfo;
                        if (equipInfo != null)
                        {
                            infos.Add(equipInfo);
                        }
                    }
                }
                
            }

            var bag = GetBackpackInfoByType(ContainerType.Item_Location_Equip_Bag);
            if (bag != null && bag.m_goodsOfUid != null)
            {
                foreach (var info in bag.m_goodsOfUid.Values)
                {
                    var equipInfo = info as EquipInfo;
                    if (equipInfo != null)
                    {
                        infos.Add(equipInfo);
                    }
                }
            }
            return infos;
        }

        /// <summary>
        /// Unlocked pieces in the equipment bag with the given config id, one entry per piece.
        /// </summary>
        public List<EquipInfo> GetEquipListById(int id)
        {
            List<EquipInfo> infos = new List<EquipInfo>();
            var bag = GetBackpackInfoByType(ContainerType.Item_Location_Equip_Bag);
            if (bag != null && bag.m_goodsOfUid != null)
            {
                foreach (var info in bag.m_goodsOfUid.Values)
                {
                    var equipInfo = info as EquipInfo;
                    if (equipInfo != null && equipInfo.m_id == id && !equipInfo.isLock)
                    {
                        infos.Add(equipInfo);
                    }
                }
            }

            return infos;
        }

        /// <summary>
        /// Returns only the ItemInfo entries of the general bag; anything of another type is
        /// skipped.
        /// </summary>
        public List<ItemInfo> GetItemList()
        {
            List<ItemInfo> infos = new List<ItemInfo>();

            var bag = GetBackpackInfoByType(ContainerType.Item_Location_Bag);
            if (bag != null && bag.m_goodsOfUid != null)
            {
                foreach (var info in bag.m_goodsOfUid.Values)
                {
                    ItemInfo itemInfo = info as ItemInfo;
                    if (itemInfo != null)
                    {
                        infos.Add(itemInfo);
                    }
                }
            }

            return infos;
        }

        /// <summary>
        /// Filters the general bag by item config. useType must equal type and the config level
        /// must not exceed level; subType 0 accepts any useParam1, and any other subType must equal
        /// it.
        /// </summary>
        public List<ItemInfo> GetItemList(int type, int subType, int level)
        {
            List<ItemInfo> infos = new List<ItemInfo>();
            var bag = GetBackpackInfoByType(ContainerType.Item_Location_Bag);
            if (bag != null && bag.m_goodsOfUid != null)
            {
                foreach (var info in bag.m_goodsOfUid.Values)
                {
                    ItemInfo itemInfo = info as ItemInfo;
                    if (itemInfo != null)
                    {
                        var cfgItem = Cfgitem.GetFromDict((int) itemInfo.m_id);
                        if (cfgItem != null && cfgItem.useType == type && cfgItem.level <= level)
                        {
                            if (subType == 0 || cfgItem.useParam1 == subType)
                            {
                                infos.Add(itemInfo);
                            }
                        }
                    }
                }
            }
            
            return infos;
        }

        /// <summary>
        /// Copies the container's non-null goods into a new list; an unknown container gives an
        /// empty list.
        /// </summary>
        public List<GoodsInfoBase> GetBaseInfo(ContainerType type)
        {
            List<GoodsInfoBase> baseInfoList = new List<GoodsInfoBase>();

            var bag = GetBackpackInfoByType(type);
            if (bag != null && bag.m_goodsOfUid != null)
            {
                foreach (var info in bag.m_goodsOfUid.Values)
                {
                    if (info != null)
                    {
                        baseInfoList.Add(info);
                    }
                }
            }

            return baseInfoList;
        }

        /// <summary>
        /// Adds up stack counts rather than entries, so two stacks of 10 and 5 give 15.
        /// </summary>
        public uint GetContainerTypeItemNum(ContainerType type)
        {
            uint sum = 0;
            foreach (var info in GetBaseInfo(type))
            {
                sum += info.m_count;
            }

            return sum;
        }

        /// <summary>
        /// 获取物品背包数量，根据需求包括绑定
        /// </summary>
        public int GetItemCountInBag(int id)
        {
            Cfgitem _itemInfo = Cfgitem.GetFromDict(id);
            if (_itemInfo == null)
                return 0;

            // The container is chosen from the config itemType. Types 28 and 57 go to the pet bag,
            // and 41 goes to furniture because that branch is tested before the range. Types 37,
            // 39, 40 and 31 go to the material bag, while 38 and every other type go to the
            // general bag.
            if (_itemInfo.itemType == 28 || _itemInfo.itemType == 57)
            {
                return GetItemCountInBag(id, ContainerType.Item_Location_Pet_Bag);
            }
            else if (_itemInfo.itemType == 41)
            {
                return GetItemCountInBag(id, ContainerType.Item_Location_Furniture);
            }
            else if ((_itemInfo.itemType >= 37 && _itemInfo.itemType <= 41 && _itemInfo.itemType != 38) || _itemInfo.itemType == 31)
            {
                return GetItemCountInBag(id, ContainerType.Item_Location_Material_Bag);
            }
            else
            {
                return GetItemCountInBag(id, ContainerType.Item_Location_Bag);
            }
        }
        /// <summary>
        /// 获取装备数量，根据需求包括绑定
        /// </summary>
        public int GetEquipCountInBag(int id)
        {
            // Only ids present in the equipment config are counted, and only in the equipment bag.
            var equip = Cfgequipment.Get(id);
            if (equip != null)
            {
                return GetEquipCountInBag(id, ContainerType.Item_Location_Equip_Bag);
            }

            return 0;
        }

        /// <summary>
        /// 获取物品数量，根据需求包括绑定
        /// </summary>
        public int GetItemCountInBag(int id, ContainerType type, int bindType = -1)
        {
            // The total is kept as a uint across all stacks and cast to int at the end.
            uint count = 0;
            var bag = GetBackpackInfoByType(type);
            if (bag != null && bag.m_goodsOfUid != null)
            {
                foreach (var info in bag.m_goodsOfUid.Values)
                {
                    // bindType -1 sums every stack of the id, 0 sums only stacks whose isBind is
                    // false, and 1 sums only stacks whose isBind is true; any other value sums
                    // nothing.
                    ItemInfo item = info as ItemInfo;
                    if (item != null && item.m_id == id)
                    {
                        //0-取出绑定装备数量，1-取出非绑定装备数量,-1时以上都取
                        if (bindType == -1)
                        {
                            count += item.m_count;
                        }
                        else if (bindType == 0 && !item.isBind)
                        {
                            count += item.m_count;
                        }
                        else if (bindType == 1 && item.isBind)
                        {
                            count += item.m_count;
                        }
                    }
                }
            }

            return (int)count;
        }

        /// <summary>
        /// 获取装备数量，根据需求包括绑定
        /// </summary>
        public int GetEquipCountInBag(int id, ContainerType type, int bindType = -1)
        {
            uint count = 0;
            var bag = GetBackpackInfoByType(type);
            if (bag != null && bag.m_goodsOfUid != null)
            {
                foreach (var info in bag.m_goodsOfUid.Values)
                {
                    // Uses the same bind filter as the item overload, applied to EquipInfo
                    // entries; each piece adds its m_count.
                    EquipInfo item = info as EquipInfo;
                    if (item != null && item.m_id == id)
                    {
                        //0-取出绑定装备数量，1-取出非绑定装备数量,-1时以上都取
                        if (bindType == -1)
                        {
                            count += item.m_count;
                        }
                        else if (bindType == 0 && !item.isBind)
                        {
                            count += item.m_count;
                        }
                        else if (bindType == 1 && item.isBind)
                        {
                            count += item.m_count;
                        }
                    }
                }
            }

            return (int)count;
        }

        /// <summary>
        /// With type 1, itemId is treated as a WealthType and the value is read from the player's
        /// persistent properties; any other type counts the item through GetItemCountInBag(int).
        /// With needGetSame, BindGold also adds Gold and BindDiamond also adds Diamond, so 100
        /// bound gold plus 50 gold gives 150.
        /// </summary>
        public static int GetItemNum(int type, int itemId, bool needGetSame = false)
        {
            int ownnum = 0;
            if (type == 1)
            {
                var props = PelnoTra.LPersistentData.props;
                // If the properties are not loaded yet, the result stays 0.
                if (props != null)
                {
                    if (needGetSame)
                    {
                        switch ((WealthType) itemId)
                        {
                            case WealthType.BindGold:
                                ownnum +=
                                    props.GetBaseProp<int>(RoleDefine.GetRoleBaseAtrByWealthy(WealthType.BindGold));
                                ownnum +=
                                    props.GetBaseProp<int>(RoleDefine.GetRoleBaseAtrByWealthy(WealthType.Gold));
                                break;
                            case WealthType.BindDiamond:
                                ownnum +=
                                    props.GetBaseProp<int>(RoleDefine.GetRoleBaseAtrByWealthy(
                                        WealthType.BindDiamond));
                                ownnum +=
                                    props.GetBaseProp<int>(RoleDefine.GetRoleBaseAtrByWealthy(WealthType.Diamond));
                                break;
                            default:
                                ownnum +=
                                    props.GetBaseProp<int>(
                                        RoleDefine.GetRoleBaseAtrByWealthy((WealthType) itemId));
                                break;
                        }

                    }
                    else
                    {
                        ownnum =
                            props.GetBaseProp<int>(
                                RoleDefine.GetRoleBaseAtrByWealthy((WealthType) itemId));
                    }
                }
            }
            else
            {
                ownnum = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(itemId);
            }
            return ownnum;
        }

        /// <summary>
        /// Counts worn pieces whose equipment config TierBonusID equals id, so the argument is a
        /// bonus id rather than an equipment id.
        /// </summary>
        public int GetEquipCount(int id)
        {
            int count = 0;
            var bag = GetBackpackInfoByType(ContainerType.Item_Location_Dress);
            if (bag != null && bag.m_goodsOfUid != null)
            {
                foreach (var info in bag.m_goodsOfUid.Values)
                {
                    if (info != null)
                    {
                        var cfg = Cfgequipment.GetFromDict((int) info.m_id);
                        if (cfg != null && cfg.TierBonusID == id)
                        {
                            count++;
                        }
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Hands every equipment-bag piece, together with the given level, to the equipment guide
        /// panel.
        /// </summary>
        public void CheckCanDressEquip(int lv)
        {
            var bag = GetBackpackInfoByType(ContainerType.Item_Location_Equip_Bag);
            if (bag != null && bag.m_goodsOfUid != null)
            {
                foreach (var info in bag.m_goodsOfUid.Values)
                {
                    var ei = info as EquipInfo;

                    if (ei != null)
                    {
                        Guide.EquipmentGuidePanel.AddEquipInfo(ei, lv);
                    }
                }
            }
        }

        /// <summary>
        /// Looks the uid up across all containers and overwrites the value at position index of
        /// that piece's info list.
        /// </summary>
        public void SetEquipPropInfo(UInt64 uid, float value, int index)
        {
            var equip = GetGoodsByUID(uid) as EquipInfo;

            equip.info[index].m_propValue = value;
        }

        // Goods管理 =========================================================================
        /// <summary>
        /// 物品字典添加
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private byte? GoodsDicAdd(ContainerType type, GoodsInfoBase item)
        {
            // Inserts a new entry into both maps and returns the slot used, or null when the
            // container is missing, the item is null, or no slot fits.
            var backpackInfo = GetBackpackInfoByType(type);
            if (backpackInfo == null || item == null)
            {
                return null;
            }

            // Worn equipment has a fixed slot equal to its config Type and is rejected when that
            // slot is not opened. Any previous occupant of the slot is overwritten in the slot
            // map, which is why DressEquip handles swaps itself.
            if (type == ContainerType.Item_Location_Dress)
            {
                Cfgequipment equipData = Cfgequipment.GetFromDict((int) item.m_id);
                if(equipData == null || equipData.Type >= backpackInfo.m_openedCount)
                {
                    return null;
                }

                item.m_index = (byte)equipData.Type;
                backpackInfo.m_goodsOfIndex[item.m_index] = item;
                backpackInfo.m_goodsOfUid[item.m_uid] = item;

                BackPackFullSet(true);

                // Records the force under the same slot index the worn container uses.
                equipForce[item.m_index] = (item as EquipInfo).equipForce;

                return item.m_index;
            }
            else
            {
                // Other containers take the lowest empty slot: with slots 0 and 1 filled and 2
                // empty, the item goes to 2. TryGetValue also treats slots that have no key, such
                // as ones opened by OpenNewBagSlot, as empty.
                for (byte i = 0, length = backpackInfo.m_openedCount; i < length; i++)
                {
                    GoodsInfoBase temp = null;
                    backpackInfo.m_goodsOfIndex.TryGetValue(i, out temp);
                    if (temp == null)
                    {
                        item.m_index = i;
                        backpackInfo.m_goodsOfIndex[i] = item;
                        backpackInfo.m_goodsOfUid[item.m_uid] = item;

                        // Each successful add re-checks the near-full flag.
                        BackPackFullSet(true);

                        return i;
                    }
                }
            }

            // Every opened slot is taken, so nothing is stored.
            return null;
        }

        /// <summary>
        /// 物品字典刷新
        /// </summary>
        private byte? GoodsDicUpdate(ContainerType type, GoodsInfoBase item, bool isAdd)
        {
            // Replaces an existing entry by uid or, when isAdd is true, adds it as new; returns
            // the slot touched, or null.
            var backpackInfo = GetBackpackInfoByType(type);
            if (backpackInfo == null || item == null)
            {
                return null;
            }

            GoodsInfoBase oldGood = null;
            backpackInfo.m_goodsOfUid.TryGetValue(item.m_uid, out oldGood);
            if (oldGood != null)
            {
                if (type == ContainerType.Item_Location_Dress)
                {
                    equipForce[oldGood.m_index] = (item as EquipInfo).equipForce;
                }

                // The new object takes over the old object's slot, so a refreshed stack keeps its
                // position; the old object is then in neither map.
                item.m_index = oldGood.m_index;
                backpackInfo.m_goodsOfIndex[item.m_index] = item;
                backpackInfo.m_goodsOfUid[item.m_uid] = item;

                return oldGood.m_index;
            }
            else
            {
                // With isAdd false, an unknown uid is ignored and null is returned.
                if (isAdd)
                {
                    return GoodsDicAdd(type, item);
                }
            }

            return null;
        }

        /// <summary>
        /// 物品字典删除
        /// </summary>
        private byte? GoodsDicDelete(BackpackInfo backpack, UInt64 uid)
        {
            // Removes an entry by uid and returns the slot it held, or null if the container or
            // uid is unknown.
            if (backpack == null)
            {
                return null;
            }

            GoodsInfoBase good = null;
            backpack.m_goodsOfUid.TryGetValue(uid, out good);
            if (good != null)
            {
                // The slot is set to null rather than removed, so its key stays and later slot
                // lookups see an empty slot.
                backpack.m_goodsOfIndex[good.m_index] = null;
                backpack.m_goodsOfUid.Remove(uid);
                BackPackFullSet(false);

                return good.m_index;
            }

            return null;
        }

        // net Message ====================================================
        private void OnNetMessage(GS2U_InitSlot msg)
        {
            if (msg == null)
            {
                return;
            }
            // Rebuilds every container from scratch and drops any goods already held; the item and
            // equip init messages refill them afterwards.
            m_backpackDic.Clear();

            // Containers below Item_Location_Bag get no entry, so lookups for them return null.
            // Each container reads the slot entry at its own value minus one: m_max becomes the
            // total and m_used becomes the opened count.
            for (byte type = (byte)ContainerType.Item_Location_Bag; type < (byte)ContainerType.Item_Location_Count; type++)
            {
                BackpackInfo info = new BackpackInfo();
                info.m_allCount = msg.m_slots[type - 1].m_max;
                info.m_openedCount = msg.m_slots[type - 1].m_used;

                // Pre-creates a null entry for each opened slot, so indexer reads within the
                // opened range find a key.
                for (byte i = 0; i < info.m_openedCount; i++)
                {
                    info.m_goodsOfIndex[i] = null;
                }
                m_backpackDic.Add(type, info);
            }
        }

        private void OnNetMessage(GS2U_InitItem msg)
        {
            if (msg != null)
            {
                // true means a full reload: the container is emptied, the list is sorted and
                // re-added, and a single update-all signal is sent.
                RealAdd(msg.m_type, msg.m_items,true);

                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Wing,
                    RedPointType.EquipRefining, RedPointType.EquipUpStar,
                    RedPointType.EquipInlay, RedPointType.EquipSmelt, 
                    RedPointType.EquipRecast);
            }
        }

        private void OnNetMessage(GS2U_InitEquip msg)
        {
            if (msg != null)
            {
                RealAdd(msg.m_type, msg.m_items,true);

            }
        }

        private void OnNetMessage(GS2U_InitRecycle msg)
        {
            if (msg != null)
            {
                byte recycleType = (byte) ContainerType.Item_Location_Recycle;
                var backpackInfo = GetBackpackInfoByType(ContainerType.Item_Location_Recycle);
                if (backpackInfo != null)
                {
                    // Slots are filled from the last one down to 0 because each recycle add pushes
                    // existing entries up one slot and takes slot 0. If the server has A, B and C
                    // in three slots, C is added first, then B pushes C to 1, then A pushes both,
                    // ending as A, B, C.
                    for (int i = backpackInfo.m_openedCount - 1; i >= 0; i--)
                    {
                        InitAddRecycle(recycleType, i, msg);
                    }
                }
            }

        }

        /// <summary>
        /// Adds the goods the message lists for one recycle slot. A normal item is preferred over
        /// equipment in the same slot, and a slot with neither is left empty.
        /// </summary>
        private void InitAddRecycle(byte type, int index, GS2U_InitRecycle msg)
        {
            //所有目前回收列表中只有可能装备和零碎道具才能被回收，其他类型不存在需要回收显示
            if (msg.m_items != null)
            {
                for (int i = 0; i < msg.m_items.Count; i++)
                {
                    if (msg.m_items[i].m_slot == index)
                    {
                        ItemInfo item = new ItemInfo(msg.m_items[i].m_item);
                        RealAdd(type, item);
                        return;
                    }
                }
            }

            if (msg.m_equips != null)
            {
                for (int i = 0; i < msg.m_equips.Count; i++)
                {
                    if (msg.m_equips[i].m_slot == index)
                    {
                        EquipInfo item = new EquipInfo(msg.m_equips[i].m_equip);
                        RealAdd(type, item);
                        return;
                    }
                }
            }
        }

        private void OnNetMessage(GS2U_AddNormalItemToBag msg)
        {
            if (msg != null)
            {
                // New-item marks and the quick-use list are updated before the data itself is
                // stored.
                AddAndBroadcast(msg);

                // Uses update-with-add: a uid already present has its stack replaced in place, and
                // an unknown uid takes the first free slot.
                RealUpdate(msg.m_type, msg.m_items, true);//和刷新更新协议是一个

                // A non-zero code delays the gain prompt and the free-slot warning by 2 seconds
                // and plays a drop effect; with 0 they run at once. The data is already stored in
                // both cases.
                if (msg.m_code != 0)
                {
                    Root.PostCall(() =>
                    {
                        ControlPrompt(msg);
                        GoodsLaveNumber(msg.m_type);
                    }, 2.0f);

                    Singleton<ItemDropEffect>.Instance.MarkCharacterItemDrop(msg.m_code, msg.m_items, (int) msg.m_addNum);
                }
                else
                {
                    ControlPrompt(msg);
                    GoodsLaveNumber((byte) msg.m_type);
                }

                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.EquipRefining,
                    RedPointType.EquipUpStar,
                    RedPointType.EquipInlay, RedPointType.EquipSmelt, RedPointType.EquipRecast,
                    RedPointType.WeaponImprove, RedPointType.PetRebron, RedPointType.PetWeaponUp,RedPointType.Wing,
                    RedPointType.MarriageRingUpgrade);
                
                Singleton<MAndPManager>.Instance.CheckIsPetPiece(msg.m_items);
            }
        }

        private void OnNetMessage(GS2U_AddEquipItemToBag msg)
        {
            if (msg != null)
            {
                // With code 0 the equipment is stored at once. Otherwise the prompt, the storing
                // and the free-slot warning all run 2 seconds later, so during that time the
                // equipment is in no container.
                if (msg.m_code == 0)
                {
                    // ControlPrompt runs before RealAdd so the uid is already on the new list, and
                    // GoodsLaveNumber runs after so the free count includes the new pieces.
                    ControlPrompt(msg);
                    RealAdd(msg.m_type, msg.m_items);//不显示新投放物品的飘字信息
                    GoodsLaveNumber(msg.m_type);
                }
                else
                {
                    //成就和奖励等在信件中显示的飘字信息不及时显示，需要等待数据发送
                    Root.PostCall(() =>
                    {
                        ControlPrompt(msg);
                        RealAdd(msg.m_type, msg.m_items);//不显示新投放物品的飘字信息
                        GoodsLaveNumber(msg.m_type);
                    }, 2.0f);
                    Singleton<ItemDropEffect>.Instance.MarkCharacterEquipItemDrop(msg.m_code, msg.m_items);
                }
            }
        }

        private void OnNetMessage(GS2U_DeleteGoods msg)
        {
            if (msg != null)
            {
                // Deleting also clears each uid's new mark.
                RealDelete(msg.m_type, msg.m_goodsUIDs);

                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.WeaponImprove, RedPointType.PetRebron, RedPointType.PetWeaponUp);
            }
        }

        private void OnNetMessage(MoveGoods msg)
        {
            if (msg == null)
            {
                return;
            }

            // A move into the worn container is handled by DressEquip as a wear or swap.
            if (msg.m_target == (byte)ContainerType.Item_Location_Dress)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.goods_equip));

                DressEquip(msg);
                return;
            }

            // The goods must be read before RealDelete removes it from the source maps; it is then
            // re-added to the target, where it takes the first free slot.
            var info = GetGoodsByUID((ContainerType)msg.m_source, msg.m_itemUID);
            List<UInt64> uidList = new List<ulong>();
            uidList.Add(msg.m_itemUID);
            RealDelete(msg.m_source, uidList);

            if (info != null)
            {
                RealAdd(msg.m_target, info);
                GoodsLaveNumber(msg.m_target);                                  //物品装备大类背包剩余数量
            }

        }

        private void OnNetMessage(GS2U_UpdateNormalItem msg)
        {
            if (msg != null)
            {
                // Uses update-with-add, so an unknown uid is added as new.
                RealUpdate(msg.m_type, msg.m_items);

                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.WeaponImprove, RedPointType.PetRebron,
                    RedPointType.PetWeaponUp);
            }
        }

        private void OnNetMessage(GS2U_UpdateEquipItem msg)
        {
            if (msg != null)
            {
                // With isAdd false, only equipment already held is refreshed and unknown uids are
                // ignored.
                RealUpdate(msg.m_type, msg.m_items, false);

                // Improve and Recast both play a UI effect at the origin on the top UI layer plus
                // the improve sound; Enchant and any other value play nothing.
                switch ((EquipUpdateOperate)msg.m_operate)
                {
                    case EquipUpdateOperate.Improve://强化
                        Singleton<PelroTo.VFXManager>.Instance.PlayAt("ui/g_10", new UnityEngine.Vector3(0, 0, 0),
                            PelroTo.LayerUtils.UITop);
                        EventSound.play(EventSound.TEvent.EquipImprove);
                        break;
                    case EquipUpdateOperate.Recast://锻造
                        Singleton<PelroTo.VFXManager>.Instance.PlayAt("ui/g_21", new UnityEngine.Vector3(0, 0, 0),
                            PelroTo.LayerUtils.UITop);
                        EventSound.play(EventSound.TEvent.EquipImprove);
                        break;
                    case EquipUpdateOperate.Enchant://装备附魔
                        break;
                }
                
            }
        }

        private void OnNetMessage(OpenNewBagSlot msg)
        {
            // The signal is sent before m_openedCount grows. The new slots get no key in the slot
            // map, but GoodsDicAdd still treats them as empty through TryGetValue.
            var backpackInfo = GetBackpackInfoByType((ContainerType)msg.m_bagType);
            Game.Sig.goods.emit_AddBagSlot(msg.m_bagType, msg.m_openNum);
            backpackInfo.m_openedCount += msg.m_openNum;

            // Gaining slots can clear the near-full flag.
            BackPackFullSet(false);
        }

        private void OnNetMessage(GS2U_EquipEnhancedProp msg)
        {
            // Looks for the equipment in the equipment bag first, then in the worn container. Each
            // hit has its price and enhanced property list replaced, and that slot is signalled.
            for (int i = 0; i < 2; i++)
            {
                ContainerType type = ContainerType.Item_Location_Count;
                switch (i)
                {
                    case 0:
                        type = ContainerType.Item_Location_Equip_Bag;
                        break;
                    case 1:
                        type = ContainerType.Item_Location_Dress;
                        break;
                }
                var equip = GetGoodsByUID(type, msg.m_equipUID) as EquipInfo;
                if (equip != null && msg.m_enProps != null)
                {
                    equip.price = msg.m_price;
                    // The list is rebuilt from the message rather than merged with the old one.
                    equip.improInfo.Clear();
                    for (int j = 0; j < msg.m_enProps.Count; j++)
                    {
                        Info info = new Info();
                        info.m_propKey = msg.m_enProps[j].m_propKey;
                        info.m_propValue = msg.m_enProps[j].m_propValue;
                        equip.improInfo.Add(info);
                    }

                    Game.Sig.goods.emit_GoodsUpdateOne((byte)type, equip.m_index);
                }
            }
        }

        private void OnNetMessage(GS2U_SingleUseItem msg)
        {
            if (msg != null)
            {
                Cfgitem cfgitem = Cfgitem.GetFromDict(msg.m_itemID);
                if(cfgitem!= null)
                {
                    // The used item id is dropped from the quick-use list.
                    Singleton<BackpackInfoManager>.Instance.SetItemQuickUseList(cfgitem.id);
                }
                if (cfgitem != null && cfgitem.cdGroup > 0)
                {
                    CfgitemCDandCount cdAndCount = CfgitemCDandCount.Get(cfgitem.cdGroup);
                    if (cdAndCount != null)
                    {
                        // The config value is in seconds, so 1.5 is stored as 1500 ms.
                        uint cdTime = (uint)(cdAndCount.value * 1000);
                        SetItemUseTime((ushort)cfgitem.cdGroup, cdTime);
                        Game.Sig.goods.emit_ItemCD(1, (ushort)cfgitem.cdGroup);
                    }

                    // For useType 3, a prompt shows the remaining use count once it is 5 or less.
                    if (cfgitem.useType == 3)
                    {
                        uint remainNum = ItemCheck.GetUseNum();
                        if (remainNum <= 5)
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                                string.Format(
                                    TextManager.GetText_S(TextDef.prompt_drugLave),
                                    remainNum));
                        }
                    }

                }
            }
        }

        private void OnNetMessage(GS2U_UseItem msg)
        {
            if (msg != null && msg.m_vctUseItem != null)
            {
                for (int i = 0; i < msg.m_vctUseItem.Count; i++)
                {
                    // Remaining cooldowns sent by the server overwrite the local end time of each
                    // group.
                    SetItemUseTime(msg.m_vctUseItem[i].m_itemGroupID, msg.m_vctUseItem[i].m_remainCDTime);
                }
              
            }
        }

        private void OnNetMessage(GS2U_LockGoods msg)
        {
            if (msg != null)
            {
                var itemInfo = GetGoodsByUID((ContainerType) msg.m_bagType, msg.m_goodsUID);
                if (itemInfo != null)
                {
                    // Only the stored entry's flag changes, and the tip is updated even when the
                    // goods is not found.
                    itemInfo.isLock = msg.m_isLocked;
                }

                Singleton<UICommon.BaseTips>.Instance.SetLockInfo(msg.m_goodsUID, msg.m_isLocked);
            }
        }

        private void OnNetMessage(GS2U_GetEssenceNum msg)
        {
            if (msg == null)
            {
                return;
            }
            if(msg.m_itemList == null)
            {
                return;
            }
            if(msg.m_itemList.Count <= 0)
            {
                return;
            }
            // The text starts with the essence amount, followed by each item with a non-zero count
            // as its config name, "x" and the count, joined by the comma in the code. For example,
            // essence 120 with items A×2, B×0 and C×1 gives the essence, then A x2, then C x1. If
            // every count is 0, the text is the essence amount alone.
            string text = "";
            int index = 0;

            for(int i = 0;i<msg.m_itemList.Count;i++)
            {
                if (msg.m_itemList[i].m_itemNum != 0)
                {
                    if (index == 0)
                    {
                        text = msg.m_purpleEssence + "，" + Cfgitem.Get((int) msg.m_itemList[i].m_itemID).name + "x" +
                               msg.m_itemList[i].m_itemNum;
                    }
                    else
                    {
                        text = text + "，" + Cfgitem.Get((int) msg.m_itemList[i].m_itemID).name + "x" +
                               msg.m_itemList[i].m_itemNum;
                    }

                    index = index + 1;
                }
            }
            if (index == 0)
            {
                text = msg.m_purpleEssence + "";
            }

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, String.Format(TextManager.GetText_S(TextDef.prompt_resolveMaterial),text));
        }

        private void OnNetMessage(GS2U_UseItemGainGoodsTips msg)
        {
            if (msg == null)
            {
                return;
            }
            if (msg.m_listTips != null && msg.m_listTips.Count > 0)
            {
                var cfgItem = Cfgitem.Get((int) msg.m_listTips[0].m_itemID);
                // When the first tip's item config has a useType other than 17, an open secret-box
                // panel refreshes its box count.
                if (cfgItem != null && cfgItem.useType != 17)
                {
                    var it = Common.UIManager.Instance.FindUISceneByType<SecretboxPanel>(false);
                    if (it != null) it.updateBoxNum();
                }
            }
           
            List<ShowItemInfo> showlist = new List<ShowItemInfo>();
            if (msg.m_listTips != null && msg.m_listTips.Count > 0)
            {
                for (int i = 0; i < msg.m_listTips.Count; i++)
                {
                    ShowItemInfo _temInfo= new ShowItemInfo();
                    _temInfo.id= msg.m_listTips[i].m_itemID;
                    _temInfo.num = msg.m_listTips[i].m_itemNum;
                    _temInfo.quality = msg.m_listTips[i].m_quality;
                    _temInfo.isBind = msg.m_listTips[i].m_isBind;
                    showlist.Add(_temInfo);
                    // For the special show, ids below 30000 are looked up in the item config and
                    // all others in the equipment config.
                    if ((int)msg.m_listTips[i].m_itemID < 30000)
                    {
                        SpicalShowPanel.Show(Cfgitem.GetFromDict((int)msg.m_listTips[i].m_itemID));
                    }
                    else
                    {
                        SpicalShowPanel.Show(Cfgequipment.GetFromDict((int)msg.m_listTips[i].m_itemID));
                    }
                }
            }

            if (msg.m_coinTips != null && msg.m_coinTips.Count > 0)
            {
                for (int i = 0; i < msg.m_coinTips.Count; i++)
                {
                    ShowItemInfo _temInfo = new ShowItemInfo();
                    // Currency gains are shown as the item id mapped from their wealth type.
                    _temInfo.id = (uint)ItemSet.GetWealthyItemId((WealthType)msg.m_coinTips[i].m_coinType);
                    _temInfo.num = msg.m_coinTips[i].m_value;
                    showlist.Add(_temInfo);
                }
            }
            // The collected list is opened through the callback handed to ItemShowOrdinary.
            SpicalShowPanel.ItemShowOrdinary(() =>
            {
                ItemShowPanel.OpenWithList(showlist);
            });
        }

        // other ====================================================================
        public void ClearAllNewList()
        {
            // Empties every container's new list without sending prompt signals or red-point
            // updates.
            var iter = this.m_backpackDic.GetEnumerator();
            while (iter.MoveNext())
            {
                List<ulong> newList = iter.Current.Value.newList;
                if (newList != null)
                {
                    newList.Clear();
                }
            }
        }

        /// <summary>
        /// Removes each uid from one container and signals the UI; a null list does nothing.
        /// </summary>
        private void RealDelete(byte type, List<ulong> uidList)
        {
            ContainerType aType = (ContainerType)type;
            if (uidList != null)
            {
                var backpackInfo = GetBackpackInfoByType(aType);
                byte? index = null;
                for (int i = 0; i < uidList.Count; i++)
                {
                    // The new mark is cleared before the entry goes, while the uid can still be
                    // looked up.
                    DelGoodsPrompt(aType, backpackInfo, uidList[i]);

                    index = GoodsDicDelete(backpackInfo, uidList[i]);
                    if (index != null)
                    {
                        if (aType == ContainerType.Item_Location_Dress)
                        {
                            // A removed worn piece no longer adds force for its slot.
                            equipForce[index.Value] = 0;
                        }
                        if (aType == ContainerType.Item_Location_Recycle)
                        {
                            // Recycle slots stay packed: after a delete, every later entry moves
                            // down one slot until the first empty slot, then the shift stops.
                            // The loop over uidList then goes on, so later uids in the same
                            // message are still processed once a recycle gap is closed.
                            for (byte count = index.Value; count < backpackInfo.m_openedCount; count++)
                            {
                                // Example: with A, B and C in slots 0 to 2 and A deleted, B moves
                                // to 0 and C to 1, and the loop stops at slot 2 because slot 3 is
                                // empty. Updates are signalled for slots 0, 1 and 2, and no delete
                                // signal is sent for recycle goods.
                                GoodsInfoBase addInfo = null;
                                backpackInfo.m_goodsOfIndex.TryGetValue((byte)(count + 1), out addInfo);
                                if (addInfo != null)
                                {
                                    addInfo.m_index = count;
                                    backpackInfo.m_goodsOfIndex[count] = addInfo;
                                    backpackInfo.m_goodsOfIndex[(byte)(count + 1)] = null;
                                    Game.Sig.goods.emit_GoodsUpdateOne(type, count);
                                }
                                else
                                {
                                    Game.Sig.goods.emit_GoodsUpdateOne(type, count);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A non-recycle delete signals the uid's removal and an update for the
                            // freed slot.
                            Game.Sig.goods.emit_GoodsDelete(uidList[i]);
                            Game.Sig.goods.emit_GoodsUpdateOne(type, index.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one goods. In the recycle container, every entry first shifts up one slot so the
        /// new goods lands in slot 0.
        /// </summary>
        private void RealAdd(byte type, GoodsInfoBase goods, bool aIsDelOldAll = false)
        {
            if (goods == null)
            {
                return;
            }

            byte? index = null;
            if (type == (byte)ContainerType.Item_Location_Recycle)
            {
                var backpackInfo = GetBackpackInfoByType(ContainerType.Item_Location_Recycle);
                // Walks from the last opened slot down to 1, copying slot-1 into slot, so whatever
                // was in the last opened slot is overwritten.
                for (byte slot = (byte)(backpackInfo.m_openedCount - 1); slot > 0; slot--)
                {
                    GoodsInfoBase info = null;
                    backpackInfo.m_goodsOfIndex.TryGetValue((byte)(slot - 1), out info);
                    if (info != null)
                    {
                        info.m_index = slot;
                        backpackInfo.m_goodsOfIndex[slot] = info;

                        Game.Sig.goods.emit_GoodsUpdateOne(type, slot);
                    }
                }

                // Clearing slot 0 makes it the first empty slot, so GoodsDicAdd puts the new goods
                // there.
                backpackInfo.m_goodsOfIndex[0] = null;
            }

            index = GoodsDicAdd((ContainerType)type, goods);
            // During a bulk reload the per-slot signal is skipped; the list overload sends one
            // update-all instead.
            if (index != null && !aIsDelOldAll)
            {
                Game.Sig.goods.emit_GoodsUpdateOne(type, index.Value);
            }
        }

        /// <summary>
        /// Adds a whole list from a message; only List&lt;NormalItemInfo&gt; and
        /// List&lt;EquipItemInfo&gt; are accepted, and anything else returns without change.
        /// </summary>
        private void RealAdd(byte type, System.Collections.IList aList, bool aIsDelOldAll = false)
        {
            var normalList = aList as List<NormalItemInfo>;
            var equipList = aList as List<EquipItemInfo>;

            var backpackInfo = GetBackpackInfoByType((ContainerType)type);
            if (aList == null || (normalList == null && equipList == null) || backpackInfo == null)
            {
                return;
            }

            // A reload empties both maps, keeps a null key for each opened slot, and sorts the
            // message list in place. Because adds fill the lowest empty slot, the sorted order
            // becomes the slot order.
            if (aIsDelOldAll)
            {
                if (backpackInfo.m_goodsOfUid != null)
                {
                    backpackInfo.m_goodsOfUid.Clear();
                }

                for (byte i = 0; i < backpackInfo.m_openedCount; i++)
                {
                    backpackInfo.m_goodsOfIndex[i] = null;
                }

                if (normalList != null)
                {
                    // Normal items are ordered by item id ascending and, within one id, the larger
                    // stack first.
                    normalList.Sort(new ItemIndexComparer());
                }
                else if (equipList != null)
                {
                    // Equipment is ordered by equipment type, then higher item level, then higher
                    // quality, then item id.
                    equipList.Sort(new EquipIndexComparer());
                }
            }

            if (normalList != null)
            {
                for (int i = 0; i < aList.Count; i++)
                {
                    ItemInfo item = new ItemInfo(normalList[i]);
                    RealAdd(type, item, aIsDelOldAll);
                }
            }
            else if (equipList != null)
            {
                for (int i = 0; i < aList.Count; i++)
                {
                    EquipInfo item = new EquipInfo(equipList[i]);
                    RealAdd(type, item, aIsDelOldAll);

                    // Equipment added outside a reload is offered to the equipment guide panel
                    // with level 0.
                    if (!aIsDelOldAll && item != null)
                    {
                        Guide.EquipmentGuidePanel.AddEquipInfo(item, 0);
                    }
                }
            }
            else
            {
                return;
            }

            if (aIsDelOldAll)
            {
                Game.Sig.goods.emit_GoodsUpdateAll(type);
            }
        }

        /// <summary>
        /// Applies GoodsDicUpdate to each entry and signals every slot touched.
        /// </summary>
        private void RealUpdate(byte type, System.Collections.IList aList, bool isAdd = true)
        {
            var normalList = aList as List<NormalItemInfo>;
            var equipList = aList as List<EquipItemInfo>;

            if (normalList == null && equipList == null)
            {
                return;
            }

            byte? index = null;
            for (int i = 0; i < aList.Count; i++)
            {
                // A null entry falls through to the else branch, which stops processing of the
                // remaining entries.
                if (normalList != null && normalList[i] != null)
                {
                    ItemInfo normalInfo = new ItemInfo(normalList[i]);
                    index = GoodsDicUpdate((ContainerType)type, normalInfo, isAdd);
                }
                else if (equipList != null && equipList[i] != null)
                {
                    EquipInfo equipInfo = new EquipInfo(equipList[i]);
                    index = GoodsDicUpdate((ContainerType)type, equipInfo, isAdd);
                }
                else
                {
                    return;
                }

                if (index != null)
                {
                    Game.Sig.goods.emit_GoodsUpdateOne(type, index.Value);
                }
            }
        }

        /// <summary>
        /// Wears a piece taken from the source container and swaps out whatever occupied its worn
        /// slot.
        /// </summary>
        private void DressEquip(MoveGoods msg)
        {
            if (msg == null)
            {
                return;
            }
            BackpackInfo sourceBackPack = GetBackpackInfoByType((ContainerType)msg.m_source);
            BackpackInfo targetBackpack = GetBackpackInfoByType((ContainerType)msg.m_target);
            GoodsInfoBase origionEquip = null;
            GoodsInfoBase changeEquip = null;
           
            sourceBackPack.m_goodsOfUid.TryGetValue(msg.m_itemUID, out changeEquip);
            if (changeEquip == null)
            {
                return;
            }
            // The piece leaves the source uid map before its slot config is checked.
            sourceBackPack.m_goodsOfUid.Remove(msg.m_itemUID);

            Cfgequipment changeEquipData = Cfgequipment.GetFromDict((int)changeEquip.m_id);
            byte? sourceIndex = null;
            // The worn slot is the config Type. When that slot is within the opened worn slots,
            // the piece is bound, moved there and its force recorded.
            if (changeEquipData != null && changeEquipData.Type < targetBackpack.m_openedCount)
            {
                targetBackpack.m_goodsOfIndex.TryGetValue((byte) changeEquipData.Type, out origionEquip);
                changeEquip.isBind = true;    //所有装备穿上获得绑定属性
                sourceIndex = changeEquip.m_index;
                changeEquip.m_index = (byte)changeEquipData.Type;
                
                targetBackpack.m_goodsOfIndex[changeEquip.m_index] = changeEquip;
                targetBackpack.m_goodsOfUid[changeEquip.m_uid] = changeEquip;

                equipForce[changeEquip.m_index] = (changeEquip as EquipInfo).equipForce;

                Game.Sig.goods.emit_GoodsUpdateOne(6, changeEquip.m_index);
            }

            // A swapped-out piece takes the source slot the new piece left and moves from the worn
            // uid map to the source uid map. With nothing to swap, the source slot is emptied and
            // the near-full flag re-checked.
            if (origionEquip != null && sourceIndex != null)
            {
                origionEquip.m_index = sourceIndex.Value;       
                sourceBackPack.m_goodsOfIndex[origionEquip.m_index] = origionEquip;
                sourceBackPack.m_goodsOfUid[origionEquip.m_uid] = origionEquip;
                targetBackpack.m_goodsOfUid.Remove(origionEquip.m_uid);
            }
            else
            {
                sourceBackPack.m_goodsOfIndex[sourceIndex.Value] = null;
                BackPackFullSet(false);
            }

            Game.Sig.goods.emit_GoodsUpdateOne(3, sourceIndex.Value);

            Guide.EquipmentGuidePanel guider = Common.UIManager.Instance.FindUISceneByType<Guide.EquipmentGuidePanel>(false);
            if (guider != null)
            {
                // An open guide panel is told which equipment config was worn.
                guider.CheckShowEquip((int)changeEquipData.ID);
            }
        }

        /// <summary>
        /// Stores the end of a group's cooldown as the current wall-clock milliseconds plus the
        /// remaining time; at 1,000,000 ms with 3000 ms left, the group is blocked until 1,003,000.
        /// </summary>
        private void SetItemUseTime(ushort itemGroupID, uint remainCDTime)
        {
            long time = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            itemCd[itemGroupID] = time + remainCDTime;
        }

        /// <summary>
        /// 发送玩家使用物品的消息
        /// </summary>
        public static void SendPlayerUseItem(UInt64 uid, int id, ushort num, bool needPrompt = true, float cd = 0.5f)
        {
            Cfgitem item = Cfgitem.GetFromDict(id);

            // Rapid calls are dropped: with cd 0.5 and a last send at 10.2 s, a call at 10.5 s is
            // ignored. Only a request that is actually sent resets the timer.
            if (Time.time - useTime < cd)
            {
                return;
            }

            // An id missing from the item config sends nothing and leaves the timer unchanged.
            if (item != null)
            {
                if (item.cdGroup != 0)
                {
                    // A cooldown group stays blocked while the wall clock is before its stored end
                    // time.
                    if (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond < itemCd[item.cdGroup])
                    {
                        if (needPrompt)
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.prompt_itemCd));
                        return;
                    }
                }

                if (!ItemCheck.CheckLevel(item.level))
                {
                    if (needPrompt)
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.prompt_itemLevel));
                    return;
                }

                if (!ItemCheck.CheckItemCareer(item.usePlayerClass))
                {
                    if (needPrompt)
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.prompt_itemCareer));
                    return;
                }

                // Item type 7 needs the Mount menu to be active. This check, the pet check and the
                // map check below prompt even when needPrompt is false.
                if(item.itemType == 7 && !MainMenuPanel.IsMenuActive(TMenuType.Mount))
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_itemuselimit));
                    return;
                }
                if(ItemCheck.CheckItemOnPet(item.id))
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.distortion_error_1));
                    return;
                }

                if(item.usesound!=null)
                   EventSound.play(item.usesound);

                // Type 26 opens the pet skill panel and still goes on to send the use request.
                if (item.itemType == 26)
                {
                    PetSkillReplacePanel.Open(item.id);
                }

                // Type 2 is refused while the active scene's map id is 7002.
                if (item.itemType == 2 && WorldState.activeScene.mapId == 7002)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guild_battle_yaoping));
                    return;
                }
              
                U2GS_UseItem info = new U2GS_UseItem();

                info.m_itemUID = uid;
                info.m_useNum = num;
                Networker.Instance.SendMessage(info);
                useTime = Time.time;
            }
        }

        public override void Initialize()
        {
            // Binds each server message type to its handler; Uninitialize disposes the
            // registration.
            m_msgReg = new NetMessageReg(
                NetMessageReg.Bind<GS2U_InitSlot>(OnNetMessage),
                NetMessageReg.Bind<GS2U_InitItem>(OnNetMessage),
                NetMessageReg.Bind<GS2U_InitEquip>(OnNetMessage),
                NetMessageReg.Bind<GS2U_InitRecycle>(OnNetMessage),

                NetMessageReg.Bind<GS2U_AddNormalItemToBag>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AddEquipItemToBag>(OnNetMessage),

                NetMessageReg.Bind<GS2U_UpdateNormalItem>(OnNetMessage),
                NetMessageReg.Bind<GS2U_UpdateEquipItem>(OnNetMessage),

                NetMessageReg.Bind<GS2U_SingleUseItem>(OnNetMessage),
                NetMessageReg.Bind<GS2U_UseItem>(OnNetMessage),

                //move
                NetMessageReg.Bind<MoveGoods>(OnNetMessage),
                NetMessageReg.Bind<GS2U_DeleteGoods>(OnNetMessage),

                //bag slot
                NetMessageReg.Bind<OpenNewBagSlot>(OnNetMessage),

                //强化
                NetMessageReg.Bind<GS2U_EquipEnhancedProp>(OnNetMessage),

                NetMessageReg.Bind<GS2U_LockGoods>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GetEssenceNum>(OnNetMessage),

                NetMessageReg.Bind<GS2U_UseItemGainGoodsTips>(OnNetMessage)
                );
            // The helper singletons are started after the handlers are bound and stopped again in
            // Uninitialize.
            Singleton<UICommon.BaseTips>.Instance.Initialize();
            Singleton<ItemDropEffect>.Instance.Initialize();
            Singleton<EquipUpStarManager>.Instance.Initialize();
        }

        public override void Uninitialize()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }

            // Clears the containers but keeps cooldowns, force values and the quick-use list;
            // UninitializeData resets those.
            m_backpackDic.Clear();

            Singleton<UICommon.BaseTips>.Instance.Uninitialize();
            Singleton<ItemDropEffect>.Instance.Uninitialize();
            Singleton<EquipUpStarManager>.Instance.Uninitialize();
        }

        /// <summary>
        /// Resets all per-player state, including the static cooldown, sort-time and force arrays
        /// that every caller shares.
        /// </summary>
        public void UninitializeData()
        {
            itemQuickUseList.Clear();

            m_backpackDic.Clear();
            isFull = false;

            for (int i = 0; i < itemCd.Length; i++)
            {
                itemCd[i] = 0;
            }

            for (int i = 0; i < sortBackpackTime.Length; i++)
            {
                sortBackpackTime[i] = 0;
            }

            for (int i = 0; i < equipForce.Length; i++)
            {
                equipForce[i] = 0;
            }

            Singleton<EquipUpStarManager>.Instance.UninitializeData();
        }

        public float GetBagSortTime(ContainerType type)
        {
            // The type's value is used as the index, so it must be below 13.
            return sortBackpackTime[(int)type];
        }

        public void SetBagSortTime(ContainerType type, float time)
        {
            sortBackpackTime[(int)type] = time;
        }

        private int SortItemQuickUseList(ItemQuickUseInfo a, ItemQuickUseInfo b)
        {
            return a.itemID.CompareTo(b.itemID);
        }

        /// <summary>
        /// Removes the first quick-use entry with this item id and notifies with the new head, or
        /// with null if the list is now empty; an id not in the list changes nothing and sends
        /// nothing.
        /// </summary>
        public void SetItemQuickUseList(int itemID)
        {
            for (int i = 0; i < itemQuickUseList.Count; i++)
            {
                if (itemQuickUseList[i].itemID == itemID)
                {
                    itemQuickUseList.RemoveAt(i);
                    if (itemQuickUseList.Count > 0 && updateItemQuickUse != null)
                    {
                        updateItemQuickUse(itemQuickUseList[0]);
                    }
                    else if(itemQuickUseList.Count == 0 && updateItemQuickUse != null)
                    {
                        updateItemQuickUse(null);
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Clears the new-goods tab flag and has the package red point recomputed.
        /// </summary>
        public void SetBagFalse()
        {
            bagNew = false;
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Package);
        }

        /// <summary>
        /// 通过策划某个物品是否为新获得
        /// </summary>
        public bool GoodsIsNew(ContainerType type,UInt64 uid,bool isAll = false)
        {
            // With isAll, the answer is whether the container has any new goods; otherwise it is
            // whether this uid is marked. An unknown container gives false.
            BackpackInfo info = GetBackpackInfoByType(type);
            if(info!=null)
            {
                if(!isAll)
                {
                    return info.newList.Contains(uid);
                }
                return info.newList.Count>0;
            }
            return false;
        }
        /// <summary>
        /// Looks up the uid in the given slot and clears its new mark; an empty slot or an unknown
        /// container does nothing.
        /// </summary>
        public void DelGoodsPrompt(ContainerType type, byte index, bool isAll = false)
        {
            BackpackInfo info = GetBackpackInfoByType(type);
            if (info == null || info.m_goodsOfIndex[index] == null)
            {
                return;
            }

            UInt64 uid = info.m_goodsOfIndex[index].m_uid;
            DelGoodsPrompt(type, info, uid, isAll);
        }
        public void DelGoodsPromptByUid(ContainerType type, ulong uid)
        {
            BackpackInfo info = GetBackpackInfoByType(type);
            if (info == null )
            {
                return;
            }
            DelGoodsPrompt(type, info, uid, false);
        }

        /// <summary>
        /// isAll empties the container's new list and signals that nothing is new. Otherwise the
        /// uid is removed only if present, and the signal carries whether any marks remain. The
        /// package red point is marked in either case.
        /// </summary>
        private void DelGoodsPrompt(ContainerType type, BackpackInfo info ,UInt64 uid, bool isAll = false)
        {
            List<UInt64> iList = info.newList;
            if (isAll)
            {
                iList.Clear();
                Game.Sig.goods.emit_BagPrompt((byte)type, false);
            }
            else if (iList.Contains(uid))
            {
                iList.Remove(uid);
                Game.Sig.goods.emit_BagPrompt((byte)type, HaveNewGoods(type));
            }

            HaveNewGoods();
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Package);

        }

        /// <summary>
        /// Reports new goods only while bagNew is set, and then only for the general, equipment,
        /// pet and material bags.
        /// </summary>
        public bool HaveNewGoods()
        {
            if (bagNew)
            {
                ContainerType[] iType = {
                    ContainerType.Item_Location_Bag,
                    ContainerType.Item_Location_Equip_Bag,
                    ContainerType.Item_Location_Pet_Bag,
                    ContainerType.Item_Location_Material_Bag,
                };

                for (int i = 0; i < 4; i++)
                {
                    if (HaveNewGoods(iType[i]))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the container exists and has at least one uid on its new list.
        /// </summary>
        public bool HaveNewGoods(ContainerType type)
        {
            BackpackInfo tempInfo = GetBackpackInfoByType(type);
            if(tempInfo!=null && tempInfo.newList.Count>0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows one gain prompt for the whole message, using the config of the first entry that
        /// has one and the message's m_addNum; nothing is shown when m_addNum is 0 or less.
        /// </summary>
        private void ControlPrompt(GS2U_AddNormalItemToBag item)
        {
            if (item == null || item.m_items == null)
            {
                return;
            }

            Cfgitem cfgitem = null;

            for (int i = 0; i < item.m_items.Count; i++)
            {
                if (item.m_items[i] != null)
                {
                    cfgitem = Cfgitem.GetFromDict((int) item.m_items[i].m_itemID);
                    if (cfgitem != null)
                    {
                        break;
                    }
                }
            }
            if ((int)item.m_addNum > 0)
            {  
                SimpleChatPanel.GoodsPrompt(cfgitem, (int) item.m_addNum);
            }
        }

        /// <summary>
        /// Marks each equipment uid as new and shows a gain prompt per piece with its quality. Each
        /// piece whose config has need_equipit 1 starts its own coroutine that queues the equipment
        /// panel.
        /// </summary>
        private void ControlPrompt(GS2U_AddEquipItemToBag item)
        {
            if (item == null || item.m_items == null)
            {
                return;
            }
            BackpackInfo backpackInfo = GetBackpackInfoByType((ContainerType)item.m_type);
            if (backpackInfo == null)
            {
                return;
            }
            List<ulong> newList = backpackInfo.newList;
            for (int i = 0; i < item.m_items.Count; i++)
            {
                if (item.m_items[i] != null)
                {
                    AddAndBroadcast(newList, item.m_type, item.m_items[i].m_itemUID);

                    Cfgequipment cfgEquip = Cfgequipment.GetFromDict((int)item.m_items[i].m_itemID);
                    if (cfgEquip != null)
                    {
                        //在多人登陆的时候地图资源加载拥塞对消息的响应有影响
                        SimpleChatPanel.GoodsPrompt(cfgEquip, (int)item.m_items[i].m_quality);

                        //直接给一件武器的时候出这个界面，给出的是第一件装备，多件装备一起给只有一个界面
                        if (cfgEquip.need_equipit == 1)
                        {
                            Common.Root.coro.StartCoroutine(DisplayEquipGuidePanelAfterShowTalk(item, i));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues an equipment-panel show for entry i of the message, built as a new EquipInfo from
        /// the message data rather than from the stored copy.
        /// </summary>
        IEnumerator DisplayEquipGuidePanelAfterShowTalk(GS2U_AddEquipItemToBag item, int i)
        {
            var showOnePanel = Common.UIManager.Instance.FindUISceneByType<NpcShowOnePanel>(false);
            var showTwoPanel = Common.UIManager.Instance.FindUISceneByType<NpcShowTwoPanel>(false);
            while (showOnePanel != null || showTwoPanel != null)
            {
                yield return new WaitForEndOfFrame();
            }

            ShowEffectNeedInfo tChangeEquip = new ShowEffectNeedInfo();
            tChangeEquip.type = ShowType.EquipmentPanel;
            tChangeEquip.equipInfo = new EquipInfo(item.m_items[i]);

            ShowEffectUIController.Instance.AddShowType(tChangeEquip);
        }

        /// <summary>
        /// Marks gained items whose config needwar is 1 as new. General-bag items whose config
        /// quickuse is 1 are recorded on the quick-use list.
        /// </summary>
        private void AddAndBroadcast(GS2U_AddNormalItemToBag msg)
        {
            bool isQuickUse = false;
            BackpackInfo bIfo = GetBackpackInfoByType((ContainerType)msg.m_type);
            if (bIfo != null && bIfo.newList!=null && msg.m_items != null)
            {
                for (int i = 0; i < msg.m_items.Count; i++)
                {
                    if (msg.m_items[i] != null)
                    {
                        Cfgitem cfgItem = Cfgitem.GetFromDict((int)msg.m_items[i].m_itemID);
                        if (cfgItem != null && cfgItem.needwar == 1)
                        {
                            AddAndBroadcast(bIfo.newList, msg.m_type, msg.m_items[i].m_itemUID);
                        }

                        if (msg.m_type == (byte)ContainerType.Item_Location_Bag && cfgItem != null && cfgItem.quickuse == 1)
                        {
                            isQuickUse = true;
                            bool addNew = true;
                            // If the id is already listed, only its count is replaced with the new
                            // total m_itemSum; otherwise a new entry is added with the uid of this
                            // stack.
                            for (int j = 0; j < itemQuickUseList.Count; j++)
                            {
                                if (itemQuickUseList[j].itemID == cfgItem.id)
                                {
                                    itemQuickUseList[j].num = msg.m_items[i].m_itemSum;
                                    addNew = false;
                                    break;
                                }
                            }
                            if (addNew)
                            {
                                itemQuickUseList.Add(new ItemQuickUseInfo(msg.m_items[i].m_itemUID, cfgItem.id, msg.m_items[i].m_itemSum));
                            }
                        }
                    }
                }
            }
            
            if(isQuickUse)
            {
                var mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
                if(mainPanel != null && mainPanel.itemQuickUse != null)
                {
                    mainPanel.itemQuickUse.transform.localScale = UnityEngine.Vector3.one;
                }
                // After sorting by item id, the lowest id is shown; gaining ids 5003 and 5001
                // shows 5001.
                itemQuickUseList.Sort(SortItemQuickUseList);
                if (updateItemQuickUse != null)
                {
                    updateItemQuickUse(itemQuickUseList[0]);
                }
            }


        }

        /// <summary>
        /// 新物品出现，通知RedPointManager从新计算并且刷新红点状态
        /// </summary>
        private void AddAndBroadcast(List<UInt64> newList, byte type, UInt64 uid)
        {
            // The red point and bagNew are set even for a uid that is already marked; only the
            // first mark adds the uid to the list and sends the prompt signal.
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Package);
            //结合子页签
            if (!bagNew)
            {
                bagNew = true;
            }
            if (newList.Contains(uid))
            {
                return;
            }

            newList.Add(uid);
            Game.Sig.goods.emit_BagPrompt(type, true);
        }

        /// <summary>
        /// 通过服务器数据获取物品或者装备的剩余格子数量
        /// </summary>
        private void GoodsLaveNumber(byte type)
        {
            // Warns about the container just filled: 1 to 5 free slots show a count prompt, and 0
            // shows a full prompt and plays a sound. Containers other than the four listed get no
            // warning.
            int freeSlots = 0;
            switch((ContainerType)type)
            {
                case ContainerType.Item_Location_Bag:

                    freeSlots = GetBackpackLaveNumByType((ContainerType)ContainerType.Item_Location_Bag);
                    if(freeSlots>0 && freeSlots<=5)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.prompt_itemBagNum), freeSlots));
                    }
                    if(freeSlots == 0)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.prompt_itemBagFull));
                        EventSound.play(EventSound.TEvent.BagFill);
                    }
                    break;
                case ContainerType.Item_Location_Equip_Bag:

                    freeSlots = GetBackpackLaveNumByType((ContainerType)ContainerType.Item_Location_Equip_Bag);
                    if (freeSlots > 0 && freeSlots <= 5)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.prompt_itemEquipNum), freeSlots));
                    }
                    if (freeSlots == 0)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.prompt_itemEquipFull));
                        EventSound.play(EventSound.TEvent.BagFill);
                    }
                    break;
                case ContainerType.Item_Location_Material_Bag:

                    freeSlots = GetBackpackLaveNumByType((ContainerType)ContainerType.Item_Location_Material_Bag);
                    if (freeSlots > 0 && freeSlots <= 5)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.prompt_itemGemNum), freeSlots));
                    }
                    if (freeSlots == 0)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.prompt_itemGemFull));
                        EventSound.play(EventSound.TEvent.BagFill);
                    }
                    break;
                case ContainerType.Item_Location_Pet_Bag:

                    freeSlots = GetBackpackLaveNumByType(ContainerType.Item_Location_Pet_Bag);
                    if (freeSlots > 0 && freeSlots <= 5)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.prompt_itempetNum), freeSlots));
                    }
                    if (freeSlots == 0)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.prompt_itempetFull));
                        EventSound.play(EventSound.TEvent.BagFill);
                    }
                    break;
            }

            
        }

        /// <summary>
        /// 背包是否装满
        /// </summary>
        private void BackPackFullSet(bool isAdd)
        {
            // Acts only on changes. Adds test for becoming full only while not full, removals test
            // for leaving full only while full, and the main panel is told on each change when it
            // can be found.
            if(isAdd)
            {
                if(!isFull)
                {
                    if (BackPackIsfull())
                    {
                        isFull = true;

                        var mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
                        if(mainPanel != null)
                        {
                            isFull = true;
                            mainPanel.SetBackPack(isFull);
                        }
                    }
                }
            }
            else
            {
                if (isFull)
                {
                    if (!BackPackIsfull())
                    {
                        isFull = false;

                        var mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
                        if (mainPanel != null)
                        {
                            isFull = false;
                            mainPanel.SetBackPack(isFull);
                        }

                    }
                }
            }
        }

        public bool BackPackIsfull()
        {
            // Near-full means any of the general, material or equipment bags has 5 or fewer free
            // slots; for example, 40 opened with 36 stored leaves 4 and counts as full.
            if (GetBackpackLaveNumByType(ContainerType.Item_Location_Bag) <= 5 || 
                GetBackpackLaveNumByType(ContainerType.Item_Location_Material_Bag) <= 5 ||
                GetBackpackLaveNumByType(ContainerType.Item_Location_Equip_Bag) <= 5)
                return true;
            return false;
        }

        /// <summary>
        /// The chosen item id comes from server setting data under key 35002; assigning any value
        /// only clears the cached curItem.
        /// </summary>
        public int curItemId
        {
            get{
                uint value = 0;
                GameSettingData.Instance.TryGetServerDataFromDict((ushort)35002, out value);
                return (int)value;
            }
            set{
                curItem = null;
            }
        }

        class ItemIndexComparer : IComparer<NormalItemInfo>
        {
            public int Compare(NormalItemInfo x, NormalItemInfo y)
            {
                if (x.m_itemID != y.m_itemID)
                {
                    // Item ids compare by their unsigned difference cast to int, and within one id
                    // the larger m_itemSum sorts first.
                    return (int)(x.m_itemID - y.m_itemID);
                }
                return (y.m_itemSum - x.m_itemSum);
            }
        }

        class EquipIndexComparer : IComparer<EquipItemInfo>
        {
            public int Compare(EquipItemInfo x, EquipItemInfo y)
            {
                Cfgequipment left = Cfgequipment.GetFromDict((int)x.m_itemID);
                Cfgequipment right = Cfgequipment.GetFromDict((int)y.m_itemID);
                if (left != null && right != null)
                {
                    if (left.Type == right.Type)
                    {
                        if (left.ItemLevel == right.ItemLevel)
                        {
                            if (x.m_quality == y.m_quality)
                            {
                                return (int)(x.m_itemID - y.m_itemID);
                            }
                            return (y.m_quality - x.m_quality);
                        }
                        return (right.ItemLevel - left.ItemLevel);
                    }
                    return (left.Type - right.Type);
                }
                // Unless both configs are found, the order falls back to item id.
                return (int)(x.m_itemID - y.m_itemID);
            }
        }

        /// <summary>
        /// Reuses the cached choice while the general bag still holds a stack with its uid and a
        /// positive count; otherwise the choice is made again.
        /// </summary>
        public GoodsInfoBase GetUseItemInfo()
        {
            if (curItem != null)
            {
                var uiInfo = Singleton<BackpackInfoManager>.Instance.GetGoodsByUID(ContainerType.Item_Location_Bag,curItem.m_uid) as ItemInfo;
                if (uiInfo != null && uiInfo.m_count > 0)
                {
                    return curItem;
                }
            }
            return GetUseItem();
        }


        /// <summary>
        /// Candidates are general-bag items with useType 3, useParam1 1 and a config level up to
        /// the player's level. If the bag holds any of the server-chosen id, the stack GetGoodsByID
        /// finds is returned; otherwise the candidates are folded through CompareItem.
        /// </summary>
        private GoodsInfoBase GetUseItem()
        {
            curItem = null;
            var item = Singleton<BackpackInfoManager>.Instance.GetItemList(3, 1, ItemCheck.GetLevel);
            if (Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(curItemId) > 0)
            {
                curItem = Singleton<BackpackInfoManager>.Instance.GetGoodsByID(ContainerType.Item_Location_Bag, (uint)curItemId);
                return curItem;
            }
            for (int j = 0; j < item.Count; j++)
            {
                curItem = CompareItem(curItem, item[j]);
            }

            return curItem;
        }

        /// <summary>
        /// Picks between the current candidate and a challenger. An empty or identical challenger
        /// keeps the current one, and an empty current one loses. If the current one has the chosen
        /// id, it is kept when bound, and otherwise a challenger with the chosen id replaces it. If
        /// it does not, a challenger with the chosen id wins, then one with a larger useParam4, and
        /// on a useParam4 tie a bound stack is kept.
        /// </summary>
        private GoodsInfoBase CompareItem(GoodsInfoBase curItem, GoodsInfoBase compareItem)
        {
            if (compareItem == null || curItem == compareItem || (compareItem as ItemInfo).m_count <= 0)
            {
                return curItem;
            }
            if (curItem != null && (curItem as ItemInfo).m_count > 0)
            {
                if (curItem.m_id == curItemId) //选定物品
                {
                    if (curItem.isBind)
                    {
                        return curItem;
                    }

                    if (compareItem.m_id == curItemId)
                    {
                        return compareItem;
                    }
                }
                else
                {
                    if (compareItem.m_id == curItemId)
                    {
                        return compareItem;
                    }

                    var curCfg = Database.Cfgitem.GetFromDict((int) curItem.m_id);
                    var compareCfg = Database.Cfgitem.GetFromDict((int) compareItem.m_id);
                    if (curCfg != null && compareCfg != null)
                    {
                        if (curCfg.useParam4 < compareCfg.useParam4)
                        {
                            return compareItem;
                        }
                        else if (curCfg.useParam4 == compareCfg.useParam4)
                        {
                            if (curItem.isBind)
                            {
                                return curItem;
                            }
                            else if (compareItem.isBind)
                            {
                                return compareItem;
                            }
                        }
                    }
                }
            }
            // Every case not returned above goes to the challenger, including a current candidate
            // with the larger useParam4 or a tie where neither is bound.
            return compareItem;
        }

        /// <summary>
        /// 结合穿戴
        /// </summary>
        public class BpAttributeComparer : IComparer<Info>
        {
            /// <summary>
            /// Entries with the same property type and both configs are ordered by config sequence;
            /// all others are ordered by property type.
            /// </summary>
            public int Compare(Info x, Info y)
            {
                var left = CfgbattlePropInfo.Get(x.m_propKey);
                var right = CfgbattlePropInfo.Get(y.m_propKey);
                if(x.m_propType == y.m_propType && left != null && right!= null)
                {
                    return (int)(left.sequence - right.sequence);
                }
                return (int)(x.m_propType - y.m_propType);
            }
        }
        /// <summary>
        /// Receives the head of the quick-use list, or null once the list has emptied.
        /// </summary>
        public delegate void UpdateItemQuickUse(ItemQuickUseInfo info);
    }
}
