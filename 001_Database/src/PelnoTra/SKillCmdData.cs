/*
 * Pairs a skill with its control command in two public fields.
 */
using PelroTo;
using Database;
using Skill = PelnoTra.Skill;

namespace PelnoTra
{
    public class SKillCmdData
    {
        public Skill m_skill;
        public CtrCmd m_cmd;

        public SKillCmdData()
        {

        }
    }
}
