/*
 * Converts between the int id stored on ActionCmd and CtrCmd and the ActionCmdId enum. A null
 * command reads as UnDefine, while SetId dereferences the command and so needs a non-null one.
 */
namespace PelroTo
{
    public static class ActionCmdEx
    {
        public static ActionCmdId GetId(ActionCmd cmd)
        {
            return cmd == null ? ActionCmdId.UnDefine : (ActionCmdId)cmd.m_id;
        }

        public static void SetId(ActionCmd cmd, ActionCmdId id)
        {
            cmd.m_id = (int)id;
        }

        public static ActionCmdId GetId(CtrCmd cmd)
        {
            return cmd == null ? ActionCmdId.UnDefine : (ActionCmdId)cmd.id;
        }

        public static void SetId(CtrCmd cmd, ActionCmdId id)
        {
            cmd.id = (int)id;
        }
    }
}
