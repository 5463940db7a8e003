/*
 * Holds a guild exchange skill's valid level and learn level.
 */
namespace Guild
{
    public class GuildSkillLevel
    {
        public uint validLevel;
        public uint learnLevel;

        public GuildSkillLevel(uint valid, uint learn)
        {
            validLevel = valid;
            learnLevel = learn;
        }
    }
}
