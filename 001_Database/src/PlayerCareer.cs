/*
 * Builds sprite names and display text for a player's career, race, sex and head portrait. Icon
 * names join a prefix with the enum names of Career and Race. Career names and head icons come
 * from the Cfgplayer_desc and Cfgbasic_head config tables.
 */
using Database;
class PlayerCareer
{
    public static string GetCareerIcon(int career, bool isWhite = true)
    {
        // Gives Career_<name>_1 for the white icon and Career_<name>_0 otherwise. An int with no
        // Career member prints as its number, for example Career_99_1.
        return ("Career_" + ((Career)career).ToString() + (isWhite ? "_1" : "_0"));
    }

    public static string GetCareerName(int career)
    {
        Cfgplayer_desc cfgplayer_desc = Cfgplayer_desc.Get(career);
        if (cfgplayer_desc != null)
        {
            return cfgplayer_desc.name;
        }
        // An unknown career id gives an empty name, not null.
        return "";
    }

    /// <summary>
    /// Only race and career shape the name; sex is not used.
    /// </summary>
    public static string GetLoginHeadIcon(int race, int sex, int career)
    {
        return ("Head_" + ((Race)race).ToString() + "_" + ((Career)career).ToString());
    }

    public static string GetRaceIcon(Race race)
    {
        return ("Sign_" + race.ToString());
    }

    /// <summary>
    /// Returns false and leaves the sprite unchanged when the head index has no config row or spr
    /// is null. Otherwise race and sex pick the icon, and career is unused. SetHeadIconServer works
    /// the same way but uses the server icon lookup.
    /// </summary>
    public static bool SetHeadIcon(int race, int sex, int career, int headIndex, UISprite spr)
    {
        string str;
        Cfgbasic_head cfgbasic_head = Cfgbasic_head.Get(headIndex);
        if ((cfgbasic_head == null) || (spr == null))
        {
            return false;
        }
        str = cfgbasic_head.GetHeadIcon(race, sex).ToString();
        UIResourPath.SetAllSprite(ResourceType.Login, spr, str);
        return true;
    }

    public static bool SetHeadIconServer(int race, int sex, int career, int headIndex, UISprite spr)
    {
        string str;
        Cfgbasic_head cfgbasic_head = Cfgbasic_head.Get(headIndex);
        if ((cfgbasic_head == null) || (spr == null))
        {
            return false;
        }
        str = cfgbasic_head.GetHeadIconServer(race, sex).ToString();
        UIResourPath.SetAllSprite(ResourceType.Login, spr, str);
        return true;
    }

    public static string GetSexIcon(int sex)
    {
        // Any sex value other than 1 gets the female button, including out-of-range values.
        string str = "Button_Female";
        if (sex == 1)
        {
            str = "Button_Male";
        }
        return str;
    }

}
