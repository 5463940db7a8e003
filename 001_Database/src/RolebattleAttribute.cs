/// <summary>
/// Battle attribute ids of the gem table's properties (pro first value). No message or table here
/// gives the numbers: the names in plain order.
/// </summary>
public enum RolebattleAttribute
{
    BasePhyAttack,
    BaseMagicAttack,
    BasePhyDefend,
    BaseMagicDefend,
}
