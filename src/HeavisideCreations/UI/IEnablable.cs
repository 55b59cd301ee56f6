/*
 * Lets a component be switched on or off from outside.
 */
namespace HeavisideCreations.UI
{
	public interface IEnablable
	{
		void SetEnabled(bool isEnabled);
	}
}
