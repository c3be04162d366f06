/*
 * Adds no members; every behaviour comes from the Window base.
 */
namespace CyreLor.UI
{
	public class WindowQuests : Window
	{
	}
}
