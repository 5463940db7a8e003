/*
 * Provides a debug console. User commands run through an XPL interpreter with a small set of
 * built-in commands, and entered commands are kept in a capped, de-duplicated history that
 * survives restarts through PlayerPrefs. Awake registers the commands and restores the history,
 * and OnDestroy writes it back joined by '^'. PushCmd, TryGetCmd and ResetRecord keep the history,
 * the current index and the current text in step, and OnConsoleCommand runs one source string.
 * Debug helpers set or read the move-animation scale of the local player or of a chosen role code,
 * and dump buffs or properties to the log.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Common;
using PelroTo;
using PelnoTra;


[ExecuteInEditMode]
public class ScriptManager : MonoBehaviour
{
    private const int MaxCmdRecord = 32;
    private const string ProfileKey = "_GAME_CONSOLE_CMD_RECORDS_";

    public delegate KeyValuePair<string, List<XPL.FunctionInfo>> DoInitCmdHook();
    public delegate void RepaintAction();

	// 静态单例
	private static ScriptManager _sharedInstance = null;
	/// <summary>
	/// Created lazily by requiring the component on Root.node. TryGetSharedInstance returns the
	/// cached instance without creating one.
	/// </summary>
	public static ScriptManager sharedInstance
	{
		get
		{
			if (_sharedInstance == null)
				_sharedInstance = UnityUtils.RequireComponent<ScriptManager>(Root.node);
			return _sharedInstance;
		}
	}

    public static ScriptManager TryGetSharedInstance()
    {
        return _sharedInstance;
    }

    void Awake()
    {
        // The interpreter is built only once; a repeated Awake keeps the existing one.
        if (m_xpl == null)
        {
            List<XPL.FunctionInfo> funcs = new List<XPL.FunctionInfo>();
            funcs.Add(new XPL.FunctionInfo("echo", _Echo));
            funcs.Add(new XPL.FunctionInfo("gm", _GM));
            funcs.Add(new XPL.FunctionInfo("setmd", _SetPlayerModel));
            funcs.Add(new XPL.FunctionInfo("showprops", _ShowPlayerProps));
            funcs.Add(new XPL.FunctionInfo("showbuff", _ShowPlayerBuf));
            funcs.Add(new XPL.FunctionInfo("help", _ShowHelp));
            m_xpl = new XPL(funcs, true, null);
        }

        // The stored history is split on '^' and empty pieces are skipped, which drops the
        // trailing separator that OnDestroy writes. Example: "a^b^" restores [a, b] with index 1
        // and current text "b".
        var recordStr = PlayerPrefs.GetString(ProfileKey);
        if (!string.IsNullOrEmpty(recordStr))
        {
            System.Array.ForEach(recordStr.Split('^'), s =>
            {
                if (!string.IsNullOrEmpty(s))
                    m_cmdRecord.AddLast(s);
            });
            m_curCmdIndex = m_cmdRecord.Count - 1;
            m_currentText = TryGetCmd(m_curCmdIndex);
        }
    }

    void OnDestroy()
    {
        // Clearing the static lets the next sharedInstance access create a new component. Each
        // entry is written followed by '^', and an empty history deletes the key so no old list is
        // restored.
        _sharedInstance = null;
        if (m_cmdRecord.Count > 0)
        {
            var sb = StringUtils.newStringBuilder;
            for (var p = m_cmdRecord.First; p != null; p = p.Next)
            {
                sb.Append(p.Value);
                sb.Append('^');
            }
            PlayerPrefs.SetString(ProfileKey, sb.ToString());
        }
        else
        {
            PlayerPrefs.DeleteKey(ProfileKey);
        }
    }

    void Start()
    {
    }

    public void EmitMemWarning()
    {
        Game.Sig.System.emit_MemoryWarning.Invoke();
    }

    public event RepaintAction WantRepaint;

    /// <summary>
    /// Because of the Conditional attributes, calls to this method are compiled out unless DEBUG or
    /// UNITY_EDITOR is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    void EditorRepaint()
    {
        if (WantRepaint != null)
            WantRepaint.Invoke();
    }

    public void SetDebugRoleCode(uint code)
    {
        m_debugRoleCode = code;
    }

    public uint GetDebugRoleCode()
    {
        return m_debugRoleCode;
    }

    public void DumpVFX()
    {
        if (Singleton<VFXManager>.Instance != null)
            Singleton<VFXManager>.Instance.Dump();
    }

    public bool CodeExists(uint code)
    {
        // Code 0 counts as existing; any other code must be found in the active world scene.
        if (code == 0) return true;
        var scene = WorldState.activeScene;
        return scene != null && scene.Find<PelroTo.Entity>(code) != null;
    }

    public void SetPlayerModelMoveAnimScale(float scale)
    {
        var scene = WorldState.activeScene;
        if (scene != null)
        {
            var player = scene.GetLocalPlayer() as PelroTo.Entity;
            // A set debug role code redirects the change to that entity. If the entity is no
            // longer in the scene, the code is reset to 0 and the local player is used instead.
            if (m_debugRoleCode != 0)
            {
                player = scene.Find<PelroTo.Entity>(m_debugRoleCode);
                if (player == null)
                {
                    m_debugRoleCode = 0;
                    player = scene.GetLocalPlayer() as PelroTo.Entity;
                }
            }

            if (player != null)
            {
                // when player is mounting, we set the pet's scale instead of the player's
                var playerChar = player as Player;
                // When the target is a mounted player that has a system pet, the pet's scale is
                // set and the player's scale is left unchanged.
                if (playerChar != null && playerChar.mounted)
                {
                    var mountedPet = playerChar.FindSystemPet();
                    if (mountedPet != null)
                    {
                        mountedPet.moveSpeedScale = scale;
                        return;
                    }
                }

                player.moveSpeedScale = scale;
            }
        }
    }

    public float GetPlayerModelMoveAnimScale()
    {
        // Returns 1 when there is no scene or no target. The same debug-code fallback and mount
        // rule as the setter apply.
        float rtn = 1;

        var scene = WorldState.activeScene;
        if (scene != null)
        {
            var player = scene.GetLocalPlayer() as PelroTo.Entity;
            if (m_debugRoleCode != 0)
            {
                player = scene.Find<PelroTo.Entity>(m_debugRoleCode);
                if (player == null)
                {
                    m_debugRoleCode = 0;
                    player = scene.GetLocalPlayer() as PelroTo.Entity;
                }
            }

            if (player != null)
            {
                rtn = player.moveSpeedScale;

                // when player is mounting, we read the pet's scale instead of the player's
                var playerChar = player as Player;
                if (playerChar != null && playerChar.mounted)
                {
                    var mountedPet = playerChar.FindSystemPet();
                    if (mountedPet != null)
                        rtn = mountedPet.moveSpeedScale;
                }
            }
        }

        return rtn;
    }

    public void PushCmd(string cmd)
    {
        // A null or blank command is ignored. Otherwise any matching entry is removed first, so
        // the command appears only once, at the newest end.
        if (cmd != null)
        {
            cmd = cmd.Trim();
            if (string.IsNullOrEmpty(cmd))
                return;

            for (var p = m_cmdRecord.First; p != null; p = p.Next)
            {
                if (p.Value == cmd)
                {
                    m_cmdRecord.Remove(p);
                    break;
                }
            }

            // When the history is already full, the oldest entry is dropped before appending, so
            // the count stays within MaxCmdRecord together with the trim below.
            if (m_cmdRecord.Count >= MaxCmdRecord)
                m_cmdRecord.RemoveFirst();

            m_cmdRecord.AddLast(cmd);
            // Example: with 32 entries that do not include the new command, the oldest is dropped
            // and the append gives 32. If the command was already present, the removal leaves 31
            // and the append gives 32.
            if (m_cmdRecord.Count > MaxCmdRecord)
                m_cmdRecord.RemoveFirst();
            // After a push, the index and the current text both point at the newest entry.
            m_curCmdIndex = m_cmdRecord.Count - 1;
            m_currentText = m_cmdRecord.Last.Value;
        }
    }
	
	/// <summary>
	/// An out-of-range index clamps to the newest entry and moves m_curCmdIndex there. With no
	/// history it returns an empty string and leaves the index unchanged. ElementAt walks the
	/// linked list, so lookup cost grows with the index.
	/// </summary>
	public string TryGetCmd(int index)
	{
        if (m_cmdRecord.Count > 0)
        {
            if (index >= 0 && index < m_cmdRecord.Count)
            {
                m_curCmdIndex = index;
                return System.Linq.Enumerable.ElementAt(m_cmdRecord, index);
            }
            else
            {
                m_curCmdIndex = m_cmdRecord.Count - 1;
                return m_cmdRecord.Last.Value;
            }
        }
        return string.Empty;
	}

    /// <summary>
    /// True when there is either history or current text to clear.
    /// </summary>
    public bool Resetable()
    {
        if (m_cmdRecord.Count > 0)
            return true;
        if (!string.IsNullOrEmpty(m_currentText))
            return true;
        return false;
    }

    public void ResetRecord()
    {
        m_cmdRecord.Clear();
        m_curCmdIndex = -1;
        m_currentText = string.Empty;
    }

    [HideInInspector]
    public LinkedList<string> m_cmdRecord = new LinkedList<string>();
    [HideInInspector]
    public int m_curCmdIndex = -1;
    [HideInInspector]
    public string m_currentText = string.Empty;

    private static XPL.Status _Echo(XPL ctx)
    {
        Debug.Log(ctx.PopText());
        return XPL.Status.OK;
    }

    private static XPL.Status _GM(XPL ctx)
    {
        // The trimmed text is passed to the chat manager only while the network is connected;
        // otherwise it is dropped.
        string text = ctx.PopText();
        if (!string.IsNullOrEmpty(text))
        {
            text = text.Trim();
            if (Network.Networker.sharedInstance.isConnected)
                Singleton<ChatManager>.Instance.SystemMsg(text);
        }
        return XPL.Status.OK;
    }

    public string ShowHelp()
    {
        StringBuilder sb = StringUtils.newStringBuilder;
        sb.AppendLine("help -- show all supported commands");
        sb.AppendLine("luaf filePath -- run a lua file under LuaRoot");
        sb.AppendLine("luas/lua source -- run a lua source code");
        sb.AppendLine("echo -- print test");
        sb.AppendLine("gm command -- run GM command");
        sb.AppendLine("setmd id [type] -- replace player's model with type: m = monster, p = pet, n = npc, mount, player_n");
        sb.AppendLine("showprops [code] -- show object's all properties");
        sb.AppendLine("showbuff [code] -- show object's all buffers");
        return sb.ToString().Trim();
    }

    private XPL.Status _ShowHelp(XPL ctx)
    {
        Debug.Log(ShowHelp());
        return XPL.Status.OK;
    }

    private XPL.Status _SetPlayerModel(XPL ctx)
    {
        int id = 0;
        // Reads an integer id and then a type word; an id of 0 makes the command do nothing.
        ctx.PopInteger(ref id);
        string type = string.Empty;
        string resPath = string.Empty;
        ctx.SkipMeaningless();
        ctx.PopString(out type);
        if (id != 0)
        {
            var scene = WorldState.activeScene;
            if (scene != null)
            {
                var player = scene.GetLocalPlayer();
                if (player != null)
                {
                    resPath = string.Empty;
                    type = type.ToLower();
                    // The type picks the prefab path. For id 12, "n" gives Prefab/role/npc/n_12,
                    // "mount" gives Prefab/role/mount/mount_12, a type starting with "player" such
                    // as player_1 gives Prefab/role/player_1/player_1_12, and any other type gives
                    // Prefab/role/monster/m_12.
                    switch(type)
                    {
                    case "n":
                        resPath = "Prefab/role/npc/n_" + id;
                        break;
                    case "mount":
                        resPath = "Prefab/role/mount/mount_" + id;
                        break;
                    default:
                        if (type.StartsWith("player"))
                        {
                            resPath = string.Format("Prefab/role/{0}/{1}_{2}", type, type, id);
                        }
                        else
                        {
                            resPath = "Prefab/role/monster/m_" + id;
                        }
                        break;
                    }
                }
            }
        }

        return XPL.Status.OK;
    }

    private XPL.Status _ShowPlayerBuf(XPL ctx)
    {
        uint code = 0;
        ctx.PopUnsigned(out code);
        var scene = WorldState.activeScene;
        if (scene != null)
        {
            PelroTo.Entity entity = null;
            // Code 0 targets the local player; any other code targets the entity with that code.
            // Buffs are dumped only for Character entities, one log line per dumped line, and
            // every path returns OK.
            if (code == 0)
                entity = scene.GetLocalPlayer();
            else
                entity = scene.FindEntity(code);
            if (entity != null)
            {
                var character = entity as Character;
                if (character != null)
                {
                    var text = character.buffCache.Dump();
                    if (!string.IsNullOrEmpty(text))
                    {
                        System.Array.ForEach(text.Split('\n'), s =>
                        {
                            Debug.Log(s);
                        });
                    }
                    return XPL.Status.OK;
                }
            }
        }
        return XPL.Status.OK;
    }

    private XPL.Status _ShowPlayerProps(XPL ctx)
    {
        uint code = 0;
        ctx.PopUnsigned(out code);
        var scene = WorldState.activeScene;
        if (scene != null)
        {
            PelroTo.Entity entity = null;
            // Code 0 targets the local player; any other code targets the entity with that code.
            // Properties of any found entity are logged one line at a time.
            if (code == 0)
                entity = scene.GetLocalPlayer();
            else
                entity = scene.FindEntity(code);
            if (entity != null)
            {
                var text = entity.props.Dump();
                if (!string.IsNullOrEmpty(text))
                {
                    System.Array.ForEach(text.Split('\n'), s =>
                    {
                        Debug.Log(s);
                    });
                }
                return XPL.Status.OK;
            }
        }
        return XPL.Status.OK;
    }

    public void OnConsoleCommand(string source)
    {
        // For each command the interpreter is reloaded, given the source, run and unloaded, in
        // that order.
        if (m_xpl != null && !string.IsNullOrEmpty(source))
        {
            m_xpl.Reload();
            m_xpl.Load(source);
            XPL.Status ret = m_xpl.Run();
            m_xpl.Unload();
        }
    }

    private uint m_debugRoleCode = 0;
    private XPL m_xpl = null;
}
