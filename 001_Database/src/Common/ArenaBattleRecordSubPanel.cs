/*
 * Arena battle record popup. SetBattleNotes clears earlier labels, writes a combo-kill summary
 * into one label, and clones a hidden sample label for each match entry that belongs to the local
 * player. Layout is deferred: creating a label sets m_markReposition to REPOSITION. Update then
 * steps that value through WAITING and RECENTER on later frames before RefreshLabelPos stacks the
 * labels downward from the top anchor and resets the scroll view. Showing and closing only toggle
 * the GameObject.
 */
using System.Collections.Generic;
using System.Text;
using Common.CommonHelper;
using Locale;
using Network.Messages;
using UnityEngine;


namespace Common
{
    public class ArenaBattleRecordSubPanel : MonoBehaviour
    {
        /// <summary>
        /// Active means the local player issued the challenge (m_isChallenge); the RankChanged
        /// variants are chosen when m_rank1 differs from m_rank2. DEFAULT leaves the tip empty, so
        /// no label is made.
        /// </summary>
        enum BattleResultType
        {
            DEFAULT = -1,
            Active_Win_RankChanged,
            Active_Win_RankNoChange,
            Active_Loose,
            Inactive_Win,
            Inactive_Loose_RankChanged,
            Inactive_Loose_RankNoChange,
        }

        /// <summary>
        /// Position for the next label; RefreshLabelPos moves it down after placing each label, and
        /// ResetlabelStartPos returns it to the anchor.
        /// </summary>
        Vector3 m_labelStartPos = Vector3.zero;
        /// <summary>
        /// Labels cloned by this panel; ClearBattleNotes destroys them.
        /// </summary>
        List<UILabel> m_battleMainInfos = new List<UILabel>();
        Transform tempTran;
        private UIScrollView m_dragableLabelComponentUIScrollView;
        private GameObject m_sampleLabel;
        /// <summary>
        /// Extra vertical gap added below each label's height when stacking.
        /// </summary>
        const int m_labelAppendSpacing = 20;

        /// <summary>
        /// Frame-by-frame layout stage driven by Update.
        /// </summary>
        private ArenaPanel.RePositionTransition m_markReposition;

        private UILabel m_comboKillLabel;
        /// <summary>
        /// Finds the children before Start runs, because ResetlabelStartPos does nothing while the
        /// scroll view reference is null.
        /// </summary>
        void Awake()
        {
            tempTran = this.transform;
            InitPanelObjs();
        }

        void Start()
        {
            ResetlabelStartPos();
        }

        void Update()
        {
            // One transition per frame: REPOSITION to WAITING, then WAITING to RECENTER, then
            // RECENTER to DEFAULT with layout on the third frame. A label added in between sets
            // REPOSITION again and restarts the count.
            if (m_markReposition == ArenaPanel.RePositionTransition.REPOSITION)
            {
                m_markReposition = ArenaPanel.RePositionTransition.WAITING;
                return;
            }

            if (m_markReposition == ArenaPanel.RePositionTransition.WAITING)
            {
                m_markReposition = ArenaPanel.RePositionTransition.RECENTER;
                return;
            }

            if (m_markReposition == ArenaPanel.RePositionTransition.RECENTER)
            {
                m_markReposition = ArenaPanel.RePositionTransition.DEFAULT;
                RefreshLabelPos();
                return;
            }

        }

        void InitPanelObjs()
        {
            m_dragableLabelComponentUIScrollView = UIHelps.GetComponentInChild<UIScrollView>(tempTran, "DragableLabel_Component");
            m_sampleLabel = UIHelps.GetGameObject(tempTran, "DragableLabel_Component/SampleLabel");
            if (m_sampleLabel != null)
            {
                // The sample is only a template for clones, so it stays hidden.
                m_sampleLabel.SetActive(false);
            }
            m_comboKillLabel = UIHelps.GetComponentInChild<UILabel>(tempTran, "DragableLabel_Component2/Label");

            UIHelps.CreateMaskCollider(UIHelps.GetGameObject(tempTran, "BackGround"));

            // The close button hides the panel through OnClick_CloseBattleRecordPanel.
            UIHelps.SetUIEventVoidDelegate(UIHelps.GetGameObject(tempTran, "CloseBtn"), OnClick_CloseBattleRecordPanel, true);
        }

        void InitFonts()
        {
            UILabel title_lbl = UIHelps.GetComponentInChild<UILabel>(this.transform, "tittle/text");
            if (title_lbl != null)
            {
                title_lbl.text = TextManager.GetText_S(TextDef.common_Arena_BattleRecord);
            }
        }

        public void OnClick_ShowBattleRecordPanel(GameObject go)
        {
            SetShowPanelStep(true);
        }

        void OnClick_CloseBattleRecordPanel(GameObject go)
        {
            SetShowPanelStep(false);
        }

        /// <summary>
        /// Update does not run on an inactive GameObject, so a pending layout waits until the panel
        /// is shown.
        /// </summary>
        void SetShowPanelStep(bool toShow)
        {
            this.gameObject.SetActive(toShow);
        }

