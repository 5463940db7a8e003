/*
 * Loads and assigns UI art (atlases, fonts, label font skins and sprites), all fetched
 * synchronously through Res.ResManager. Sprite setters funnel down one path: SetAllIcon adds a
 * per-type name prefix, and SetAllSprite picks the atlas families for the ResourceType. GetAtlas
 * then finds which loaded atlas owns the sprite name, building that type's name-to-atlas table
 * through InitAtlas on first use. The font helpers share lazily built static state: one runtime
 * UIFont wrapping the dynamic font, path tables for bitmap fonts and skin prefabs, and a six-slot
 * cache of skin labels that SetFontSkin copies style from.
 */
using UnityEngine;
using PelnoTra;

/// <summary>
/// UI所有的资源类
/// </summary>
public class UIResourPath
{
    /// <summary>
    /// Prefix used by the numbered atlas loads in InitAtlas; the properties below spell their paths
    /// out in full.
    /// </summary>
    private const string loadPath = "UI/Atlas/";

    /// <summary>
    /// 表情图集
    /// </summary>
    public static UIAtlas expression { get { return (UIAtlas)Res.ResManager.Instance.SyncLoadUIAsset<UIAtlas>("UI/Atlas/Expression"); } }

    //公共数字
    public static UIAtlas numberAtlas { get { return (UIAtlas)Res.ResManager.Instance.SyncLoadUIAsset<UIAtlas>("UI/Atlas/Number_2", AssetsUtils.m_extPrefab); } }

    /// <summary>
    /// 公用图标
    /// </summary>
    public static UIAtlas public0Atlas { get { return (UIAtlas)Res.ResManager.Instance.SyncLoadUIAsset<UIAtlas>("UI/Atlas/public_0", AssetsUtils.m_extPrefab); } }

    /// <summary>
    /// 公用图标
    /// </summary>
    public static UIAtlas public1Atlas { get { return (UIAtlas)Res.ResManager.Instance.SyncLoadUIAsset<UIAtlas>("UI/Atlas/public_1", AssetsUtils.m_extPrefab); } }

    /// <summary>
    /// 怪物图鉴
    /// </summary>
    public static UIAtlas MonsterManualAtlas { get { return (UIAtlas)Res.ResManager.Instance.SyncLoadUIAsset<UIAtlas>("UI/Atlas/MonsterManual", AssetsUtils.m_extPrefab); } }

    /// <summary>
    /// 2d艺术字体
    /// </summary>
    public static UIAtlas textureFont { get { return (UIAtlas)Res.ResManager.Instance.SyncLoadUIAsset<UIAtlas>("UI/Atlas/TextureFont"); } }

    /// <summary>
    /// Like the atlas properties above, each read issues a fresh SyncLoadUIAsset call, and nothing
    /// is cached in this class.
    /// </summary>
    public static UIAtlas panelBg { get { return (UIAtlas)Res.ResManager.Instance.SyncLoadUIAsset<UIAtlas>("UI/Atlas/PanelBg"); } }

    //常规字体（老的）
    protected static UIFont yahei24 { get { return Res.ResManager.Instance.SyncLoadUIAsset<UIFont>("UI/Font/yahei24"); } }

