/*
 * Public closet queries: owned fashion count, activation, and ownership by id or config.
 */
using Database;
namespace Closet.Model
{
	public interface ICloset
	{
		int GetMyFashionCount();
		bool FashionActivate();
		bool HaveThis(int id);
		bool HavedThis(Cfgfashion cfg);
	}
}
