/*
 * Turns coffee data into IViewModel args: for a bean, its product, taste description, five taste
 * values and label address; for a scoop, the amount and a whole-scoop index.
 */
using System.Collections.Generic;
using Ccc.Coffee.Model;
using HeavisideCreations.Sts;

namespace Ccc.Coffee.View
{
	public static class CoffeeViewModelFactory
	{
		public static IViewModel CreateBeanViewModel(ICoffeeBeanMaster coffeeBeanMaster)
		{
			var product = coffeeBeanMaster.GetProduct();
			return new ViewModel(new Dictionary<string, object>
			{
				["Product"] = product,
				["Description"] = CoffeeTasteViewUtil.GetTasteDescription(product, coffeeBeanMaster),
				["Quality"] = coffeeBeanMaster.Quality,
				["Fruitiness"] = coffeeBeanMaster.Fruitiness,
				["Acidity"] = coffeeBeanMaster.Acidity,
				["Bitterness"] = coffeeBeanMaster.Bitterness,
				["Body"] = coffeeBeanMaster.Body,
				["LabelAddress"] = "Coffee/Label_" + product,
			});
		}

		/// <summary>
		/// AmountIndex counts whole scoops from zero: one scoop is 0.
		/// </summary>
		public static IViewModel CreateScoopingResultViewModel(float amount)
		{
			// (int) truncates toward zero: 2.7 scoops gives index 1, and anything under one scoop
			// gives -1.
			return new ViewModel(new Dictionary<string, object>
			{
				["Amount"] = amount,
				["AmountIndex"] = (int)amount - 1,
			});
		}

		/// <summary>
		/// Exposes the dictionary it was constructed with, so every call returns the same object.
		/// </summary>
		sealed class ViewModel : IViewModel
		{
			readonly Dictionary<string, object> m_Args;

			public ViewModel(Dictionary<string, object> args)
			{
				m_Args = args;
			}

			public IReadOnlyDictionary<string, object> ExposeArgs()
			{
				return m_Args;
			}
		}
	}
}
