/*
 * Builds the keyed argument dictionaries that describe one coffee log entry for display. The outer
 * view model fills five slots (Taste, Bean, ScoopingResult, PreInfusion, Pouring). Each slot holds
 * either a view model built from the recorded data or a nested placeholder when that part of the
 * log is absent. Callers read everything through ExposeArgs. Each brew stage is compared with the
 * taste before it: pre-infusion with the scooped taste, pouring with the pre-infusion taste.
 */
using System.Collections.Generic;
using Ccc.Coffee.Controller;
using Ccc.Coffee.Model;
using Ccc.Coffee.View;
using Ccc.UserData.Model;
using HeavisideCreations;
using HeavisideCreations.Message;
using HeavisideCreations.ServiceLocator;
using HeavisideCreations.Sts;

namespace Ccc.SmartPhone
{
	sealed class CoffeeLogViewModel : IViewModel
	{
		/// <summary>
		/// Each check picks a real or placeholder view model for its slot. A negative
		/// CoffeeBeanIndex is treated as no bean logged, and a zero ScoopedAmount as no scooping
		/// logged.
		/// </summary>
		public CoffeeLogViewModel(ICoffeeLog coffeeLog, ICoffeeBeanMaster coffeeBeanMaster)
		{
			if (coffeeLog.CoffeeBeanIndex < 0)
			{
				m_Args.Add("Taste", new CoffeeLogTasteViewModel());
				m_Args.Add("Bean", new NoneBeanViewModel());
			}
			else
			{
				m_Args.Add("Taste", new CoffeeLogTasteViewModel(coffeeBeanMaster, coffeeLog.CoffeeTaste));
				m_Args.Add("Bean", CoffeeViewModelFactory.CreateBeanViewModel(coffeeBeanMaster));
			}
			if (coffeeLog.ScoopedAmount == 0)
			{
				m_Args.Add("ScoopingResult", new NoScoopingResultViewModel());
			}
			else
			{
				m_Args.Add("ScoopingResult", CoffeeViewModelFactory.CreateScoopingResultViewModel(coffeeLog.ScoopedAmount));
			}
			if (coffeeLog.PreInfusionResult == null)
			{
				m_Args.Add("PreInfusion", new CoffeeLogBrewSequenceViewModel());
			}
			else
			{
				// The pre-infusion baseline is the bean's taste at the scooped amount, from
				// ToScoopedTaste.
				m_Args.Add("PreInfusion", new CoffeeLogBrewSequenceViewModel(coffeeBeanMaster.ToScoopedTaste(coffeeLog.ScoopedAmount), coffeeLog.PreInfusionResult));
			}
			if (coffeeLog.PouringResult == null)
			{
				m_Args.Add("Pouring", new CoffeeLogBrewSequenceViewModel());
			}
			else
			{
				// Pouring is measured against the taste left by pre-infusion, not against the
				// scooped taste.
				m_Args.Add("Pouring", new CoffeeLogBrewSequenceViewModel(coffeeLog.PreInfusionResult.CoffeeTaste, coffeeLog.PouringResult));
			}
		}

		/// <summary>
		/// Returns m_Args itself behind a read-only type; it is filled completely in the
		/// constructor.
		/// </summary>
		public IReadOnlyDictionary<string, object> ExposeArgs()
		{
			return m_Args;
		}

		Dictionary<string, object> m_Args = new Dictionary<string, object>();

		/// <summary>
		/// Both constructors add the same ten keys, so a reader need not know whether a taste was
		/// logged.
		/// </summary>
		class CoffeeLogTasteViewModel : IViewModel
		{
			public CoffeeLogTasteViewModel()
			{
				m_Args.Add("Description", ServiceLocator.Resolve<IMessageManager>().Get("MID_COFFEE_TASTE_DESCRIPTION_NONE"));
				m_Args.Add("Quality", 0f);
				m_Args.Add("Fruitiness", 0f);
				m_Args.Add("Acidity", 0f);
				m_Args.Add("Bitterness", 0f);
				m_Args.Add("Body", 0f);
				m_Args.Add("BeanFruitiness", 0f);
				m_Args.Add("BeanAcidity", 0f);
				m_Args.Add("BeanBitterness", 0f);
				m_Args.Add("BeanBody", 0f);
			}

			public CoffeeLogTasteViewModel(ICoffeeBeanMaster coffeeBeanMaster, ICoffeeTaste coffeeTaste)
			{
				// The description depends on both the bean's product and the measured taste; the
				// Bean* keys carry the bean's own profile beside the brewed one.
				m_Args.Add("Description", CoffeeTasteViewUtil.GetTasteDescription(coffeeBeanMaster.GetProduct(), coffeeTaste));
				m_Args.Add("Quality", coffeeTaste.Quality);
				m_Args.Add("Fruitiness", coffeeTaste.Fruitiness);
				m_Args.Add("Acidity", coffeeTaste.Acidity);
				m_Args.Add("Bitterness", coffeeTaste.Bitterness);
				m_Args.Add("Body", coffeeTaste.Body);
				m_Args.Add("BeanFruitiness", coffeeBeanMaster.Fruitiness);
				m_Args.Add("BeanAcidity", coffeeBeanMaster.Acidity);
				m_Args.Add("BeanBitterness", coffeeBeanMaster.Bitterness);
				m_Args.Add("BeanBody", coffeeBeanMaster.Body);
			}

			public IReadOnlyDictionary<string, object> ExposeArgs()
			{
				return m_Args;
			}

			Dictionary<string, object> m_Args = new Dictionary<string, object>();
		}

