/*
 * Builds the list of ways to gain experience: one row for each config entry that the player can
 * use now. Awake does all the work in one pass. It finds the grid and the two templates, filters
 * the config table in CheckValid, then copies the row template once per kept entry in Init. Each
 * entry's ralation_ui pair, a menu type followed by a sub id, decides whether the row is kept.
 * When the row's button is clicked, the same pair is handed to ImproveForcePanel.OpenOtherPanel.
 */
using Common;
using Database;
using Daily;
using System.Collections.Generic;
using UnityEngine;

namespace ImproveFoece
{
    public class GetExp : MonoBehaviour
    {
        /// <summary>
        /// Parent that receives every row copy.
        /// </summary>
        private UIGrid grid;
        /// <summary>
        /// Row template, copied once per kept entry; starTmp is copied once per star.
        /// </summary>
        private GameObject clone;
        private GameObject starTmp;

        void Awake()
        {
            grid = transform.Find("List/Grid").GetComponent<UIGrid>();

            clone = transform.Find("Clone").gameObject;

            starTmp = transform.Find("starTmp").gameObject;

            // The rows are built only once, here; no method in this class rebuilds them later.
            List<CfgAccessresources_exp> validList = CheckValid();
            Init(validList);
        }

        /// <summary>
        /// Scans config ids from 1 through rowCount inclusive and skips ids with no row. Daily
        /// entries use ralation_ui[1] both as the daily config id and as the DailyType. They are
        /// kept only if that config exists, the player level is at least its level, and the daily
        /// info exists and is valid. For example, a level 30 player skips a daily whose level is
        /// 35. Other entries are kept when the menu in ralation_ui[0] is active.
        /// </summary>
        private List<CfgAccessresources_exp> CheckValid()
        {
            int playerLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            List<CfgAccessresources_exp> validInfoList = new List<CfgAccessresources_exp>();
            CfgDailyInterface dailyCfgInfo = null;
            CfgAccessresources_exp cfgExpInfo = null;
            DailyInfo dailyInfo = null;
            for (int i = 1; i <= CfgAccessresources_exp.rowCount; i++)
            {
                cfgExpInfo = CfgAccessresources_exp.Get(i);
                if (cfgExpInfo == null)
                    continue;

                if (cfgExpInfo.ralation_ui[0] == (int)TMenuType.Daily)
                {
                    dailyCfgInfo = CfgDailyInterface.Get(cfgExpInfo.ralation_ui[1]);
                    dailyInfo = DailyManager.Instance.GetDailyInfo((DailyType)cfgExpInfo.ralation_ui[1]);
                    if (dailyCfgInfo == null
                        || playerLevel < dailyCfgInfo.level
                        || dailyInfo == null || !dailyInfo.isValid)
                        continue;

                    validInfoList.Add(cfgExpInfo);
                }
                else
                {
                    if (MainMenuPanel.IsMenuActive((TMenuType)cfgExpInfo.ralation_ui[0]))
                    validInfoList.Add(cfgExpInfo);
                }
            }

            return validInfoList;
        }

        private void Init(List<CfgAccessresources_exp> list)
        {
            Transform clone; 
            CfgAccessresources_exp itemInfo;
            for (int i = 0; i < list.Count; i++)
            {
                itemInfo = list[i];
                clone = NGUITools.AddChild(grid.gameObject, this.clone).transform;
                clone.gameObject.SetActive(true);
                // Each row copy is named after its position in the filtered list, so the first row
                // is named "0".
                clone.name = i.ToString();

                clone.Find("name").GetComponent<UILabel>().text = itemInfo.name;
                clone.Find("desc").GetComponent<UILabel>().text = itemInfo.desc;
                SetStars(clone.Find("stars").GetComponent<UIGrid>(), itemInfo.star);
                UIResourPath.SetAllIcon(ResourceType.Item, clone.Find("Icon").GetComponent<UISprite>(), itemInfo.icon.ToString());

                GameObject btn = clone.Find("Btn").gameObject;
                // The config row is stored on the button so that ClickBtn can read it back.
                UICustomDataHolder.Get(btn).data = itemInfo;
                UIEventListener.Get(btn).onClick = ClickBtn;
            }
        }

        private void ClickBtn(GameObject obj)
        {
            // If the stored data is missing or of another type, the as-cast gives null and the
            // click does nothing.
            CfgAccessresources_exp info = UICustomDataHolder.Get(obj).data as CfgAccessresources_exp;
            if (info == null)
                return;

            ImproveForcePanel.OpenOtherPanel((TMenuType)info.ralation_ui[0], info.ralation_ui[1]);
        }

        /// <summary>
        /// Adds one star copy per point of the count, so a count of 3 gives three stars and 0 or
        /// less gives none. Reposition then lays the stars out in the row's own grid.
        /// </summary>
        private void SetStars(UIGrid grid, int stars)
        {
            for (int i = 0; i < stars; i++)
            {
                NGUITools.AddChild(grid.gameObject, starTmp).SetActive(true);
            }
            grid.Reposition();
        }

    }

}
