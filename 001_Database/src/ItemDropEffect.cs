/*
 * Plays treasure-drop animations over characters that drop loot, with item names tinted by quality
 * and a pickup sound. CheckPlayType sorts each incoming drop list. Drops from a living non-local
 * character are stored by target code, in one table for items and one for equipment. Drops from
 * one already dead play at once, and all others are ignored. On each role-death signal, OnRoleDead
 * plays and removes that character's stored entries. Initialize must run to subscribe to the
 * signal, and Uninitialize unsubscribes.
 */
using PelnoTra;
using Common;
using System.Collections.Generic;
using Common.CommonHelper;
using Database;
using Goods;
using PelroTo;
using Network.Messages;
using UnityEngine;

/// <summary>
/// 处理包含掉宝缓动及相应的特效、音效
/// </summary>
public class ItemDropEffect : Singleton<ItemDropEffect>
{
    /// <summary>
    /// Play_OnTagDead defers playback until the target dies, Play_OnTagInstant plays at once, and
    /// Play_OnLocalPlayer plays nothing.
    /// </summary>
    private enum PlayType
    {
        Play_OnTagDead,
        Play_OnTagInstant,
        Play_OnLocalPlayer,
    }
    private enum DropType
    {
        Item,
        Equipment,
    }
    /// <summary>
    /// One stored drop awaiting the owner's death; m_num is how many times its effect is repeated.
    /// </summary>
    private class DropInfo
    {
        public int m_effectType;        //特效Type
        public int m_quality;           //掉宝品质
        public int m_num;               //掉宝数量
        public string m_name = string.Empty;        //掉宝名称
        public DropInfo() { }
        public DropInfo(int effectType, int quality, string name, int num)
        {
            m_effectType = effectType;
            m_quality = quality;
            m_name = name;
            m_num = num;
        }
    }
    //key-targetCode value--<key--itemID value--info>
    private Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<ulong, Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<ulong, DropInfo>> itemDropTarget = new Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<ulong, Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<ulong, DropInfo>>();
    //key-targetCode value--<key--equipID value--info>
    private Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<ulong, Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<ulong, DropInfo>> equipDropTarget = new Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<ulong, Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<ulong, DropInfo>>();
    private const string dropSound = "other_catchitem";

    /// <summary>
    /// Set only while HandleDeadPlay runs, so the shared static delegate, which gets no owner
    /// argument, knows which character to animate.
    /// </summary>
    private static Character tempOwner;
    /// <summary>
    /// Built once in the static constructor and reused for every ForEachIterator call.
    /// </summary>
    private static System.Action<ulong, DropInfo, int> m_itemDropTargetDataFunc_handleDeadPlay;
    static ItemDropEffect()
    {
        DictForEachFunc();
    }
    public override void Initialize()
    {
        Game.Sig.scene.slot_RoleDead += OnRoleDead;
    }
    public override void Uninitialize()
    {
        Game.Sig.scene.slot_RoleDead -= OnRoleDead;
    }

    /// <summary>
    /// Stored entries are removed right after playing, so they play only once; items play before
    /// equipment.
    /// </summary>
    private void OnRoleDead(Character owner, Character.DeadInfo deadMsg)
    {
        if (owner != null)
        {
            Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<ulong, DropInfo> container = null;
            //处理道具
            if (itemDropTarget.TryGetValue(owner.code, out container))
            {
                HandleDeadPlay(owner, container);
                itemDropTarget.Remove(owner.code);
            }
            //处理装备
            if (equipDropTarget.TryGetValue(owner.code, out container))
            {
                HandleDeadPlay(owner, container);
                equipDropTarget.Remove(owner.code);
            }
        }
    }

