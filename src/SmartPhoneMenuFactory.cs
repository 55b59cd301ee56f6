/*
 * Builds a SmartPhoneMenu from args, returned only through its presenter interface.
 */
namespace Ccc.SmartPhone
{
	public static class SmartPhoneMenuFactory
	{
		public static ISmartPhoneMenuPresenter CreateSmartPhoneMenu(SmartPhoneMenuArgs args)
		{
			return new SmartPhoneMenu(args);
		}
	}
}
