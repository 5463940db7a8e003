using Database;
using Locale;
using UnityEngine;

namespace Goods
{
    /// <summary>
    /// Values for goods: global settings (globalsetup rows, with the caller's default when a row
    /// is missing), the colours and names of the qualities (0 white, 1 green, 2 blue, 3 purple,
    /// 4 orange, 5 red) and the price factors of equipment.
    /// </summary>
    public static class GoodsValue
    {
        private static readonly string[] s_qualityRGB = { "ffffff", "39d34a", "3b9cf5", "c65bf0", "f7941d", "f23c3c" };
        private static readonly string[] s_qualityEffectRGB = { "3a3a3a", "0f4a16", "0f2f5a", "3f1652", "5a3206", "5a0f0f" };
        private static readonly TextDef[] s_qualityNames = { TextDef.quality0, TextDef.quality1, TextDef.quality2, TextDef.quality3, TextDef.quality4, TextDef.quality5 };

        #region 全局配置

        public static int GetInt(string name, int defaultValue = 0)
        {
            return Cfgglobalsetup.Get(name) == null ? defaultValue : Cfgglobalsetup.GetInt(name);
        }

        public static float GetFloat(string name, float defaultValue)
        {
            return Cfgglobalsetup.Get(name) == null ? defaultValue : Cfgglobalsetup.GetFloat(name);
        }

        public static float[] GetFloatArray(string name, float[] defaultValue)
        {
            float[] values = Cfgglobalsetup.Get(name) == null ? null : Cfgglobalsetup.GetFloatArray(name);
            return values == null || values.Length == 0 ? defaultValue : values;
        }

        /// <summary>
        /// Bag slots opened for a new role.
        /// </summary>
        public static int GetDefaultBox()
        {
            return GetInt("bag_defaultbox", 40);
        }
        #endregion

        #region 品质

        private static int QualityIndex(int quality)
        {
            return Mathf.Clamp(quality, 0, s_qualityRGB.Length - 1);
        }

        /// <summary>
        /// The quality's colour as NGUI writes it, "rrggbb".
        /// </summary>
        public static string GetRGBColor(int quality)
        {
            return s_qualityRGB[QualityIndex(quality)];
        }

        public static Color GetColor(int quality)
        {
            return ToColor(s_qualityRGB[QualityIndex(quality)]);
        }

        public static Color GetTipsNameColor(int quality)
        {
            return GetColor(quality);
        }

        /// <summary>
        /// Outline colour of a name in the quality's colour.
        /// </summary>
        public static Color GetEffectColor(int quality)
        {
            return ToColor(s_qualityEffectRGB[QualityIndex(quality)]);
        }

        public static string GetQualityName(int quality)
        {
            return TextManager.GetText_S(s_qualityNames[QualityIndex(quality)]);
        }

        public static string GetQualityColorName(int quality)
        {
            return "[" + GetRGBColor(quality) + "]" + GetQualityName(quality) + "[-]";
        }

        private static Color ToColor(string rgb)
        {
            int value = System.Convert.ToInt32(rgb, 16);
            return new Color(((value >> 16) & 0xff) / 255f, ((value >> 8) & 0xff) / 255f, (value & 0xff) / 255f, 1f);
        }
        #endregion

        #region 名称

        public static string GetEquipTypeName(int part)
        {
            return ((EquipmentDefine.EquipmentType)part).ToString();
        }

        /// <summary>
        /// Class 0 is equipment for every class.
        /// </summary>
        public static string GetEquipType(int equipClass, int part)
        {
            return equipClass > 0 ? GetEquipCareer(equipClass) + " " + GetEquipTypeName(part) : GetEquipTypeName(part);
        }

        public static string GetEquipCareer(int career)
        {
            return PlayerCareer.GetCareerName(career);
        }

        public static string GetItemType(int itemType)
        {
            return ((Item_TypeID)itemType).ToString();
        }
        #endregion

        #region 价格

        private static float GetIndexed(string name, int index, float defaultValue)
        {
            float[] values = GetFloatArray(name, null);
            if (values == null || values.Length == 0)
                return defaultValue;
            return values[Mathf.Clamp(index, 0, values.Length - 1)];
        }

        /// <summary>
        /// Price factor of a quality.
        /// </summary>
        public static float GetQualityValue(int quality)
        {
            return GetIndexed("equip_qualityvalue", quality, 1f);
        }

        /// <summary>
        /// Price factor of an equipment part.
        /// </summary>
        public static float GetPartValue(int part)
        {
            return GetIndexed("equip_partvalue", part, 1f);
        }

        /// <summary>
        /// Price factor of an enhancement level.
        /// </summary>
        public static float GetIntensify(int level)
        {
            return GetIndexed("equip_intensify", level, 1f);
        }

        /// <summary>
        /// Bonus of a quality on base properties: 0.2 raises them by a fifth.
        /// </summary>
        public static float GetQualityImprove(int quality)
        {
            return GetIndexed("equip_qualityimprove", quality, 0f);
        }

        /// <summary>
        /// Factor of a buying price.
        /// </summary>
        public static float GlobalOut()
        {
            return GetFloat("price_out", 1f);
        }

        /// <summary>
        /// Factor of a selling price.
        /// </summary>
        public static float GlobalIn()
        {
            return GetFloat("price_in", 1f);
        }

        /// <summary>
        /// Share of the price paid back on a sale.
        /// </summary>
        public static float GetSellOff()
        {
            return GetFloat("price_selloff", 1f);
        }
        #endregion
    }
}
