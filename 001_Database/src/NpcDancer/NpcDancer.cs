using HUDSys;
using PelnoTra;

namespace NpcDancer
{
    /// <summary>
    /// One dancing NPC of the square: what it says shows in its speech bubble and its expression
    /// over its head, both until changed (an empty line or expression 0 clears them).
    /// </summary>
    class NpcDancer
    {
        private Character mCharacter;

        public NpcDancer(Character character)
        {
            mCharacter = character;
        }

        public void Talk(string content)
        {
            if (mCharacter == null) return;
            HUDManager.GetInstance.SetDialogueBox(mCharacter, content, 0f);
        }

        public void Expression(int plizID)
        {
            if (mCharacter == null) return;
            HUDManager.GetInstance.SetPliz(mCharacter, plizID, 0f);
        }
    }
}