    //动态字体
    protected static UIFont dynamicFont
    {
        // Builds the shared UIFont once. The TrueType font comes from Resources in RESOURCESLOAD
        // mode, and otherwise from the bundle held by UIScene under its full asset path. A failed
        // load is logged with the bundle and mode, but the UIFont is still created and cached with
        // a null font, so later reads return it without loading again.
        get
        {
            if (s_dynamicFont == null)
            {
                //字体没加载到研，从Resource包里#快一些，勿用LoadUiAssert
                Font font = null;
                if (Common.Global.LoadMode == BrameroResources.GAMELOADMODE.RESOURCESLOAD)
                {
                    font = Resources.Load("UI/Font/DynamicFont", typeof(Font)) as Font;
                }
                else if(UIScene.atlasAndFontBundle != null)
                {
                    font = UIScene.atlasAndFontBundle.LoadAsset("Assets/Resources/UI/Font/DynamicFont.ttf") as Font;
                }
                if (font == null)
                {
                    ScreenLog.Log("UIResourPath dynamicFont 加载失败：bundle=" + UIScene.atlasAndFontBundle + ",LoadMode=" + Common.Global.LoadMode);
                    ScreenLog.LogStackTrace();
                }
                // The holder object is parented under [ProgramRoot] when that exists and is
                // otherwise kept across scene loads. If it is ever destroyed, Unity's null
                // comparison on s_dynamicFont becomes true and the next read rebuilds it.
                GameObject programRoot = GameObject.Find("[ProgramRoot]");
                GameObject go = new GameObject("DynamicFont");
                if (programRoot)
                {
                    go.transform.parent = programRoot.transform;
                }
                else
                {
                    GameObject.DontDestroyOnLoad(go);
                }

                s_dynamicFont = go.AddComponent<UIFont>();
                // SetNormalFont copies this size onto labels, so labels given the normal font
                // start at 24.
                s_dynamicFont.defaultSize = 24;
                s_dynamicFont.dynamicFont = font;
            }
            return s_dynamicFont;
        }
    }

    //默认字体，其他UI界面需要改成使用这个字体
    public static UIFont normalFont
    {
        get
        {
            // Returns the same object as dynamicFont, so normalFont and GetNormalFont both expose
            // the lazily built instance.
            return dynamicFont;
        }
    }
    public static UIFont GetNormalFont()
    { return normalFont; }

    //通用位图字体
    protected static UIFont GetBmpFont(TBoldFontType type)
    {
        //建表
        if (s_bmpFontPath == null)
        {
            // The table is filled on the first call only; the Default entry lives under a
            // different root folder from the other entries.
            s_bmpFontPath = new System.Collections.Generic.Dictionary<TBoldFontType, string>();
            s_bmpFontPath.Add(TBoldFontType.Button, "UI/Font/ButtonFont");
            s_bmpFontPath.Add(TBoldFontType.Corner, "UI/Font/CornerFont");
            s_bmpFontPath.Add(TBoldFontType.Icon, "UI/Font/IconFont");
            s_bmpFontPath.Add(TBoldFontType.Title, "UI/Font/TitleFont");
            s_bmpFontPath.Add(TBoldFontType.Yellow, "UI/Font/YellowFont");
            s_bmpFontPath.Add(TBoldFontType.Default, "Default/UI/Font/DefaultFont");
        }

        string path = "";
        // Only enum values 0 to 5 that have a table entry are loaded, and anything else returns
        // null. The font is requested from ResManager on every call rather than kept here.
        if ((int)type > -1 && (int)type < 6 && s_bmpFontPath.TryGetValue(type, out path))
        {
            return (UIFont)Res.ResManager.Instance.SyncLoadUIAsset<UIFont>(path);
        }
        return null;
    }

    //动态字体（通用）
    protected static UILabel GetDynamicFontSkin(TBoldFontType type)
    {
        //建表
        if (s_dynamicFontPath == null)
        {
            // Skin prefab paths per font type, built once. Each prefab's UILabel serves as the
            // style template that SetFontSkin copies.
            s_dynamicFontPath = new System.Collections.Generic.Dictionary<TBoldFontType, string>();
            s_dynamicFontPath.Add(TBoldFontType.Button, "UI/Skin/font/Dynamic_ButtonFont");
            s_dynamicFontPath.Add(TBoldFontType.Corner, "UI/Skin/font/Dynamic_CornerFont");
            s_dynamicFontPath.Add(TBoldFontType.Icon, "UI/Skin/font/Dynamic_IconFont");
            s_dynamicFontPath.Add(TBoldFontType.Title, "UI/Skin/font/Dynamic_TitleFont");
            s_dynamicFontPath.Add(TBoldFontType.Yellow, "UI/Skin/font/Dynamic_YellowFont");
            s_dynamicFontPath.Add(TBoldFontType.Default, "UI/Skin/font/Dynamic_DefaultFont");
        }

        string path = "";
        // The 0 to 5 bound matches the six slots of s_dynamicBoldFontSkin, which is indexed by the
        // enum value.
        if ((int)type > -1 && (int)type < 6 && s_dynamicFontPath.TryGetValue(type, out path))
        {
            if (s_dynamicBoldFontSkin[(int)type] == null)
            {
                GameObject skin = null;

                skin = (GameObject)Res.ResManager.Instance.SyncLoadUIAsset<GameObject>(path);

                // If the prefab fails to load or has no UILabel, the slot stays null and the load
                // is tried again on the next call.
                if (skin != null)
                {
                    s_dynamicBoldFontSkin[(int)type] = skin.GetComponent<UILabel>();
                }
            }
            return s_dynamicBoldFontSkin[(int)type];
        }
        return null;
    }

