/// <summary>
/// 回合战斗的血量结果：whose HP changed and by how much.
/// </summary>
public class RoundBattleResultHp
{
    public uint code;
    public int disHp;
}
