public enum ChangeType
{
    /// <summary>
    /// add is 0 and delete is 1.
    /// </summary>
    add,//增加
    delete,//删除
}