    //从字体皮肤库拷贝
    public static void SetFontSkin(UILabel src, TBoldFontType type)
    {
        // None skips the skin table and gives the normal font with white text, a gray shadow and a
        // flat white gradient.
        if (type == TBoldFontType.None)
        {
            SetNormalFont(src);
            src.color = Color.white;
            src.effectStyle = UILabel.Effect.Shadow;
            src.effectColor = Color.gray;
            src.gradientTop = Color.white;
            src.gradientBottom = Color.white;
            return;
        }
        UILabel p = GetDynamicFontSkin(type);
        // Nothing changes if the label is null or no skin could be loaded for the type.
        if (src && p)
        {
            // The bitmap font is cleared first so the label ends up drawing with the skin's
            // TrueType font, whatever font it had before.
            src.bitmapFont = null;
            src.trueTypeFont = p.trueTypeFont;
            src.color = p.color;
            src.fontSize = p.fontSize;
            src.fontStyle = p.fontStyle;
            src.spacingX = p.spacingX;
            src.spacingY = p.spacingY;
            src.supportEncoding = p.supportEncoding;
            src.applyGradient = p.applyGradient;
            src.gradientTop = p.gradientTop;
            src.gradientBottom = p.gradientBottom;
            src.effectStyle = p.effectStyle;
            src.effectColor = p.effectColor;
            src.effectDistance = p.effectDistance;
            src.keepCrispWhenShrunk = p.keepCrispWhenShrunk;
        }
    }

    //从挂载设置里拷贝字体设置
    public static void SetNormalFont(UILabel lab, FontStyle fs = FontStyle.Normal)
    {
        // Reading normalFont here may create the shared dynamic font on first use.
        if (lab)
        {
            UIFont src = UIResourPath.normalFont;
            // Font size comes from the UIFont's default size, which is 24 for the instance built
            // by dynamicFont.
            lab.fontSize = src.defaultSize;
            //字体类型
            if (src.isDynamic)
            {
                //动态字体
                lab.keepCrispWhenShrunk = UILabel.Crispness.Never;
                // The dynamic branch gives labels the TrueType font inside the UIFont, while the
                // bitmap branch below assigns the UIFont itself.
                lab.trueTypeFont = src.dynamicFont;
                lab.fontStyle = fs;
            }
            else
            {
                //位图字体
                lab.keepCrispWhenShrunk = UILabel.Crispness.OnDesktop;
                lab.bitmapFont = src;
                lab.fontStyle = fs;
            }
        }
    }

    public static string GetNumberStr(ulong value)
    {
        string strValue = value.ToString();
        string str = "";

        for (int i = 0; i < strValue.Length; i++)
        {
            // Each decimal digit d becomes the character with code 81 + d, so 205 yields the
            // characters with codes 83, 81 and 86.
            str += (char)(81 + (strValue[i] - '0'));
        }
        return str;
    }

    public static void GetHeadByCareer(UISprite spr, int career)
    {
        string icon = null;
        // Only careers 1 to 5 have an icon. Any other value leaves icon null, and SetAllSprite
        // then returns without touching the sprite, which keeps its previous picture.
        switch (career)
        {
            case 1:
                icon = "player_knight";
                break;
            case 2:
                icon = "player_wizard";
                break;
            case 3:
                icon = "player_ass";
                break;
            case 4:
                icon = "player_devil";
                break;
            case 5:
                icon = "player_pn";
                break;
        }
        SetAllSprite(ResourceType.Public, spr, icon);
    }

