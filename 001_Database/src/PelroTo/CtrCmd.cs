using Common;

namespace PelroTo
{
    /// <summary>
    /// 控制指令：what the running action asks of the action FSM this frame. id is read as an
    /// ActionCmdId; action is the instance it came from.
    /// </summary>
    public class CtrCmd
    {
        public static SimplePool<CtrCmd> CtrCmdPool
        {
            get { return SimplePool<CtrCmd>.sharedInstance; }
        }

        public int id;
        public ActionCmdInstance action;
        // Commands made by the pool go back to it when the state holding them exits; a
        // controller's own command is not pooled.
        public bool isPooled = true;

        private byte[] m_data;

        public void SetId(ActionCmdId cmdId)
        {
            id = (int)cmdId;
        }

        public DataReader CreateReader()
        {
            return m_data == null ? null : new DataReader(m_data);
        }

        public DataWriter CreateWriter()
        {
            return new DataWriter(delegate(byte[] data) { m_data = data; });
        }

        public void Clear()
        {
            id = (int)ActionCmdId.UnDefine;
            action = null;
            m_data = null;
        }

        public void Reset()
        {
            Clear();
        }
    }
}
