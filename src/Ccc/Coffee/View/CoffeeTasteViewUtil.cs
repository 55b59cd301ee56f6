using System.Linq;
using Ccc.Coffee.Model;
using HeavisideCreations.Message;
using HeavisideCreations.ServiceLocator;

namespace Ccc.Coffee.View
{
	public static class CoffeeTasteViewUtil
	{
		/// <summary>
		/// The message naming the strongest of the four axes (the first of equals), with the product in it.
		/// </summary>
		public static string GetTasteDescription(string product, ICoffeeTaste coffeeTaste)
		{
			var axes = new[]
			{
				("FRUITINESS", coffeeTaste.Fruitiness),
				("ACIDITY", coffeeTaste.Acidity),
				("BITTERNESS", coffeeTaste.Bitterness),
				("BODY", coffeeTaste.Body),
			};
			var strongest = axes.OrderByDescending(axis => axis.Item2).First().Item1;
			return string.Format(ServiceLocator.Resolve<IMessageManager>().Get("MID_COFFEE_TASTE_DESCRIPTION_" + strongest), product);
		}
	}
}