    public static void GetChatChannel(UISprite spr, ChatChannel chatType)
    {
        SetAllSprite(ResourceType.Public, spr, GetChatChannel(chatType));
    }
    public static string GetChatChannel(ChatChannel chatType)
    {
        string icon = null;
        // Channels without a case return null, and the UISprite overload then leaves the sprite
        // unchanged.
        switch (chatType)
        {
            case ChatChannel.ALL:
                icon = "player_knight";
                break;
            case ChatChannel.WORLD:
                icon = "Chat_World";
                break;
            case ChatChannel.PRIVATE:
                icon = "player_ass";
                break;
            case ChatChannel.TEAM:
                icon = "Chat_Team";
                break;
            case ChatChannel.CLIQUE:
                icon = "Chat_Guild";
                break;
            case ChatChannel.SYSTEM:
                icon = "Chat_System";
                break;
        }
        return icon;
    }

    public static void SetTragetHead(TargetDefine role, UISprite sprite, Character character = null)
    {
        string icon = null;
        switch (role)
        {
            case TargetDefine.Warrior:
            case TargetDefine.Guardian:
            case TargetDefine.Fighter:
            case TargetDefine.Footman:
            case TargetDefine.Swordsmen:
            case TargetDefine.Mercenary:

            case TargetDefine.Magician:
            case TargetDefine.GodSworn:
            case TargetDefine.Wizard:
            case TargetDefine.Priest:
            case TargetDefine.Warlock:
            case TargetDefine.Monk:

            case TargetDefine.Bravo:
            case TargetDefine.Traveler:
            case TargetDefine.Rogue:
            case TargetDefine.Archer:
            case TargetDefine.Thief:
            case TargetDefine.Scout:

                // All the class targets listed above share this branch: the head icon comes from
                // the Cfgbasic_head row for the character's base head ID, chosen by race and sex.
                // Without a character the icon stays null and the sprite is left as it was.
                if (character != null)
                {
                    int race = character.props.GetBaseProp<int>(RolebaseAttribute.Race);
                    int sex = character.props.GetBaseProp<int>(RolebaseAttribute.Sex);
                    icon = Database.Cfgbasic_head.Get(character.props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID)).GetHeadIcon(race, sex).ToString();
                }
                break;
            case TargetDefine.SoulReaper:
                icon = PlayerCareer.GetCareerIcon(4, true);
                break;
            case TargetDefine.Mechanic:
                icon = PlayerCareer.GetCareerIcon(5, true);
                break;
            case TargetDefine.Pet:
                icon = "Target_Pet";
                break;
            case TargetDefine.Npc:
                icon = "Target_NPC";
                break;
            case TargetDefine.Monster:
                icon = "Target_Monster";
                break;
            case TargetDefine.Boss:
                icon = "Target_Boss";
                break;
            case TargetDefine.Atcion:
                icon = "Target_Atcion";
                break;
        }
        // Target heads are looked up in the Login resource type's atlas family, not the public
        // one.
        SetAllSprite(ResourceType.Login, sprite, icon);
    }

    public static void GetQualityGrid(UISprite spr, int quality)
    {
        // The quality number is appended directly, so quality 3 looks up "Grid_3" in the public
        // atlas family; the two setters below follow the same pattern.
        string icon = "Grid_" + quality;
        SetAllSprite(ResourceType.Public, spr, icon);
    }
    public static void SetQualityBgGrid(UISprite spr, int quality)
    {
        string icon = "Gridbak_" + quality;
        SetAllSprite(ResourceType.Public, spr, icon);
    }
    public static void SetEquipBgGrid(UISprite spr, int part)
    {
        string icon = "equipback_" + part;
        SetAllSprite(ResourceType.Public, spr, icon);
    }

    public static string GetMoneyIcon(int type)
    {
        // Codes other than 100, 103 and 105 return null.
        switch (type)
        {
            case 100: return "Gold";
            case 103: return "Diamond_lock";
            case 105: return "Diamond";
            default: return null;
        }
    }

    public static GameObject iconBox
    {
        // Loaded through ResManager on every read.
        get { return (GameObject)Res.ResManager.Instance.SyncLoadUIAsset<GameObject>("UI/Panel/RolePackagePanel/BoxForClone"); }
    }

    #region 以下 公共图标一次性加载全部并将精灵名作为Key
    static System.Collections.Generic.Dictionary<string, UIAtlas> m_publicSprites = null;

    /// <summary>
    /// Scans the project's Resources/UI/Atlas folder tree on disk for public*.prefab files and maps
    /// every sprite name to the atlas holding it. Each path is cut down to a Resources-relative
    /// load name: ".../Resources/UI/Atlas/public_0.prefab" becomes "UI/Atlas/public_0", since the
    /// last 7 characters are ".prefab".
    /// </summary>
    private static void InitPublicAtlas()
    {
        if (null == m_publicSprites)
        {
            m_publicSprites = new System.Collections.Generic.Dictionary<string, UIAtlas>();
            foreach (string resourceFile in System.IO.Directory.GetFiles(Application.dataPath + "/Resources/UI/Atlas/", "public*.prefab", System.IO.SearchOption.AllDirectories))
            {
                string relativePath = resourceFile.Substring(Application.dataPath.Length);
                relativePath = relativePath.Substring("/Resources/".Length);
                string loadName = relativePath.Substring(0, relativePath.Length - 7);
                UIAtlas tempAtlas = Res.ResManager.Instance.SyncLoadUIAsset<UIAtlas>(loadName);
                if (tempAtlas)
                {
                    UIAtlas existingAtlas;
                    for (int i = 0; i < tempAtlas.spriteList.Count; i++)
                    {
                        // The first atlas found for a sprite name keeps it, and later duplicates
                        // are only logged.
                        if (m_publicSprites.TryGetValue(tempAtlas.spriteList[i].name, out existingAtlas))
                        {
                            // 有重复的说明公共图集有问题，请联系客户端程序修改
                            Common.ULogFile.sharedInstance.Log(tempAtlas.name + "->" + tempAtlas.spriteList[i].name + "==" + existingAtlas.name + "->" + tempAtlas.spriteList[i].name);
                        }
                        else
                        {
                            m_publicSprites[tempAtlas.spriteList[i].name] = tempAtlas;
                        }
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// 直接设置图片,目前应用场景public,login
    /// UIResourPath.SetAllIcon(ResourceType.Public, this.top, "Gem1");
    /// UIResourPath.SetAllIcon(ResourceType.Login, this.top, "Gem1");
    /// </summary>
    public static UISpriteData SetAllIcon(ResourceType type, UISprite spr, string icon)
    {
        // Prefixes turn a bare ID into the sprite name, so Item with "1001" becomes "item_1001".
        // Types without a case, including Guild and BubbleExpression, pass the name through
        // unchanged.
        string spriteName = icon;
        switch (type)
        {
            case ResourceType.Item:
                spriteName = "item_" + icon;
                break;
            case ResourceType.Equip:
                spriteName = "equip_" + icon;
                break;
            case ResourceType.Skill:
                spriteName = "Skill_" + icon;
                break;
            case ResourceType.Rune:
                spriteName = "rune_" + icon;
                break;
            case ResourceType.Monster:
                spriteName = "m_" + icon;
                break;
            case ResourceType.MainMenu:
                spriteName = "MenuIcon_" + icon;
                break;
            //下面四个类型图标名前面不需要特定的前缀
            case ResourceType.Public:
            case ResourceType.Expression:
            case ResourceType.Login:
            case ResourceType.Tittle:
                break;
        }
        return SetAllSprite(type, spr, spriteName);
    }

    /// <summary>
    /// 设置财富图片
    /// UIResourPath.SetMoneyIcon(WealthType.Gold,this.oTopGoldSpr);
    /// </summary>
    public static UISpriteData SetMoneyIcon(WealthType type, UISprite spr)
    {
        // Several wealth types share one item icon ID. The ID is passed on as an Item resource, so
        // "6001" becomes "item_6001". For an unlisted type, the null icon still concatenates to
        // "item_", which is looked up like any other name and clears the sprite if no atlas holds
        // it.
        string icon = null;
        switch (type)
        {
            case WealthType.Gold:
                icon = "6001";
                break;
            case WealthType.BindGold:
                icon = "6001";
                break;
            case WealthType.Diamond:
                icon = "6004";
                break;
            case WealthType.Prestige:
                icon = "6006";
                break;
            case WealthType.Honor:
                icon = "6006";
                break;
            case WealthType.BindDiamond:
                icon = "6002";
                break;
            case WealthType.PurpleEssence:
                icon = "6008";
                break;
            case WealthType.GoldenEssence:
                icon = "6008";
                break;
            case WealthType.Exploit:
                icon = "177";
                break;
            case WealthType.GuildContribution:
                icon = "6006";
                break;
            case WealthType.MagicCrystal:
                icon = "520";
                break;
        }
        return SetAllIcon(ResourceType.Item, spr, icon);
    }

    /// <summary>
    /// ResourceType.Public图集要求采用编辑器模式下拖中添加精灵，不能从在线方式
    /// </summary>
    public static UISpriteData SetAllSprite(ResourceType type, UISprite spr, string sprName)
    {
        // A null sprite or an empty name returns before any change, so the sprite keeps its old
        // atlas and picture.
        if (spr == null || string.IsNullOrEmpty(sprName)) { return null; }
        UIAtlas atlas = null;
        switch (type)
        {
            case ResourceType.Item:
                // Each case names the atlas families searched for that type: Item searches two
                // families, and Rune shares the Equip family. These names only matter on the first
                // lookup for a type, when GetAtlas builds its table.
                atlas = GetAtlas(type, sprName, "Itemicon_0", "Gemicon_0");
                break;
            case ResourceType.Equip:
                atlas = GetAtlas(type, sprName, "Equipicon_0");
                break;
            case ResourceType.Skill:
                atlas = GetAtlas(type, sprName, "Skillicon_0");
                break;
            case ResourceType.Public:
                atlas = GetAtlas(type, sprName, "public_0");
                break;
            case ResourceType.Expression:
                atlas = GetAtlas(type, sprName, "Expression");
                break;
            case ResourceType.Login:
                atlas = GetAtlas(type, sprName, "LoginUI_0");
                break;
            case ResourceType.MainMenu:
                atlas = GetAtlas(type, sprName, "Menu_1");
                break;
            case ResourceType.Tittle:
                atlas = GetAtlas(type, sprName, "tittle_0");
                break;
            case ResourceType.Rune:
                atlas = GetAtlas(type, sprName, "Equipicon_0");
                break;
            case ResourceType.Guild:
                atlas = GetAtlas(type, sprName, "Guild");
                break;
            case ResourceType.Monster:
                atlas = GetAtlas(type, sprName, "Monster_0", "MonsterManual");
                break;
            case ResourceType.BubbleExpression:
                atlas = GetAtlas(type, sprName, "BubbleExpression_0");
                break;
        }
        if (atlas != null)
        {
            // The atlas is set before the sprite name so the name resolves against the atlas that
            // actually holds it.
            spr.atlas = atlas;     // 这里很耗时(400多次/秒)
            spr.spriteName = sprName;
            if (spr.keepAspectRatio == UIWidget.AspectRatioSource.BasedOnWidth)
            {
                UISpriteData tempSprite = atlas.GetSprite(sprName);
                if (tempSprite != null)
                {
                    // Takes the ratio of the padded sprite size. For example, a 100 by 50 sprite
                    // with padding 2 left and right and 1 top and bottom gives 104 / 52 = 2.
                    spr.aspectRatio = (float)(tempSprite.width + tempSprite.paddingLeft + tempSprite.paddingRight) / (tempSprite.height + tempSprite.paddingTop + tempSprite.paddingBottom);

                    // Always update the size
                    int tempSetSize = spr.width;
                    // Stepping the width away and back makes the widget process a width change and
                    // apply the new ratio, while it ends at the original width.
                    spr.width = tempSetSize + 1;
                    spr.width = tempSetSize;
                }
            }
            return atlas.GetSprite(sprName);
        }
        // When no atlas holds the name, the sprite name is cleared so the widget stops showing the
        // old picture, and null is returned.
        spr.spriteName = string.Empty;
        return null;
    }

    //目前的方案是：一次性加载图集内所有的图片
    public static UIAtlas GetAtlas(ResourceType type, string iconName, params string[] atlasName)
    {
        // The enum value indexes allAtlas; values from 13 up have no slot and return null.
        int index = (int)type;
        if (index >= UIResourPath.allAtlas.Length) { return null; }

        if (UIResourPath.allAtlas[index] == null)
        {
            // The atlas names passed by the first caller for a type build its table. Later calls
            // for that type reuse that table and ignore their own names.
            InitAtlas(index, atlasName);
        }
        UIAtlas atlas = null;
        UIResourPath.allAtlas[index].TryGetValue(iconName, out atlas);
        return atlas;
    }

    /// <summary>
    /// One sprite-name-to-atlas table per ResourceType value, each null until its first lookup.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, UIAtlas>[] allAtlas = new System.Collections.Generic.Dictionary<string, UIAtlas>[13];

    private static void InitAtlas(int index, params string[] atlasName)
    {
        if (UIResourPath.allAtlas[index] == null)
        {
            System.Collections.Generic.Dictionary<string, UIAtlas> dict = new System.Collections.Generic.Dictionary<string, UIAtlas>();
            for (int j = 0; j < atlasName.Length; j++)
            {
                if (atlasName[j] != null)
                {
                    bool loadNext = true;
                    int i = 0;
                    // A family name is split at the underscore into a prefix and a start number,
                    // parsed with Convert.ToInt32. For example, "Itemicon_0" loads
                    // "UI/Atlas/Itemicon_0", then "_1" and so on, while "Expression" has no number
                    // and starts at "Expression_0".
                    string[] strs = atlasName[j].Split('_');
                    if (strs.Length >= 2)
                    {
                        i = System.Convert.ToInt32(strs[1]);
                    }

                    do
                    {
                        UIAtlas atlas = (UIAtlas)Res.ResManager.Instance.SyncLoadUIAsset<UIAtlas>(loadPath + strs[0] + "_" + i);

                        // The first missing numbered atlas ends the series; the bare prefix name
                        // is then tried once, and its sprites are added if it loads. For example,
                        // with Itemicon_0 and Itemicon_1 present, Itemicon_2 fails,
                        // "UI/Atlas/Itemicon" is tried, and loading stops.
                        if (atlas == null)
                        {
                            atlas = (UIAtlas)Res.ResManager.Instance.SyncLoadUIAsset<UIAtlas>(loadPath + strs[0]);
                            loadNext = false;
                        }
                        if (atlas)
                        {
                            UIAtlas atlassprite;
                            for (int k = 0; k < atlas.spriteList.Count; k++)
                            {
                                // The first atlas holding a name wins across all families of the
                                // type, so for Item a sprite in an Itemicon atlas shadows one of
                                // the same name in a Gemicon atlas.
                                if (!dict.TryGetValue(atlas.spriteList[k].name, out atlassprite))
                                {
                                    dict[atlas.spriteList[k].name] = atlas;
                                    // For the type at index 7, the padding of each newly mapped
                                    // sprite is zeroed. This changes the sprite data of the loaded
                                    // atlas itself, so every widget drawing those sprites sees
                                    // zero padding.
                                    if (index == 7) {
                                        UISpriteData tempSprite = atlas.spriteList[k];
                                        tempSprite.paddingBottom = 0;
                                        tempSprite.paddingTop = 0;
                                        tempSprite.paddingRight = 0;
                                        tempSprite.paddingLeft = 0;
                                    }
                                }
                            }
                            i++;
                        }
                        else
                        {
                            loadNext = false;
                        }
                    } while (loadNext);

                }
            }
            // The table is stored only after all loads finish, and it is stored even when empty,
            // so a type whose atlases failed to load is not reloaded on later lookups.
            UIResourPath.allAtlas[index] = dict;
        }


    }

    /// <summary>
    /// Built once by the dynamicFont getter.
    /// </summary>
    private static UIFont s_dynamicFont = null;
    /// <summary>
    /// Six cached skin labels, indexed by font type values 0 to 5 as guarded in GetDynamicFontSkin.
    /// </summary>
    private static UILabel[] s_dynamicBoldFontSkin = new UILabel[6];
    private static System.Collections.Generic.Dictionary<TBoldFontType, string> s_dynamicFontPath = null;
    private static System.Collections.Generic.Dictionary<TBoldFontType, string> s_bmpFontPath = null;
}
