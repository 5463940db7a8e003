/*
 * Builds resource paths for an entity's visible parts from its equipment data and the config
 * tables. GetSkinPath resolves each part from the equipped item. When that item has no config, it
 * falls back to the career's base model. GetFashionPath resolves fashion items instead, and uses
 * GetSkinPath for weapon names and for the face when no fashion head is set. Both dictionary
 * overloads keep only non-empty paths, so a missing part shows up as an absent key rather than an
 * empty value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelnoTra;
using Database;

namespace PelroTo
{
    public static class EntitySkinUtils
    {
        /// <summary>
        /// Covers Body, Head, Face, RightHand, LeftHand and Wing. Mount is only reachable through
        /// the single-part overload.
        /// </summary>
        public static Dictionary<SkinComponentsType, string> GetSkinPath(EquipDataForEntity equipData)
        {
            Dictionary<SkinComponentsType, string> ret = new Dictionary<SkinComponentsType, string>();
            string path = null;

            path = GetSkinPath(SkinComponentsType.Body, equipData);
            if(!string.IsNullOrEmpty(path))
            {
                ret.Add(SkinComponentsType.Body, path);
            }

            path = null;
            path = GetSkinPath(SkinComponentsType.Head, equipData);
            if (!string.IsNullOrEmpty(path))
            {
                ret.Add(SkinComponentsType.Head, path);
            }

            path = null;
            path = GetSkinPath(SkinComponentsType.Face, equipData);
            if (!string.IsNullOrEmpty(path))
            {
                ret.Add(SkinComponentsType.Face, path);
            }

            path = null;
            path = GetSkinPath(SkinComponentsType.RightHand, equipData);
            if (!string.IsNullOrEmpty(path))
            {
                ret.Add(SkinComponentsType.RightHand, path);
            }

            path = null;
            path = GetSkinPath(SkinComponentsType.LeftHand, equipData);
            if (!string.IsNullOrEmpty(path))
            {
                ret.Add(SkinComponentsType.LeftHand, path);
            }

            path = null;
            path = GetSkinPath(SkinComponentsType.Wing, equipData);
            if (!string.IsNullOrEmpty(path))
            {
                ret.Add(SkinComponentsType.Wing, path);
            }

            return ret;
        }

        /// <summary>
        /// Works in two stages. The first switch uses the equipped item's config and returns when
        /// it is found. A missing config breaks out to the second switch, which builds the career's
        /// default for Head, Face, Body and the hands. Wing and Mount return "" instead of falling
        /// back.
        /// </summary>
        public static string GetSkinPath(SkinComponentsType type, EquipDataForEntity equipData)
        {
            switch (type)
            {
                case SkinComponentsType.Body:
                    {
                        Cfgequipment cfg = Cfgequipment.GetFromDict(equipData._body);
                        if (cfg != null)
                        {
                            return "Prefab/role/"+cfg.GetBodyName((int)equipData._sex);
                        }
                        break;
                    }
                case SkinComponentsType.RightHand:
                    {
                        Cfgequipment cfg = Cfgequipment.GetFromDict(equipData._weapon);
                        if (cfg != null)
                        {
                            // true selects the right-hand name, here and in GetBaseWeaponName
                            // below. When the config exists but names no weapon, the result is ""
                            // and there is no fallback to the career weapon.
                            var wepName = cfg.GetWeaponName(true);
                            if (!string.IsNullOrEmpty(wepName))
                            {
                                return "Prefab/role/" + wepName;
                            }
                            return "";
                        }
                        break;
                    }
                case SkinComponentsType.LeftHand:
                    {
                        Cfgequipment cfg = Cfgequipment.GetFromDict(equipData._weapon);
                        if (cfg != null)
                        {
                            var wepName = cfg.GetWeaponName(false);
                            if (!string.IsNullOrEmpty(wepName))
                            {
                                return "Prefab/role/" + wepName;
                            }
                            return "";
                        }
                        break;
                    }
                case SkinComponentsType.Head:
                    {
                        // Head uses the equipped head ID, not a fashion item.
                        Cfgbasic_head cfg = Cfgbasic_head.Get(equipData._head);
                        if (cfg != null)
                        {
							return "Prefab/role/"+cfg.GetHeadModelName((int)equipData._race, (int)equipData._sex);
                        }
                        break;
                    }
                case SkinComponentsType.Face:
                    {
                        // The face texture name is the head model name with "fashion/head"
                        // replaced by "face", so "fashion/head/h1" gives "Textures/Face/face/h1".
                        // If the expression fashion config exists, "_" plus its model name is
                        // appended. Without a head config, the career default below is used, and
                        // it has no expression suffix.
                        Cfgfashion cfg = Cfgfashion.Get(equipData._fashionExpression);
                        string headName = "";
                        Cfgbasic_head head = Cfgbasic_head.Get(equipData._head);
                        if (head != null)
                        {
                            headName = head.GetHeadModelName((int)equipData._race, (int)equipData._sex);
                            headName = headName.Replace("fashion/head", "face");
                            return "Textures/Face/" + headName
                                    + (cfg == null ? "" : "_" + cfg.GetModelName((int)equipData._race, (int)equipData._sex, (int)equipData._career,false));
                        }
                        break;
                    }
                case SkinComponentsType.Wing:
                    {
                        Cfgwing cfgWing = Cfgwing.GetByStage(equipData._wing);
                        if (cfgWing == null)
                            return "";
                        // Combines the race number with the wing model ID for that race. Race 2
                        // with model ID 5 gives "Prefab/role/wing/wing_2_5".
                        return "Prefab/role/wing/wing_" + ((int)equipData._race).ToString() + "_" + cfgWing.GetWingModelIDByRace((int)equipData._race);
                    }
                case SkinComponentsType.Mount:
                    {
                        Cfgpet cfgPet = Cfgpet.Get(equipData._mount);
                        if (cfgPet == null)
                            return "";
                        return "Prefab/role/monster/m_" + cfgPet.MountModelID;
                    }
                default:
                    break;
            }

            // Reached only when the first switch broke out: either the equipped item's config was
            // not found, or the type is one the first switch does not handle, which ends as "".
            string ret = "";
            switch (type)
            {
                case SkinComponentsType.Head:
                    {
                        // The default head comes from the career's base_head. These lookups assume
                        // the career and head configs exist.
                        Cfgbasic_head head = Cfgbasic_head.Get(Cfgplayer_desc.Get((int)equipData._career).base_head);
                        return "Prefab/role/" + head.GetHeadModelName((int)equipData._race, (int)equipData._sex);
                    }
                case SkinComponentsType.Face:
                    {
                        string headName = Cfgbasic_head.Get(Cfgplayer_desc.Get((int)equipData._career).base_head)
                            .GetHeadModelName((int)equipData._race, (int)equipData._sex);
                        headName = headName.Replace("fashion/head", "face");
                        return "Textures/Face/" + headName;
                    }

                case SkinComponentsType.Body:
                    // The default body depends only on career and sex.
                    return "Prefab/role/" + Cfgplayer_desc.GetBaseModelName((int)equipData._career, (int)equipData._sex);
                case SkinComponentsType.RightHand:
                    ret = Cfgplayer_desc.GetBaseWeaponName((int)equipData._career, true);
                    if (!string.IsNullOrEmpty(ret))
                    {
                        return "Prefab/role/" + ret;
                    }
                    return "";
                case SkinComponentsType.LeftHand:
                    ret = Cfgplayer_desc.GetBaseWeaponName((int)equipData._career, false);
                    if (!string.IsNullOrEmpty(ret))
                    {
                        return "Prefab/role/" + ret;
                    }
                    return "";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Calls GetFashionPath for each slot and collects the non-empty results. GoddessShape is
        /// included, Mount is not.
        /// </summary>
        public static Dictionary<SkinComponentsType, string> GetFashionPath(EquipDataForEntity equipData)
        {
            Dictionary<SkinComponentsType, string> dict = new Dictionary<SkinComponentsType, string>();//refactor for performance

            // Skips empty paths and overwrites a key that already exists.
            var addToDic = new Action<SkinComponentsType,string>((type, _path) =>
            {
                if(!string.IsNullOrEmpty(_path))
                {
                    if (dict.ContainsKey(type))
                        dict[type] = _path;
                    else
                        dict.Add(type, _path);
                }
                return;
            });

            string path = "";
            path = GetFashionPath(SkinComponentsType.Body, equipData);
            addToDic(SkinComponentsType.Body, path);

            path = GetFashionPath(SkinComponentsType.Head, equipData);
            addToDic(SkinComponentsType.Head, path);

            path = GetFashionPath(SkinComponentsType.LeftHand, equipData);
            addToDic(SkinComponentsType.LeftHand, path);

            path = "";
            path = GetFashionPath(SkinComponentsType.RightHand, equipData);
            addToDic(SkinComponentsType.RightHand, path);

            path = GetFashionPath(SkinComponentsType.Wing, equipData);
            addToDic(SkinComponentsType.Wing, path);

            path = GetFashionPath(SkinComponentsType.GoddessShape, equipData);
            addToDic(SkinComponentsType.GoddessShape, path);

            // Without a fashion head, the face comes from the regular head through GetSkinPath, so
            // it can still get an expression suffix. With a fashion head whose config is missing,
            // no Face entry is added and there is no fallback.
            if(equipData._fashionHead != 0)
            {
                path = GetFashionPath(SkinComponentsType.Face, equipData);
                addToDic(SkinComponentsType.Face, path);
            }
            else
            {
                path = GetSkinPath(SkinComponentsType.Face, equipData);
                addToDic(SkinComponentsType.Face, path);
            }

            return dict;
        }

        /// <summary>
        /// Body, Wing, GoddessShape and Head each look up their own fashion ID and return "" when
        /// that ID has no config. Face and the two hands build their paths from other names.
        /// </summary>
        public static string GetFashionPath(SkinComponentsType type, EquipDataForEntity equipData)
        {
            switch (type)
            {
                case SkinComponentsType.Body:
                    {
                        Cfgfashion cfg = Cfgfashion.Get(equipData._fashionBody);
                        if (cfg == null)
                            return "";

                        return "Prefab/role/" + cfg.GetModelName((int)equipData._race, (int)equipData._sex, (int)equipData._career);
                    }
                case SkinComponentsType.Wing:
                    {
                        Cfgfashion cfg = Cfgfashion.Get(equipData._fashionWing);
                        if (cfg == null)
                            return "";

                        return "Prefab/role/" + cfg.GetModelName((int)equipData._race, (int)equipData._sex, (int)equipData._career);
                    }
                case SkinComponentsType.GoddessShape:
                    {
                        Cfgfashion cfg = Cfgfashion.Get(equipData._fashionSprite);
                        if (cfg == null)
                            return "";

                        return "Prefab/role/" + cfg.GetModelName((int)equipData._race, (int)equipData._sex, (int)equipData._career);
                    }
                case SkinComponentsType.Head:
                    {
                        Cfgfashion cfg = Cfgfashion.Get(equipData._fashionHead);
                        if (cfg == null)
                            return "";

                        return "Prefab/role/" + cfg.GetModelName((int)equipData._race, (int)equipData._sex, (int)equipData._career);
                    }
                case SkinComponentsType.Face:
                    {
                        // The expression is optional, but the fashion head config and a non-empty
                        // model name are both required.
                        Cfgfashion cfgExp = Cfgfashion.Get(equipData._fashionExpression);
                        Cfgfashion cfg = Cfgfashion.Get(equipData._fashionHead);
                        if (cfg == null)
                            return "";

                        var fashionHeadModelName = cfg.GetModelName((int)equipData._race, (int)equipData._sex, (int)equipData._career);
                        if (fashionHeadModelName == "")
                            return "";
                        
                        string headName = fashionHeadModelName;
                        headName = headName.Replace("fashion/head", "face");
                        return "Textures/Face/" + headName
                                    + (cfgExp == null ? "" : "_" + cfgExp.GetModelName((int)equipData._race, (int)equipData._sex, (int)equipData._career));
                    }
                case SkinComponentsType.RightHand:
                case SkinComponentsType.LeftHand:
                    {
                        // Starts from the regular weapon path and swaps in the fashion weapon
                        // model. A missing fashion weapon config or an empty regular path gives
                        // "".
                        string path = GetSkinPath(type, equipData);
                        Cfgfashion cfgWeapon = Cfgfashion.Get(equipData._fashionWeapon);
                        if (cfgWeapon == null || string.IsNullOrEmpty(path))
                            return "";

                        // 去掉开头 /model/xxx 样式的末尾 /
                        path = System.Text.RegularExpressions.Regex.Replace(path, @"^(?!/)\S+/(?=\w+$)", "");

                        // 替换武器编号
                        string weaponModel = cfgWeapon.GetModelName((int) equipData._race, (int) equipData._sex, (int) equipData._career);
                        // The first regex strips the directories and leaves the last segment, and
                        // this one replaces its trailing number. With model "7",
                        // "Prefab/role/w_sword_3" becomes "w_sword_3" and then "w_sword_7".
                        path = System.Text.RegularExpressions.Regex.Replace(path, @"_\d+$", string.Format("_{0}", weaponModel));

                        // 加上前缀
                        if (!System.Text.RegularExpressions.Regex.IsMatch(path, @"w_\S+_\d+$"))
                        {
                            // Adds the prefix when it is missing: "sword_3" becomes "sword_7"
                            // above and then "w_sword_7" here.
                            path = string.Format("w_{0}", path);
                        }

                        // Gives, for example, "Prefab/role/fashion/weapon/w_sword_7".
                        return string.Format("Prefab/role/fashion/weapon/{0}", path);
                    }
                default:
                    break;
            }

            return "";
        }
    }
}
