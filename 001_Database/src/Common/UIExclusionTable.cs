/*
 * Builds a lazily initialized square table indexed by UIPanelName values; entry [i, j] true means
 * that opening panel i closes an already open panel j. Init fills a name-to-index lookup from the
 * enum and sets the default rule: opening any panel closes all others except the always-open ones.
 * It then applies exceptions that only ever clear entries to false, so the default pass must run
 * first. GetPanelTypeID turns a panel name into an index and IsPanelExclusionary reads one entry;
 * both call Init first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// 面板互斥表。
    /// 如果需要添加互斥关系，直接往后面继续添加即可。array[i, j]表示所有现在打开的界面为i，则j界面会被关闭。
    /// </summary>
    public static class UIExclusionTable
    {
        //始终保持打开的面板
        private static UIPanelName[] m_awaysOpen = new UIPanelName[]
        {
            //主体面板
            UIPanelName.MainPanel,
            //底部菜单面板
            UIPanelName.MainMenuPanel,
            //拉强面板
            UIPanelName.ForceChangePanel,
            UIPanelName.TaskTipsPanel,
            UIPanelName.TeamFasterPanel,
            UIPanelName.HUDPanel,
            UIPanelName.GuideSysPanel
        };

        //面板是否初始化
        private static bool hasInit = false;

        /// <summary>
        /// 面板互斥查找表
        /// </summary>
        private static bool[,] m_exlusionTable = new bool[(int)UIPanelName.Num, (int)UIPanelName.Num];

        /// <summary>
        /// 面板类型的id查找表
        /// </summary>
        private static Dictionary<string, int> m_UIPanelNameLut = new Dictionary<string, int>();

        /// <summary>
        /// 获取面板的类型id，方便记录，根据这个id可以从m_exlusionTable里面找到互斥关系
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static int GetPanelTypeID(string type)
        {
            // An unknown name gives -1, which IsPanelExclusionary treats as never exclusive.
            Init();
            int idx;
            if (!m_UIPanelNameLut.TryGetValue(type, out idx))
                idx = -1;
            return idx;
        }

        /// <summary>
        /// 查询界面的打开和关闭逻辑
        /// </summary>
        /// <param name="Open">要被打开的界面Id</param>
        /// <param name="exist">已经存在的界面Id</param>
        /// <returns>是否存在排斥逻辑</returns>
        public static bool IsPanelExclusionary(int Open, int exist)
        {
            Init();
            // Only negative ids are filtered here; other ids are expected to come from
            // GetPanelTypeID and so lie below UIPanelName.Num.
            if (Open < 0 || exist < 0)
                return false;
            return m_exlusionTable[Open, exist];
        }

        /// <summary>
        /// 打开任何界面时，都关闭除了指定界面以外的所有其他界面。
        /// </summary>
        /// <param name="exceptTypes"></param>
        private static void CloseAllWhenOpenAllExcept(params UIPanelName[] exceptTypes)
        {
            // Overwrites every entry. The diagonal becomes false so a panel never closes itself,
            // and the columns of excepted panels become false so opening anything leaves them
            // open; every other entry becomes true. E.g. with Num 3 and except {2}: [0,1] is true,
            // [0,2] is false and [1,1] is false.
            for (int i = 0; i < (int)UIPanelName.Num; i++)
            {
                for (int j = 0; j < (int)UIPanelName.Num; j++)
                {
                    //排除同一界面
                    bool open = (j == i) ? false : true;
                    bool hasExcept = false;
                    for (int n = 0; n < exceptTypes.Length; n++)
                    {
                        if ((int)exceptTypes[n] == j)
                        {
                            hasExcept = true;
                            break;
                        }
                    }
                    //排除界面不关闭，其余不为相同界面的都关闭
                    m_exlusionTable[i, j] = hasExcept ? false : open;
                }
            }
        }

        /// <summary>
        /// 当打开指定的界面时，关闭除了指定参数的所有界面。
        /// </summary>
        /// <param name="type"></param>
        /// <param name="exceptTypes"></param>
        private static void WhenOpenTypeDontClose(UIPanelName type, params UIPanelName[] exceptTypes)
        {
            // Writes row type, so opening type keeps each listed panel open. The loop over i only
            // checks that type's index lies in 0..Num-1; otherwise nothing is written.
            for (int i = 0; i < (int)UIPanelName.Num; i++)
            {
                if (i != (int)type)
                {
                    continue;
                }

                for (int j = 0; j < exceptTypes.Length; j++)
                {
                    m_exlusionTable[(int)type, (int)exceptTypes[j]] = false; 
                }
                return;
            }
        }

        /// <summary>
        /// 当打开参数中的界面时，不关闭指定的界面
        /// </summary>
        /// <param name="type"></param>
        /// <param name="exceptTypes"></param>
        private static void DontCloseWhenOpenType(UIPanelName type, params UIPanelName[] exceptTypes)
        {
            // Writes column type instead, so opening any listed panel keeps type open. E.g.
            // DontCloseWhenOpenType(TaskPanel, GetRewardPanel) clears [GetRewardPanel, TaskPanel].
            for (int i = 0; i < (int)UIPanelName.Num; i++)
            {
                if (i != (int)type)
                {
                    continue;
                }

                for (int j = 0; j < exceptTypes.Length; j++)
                {
                    m_exlusionTable[(int)exceptTypes[j], (int)type] = false;
                }
                return;
            }
        }


        /// <summary>
        /// 当打开参数中的界面时，不关闭任何界面。
        /// </summary>
        /// <param name="types"></param>
        private static void WhenOpenTypeDontCloseAll(params UIPanelName[] types)
        {
            // Clears whole rows, so opening any listed panel closes nothing.
            for (int i = 0; i < types.Length; i++)
            {
                for (int j = 0; j < (int)UIPanelName.Num; j++)
                {
                    m_exlusionTable[(int)types[i], j] = false;
                }
            }
        }


        /// <summary>
        /// 打开任何界面时，都不关闭参数中的界面。
        /// </summary>
        /// <param name="types"></param>
        private static void WhenOpenAllDontClose(params UIPanelName[] types)
        {
            // Clears whole columns, so opening any panel never closes the listed ones.
            for (int i = 0; i < (int)UIPanelName.Num; i++)
            {
                for (int j = 0; j < types.Length; j++)
                {
                    m_exlusionTable[i, (int)types[j]] = false;
                }
            }
        }

        /// <summary>
        /// 初始化面板关系表
        /// </summary>
        private static void Init()
        {
            // The flag is set before the table is filled, so later calls from GetPanelTypeID or
            // IsPanelExclusionary return at once and the name lookup is filled only once.
            if (hasInit)
            {
                return;
            }
            hasInit = true;
            for (int i = 0; i < (int)UIPanelName.Num; i++)
            {
                UIPanelName panelName = (UIPanelName)i;
                // The key is the enum member's name, so GetPanelTypeID expects exactly those
                // names, e.g. "MainPanel".
                string type = panelName.ToString();
                m_UIPanelNameLut.Add(type,i);
            }

            // This call must run first: it is the only one that sets entries to true, and every
            // later call only clears them.
            CloseAllWhenOpenAllExcept(m_awaysOpen);
            // Together with the line above, this means always-open panels are neither closed by
            // others nor close anything when opened.
            WhenOpenTypeDontCloseAll(m_awaysOpen);

            UIPanelName[] exceptPanels;

            //全部为红色的情况
            //NPC闲聊
            exceptPanels = new UIPanelName[] { UIPanelName.NpcShowOnePanel, UIPanelName.NpcShowTwoPanel };
            // Opening each of these panels leaves both NPC display panels open.
            WhenOpenTypeDontClose(UIPanelName.BlockedGuidePanel, exceptPanels);
            WhenOpenTypeDontClose(UIPanelName.AchievementPanel, exceptPanels);
            WhenOpenTypeDontClose(UIPanelName.NewNpcDialoguePanel,exceptPanels);
            WhenOpenTypeDontClose(UIPanelName.CopyResultPanel, exceptPanels);
            WhenOpenTypeDontClose(UIPanelName.BraveTrialsPanel, exceptPanels);
            WhenOpenTypeDontClose(UIPanelName.BattleRankPanel, exceptPanels);
            WhenOpenTypeDontClose(UIPanelName.CrossServerExploitPanel, exceptPanels);
            WhenOpenTypeDontClose(UIPanelName.ArenaPreparePanel, exceptPanels);
            WhenOpenTypeDontClose(UIPanelName.ArenaInfoPanel, exceptPanels);
            WhenOpenTypeDontClose(UIPanelName.ArenaResultPanel, exceptPanels);
            // FriendGiftPanel gets its own list of panels that it leaves open.
            WhenOpenTypeDontClose(UIPanelName.FriendGiftPanel, new UIPanelName[]
            {
                UIPanelName.AllPeopleAnswerPanel,
                UIPanelName.NewTeamPanel, 
                UIPanelName.RankPanel, 
                UIPanelName.NewFriendsPanel,
                UIPanelName.MyGuildMemberPanel,
                UIPanelName.MyGuildPanel
            });

            // Each call lets the listed panels open over the first one; here, opening
            // GetRewardPanel no longer closes TaskPanel.
            DontCloseWhenOpenType(UIPanelName.TaskPanel, UIPanelName.GetRewardPanel);
            DontCloseWhenOpenType(UIPanelName.PlayerInfoPanel, UIPanelName.ResolvePanel,UIPanelName.CarryStorePanel);
            DontCloseWhenOpenType(UIPanelName.NewFriendsPanel, UIPanelName.ApplyFriendPanel
                                  );
            // With this call and the next, opening PetUpProps, MAndPUpStarPanel or
            // MAndPRebornPanel leaves both RidePetPanel and RidePetInfoPanel open, and opening
            // RidePetInfoPanel leaves RidePetPanel open.
            DontCloseWhenOpenType(UIPanelName.RidePetPanel, UIPanelName.RidePetInfoPanel,UIPanelName.PetUpProps,UIPanelName.MAndPUpStarPanel,
                    UIPanelName.MAndPRebornPanel);
            DontCloseWhenOpenType(UIPanelName.RidePetInfoPanel, UIPanelName.PetUpProps,UIPanelName.MAndPUpStarPanel,
                    UIPanelName.MAndPRebornPanel);
            // ChatPanel may be opened over NewTeamPanel, MyRoomPanel and TSDPanel without closing
            // them.
            DontCloseWhenOpenType(UIPanelName.NewTeamPanel, 
                UIPanelName.NewTeamRecommendPanel ,UIPanelName.NewTeamInfoPanel,UIPanelName.ChatPanel);
            DontCloseWhenOpenType(
                UIPanelName.MyGuildPanel, 
                UIPanelName.GuildGodPanel,
                UIPanelName.MyGuildMemberPanel,UIPanelName.GuildShopPanel);
            DontCloseWhenOpenType(
                UIPanelName.NewMarriagePanel,
                UIPanelName.ProposePanel);
            DontCloseWhenOpenType(
                UIPanelName.MyRoomPanel, 
                UIPanelName.ChatPanel);
            DontCloseWhenOpenType(
                UIPanelName.TSDPanel, 
                UIPanelName.ChatPanel);
            // These panels close nothing when opened, so they can overlay whatever is showing.
            WhenOpenTypeDontCloseAll(
                UIPanelName.ItemJumpPanel,
                UIPanelName.ItemShowPanel,
                UIPanelName.ItemTips,
                UIPanelName.EquipTips,
                UIPanelName.HelpPanel,
                UIPanelName.FurnitureTips);
            WhenOpenTypeDontCloseAll(UIPanelName.MainMenuPanel);
            WhenOpenTypeDontCloseAll(UIPanelName.NpcShowOnePanel);

            // Clears the RevivalPanel column, so opening any panel leaves it open.
            WhenOpenAllDontClose(UIPanelName.RevivalPanel);
        }
    }
}
