// Stand-in for Soomla's VirtualCategory: a group of goods in the catalogue (the game declares none).
namespace Soomla.Store
{
	public class VirtualCategory
	{
	}
}
