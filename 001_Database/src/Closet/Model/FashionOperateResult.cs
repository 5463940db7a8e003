/*
 * Handler type for FashionOperateResultEvent, receiving a GS2U_FashionResult message.
 */
using Network.Messages;
namespace Closet.Model
{
	internal delegate void FashionOperateResult(GS2U_FashionResult msg);
}
