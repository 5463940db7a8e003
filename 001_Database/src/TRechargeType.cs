/// <summary>
/// Recharge categories 0 to 6: cash, props, packs, card, ad, all, other.
/// </summary>
public enum TRechargeType
{
	cash,
	props,
	packs,
	card,
	ad,
	all,
	other,
}
