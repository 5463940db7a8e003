/*
 * Keeps the player's title collection and shows it on a panel. Static network handlers hold a
 * shared store of owned titles, with limited-time ones kept in a separate dictionary. A live panel
 * lists every configured word and effect title as owned or unowned, shows the three equipped word
 * slots with their combined text and decoration effects, and equips or removes titles by writing
 * the local player's title attributes. The panel reacts through the attribute-change signal,
 * flying a word into its slot before refreshing. Awake registers the static callbacks that let
 * network handlers refresh the live panel, and OnDestroy clears them and sends the final slot and
 * effect choices to the server.
 */
using UnityEngine;
using Common;

public class TitleSystemPanel : MonoBehaviour
{
#region Network
    /// <summary>
    /// Merges a full owned-title list into the shared store. Entries whose config type1 is 3, the
    /// Limite value of TType, go into s_limiyeInfo keyed by id, a later copy replacing an earlier
    /// one. All other entries are appended to s_info without clearing it or checking for
    /// duplicates. Entries that are null or have no config are dropped.
    /// </summary>
    public static void OnRecvTitleInfoList(Network.Messages.GS2U_OwnTitleList info)
    {
        // s_info starts null, and no panel may have run Awake yet, so the store is created here on
        // demand.
        if (s_info == null)
            s_info = new Network.Messages.GS2U_OwnTitleList();

        if (s_info.m_titleInfoList == null)
            s_info.m_titleInfoList = new System.Collections.Generic.List<Network.Messages.TitleInfo>();

        if (info != null && info.m_titleInfoList != null)
        {
            int limite_type = 3;
            for (int i = 0; i < info.m_titleInfoList.Count; ++i)
            {
                Network.Messages.TitleInfo t_info = info.m_titleInfoList[i];
                if (t_info != null)
                {
                    Database.Cfgtitlesystem cfg_title = Database.Cfgtitlesystem.Get(t_info.m_titleID);
                    if (cfg_title != null)
                    {
                        if (cfg_title.type1 == limite_type)
                        {
                            // 限时
                            s_limiyeInfo[t_info.m_titleID] = t_info;
                        }
                        else
                        {
                            s_info.m_titleInfoList.Add(t_info);
                        }
                    }
                }
            }
        }

        // Both callbacks are set only while a panel is alive. With id 0 the state callback
        // refreshes the equipped slots at once, and the get callback rebuilds the lists, both of
        // them if no config exists for id 0.
        if (_OnTitleStateChanged != null)
        {
            _OnTitleStateChanged(0, 0);
        }

        if (_OnGetTitle != null)
        {
            _OnGetTitle(0, 0);
        }
    }

    /// <summary>
    /// Adds one newly granted title and shows a system prompt of the form "text: title name".
    /// Limited titles go to s_limiyeInfo and TitleLimitePanel and do not notify the panel. Word and
    /// effect titles join the owned list and make the open panel rebuild only that title's type
    /// list.
    /// </summary>
    public static void OnRecvAddTitleInfo(Network.Messages.GS2U_AddTitle info)
    {
        if (s_info == null)
            s_info = new Network.Messages.GS2U_OwnTitleList();

        if (info != null)
        {
            if (s_info.m_titleInfoList == null)
                s_info.m_titleInfoList = new System.Collections.Generic.List<Network.Messages.TitleInfo>();

            // An id without a config is ignored entirely, including the prompt.
            Database.Cfgtitlesystem cfg_title = Database.Cfgtitlesystem.Get(info.m_titleID);
            if (cfg_title != null)
            {
                Network.Messages.TitleInfo t_info = new Network.Messages.TitleInfo();
                t_info.m_titleID = info.m_titleID;
                t_info.m_endTime = info.m_endTime;

                string msg = "";
                // Limited and effect titles share the effect prompt text; only word titles use the
                // word text.
                if (cfg_title.type1 == (int)TType.Limite)
                {
                    msg = Locale.TextManager.GetText_S(Locale.TextDef.title_get_effect);
                    s_limiyeInfo[info.m_titleID] = t_info;
                    TitleLimitePanel.ChangeLimiteTitle(info.m_titleID, t_info);
                }
                else
                {
                    if (cfg_title.type1 == (int)TType.Word)
                    {
                        msg = Locale.TextManager.GetText_S(Locale.TextDef.title_get_word);
                    }
                    else
                    {
                        msg = Locale.TextManager.GetText_S(Locale.TextDef.title_get_effect);
                    }

                    // The id is added only if it is not already owned, so a repeated grant still
                    // prompts but leaves a single entry.
                    if (s_info.m_titleInfoList.Find(a => { return a.m_titleID == info.m_titleID; }) == null)
                    {
                        s_info.m_titleInfoList.Add(t_info);
                    }

                    if(_OnGetTitle != null)
                    {
                        _OnGetTitle(info.m_titleID, 0);
                    }
                }

                msg = msg + ": " + cfg_title.title;

                // The prompt is shown whether or not a title panel is open.
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, msg);
            }
        }
    }

    /// <summary>
    /// Acts only on limited-time titles. An id not found in s_limiyeInfo, including one held in the
    /// owned list, is ignored.
    /// </summary>
    public static void OnRecvDelTitleInfo(Network.Messages.GS2U_DelTitle info)
    {
        if (info != null)
        {
            Network.Messages.TitleInfo limite_info;
            if (s_limiyeInfo.TryGetValue(info.m_titleID, out limite_info))
            {
                s_limiyeInfo.Remove(info.m_titleID);
                TitleLimitePanel.ChangeLimiteTitle(info.m_titleID, null);
            }
        }
    }
