namespace PelroTo
{
    public enum ActionCmdId
    {
		/// <summary>
		/// UnDefine is zero, so a default command id stays distinct from NoAction, the idle
		/// command.
		/// </summary>
		UnDefine,
        NoAction,                    //————————为行为指令空闲命令                                                        
        Idle,                        //————————闲置等待                                           
        MoveTo,                      //————————移动到指定的目标(CharacterController的移动)                         
        Move,                        //————————保持指定方向的状态(这个是直接朝着指定方向走 CharacterController)。摇杆等控制方式使用。
        MoveNavTo,                   //————————The Entity自己进行寻路到达指定目标（使用NavMeshAgent）。
        MoveStop,                    //————————The Entity停止移动（使用NavMeshAgent）。
        ChangeDirection,             //————————改变朝向
        Wait,                        //————————停留多少秒
        UseSkill,                    //————————使用技能
        UseItem,                     //————————使用物品
        Collect,                     //————————采集物品
        UseableObj,                  //————————使用可操作物体
        Prepare,                     //————————做一些必须的准备动作
        PlayAnim,                    //————————播放动作
        ComboCheck,		             //————————技能连招检测
        FaceTo,                      //————————朝向指定的目标
        Dash,                        //————————向前冲刺。
        AnimPlayWithEffect,          //————————带有指定特效的播放动作。
        SimpleMove,                  //————————简单的执行移动到指定的目标(BoyDefence单机玩法用)。do a simple move to the specified target(BoyDefence is singleplayer game).
        SimpleDead,                  //————————做一个简单的死亡播放(说明，简单的是指不经过Behaverior和行为树那一套，可用于没有复杂逻辑的Entity中)
        Rest,                        //————————休息 只有npcAI才有可能使用此行为
        Attack,
        Cast,
        Replace,
        BeatBack,
        BeatFly,
        Drag,
        PickUp,
        /// <summary>
        /// MaxNum is one past the last command; keep it last so it counts every command including UnDefine.
        /// </summary>
        MaxNum,                      
	}
}
