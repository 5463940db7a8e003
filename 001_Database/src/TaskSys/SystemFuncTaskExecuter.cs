/*
 * Opens a game system screen for a system-function task. After `LegalityCheck(1, 1)`, the code in
 * `target_conf[0]` is mapped to a menu type and opened through `ImproveForcePanel`, then the
 * task-over step is queued. The empty `AddAction_NotAutoAttack` override means that step adds
 * nothing for this task type.
 */
namespace TaskSys
{
    using Common;
    using ImproveFoece;

    internal class SystemFuncTaskExecuter : TaskExecuter
    {
        public SystemFuncTaskExecuter(Database.Cfgtask cfg, ITask taskInterface)
            : base(eTaskSubType.SystemFunc, taskInterface)
        {

        }

        public override void Execute()
        {
            base.Execute();
            if (!LegalityCheck(1, 1))
            {
                return;
            }
            int t = mCfg.target_conf[0];

            // Codes outside 1–11 keep `Notice`, so a code of 12 still opens a panel, with the
            // `Notice` type.
            TMenuType type = TMenuType.Notice;
            switch (t)
            {
                case 1: type = TMenuType.EquipRefining;break; //装备精炼
                case 2: type = TMenuType.EquipUpStar; break; // 装备升星
                case 3: type = TMenuType.EquipSmelt; break; // 装备熔炼
                case 4: type = TMenuType.EquipReplace; break; // 装备替换
                case 5: type = TMenuType.EquipInlayGem; break; // 装备镶嵌
                case 6: type = TMenuType.ImproveForcePanel; break;// 属性强化
                case 7: type = TMenuType.ResourceMake_Equip; break;// 装备生产
                case 8: type = TMenuType.Friend; break; // 好友
                case 9: type = TMenuType.Guild; break; // 公会
                case 10: type = TMenuType.Closet; break; // 裁缝铺
                case 11: type = TMenuType.Mount; break; // 坐骑
                default:
                    break;
            }

            // The panel opens immediately during `Execute`, before `AddAction_TaskOver` queues its
            // step.
            ImproveForcePanel.OpenOtherPanel(type, 0);
            
            AddAction_TaskOver();
        }

        /// <summary>
        /// 系统功能任务不进行自动寻路
        /// </summary>
        /// <param name="actuator"></param>
        protected override void AddAction_NotAutoAttack(Actuator actuator = null) { }
    }
}