    /// <summary>
    /// 标记目标掉宝
    /// </summary>
    public bool MarkCharacterItemDrop(ulong code, List<NormalItemInfo> items, int num)
    {
        // Returns true when at least one item has a drop effect, whether it was queued or played.
        bool markFlag = false;
        if (items != null && items.Count > 0)
        {
            int quality = 0;
            string itemName = string.Empty;
            string baozhuSound = string.Empty;
            PlayType playType = CheckPlayType(code);
            switch (playType)
            {
                case PlayType.Play_OnTagDead:       //目标死后才播放
                    {
                        for (int i = 0, max = items.Count; i < max; i++)
                        {
                            NormalItemInfo item = items[i];
                            if (item != null)
                            {
                                int typeEnum = DecodeItemIDToEffect(item.m_itemID, ref quality, ref itemName, ref baozhuSound);
                                if (typeEnum > 0)       //代表有掉宝效果
                                {
                                    // An item whose config baozhunumber is 0 is stored with a
                                    // count of 1; num is the parameter itself, so later items in
                                    // the loop start from the value set here.
                                    num = Database.Cfgitem.Get((int)item.m_itemID).baozhunumber == 0 ? 1 : num;
                                    AddTargetDrop(code, item.m_itemID, typeEnum, quality, itemName, DropType.Item, num);
                                    markFlag = true;
                                }
                            }
                        }
                        break;
                    }
                case PlayType.Play_OnTagInstant:    //目标没死实时播放
                    {
                        // Instant playback needs the character in the world state; if it is gone
                        // nothing plays and markFlag stays false.
                        Character targetCharacter = GameUtil.GetEntityFromWorldState<Character>(code);
                        if (targetCharacter != null)
                        {
                            for (int i = 0, max = items.Count; i < max; i++)
                            {
                                NormalItemInfo item = items[i];
                                if (item != null)
                                {
                                    int typeEnum = DecodeItemIDToEffect(item.m_itemID, ref quality, ref itemName, ref baozhuSound);
                                    if (typeEnum > 0)       //代表有掉宝效果
                                    {
                                        Color tempQualitycolor = GoodsValue.GetColor(quality);
                                        string tempItemName = UIHelps.GetUILabelColorStr(itemName, tempQualitycolor);
                                        // The loop index i goes to the tween player, together with
                                        // FinishCallBack for the sound.
                                        VFXiTweenSplicer.Play(targetCharacter, typeEnum, baozhuSound, i, FinishCallBack, tempItemName);
                                        markFlag = true;
                                    }
                                }
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
        }
        return markFlag;
    }

    /// <summary>
    /// 标记目标掉宝 装备
    /// </summary>
    public void MarkCharacterEquipItemDrop(ulong code, List<EquipItemInfo> equips)
    {
        if (equips != null && equips.Count > 0)
        {
            int quality = 0;
            string equipName = string.Empty;
            PlayType playType = CheckPlayType(code);
            switch (playType)
            {
                case PlayType.Play_OnLocalPlayer:   //不需要任何操作
                    break;
                case PlayType.Play_OnTagDead:       //目标死后才播放
                    {
                        for (int i = 0, max = equips.Count; i < max; i++)
                        {
                            EquipItemInfo equip = equips[i];
                            if (equip != null)
                            {
                                // Equipment quality comes from the message, not from config.
                                quality = (int)equip.m_quality;
                                int typeEnum = DecodeEquipmentIDToEffect(equip.m_itemID, ref equipName);
                                if (typeEnum > 0)       //代表有掉宝效果
                                {
                                    AddTargetDrop(code, equip.m_itemID, typeEnum, quality, equipName, DropType.Equipment);
                                }
                            }
                        }
                        break;
                    }
                case PlayType.Play_OnTagInstant:    //目标没死实时播放
                    {
                        Character targetCharacter = GameUtil.GetEntityFromWorldState<Character>(code);
                        if (targetCharacter != null)
                        {
                            for (int i = 0, max = equips.Count; i < max; i++)
                            {
                                EquipItemInfo equip = equips[i];
                                if (equip != null)
                                {
                                    quality = (int)equip.m_quality;
                                    int typeEnum = DecodeEquipmentIDToEffect(equip.m_itemID, ref equipName);
                                    if (typeEnum > 0)       //代表有掉宝效果
                                    {
                                        Color tempQualitycolor = GoodsValue.GetColor(quality);
                                        string tempItemName = UIHelps.GetUILabelColorStr(equipName, tempQualitycolor);
                                        // Equipment effects are played with an empty sound name.
                                        VFXiTweenSplicer.Play(targetCharacter, typeEnum, string.Empty, i, FinishCallBack, tempItemName);
                                    }
                                }
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 添加目标掉宝
    /// </summary>
    private void AddTargetDrop(ulong code, uint itemID, int typeEnum, int quality, string dropName, DropType dropType = DropType.Item, int num = 1)
    {
        // BZ_Null entries are never stored. The item ID becomes the inner key, and an entry is
        // added only when LazyCheckValue hands back a container.
        if (typeEnum != (int)MirageLib.BaoZhuEnum.BZ_Null)
        {
            DropInfo tempDrop = new DropInfo(typeEnum, quality, dropName, num);
            Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<ulong, DropInfo> container = null;
            switch (dropType)
            {
                case DropType.Item:
                    itemDropTarget.LazyCheckValue(code, out container);
                    if (container != null) container.Add((uint)itemID, tempDrop);
                    break;
                case DropType.Equipment:
                    equipDropTarget.LazyCheckValue(code, out container);
                    if (container != null) container.Add((uint)itemID, tempDrop);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 物品状态解码至特效Type
    /// </summary>
    private int DecodeItemIDToEffect(uint itemID, ref int quality, ref string itemName, ref string baozhuSound)
    {
        // quality and name are written only on success, so on BZ_Null they keep an earlier item's
        // values; callers use them only when the result is positive.
        Cfgitem cfgItem = Cfgitem.GetFromDict((int)itemID);
        if (cfgItem != null && cfgItem.baozhu > 0)
        {
            quality = cfgItem.quality;
            itemName = cfgItem.name;
            return cfgItem.baozhu;
        }
        return (int)MirageLib.BaoZhuEnum.BZ_Null;
    }

    /// <summary>
    /// 装备解码至特效Type
    /// </summary>
    private int DecodeEquipmentIDToEffect(uint itemID, ref string equipName)
    {
        Cfgequipment cfgEquipment = Cfgequipment.GetFromDict((int)itemID);
        if (cfgEquipment != null && cfgEquipment.baozhu > 0)
        {
            equipName = cfgEquipment.Name;
            return cfgEquipment.baozhu;
        }
        return (int)MirageLib.BaoZhuEnum.BZ_Null;
    }

    /// <summary>
    /// Plays the drop sound at the target's current position, with specialMark * 0.3 as the third
    /// argument, e.g. 2 gives 0.6. Nothing plays if the scene or entity is gone.
    /// </summary>
    private static void FinishCallBack(ulong tagCode, int specialMark)
    {
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene == null)
        {
            return;
        }
        Entity target = scene.Find<Entity>(tagCode);
        if (target != null)
        {
            Vector3 playPos = target.position;
            SoundSystem.Instance.PlayFight(dropSound, playPos, specialMark * 0.3f);
        }
    }

    /// <summary>
    /// tempOwner is cleared after iteration, and also when mainData is null.
    /// </summary>
    private void HandleDeadPlay(Character owner, Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<ulong, DropInfo> mainData)
    {
        if (mainData != null)
        {
            tempOwner = owner;
            mainData.ForEachIterator(m_itemDropTargetDataFunc_handleDeadPlay);
        }
        tempOwner = null;
    }

    /// <summary>
    /// 判断播放途径
    /// </summary>
    private PlayType CheckPlayType(ulong targetCode)
    {
        // A dead non-local character gets instant playback; a living one is queued for OnRoleDead.
        // The local player and codes not found in the world state get Play_OnLocalPlayer.
        Character character = GameUtil.GetEntityFromWorldState<Character>(targetCode);
        if (character != null && !character.IsLocalPlayer())
        {
            if (character.IsDead())
            {
                return PlayType.Play_OnTagInstant;
            }
            else
            {
                return PlayType.Play_OnTagDead;
            }
        }
        return PlayType.Play_OnLocalPlayer;
    }

    /// <summary>
    /// The null check keeps the first delegate on repeated calls. For each entry with a positive
    /// effect type, the delegate tints the name by quality. It then takes the sound from the item
    /// config under the entry's key, empty when no config exists. Finally it plays the effect m_num
    /// times on tempOwner with the index ForEachIterator supplies.
    /// </summary>
    private static void DictForEachFunc()
    {
        if (m_itemDropTargetDataFunc_handleDeadPlay == null)
        {
            m_itemDropTargetDataFunc_handleDeadPlay = delegate(ulong _itemID, DropInfo _dropInfo, int _index)
            {
                if (_dropInfo != null)
                {
                    if (_dropInfo.m_effectType > 0)
                    {
                        Color tempQualitycolor = GoodsValue.GetColor(_dropInfo.m_quality);
                        string tempItemName = UIHelps.GetUILabelColorStr(_dropInfo.m_name, tempQualitycolor);
                        Cfgitem cfgItem = Cfgitem.Get((int)_itemID);
                        string baozhuSound = cfgItem == null ? string.Empty : cfgItem.baozhusound;
                        for (int i = 0; i < _dropInfo.m_num; i++)
                        {
                            VFXiTweenSplicer.Play(tempOwner, _dropInfo.m_effectType, baozhuSound, _index, FinishCallBack, tempItemName);
                        }
                    }
                }
            };
        }
    }
}
