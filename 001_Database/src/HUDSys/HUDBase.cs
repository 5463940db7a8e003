using UnityEngine;
using System.Collections.Generic;


namespace HUDSys {
    /// <summary>
    /// Process-wide singleton that turns world positions into HUD positions, classifies characters
    /// by relationship, and builds name, title and floating combat text. Initialize must run before
    /// use so both cameras and the kill threshold are set.
    /// </summary>
    class HUDBase : Singleton<HUDBase>
    {
        public bool mIsTriggerCheckFT = false;


        public override void Initialize()
        {
            mUiCamera = Common.UIManager.Instance.camera;
            mMainCamera = WorldState.activeScene.camera;

            Game.Sig.scene.slot_ChangeMap += Scene_slot_ChangeMap;

            mGameConfig = GameObject.FindObjectOfType<UGameConfig>();
            // The "evil_threshold" setting overrides the default kill threshold of 1000; if the
            // entry is missing or its text does not parse, TryParse writes 0, so every player then
            // counts as a killer.
            var temp = Database.Cfgglobalsetup.Get("evil_threshold");
            if (temp != null)
            {
                int.TryParse(temp.setpara, out mPlayerkillvalue);
            }
        }

        public override void Uninitialize()
        {
            // Unhooks the map-change handler registered in Initialize, so a torn-down instance is
            // not called back on later map loads.
            Game.Sig.scene.slot_ChangeMap -= Scene_slot_ChangeMap;
        }

        void Scene_slot_ChangeMap(Database.Cfgmapsetting map)
        {
            // Cameras are rebuilt per scene, so both references are refetched on every map change
            // to avoid holding destroyed cameras.
            mUiCamera = Common.UIManager.Instance.camera;
            mMainCamera = WorldState.activeScene.camera;
        }

        /// <summary>
        /// 获得一个Entity头顶位置，如果传入null则返回屏幕之外的一个点
        /// </summary>
        public Vector3 GetEntityHeadPos(PelroTo.Entity entity)
        {
            // Defaults to the off-screen point, so a null entity or missing transform hides the
            // label instead of drawing it at the origin.
            Vector3 vecPos = HUDConstVariable.HUDObjectExcetionLocation;
            if (entity != null)
            {
                PelroTo.Entity entityCfg = entity;

                if (entityCfg.transform != null)
                {
                    vecPos = entityCfg.transform.position;

                    if (entityCfg.body != null)
                    {
                        // Uses the radius when the body is wider than it is tall (diameter above
                        // height), otherwise the height, scaled by Y scale. Example: radius 1.5,
                        // height 2, scale 2 gives 3 > 2, so the offset is 1.5 * 2 = 3.
                        vecPos.y += (
                            (
                                entityCfg.body.radius * 2
                            ) > entityCfg.body.height ? entityCfg.body.radius : entityCfg.body.height
                            ) * (entityCfg.transform.localScale.y);

                    }
                    else
                    {
                        // Entities with no body get a fixed lift of 4 world units.
                        vecPos.y += 4;
                    }
                }
            }
            return vecPos;
        }

        /// <summary>
        /// 将3D位置转为2D屏幕UI坐标
        /// </summary>
        public Vector3 RefrashHUDPos(Vector3 worldPos)
        {
            Vector3 vecPos = HUDConstVariable.HUDObjectExcetionLocation;

            // 判断摄像机是否有效，如果无效，刷新摄像机
            if (mMainCamera == null)
            {
                mUiCamera = Common.UIManager.Instance.camera;
                if (WorldState.activeScene != null)
                {
                    mMainCamera = WorldState.activeScene.camera;
                }
                return vecPos;
            }
            else if (mUiCamera == null || mMainCamera == null)
            {
                return vecPos;
            }

            {
                Vector3 chaPos = mMainCamera.WorldToScreenPoint(worldPos);

                // A negative depth means the point is behind the main camera; projecting it would
                // mirror the label onto the screen, so it is pushed off-screen instead.
                if (chaPos.z < 0)
                {
                    return vecPos;
                }

                // Depth is zeroed so the UI camera places the label on its near plane regardless
                // of the character's distance.
                chaPos.z = 0;

                vecPos = mUiCamera.ScreenToWorldPoint(chaPos);
            }

            return vecPos;
        }

