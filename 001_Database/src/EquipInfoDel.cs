/// <summary>
/// 装备信息回调
/// </summary>
public delegate void EquipInfoDel(Goods.EquipInfo info);
