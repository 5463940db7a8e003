// Stand-in for SimpleJSON (the small JSON library for Unity): JSONNode and its kinds JSONClass
// (object), JSONArray, JSONData (a value), and JSON.Parse. A real parser and writer, with only the
// members the project's files call. As in the library, reading a missing key gives a node that
// compares equal to null, and a node converts to its text (null for such a missing node).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[string key] { get { return null; } set { } }

        public virtual JSONNode this[int index] { get { return null; } set { } }

        public virtual string Value { get { return ""; } set { } }

        public virtual int Count { get { return 0; } }

        public virtual void Add(string key, JSONNode item) { }

        public void Add(JSONNode item) { Add(null, item); }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            Write(builder);
            return builder.ToString();
        }

        internal virtual void Write(StringBuilder builder) { builder.Append("null"); }

        public static JSONNode Parse(string text) { return JSONParser.Parse(text); }

        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aNull = ReferenceEquals(a, null) || a is JSONLazyCreator;
            bool bNull = ReferenceEquals(b, null) || b is JSONLazyCreator;
            if (aNull && bNull) return true;
            return !aNull && a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }

        public override int GetHashCode() { return base.GetHashCode(); }

        internal static void WriteString(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    default:
                        if (c < ' ') builder.Append("\\u").Append(((int)c).ToString("x4"));
                        else builder.Append(c);
                        break;
                }
            }
            builder.Append('"');
        }
    }

    /// <summary>A JSON object: keys in the order they were added.</summary>
    public class JSONClass : JSONNode
    {
        private readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        private int IndexOf(string key)
        {
            for (int i = 0; i < items.Count; i++)
                if (items[i].Key == key) return i;
            return -1;
        }

        public override JSONNode this[string key]
        {
            get
            {
                int i = IndexOf(key);
                return i >= 0 ? items[i].Value : new JSONLazyCreator(this, key);
            }
            set
            {
                int i = IndexOf(key);
                if (i >= 0) items[i] = new KeyValuePair<string, JSONNode>(key, value);
                else items.Add(new KeyValuePair<string, JSONNode>(key, value));
            }
        }

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index].Value : null; }
            set { if (index >= 0 && index < items.Count) items[index] = new KeyValuePair<string, JSONNode>(items[index].Key, value); }
        }

        public override int Count { get { return items.Count; } }

        public override void Add(string key, JSONNode item)
        {
            if (key == null) key = Guid.NewGuid().ToString();
            this[key] = item;
        }

        internal override void Write(StringBuilder builder)
        {
            builder.Append('{');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) builder.Append(',');
                WriteString(builder, items[i].Key);
                builder.Append(':');
                if (ReferenceEquals(items[i].Value, null)) builder.Append("null");
                else items[i].Value.Write(builder);
            }
            builder.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : new JSONLazyCreator(this, null); }
            set
            {
                if (index < 0 || index >= items.Count) items.Add(value);
                else items[index] = value;
            }
        }

        public override JSONNode this[string key]
        {
            get { return new JSONLazyCreator(this, null); }
            set { items.Add(value); }
        }

        public override int Count { get { return items.Count; } }

        public override void Add(string key, JSONNode item) { items.Add(item); }

        internal override void Write(StringBuilder builder)
        {
            builder.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) builder.Append(',');
                if (ReferenceEquals(items[i], null)) builder.Append("null");
                else items[i].Write(builder);
            }
            builder.Append(']');
        }
    }

    /// <summary>A single value kept as its text; written back quoted unless it was a bare number, true, false or null.</summary>
    public class JSONData : JSONNode
    {
        private string data;
        private bool quoted;

        public JSONData(string value) { data = value; quoted = true; }
        /// <summary>
        /// The float is stored with the round-trip "R" format in the invariant culture, so 0.5f
        /// gives "0.5" and is written unquoted, whereas SimpleJSON stores the value through the
        /// current culture's default format.
        /// </summary>
        public JSONData(float value) { data = value.ToString("R", CultureInfo.InvariantCulture); }

        internal static JSONData Bare(string token)
        {
            JSONData node = new JSONData(token);
            node.quoted = false;
            return node;
        }

        public override string Value { get { return data; } set { data = value; quoted = true; } }

        /// <summary>
        /// Bare numbers and the literals true, false and null come out unquoted here, whereas
        /// SimpleJSON's JSONData always writes its text in quotes. Assigning Value makes even a
        /// number quoted again.
        /// </summary>
        internal override void Write(StringBuilder builder)
        {
            if (quoted) WriteString(builder, data);
            else builder.Append(data);
        }
    }

    /// <summary>What a missing key or index reads as: equal to null; assigning into it creates the key in its parent.</summary>
    internal class JSONLazyCreator : JSONNode
    {
        private readonly JSONNode parent;
        private readonly string key;

        public JSONLazyCreator(JSONNode parent, string key)
        {
            this.parent = parent;
            this.key = key;
        }

        private void Set(JSONNode node)
        {
            if (key == null) parent.Add(node);
            else parent.Add(key, node);
        }

        public override JSONNode this[string name]
        {
            get { return new JSONLazyCreator(this, name); }
            set
            {
                JSONClass created = new JSONClass();
                created.Add(name, value);
                Set(created);
            }
        }

        public override JSONNode this[int index]
        {
            get { return new JSONLazyCreator(this, null); }
            set
            {
                JSONArray created = new JSONArray();
                created.Add(value);
                Set(created);
            }
        }

        public override void Add(string name, JSONNode item)
        {
            JSONClass created = new JSONClass();
            created.Add(name, item);
            Set(created);
        }

        internal override void Write(StringBuilder builder) { }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text) { return JSONParser.Parse(text); }
    }

    /// <summary>Recursive-descent reader for JSON text; throws on malformed input.</summary>
    internal class JSONParser
    {
        private readonly string text;
        private int pos;

        private JSONParser(string text) { this.text = text; }

        public static JSONNode Parse(string text)
        {
            if (text == null) return null;
            JSONParser parser = new JSONParser(text);
            parser.SkipSpace();
            if (parser.pos >= text.Length) return null;
            JSONNode result = parser.ReadValue();
            parser.SkipSpace();
            if (parser.pos < text.Length) throw parser.Fail("unexpected text after the value");
            return result;
        }

        private Exception Fail(string what)
        {
            return new FormatException("JSON parse error at " + pos + ": " + what);
        }

        private void SkipSpace()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
        }

        private void Expect(char c)
        {
            SkipSpace();
            if (pos >= text.Length || text[pos] != c) throw Fail("expected '" + c + "'");
            pos++;
        }

        private JSONNode ReadValue()
        {
            SkipSpace();
            if (pos >= text.Length) throw Fail("unexpected end");
            char c = text[pos];
            if (c == '{') return ReadObject();
            if (c == '[') return ReadArray();
            if (c == '"') return new JSONData(ReadString());
            int start = pos;
            while (pos < text.Length && ",}] \t\r\n".IndexOf(text[pos]) < 0) pos++;
            string token = text.Substring(start, pos - start);
            double number;
            if (token == "true" || token == "false" || token == "null"
                || double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return JSONData.Bare(token);
            }
            // This stub rejects any other bare token with a FormatException, for example an
            // unquoted word such as abc. SimpleJSON's parser is lenient and keeps such a token as
            // a string value instead.
            throw Fail("bad token '" + token + "'");
        }

        private JSONClass ReadObject()
        {
            JSONClass node = new JSONClass();
            Expect('{');
            SkipSpace();
            if (pos < text.Length && text[pos] == '}') { pos++; return node; }
            while (true)
            {
                SkipSpace();
                if (pos >= text.Length || text[pos] != '"') throw Fail("expected a key");
                string key = ReadString();
                Expect(':');
                node.Add(key, ReadValue());
                SkipSpace();
                if (pos < text.Length && text[pos] == ',') { pos++; continue; }
                Expect('}');
                return node;
            }
        }

        private JSONArray ReadArray()
        {
            JSONArray node = new JSONArray();
            Expect('[');
            SkipSpace();
            if (pos < text.Length && text[pos] == ']') { pos++; return node; }
            while (true)
            {
                node.Add(ReadValue());
                SkipSpace();
                if (pos < text.Length && text[pos] == ',') { pos++; continue; }
                Expect(']');
                return node;
            }
        }

        private string ReadString()
        {
            pos++;
            StringBuilder builder = new StringBuilder();
            while (true)
            {
                if (pos >= text.Length) throw Fail("unterminated string");
                char c = text[pos++];
                if (c == '"') return builder.ToString();
                if (c != '\\') { builder.Append(c); continue; }
                if (pos >= text.Length) throw Fail("unterminated escape");
                char e = text[pos++];
                switch (e)
                {
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > text.Length) throw Fail("bad \\u escape");
                        builder.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber));
                        pos += 4;
                        break;
                    default: builder.Append(e); break;
                }
            }
        }
    }
}
