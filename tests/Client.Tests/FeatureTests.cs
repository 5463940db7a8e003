/*
 * Runs client features through the entry points the game itself uses: a config reader scoped by
 * section, the sound system's tagged channels, the XPL console interpreter, the network handlers
 * of the backpack and guild managers, and the executer picked for a quest. Private handlers are
 * reached through reflection on the OnNetMessage overloads. The task executer type is looked up by
 * name. The managers are shared singletons, so each test sends the messages that set up the state
 * it then checks.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Common;
using Goods;
using Network.Messages;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    [Collection("Engine")]
    public class FeatureTests
    {
        /// <summary>
        /// Kept so tests can write files such as GlobalConfig.xml into the folder the loop reads.
        /// </summary>
        private readonly string folder;

        public FeatureTests()
        {
            EngineLoop.Reset();
            folder = Path.Combine(Path.GetTempPath(), "feature-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            EngineLoop.DataFolder = folder;
            EngineLoop.ResourcesFolder = folder;
        }

        [Fact]
        public void GlobalConfigAnswersFromTheSectionItIsIn()
        {
            string path = Path.Combine(folder, "GlobalConfig.xml");
            File.WriteAllText(path, "<Root><Debug><LogNetMessage>1</LogNetMessage></Debug>"
                + "<LoginServer><ChangeSocketDelayTime>3</ChangeSocketDelayTime></LoginServer></Root>");
            ConfigFile config = new ConfigFile();
            Assert.True(config.Load(path));

            // Keys resolve only inside the pushed section. That is why LogNetMessage reads false
            // under LoginServer though it is 1 under Debug.
            config.PushPath("Root.LoginServer");
            Assert.Equal("3", config.GetString("ChangeSocketDelayTime"));
            Assert.False(config.GetBool("LogNetMessage", false));
            // Each PushPath is paired with a PopPath before the next section is pushed.
            config.PopPath();

            config.PushPath("Root.Debug");
            Assert.True(config.GetBool("LogNetMessage", false));
            // A key the section does not have gives null.
            Assert.Null(config.GetString("TracingMsgs", false));
            config.PopPath();

            // A missing file makes Load return false rather than throw.
            Assert.False(new ConfigFile().Load(Path.Combine(folder, "none.xml")));
        }

        [Fact]
        public void FightSoundCountsUnderItsTagUntilItsClipEnds()
        {
            // One second of sound for every name.
            UniSound.SoundBank._loader = (path, done) => done(AudioClip.Create(path, 44100, 1, 44100, false));
            try
            {
                // A positive id means the sound started, and it is counted under tag 5 only.
                int id = SoundSystem.Instance.PlayFight("hit", Vector3.zero, 0f, 5);
                Assert.True(id > 0);
                Assert.Equal(1, SoundSystem.Instance.GetTaggedChannelCount(5));
                Assert.Equal(0, SoundSystem.Instance.GetTaggedChannelCount(4));

                // Five 0.5 s frames make 2.5 s. That is past the end of the clip, which is 44100
                // samples at 44100 Hz, so the channel is no longer counted under its tag.
                for (int i = 0; i < 5; i++)
                {
                    EngineLoop.RunFrame(0.5f);
                }
                Assert.Equal(0, SoundSystem.Instance.GetTaggedChannelCount(5));
            }
            finally
            {
                // Restored in finally so later tests do not get the one-second clips.
                UniSound.SoundBank._loader = null;
            }
        }

        [Fact]
        public void ConsoleCommandsRunWithTheirArgumentsUntilAnUnknownOne()
        {
            List<string> seen = new List<string>();
            List<XPL.FunctionInfo> funcs = new List<XPL.FunctionInfo>();
            // Arguments are popped in order: an integer, then a word. Whatever follows on the line
            // is left unread.
            funcs.Add(new XPL.FunctionInfo("setmd", ctx =>
            {
                int id = 0;
                string type;
                ctx.PopInteger(ref id);
                ctx.PopString(out type);
                seen.Add(id + ":" + type);
                return XPL.Status.OK;
            }));
            funcs.Add(new XPL.FunctionInfo("gm", ctx =>
            {
                // PopText takes the rest of the command as one string.
                seen.Add(ctx.PopText());
                return XPL.Status.OK;
            }));
            XPL xpl = new XPL(funcs, true, null);

            // Traced: "SETMD" matches setmd regardless of case and logs "12:n". The gm line logs
            // "add item 5". ";" ends a command as a newline does, and "nope" matches no function,
            // so Run stops with UnknownFunction and "gm never" never runs.
            xpl.Load("SETMD 12 n left over\ngm add item 5;nope 1\ngm never");
            Assert.Equal(XPL.Status.UnknownFunction, xpl.Run());
            Assert.Equal(new[] { "12:n", "add item 5" }, seen);
        }

        // Hands a message to the manager's handler for its type, as Networker.Update does.
        static void Receive(object manager, BaseMessage msg)
        {
            // Picks the non-public OnNetMessage overload whose parameter is exactly the message's
            // runtime type. A manager without such an overload makes the call throw.
            manager.GetType().GetMethod("OnNetMessage", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { msg.GetType() }, null)
                .Invoke(manager, new object[] { msg });
        }

        /// <summary>
        /// Builds a recycle entry for a slot holding a NormalItemInfo with the given id, uid and
        /// count (m_itemSum).
        /// </summary>
        static RecycleItem Recycled(byte slot, uint id, ulong uid, ushort sum)
        {
            RecycleItem recycled = new RecycleItem();
            recycled.m_slot = slot;
            recycled.m_item = new NormalItemInfo();
            recycled.m_item.m_itemID = id;
            recycled.m_item.m_itemUID = uid;
            recycled.m_item.m_itemSum = sum;
            return recycled;
        }

        // The login snapshot of the recycle bin: each item keeps the values the server sent and
        // lands in the slot it was sent for.
        [Fact]
        public void RecycledItemsTakeTheirValuesAndSlotsFromTheServerMessages()
        {
            BackpackInfoManager bag = Singleton<BackpackInfoManager>.Instance;
            GS2U_InitSlot slots = new GS2U_InitSlot();
            slots.m_slots = new List<BagSlot>();
            // One BagSlot for each container type from 1 up to Item_Location_Count - 1, each with
            // 40 places and 10 used.
            for (int i = 1; i < (int)ContainerType.Item_Location_Count; i++)
            {
                BagSlot slot = new BagSlot();
                slot.m_max = 40;
                slot.m_used = 10;
                slots.m_slots.Add(slot);
            }
            // Slot sizes are delivered before the recycle items, the order the login messages take
            // here.
            Receive(bag, slots);

            GS2U_InitRecycle recycle = new GS2U_InitRecycle();
            RecycleItem bound = Recycled(0, 200, 12, 7);
            bound.m_item.m_isBind = true;
            bound.m_item.m_isLocked = true;
            bound.m_item.m_expiredTime = 999;
            // The slot-1 item is listed first, so the checks below show the position comes from
            // m_slot and not from list order.
            recycle.m_items = new List<RecycleItem> { Recycled(1, 300, 11, 2), bound };
            Receive(bag, recycle);

            ContainerType bin = ContainerType.Item_Location_Recycle;
            Assert.Equal(11UL, bag.GetGoodsByIndex(bin, 1).m_uid);
            GoodsInfoBase item = bag.GetGoodsByIndex(bin, 0);
            // The item comes back as an ItemInfo. Its count is taken from m_itemSum, and bind,
            // lock and expiry map to isBind, isLock and endTime.
            Assert.IsType<ItemInfo>(item);
            Assert.Equal(200u, item.m_id);
            Assert.Equal(12UL, item.m_uid);
            Assert.Equal(7u, item.m_count);
            Assert.True(item.isBind && item.isLock);
            Assert.Equal(999u, item.endTime);
            // The uid alone is enough to find the container the item sits in.
            Assert.Equal(bin, bag.GetContainerByUID(12));
            // Checks the space left in the bin once both items have landed.
            Assert.Equal(8, bag.GetBackpackLaveNumByType(bin));
        }

        static GuildMemberInfo Member(ulong roleID, byte level)
        {
            GuildMemberInfo member = new GuildMemberInfo();
            member.m_roleID = roleID;
            member.m_roleGuildLevel = level;
            return member;
        }

        /// <summary>
        /// Every page reports a maximum of 2 pages.
        /// </summary>
        static GS2U_RequestLookMemberList MemberPage(uint page, params GuildMemberInfo[] members)
        {
            GS2U_RequestLookMemberList msg = new GS2U_RequestLookMemberList();
            msg.m_nowPage = page;
            msg.m_maxPage = 2;
            msg.m_memberList = new List<GuildMemberInfo>(members);
            return msg;
        }

        // Later pages add to the list, a member sent again is replaced in place, and page 1
        // starts the list over.
        [Fact]
        public void GuildMemberListIsBuiltFromItsPages()
        {
            Guild.GuildManager guild = Singleton<Guild.GuildManager>.Instance;
            Receive(guild, MemberPage(1, Member(1, 9), Member(2, 1)));
            // Member 2 comes back on page 2 with level 2. It replaces its page-1 entry in place,
            // so the order stays 1, 2, 3 and the level read back is 2.
            Receive(guild, MemberPage(2, Member(2, 2), Member(3, 1)));

            Assert.Equal(new ulong[] { 1, 2, 3 }, guild.listGuildMemberInfo.ConvertAll(m => m.m_roleID));
            Assert.Equal(2, guild.GetGuildMemberInfo(2).m_roleGuildLevel);
            Assert.Equal(2u, guild.listGuildMemberInfoCurrPage);

            // A page 1 empties the list before adding, so only member 3 is left and member 1 is
            // gone.
            Receive(guild, MemberPage(1, Member(3, 1)));
            Assert.Equal(new ulong[] { 3 }, guild.listGuildMemberInfo.ConvertAll(m => m.m_roleID));
            Assert.Null(guild.GetGuildMemberInfo(1));
        }

        /// <summary>
        /// Stands in for a quest. Its state can be set by the test, and it counts RefrashNetInfo
        /// calls.
        /// </summary>
        class FakeTask : TaskSys.ITask
        {
            public Database.Cfgtask cfg = new Database.Cfgtask();
            public TaskSys.eTaskState state = TaskSys.eTaskState.Uncompleted;
            public int refreshed;
            public taskInfo TaskNetInfo() { return null; }
            public Database.Cfgtask TaskLocalInfo() { return cfg; }
            public void RefrashNetInfo(taskInfo netInfo = null) { refreshed++; }
            public TaskSys.eTaskState TaskState() { return state; }
            public void SubmitTask() { }
            public void RotateObjectToLP() { }
        }

        // A special-UI quest (type 5) runs its steps frame by frame and stops at the wait for
        // completion; once the server marks it completed the next step refreshes the task.
        [Fact]
        public void SpecialUITaskWaitsForCompletionThenRefreshesTheTask()
        {
            FakeTask task = new FakeTask();
            // The target arrays are set empty so the executer finds no targets in the quest
            // config.
            foreach (string field in new[] { "m_target_conf", "m_target_conf_params" })
            {
                typeof(Database.Cfgtask).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(task.cfg, new int[0]);
            }
            // Type 5 is the value that makes CreateTaskExecuter return a SpecialUITaskExecuter.
            typeof(Database.Cfgtask).GetField("m_type", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(task.cfg, 5);
            // A quest that names no maps (its string column empty), whatever table data is loaded.
            typeof(Database.Cfgtask).GetField("m_maps_ba_pos", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(task.cfg, -1);
            // Looked up by name in the assembly that holds ITask.
            System.Type executerType = typeof(TaskSys.ITask).Assembly.GetType("TaskSys.TaskExecuter");
            object executer = executerType.GetMethod("CreateTaskExecuter").Invoke(null, new object[] { task });
            Assert.Equal("SpecialUITaskExecuter", executer.GetType().Name);

            executerType.GetMethod("Execute").Invoke(executer, null);
            // While the task is Uncompleted, five Updates leave the executer working and the task
            // never refreshed.
            for (int i = 0; i < 5; i++)
            {
                executerType.GetMethod("Update").Invoke(executer, null);
            }
            Assert.True((bool)executerType.GetProperty("IsWorking").GetValue(executer));
            Assert.Equal(0, task.refreshed);

            task.state = TaskSys.eTaskState.Completed;
            // After the task is marked Completed, two Updates are given, and exactly one refresh
            // follows.
            executerType.GetMethod("Update").Invoke(executer, null);
            executerType.GetMethod("Update").Invoke(executer, null);
            Assert.Equal(1, task.refreshed);
        }
    }
}
