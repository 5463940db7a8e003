/*
 * Builds a goods entry for a rune, either empty or copied from a network RuneInfo message.
 */
using System.Text;
using Network.Messages;

namespace Rune
{
    public class RuneInfoX : Goods.GoodsInfoBase
    {
        #region Construction

        public RuneInfoX()
        {
        }

        public RuneInfoX(RuneInfo info)
        {
            this.m_id = info.m_runeID;
            this.m_uid = info.m_runeUID;
            this.isBind = info.m_isBind;
            // Lock state is not read from the message, so every converted rune starts unlocked.
            this.isLock = false;
            this.endTime = info.m_validSecond;
        }

        #endregion
    }
}
