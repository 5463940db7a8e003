/*
 * Looks up localized strings by numeric id or TextDef key through a singleton, with every lookup
 * ending in Dataset.LocalizeString, and maps weapon type numbers to their display text.
 */
using Database;

namespace Locale
{
    public class TextManager : Common.Singleton<TextManager>
    {
        /// <summary>
        /// Static shortcuts that go through the shared singleton instance.
        /// </summary>
        public static string GetText_S(int id)
        {
            return Common.Singleton<TextManager>.Instance.GetText(id);
        }

        public static string GetText_S(TextDef key)
        {
            return Common.Singleton<TextManager>.Instance.GetText(key);
        }

        public string GetText(TextDef key)
        {
            return GetText((int)key);
        }

        public string GetText(int id)
        {
            return Dataset.LocalizeString(id);
        }

        public string GetTextConfirm()
        {
            return GetText(TextDef.C_4);
        }

        public string GetTextCancel()
        {
            return GetText(TextDef.D_4);
        }
        /// <summary>
        /// Maps a WeaponType value to its text; any value not listed, including unknown numbers,
        /// falls back to the generic weapon text.
        /// </summary>
        public string GetWeaponTextByType(int type)
        {
            switch (type)
            {
                case (int)WeaponType.epee:
                    return GetText(TextDef.bussy_weapon_heavy_sword);
                case (int)WeaponType.sabre:
                    return GetText(TextDef.bussy_weapon_light_sword);
                case (int)WeaponType.sword_shield:
                    return GetText(TextDef.bussy_weapon_sowrd_shield);
                case (int)WeaponType.dagger:
                    return GetText(TextDef.dagger);
                case (int)WeaponType.bow:
                    return GetText(TextDef.bow);
                case (int)WeaponType.wand:
                    return GetText(TextDef.bussy_weapon_wand);
                case (int)WeaponType.staff:
                    return GetText(TextDef.bussy_weapon_truncheon);
                default:
                    return GetText(TextDef.goods_weapon);
            }
        }
    }
}
