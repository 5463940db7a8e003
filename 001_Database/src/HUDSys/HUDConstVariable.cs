/*
 * Holds shared HUD settings as static fields and constants: a follow offset, lifetimes, the
 * offscreen fallback point, hide and dialogue ranges, the unit color table, combat-message
 * priority and resource strings, and scheme names. HUDBase and the streamer code index these
 * tables directly. Removing a key they look up therefore throws at runtime instead of falling back
 * to a default.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HUDSys
{
    static class HUDConstVariable
    {
        #region HUD跟随设定
        public static Vector3 HUDHeapOffset = new Vector3(0, 1.5f, 0);
        #endregion

        #region HUD存活相关

        /// <summary>
        /// 不同种类的HUD的生存周期
        /// </summary>
        public const float HUDObjNormalLifeTime = 10.0f;
        public const float HUDObjCombatStreamerLifeTime = 10.0f;
        public const float HUDStreamerLifeTime = 1.0f;

        /// <summary>
        /// 当摄像机无效的时候，返回这个位置，将HUD元素推到镜头外
        /// </summary>
        public static Vector3 HUDObjectExcetionLocation = new Vector3(0, 100000, 0);





        #endregion

        #region HUD工作范围
        public const float HUDHideRang = 30f;//HUD自动做隐藏处理用
        public const float HUDHideRangAngle = 60f;//HUD自动做隐藏处理用
        public const float HUDDialogueRange = 20f;

        #endregion


        #region HUD元素书写规范

        /// <summary>
        /// HUDBase indexes this table with [], so every eHUDUnitColor that GetNameColor or
        /// AnalyzerCombatMsgColor can request needs an entry, or a KeyNotFoundException follows.
        /// The three-argument Color constructor sets alpha to 1, so Blue and White are opaque like
        /// the rest. The hex entries call HUDBase.ConvertColorFromHex during static initialization,
        /// so GameUtil must be usable when this class is first touched.
        /// </summary>
        public static Dictionary<eHUDUnitColor, Color> HUDUnitColorLib = new Dictionary<eHUDUnitColor, Color>(){
            
            {eHUDUnitColor.Red,    new Color( 1.00f, 0.235f, 0, 1.00f )},
            {eHUDUnitColor.Blue,   new Color( 0.0f, 0.0f, 1.00f ) },
            {eHUDUnitColor.Green,  new Color( 0.0f, 1.0f, 0.40f, 1.00f) },
            {eHUDUnitColor.Yellow, new Color( 1.0f, 0.992f, 0.796f, 1.00f ) },
            {eHUDUnitColor.Orange, new Color( 0.898f, 0.451f, 0.122f, 1.0f) },
            {eHUDUnitColor.White,  new Color( 1.0f, 1.0f, 1.0f ) },
            {eHUDUnitColor.NpcNameColor, new Color(1.0f ,0.788f , 0.192f ,1.0f) },
            {eHUDUnitColor.PetAttack, new Color(1.0f ,0.992f , 0.796f ,1.0f) },
            {eHUDUnitColor.Crit, new Color(1.0f ,0.871f , 0.424f ,1.0f) },
            {eHUDUnitColor.Dodge, new Color(1.0f, 0.235f, 0.0f ,1.0f) },
            {eHUDUnitColor.SunderArmor, new Color(1.0f ,0.871f , 0.424f ,1.0f) },

            {eHUDUnitColor.SelfNameColor, HUDBase.ConvertColorFromHex("29CAFFFF")},                  
            {eHUDUnitColor.LoverNameColor, HUDBase.ConvertColorFromHex("FF7AFFFF")},                  
            {eHUDUnitColor.FriendNameColor, HUDBase.ConvertColorFromHex("63FFF6FF")},                 
            {eHUDUnitColor.MemberNameColor, HUDBase.ConvertColorFromHex("E9C2A6FF")},                  
            {eHUDUnitColor.TeamerNameColor, HUDBase.ConvertColorFromHex("238E23FF")},
            {eHUDUnitColor.StrangerNameColor, HUDBase.ConvertColorFromHex("FFFFFFFF")},                 
            {eHUDUnitColor.CouldbeAttackNameColor, HUDBase.ConvertColorFromHex("E47833FF")},                  
            {eHUDUnitColor.EnemyNameColor, HUDBase.ConvertColorFromHex("FF3000FF")},
            {eHUDUnitColor.KillerNameColor, HUDBase.ConvertColorFromHex("FF3000FF")},
            {eHUDUnitColor.DeadNameColor, HUDBase.ConvertColorFromHex("A8A8A8FF")},
            {eHUDUnitColor.FamilyColor, HUDBase.ConvertColorFromHex("A6FF7AFF")}
        };

        /// <summary>
        /// The order is the priority: AnalyzeCombatMsg takes the first entry sharing a bit with the
        /// attack type, so a type holding both Crit and Dodge bits shows only the Crit text. Every
        /// entry here needs a key in HUDCombatMsgTypeResLib.
        /// </summary>
        public static List<eHUDCombatMsgType> HUDCombatMsgTypeLib = new List<eHUDCombatMsgType>()
        {
            eHUDCombatMsgType.Default,
            eHUDCombatMsgType.SunderArmor,
            eHUDCombatMsgType.Crit,
            eHUDCombatMsgType.Hit,
            eHUDCombatMsgType.Dodge
        };

        /// <summary>
        /// Strings appended in front of combat numbers. Default and Hit map to empty strings and so
        /// add no text. AnalyzeCombatMsg also looks up the Pet and Dodge keys directly, so both
        /// must stay. Several names near the end share the same value as the scheme names below, so
        /// lookups by name cannot tell them apart.
        /// </summary>
        public static Dictionary<eHUDCombatMsgType, string> HUDCombatMsgTypeResLib = new Dictionary<eHUDCombatMsgType, string>(){
            {eHUDCombatMsgType.Default,""},
            {eHUDCombatMsgType.SunderArmor, "d"},
            {eHUDCombatMsgType.Crit, "b"},
            {eHUDCombatMsgType.Hit,""},
            {eHUDCombatMsgType.Dodge, "f"},
            {eHUDCombatMsgType.Recover, "a"},

            {eHUDCombatMsgType.Pet,"e"},


            {eHUDCombatMsgType.Cure, "g"},
            {eHUDCombatMsgType.Miss, "h"},
            {eHUDCombatMsgType.Frozen, "i"},
            {eHUDCombatMsgType.Slow, "j"},
            {eHUDCombatMsgType.Speed, "k"},
            {eHUDCombatMsgType.NoMagic, "l"},
            {eHUDCombatMsgType.Bleed, "m"},
            {eHUDCombatMsgType.Fire, "n"},
            {eHUDCombatMsgType.Dizziness, "o"}
        };

        #region HUD方案名字
        /// <summary>
        /// 默认方案
        /// </summary>
        public static string HUDDefalutScheme = "HUDDefalutScheme";

        /// <summary>
        /// PVE方案
        /// </summary>
        public static string HUDPveScheme = "HUDPveScheme";

        /// <summary>
        /// Pvp方案
        /// </summary>
        public static string HUDPvpScheme = "HUDPvpScheme";


        /// <summary>
        /// 野外方案
        /// </summary>
        public static string HUDNativeScheme = "HUDPvpScheme";
        #endregion


        #endregion

    }
}
