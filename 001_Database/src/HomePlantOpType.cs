/// <summary>
/// Operations on a home plant, as U2GS_HomePlantOperate_Request numbers them (PlantOpMenuPanel sends 5 to fertilise).
/// </summary>
public enum HomePlantOpType
{
    HomePlantOpType_Fertilize = 5,
}
