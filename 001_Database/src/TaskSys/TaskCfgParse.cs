/*
 * Fills placeholders in a task description from configuration tables. DescParse replaces {0} with
 * the display name of the task's map, then fills {1} and {2} according to the task's sub-type from
 * target_conf or target_conf_params. Names are looked up in the monster, NPC, item or equipment
 * tables. Hand-in tasks use the two helpers, which read target_conf as id/count pairs, and a
 * placeholder whose lookup finds nothing is left in the text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Common;

namespace TaskSys
{
    /// <summary>
    /// 动态数据解析
    /// </summary>
    class TaskCfgParse
    {
        /// <summary>
        /// 将任务的描述进行替换动态数据
        /// </summary>
        /// <param name="cfg">cfgTask的数据</param>
        /// <param name="inDesc">需要被改变的内容</param>
        /// <returns>改变的内容</returns>
        public static string DescParse(Database.Cfgtask cfg,string inDesc)
        {
            eTaskSubType type = (eTaskSubType)cfg.sub_type;
            string desc = inDesc;
            
            // cfg.maps is used as the map-setting key; if no entry exists, {0} stays as it is.
            Database.Cfgmapsetting mapInfo = Database.Cfgmapsetting.Get(cfg.maps);
            if (mapInfo != null)
            {
                desc = desc.Replace("{0}", mapInfo.show_name);
            }
            switch (type)
            {
                case eTaskSubType.KillMonster:
                    Database.Cfgmonster cfgMonster = Database.Cfgmonster.Get(cfg.target_conf[0]);
                    if (cfgMonster != null)
                    {
                        desc = desc.Replace("{1}", cfgMonster.ShowName);
                    }
                    break;
                case eTaskSubType.Dialogue:
                    Database.Cfgnpc cfgDialogue = Database.Cfgnpc.Get(cfg.target_conf_params[0]);
                    if (cfgDialogue != null)
                    {
                        desc = desc.Replace("{1}", cfgDialogue.name);
                    }
                    break;
                // Collect: {1} gets the count from target_conf[1] and {2} the item name from
                // target_conf[0], so [1001, 5] gives 5 and the name of item 1001.
                case eTaskSubType.Collect:
                    desc = desc.Replace("{1}", cfg.target_conf[1].ToString());
                    Database.Cfgitem cfgCollectItem = Database.Cfgitem.Get(cfg.target_conf[0]);
                    if (cfgCollectItem != null)
                    {
                        desc = desc.Replace("{2}",cfgCollectItem.name);
                    }
                    break;
                case eTaskSubType.Gather:
                    Database.Cfgitem cfgGatherItem = Database.Cfgitem.Get(cfg.target_conf[1]);
                    if (cfgGatherItem != null)
                    {
                        desc = desc.Replace("{2}",cfgGatherItem.name);
                    }
                    desc = desc.Replace("{1}", cfg.target_conf[1].ToString());
                    break;
                // UseItem and DoSth both replace {1} with the name of item target_conf[0].
                case eTaskSubType.UseItem:
                    Database.Cfgitem cfgUseItem = Database.Cfgitem.Get(cfg.target_conf[0]);
                    if (cfgUseItem != null)
                    {
                        desc = desc.Replace("{1}",cfgUseItem.name);
                    }
                    break;
                case eTaskSubType.DoSth:
                    Database.Cfgitem cfgDoSth = Database.Cfgitem.Get(cfg.target_conf[0]);
                    if(cfgDoSth!=null)
                    {
                        desc = desc.Replace("{1}",cfgDoSth.name);
                    }
                    break;
                case eTaskSubType.HandIn:
                    // The quality name and the item list are both coloured with the quality's RGB
                    // colour, so all hand-in items show in one colour.
                    int HandInQuality = GetHandinItemQuality(cfg);
                    string sColor = Goods.GoodsValue.GetRGBColor(HandInQuality);
                    desc = desc.Replace("{1}", GameUtil.ColourStringForNGUI(sColor, Goods.GoodsValue.GetQualityColorName(HandInQuality)));
                    desc = desc.Replace("{2}", GameUtil.ColourStringForNGUI(sColor, GetHandinItemName(cfg)));
                    break;
                // Level and real-time fight tasks keep only the {0} replacement.
                case eTaskSubType.GameLevel:
                    break;
                case eTaskSubType.RealTimeFight:
                    break;
            }
            return desc;
        }

        /// <summary>
        /// Builds a list of item names from id/count pairs, returning an empty string if
        /// target_conf is empty or of odd length.
        /// </summary>
        private static string GetHandinItemName(Database.Cfgtask cfg)
        {
            string name = "";
            int[] target_conf = cfg.target_conf;
            if (target_conf.Length != 0 && target_conf.Length % 2 == 0)
            {
                Dictionary<int, int> dic_item=new Dictionary<int,int>();
                for (int i = 0; i < target_conf.Length; i = i + 2)
                {
                    // Dictionary.Add throws ArgumentException if the same id appears twice in
                    // target_conf.
                    dic_item.Add(target_conf[i], target_conf[i + 1]);
                    // Ids up to 30000 are looked up as items, and larger ones as equipment.
                    if (target_conf[i] <= 30000)
                    {
                        Database.Cfgitem tipsLabelItem = Database.Cfgitem.Get(target_conf[i]);
                        if (tipsLabelItem != null)
                        {
                            // Names are joined with a full-width comma, and the regex below strips
                            // the one left at the end; item 1001 and equipment 40001 give
                            // "name1，name2".
                            name = name + tipsLabelItem.name + "，";
                        }
                    }
                    else
                    {
                        Database.Cfgequipment tipsLabelEquipment = Database.Cfgequipment.Get(target_conf[i]);
                        if (tipsLabelEquipment != null)
                        {
                            name = name + tipsLabelEquipment.Name + "，";
                        }
                    }
                }
                name = Regex.Replace(name, @"，$", ""); 
            }
            return name;
        }

        /// <summary>
        /// Uses the same pair walk as GetHandinItemName, and the quality of the last id found in
        /// either table wins. It returns 0 when no id is found or when the array is empty or of odd
        /// length.
        /// </summary>
        private static int GetHandinItemQuality(Database.Cfgtask cfg)
        {
            int quality = 0;
            int[] target_conf = cfg.target_conf;
            if (target_conf.Length != 0 && target_conf.Length % 2 == 0)
            {
                Dictionary<int, int> dic_item=new Dictionary<int,int>();
                for (int i = 0; i < target_conf.Length; i = i + 2)
                {
                    dic_item.Add(target_conf[i], target_conf[i + 1]);
                    if (target_conf[i] <= 30000)
                    {
                        Database.Cfgitem tipsLabelItem = Database.Cfgitem.Get(target_conf[i]);
                        if (tipsLabelItem != null)
                        {
                            quality = tipsLabelItem.quality;
                        }
                    }
                    else
                    {
                        Database.Cfgequipment tipsLabelEquipment = Database.Cfgequipment.Get(target_conf[i]);
                        if (tipsLabelEquipment != null)
                        {
                            quality = tipsLabelEquipment.QualityType;
                        }
                    }
                }
            }
            return quality;
        }
    }
}