#endregion

#region tools
    /// <summary>
    /// Builds the local player's displayed title by concatenating the configured text of slots 1-3
    /// in order. An empty or unknown slot leaves its array entry null, which adds nothing, so slot
    /// texts "A", none and "C" give "AC". The color and floor slot configs are returned through
    /// effects. With no active scene or local player it returns "" and an empty list, and effects
    /// is never null.
    /// </summary>
    public static string GetTitle(out System.Collections.Generic.List<Database.Cfgtitlesystem> effects)
    {
        effects = new System.Collections.Generic.List<Database.Cfgtitlesystem>();
        var titles = new string[MaxSlot];
        var scene = WorldState.activeScene;
        var lp = scene != null ? scene.GetLocalPlayer() : null;
        if (lp != null)
        {
            Database.Cfgtitlesystem title;
            title = Database.Cfgtitlesystem.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot1));
            if(title != null)
            {
                titles[0] = title.title;
            }
            title = Database.Cfgtitlesystem.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot2));
            if (title != null)
            {
                titles[1] = title.title;
            }
            title = Database.Cfgtitlesystem.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot3));
            if (title != null)
            {
                titles[2] = title.title;
            }
            title = Database.Cfgtitlesystem.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.TitleColorSlot));
            if (title != null)
            {
                effects.Add(title);
            }
            title = Database.Cfgtitlesystem.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.TitleFloorSlot));
            if (title != null)
            {
                effects.Add(title);
            }
        }

        var result = "";
        for (var i = 0; i < MaxSlot; ++i)
            result += titles[i];
        return result;
    }

    /// <summary>
    /// Empties both stores but keeps the objects, so the code that reads them still finds them
    /// allocated.
    /// </summary>
    public static void ClearTitleData()
    {
        if(s_limiyeInfo != null)
        {
            s_limiyeInfo.Clear();
        }
        if(s_info != null)
        {
            if(s_info.m_titleInfoList != null)
            {
                s_info.m_titleInfoList.Clear();
            }
        }
    }
