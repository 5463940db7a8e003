using System;
using System.Collections.Generic;
using Common;
using Database;
using UnityEngine;

/// <summary>
/// Shows the special rewards (config rows with showpanel set: items, equipment, fashions, pets)
/// one at a time, each until the player taps it, before the ordinary reward list. Show queues a
/// reward; ItemShowOrdinary runs its action once the queue has been shown (at once when it is
/// empty). showModel tells panels with a 3D model to hide theirs while the show is up.
/// </summary>
public class SpicalShowPanel : UIScene
{
    private class ShowEntry
    {
        public string name;
        public Action onEnd;
    }

    public static Action<bool> showModel;

    private static Queue<ShowEntry> s_entries = new Queue<ShowEntry>();
    private static List<Action> s_ordinaryActions = new List<Action>();
    private static SpicalShowPanel s_panel;

    private UILabel m_name;
    private ShowEntry m_current;

    #region Static
    public static void Show(Cfgitem item, Action onEnd = null)
    {
        Enqueue(item != null && item.showpanel != 0, item == null ? null : item.name, onEnd);
    }

    public static void Show(Cfgequipment equipment, Action onEnd = null)
    {
        Enqueue(equipment != null && equipment.showpanel != 0, equipment == null ? null : equipment.Name, onEnd);
    }

    public static void Show(Cfgfashion fashion, Action onEnd = null)
    {
        Enqueue(fashion != null && fashion.showpanel != 0, fashion == null ? null : fashion.name, onEnd);
    }

    public static void Show(Cfgpet pet, Action onEnd = null)
    {
        Enqueue(pet != null && pet.showpanel != 0, pet == null ? null : pet.PetName, onEnd);
    }

    /// <summary>
    /// Runs action after the special rewards queued so far have been shown.
    /// </summary>
    public static void ItemShowOrdinary(Action action)
    {
        if (action == null)
        {
            return;
        }
        if (s_panel == null && s_entries.Count == 0)
        {
            action();
            return;
        }
        s_ordinaryActions.Add(action);
    }

    /// <summary>
    /// A reward that is not special is not shown; its onEnd runs at once.
    /// </summary>
    private static void Enqueue(bool special, string name, Action onEnd)
    {
        if (!special)
        {
            if (onEnd != null)
            {
                onEnd();
            }
            return;
        }
        ShowEntry entry = new ShowEntry();
        entry.name = name;
        entry.onEnd = onEnd;
        s_entries.Enqueue(entry);
        if (s_panel == null)
        {
            s_panel = UIManager.Instance.OpenScene<SpicalShowPanel>("UI/Panel/SpicalShowPanel/SpicalShowPanel", true, true);
            if (s_panel == null)
            {
                // Without a panel nothing can be shown: the queue and the waiting actions run on.
                RunAll();
            }
        }
    }

    private static void RunAll()
    {
        while (s_entries.Count > 0)
        {
            ShowEntry entry = s_entries.Dequeue();
            if (entry.onEnd != null)
            {
                entry.onEnd();
            }
        }
        List<Action> actions = new List<Action>(s_ordinaryActions);
        s_ordinaryActions.Clear();
        for (int i = 0; i < actions.Count; i++)
        {
            actions[i]();
        }
    }
    #endregion

    protected override void OnUIResLoaded()
    {
        m_name = rootTransform.Find("Anchor/Offset/Name").GetComponent<UILabel>();
        UIEventListener.Get(rootTransform.Find("Anchor/Offset/Bg").gameObject).onClick = OnClickNext;
        if (showModel != null)
        {
            showModel(true);
        }
        ShowNext();
    }

    private void ShowNext()
    {
        if (s_entries.Count == 0)
        {
            m_current = null;
            UIManager.Instance.CloseScene(this);
            return;
        }
        m_current = s_entries.Dequeue();
        m_name.text = m_current.name;
    }

    private void OnClickNext(GameObject go)
    {
        // The shown reward's onEnd runs before the next one, so the ordinary actions that run
        // when the last one closes come after it.
        if (m_current != null && m_current.onEnd != null)
        {
            m_current.onEnd();
        }
        ShowNext();
    }

    /// <summary>
    /// Closing ends the show: what is still queued is dropped with its onEnd run, then the
    /// ordinary actions run.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (s_panel == this)
        {
            s_panel = null;
        }
        if (showModel != null)
        {
            showModel(false);
        }
        RunAll();
    }
}