        void OnClick_FightingBack(GameObject sender)
        {
        }

        /// <summary>
        /// Always clears first, so a null argument leaves the panel empty.
        /// </summary>
        public void SetBattleNotes(GS2U_BattleNotes battleNotes)
        {
            ClearBattleNotes();
            if (battleNotes != null)
            {
                ShowBattleNotes(battleNotes);
            }
        }

        void ShowBattleNotes(GS2U_BattleNotes battleNotes)
        {
            if (battleNotes != null)
            {
                // The combo text is built only when both the list and the label exist, and it
                // replaces the label's whole text.
                if (battleNotes.m_lsInfo != null && m_comboKillLabel != null)
                {
                    var strBuilder = new StringBuilder();

                    for (int i = 0; i < battleNotes.m_lsInfo.Count; i++)
                    {
                        LadderLS one = battleNotes.m_lsInfo[i];
                        if (one != null)
                        {
                            // Entries with m_isTerminator use ComboKillMsg2 with a yellow role
                            // name and a green target name; the others describe a streak of
                            // m_ls_times.
                            if (one.m_isTerminator)
                            {
                                strBuilder.Append(string.Format(TextManager.GetText_S(TextDef.common_Arena_ComboKillMsg2),
                                                                YellowStr(one.m_roleName),
                                                                GreenStr(one.m_targetName.ToString())));
                                strBuilder.Append('\n');
                            }
                            else
                            {
                                var tipPrefix = string.Empty;
                                bool isSpec = false;
                                // Example: 7 falls in the second band and gets Tip2; 11 gets Tip3
                                // and is flagged so Tip4 is appended. Values of 5 or less,
                                // including 0, get Tip1.
                                if (one.m_ls_times <= 5)
                                {
                                    tipPrefix = GreenStr(TextManager.GetText_S(TextDef.common_Arena_ComboKillTip1));
                                }
                                else if (one.m_ls_times <= 10)
                                {
                                    tipPrefix = GreenStr(TextManager.GetText_S(TextDef.common_Arena_ComboKillTip2));
                                }
                                else
                                {
                                    tipPrefix = GreenStr(TextManager.GetText_S(TextDef.common_Arena_ComboKillTip3));
                                    isSpec = true;
                                }

                                // The arguments are passed in order: yellow role name, green
                                // prefix, green streak count.
                                strBuilder.Append(string.Format(TextManager.GetText_S(TextDef.common_Arena_ComboKillMsgOptimised),
                                                                YellowStr(one.m_roleName),
                                                                tipPrefix,
                                                                GreenStr(one.m_ls_times.ToString())));
                                if (isSpec)
                                {
                                    strBuilder.Append(WhiteStr(TextManager.GetText_S(TextDef.common_Arena_ComboKillTip4)));
                                }
                                strBuilder.Append('\n');
                            }
                        }
                    }

                    m_comboKillLabel.text = strBuilder.ToString();
                }

                // Each m_selfInfo entry goes to CreateLabelComponent; entries that are not the
                // local player's return null and add nothing.
                if (battleNotes.m_selfInfo != null)
                {
                    for (int i = 0; i < battleNotes.m_selfInfo.Count; i++)
                    {
                        CreateLabelComponent(battleNotes.m_selfInfo[i]);
                    }
                }
            }
        }

        void ClearBattleNotes()
        {
            // Resets the start position so the next layout begins at the anchor again.
            ResetlabelStartPos();
            if (m_battleMainInfos != null)
            {
                // Destroys the labels from the last index down, then empties the list.
                for (int i = m_battleMainInfos.Count - 1; i >= 0; i--)
                {
                    var label = m_battleMainInfos[i];
                    if (label != null)
                    {
                        GameObject.Destroy(label.gameObject);
                    }
                }

                m_battleMainInfos.Clear();
            }

        }

