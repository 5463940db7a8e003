/// <summary>
/// Operations on a home plant. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum HomePlantOpType
{
    HomePlantOpType_Fertilize,
}
