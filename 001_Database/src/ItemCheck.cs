/*
 * Checks whether the role meets the level and career requirements of items and equipment, using a
 * level and career cached in static fields. The getters load both from the persistent role
 * properties whenever the cached value reads 0. UnInitialize zeroes them so the next read reloads.
 * Other helpers cover two mount-only item IDs, a guide check that also matches weapon subtype, and
 * a count of one-key fast-use items.
 */
using Goods;
using PelnoTra;

public class ItemCheck
{
    private static int m_level;
    private static int m_career;
    /// <summary>
    /// 0 stands for "not loaded"; if the properties are absent the fields stay 0 and every read
    /// calls Initialize again.
    /// </summary>
    public static int GetLevel { get { if (m_level == 0) Initialize(); return m_level; } }
    public static int GetCareer { get { if (m_career == 0) Initialize(); return m_career; } }

    public static bool CheckLevel(int level)
    {
        if(level <= GetLevel)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Treats career as a bit mask: 0 accepts any career, otherwise any shared bit passes, e.g.
    /// role career 2 and mask 6 give 2 &amp; 6 = 2, which passes.
    /// </summary>
    public static bool CheckItemCareer(int career)
    {
        if (career == 0) return true;
        if((GetCareer & career) != 0)
        {
            return true;
        }        
        return false;
    }
    public static bool CheckItem(int level, int career)
    {
        if(level <= GetLevel)
        {
            if (career == 0 || ((GetCareer & career) != 0))
            {
                return true;
            }
        }
        return false;
    }
    public static bool CheckItemOnPet(int id)
    {
        if(id == 4100 || id == 4101)
        {
            if (WorldState.activeScene.GetLocalPlayer().mounted)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Unlike the mask check, an entry here must equal the role career exactly; a null or empty
    /// array, or a first entry of 0, accepts any career.
    /// </summary>
    public static bool CheckEquipCareer(int[] career)
    {
        if (career == null || career.Length == 0) return true;
        if (career[0] == 0) return true;
        int _career = GetCareer;
        for(int i = 0; i < career.Length; i++)
        {
            if(career[i] == _career)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Compares base careers from the player description table, so different careers sharing a base
    /// match; 0 accepts any.
    /// </summary>
    public static bool CheckEquipCareer(int career)
    {
        var playerCareer = Database.Cfgplayer_desc.GetBaseCareer(GetCareer);
        var equipCareer = Database.Cfgplayer_desc.GetBaseCareer(career);
        if (career == 0) return true;
        return playerCareer == equipCareer;
    }

    /// <summary>
    /// An empty array passes without a level test; otherwise the level must be met and some entry
    /// must be 0 or equal the career.
    /// </summary>
    public static bool CheckEquip(int level, int[] career)
    {
        if (career.Length == 0) return true;
        for (int i = 0; i < career.Length; i++)
        {
            if (level <= GetLevel)
            {
                if (career[i] == 0 || GetCareer == career[i])
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Non-weapons pass once CheckEquip passes; weapons must also have a SubType equal to the
    /// weapon listed for the role's career.
    /// </summary>
    public static bool CheckGuideEquip(Database.Cfgequipment cfgEquip)
    {
        if (!CheckEquip(cfgEquip.EquipLevel, cfgEquip.iconclass))
            return false;
        if (cfgEquip.Type != (int)EQUIPTYPE.EQUIPTYPE_WEAPON)
            return true;
        return Database.Cfgplayer_desc.Get(GetCareer).weapon == cfgEquip.SubType;
    }

    /// <summary>
    /// Adds up stack counts of the one-key group in the fast-use backpack, passing the cached level
    /// to the lookup.
    /// </summary>
    public static uint GetUseNum()
    {
        uint total = 0;
        var oneKeyItems = BackpackInfoManager.Instance.GetItemList((int)EM_Backpack_Type.BACKPACK_TYPE_FASTUSE, (int)Goods.FastUseType.OneKey, GetLevel);
        if (oneKeyItems != null)
        {
            for (int i = 0; i < oneKeyItems.Count; ++i)
            {
                total += oneKeyItems[i].m_count;
            }
        }
        return total;
    }

    private static void Initialize()
    {
        var rolePropertyComponent = LPersistentData.props;
        if (rolePropertyComponent != null)
        {
            m_level = rolePropertyComponent.GetBaseProp<int>(RolebaseAttribute.Level);
            m_career = rolePropertyComponent.GetBaseProp<int>(RolebaseAttribute.Career);
        }
    }
    public static void UnInitialize()
    {
        m_level = 0;
        m_career = 0;
    }
}
