using UnityEngine;
/// <summary>
/// 任务奖励提示的类型
/// </summary>
public enum ShowType
{
    /// <summary>
    /// Values 0 to 5.
    /// </summary>
    NPCDialogBoxPanel = 0, //任务
    TaskCompleted = 1,  //任务完成
    LevelUp = 2,  //升级
    ChapterCompleted = 3, //章节完成
    EquipmentPanel = 4, //人物展示界面
    ForceChange = 5, //精灵
}
internal enum SkillNewMark
{
    /// <summary>
    /// New is -1.
    /// </summary>
    New = -1,
    Old = 1,
}