        UILabel CreateLabelComponent(LadderMatchInfo curInfo)
        {
            //如果是自身
            if (curInfo != null)
            {
                BattleResultType battleResultType = BattleResultType.DEFAULT;
                bool isWin = false;
                string tip = string.Empty;

                ulong roleId = curInfo.m_roleID;
                var localPlayer = GameUtil.GetLocalPlayer();
                // The ulong id is compared as a string with the local player's role id.
                if (localPlayer != null && localPlayer.GetProp_RoleID() == roleId.ToString())
                {
                    bool isActive = curInfo.m_isChallenge;
                    isWin = curInfo.m_isWin;
                    // Example: a challenger who won with m_rank1 5 and m_rank2 3 gets
                    // Active_Win_RankChanged, and rank 3 is shown; a defender who lost with equal
                    // ranks gets Inactive_Loose_RankNoChange.
                    if (isActive)
                    {
                        if (isWin)
                        {
                            battleResultType = curInfo.m_rank1 != curInfo.m_rank2 ? BattleResultType.Active_Win_RankChanged : BattleResultType.Active_Win_RankNoChange;
                        }
                        else
                        {
                            battleResultType = BattleResultType.Active_Loose;
                        }
                    }
                    else
                    {
                        if (!isWin)
                        {
                            battleResultType = curInfo.m_rank1 != curInfo.m_rank2 ? BattleResultType.Inactive_Loose_RankChanged : BattleResultType.Inactive_Loose_RankNoChange;
                        }
                        else
                        {
                            battleResultType = BattleResultType.Inactive_Win;
                        }
                    }


                    // Only the two RankChanged cases pass m_rank2 as a second format argument.
                    switch (battleResultType)
                    {
                        case BattleResultType.Active_Loose:
                            tip = string.Format(WhiteStr(TextManager.GetText_S(TextDef.common_Arena_MyChallengeInfoActive_Failed1)), RedStr(curInfo.m_targetName));
                            break;
                        case BattleResultType.Inactive_Win:
                            tip = string.Format(WhiteStr(TextManager.GetText_S(TextDef.common_Arena_MyChallengeInfoInactive_Succ1)), RedStr(curInfo.m_targetName));
                            break;
                        case BattleResultType.Active_Win_RankChanged:
                            tip = string.Format(WhiteStr(TextManager.GetText_S(TextDef.common_Arena_MyChallengeInfoActive_Succ2)), RedStr(curInfo.m_targetName),
                                                                                                                                    RedStr(curInfo.m_rank2.ToString()));
                            break;
                        case BattleResultType.Active_Win_RankNoChange:
                            tip = string.Format(WhiteStr(TextManager.GetText_S(TextDef.common_Arena_MyChallengeInfoActive_Succ1)), RedStr(curInfo.m_targetName));
                            break;
                        case BattleResultType.Inactive_Loose_RankChanged:
                            tip = string.Format(WhiteStr(TextManager.GetText_S(TextDef.common_Arena_MyChallengeInfoInactive_Failed2)), RedStr(curInfo.m_targetName),
                                                                                                                                  RedStr(curInfo.m_rank2.ToString()));
                            break;
                        case BattleResultType.Inactive_Loose_RankNoChange:
                            tip = string.Format(WhiteStr(TextManager.GetText_S(TextDef.common_Arena_MyChallengeInfoInactive_Failed1)), RedStr(curInfo.m_targetName));
                            break;
                    }
                }

                // A label is cloned only when the tip is non-empty and both the template and
                // scroll view exist; AddChild places the clone under the scroll view.
                if (m_dragableLabelComponentUIScrollView != null && m_sampleLabel != null && !string.IsNullOrEmpty(tip))
                {
                    GameObject one = NGUITools.AddChild(m_dragableLabelComponentUIScrollView.gameObject, m_sampleLabel);
                    if (one != null)
                    {
                        one.SetActive(true);
                        UILabel partLbl = one.GetComponent<UILabel>();
                        if (partLbl != null)
                        {
                            partLbl.enabled = true;
                            partLbl.text = tip;
                            m_battleMainInfos.Add(partLbl);
                            // Positioning is left to Update rather than done here.
                            m_markReposition = ArenaPanel.RePositionTransition.REPOSITION;
                            return partLbl;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Places each label at the current start position, then moves the start down by its height
        /// plus 20. Example: anchor y 0 and label heights 30 and 40 put the labels at 0 and -50,
        /// leaving the start at -110.
        /// </summary>
        void RefreshLabelPos()
        {
            if (m_battleMainInfos != null)
            {
                for (int i = 0; i < m_battleMainInfos.Count; i++)
                {
                    UILabel one = m_battleMainInfos[i];
                    if (one != null)
                    {
                        one.transform.localPosition = m_labelStartPos;
                        m_labelStartPos.y = m_labelStartPos.y - one.height - m_labelAppendSpacing;
                    }
                }
            }
            if (m_dragableLabelComponentUIScrollView != null)
            {
                // The scroll view is reset after its children move.
                m_dragableLabelComponentUIScrollView.ResetPosition();
            }
        }

        /// <summary>
        /// Changes the start only when both the scroll view and the anchor are found; otherwise the
        /// previous value, at first Vector3.zero, stays.
        /// </summary>
        void ResetlabelStartPos()
        {
            if (m_dragableLabelComponentUIScrollView != null)
            {
                UIWidget startAnchor = UIHelps.GetComponentInChild<UIWidget>(this.transform, "DragableLabel_Component/TopAnchorWidget");
                if (startAnchor != null)
                {
                    m_labelStartPos = startAnchor.transform.localPosition;
                }
            }
        }

        /// <summary>
        /// Each color helper wraps the text through UIHelps.GetUILabelColorStr with one fixed
        /// color.
        /// </summary>
        string WhiteStr(string msg)
        {
            return UIHelps.GetUILabelColorStr(msg, Color.white);
        }
        string RedStr(string msg)
        {
            return UIHelps.GetUILabelColorStr(msg, Color.red);
        }
        string YellowStr(string msg)
        {
            return UIHelps.GetUILabelColorStr(msg, Color.yellow);
        }
        string GreenStr(string msg)
        {
            return UIHelps.GetUILabelColorStr(msg, Color.green);
        }
    }
}
