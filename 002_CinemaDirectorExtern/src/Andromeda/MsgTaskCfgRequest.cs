/*
 * Declares data-only message classes that are sent as XML through AndromedaSys. MsgTaskItem is a
 * flat record of ints and strings, and the save request and both result messages embed it. All
 * fields are public because XmlSerializer reads and writes only public members. Each class name
 * becomes the XML root element that MsgSystem maps back to the class, so renaming a class changes
 * what is sent.
 */
namespace Andromeda
{
    public class MsgTaskItem
    {
        public int row;
        public int id;
        public int auto_next;
        public int auto_submit;
        public int type;
        public string name;
        public int chapter;
        public string desc;
        public string maps;
        public int sub_type;
        public string target_conf;
        public string target_conf_params;
        public string story;
        public string add_obj;
        public int level_limit;
        public int give_buff;
        public int reward_exp;
        public string reward_coins;
        public string reward_item;
        public string reward_equips;
        public string reward_specials;
        public int groupid;
    }

    /// <summary>
    /// Carries no fields; the message is identified by its root element name alone.
    /// </summary>
    public class MsgTaskCfgRequest
    {

    }

    public class MsgTaskCfgSaveRequest
    {
        public MsgTaskItem taskItem;
        public bool isSave;
    }


    public class MsgAddTaskItem
    {
        public int type;
        public float posX;
        public float posY;
    }

    public class MsgAddTaskItemResult
    {
        public MsgTaskItem taskItem;
        public float posX;
        public float posY;
    }



    public class MsgAddNextTaskItem
    {
        public int id;
    }

    public class MsgAddNextTaskItemResult
    {
        public MsgTaskItem taskItem;
        public int id;
    }

    public class MsgDeleteTaskItem
    {
        public int id;
    };
 
}