		class CoffeeLogBrewSequenceViewModel : IViewModel
		{
			/// <summary>
			/// Placeholder for a missing stage: quality keys are zero and Time and WaterAmount are
			/// -1.
			/// </summary>
			public CoffeeLogBrewSequenceViewModel()
			{
				m_Args.Add("QualityPrior", 0f);
				m_Args.Add("QualityInferior", 0f);
				m_Args.Add("QualityOrigin", 0f);
				m_Args.Add("Time", -1f);
				m_Args.Add("WaterAmount", -1f);
			}

			/// <summary>
			/// Splits the quality change into three keys: QualityOrigin holds the lower quality,
			/// and the higher one goes to QualityPrior on a rise or QualityInferior on a drop.
			/// Example: before 0.4, after 0.6 gives Prior 0.6, Inferior 0, Origin 0.4; before 0.6,
			/// after 0.4 gives Prior 0, Inferior 0.6, Origin 0.4; equal values leave both at zero.
			/// </summary>
			public CoffeeLogBrewSequenceViewModel(ICoffeeTaste beforeTaste, IPreInfusionResult preInfusionResult)
			{
				if (beforeTaste.Quality < preInfusionResult.CoffeeTaste.Quality)
				{
					m_Args.Add("QualityPrior", preInfusionResult.CoffeeTaste.Quality);
					m_Args.Add("QualityInferior", 0f);
					m_Args.Add("QualityOrigin", beforeTaste.Quality);
				}
				else if (beforeTaste.Quality > preInfusionResult.CoffeeTaste.Quality)
				{
					m_Args.Add("QualityPrior", 0f);
					m_Args.Add("QualityInferior", beforeTaste.Quality);
					m_Args.Add("QualityOrigin", preInfusionResult.CoffeeTaste.Quality);
				}
				else
				{
					m_Args.Add("QualityPrior", 0f);
					m_Args.Add("QualityInferior", 0f);
					m_Args.Add("QualityOrigin", beforeTaste.Quality);
				}
				m_Args.Add("Time", preInfusionResult.ElapsedTime);
				m_Args.Add("WaterAmount", preInfusionResult.WaterAmountAverage);
			}

			/// <summary>
			/// Same three-way split as the pre-infusion constructor, using the pouring result's
			/// taste and timing.
			/// </summary>
			public CoffeeLogBrewSequenceViewModel(ICoffeeTaste beforeTaste, IPouringResult pouringResult)
			{
				if (beforeTaste.Quality < pouringResult.CoffeeTaste.Quality)
				{
					m_Args.Add("QualityPrior", pouringResult.CoffeeTaste.Quality);
					m_Args.Add("QualityInferior", 0f);
					m_Args.Add("QualityOrigin", beforeTaste.Quality);
				}
				else if (beforeTaste.Quality > pouringResult.CoffeeTaste.Quality)
				{
					m_Args.Add("QualityPrior", 0f);
					m_Args.Add("QualityInferior", beforeTaste.Quality);
					m_Args.Add("QualityOrigin", pouringResult.CoffeeTaste.Quality);
				}
				else
				{
					m_Args.Add("QualityPrior", 0f);
					m_Args.Add("QualityInferior", 0f);
					m_Args.Add("QualityOrigin", beforeTaste.Quality);
				}
				m_Args.Add("Time", pouringResult.ElapsedTime);
				m_Args.Add("WaterAmount", pouringResult.WaterAmountAverage);
			}

			public IReadOnlyDictionary<string, object> ExposeArgs()
			{
				return m_Args;
			}

			Dictionary<string, object> m_Args = new Dictionary<string, object>();
		}

		/// <summary>
		/// Both text properties return the same localized no-data message, and every numeric
		/// profile value is zero.
		/// </summary>
		class NoneBeanViewModel : IViewModel
		{
			/// <summary>
			/// Initialized before the constructor body runs, so Product and Description are ready
			/// when added to m_Args.
			/// </summary>
			string NoneText { get; } = ServiceLocator.Resolve<IMessageManager>().Get("MID_COFFEE_LOG_NO_DATA");

			public string Product
			{
				get
				{
					return NoneText;
				}
			}

			public string Description
			{
				get
				{
					return NoneText;
				}
			}

			public float Quality
			{
				get
				{
					return 0f;
				}
			}

			public float Fruitiness
			{
				get
				{
					return 0f;
				}
			}

			public float Acidity
			{
				get
				{
					return 0f;
				}
			}

			public float Bitterness
			{
				get
				{
					return 0f;
				}
			}

			public float Body
			{
				get
				{
					return 0f;
				}
			}

			public string LabelAddress
			{
				get
				{
					return "Coffee/Label_None";
				}
			}

			public NoneBeanViewModel()
			{
				m_Args.Add("Product", Product);
				m_Args.Add("Description", Description);
				m_Args.Add("Quality", Quality);
				m_Args.Add("Fruitiness", Fruitiness);
				m_Args.Add("Acidity", Acidity);
				m_Args.Add("Bitterness", Bitterness);
				m_Args.Add("Body", Body);
				m_Args.Add("LabelAddress", LabelAddress);
			}

			public IReadOnlyDictionary<string, object> ExposeArgs()
			{
				return m_Args;
			}

			Dictionary<string, object> m_Args = new Dictionary<string, object>();
		}

		class NoScoopingResultViewModel : IViewModel
		{
			/// <summary>
			/// Amount is stored as a float and AmountIndex as an int, so readers must unbox each to
			/// its own type.
			/// </summary>
			public NoScoopingResultViewModel()
			{
				m_Args.Add("Amount", -1f);
				m_Args.Add("AmountIndex", -1);
			}

			public IReadOnlyDictionary<string, object> ExposeArgs()
			{
				return m_Args;
			}

			Dictionary<string, object> m_Args = new Dictionary<string, object>();
		}
	}
}
