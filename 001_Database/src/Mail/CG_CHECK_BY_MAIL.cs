/*
 * Defines integer-coded currency kinds, with zero as the undefined default, and player or system
 * mail kinds.
 */
namespace Mail
{
    public enum CoinType
    {
        Undefine = 0,
        Gold = 1,
        Sliver = 2,
        RedSoul = 3,
        BlueSoul = 4,
        Prestige = 5,
        Honor = 6,
        UnionContrib = 7,
    }


    public enum MailType
    {
        PlayerMail = 0,
        SystemMail,
    }
}
