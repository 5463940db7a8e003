namespace UICommon
{
    /// <summary>
    /// 使用跳转界面枚举
    /// </summary>
    public enum UseJumpPage
    {
        /// <summary>
        /// Values are explicit from 0 to 23 with no gaps; give a new page the next number.
        /// </summary>
        None = 0,//什么界面都不打开
        Mount = 1,//坐骑界面
        Gem = 2,//宝石界面
        Transform = 3,//灵骑修炼界面
        Improve = 4,//装备强化界面
        Treasure = 5,//法宝界面
        WeaponImprove = 6,//武魂界面
        GuildModifyName = 7,//帮会界面(修改帮会名字用)
        WeaponStarUp = 8,//武魂星级界面
        EquipReplace = 9,//替换装备使用
        Wing = 10,//羽翼界面
        Skill = 11,//技能界面
        Rune = 12,//符文界面
        RuneMake = 13,//符文合成界面
        EquipExchange = 14,//装备兑换界面
        ResoureExchange = 15,//资源兑换界面
        PetsMaterialExchange = 16,//材料兑换（灵兽）
        Marriage = 17,//结婚界面
        Fashion = 18,//时装界面
        StarMoon = 19,//星围界面
        EquipSmelt = 20,//装备熔炼
        EquipCompound = 21,//装备合成界面
        ItemCompound = 22,//道具合成
        PlayGround = 23,//野外系统
    }
    public enum EquipType
    {
        Common = 0,//普通装备
        Particular,//特殊装备
        Suit,//套装
        /// <summary>
        /// Count equals 3, the number of equipment kinds above; keep it last.
        /// </summary>
        Count,//最大数量
    }
    public enum UIButtonType
    {
        None = 0,
        Use,//使用
        Remove,//移除
        MoveIn,//移入
        MoveOut,//一键移除
        Dress,//穿戴
        Discharge,//一键卸载
        Recover,//回收
        Lock,//锁定
        Compose,//合成
        Strengthen,//强化
        PetRecover,//灵兽回收
        PetCompose,//灵兽合成
        Open,//打开
        TakeBack,//拆卸
    }
    /// <summary>
    /// 道具类型
    /// </summary>
    public enum ItemType
    {
        Equipment = 0, //装备
        Item,	       //道具
        Fashion,       //时装
        Rune,	       //符文
        Furniture,	   //家具
        /// <summary>
        /// Count equals 5, the number of item kinds above; the kinds after it are numbered on from 6
        /// so that Count stays 5.
        /// </summary>
        Count,
        Mount = 6,
        PET_SHARD = 7,
        const_item_type_pet = 8,
        const_item_type_secretchest = 9,
        dress_ride = 10,
        PetFeed = 11,
        MatPieceType = 12,
        LargePack = 13,
    }
}
