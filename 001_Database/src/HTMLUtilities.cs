/*
 * Turns chat message strings into lists of ChatNode and draws those lists as rows of NGUI labels
 * and sprites. ParseContent cuts a string into <t=type>p3,p2,p1</t> blocks and wraps bare text as
 * type 0; ParseNode fills one pooled node per block. ParseFaceInTextNode then splits face codes
 * out of type 0 text into image nodes. Draw walks the list, wraps to new rows at maxWidth and
 * returns the lowered y offset. Label looks come from skin prefabs and face data from the
 * expression atlas; both are loaded into static caches the first time a method needs them and are
 * not rebuilt once set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Common;
using Database;

public class HTMLUtilities
{
    #region struct
    /// <summary>
    /// The kind of animation a face code gets. InitSupportedFace picks it from the first character
    /// of the sprite name through s_prefixFlag: '#' gives Frame (a still face), '&amp;' gives
    /// LoopFrames and '^' gives Frames. None is not assigned anywhere in this class.
    /// </summary>
    public enum TFaceType
    {
        None = -1,
        Frame,
        LoopFrames,
        Frames,
        End,
    }
    /// <summary>
    /// Skin slots for chat labels. Every member before End has a prefab path at the same index in
    /// LabelSkinPrefab and is loaded by InitUILabelSkin. Position and Laba sit past End, have no
    /// prefab, and borrow the Guild and World skins. EndID sizes the skin, colour and name arrays.
    /// </summary>
    public enum TLabelType
    {
        // Normal
        Content,
        Player,
        World,
        Private,
        Team,
        Guild,
        System,
        Console,
        Audio,
        QuickTeam,
        PlayerEx,
        ContentEx,
        End,
        // Others
        Position,
        Laba,

        EndID,
    }
    /// <summary>
    /// One face code prefix and the length of the whole code that starts with it.
    /// ParseFaceInTextNode cuts m_blockLen characters from the prefix position and looks them up in
    /// supportedFace.
    /// </summary>
    public class TFacePrefix
    {
        public string m_prefix;
        public int m_blockLen;
        public TFacePrefix(string prefix, int len) { m_prefix = prefix; m_blockLen = len; }
    }
    /// <summary>
    /// Animation settings for one face, keyed in supportedFace by the sprite-name prefix.
    /// ParseFaceInTextNode copies the loop text into each image node's m_param3, and DrawImgae
    /// parses it back as the animation loop value.
    /// </summary>
    public class TFace
    {
        /// <summary>
        /// Shared by every TFace, so the random loop values of all Frames faces come from one
        /// generator.
        /// </summary>
        private static System.Random s_rand = new System.Random();

        public TFaceType m_type;
        public string m_prefix;
        public int m_fps;

        protected int m_loop;

        /// <summary>
        /// For Frames faces, each read gives a new value: a minus sign followed by 0 to 19, such as
        /// "-7", because Next excludes its upper bound. For other types it is m_loop as text, which
        /// is "1" for LoopFrames and "0" for Frame as InitSupportedFace builds them.
        /// </summary>
        public string loop
        {
            get
            {
                if (m_type == TFaceType.Frames)
                    return "-" + s_rand.Next(0, 20);
                else
                    return m_loop.ToString();
            }
        }

        public TFace(TFaceType type, string prefix, int fps, int loop)
        {
            m_type = type;
            m_prefix = prefix;
            m_fps = fps;
            m_loop = loop;
        }
    }
    public class KeyWordPair
    {
        public string key;
        public string val;

        public KeyWordPair(string k, string v) { key = k; val = v; }
    }
    #endregion

    /// <summary>
    /// Frame rate given to LoopFrames faces. KLoopFramesOncePerSecond, used for Frames faces, is
    /// defined as the same value, so both kinds get 5 as m_fps.
    /// </summary>
    public const int KLoopFramesRepeatPerSecond = 5;
    public const int KLoopFramesOncePerSecond = KLoopFramesRepeatPerSecond;
    
    /// <summary>
    /// One skin label per TLabelType, filled once by InitUILabelSkin. A slot stays null when its
    /// prefab does not load.
    /// </summary>
    private static UILabel[] s_labelSkin = null;
    /// <summary>
    /// The "#RRGGBB" text of each skin's colour, filled alongside s_labelSkin and read by
    /// GetColorByRRGGBB.
    /// </summary>
    private static string[] s_skinColor = null;
    /// <summary>
    /// Enum names indexed by TLabelType value, one for each member below EndID, filled in the
    /// static constructor.
    /// </summary>
    private static string[] s_TLabelTypeName = new string[(int)TLabelType.EndID];
    /// <summary>
    /// Face code prefixes scanned by ParseFaceInTextNode. Only the first three of the KMaxPrefixNr
    /// slots are set, and the scan skips null slots.
    /// </summary>
    private static TFacePrefix[] s_facesPrefix = null;
    private static string[] s_channelText = null;
    private static int KMaxPrefixNr = 5;
    private static StringBuilder s_strBuilder = null;
    /// <summary>
    /// Sprite names for each '&amp;' and '^' face prefix, in atlas order. DrawImgae uses them as
    /// the frame list of a UISpriteAnimation.
    /// </summary>
    private static Dictionary<string, List<string>> s_prefixSprs = null;
    private static List<KeyWordPair> s_keywords = null;
    /// <summary>
    /// Every sprite name in the expression atlas. ParseFaceInTextNode uses it to check whether a
    /// face code plus the next two characters names a sprite. It is filled only by the single run
    /// of InitSupportedFace.
    /// </summary>
    private static List<string> s_expresionSprs = new List<string>();
    /// <summary>
    /// Maps a face prefix to its TFace, built once from the expression atlas. Once set, even to an
    /// empty table because the atlas was null, it is not rebuilt.
    /// </summary>
    private static Dictionary<string, TFace> s_supportedFace = null;
    /// <summary>
    /// Maps the first character of a sprite name to its face type.
    /// </summary>
    private static Dictionary<char, TFaceType> s_prefixFlag = null;
    private static GameObject s_lableGameObject = null;	
    /// <summary>
    /// Maps an expression name to its VIP level, built lazily by expressionVip.
    /// </summary>
    private static Dictionary<string,int> s_expressionVip = null;

    /// <summary>
    /// Prefab path per TLabelType from Content to ContentEx. The order must follow the enum,
    /// because InitUILabelSkin loads entry i into slot i.
    /// </summary>
    private static string[] LabelSkinPrefab = null;
    /// <summary>
    /// Fills the enum name table, the three face prefixes (each with a code length of three
    /// characters), the skin prefab paths and the prefix-character map. Atlas and prefab loading
    /// waits until first use.
    /// </summary>
    static HTMLUtilities()
    {
        for (TLabelType tab = TLabelType.Content; tab < TLabelType.EndID; tab++)
            s_TLabelTypeName[(int)tab] = tab.ToString();

        s_facesPrefix = new TFacePrefix[KMaxPrefixNr];
        s_facesPrefix[0] = new TFacePrefix("#", 3);
        s_facesPrefix[1] = new TFacePrefix("&", 3);
        s_facesPrefix[2] = new TFacePrefix("^", 3);

        // Twelve paths, one per member from Content up to but not including End. Adding a
        // TLabelType before End without adding a path here makes InitUILabelSkin index past the
        // end of this array.
        LabelSkinPrefab = new string[]{
            "UI/Skin/font/24_n_3",//content
			"UI/Skin/font/24_g_1",//player
			"UI/Skin/font/24_n_4",//world
			"UI/Skin/font/24_n_8",//private
			"UI/Skin/font/24_n_6",//team
			"UI/Skin/font/24_n_7",//guild
			"UI/Skin/font/24_n_9",//system
			"UI/Skin/font/24_n_5",//console
			"UI/Skin/font/24_n_7",//audio
			"UI/Skin/font/24_n_7",//quickteam
			"UI/Skin/font/24_g_1",//PlayerEx
			"UI/Skin/font/24_n_3",//ContentEx
        };

        s_prefixFlag = new Dictionary<char, TFaceType> {
            {'#', TFaceType.Frame},
            {'&', TFaceType.LoopFrames},
            {'^', TFaceType.Frames}
        };
    }

    #region static
    /// <summary>
    /// Loads each skin prefab once, takes its UILabel, switches it to the normal font and records
    /// its colour as hex. The Guild and World skins are also stored in the Position and Laba slots.
    /// </summary>
    static void InitUILabelSkin()
    {
        if (s_labelSkin == null)
        {
            s_labelSkin = new UILabel[(int)TLabelType.EndID];
            s_skinColor = new string[(int)TLabelType.EndID];

            // Only slots below End have prefabs. Position and Laba are filled from Guild and World
            // inside this loop.
            for (int i = 0; i < (int)TLabelType.End; i++)
            {
                GameObject go_label = Res.ResManager.Instance.SyncLoadUIAsset<GameObject>(LabelSkinPrefab[i]);
                s_labelSkin[i] = go_label == null ? null : go_label.GetComponent<UILabel>();

                if (s_labelSkin[i] != null)
                {
                    // The size is saved and put back so that the font switch leaves the prefab's
                    // font size as it was.
                    int fontSize = s_labelSkin[i].fontSize;
                    UIResourPath.SetNormalFont(s_labelSkin[i]);
                    s_labelSkin[i].fontSize = fontSize;
                    // Each channel in 0..1 is scaled and truncated, so 0.5 becomes 127 and is
                    // written as 7F, giving "#7F7F7F" for mid grey.
                    ushort r = (ushort)((s_labelSkin[i]).color.r * 255);
                    ushort g = (ushort)((s_labelSkin[i]).color.g * 255);
                    ushort b = (ushort)((s_labelSkin[i]).color.b * 255);
                    s_skinColor[i] = string.Format("#{0:X2}{1:X2}{2:X2}", r, g, b);
                    // Position and Laba get copies only if Guild or World loaded; otherwise they
                    // stay null.
                    if (i == (int)TLabelType.Guild)
                    {
                        s_skinColor[(int)TLabelType.Position] = s_skinColor[i];
                        s_labelSkin[(int)TLabelType.Position] = s_labelSkin[i];
                    }
                    else if (i == (int)TLabelType.World)
                    {
                        s_skinColor[(int)TLabelType.Laba] = s_skinColor[i];
                        s_labelSkin[(int)TLabelType.Laba] = s_labelSkin[i];
                    }
                }
            }
        }
    }
    /// <summary>
    /// Reads every sprite in the expression atlas. The sprite's prefix, the name up to the first
    /// '_', becomes the face key, and the name's first character picks the type. '#' gives a still
    /// face with no fps, '&amp;' a looping face at KLoopFramesRepeatPerSecond with loop 1, and '^'
    /// a Frames face with loop 0 whose loop text is random. Only the first sprite seen for a prefix
    /// creates the TFace, while every '&amp;' and '^' sprite is added to that prefix's frame list.
    /// </summary>
    static void InitSupportedFace()
    {
        // The dictionaries are created before the atlas is read. A null atlas therefore still
        // leaves an empty table, and later calls return here without retrying.
        if (s_supportedFace != null) return;

        s_prefixSprs = new Dictionary<string, List<string>>();
        s_supportedFace = new Dictionary<string, TFace>();

        UIAtlas atlas = UIResourPath.expression;
        if (atlas != null)
        {
            List<UISpriteData> spr_list = atlas.spriteList;
            for (int i = 0; i < spr_list.Count; i++)
            {
                string spr_face = spr_list[i].name;
                string prefix = Prefix(ref spr_face);
                char firstChar = spr_face[0];
                TFaceType type = TFaceType.End;
                // On a miss, TryGetValue writes the default, Frame, over End. Sprites with other
                // first characters add no face anyway, only a name in s_expresionSprs.
                s_prefixFlag.TryGetValue(firstChar, out type);

                if (firstChar == '#')
                {
                    if (!s_supportedFace.ContainsKey(prefix))
                        s_supportedFace.Add(prefix, new TFace(type, prefix, 0, 0));
                }
                else if (firstChar == '&')
                {
                    if (!s_supportedFace.ContainsKey(prefix))
                        s_supportedFace.Add(prefix, new TFace(type, prefix, KLoopFramesRepeatPerSecond, 1));
                }
                else if (firstChar == '^')
                {
                    if (!s_supportedFace.ContainsKey(prefix))
                        s_supportedFace.Add(prefix, new TFace(type, prefix, KLoopFramesOncePerSecond, 0));
                }

                // The frames of one face are the sprites sharing its prefix, kept in atlas order;
                // for example "&ab_1" and "&ab_2" are both stored under "&ab".
                if (firstChar == '&' || firstChar == '^')
                {
                    List<string> ss = null;
                    if (!s_prefixSprs.TryGetValue(prefix, out ss))
                    {
                        ss = new List<string>();
                        s_prefixSprs.Add(prefix, ss);
                    }

                    ss.Add(spr_list[i].name);
                }
                // Every sprite is recorded here, whatever its first character.
                s_expresionSprs.Add(spr_list[i].name);
            }
        }
    }

    /// <summary>
    /// Built on first read from every CfgVIP_expression row. A repeated expression logs an error
    /// and keeps the first row's VIP level.
    /// </summary>
    public static Dictionary<string,int> expressionVip{ 
        get{ 
            if(s_expressionVip == null){
                s_expressionVip= new Dictionary<string,int>();
                foreach (Database.CfgVIP_expression _expression in Database.CfgVIP_expression.GetAll()) {
                    if(!s_expressionVip.ContainsKey(_expression.expression))
                        s_expressionVip.Add(_expression.expression,_expression.VIP_LEVEL);
                    else
                        Debug.LogError("Repeat expression config:"+_expression.expression);
                }
            }
            return s_expressionVip;
        }
    }
    /// <summary>
    /// Reading this property is enough to trigger the atlas scan.
    /// </summary>
    public static Dictionary<string, TFace> supportedFace { get { if (s_supportedFace == null) InitSupportedFace(); return s_supportedFace; } }
    /// <summary>
    /// Player always returns gold "#FFD700". Other types read s_skinColor, which is null until
    /// GetSkin has loaded the skins, so this must not be called before any skin is used. A type
    /// whose prefab did not load gives null.
    /// </summary>
    public static string GetColorByRRGGBB(TLabelType skin)
    {
        if (skin == TLabelType.Player)
            return "#FFD700";
        else
            return s_skinColor[(int)skin];
    }
    /// <summary>
    /// Like supportedFace, the first read runs InitSupportedFace.
    /// </summary>
    public static Dictionary<string, List<string>> prefixSprs { get { if (s_prefixSprs == null) InitSupportedFace(); return s_prefixSprs; } }
    public static Dictionary<char, TFaceType> prefixFlag { get { return s_prefixFlag; } }

    #endregion

    #region private
    /// <summary>
    /// Loads the skins on first use. Types below End index the array directly, and Position and
    /// Laba resolve to the Guild and World skins. End, EndID or any other value gives null.
    /// </summary>
    private static UILabel GetSkin(TLabelType skin)
    {
        if (s_labelSkin == null)
            InitUILabelSkin();
        if ((int)skin >= 0 && (int)skin < (int)TLabelType.End)
            return s_labelSkin[((int)skin)];

        if (skin == TLabelType.Position)
            return GetSkin(TLabelType.Guild);

        if (skin == TLabelType.Laba)
            return GetSkin(TLabelType.World);

        return null;
    }
    /// <summary>
    /// Picks the skin for a node type. Most content nodes use Content; Player and PlayerEx use
    /// their own skins; Audio uses the Private skin; team and map nodes use QuickTeam; TextEx uses
    /// ContentEx. For ChannelEx, ex is read as a ChatChannel: ex equal to ChatChannel.LABA selects
    /// Laba, which GetSkin resolves to the World skin. A type or channel not listed keeps Content.
    /// </summary>
    private static bool UseSkin(UILabel destLab, TNodeType type, int ex = 0)
    {
        TLabelType skinType = TLabelType.Content;
        switch (type)
        {
            case TNodeType.Text: skinType = TLabelType.Content; break;
            case TNodeType.Player: skinType = TLabelType.Player; break;
            case TNodeType.Item: skinType = TLabelType.Content; break;
            case TNodeType.Rune: skinType = TLabelType.Content; break;
            case TNodeType.Image: skinType = TLabelType.Content; break;
            case TNodeType.Position: skinType = TLabelType.Position; break;
            case TNodeType.Equipment: skinType = TLabelType.Content; break;
            case TNodeType.Private: skinType = TLabelType.Content; break;
            case TNodeType.Audio: skinType = TLabelType.Private; break;
            case TNodeType.Team: skinType = TLabelType.QuickTeam; break;
            case TNodeType.TeamS: skinType = TLabelType.QuickTeam; break;
            case TNodeType.PlayerEx: skinType = TLabelType.PlayerEx; break;
            case TNodeType.TextEx: skinType = TLabelType.ContentEx; break;
            case TNodeType.ImageEx: skinType = TLabelType.Content; break;
            case TNodeType.Guild: skinType = TLabelType.Content; break;
            case TNodeType.LoopTaskDonate: skinType = TLabelType.Content; break;
            case TNodeType.MapInfo: skinType = TLabelType.QuickTeam; break;
            case TNodeType.ChannelEx:
                {
                    switch ((ChatChannel)ex)
                    {
                        case ChatChannel.WORLD: skinType = TLabelType.World; break;
                        case ChatChannel.PRIVATE: skinType = TLabelType.Private; break;
                        case ChatChannel.SYSTEM: skinType = TLabelType.System; break;
                        case ChatChannel.CLIQUE: skinType = TLabelType.Guild; break;
                        case ChatChannel.CONSOLE: skinType = TLabelType.Console; break;
                        case ChatChannel.LABA: skinType = TLabelType.Laba; break;
                        case ChatChannel.TEAM: skinType = TLabelType.Team; break;
                    }
                }
                break;
        }

        return UseSkin(destLab, skinType);
    }
    /// <summary>
    /// Copies font, colour, size, style, spacing, gradient, effect and overflow settings from the
    /// skin label onto destLab, preferring a true-type font over a bitmap font. For ContentEx the
    /// colour is then lerped 70% toward grey, so white becomes 1 + (0.5 - 1) * 0.7 = 0.65 per
    /// channel. Returns false and changes nothing when either label is null.
    /// </summary>
    private static bool UseSkin(UILabel destLab, TLabelType skin)
    {
        UILabel skinLab = GetSkin(skin);
        if (destLab != null && skinLab != null)
        {
            if (skinLab.trueTypeFont != null)
            {
                destLab.trueTypeFont = skinLab.trueTypeFont;
            }
            else
            {
                destLab.bitmapFont = skinLab.bitmapFont;
            }

            destLab.color = skinLab.color;
            destLab.fontSize = skinLab.fontSize;
            destLab.fontStyle = skinLab.fontStyle;
            destLab.overflowMethod = skinLab.overflowMethod;
            destLab.spacingX = skinLab.spacingX;
            destLab.spacingY = skinLab.spacingY;
            destLab.supportEncoding = skinLab.supportEncoding;
            destLab.applyGradient = skinLab.applyGradient;
            destLab.gradientTop = skinLab.gradientTop;
            destLab.gradientBottom = skinLab.gradientBottom;
            destLab.effectStyle = skinLab.effectStyle;
            destLab.effectColor = skinLab.effectColor;
            destLab.effectDistance = skinLab.effectDistance;
            destLab.keepCrispWhenShrunk = skinLab.keepCrispWhenShrunk;

            // 加上一个ContentEx兼容之前做UI的
            if (skin == TLabelType.ContentEx)
                destLab.color = Color.Lerp(destLab.color, Color.gray, 0.7f);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Fills node from one block of the form flag_s TYPE &gt; P3 , P2 , P1 flag_e. Trace for
    /// "&lt;t=0&gt;,,hello&lt;/t&gt;": the '&gt;' is at index 4, so the type is "0". The first
    /// comma after it is at 5, giving an empty m_param3, and the next at 6 gives an empty m_param2.
    /// m_param1 takes the 16 - 4 - 7 = 5 characters from index 7, "hello". Any commas after the
    /// second stay inside m_param1. Does nothing when node is null or tmp is empty.
    /// </summary>
    private static void ParseNode(ref string tmp, string flag_s, string flag_e, ref ChatNode node)
    {
        if (node != null && tmp.Length > 0)
        {
            int xi = 0;
            int type_e = tmp.IndexOf(">", flag_s.Length);
            if (type_e > flag_s.Length && type_e < tmp.Length)
            {
                xi = type_e - flag_s.Length;
                if (xi >= 0)
                {
                    string str_type = tmp.Substring(flag_s.Length, xi);
                    // Convert.ToInt32 throws on a non-numeric type. ParseContent catches that and
                    // appends the whole content as a text node.
                    node.m_type = System.Convert.ToInt32(str_type);
                }
                else
                {
                    node.m_type = 0;
                }
            }

            int param3_e = tmp.IndexOf(",", type_e + 1);
            if (param3_e < tmp.Length)
            {
                xi = param3_e - type_e - 1;
                if (xi > 0)
                {
                    string str_p3 = tmp.Substring(type_e + 1, xi);
                    node.m_param3 = str_p3;
                }
                else
                {
                    node.m_param3 = "";
                }
            }

            int param2_e = tmp.IndexOf(",", param3_e + 1);
            if (param2_e < tmp.Length)
            {
                xi = param2_e - param3_e - 1;
                if (xi > 0)
                {
                    string str_p2 = tmp.Substring(param3_e + 1, xi);
                    node.m_param2 = str_p2;
                }
                else
                {
                    node.m_param2 = "";
                }
            }

            // m_param1 is everything between the second comma and the last flag_e.Length
            // characters, which are taken to be the closing tag.
            xi = tmp.Length - flag_e.Length - (param2_e + 1);
            if (xi > 0)
            {
                string str_p1 = tmp.Substring(param2_e + 1, xi);
                node.m_param1 = str_p1;
            }
            else
            {
                node.m_param1 = "";
            }
        }
    }
    /// <summary>
    /// True for short tokens: at most 20 characters, no entity or line-break markers, and no
    /// Chinese characters as judged by StringUtils.HasChinese.
    /// </summary>
    private static bool IsWord(ref string str)
    {
        if (str.Length <= 20 && !str.Contains("&nbsp;") && !str.Contains("&gt;") && !str.Contains("&lt;") && !str.Contains("<br>") && !str.Contains("\r") && !StringUtils.HasChinese(ref str))
            return true;
        return false;
    }
    /// <summary>
    /// Splits each node of type 0 or 101 at spaces into one node per word, each keeping a trailing
    /// space. A word that passes IsWord becomes type 105, which Draw's default branch draws without
    /// a click handler; any other word becomes type 0. For example, "hi there" yields "hi " and
    /// "there ", both type 105. The list is changed in place.
    /// </summary>
    private static void ProcessWord(List<ChatNode> msg)
    {
        if (msg != null)
        {
            for (int i = 0; i < msg.Count; i++)
            {
                ChatNode node = msg[i];
                if (node.m_type == 0 || node.m_type == 101)
                {
                    string[] words = node.m_param1.Split(new char[] { ' ' });
                    if (words.Length != 0)
                    {
                        node.m_param1 = words[0] + " ";
                        node.m_type = IsWord(ref node.m_param1) ? 105 : 0;
                        for (int j = 1; j < words.Length; j++)
                        {
                            ChatNode wordNode = Singleton<ChatManager>.Instance.GetEmptyNode();
                            wordNode.m_param1 = words[j] + " ";
                            wordNode.m_type = IsWord(ref wordNode.m_param1) ? 105 : 0;
                            // New nodes go right after the current one and i moves past each, so
                            // the outer loop does not split them again.
                            msg.Insert(i + 1, wordNode);
                            i++;
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region   public
    /// <summary>
    /// Removes NGUI colour tags from ori, which the caller sees changed, and returns one range per
    /// [RRGGBB] tag, with from and to as positions in the stripped text. For example,
    /// "[FF0000]ab[-]c" becomes "abc" with one range "[FF0000]" covering 0 to 2. A range counts as
    /// open while to is not above from, and one still open at the end is closed at the text's
    /// length. Draw later puts the tags back into each row's label.
    /// </summary>
    public static List<UILableColorRange> ParseColor(ref string ori)
    {
        List<UILableColorRange> list = new List<UILableColorRange>();
        UILableColorRange cur = null;
        int len = 0;
        int last = 0;
        if (!string.IsNullOrEmpty(ori))
        {
            for (int i = 0; i < ori.Length; )
            {
                // Six characters between brackets count as a colour tag only if NGUI decodes and
                // re-encodes them to the same six characters in upper case, so lower-case hex is
                // accepted.
                if (i + 7 < ori.Length && ori[i] == '[' && ori[i + 7] == ']')
                {
                    Color c = NGUIText.ParseColor24(ori, i + 1);
                    string color = ori.Substring(i + 1, 6).ToUpper();

                    if (NGUIText.EncodeColor24(c) == color)
                    {
                        UILableColorRange range = new UILableColorRange();
                        range.color = ori.Substring(i, 8);
                        range.from = i;
                        list.Add(range);
                        cur = range;
                        // The tag is cut out and i is not advanced, so a tag that directly follows
                        // is checked at the same index.
                        ori = ori.Remove(i, 8);
                        continue;
                    }
                }
                // "[-]" closes the latest range if it is still open; otherwise the loop below
                // walks back to the most recent open range.
                if (i + 2 < ori.Length && ori[i] == '[' && ori[i + 1] == '-' && ori[i + 2] == ']')
                {
                    ori = ori.Remove(i, 3);

                    if (cur != null && cur.to <= cur.from)
                    {
                        cur.to = i;
                    }
                    else
                    {
                        last = list.Count;
                        len = last - 1;
                        while (len >= 0)
                        {
                            if (list[len].to <= list[len].from)
                            {
                                // Each range opened after the one being closed adds 11 to its end.
                                // With two such later ranges, last - len - 1 is 2, so to becomes i
                                // + 22.
                                list[len].to = i + (last - len - 1) * 11;
                                break;
                            }
                            len--;
                        }
                    }
                }
                else
                {
                    i++;
                }
            }
            if (cur != null && cur.to <= cur.from)
            {
                cur.to = ori.Length;
            }
        }
        return list;
    }
    /// <summary>
    /// Splits content into blocks. Text before a "&lt;t=" is wrapped as
    /// "&lt;t=0&gt;,,text&lt;/t&gt;", a block starting at "&lt;t=" runs to the first "&lt;/t&gt;",
    /// and a block with no "&lt;/t&gt;" gets one appended. Each block fills a node from
    /// ChatManager.GetEmptyNode through ParseNode. For example, "hi&lt;t=5&gt;a,b,c&lt;/t&gt;"
    /// gives a type 0 node with m_param1 "hi" and a type 5 node with m_param3 "a", m_param2 "b",
    /// m_param1 "c". On any exception, the whole content is appended as one text node after
    /// whatever nodes were already added.
    /// </summary>
    public static List<ChatNode> ParseContent(string content)
    {
        List<ChatNode> lst = new List<ChatNode>();
        try
        {
            string tmpstr = content;
            string tmptxt = "";
            int start = 0;
            int end = 0;
            while (tmpstr.Length > 0)
            {

                // start is 0 when the rest begins with a tag, above 0 when text comes first, and
                // -1 when no tag remains.
                start = tmpstr.IndexOf("<t=", 0);

                if (start > 0)
                {
                    tmptxt = tmpstr.Substring(0, start);
                    tmptxt = "<t=0>,," + tmptxt + "</t>";
                    tmpstr = tmpstr.Remove(0, start);
                }
                else if (start < 0)
                {
                    tmptxt = "<t=0>,," + tmpstr + "</t>";
                    tmpstr = "";
                }
                else
                {
                    end = tmpstr.IndexOf("</t>", start);
                    if (end > 0)
                    {
                        tmptxt = tmpstr.Substring(start, end - start + "</t>".Length);
                        tmpstr = tmpstr.Remove(start, end - start + "</t>".Length);
                    }
                    else
                    {
                        tmptxt = tmpstr + "</t>";
                        tmpstr = "";
                    }
                }

                ChatNode nd = Singleton<ChatManager>.Instance.GetEmptyNode();
                ParseNode(ref tmptxt, "<t=", "</t>", ref nd);
                lst.Add(nd);
            }
        }
        catch (Exception e)
        {
            ChatNode _text = Singleton<ChatManager>.Instance.GetTextNode(content);
            lst.Add(_text);
        }
        return lst;
    }
    /// <summary>
    /// Splits face codes out of type 0 text nodes, changing msg in place and returning it. In each
    /// node it finds the earliest prefix character whose full code fits and is a supportedFace key.
    /// It then inserts an image node from ChatManager.GetFramesImage, with the code in m_param1 and
    /// the face's loop text in m_param3. A code at the start or in the middle leaves the rest of
    /// the text as the next node to scan, so one pass handles several faces; a code at the very end
    /// is appended after the shortened text.
    /// </summary>
    public static List<ChatNode> ParseFaceInTextNode(List<ChatNode> msg)
    {
        if (s_supportedFace == null)
            InitSupportedFace();

        int i = 0;
        while (i < msg.Count)
        {
            // Only type 0 nodes are scanned, including the leftover text nodes this loop produces.
            if (msg[i].m_type == 0)
            {
                TFace fc = null;
                int len = msg[i].m_param1.Length;
                int pos = 0;
                int min_pos = -1;
                // pos moves one past each prefix hit that is not a supported face, so a prefix
                // character that does not start a known code stays in the text.
                while (pos >= 0 && pos < len)
                {
                    int blockLen = -1;
                    int tmp_pos = -1;
                    min_pos = len;
                    // Keeps the earliest hit across all prefixes and ignores a hit too close to
                    // the end to hold a full code. When nothing is found, min_pos stays at len and
                    // the loop ends.
                    for (int j = 0; j < KMaxPrefixNr; j++)
                    {
                        if (s_facesPrefix[j] != null)
                        {
                            tmp_pos = msg[i].m_param1.IndexOf(s_facesPrefix[j].m_prefix, pos);
                            if (tmp_pos >= 0 && tmp_pos + s_facesPrefix[j].m_blockLen <= len)
                            {
                                if (tmp_pos < min_pos)
                                {
                                    min_pos = tmp_pos;
                                    blockLen = s_facesPrefix[j].m_blockLen;
                                }
                            }
                        }
                    }
                    pos = min_pos;

                    if (pos >= 0 && blockLen > 0 && s_supportedFace.TryGetValue(msg[i].m_param1.Substring(pos, blockLen), out fc) && fc != null)
                    {
                        // The face image goes before the text node, which moves to i + 1.
                        if (pos == 0)
                        {
                            // 插入一个表情，处理头匹配表情
                            ChatNode fram = Singleton<ChatManager>.Instance.GetFramesImage(fc);
                            fram.m_param1 = msg[i].m_param1.Substring(pos, blockLen);
                            fram.m_param3 = fc.loop;
                            msg.Insert(i, fram);

                            int index = i + 1;
                            int removenr = blockLen;
                            // If the code plus the next two characters is itself an atlas sprite
                            // name, those two characters are removed too; for example, "&ab"
                            // followed by "_1" removes five characters when "&ab_1" is a sprite.
                            if (pos + blockLen + 2 <= msg[index].m_param1.Length && s_expresionSprs.Exists(o => o.Equals(msg[index].m_param1.Substring(pos, blockLen + 2))))
                                removenr += 2;
                            msg[index].m_param1 = msg[index].m_param1.Remove(pos, removenr);
                            if (msg[index].m_param1.Length == 0)
                                msg.RemoveAt(index);
                            // After the break, the outer i++ lands on the remaining text, which is
                            // scanned again from position 0.
                            break;
                        }
                        else if (pos + blockLen == len)
                        {
                            // 追加一个表情，结尾匹配表情
                            ChatNode fram = Singleton<ChatManager>.Instance.GetFramesImage(fc);
                            fram.m_param1 = msg[i].m_param1.Substring(pos, blockLen);
                            fram.m_param3 = fc.loop;
                            msg.Insert(i + 1, fram);

                            msg[i].m_param1 = msg[i].m_param1.Remove(pos, blockLen);
                            // i moves onto the face node so that the outer i++ skips it. The
                            // shortened text is not rescanned, because every earlier prefix hit
                            // was already found not to be a face.
                            i++;
                            break;
                        }
                        else
                        {
                            // 先追加txt
                            ChatNode _text = Singleton<ChatManager>.Instance.GetTextNode(msg[i].m_param1.Substring(0, pos));
                            // The text before the code becomes its own node ahead of the original,
                            // and i then follows the original.
                            msg.Insert(i, _text);

                            i++;

                            // 追加表情
                            ChatNode fram = Singleton<ChatManager>.Instance.GetFramesImage(fc);
                            fram.m_param1 = msg[i].m_param1.Substring(pos, blockLen);
                            fram.m_param3 = fc.loop;
                            msg.Insert(i, fram);
                            // 导入还有txt
                            int index = i + 1;
                            int removenr = blockLen;
                            if (pos + blockLen + 2 <= msg[index].m_param1.Length && s_expresionSprs.Exists(o => o.Equals(msg[index].m_param1.Substring(pos, blockLen + 2))))
                                removenr += 2;
                            // The original node drops its leading text and the code, keeping what
                            // follows for the next outer pass.
                            msg[index].m_param1 = msg[index].m_param1.Remove(0, pos + removenr);
                            if (msg[index].m_param1.Length == 0)
                                msg.RemoveAt(index);
                            break;
                        }
                    }
                    else if (pos < 0)
                    {
                        break;
                    }

                    pos = pos + 1;
                }
            }
            i++;
        }
        return msg;
    }
    /// <summary>
    /// Returns the part of spr before its first '_', or all of spr when it has none; "&amp;ab_1"
    /// gives "&amp;ab". spr itself is not changed.
    /// </summary>
    public static string Prefix(ref string spr)
    {
        int pos = spr.IndexOf('_');
        if (pos < 0) return spr;
        else return spr.Substring(0, pos);
    }
    #endregion// Public

    #region Old
    /// <summary>
    /// Sets up one sprite piece under the line and returns it. Image nodes with a frame rate in
    /// m_param2 animate through every sprite that shares the name prefix, using m_param3 as the
    /// loop value. ImageEx becomes a clickable picture link, Audio a clickable voice message (it
    /// plays), and ChannelEx becomes a channel icon.
    /// The piece is centred at curWidth plus half its width and offy minus half its height.
    /// </summary>
    private static GameObject DrawImgae(GameObject line, GameObject trunk, ChatNode curNode, UIAtlas atlas, UIEventListener.VoidDelegate event_call, string sprName, float curWidth, float offy, float oldmaxHeight, ref float maxHeight)
    {
        // AddMissingComponent returns the UISprite that Draw created trunk with.
        UISprite spr = NGUITools.AddMissingComponent<UISprite>(trunk);
        spr.enabled = true;
        spr.atlas = atlas;
        spr.width = curNode.displayWidth;
        spr.height = curNode.displayHeight;
        // The size comes from the node's display size, not from the sprite's own size.
        spr.type = UIBasicSprite.Type.Sliced;

        // 赋值精灵
        if (curNode.m_type != (int)TNodeType.ImageEx && curNode.m_type != (int)TNodeType.ChannelEx)
        {
            // A failed parse leaves 0, which means no animation.
            int framesPF = 0;
            int.TryParse(curNode.m_param2, out framesPF);

            int framesLoop = 0;
            int.TryParse(curNode.m_param3, out framesLoop);

            // 1.1优化了设计只可以切换表情的，不可以切换语音的
            if (framesPF > 0)
            {
                // Animated faces get a UISpriteAnimation at framesPF frames per second, with
                // m_param3 as the loop value; face nodes carry TFace.loop there.
                UISpriteAnimation an = NGUITools.AddMissingComponent<UISpriteAnimation>(trunk);
                an.enabled = true;
                an.framesPerSecond = framesPF;
                an.loop = framesLoop;
                List<string> tmp_str = null;
                // sprName is the face code from m_param1, which matches a prefixSprs key for '&'
                // and '^' faces. A code with no frame list gets no sprites set here.
                if (prefixSprs.TryGetValue(sprName, out tmp_str))
                    an.SetSprites(tmp_str);
            }
            else spr.spriteName = sprName;
        }

        // 处理超链接
        if ((curNode.m_type == (int)TNodeType.ImageEx || curNode.m_type == (int)TNodeType.Audio) && event_call != null)
        {
            spr.spriteName = sprName;
            // The collider matches the displayed size and sits at the sprite's centre, so the
            // click area is the picture itself.
            BoxCollider bc = NGUITools.AddMissingComponent<BoxCollider>(trunk);
            bc.enabled = true;
            bc.center = new Vector3(0f, 0f, 0f);
            bc.size = new Vector3((float)curNode.displayWidth, (float)curNode.displayHeight, 1f);

            UIEventListener evt = UIEventListener.Get(trunk);
            evt.parameter = curNode;
            evt.onClick = event_call;
            // Retain is called once for each click target that holds the node as its listener
            // parameter.
            curNode.Retain();

            UIButtonColor btnCol = NGUITools.AddMissingComponent<UIButtonColor>(trunk);
            btnCol.enabled = true;
            btnCol.tweenTarget = trunk;
            btnCol.hover = Color.red;
            // The pressed state darkens RGB to 60% and keeps alpha, and a duration of 0 makes
            // colour changes instant.
            btnCol.pressed = new Color(spr.color.r * 0.6f, spr.color.g * 0.6f, spr.color.b * 0.6f, spr.color.a);
            btnCol.duration = 0f;
        }

        // 通道处理
        if (curNode.m_type == (int)TNodeType.ChannelEx)
        {
            // Channel icons get a collider and carry the node as listener parameter, but no
            // onClick is set here.
            spr.spriteName = sprName;
            BoxCollider bc = NGUITools.AddMissingComponent<BoxCollider>(trunk);
            bc.enabled = true;
            bc.center = new Vector3(0f, 0f, 0f);
            bc.size = new Vector3((float)curNode.displayWidth, (float)curNode.displayHeight, 1f);
            UIEventListener.Get(trunk).parameter = curNode;
            curNode.Retain();

            UIButtonColor btnCol = NGUITools.AddMissingComponent<UIButtonColor>(trunk);
            btnCol.enabled = true;
            btnCol.tweenTarget = trunk;
            btnCol.duration = 0;
        }
        // 单行对齐
        if (maxHeight < spr.height)
            maxHeight = spr.height;

        // The piece takes the row's layer, and maxHeight above has grown to the tallest piece so
        // far, which Draw lowers by on a wrap.
        trunk.layer = line.layer;

        trunk.transform.parent = line.transform;
        // curWidth is the left edge and offy the top in the row's space, so the centre is half a
        // size in from both. A 32×32 face at curWidth 100 and offy 0 lands at (116, -16, -1).
        trunk.transform.localPosition = new Vector3(curWidth + curNode.displayWidth / 2, offy - curNode.displayHeight / 2, -1f);
        trunk.transform.localScale = Vector3.one;
        trunk.transform.localRotation = Quaternion.identity;

        return trunk;
    }
    private static GameObject DrawLableLinked(GameObject line, GameObject trunk, ChatNode curNode, UIEventListener.VoidDelegate event_call, float curWidth, float offy, ref float maxHeight)
    {
        // The normal font is set first. UseSkin below replaces the font, colour and encoding
        // whenever a skin for the node type is found.
        UIFont uifont = UIResourPath.normalFont;

        trunk.transform.parent = line.transform;
        trunk.transform.localRotation = Quaternion.identity;
        trunk.transform.localScale = Vector3.one;
        trunk.layer = line.layer;

        UILabel lbl = NGUITools.AddMissingComponent<UILabel>(trunk);
        lbl.pivot = UIWidget.Pivot.Center;
        // 不支持内部编码
        lbl.supportEncoding = false;
        lbl.applyGradient = false;
        lbl.depth = 20;
        lbl.color = Color.white;

        if (uifont != null && uifont.isDynamic)
        {
            lbl.trueTypeFont = uifont.dynamicFont;
        }
        else
        {
            lbl.bitmapFont = uifont;
        }

        // feat is a channel number read from m_param1 only for type 103. UseSkin looks at it only
        // for ChannelEx.
        int feat = 0;
        if (curNode.m_type == 103)
            int.TryParse(curNode.m_param1, out feat);
        UseSkin(lbl, (TNodeType)curNode.m_type, feat);

        // 根据颜色类型信息获取颜色
        if (curNode.m_type == 2 || curNode.m_type == (int)TNodeType.Item || curNode.m_type == (int)TNodeType.Rune)
        {
            // Quality comes from m_param3 for Item nodes, from an item or equipment config for
            // type 2, and from the rune config for Rune. A missing config leaves quality 0.
            int inte = 0;
            if (curNode.m_type == (int)TNodeType.Item)
            {
                // Convert.ToInt32 throws on text that is not a number, and Draw's catch then ends
                // the whole drawing.
                inte = System.Convert.ToInt32(curNode.m_param3);
            }
            else if (curNode.m_type == 2)
            {
                // The id is taken from m_param2, or from m_param1 when m_param2 is empty, not a
                // number, or 0.
                int n = 0;
                int.TryParse(curNode.m_param2, out n);
                if (n == 0)
                    int.TryParse(curNode.m_param1, out n);

                // Ids below 30000 are looked up as items and all others as equipment, so 29999
                // goes to Cfgitem and 30000 to Cfgequipment.
                if (n < 30000)
                {
                    Cfgitem cfg = Cfgitem.GetFromDict(n);
                    inte = cfg == null ? 0 : cfg.quality;
                }
                else
                {
                    Cfgequipment cfg = Cfgequipment.Get(n);
                    inte = cfg == null ? 0 : cfg.QualityType;
                }
            }
            else if (curNode.m_type == (int)TNodeType.Rune)
            {
                int n = 0;
                int.TryParse(curNode.m_param1, out n);
                Cfgrune cfg = Cfgrune.Get(n);
                inte = cfg == null ? 0 : cfg.quality;
            }
            // 获取颜色信息
            Color c = Goods.GoodsValue.GetColor(inte);
            lbl.color = c;
        }

        // The horizontal centre uses the measured text width, and the vertical centre uses the
        // node's display height.
        trunk.transform.localPosition = new Vector3(curWidth + curNode.GetDisplayTextWidth(lbl) / 2, offy - curNode.displayHeight / 2, -1f);
        // Without event_call the label gets no collider or handler, which is how Draw treats type
        // 105.
        if (event_call != null)
        {
            // 设置链接
            BoxCollider bc = NGUITools.AddMissingComponent<BoxCollider>(trunk);
            bc.enabled = true;
            bc.center = new Vector3(0f, 0f, -0.25f);
            //boxcolliderZ-0.25 解决LoopTaskDonate按钮压感问题
            bc.size = new Vector3((float)lbl.width, (float)lbl.height, 1f);

            UIButtonColor btnCol = NGUITools.AddMissingComponent<UIButtonColor>(trunk);
            btnCol.enabled = true;
            btnCol.tweenTarget = trunk;
            btnCol.hover = Color.red;
            btnCol.pressed = new Color(lbl.color.r * 0.6f, lbl.color.g * 0.6f, lbl.color.b * 0.6f, lbl.color.a);
            // defaultColor is set to the quality colour so that the label returns to it after
            // hover or press.
            btnCol.defaultColor = lbl.color;
            btnCol.duration = 0f;
            UIEventListener evt = UIEventListener.Get(trunk);
            evt.parameter = curNode;
            evt.onClick = event_call;
            curNode.Retain();
        }
        // Row height grows to this node's display height if it is taller.
        if (maxHeight < curNode.displayHeight)
            maxHeight = curNode.displayHeight;

        return trunk;
    }

    /// <summary>
    /// Lays content out under parent in rows no wider than maxWidth. Returns offy lowered by the
    /// height of every row drawn, so a caller can stack messages by passing the result back in. All
    /// pieces go under one child object placed at the starting offy; inside it, keepWidth is the x
    /// cursor and curWidth the y cursor. event_call becomes the click handler of links. With
    /// isCheckBoxVisible, colliders outside the parent panel's view are disabled, or all of them
    /// are with isBoxDisable.
    /// </summary>
    public static float Draw(UnityEngine.Transform parent, List<ChatNode> content, int maxWidth, float offy = 0f, UIEventListener.VoidDelegate event_call = null, bool isCheckBoxVisible = false, bool isBoxDisable = false, string textColor = null, bool labelNoEffect = false)
    {
        // Returns offy unchanged when there is nothing to draw or nowhere to draw it.
        if (content == null || parent == null) return offy;

        try
        {
            float curWidth = 0f;
            float oldMaxHeight = 0f;
            float maxHeight = 0f;
            float keepWidth = 0f;

            // Holds the pieces of the current row, which UpdatePos aligns; it is cleared on each
            // wrap.
            List<GameObject> list = new List<GameObject>();

            // The panel is looked up only when visibility checks are asked for.
            UIPanel panel = isCheckBoxVisible ? parent.GetComponentInParent<UIPanel>() : null;

            GameObject line = null;


            for (int i = 0; i < content.Count; i++)
            {
                //内容需要换行
                if (content[i].m_type != (int)TNodeType.LineFeed)
                {
                    // One line object is created at the first non-LineFeed node and reused for
                    // every later row. LineFeed nodes are skipped and add no break in this loop.
                    if (line == null)
                    {
                        line = new GameObject();
                        line.transform.parent = parent;
                        NGUITools.SetLayer(line, parent.gameObject.layer);
                        line.transform.localPosition = new Vector3(0f, offy);
                        line.transform.localScale = Vector3.one;
                        line.transform.localRotation = Quaternion.identity;
                    }

                    //消息的体
                    GameObject trunk = null;

                    ChatNode curNode = content[i];
                    switch ((TNodeType)curNode.m_type)
                    {
                        //绘制图片
                        case TNodeType.Image:
                        case TNodeType.Audio:
                        case TNodeType.ImageEx:
                        case TNodeType.ChannelEx:
                            #region Image
                            {
                                // If the picture does not fit, the line is closed and i-- draws
                                // the same node again on a fresh line. A picture wider than
                                // maxWidth is drawn as it is once keepWidth is 0, so this does not
                                // repeat forever.
                                if (keepWidth > 0f && keepWidth + curNode.displayWidth > maxWidth)
                                {
                                    keepWidth = 0f;
                                    trunk = null;

                                    offy -= maxHeight;
                                    curWidth -= maxHeight;
                                    oldMaxHeight = maxHeight;
                                    maxHeight = 0f;

                                    i--;
                                    list.Clear();
                                    continue;
                                }

                                //选择图集
                                UIAtlas atlas = null;
                                string sprName = curNode.m_param1;


                                //区分类型选择图集
                                switch ((TNodeType)curNode.m_type)
                                {
                                    // Image uses the face code in m_param1 from the expression
                                    // atlas. The other three types use fixed or channel sprites
                                    // from shared atlases.
                                    case TNodeType.Image:
                                        sprName = curNode.m_param1;
                                        atlas = UIResourPath.expression;
                                        break;
                                    case TNodeType.ImageEx:
                                        sprName = "photo_mini";
                                        atlas = UIResourPath.public1Atlas;
                                        break;
                                    case TNodeType.Audio:
                                        sprName = "speak_green";
                                        atlas = UIResourPath.public1Atlas;
                                        break;
                                    case TNodeType.ChannelEx:
                                        // c stays 0 unless m_type is 103, and GetChatChannel maps
                                        // c to the channel icon name.
                                        int c = 0;
                                        if (curNode.m_type == 103)
                                            int.TryParse(curNode.m_param1, out c);

                                        sprName = UIResourPath.GetChatChannel((ChatChannel)c);

                                        atlas = UIResourPath.GetAtlas(ResourceType.Public, sprName, new string[] { "public_1" });


                                        break;
                                }

                                //创建一个ui对象,并挂载UISprite
                                trunk = new GameObject(((TNodeType)curNode.m_type).ToString(), typeof(UISprite));

                                //把ui对象放到line下,并画出来
                                DrawImgae(line, trunk, curNode, atlas, event_call, sprName, keepWidth, curWidth, oldMaxHeight, ref maxHeight);

                                // keepWidth was passed as DrawImgae's curWidth and curWidth as its
                                // offy. Depth 20 matches the labels drawn here.
                                UISprite tsp = trunk.GetComponent<UISprite>();
                                tsp.depth = 20;
                                list.Add(trunk);
                                keepWidth += curNode.displayWidth;
                            }
                            #endregion
                            break;
                        //文字渲染
                        case TNodeType.Text:
                        case TNodeType.MapInfo:
                        case TNodeType.TextEx:
                            // Entities and line breaks become plain characters, with both "<br>"
                            // and "\r" turned into "\n".
                            string nodeText = curNode.m_param1.Replace("&nbsp;", " ").Replace("&gt;", ">").Replace("&lt;", "<").Replace("<br>", "\n").Replace("\r", "\n");
                            // A node that is empty or only newlines draws nothing and forces a row
                            // break by its own display height.
                            if (nodeText.Replace("\n", "").Length == 0)
                            {
                                keepWidth = 0f;
                                trunk = null;
                                offy -= curNode.displayHeight;
                                curWidth -= curNode.displayHeight;
                                oldMaxHeight = maxHeight;
                                maxHeight = 0f;
                                list.Clear();
                                continue;
                            }
                            // textColor wraps the whole text unless the node type is 13, and
                            // ParseColor then treats it like any embedded tag.
                            if (!string.IsNullOrEmpty(textColor) && curNode.m_type != 13)
                            {
                                nodeText = string.Format("[{0}]{1}[-]", textColor, nodeText);
                            }
                            // nodeText loses all colour tags here, while cache keeps their ranges
                            // for re-insertion into each row's label.
                            List<UILableColorRange> cache = ParseColor(ref nodeText);
                            // start..end is the slice of nodeText being measured, with end
                            // exclusive. remove is where the current row's text starts in
                            // nodeText.
                            int start = 0;
                            int end = 1;
                            int remove = 0;
                            float width = 0f;

                            // Each pass makes one label holding as much of nodeText as fits the
                            // row, then breaks to a new row if text is left.
                            while (start < nodeText.Length)
                            {
                                width = 0f;
                                trunk = new GameObject(((TNodeType)curNode.m_type).ToString(), typeof(UILabel));
                                UILabel lbl = trunk.GetComponent<UILabel>();

                                trunk.layer = line.layer;
                                trunk.transform.parent = line.transform;
                                trunk.transform.localScale = Vector3.one;
                                trunk.transform.localRotation = Quaternion.identity;
                                lbl.depth = 20;
                                list.Add(trunk);
                                UseSkin(lbl, (TNodeType)curNode.m_type, 0);

                                string right = "";

                                int last = 0;
                                // Grows the slice one character at a time and measures it by
                                // setting the label text.
                                while (end <= nodeText.Length)
                                {
                                    right = nodeText.Substring(start, end - start);
                                    last = right.Length - 1;
                                    // When the slice ends in a newline, it closes here if the row
                                    // already has content or the slice has text. A lone newline at
                                    // the start of an empty row is skipped by growing the slice
                                    // instead.
                                    if (right[last] == '\n')
                                    {
                                        right = right.Replace("\n", "");

                                        if (keepWidth > 0f || right.Length > 0)
                                        {
                                            lbl.text = right;
                                            width = right.Length == 0 ? 0 : lbl.width;
                                            break;
                                        }
                                        else
                                        {
                                            end++;
                                        }
                                    }
                                    else
                                    {
                                        right = right.Replace("\n", "");
                                        lbl.text = right;
                                        width = lbl.width;

                                        // fontSize is kept as spare room. With maxWidth 300,
                                        // keepWidth 0 and fontSize 24, the slice keeps growing
                                        // while its width is at most 276.
                                        if (keepWidth + width + lbl.fontSize <= maxWidth)
                                        {
                                            end++;
                                        }
                                        else if (right.Length <= 0)
                                        {
                                            start = end++;
                                        }
                                        else if (right.Length != nodeText.Length)
                                        {
                                            // The slice no longer fits. The label keeps the text
                                            // just measured, including the last character added,
                                            // and a row break follows if text remains.
                                            break;
                                        }
                                        else
                                        {
                                            // The whole of nodeText is in the slice but does not
                                            // fit after the earlier pieces. The row is closed, and
                                            // the label starts the next row at x 0.
                                            keepWidth = 0;
                                            offy -= maxHeight;
                                            curWidth -= maxHeight;
                                            oldMaxHeight = maxHeight;
                                            maxHeight = 0f;

                                            UpdatePos(ref list);
                                            list.Clear();
                                            break;
                                        }
                                    }
                                }

                                // s and e bound this label's slice. e grows by each inserted tag's
                                // length: 8 for a colour and 3 for "[-]".
                                int s = start;
                                int e = end;
                                string t = lbl.text;

                                // Ranges are walked from last to first, so tags inserted for later
                                // ranges do not shift the positions of earlier ones. Positions are
                                // mapped into the label text by subtracting remove. For example,
                                // label text "abcdef" with a [FF0000] range from 2 to 4 becomes
                                // "ab[FF0000]cd[-]ef".
                                for (int j = cache.Count - 1; j >= 0; j--)
                                {
                                    int from = cache[j].from;
                                    int to = cache[j].to;

                                    // The range opens in this slice: its colour goes at its start,
                                    // and "[-]" goes at its end if it also ends here.
                                    if (from >= s && from < e)
                                    {
                                        if (to >= s && to < e && to > 0)
                                        {
                                            t = t.Insert(to - remove, "[-]");
                                            e += 3;
                                        }
                                        t = t.Insert(from - remove, cache[j].color);
                                        e += 8;
                                    }
                                    else if (to >= s && to < e)
                                    {
                                        // The range opened on an earlier row and ends here, so the
                                        // colour is re-opened at the label start.
                                        if (to > 0)
                                        {
                                            t = t.Insert(to - remove, "[-]");
                                            e += 3;
                                        }
                                        t = t.Insert(0, cache[j].color);
                                        e += 8;
                                    }
                                    else if (from <= s && to >= e)
                                    {
                                        // The range covers the whole slice, so the colour opens at
                                        // the start and is left unclosed.
                                        t = t.Insert(0, cache[j].color);
                                        e += 8;
                                    }
                                }

                                if (labelNoEffect)
                                    lbl.effectStyle = UILabel.Effect.None;
                                lbl.text = t;

                                // The label is centred at keepWidth + width / 2, so after a wrap
                                // it starts at x 0.
                                trunk.transform.localPosition = new Vector3(keepWidth + width / 2f, curWidth - curNode.displayHeight / 2, -1f);
                                UpdatePos(ref list);

                                // The next slice begins where this one ended.
                                start = end++;
                                if (maxHeight < curNode.displayHeight)
                                {
                                    maxHeight = curNode.displayHeight;
                                }

                                keepWidth += width;

                                // When text is left, the row is closed and the next label starts
                                // at x 0, one row height lower. remove moves to the new row's
                                // first character.
                                if (start < nodeText.Length || start == nodeText.Length && start > remove + right.Length)
                                {
                                    trunk = null;
                                    keepWidth = 0f;
                                    offy -= maxHeight;
                                    curWidth -= maxHeight;
                                    oldMaxHeight = maxHeight;
                                    maxHeight = 0f;
                                    remove = start;

                                    list.Clear();
                                }

                            }//end while
                            break;

                        default:
                            // Links are the default. Type 105 is a plain label with no collider or
                            // handler.
                            bool isEvent = true;
                            if (curNode.m_type == 105)
                            {
                                isEvent = false;
                                trunk = new GameObject(((TNodeType)curNode.m_type).ToString(), typeof(UILabel));
                            }
                            else
                            {
                                // 默认为链接文本
                                trunk = new GameObject(((TNodeType)curNode.m_type).ToString(), typeof(UILabel), typeof(BoxCollider), typeof(UIButtonColor), typeof(TweenColor), typeof(UIEventListener));
                            }
                            list.Add(trunk);

                            // 链接文本或内容文本

                            UILabel lb = trunk.GetComponent<UILabel>();
                            UseSkin(lb, (TNodeType)curNode.m_type, 0);

                            // 换行判断
                            int linewidth = curNode.GetDisplayTextWidth(lb);
                            // A link that does not fit moves to a new row even when the current
                            // row is empty, and is then drawn at x 0 whatever its width.
                            if (keepWidth + linewidth > maxWidth)
                            {
                                keepWidth = 0f;
                                offy -= maxHeight;
                                curWidth -= maxHeight;
                                oldMaxHeight = maxHeight;
                                maxHeight = 0f;
                                list.Clear();
                            }

                            // keepWidth and curWidth are passed as the x and y cursors.
                            trunk = DrawLableLinked(line, trunk, curNode, isEvent ? event_call : null, keepWidth, curWidth, ref maxHeight);

                            keepWidth += linewidth;

                            list.Add(trunk);
                            // The colour tag wraps whatever text the label holds at this point.
                            if (curNode.m_type == 105 && !string.IsNullOrEmpty(textColor))
                            {
                                lb.text = string.Format("[{0}]{1}[-]", textColor, lb.text);
                            }
                            if (labelNoEffect)
                                lb.effectStyle = UILabel.Effect.None;
                            break;
                    }

                    #region 可见性检查
                    // Only pieces with a collider are affected, and the panel test uses the
                    // widget's current position.
                    if (trunk && isCheckBoxVisible && panel != null)
                    {
                        BoxCollider collider = trunk.GetComponent<BoxCollider>();
                        UIWidget widget = trunk.GetComponent<UIWidget>();
                        if (collider)
                        {
                            if (isBoxDisable)
                                collider.enabled = false;
                            else if (panel)
                            {
                                collider.enabled = panel.IsVisible(widget);
                            }
                        }
                    }
                    #endregion

                    // The current row is realigned after every node, so an image added later in
                    // the row moves the pieces before it.
                    UpdatePos(ref list);
                }//end if LineFeed
            }
            // The last row's height is taken off as well, so the result lies below the last row.
            offy -= maxHeight;
        }
        catch (Exception e)
        {
        }

        // An exception ends drawing, and offy is returned as far as it had been lowered.
        return offy;
    }

    /// <summary>
    /// Aligns a row to its tallest piece named "Image" or "ImageEx". Each piece with a different
    /// name gets its bottom edge level with that picture's bottom, and "ChannelEx" pieces sit 8
    /// units lower still. A 40-high image centred at y -20 and a 24-high label give the label y =
    /// -20 - (40 - 24) / 2 = -28, so both bottoms are at -40. A row with no such image is left as
    /// it is.
    /// </summary>
    private static void UpdatePos(ref List<GameObject> objlist)
    {
        Transform imgTrans = null;
        float maxImgH = 0;

        for (int j = 0; j < objlist.Count; j++)
        {
            // Piece names come from the node type names that Draw gives each trunk.
            if (objlist[j].name == "Image" || objlist[j].name == "ImageEx")
            {
                if (maxImgH < objlist[j].GetComponent<UIWidget>().height)
                {
                    imgTrans = objlist[j].transform;
                    maxImgH = objlist[j].GetComponent<UIWidget>().height;
                }
            }
        }

        if (imgTrans != null)
        {
            for (int j = 0; j < objlist.Count; j++)
            {
                // Pieces named like the tallest image, including other images of that type, keep
                // their positions.
                if (objlist[j].name != imgTrans.name && objlist[j].name != "ChannelEx")
                    objlist[j].transform.localPosition = new Vector3(objlist[j].transform.localPosition.x, imgTrans.transform.localPosition.y - (maxImgH - objlist[j].GetComponent<UIWidget>().height) / 2, objlist[j].transform.localPosition.z);
                else if (objlist[j].name == "ChannelEx")
                    objlist[j].transform.localPosition = new Vector3(objlist[j].transform.localPosition.x, imgTrans.transform.localPosition.y - (maxImgH - objlist[j].GetComponent<UIWidget>().height) / 2 - 8, objlist[j].transform.localPosition.z);
            }
        }
    }
    #endregion//Old
}
