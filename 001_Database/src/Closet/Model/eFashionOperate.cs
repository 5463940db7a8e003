/*
 * Fashion operations passed to Operate: Undress is 0, Dress is 1.
 */
namespace Closet.Model
{
	internal enum eFashionOperate
	{
		Undress,
		Dress
	}
}