#endregion

    /// <summary>
    /// Caches the grids, the combined title label and the per-slot labels by child path, and wires
    /// each slot's click with its 1-based number. It then builds the lists and the equipped view
    /// before registering the static callbacks and the attribute signal. A missing child leaves the
    /// matching field null.
    /// </summary>
    void Awake()
    {
        // word list
        var _wordGrid = transform.FindChild("Word/List/Grid");
        m_wordGrid = _wordGrid == null ? null : _wordGrid.GetComponent<UIGrid>();

        // effect list
        var _effectGrid = transform.FindChild("Effect/List/Grid");
        m_effectGrid = _effectGrid == null ? null : _effectGrid.GetComponent<UIGrid>();

        var _titleView = transform.FindChild("Title/Val");
        m_titleView = _titleView == null ? null : _titleView.GetComponent<UILabel>();

        // set title slot
        var _slots = transform.FindChild("Slot");
        // Without the Slot node no slot labels are cached and no slot can be clicked.
        if(_slots)
        {
            for(int i = 0; i < MaxSlot; ++i)
            {
                var _slot = _slots.FindChild("Slot" + (i + 1));
                if( _slot)
                {
                    var la = UIEventListener.Get(_slot.gameObject);
                    // OnClickSlot reads this 1-based number back as the slot index.
                    la.parameter = (i + 1);
                    la.onClick = OnClickSlot;
                }

                var _val = _slot == null ? null : _slot.FindChild("Val");
                m_titleLabel[i] = _val == null ? null : _val.GetComponent<UILabel>();
            }
        }

        // SetupUI reads s_info.m_titleInfoList directly, so the store must exist before the first
        // build below.
        if (s_info == null)
            s_info = new Network.Messages.GS2U_OwnTitleList();

        if (s_info.m_titleInfoList == null)
            s_info.m_titleInfoList = new System.Collections.Generic.List<Network.Messages.TitleInfo>();

        //刷新UI
        SetupUI();
        SetupEquiped();

        // The callbacks are static, so network handlers reach whichever panel assigned them last.
        _OnTitleStateChanged = new OnTitleStateChanged(OnStateChanged);
        _OnGetTitle = new OnGetTitle(OnGetNewTitle);

        Game.Sig.property.slot_AttributeChange_int += OnLpAttrChanged_int;
    }

    /// <summary>
    /// Detaches from the signal and callbacks, then sends the current slot choices and the color
    /// and edge effect choices as one message. The effect-subtype entry of m_effectSetting is not
    /// part of the message.
    /// </summary>
    void OnDestroy()
    {
        Game.Sig.property.slot_AttributeChange_int -= OnLpAttrChanged_int;

        _OnTitleStateChanged = null;
        _OnGetTitle = null;

        if (s_info != null && s_info.m_titleInfoList != null)
        {
            var msg = new Network.Messages.U2GS_ChangeTitleState();
            msg.m_titleSlot1 = (ushort)m_slotSetting[0];
            msg.m_titleSlot2 = (ushort)m_slotSetting[1];
            msg.m_titleSlot3 = (ushort)m_slotSetting[2];
            msg.m_colorSlot = (ushort)m_effectSetting[(int)TSubType.Color];
            msg.m_floorSlot = (ushort)m_effectSetting[(int)TSubType.Edge];
            Network.Networker.Instance.SendMessage(msg);
        }
    }

    /// <summary>
    /// Reacts only to the local player's five title attributes. OnStateChanged animates only for
    /// states 1-3, which this formula gives for TitleSlot1 to TitleSlot3 when those values are
    /// consecutive, as the slot arithmetic in OnClickTitle also assumes.
    /// </summary>
    void OnLpAttrChanged_int(PelnoTra.Character owner, RolebaseAttribute attr, int value, bool relativeValue)
    {
        if (owner != null && owner.IsLocal())
        {
            if (attr == RolebaseAttribute.TitleSlot1
                || attr == RolebaseAttribute.TitleSlot2
                || attr == RolebaseAttribute.TitleSlot3
                || attr == RolebaseAttribute.TitleColorSlot
                || attr == RolebaseAttribute.TitleFloorSlot
                )
            {
                OnStateChanged(value, (int)attr - (int)RolebaseAttribute.TitleSlot1 + 1);
            }
        }
    }

    /// <summary>
    /// For a word title that has a grid item and a slot label for state 1-3, flies a copy of the
    /// item's label to that slot and refreshes the equipped view when the tween ends. In every
    /// other case it refreshes at once.
    /// </summary>
    void OnStateChanged(int id, int state)
    {
        var title = Database.Cfgtitlesystem.Get(id);
        if (title != null && title.type1 == (int)TType.Word && m_wordGrid != null)
        {
            var title_item = m_wordGrid.transform.FindChild(title.id.ToString());
            var title_pos = state > 0 && state <= 3 && m_titleLabel[state - 1] != null ? m_titleLabel[state - 1].transform : null;
            // m_flyLabel holds the labels in flight. A second change for the same title text while
            // one is still moving skips the animation and refreshes immediately.
            var isExsit = m_flyLabel.Find(o => { return o.text == title.title; }) != null;
            if (title_item != null && title_pos != null && !isExsit)
            {
                var go = GameObject.Instantiate(title_item.FindChild("Val").gameObject) as GameObject;
                go.transform.parent = transform;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                go.transform.position = title_item.position;
                var word = go.AddMissingComponent<UILabel>();
                word.text = title.title;
                m_flyLabel.Add(word);

                // Duration grows with world distance at 0.5 seconds per unit, so a 1.2-unit trip
                // takes 0.6 seconds. The final true makes the tween target a world-space position.
                var distance = Vector3.Distance(title_item.position, title_pos.position);
                TweenPosition.Begin(go, 0.5f * distance, title_pos.position, true).onFinished.Add(new EventDelegate(delegate()
                    {
                        if (s_info != null) SetupEquiped();
                        if (go != null) GameObject.DestroyImmediate(go);
                        m_flyLabel.Remove(word);
                    }));
                // Returns here so SetupEquiped runs only from the finish callback, after the word
                // arrives.
                return;
            }
        }

        if (s_info != null)
        {
            SetupEquiped();
        }
    }

    /// <summary>
    /// Rebuilds only the list for the new title's type, and both lists for an id with no config. A
    /// Limite type matches neither branch in SetupUI, so nothing is rebuilt for it.
    /// </summary>
    void OnGetNewTitle(int id, int state)
    {
        var title = Database.Cfgtitlesystem.Get(id);
        if (s_info != null)
        {
            SetupUI(title == null ? TType.End : (TType)title.type1);
        }
    }

    /// <summary>
    /// Orders configs by ascending rank, so ranks 3, 1, 2 sort to 1, 2, 3.
    /// </summary>
    int CompareRank(Database.Cfgtitlesystem a, Database.Cfgtitlesystem b)
    {
        if (a.rank > b.rank)
        {
            return 1;
        }
        else if (a.rank == b.rank)
        {
            return 0;
        }
        return -1;
    }

    /// <summary>
    /// Copies the local player's slot attributes into m_slotSetting and m_effectSetting, which keep
    /// their old values if there is no local player. It then updates the three slot labels and
    /// rebuilds the combined title view with its effects. The effect array is indexed by TSubType,
    /// so Color and Edge land at indexes 1 and 3.
    /// </summary>
    void SetupEquiped()
    {
        var scene = WorldState.activeScene;
        var lp = scene != null ? scene.GetLocalPlayer() : null;
        if (lp != null)
        {
            m_slotSetting[0] = lp.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot1);
            m_slotSetting[1] = lp.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot2);
            m_slotSetting[2] = lp.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot3);
            m_effectSetting[(int)TSubType.Color] = lp.props.GetBaseProp<int>(RolebaseAttribute.TitleColorSlot);
            m_effectSetting[(int)TSubType.Edge] = lp.props.GetBaseProp<int>(RolebaseAttribute.TitleFloorSlot);
        }

        for (int i = 0; i < m_slotSetting.Length; ++i)
        {
            if (m_titleLabel[i] != null)
            {
                if (m_slotSetting[i] == 0)
                {
                    m_titleLabel[i].text = Locale.TextManager.GetText_S(Locale.TextDef.title_empty);
                }
                else
                {
                    var title = Database.Cfgtitlesystem.Get(m_slotSetting[i]);
                    // An id with no config leaves the label's previous text in place.
                    if (title != null)
                    {
                        m_titleLabel[i].text = title.title;
                    }
                }
            }
        }

        // Builds the combined text from the labels just set, in slot order and skipping empty
        // slots.
        var str = "";
        for (int i = 0; i < MaxSlot; ++i)
        {
            if (m_slotSetting[i] == 0)
            {
                m_titleLabel[i].text = Locale.TextManager.GetText_S(Locale.TextDef.title_empty);
            }
            else if (m_titleLabel[i] != null)
            {
                str += m_titleLabel[i].text;
            }
        }

        // Hides every sibling under the view's parent first, including edge and effect nodes left
        // by earlier SetupEffect calls. SetupEffect turns the still-chosen ones back on.
        if (m_titleView)
        {
            for (int i = 0; i < m_titleView.transform.parent.childCount; ++i)
            {
                m_titleView.transform.parent.GetChild(i).gameObject.SetActive(false);
            }

            m_titleView.overflowMethod = UILabel.Overflow.ResizeFreely;

            m_titleView.text = str;
            m_titleView.color = Color.white;
            m_titleView.transform.gameObject.SetActive(true);
            // Effects are applied in TSubType order. A Color effect finds this same "Val" label
            // and rewrites its text with color markup. The width+20 and height+10 values set the
            // box that Edge sprites are placed beside.
            for (int i = 0; i < m_effectSetting.Length; ++i)
            {
                var effect = Database.Cfgtitlesystem.Get(m_effectSetting[i]);
                if (effect != null)
                {
                    SetupEffect(effect, m_titleView.transform.parent.gameObject, str, 5, m_titleView.width + 20, m_titleView.height + 10, Color.white);
                }
            }
        }
    }

    /// <summary>
    /// Splits every configured title into owned and unowned buckets for words and for effects,
    /// keyed true or false by whether s_info lists its id. It then rebuilds the word list, the
    /// effect list or, for End, both. Limited titles and other types fall into no bucket.
    /// </summary>
    void SetupUI(TType type = TType.End)
    {
        var wordAll = new System.Collections.Generic.Dictionary<bool, System.Collections.Generic.List<Database.Cfgtitlesystem>>();
        var effectAll = new System.Collections.Generic.Dictionary<bool, System.Collections.Generic.List<Database.Cfgtitlesystem>>();
        wordAll[true] = new System.Collections.Generic.List<Database.Cfgtitlesystem>();
        wordAll[false] = new System.Collections.Generic.List<Database.Cfgtitlesystem>();
        effectAll[true] = new System.Collections.Generic.List<Database.Cfgtitlesystem>();
        effectAll[false] = new System.Collections.Generic.List<Database.Cfgtitlesystem>();

        var all = Database.Cfgtitlesystem.GetAll();
        for (int i = 0; i < all.Length; ++i)
        {
            var title = all[i];
            // Exists scans the owned list once per config, so the cost grows with the number of
            // configs times the number of owned titles.
            bool exsit = s_info.m_titleInfoList.Exists((info) => { return info.m_titleID == title.id; });
            if (title.type1 == (int)TType.Word)
            {
                wordAll[exsit].Add(title);
            }
            else if (title.type1 == (int)TType.Effect)
            {
                effectAll[exsit].Add(title);
            }
        }

        if (type == TType.Word || type == TType.End)
        {
            SetupList(wordAll, m_wordGrid);
        }
        
        if (type == TType.Effect || type == TType.End)
        {
            SetupList(effectAll, m_effectGrid);
        }
    }

    /// <summary>
    /// Uses the grid's first child as the template for new items, so the grid needs at least one
    /// child. Each bucket is sorted by rank, and both buckets share one running index, so the
    /// second bucket's items continue after the first's.
    /// </summary>
    void SetupList(System.Collections.Generic.Dictionary<bool, System.Collections.Generic.List<Database.Cfgtitlesystem>> titles, UIGrid grid)
    {
        if (grid != null && titles != null)
        {
            var idx = 0;

            float offsetY = 0;

            var gridT = grid.transform;
            var tmpl = gridT == null ? null : gridT.GetChild(0);
            var scrollview = gridT == null ? null : gridT.parent.GetComponent<UIScrollView>();
            var panel = gridT == null ? null : gridT.parent.GetComponent<UIPanel>();
            var gridSize = new Vector2(grid.cellWidth, grid.cellHeight);
            // finalClipRegion's z and w are the clip width and height, and SetupGrid places the
            // top row from half that height. Without a scroll view the size is zero.
            var scrollSize = scrollview == null ? Vector2.zero : new Vector2(panel.finalClipRegion.z, panel.finalClipRegion.w);

            foreach (var titleS in titles)
            {
                titleS.Value.Sort(CompareRank);
                SetupTitle(gridT, tmpl.gameObject, ref idx, titleS.Value, titleS.Key, offsetY, ref scrollSize, ref gridSize, grid.maxPerLine);
            }

            grid.Reposition();
        }
    }

    /// <summary>
    /// Lays out one bucket, advancing the shared index i once per title so the next bucket starts
    /// where this one ended.
    /// </summary>
    void SetupTitle(Transform parent, GameObject prefab, ref int i, System.Collections.Generic.List<Database.Cfgtitlesystem> titles, bool isGeted, float offsetY, ref Vector2 scrollSize, ref Vector2 gridSize, int maxPerLine)
    {
        if (titles != null)
        {
            for (int j = 0; j < titles.Count; ++j)
            {
                SetupGrid(parent, prefab, i++, titles[j], isGeted, offsetY, ref scrollSize, ref gridSize, maxPerLine);
            }
        }
    }

    /// <summary>
    /// Reuses the i-th grid child or adds one from the template, names it by title id and places it
    /// by index; OnStateChanged finds items by that name. With maxPerline 3 and 100-by-50 cells in
    /// a 400-high view, items 0-2 get x -100, 0 and 100. Item 4 is in row 1 with y 200 - 1.5 * 50 =
    /// 125.
    /// </summary>
    void SetupGrid(Transform parent, GameObject prefab, int i, Database.Cfgtitlesystem title, bool isGeted, float offsetY, ref Vector2 scrollSize, ref Vector2 gridSize, int maxPerline)
    {
        GameObject item = null;
        if (i < parent.childCount)
        {
            item = parent.GetChild(i).gameObject;
        }
        else
        {
            item = NGUITools.AddChild(parent.gameObject, prefab);
        }

        item.SetActive(true);
        item.name = title.id.ToString();

        if (maxPerline > 1)
        {
            item.transform.localPosition = new Vector3((i % maxPerline - maxPerline / 2f + 0.5f) * gridSize.x,
                                                       scrollSize.y / 2f + (-(i / maxPerline) - 0.5f) * gridSize.y - offsetY,
                                                       0f);
        }
        else
        {
            // With one item per line, every cell stays at x 0, and i / maxPerline is the row, or i when maxPerline is 0.
            item.transform.localPosition = new Vector3(0f,
                                                       scrollSize.y / 2f + (-(maxPerline == 0 ? i : i / maxPerline) - 0.5f) * gridSize.y - offsetY,
                                                       0f);
        }


        item.AddMissingComponent<UIDragScrollView>();
        // The collider is sized to one cell, with z 0 from the Vector2, so the whole cell takes
        // clicks, and UIDragScrollView lets drags on it scroll the list.
        item.AddMissingComponent<BoxCollider>().size = gridSize;
        item.AddMissingComponent<Title>().Setup(title, isGeted);
        var listen = item.AddMissingComponent<UIEventListener>();
        listen.onClick = OnClickTitle;
        // The config is stored as the listener parameter, and OnClickTitle casts it back.
        listen.parameter = title;
    }

    /// <summary>
    /// Fills the detail pane. The name shows "????" for an unowned title whose hide is nonzero. The
    /// source text comes from describe. The time reads as no limit for 0 or less, otherwise the
    /// number followed by the hour text, so 24 gives "24" and that text.
    /// </summary>
    void SetupDetail(Database.Cfgtitlesystem title, bool isGeted)
    {
        if (title != null)
        {
            var _name = transform.FindChild("ItemDetail/Name");
            var name = _name == null ? null : _name.GetComponent<UILabel>();
            if (name)
            {
                name.text = (isGeted || title.hide == 0) ? title.title : "????";
            }

            var _from = transform.FindChild("ItemDetail/From");
            var from = _from == null ? null : _from.GetComponent<UILabel>();
            if (from)
            {
                from.text = title.describe;
            }

            var _time = transform.FindChild("ItemDetail/Time");
            var time = _time == null ? null : _time.GetComponent<UILabel>();
            if (time)
            {
                if (title.time <= 0)
                {
                    time.text = Locale.TextManager.GetText_S(Locale.TextDef.title_time_no_limit);
                }
                else
                {
                    time.text = title.time + Locale.TextManager.GetText_S(Locale.TextDef.hour);
                }
            }
        }
    }

    /// <summary>
    /// Selects the clicked title for the detail pane and the highlight. For an owned title it then
    /// picks a player attribute to write. A word title goes to the selected slot, or else to the
    /// first empty one. An effect title goes to the color or floor attribute by type2 and toggles
    /// off when clicked again. An unowned title only shows a prompt.
    /// </summary>
    void OnClickTitle(GameObject go)
    {
        var l = go.GetComponent<UIEventListener>();
        var tit = go.GetComponent<Title>();
        var title = l == null ? null : l.parameter as Database.Cfgtitlesystem;
        if (title != null)
        {
            // The Title component's enable flag chooses between the equip path and the unowned
            // prompt.
            OnSelectTitle(title, tit.enable);

            var grid = title.type1 == (int)TType.Word ? m_wordGrid.transform : m_effectGrid.transform;
            for (int i = 0; i < grid.childCount; ++i)
            {
                var _t = grid.GetChild(i).GetComponent<Title>();
                if (_t)
                {
                    _t.Select(tit);
                }
            }

            if (tit.enable)
            {
                var scene = WorldState.activeScene;
                var lp = scene != null ? scene.GetLocalPlayer() : null;

                int selected = 0;

                int slot = m_selectSlot;

                // selected becomes the 1-based slot that already holds this title, or 0 if none
                // does.
                for (var i = 0; i < m_slotSetting.Length; ++i )
                {
                    if(m_slotSetting[i] == title.id)
                    {
                        selected = i + 1;
                    }
                }

                if(title.type1 == (int)TType.Word)
                {
                    // With no slot chosen, the first empty slot is used. If all three are full,
                    // slot stays 0 and the prompt near the end asks for a slot.
                    if(slot == 0)
                    {
                        for (var i = 0; i < m_slotSetting.Length; ++i )
                        {
                            if(m_slotSetting[i] == 0)
                            {
                                slot = i + 1;
                                break;
                            }
                        }
                    }

                    if(slot > 0)
                    {
                        // Turns the slot number into an attribute value, so slot 2 becomes
                        // TitleSlot1 + 1, relying on the three slot attributes being consecutive.
                        slot += (int)RolebaseAttribute.TitleSlot1 - 1;
                    }
                }
                else if (title.type1 == (int)TType.Effect)
                {
                    if (title.type2 > (int)TSubType.None && title.type2 < (int)TSubType.End)
                    {
                        switch((TSubType)title.type2)
                        {
                            case TSubType.Color:
                                slot = (int)RolebaseAttribute.TitleColorSlot;
                                break;
                            case TSubType.Edge:
                                slot = (int)RolebaseAttribute.TitleFloorSlot;
                                break;
                            case TSubType.Effect:
                                // The Effect subtype maps to no attribute, so it changes only the
                                // local m_effectSetting entry.
                                slot = 0;
                                break;
                        }

                        // Clicking the chosen effect again clears the stored id, writes 0 to the
                        // slot's attribute and sets slot to 0, so nothing more is written below.
                        if (m_effectSetting[title.type2] != title.id)
                        {
                            m_effectSetting[title.type2] = title.id;
                        }
                        else
                        {
                            m_effectSetting[title.type2] = 0;
                            lp.props.SetBaseProp((RolebaseAttribute)slot, 0);
                            slot = 0;
                        }
                    }
                }


                // With no slot selected, a title that is already in a slot is refused with a
                // prompt.
                if (selected > 0 && m_selectSlot == 0)
                {
                    //装配的不能再次装配
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                                                                    Locale.TextManager.GetText_S(Locale.TextDef.title_equiped));
                    return;
                }
                else if (selected > 0 && m_selectSlot != selected)
                {
                    //换位
                    if (lp != null)
                    {
                        // Moving a title to another slot clears its old slot attribute before the
                        // new one is written below.
                        lp.props.SetBaseProp((RolebaseAttribute)(selected - 1 + (int)RolebaseAttribute.TitleSlot1), 0);
                    }
                }

                // Writing the attribute is the equip step itself. The view refreshes through
                // OnLpAttrChanged_int when the attribute signal fires, and OnDestroy sends the
                // final choices to the server.
                if(slot > 0)
                {
                    if (lp != null)
                    {
                        lp.props.SetBaseProp((RolebaseAttribute)slot, title.id);
                    }
                }
                else if(title.type1 == (int)TType.Word)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                                                                    Locale.TextManager.GetText_S(Locale.TextDef.title_select_slot));
                    return;
                }
            }
            else
            {
                var msg = title.type1 == (int)TType.Word ? 
                          Locale.TextManager.GetText_S(Locale.TextDef.title_tips_ungeted_word) :
                          Locale.TextManager.GetText_S(Locale.TextDef.title_tips_ungeted_effect);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, msg);
            }
        }
    }

    void OnSelectTitle(Database.Cfgtitlesystem title, bool isGeted)
    {
        m_selectTitle = title;
        SetupDetail(title, isGeted);
    }

    /// <summary>
    /// Clicking a slot selects it. Clicking the selected slot again clears its title, if it holds
    /// one, and deselects it. Afterwards only the selected slot's Sel marker is shown, and none
    /// when the selection is 0.
    /// </summary>
    void OnClickSlot(GameObject go)
    {
        var l = go.GetComponent<UIEventListener>();
        if(l)
        {
            int slot = (int)l.parameter;
            if (m_selectSlot == slot)
            {
                if (m_selectSlot > 0 && m_selectSlot <= MaxSlot && m_slotSetting[m_selectSlot - 1] > 0)
                {
                    var scene = WorldState.activeScene;
                    var lp = scene != null ? scene.GetLocalPlayer() : null;
                    if (lp != null)
                    {
                        lp.props.SetBaseProp((RolebaseAttribute)(m_selectSlot + (int)RolebaseAttribute.TitleSlot1 - 1), 0);
                    }
                }

                m_selectSlot = 0;
            }
            else
            {
                m_selectSlot = slot;
            }

            for (int i = 0; i < MaxSlot; ++i)
            {
                var _sel = m_titleLabel[i] == null ? null : m_titleLabel[i].transform.parent.FindChild("Sel");
                if (_sel)
                    _sel.gameObject.SetActive(i == m_selectSlot - 1);
            }
        }
    }

    /// <summary>
    /// Applies one decoration config to go according to its type2. Color wraps text in a tag built
    /// from param on a "Val" label, Edge puts the sprite named by param on an "edge" child, and
    /// Effect loads the param asset under an "effect" child. Each child node is created on first
    /// use and reused afterwards, and any other type2 does nothing.
    /// </summary>
    public static void SetupEffect(Database.Cfgtitlesystem effect, GameObject go, string text, int depth, int w, int h, Color clr)
    {
        if (effect == null || go == null)
        {
            return;
        }

        switch((TSubType)effect.type2)
        {
            #region color
            case TSubType.Color:
                {
                    var _val = go.transform.FindChild("Val");
                    if (_val == null)
                    {
                        var val = NGUITools.AddChild(go);
                        val.name = "Val";
                        _val = val.transform;
                    }
                    var _label = _val.gameObject.AddMissingComponent<UILabel>();
                    UIResourPath.SetNormalFont(_label, FontStyle.Normal);
                    _label.depth = depth + 20;
                    _label.overflowMethod = UILabel.Overflow.ResizeFreely;
                    // The text is wrapped in a bracket tag built from param and closed with [-],
                    // which is NGUI's markup for colored text.
                    _label.text = "[" + effect.param + "]" + text + "[-]";
                    _label.color = clr;
                    break;
                }
            #endregion

            #region edge
            case TSubType.Edge:
                {
                    // Keeps what follows the first backslash, or failing that the first slash, so
                    // "a/b" gives "b" and "a/b/c" gives "b/c".
                    var resName = effect.param;
                    int i = resName.IndexOf('\\');
                    if (i < 0)
                    {
                        i = resName.IndexOf('/');
                    }
                    if (i >= 0)
                    {
                        resName = resName.Substring(i + 1);
                    }
                    var _f = go.transform.FindChild("edge");
                    if (_f == null)
                    {
                        var f = NGUITools.AddChild(go);
                        f.name = "edge";
                        _f = f.transform;
                    }

                    _f.gameObject.SetActive(true);

                    var sp = _f.gameObject.AddMissingComponent<UISprite>();
                    UIResourPath.SetAllSprite(ResourceType.Tittle, sp, resName);
                    sp.depth = depth + 1;
                    sp.color = clr;

                    // If the atlas has no sprite of that name, the node stays active but is not
                    // sized or placed.
                    var data = sp.atlas == null ? null : sp.atlas.GetSprite(resName);
                    if (data == null)
                    {
                        break;
                    }

                    // Places the sprite by the config's position. Left and Right put the 30-wide
                    // sprite just outside a w-wide box: with w 120, x is (-120 - 30) / 2 = -75 or
                    // (120 + 30) / 2 = 75, in integer math.
                    switch ((TShowType)effect.position)
                    {
                        case TShowType.Slide:
                            {
                                sp.type = UIBasicSprite.Type.Sliced;
                                sp.width = 30;
                                sp.height = 30;
                                _f.transform.localPosition = new Vector3(0, 0, 0);
                                break;
                            }
                        case TShowType.Left:
                            {
                                sp.type = UIBasicSprite.Type.Simple;
                                if (data != null)
                                {
                                    sp.width = 30;
                                    sp.height = 30;
                                }
                                _f.transform.localPosition = new Vector3((-w - sp.width) / 2, 0, 0);
                                break;
                            }
                        case TShowType.Center:
                            {
                                sp.type = UIBasicSprite.Type.Simple;
                                if (data != null)
                                {
                                    sp.width = 30;
                                    sp.height = 30;
                                }
                                _f.transform.localPosition = new Vector3(0, 0, 0);
                                break;
                            }
                        case TShowType.Right:
                            {
                                sp.type = UIBasicSprite.Type.Simple;
                                if (data != null)
                                {
                                    sp.width = 30;
                                    sp.height = 30;
                                }
                                _f.transform.localPosition = new Vector3((w + sp.width) / 2, 0, 0);
                                break;
                            }
                    }
                    break;
                }
            #endregion

            #region effect
            case TSubType.Effect:
                {
                    var _e = go.transform.FindChild("effect");
                    if (_e == null)
                    {
                        var e = NGUITools.AddChild(go);
                        e.name = "effect";
                        _e = e.transform;
                    }

                    _e.gameObject.SetActive(true);

                    // DestroyImmediate is needed here. Destroy removes children only at the end of
                    // the frame, so childCount would not drop and the loop would not end.
                    while (_e.childCount != 0)
                    {
                        GameObject.DestroyImmediate(_e.GetChild(0).gameObject);
                    }

                    var res = Res.ResManager.Instance.LoadAsset(effect.param);
                    if (res != null)
                    {
                        NGUITools.AddChild(_e.gameObject, res as GameObject);
                    }
                    break;
                }
                #endregion
        }
    }

    /// <summary>
    /// Matches config type1. Limite is 3, the same value OnRecvTitleInfoList compares as a literal.
    /// </summary>
    public enum TType
    {
        None,
        Word,
        Effect,
        Limite,
        End
    }

    /// <summary>
    /// Matches effect type2 and indexes m_effectSetting, whose length is End, which is 4.
    /// </summary>
    public enum TSubType
    {
        None,
        Color,
        Effect,
        Edge,
        End
    }

    /// <summary>
    /// Matches the config's position field, which SetupEffect uses to place edge sprites.
    /// </summary>
    public enum TShowType
    {
        Slide,
        Left,
        Center,
        Right
    }

    const int MaxSlot = 3;
    /// <summary>
    /// Limited-time titles by id, kept apart from s_info and also passed to TitleLimitePanel.
    /// </summary>
    public static System.Collections.Generic.Dictionary<int, Network.Messages.TitleInfo> s_limiyeInfo =
        new System.Collections.Generic.Dictionary<int, Network.Messages.TitleInfo>();

    /// <summary>
    /// Owned non-limited titles. The store is static, so it outlives each panel instance, and it
    /// stays null until a handler or Awake creates it.
    /// </summary>
    static Network.Messages.GS2U_OwnTitleList s_info = null;
    

    // for network update state
    delegate void OnTitleStateChanged(int id, int state);
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the network handlers call them only when they are
    /// non-null.
    /// </summary>
    static OnTitleStateChanged _OnTitleStateChanged = null;

    delegate void OnGetTitle(int id, int state);
    static OnGetTitle _OnGetTitle = null;

    // for ui instance
    UIGrid m_wordGrid;
    UIGrid m_effectGrid;
    UILabel m_titleView;
    /// <summary>
    /// Per-slot labels, with indexes 0-2 for slots 1-3. An entry stays null when its node is
    /// missing.
    /// </summary>
    UILabel[] m_titleLabel = new UILabel[MaxSlot];

    // update instance
    Database.Cfgtitlesystem m_selectTitle;
    /// <summary>
    /// The selected slot, 1-3, or 0 for none.
    /// </summary>
    int m_selectSlot;
    /// <summary>
    /// Equipped word title ids per slot, 0 when empty, filled from the player's attributes.
    /// </summary>
    int[] m_slotSetting = new int[MaxSlot];
    /// <summary>
    /// Chosen effect ids indexed by TSubType; no shown code writes index 0.
    /// </summary>
    int[] m_effectSetting = new int[(int)TSubType.End];
    
    /// <summary>
    /// Labels currently flying to a slot, matched by text to avoid duplicate animations.
    /// </summary>
    System.Collections.Generic.List<UILabel> m_flyLabel = new System.Collections.Generic.List<UILabel>();
}
