namespace PelroTo
{
    public enum EntityState
    {
        Undefined = 0,
        /// <summary>
        /// _Begin takes 1 implicitly and Idle is set to 1, so both names share one value; a switch
        /// cannot list both as cases.
        /// </summary>
        _Begin,
        Idle = 1,                               //闲置
        Move,                                   //移动
        MoveStop,                               //停止移动

        Dead,	                                //死亡

        BeAttacked,                             //受击

        OutControl,                             //玩家失控 什么也做不了 killed by someone and wait to die.

        Jump,	                                //跳跃

        InAir,                                  //在空中感受着微风的吹拂吧，小伙子...

        Land,	                                //落地

        Casting,                                //施放技能

        UseSkill,                               //使用技能

        UseItem,                                //使用道具

        Wait,                                   //等待

        Collect,                                //采集

        UseableObj,                             //使用可操作物体

        Prepare,                                //准备

        AnimPlay,                               //动作播放（不经过behaverior）play animation without behaverior.

        ComboCheck,                             //技能连招检测（只有角色有）

        Dash,                                   //冲刺

        DigTreasure,                            //挖宝

        Sleep,                                  //睡眠

        Mount,                                  //乘坐model

        MountAsPassenger,                       //作为乘客模式

        AnimPlayWithEffect,                     //与动作同时播放effect

        SimpleMove,                             //执行简单的移动

        SimpleDead,                             //执行简单的死亡

        SimpleBeAttacked,                       //执行简单的受击

        Rest,                                   //休息 只有clientNpc中有或者具备复杂休息逻辑的Entity中有

        Dance,	                                //舞蹈	//只有clientNpc中有或者具备复杂休息逻辑的Entity中有

        FlyTo,		                            //飞行	//只有clientNpc中有或者具备复杂休息逻辑的Entity中有

        Born,		                            //出生，主要是怪物的出生动作

        UseLifeSkill,                           //使用生活技能

        UseFurniture,                           //使用家具

        Meditation,

        Amble,

        MountAttack,

        SkillCharge,

        Falling,

        BackStep,

        RideAway,

        Point,

        MovePoint,

        /// <summary>
        /// Num is 43, one past MovePoint, counting Undefined; add new states above it.
        /// </summary>
        Num,                                    //state总数量
    }          
}
