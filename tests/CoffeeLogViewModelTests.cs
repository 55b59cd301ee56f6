/*
 * Checks what CoffeeLogViewModel exposes for a logged brew, for a step that leaves quality
 * unchanged and for an empty log. Small records stand in for the coffee interfaces. Each key's
 * value is itself a view model, whose args are read through Args, and each test starts with the
 * example that PhoneTest sets running.
 */
using System.Collections.Generic;
using Ccc.Coffee.Model;
using Ccc.SmartPhone;
using HeavisideCreations.Sts;
using Xunit;

namespace Tests
{
	public sealed class CoffeeLogViewModelTests : PhoneTest
	{
		sealed record Taste(float Quality, float Fruitiness, float Acidity, float Bitterness, float Body) : ICoffeeTaste;

		sealed record Bean(string Product, Taste Taste) : ICoffeeBeanMaster
		{
			public float Quality => Taste.Quality;
			public float Fruitiness => Taste.Fruitiness;
			public float Acidity => Taste.Acidity;
			public float Bitterness => Taste.Bitterness;
			public float Body => Taste.Body;
			public string GetProduct() => Product;
			/// <summary>
			/// Only Quality scales with the scooped amount: 20 × 2 gives the 40 that the first test
			/// starts from.
			/// </summary>
			public ICoffeeTaste ToScoopedTaste(float scoopedAmount) => Taste with { Quality = Taste.Quality * scoopedAmount };
		}

		sealed record Step(ICoffeeTaste CoffeeTaste, float ElapsedTime, float WaterAmountAverage) : IPreInfusionResult, IPouringResult;

		sealed record Log(int CoffeeBeanIndex, ICoffeeTaste CoffeeTaste, float ScoopedAmount, IPreInfusionResult PreInfusionResult, IPouringResult PouringResult) : ICoffeeLog;

		static IReadOnlyDictionary<string, object> Args(IReadOnlyDictionary<string, object> args, string key)
		{
			// A missing key, or a value that is not an IViewModel, throws.
			return ((IViewModel)args[key]).ExposeArgs();
		}

		[Fact]
		public void LoggedBrewShowsTasteBeanScoopAndEachStepsQualitySplit()
		{
			var bean = new Bean("Kenya", new Taste(20f, 0.8f, 0.6f, 0.2f, 0.4f));
			var brewed = new Taste(50f, 0.3f, 0.2f, 0.5f, 0.9f);
			var log = new Log(0, brewed, 2f, new Step(new Taste(55f, 0f, 0f, 0f, 0f), 30f, 40f), new Step(brewed, 120f, 220f));
			var args = new CoffeeLogViewModel(log, bean).ExposeArgs();

			var taste = Args(args, "Taste");
			Assert.Equal("Kenya: a full-bodied cup.", taste["Description"]);
			Assert.Equal((0.9f, 0.8f), ((float)taste["Body"], (float)taste["BeanFruitiness"]));
			var beanArgs = Args(args, "Bean");
			Assert.Equal("Kenya: a fruity cup.", beanArgs["Description"]);
			Assert.Equal("Coffee/Label_Kenya", beanArgs["LabelAddress"]);
			// Amount is the log's ScoopedAmount; AmountIndex 1 is what the view model derives from
			// 2.
			Assert.Equal((2f, 1), ((float)Args(args, "ScoopingResult")["Amount"], (int)Args(args, "ScoopingResult")["AmountIndex"]));
			// The scooped taste is 40: pre-infusion raises it to 55, pouring lowers it to 50.
			var preInfusion = Args(args, "PreInfusion");
			// As asserted, the lower quality is the origin, and the higher one goes to Prior on a
			// rise (40 to 55) or to Inferior on a fall (55 to 50). The values compare as boxed
			// floats, so an int or a double would not be equal.
			Assert.Equal(new object[] { 40f, 55f, 0f, 30f, 40f }, new[] { preInfusion["QualityOrigin"], preInfusion["QualityPrior"], preInfusion["QualityInferior"], preInfusion["Time"], preInfusion["WaterAmount"] });
			var pouring = Args(args, "Pouring");
			Assert.Equal(new object[] { 50f, 0f, 55f, 120f }, new[] { pouring["QualityOrigin"], pouring["QualityPrior"], pouring["QualityInferior"], pouring["Time"] });
		}

		[Fact]
		public void UnchangedQualityShowsTheOriginAlone()
		{
			var bean = new Bean("Kenya", new Taste(20f, 0f, 0f, 0f, 0f));
			var args = new CoffeeLogViewModel(new Log(0, bean, 1f, new Step(bean, 30f, 40f), null), bean).ExposeArgs();
			var preInfusion = Args(args, "PreInfusion");
			Assert.Equal(new object[] { 20f, 0f, 0f }, new[] { preInfusion["QualityOrigin"], preInfusion["QualityPrior"], preInfusion["QualityInferior"] });
			// A null pouring result shows the time placeholder -1.
			Assert.Equal(-1f, Args(args, "Pouring")["Time"]);
		}

		[Fact]
		public void BrewWithNothingLoggedGetsEveryPlaceholder()
		{
			var args = new CoffeeLogViewModel(new Log(-1, null, 0f, null, null), null).ExposeArgs();
			Assert.Equal("No taste to describe yet.", Args(args, "Taste")["Description"]);
			Assert.Equal("No data", Args(args, "Bean")["Product"]);
			// The -1 here is an int, while the float checks use -1f; a boxed value of another type
			// would not be equal.
			Assert.Equal(-1, Args(args, "ScoopingResult")["AmountIndex"]);
			Assert.Equal(-1f, Args(args, "PreInfusion")["WaterAmount"]);
			Assert.Equal(-1f, Args(args, "Pouring")["Time"]);
		}
	}
}
