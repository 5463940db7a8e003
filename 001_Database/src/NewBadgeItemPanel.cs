/*
 * Shows a popup for a badge: its completion percentage, its name, and a badge sprite over a
 * background whose fill shrinks as items are collected. OnOpen fills it and starts a timer
 * coroutine on a shared host. After DisplayTime seconds PlayTween slides and shrinks the panel
 * toward the achievement icon on MainPanel, and a second coroutine closes it when the tween ends.
 * Clicking the badge opens the badge tab of the achievement panel and closes the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

public class NewBadgeItemPanel : UIScene
{
    public int m_badgeId = 0;
    UILabel m_badgePercent;
    UILabel m_badgeName;
    UISprite m_badgeSp;
    UISprite m_badgeBgSp;

    const int DisplayTime = 5;
    const float TweenDuration = 0.5f;
    Coroutine m_closeCoro = null;
    /// <summary>
    /// Reuses an open popup if there is one, so a new badge replaces the one shown and restarts its
    /// timer.
    /// </summary>
    public static NewBadgeItemPanel Open(int index)
    {
        NewBadgeItemPanel ui = UIManager.Instance.FindUISceneByType<NewBadgeItemPanel>();
        if (ui == null)
        {
            ui = UIManager.Instance.OpenScene<NewBadgeItemPanel>("UI/Panel/AchievementPanel/NewBadgeItemPanel", false);
        }
        else
        {
            ui.gameObject.SetActive(true);
        }
        ui.OnOpen(index);
        return ui;
    }

    public static void Close()
    {
        NewBadgeItemPanel aPanel = UIManager.Instance.FindUISceneByType<NewBadgeItemPanel>();
        if (aPanel != null)
        {
            UIManager.Instance.CloseScene(aPanel);
        }
    }

    protected override void OnUIResLoaded()
    {
        Transform offset = this.rootTransform.FindChild("Offset").transform;
        Transform badgeItem = offset.transform.FindChild("BadgeItem");
        m_badgePercent = badgeItem.transform.FindChild("Percent").GetComponent<UILabel>();
        m_badgeName = badgeItem.transform.FindChild("Name").GetComponent<UILabel>();
        m_badgeSp = badgeItem.transform.FindChild("Badge").GetComponent<UISprite>();
        m_badgeBgSp = badgeItem.transform.FindChild("BadgeBg").GetComponent<UISprite>();
        UIEventListener.Get(badgeItem.gameObject).onClick += OnClickBadge;
    }

    void OnOpen(int id)
    {
        m_badgeId = id;
        // Owned items come from the manager's m_dicBadge list for the badge's map; a map with no
        // entry counts as zero owned.
        AchievementManager.BadgeItem badgeItemInfo = new AchievementManager.BadgeItem(Database.Cfgachievecollection.Get(m_badgeId));
        int totolGetCount = badgeItemInfo.m_badgeInfo.GetItems().Count;
        List<uint> listAchieve = null;
        Singleton<AchievementManager>.Instance.m_dicBadge.TryGetValue(badgeItemInfo.m_badgeInfo.map, out listAchieve);
        int cureGetCount = 0;
        if (listAchieve != null)
            cureGetCount = listAchieve.Count;
        // For example, 2 of 5 items gives 0.4 and the label shows 40; Mathf.Ceil rounds up, so 1
        // of 3 shows 34.
        float donePercent = (float)(cureGetCount) / (float)totolGetCount;
        m_badgePercent.text = Common.StringUtils.CombineString(AchievementPanel.BadgeDoneStr, Mathf.Ceil(donePercent * 100).ToString(), " %");
        m_badgeName.text = badgeItemInfo.m_badgeInfo.describe;

        m_badgeSp.spriteName = badgeItemInfo.m_badgeInfo.pic;
        m_badgeSp.MakePixelPerfect();

        m_badgeBgSp.spriteName = badgeItemInfo.m_badgeInfo.pic;
        m_badgeBgSp.MakePixelPerfect();
        // At 0.4 done, fillAmount is 0.6; Clamp01 keeps the value between 0 and 1.
        m_badgeBgSp.fillAmount = Mathf.Clamp01(1 - donePercent);

        // On reopen the running timer is stopped and both tweens are reset, so a popup already
        // flying away returns to its start pose before the new timer runs.
        if (m_closeCoro != null)
        {
            Common.Root.coro.StopCoroutine(m_closeCoro);
            ResetTween(base.rootGameObject.GetComponent<TweenPosition>());
            ResetTween(base.rootGameObject.GetComponent<TweenScale>());
        }
        m_closeCoro = Common.Root.coro.StartCoroutine(DelayCloseNoClick());
    }

    /// <summary>
    /// Disabling the tweener after the reset keeps it from playing until it is started again.
    /// </summary>
    void ResetTween(UITweener tween)
    {
        if (tween == null)
            return;
        tween.ResetToBeginning();
        tween.enabled = false;
    }

    void PlayTween()
    {
        TweenPosition tween = base.rootGameObject.GetComponent<TweenPosition>();
        if (tween == null)
            tween = base.rootGameObject.AddComponent<TweenPosition>();
        tween.from = base.rootTransform.localPosition;

        Transform target = UIManager.Instance.FindUISceneByType<MainPanel>().TopRight.FindChild("ActivityOffset/Achievement");
        if (target != null && this.rootTransform != null)
        {
            // The target is changed into the space of this panel's parent, the same space as the
            // local start point read just above.
            Transform parent = this.rootTransform.parent;
            tween.to = parent != null ? parent.InverseTransformPoint(target.position) : target.position;
            tween.duration = TweenDuration;
            tween.PlayForward();

            TweenScale scale = base.rootGameObject.GetComponent<TweenScale>();
            if (scale == null)
                scale = base.rootGameObject.AddComponent<TweenScale>();
            scale.to = new Vector3(0.1f, 0.1f, 0.1f);
            scale.duration = TweenDuration;
            scale.PlayForward();
        }
    }

    /// <summary>
    /// The coroutines run on Common.Root.coro rather than on this component, so the this != null
    /// check, Unity's test for a destroyed object, covers a panel closed during the wait.
    /// </summary>
    IEnumerator DelayCloseNoClick()
    {
        yield return new WaitForSeconds(DisplayTime);
        if (this != null)
        {
            this.PlayTween();
            m_closeCoro = Common.Root.coro.StartCoroutine(DelayCloseAfterTween());
        }
    }

    IEnumerator DelayCloseAfterTween()
    {
        // If PlayTween found no target, nothing moves, but the popup still closes after
        // TweenDuration.
        yield return new WaitForSeconds(TweenDuration);
        if (this != null)
        {
            UIManager.Instance.CloseScene(this);
        }
    }
    void OnClickBadge(GameObject go)
    {
        // 到成就系统徽章界面
        AchievementPanel aPanel = SinglePanelMgr.Instance.AchievementPanel;
        // The panel's list is replaced with the badge-type schedules before the badge toggle is
        // chosen.
        aPanel.m_achieveList = Singleton<AchievementManager>.Instance.GetOrdedSchedulesByType((int)(AchievementBaseItem.AchiType.ACHI_BADGE));
        aPanel.SetBeginToggle(AchievementPanel.AchiToggleType.Badge);
        UIManager.Instance.CloseScene(this);
    }
}