        /// <summary>
        /// 获得一个Entity的DataType
        /// </summary>
        public eHUDDataType GetHUDDataType(PelnoTra.Character character)
        {
            eHUDDataType dataType = eHUDDataType.Undefine;
            if (character == null)
            {
                return dataType;
            }

            RoleType roleType = RoleType.None;

            if (character is PelnoTra.Player)
            {
                roleType = RoleType.Player;
            }
            else if (character is PelnoTra.Npc)
            {
                roleType = RoleType.Npc;
            }
            else if (character is PelnoTra.Monster)
            {
                roleType = RoleType.Monster;
            }
            else if (character is PelnoTra.Pet)
            {
                roleType = RoleType.Pet;
            }




            switch (roleType)
            {
                case RoleType.Player:
                    dataType = dataType | eHUDDataType.Player;
                    break;
                case RoleType.Npc:
                    dataType = dataType | eHUDDataType.NPC;
                    break;
                case RoleType.Monster:
                    {
                        var monster = Database.Cfgmonster.Get((character as PelnoTra.Monster).id);
                        // Monsters flagged as boss, or with MonsterType 6, get the Boss style;
                        // Cfgmonster.Get must find the monster id, since its result is used
                        // without a null check.
                        dataType = dataType | ((monster.IsBoss() || monster.MonsterType == 6) ? eHUDDataType.MonsterBoss : eHUDDataType.Monster);
                        break;
                    }
                case RoleType.Pet:
                    dataType = dataType | eHUDDataType.Pet;
                    break;
                case RoleType.Collection:
                case RoleType.Carrier:
                default:
                    break;
            }

            Camp cam = (Camp)character.props.GetBaseProp<int>(RolebaseAttribute.Camp);
            int darknessCamp = 0;
            PelnoTra.LocalPlayer self = GameUtil.GetLocalPlayer();
            if (self != null)
            {
                darknessCamp = self.props.GetBaseProp<int>(RolebaseAttribute.DarknessCamp);
            }

            // This equality holds only while dataType still has just the Player bit, which is true
            // here since nothing else has been OR-ed in yet.
            if (dataType == eHUDDataType.Player)
            {
                PelnoTra.Player player = character as PelnoTra.Player;

                //杀人值达到阈值的玩家
                if (character.props.GetBaseProp<int>(RolebaseAttribute.PubProb_PlayerKillValue) >= mPlayerkillvalue)
                {
                    dataType |= eHUDDataType.Killer;
                    return dataType; // 杀人犯优先红名
                }
                

                if (character is PelnoTra.LocalPlayer)
                {
                    dataType |= eHUDDataType.Self;
                    return dataType;
                }
                else
                {
                    //竞技场按阵营区分敌友
                    if (cam == Camp.CampBlueBattle || cam == Camp.CampRedBattle)
                    {

                    }
                    else
                    {
                        // A DarknessCamp of 0 means the local player is outside the camp mode, so
                        // relationships come from hate list, guild, friends and team instead.
                        if (darknessCamp == 0)
                        {

                            // 判断好友
                            bool isGuildMember = false;
                            if (self != null)
                            {
                                // Hate-list members are marked Hate before any friend, guild or
                                // team check.
                                if (self.props.hatelistProp != null && self.props.hatelistProp.Contains(character.code))//仇人        
                                {
                                    return dataType |= eHUDDataType.Hate;
                                }

                                // 读取自己公会ID
                                ulong selfGuildID = self.props.GetBaseProp<ulong>(RolebaseAttribute.GuildID);
                                // A guild ID of 0 means no guild, so two guildless players never
                                // count as guild members.
                                if (selfGuildID != 0)
                                {
                                    // 判断好友:公会
                                    isGuildMember = (character.props.GetBaseProp<ulong>(RolebaseAttribute.GuildID) == selfGuildID);
                                }
                            }

                            // 判断好友:好友
                            Network.Messages.Friend2InfoSimple friendInfo = Singleton<FriendsManager>.Instance.allFriends.Find((Network.Messages.Friend2InfoSimple item) =>
                            {
                                // Friends are matched by display name, not role ID, so a stranger
                                // sharing a friend's name also shows as a friend.
                                return item.m_name == character.props.GetBaseProp<string>(RolebaseAttribute.Name);
                            });

                            // 判断好友:公会战
                            bool isguildBattle = false;
                            do
                            {
                                PelnoTra.Scene temp = WorldState.activeScene;
                                if (temp != null)
                                {
                                    var map = Database.Cfgmapsetting.Get(temp.mapId);
                                    isguildBattle = Singleton<Daily.DailyManager>.Instance.IsGuildBattle(map);
                                }
                            } while (false);
                            // On a guild-battle map, guild membership alone decides Member versus
                            // Stranger; friend and team ties are ignored.
                            if (isguildBattle)
                            {
                                dataType |= (isGuildMember ? eHUDDataType.Member : eHUDDataType.Stranger);
                                return dataType;
                            }


                            // 判断队友
                            if (friendInfo == null
                                && !Singleton<NewTeamManager>.Instance.IsTeamMember(player.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
                                && (!isGuildMember || cam == Camp.CampRedBattle || isguildBattle)) // PvE中(公会)成员无法攻击
                            { }// no operation
                            else
                            {
                                dataType |= eHUDDataType.Friend;
                                return dataType;
                            }


                        }
                        else
                        {
                            // 判断敌友与NPC状态
                            if (character.props.GetBaseProp<int>(RolebaseAttribute.DarknessCamp) != darknessCamp)
                            {
                                dataType |= eHUDDataType.Enemy;
                            }
                            else
                            {
                                dataType |= eHUDDataType.Friend;
                            }
                            return dataType;
                        }
                    }

                }


            }
            else if (dataType == eHUDDataType.NPC)
            {
                // npc 不去判断敌友
                return dataType;
            }
            else if (dataType == eHUDDataType.Pet)
            {
                PelnoTra.Pet pet = character as PelnoTra.Pet;
                // Only the local player's own pets get Self; other pets fall through to the camp
                // switch.
                if (pet != null && pet.hostEntity == self)
                {
                    dataType |= eHUDDataType.Self;
                    return dataType;
                }
            }




            // 按阵营判断敌友
            switch ( cam )
            {
                //玩家
                case Camp.CampPlayer:
                    // 本机玩家则是己方
                    if ( character.IsLocalPlayer() )
                    {
                        dataType |= eHUDDataType.Self;
                    }
                    else
                    {
                        //判断是否是爱人关系
                        var marriageInfo = Singleton<NewMarriageManager>.Instance.marrigaeInfo;

                        // marrigaeInfo.m_id is compared against the character code to detect the
                        // spouse.
                        if (marriageInfo != null && marriageInfo.m_id == character.code)
                        {
                            dataType |= eHUDDataType.Lover;
                        }
                        else
                        {
                            dataType |= eHUDDataType.Stranger;
                        }
                    }
                    break;

                case Camp.CampMonsterFriendly://友方怪物
                    dataType |= eHUDDataType.Friend;
                    break;
                case Camp.CampMonsterEnemies://敌对怪物
                    dataType |= eHUDDataType.Enemy;
                    break;
                case Camp.CampRedBattle://红方
                case Camp.CampBlueBattle://蓝方
                    {

                        // If the local player or its props are missing, CampPlayer is used, and
                        // since it never equals an arena camp, every arena character then shows as
                        // Enemy.
                        Camp localCamp = Camp.CampPlayer;//默认玩家阵营是没有敌友关系的

                        if (self != null)
                        {
                            if (self.props != null)
                            {
                                localCamp = (Camp)self.props.GetBaseProp<int>(RolebaseAttribute.Camp);
                            }
                        }

                        // 目标阵营和自己阵营一致则是朋友
                        if (cam == localCamp)
                        {
                            dataType |= eHUDDataType.Friend;
                        }
                        // 反之则是敌人
                        else
                        {
                            dataType |= eHUDDataType.Enemy;
                        }                        
                    }
                    break;

                default:
                    break;
            }

            return dataType;
        }

        [System.Obsolete("Entity版本的GetHUDDataType不健全不能正常使用")]
        public eHUDDataType GetHUDDataType(PelroTo.Entity entity)
        {
            eHUDDataType dataType = eHUDDataType.Undefine;
            if (entity == null)
            {
                return dataType;
            }

            RoleType roleType = RoleDefine.GetRoleTypeByCode(entity.code);
            switch (roleType)
            {
                case RoleType.Collection://采集物：我方;
                    {
                        dataType |= eHUDDataType.Player;
                    }
                    break;
                case RoleType.Carrier:// 搬运物：非本机玩家
                    {
                        dataType |= eHUDDataType.NPC;
                    }
                    break;
            }




            return dataType;
        }

        /// <summary>
        /// Picks which floating-text family a hit on this character uses. A null character counts
        /// as self or friend; the local player must exist, since self is dereferenced without a
        /// check.
        /// </summary>
        public eHUDCombatMsgType JudgeRelationship(PelnoTra.Character character)
        {
            if (character == null)
            {
                return eHUDCombatMsgType.CombatOnSelfOrFriend;
            }

            PelnoTra.LocalPlayer self = GameUtil.GetLocalPlayer();

            Camp selfCamp = (Camp)self.props.GetBaseProp<int>(RolebaseAttribute.Camp);


            Camp cam = (Camp)character.props.GetBaseProp<int>(RolebaseAttribute.Camp);
            // The hate list overrides camp, so a hated player in CampPlayer still gets enemy-style
            // numbers.
            if (self.props.hatelistProp != null && self.props.hatelistProp.Contains(character.code))//仇人
            {
                return eHUDCombatMsgType.CombatOnEnemy;
            }

            switch (cam)
            {
                //玩家
                case Camp.CampPlayer:
                case Camp.CampMonsterFriendly://友方怪物
                    return eHUDCombatMsgType.CombatOnSelfOrFriend;

                case Camp.CampMonsterEnemies://敌对怪物
                    return eHUDCombatMsgType.CombatOnEnemy;

                case Camp.CampRedBattle://红方
                case Camp.CampBlueBattle://蓝方
                    {
                        
                        if (cam != selfCamp)
                        {
                            return eHUDCombatMsgType.CombatOnEnemy;
                        }
                        else
                        {
                            return eHUDCombatMsgType.CombatOnSelfOrFriend;
                        }
                    }

                default:
                    break;
            }
            return eHUDCombatMsgType.CombatOnSelfOrFriend;
        }

        public bool JudgeIsLeft(PelroTo.Entity user, PelroTo.Entity target)
        {
            if (user == null || target == null)
            {
                return true;
            }

            // Both points use localPosition, so the comparison holds only while the entities have
            // no parent offset. Returns true when either entity is null.
            Vector3 hudUser = RefrashHUDPos(user.transform.localPosition);
            Vector3 hudTarget = RefrashHUDPos(target.transform.localPosition);

            return hudUser.x > hudTarget.x;
        }

        public Color GetNameColor(PelnoTra.Character character)
        {
            if (character is PelnoTra.Npc)
            {
                return HUDConstVariable.HUDUnitColorLib[eHUDUnitColor.NpcNameColor];
            }

            return HUDConstVariable.HUDUnitColorLib[eHUDUnitColor.White];
        }

        public string GetNameStr(PelnoTra.Character character)
        {
            string nameStr = character.props.GetBaseProp<string>(RolebaseAttribute.Name);
            if (character is PelnoTra.Pet)
            {
                PelnoTra.Pet pet = character as PelnoTra.Pet;
                if (pet.hostEntity != null)
                {
                    //野外玩法中不显示宠物归属者的名字
                    if (Singleton<DarkLandLogic>.Instance.IsInDarkLand)
                    {
                        // In the dark land, pet labels are blanked entirely rather than showing
                        // the owner.
                        nameStr = "";
                    }
                    else
                    {
                        var hostName = pet.hostEntity.props.GetBaseProp<string>(RolebaseAttribute.Name);
                        // A pet with an owner shows the owner in angle brackets on a first line,
                        // then its own name; for example "<Alice>\nWolf".
                        nameStr = string.Format("<{0}>\n{1}", hostName, nameStr);
                    }
                }
            }
            else if (Singleton<DarkLandLogic>.Instance.IsInDarkLand)
            {
                // Outside pets, the dark land shows the camp name instead of the character name.
                nameStr = DarkLandLogic.GetCampName(character);
            }

            return nameStr;
        }

        /// <summary>
        /// 战斗部分，分析下传HUDStreamer的文字
        /// </summary>
        public string AnalyzeCombatMsg(int damage, int attackType = -1, bool isMandPAtt = false)
        {
            string combatMsg = "";
            if (attackType >= 0)
            {
                List<eHUDCombatMsgType> attackTypeList = HUDConstVariable.HUDCombatMsgTypeLib;
                for (int i = 0; i < attackTypeList.Count; i++)
                {
                    // The match is any overlapping bit, not full containment, so Default only
                    // matches if it has a nonzero bit shared with attackType.
                    if ((attackTypeList[i] & (eHUDCombatMsgType)attackType) != 0)
                    {
                        combatMsg += HUDConstVariable.HUDCombatMsgTypeResLib[attackTypeList[i]];
                        break;
                    }
                }

                if (isMandPAtt)
                {
                    // The pet marker goes in front of the hit-type prefix.
                    combatMsg = HUDConstVariable.HUDCombatMsgTypeResLib[eHUDCombatMsgType.Pet] + combatMsg;
                }
            }
            if (damage != 0)
            {
                // Healing gets a leading "+"; damage shows as its absolute value with no sign. For
                // example, 25 gives "+25" and -25 gives "25".
                combatMsg += (damage > 0 ? "+" + damage : System.Math.Abs(damage).ToString());
            }
            // 防止闪避表现方式的的加入
            else if (combatMsg != HUDConstVariable.HUDCombatMsgTypeResLib[eHUDCombatMsgType.Dodge])
            {
                combatMsg = "";
            }

            return combatMsg;
        }

        /// <summary>
        /// 战斗部分，分析下传HUDStreamer伤害数字跳动部分的颜色
        /// </summary>
        public Color AnalyzerCombatMsgColor(
            int                 damage, 
            PelroTo.Entity     user,
            PelroTo.Entity     target,
            bool                isMandPAtt,     
            int                 attackType = -1)
        {
            eHUDUnitColor color = eHUDUnitColor.White;
            if (damage > 0)
            {
                color = eHUDUnitColor.Green;
            }
            else
            {
                // Non-positive damage is red when it lands on the local player and blue otherwise.
                // target must be non-null even when attackType or isMandPAtt would override this.
                color = target.IsLocal() ? eHUDUnitColor.Red : eHUDUnitColor.Blue;
            }

            if (attackType != -1)
            {
                // This is an exact match, so a mask combining Crit with other bits keeps the
                // damage colour.
                switch ((eHUDCombatMsgType)attackType)
                {
                    case eHUDCombatMsgType.Crit:
                        color = eHUDUnitColor.Crit;
                        break;
                    case eHUDCombatMsgType.SunderArmor:
                        color = eHUDUnitColor.SunderArmor;
                        break;
                    case eHUDCombatMsgType.Dodge:
                        color = eHUDUnitColor.Dodge;
                        break;
                }
            }

            // The pet-attack colour overrides every earlier choice.
            if (isMandPAtt)
            {
                color = eHUDUnitColor.PetAttack;
            }

            return HUDConstVariable.HUDUnitColorLib[color];
        }

        /// <summary>
        /// 获得一个气泡对话表情插入的图片名
        /// </summary>
        /// <param name="plizID">气泡对话ID</param>
        public List<string> GetPlizNames(int plizID)
        {
            List<string> plizNames = new List<string>();

            Database.CfgBubbleExpression cfg = Database.CfgBubbleExpression.Get(plizID);

            if (cfg == null)
            {
                return plizNames;
            }
            if (cfg.Expressionlist == null)
            {
                return plizNames;
            }

            // Expressionlist holds a start and end frame number; with fewer than two entries there
            // is no range, so the list is empty.
            if(cfg.Expressionlist.Length <= 1)
            {
                return plizNames;
            }

            int endIndex = cfg.Expressionlist.Length;
            // Frames run inclusively from the first to the last element, with middle elements
            // ignored. For example, name "smile" with {1, 3} gives smile1, smile2, smile3.
            for( int i = cfg.Expressionlist[0];i <= cfg.Expressionlist[endIndex-1];i++ )
            {
                plizNames.Add(cfg.name + i);
            }

            return plizNames;
        }

        public List<eHUDElement> QueryUnitElement(eHUDUnit unitType)
        {
            return Singleton<HUDWarehouse>.Instance.QueryElementType(unitType);
        }

        /// <summary>
        /// 刷新称号显示
        /// </summary>
        public void RefrashTitle(PelnoTra.Character character, RolebaseAttribute type = RolebaseAttribute.TitleSlot1)
        {
            if (character != null)
            {
                // Only changes to a title, colour or floor slot rebuild the title; any other
                // attribute is ignored.
                if( type == RolebaseAttribute.TitleSlot1
                    || type == RolebaseAttribute.TitleSlot2
                    || type == RolebaseAttribute.TitleSlot3
                    || type == RolebaseAttribute.TitleColorSlot
                    || type == RolebaseAttribute.TitleFloorSlot )
                {
                    string title = string.Empty;
                    if (character.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot1) > 0)
                    {
                        try
                        {
                            // A missing title id throws on .title; the catch logs it and skips
                            // only that slot.
                            title += Database.Cfgtitlesystem.Get(character.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot1)).title;
                        }
                        catch
                        {
                            Debug.LogError("Error title ID = " + character.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot1));
                        }
                    }

                    if (character.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot2) > 0)
                    {
                        try
                        {
                            title += Database.Cfgtitlesystem.Get(character.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot2)).title;
                        }
                        catch
                        {
                            Debug.LogError("Error title ID = " + character.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot2));
                        }
                    }

                    if (character.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot3) > 0)
                    {
                        try
                        {
                            title += Database.Cfgtitlesystem.Get(character.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot3)).title;
                        }
                        catch
                        {
                            Debug.LogError("Error title ID = " + character.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot3));
                        }
                    }

                    if (character.props.GetBaseProp<int>(RolebaseAttribute.TitleColorSlot) > 0)
                    {
                        // The colour slot wraps the joined titles in bracket colour tags, with
                        // "[-]" closing the colour. Unlike the title slots, this lookup is not
                        // guarded, so a bad id throws.
                        title = "[" + Database.Cfgtitlesystem.Get(character.props.GetBaseProp<int>(RolebaseAttribute.TitleColorSlot)).param + "]" + title + "[-]";
                    }

                    string floor = string.Empty;
                    // 脚底光圈
                    if (character.props.GetBaseProp<int>(RolebaseAttribute.TitleFloorSlot) > 0)
                    {
                        floor = Database.Cfgtitlesystem.Get(character.props.GetBaseProp<int>(RolebaseAttribute.TitleFloorSlot)).param;
                    }



                    HUDManager.GetInstance.SetTitle(character, title, Color.white, floor);
                }
            }
        }

        #region 工具
        /// <summary>
        /// 将字符串解析为 Color 格式
        /// 格式: RRGGBBAA
        /// </summary>
        public static Color ConvertColorFromHex(string colorHex)
        {
            return GameUtil.HexToColor(colorHex, true);
        }

        public static bool IsContain(eHUDDataType a, eHUDDataType b)
        {
            // True only when every bit of b is set in a, so an empty b is always contained.
            return (a & b) == b;
        }

        //看有没有其中一个在里面
        public static bool IsOnlyOneHaveTarget(eHUDDataType a, eHUDDataType b, eHUDDataType c)
        {
            // True when exactly one of a and b contains all bits of c; it is false when both or
            // neither do.
            return (((a & c) == c) ^ ((b & c) == c));
        }



        #endregion
        private Camera mMainCamera;
        private Camera mUiCamera;

        public Camera HUDSceneCamera
        {
            get { return mMainCamera; }
            set { mMainCamera = value; }
        }

        public bool IsTriggerCheckFT
        {
            get
            {
                return mIsTriggerCheckFT;
            }
            set
            {
                mIsTriggerCheckFT = value;
            }
        }



        private UGameConfig mGameConfig;

        /// <summary>
        /// The default kill threshold, used when the "evil_threshold" setting is missing.
        /// </summary>
        private int mPlayerkillvalue = 1000;
        public int PlayerKillValueMax
        {
            get
            {
                return mPlayerkillvalue;
            }
        }
    }
}
