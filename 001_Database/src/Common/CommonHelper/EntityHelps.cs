/*
 * Static helpers that find the local player, its PK mode and the scene camera. GetLP and
 * getMainCamera read WorldState.activeScene and give null when no scene is active, and
 * GetLP_RoleID builds on GetLP. The PK mode is read from LPersistentData.props instead, and
 * FlagStrToCN turns a PKFlag into localized text.
 */
using UnityEngine;
using PelnoTra;
using Locale;

namespace Common.CommonHelper
{
    public static class EntityHelps
    {
        /// <summary>
        /// Filled by the first lookup that finds a camera; Unity's == null also reports a destroyed
        /// camera as null, which triggers a fresh lookup.
        /// </summary>
        private static Camera m_mainCamera = null;

        public static LocalPlayer GetLP()
        {
            Scene worldScene = WorldState.activeScene;
            if (worldScene != null)
            {
                return worldScene.GetLocalPlayer();
            }
            return null;
        }

        /// <summary>
        /// roleID静态属性返回
        /// </summary>
        public static bool GetLP_RoleID(ref ulong roleID)
        {
            // roleID is written only on success; with no player or no props it keeps the caller's
            // value and false is returned.
            LocalPlayer lp = GetLP();
            if(null != lp && null != lp.props)
            {
                roleID = lp.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                return true;
            }
            return false;
        }

        public static PKFlag GetLocalPlayerPKMode()
        {
            // Peace mode is returned when no persistent props are loaded.
            PKFlag flag = PKFlag.PeaceMode;
            RolePropertyComponent props = LPersistentData.props;
            if (props != null)
            {
                flag = (PKFlag)props.GetBaseProp<int>(RolebaseAttribute.PKMode);
            }
            return flag;
        }
        public static string FlagStrToCN(PKFlag flag)
        {
            // Default text, kept for any flag the switch does not match.
            string returnString = TextManager.GetText_S(TextDef.skill_defaultMode);
            switch (flag)
            {
                case PKFlag.PeaceMode:
                    returnString = TextManager.GetText_S(TextDef.skill_peaceMode);
                    break;
                case PKFlag.GuildMode:
                    returnString = TextManager.GetText_S(TextDef.C_5);
                    break;
                case PKFlag.TeamMode:
                    returnString = TextManager.GetText_S(TextDef.skill_sSlaughteMode);
                    break;
                default:
                    break;
            }
            return returnString;
        }

        public static Camera getMainCamera
        {
            get
            {
                if (m_mainCamera == null)
                {
                    Scene scene = WorldState.activeScene;
                    if (scene != null)
                        m_mainCamera = scene.camera;
                }
                return m_mainCamera;
            }
        }
    }
}
