/// <summary>
/// Recharge flow steps 0 to 4, from TryPay to the gift id list reply.
/// </summary>
public enum TRechargeEvent
{
	TryPay,
	SDKPayCallback,
	U2GS_ReqRecharge,
	GS2U_RespRechargeAck,
	GS2U_RequestRechargeHasGiftIDListAck
}
