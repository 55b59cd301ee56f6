/*
 * Read-only contracts for coffee. A bean is itself a taste with a product name and can give the
 * taste of a scooped amount. A brew's log ties together the bean index, taste, scoop, pre-infusion
 * and pouring results.
 */
namespace Ccc.Coffee.Model
{
	public interface ICoffeeTaste
	{
		float Quality { get; }
		float Fruitiness { get; }
		float Acidity { get; }
		float Bitterness { get; }
		float Body { get; }
	}

	public interface ICoffeeBeanMaster : ICoffeeTaste
	{
		string GetProduct();
		ICoffeeTaste ToScoopedTaste(float scoopedAmount);
	}

	public interface IPreInfusionResult
	{
		ICoffeeTaste CoffeeTaste { get; }
		float ElapsedTime { get; }
		float WaterAmountAverage { get; }
	}

	public interface IPouringResult
	{
		ICoffeeTaste CoffeeTaste { get; }
		float ElapsedTime { get; }
		float WaterAmountAverage { get; }
	}

	public interface ICoffeeLog
	{
		/// <summary>
		/// Negative when no bean was chosen.
		/// </summary>
		int CoffeeBeanIndex { get; }
		ICoffeeTaste CoffeeTaste { get; }
		float ScoopedAmount { get; }
		IPreInfusionResult PreInfusionResult { get; }
		IPouringResult PouringResult { get; }
	}
}
