using System;
using System.Collections.Generic;

/// <summary>
/// The console's small command interpreter. A source holds commands, one a line (or separated by
/// ';'): a function name and its arguments. Run calls the function registered under each name in
/// turn; the function pops its own arguments, and whatever it leaves on its line is skipped.
/// </summary>
public class XPL
{
    public enum Status
    {
        OK,
        UnknownFunction,
    }

    public delegate Status Function(XPL ctx);

    public class FunctionInfo
    {
        public string name;
        public Function func;

        public FunctionInfo(string name, Function func)
        {
            this.name = name;
            this.func = func;
        }
    }

    private Dictionary<string, Function> m_functions;
    private Action<string> m_onError;
    private string m_source = string.Empty;
    private int m_pos = 0;

    public XPL(List<FunctionInfo> functions, bool ignoreCase, Action<string> onError)
    {
        m_onError = onError;
        m_functions = new Dictionary<string, Function>(ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
        for (int i = 0; i < functions.Count; i++)
            m_functions[functions[i].name] = functions[i].func;
    }

    public void Load(string source)
    {
        m_source = source ?? string.Empty;
        m_pos = 0;
    }

    public void Unload()
    {
        m_source = string.Empty;
        m_pos = 0;
    }

    /// <summary>
    /// Goes back to the start of the loaded source.
    /// </summary>
    public void Reload()
    {
        m_pos = 0;
    }

    public Status Run()
    {
        while (true)
        {
            SkipMeaningless();
            while (m_pos < m_source.Length && IsLineEnd(m_source[m_pos]))
            {
                m_pos++;
                SkipMeaningless();
            }
            if (m_pos >= m_source.Length)
                return Status.OK;
            string name;
            PopString(out name);
            Function func;
            if (!m_functions.TryGetValue(name, out func))
            {
                if (m_onError != null)
                    m_onError("unknown function: " + name);
                return Status.UnknownFunction;
            }
            Status ret = func(this);
            if (ret != Status.OK)
                return ret;
            while (m_pos < m_source.Length && !IsLineEnd(m_source[m_pos]))
                m_pos++;
        }
    }

    /// <summary>
    /// Skips blanks, but not the end of the command.
    /// </summary>
    public void SkipMeaningless()
    {
        while (m_pos < m_source.Length && (m_source[m_pos] == ' ' || m_source[m_pos] == '\t'))
            m_pos++;
    }

    /// <summary>
    /// The rest of the command.
    /// </summary>
    public string PopText()
    {
        SkipMeaningless();
        int start = m_pos;
        while (m_pos < m_source.Length && !IsLineEnd(m_source[m_pos]))
            m_pos++;
        return m_source.Substring(start, m_pos - start);
    }

    /// <summary>
    /// The next word of the command, empty when none is left.
    /// </summary>
    public bool PopString(out string value)
    {
        SkipMeaningless();
        int start = m_pos;
        while (m_pos < m_source.Length && !IsLineEnd(m_source[m_pos]) && m_source[m_pos] != ' ' && m_source[m_pos] != '\t')
            m_pos++;
        value = m_source.Substring(start, m_pos - start);
        return value.Length > 0;
    }

    /// <summary>
    /// Reads the next word as an integer; on failure the value and the position stay as they were.
    /// </summary>
    public bool PopInteger(ref int value)
    {
        int start = m_pos;
        string word;
        int parsed;
        if (PopString(out word) && int.TryParse(word, out parsed))
        {
            value = parsed;
            return true;
        }
        m_pos = start;
        return false;
    }

    public bool PopUnsigned(out uint value)
    {
        int start = m_pos;
        string word;
        if (PopString(out word) && uint.TryParse(word, out value))
            return true;
        value = 0;
        m_pos = start;
        return false;
    }

    private static bool IsLineEnd(char c)
    {
        return c == '\n' || c == '\r' || c == ';';
    }
}
