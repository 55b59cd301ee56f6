using System;
using System.Collections.Generic;
using System.Linq;
using Ccc.UserData.Model;
using HeavisideCreations.UI.Menu;

namespace Ccc.UserData.Controller
{
	/// <summary>
	/// A row per master in key order, disabled while its progress is 0 or missing; a menu index counts the enabled
	/// rows only.
	/// </summary>
	public abstract class ProgressMenuPresenter<TMaster> : MenuPresenterComponent
	{
		protected readonly List<TMaster> m_EnabledMasters = new List<TMaster>();

		public void Initialize(IReadOnlyDictionary<int, TMaster> masters, IProgressCollection progress, Func<TMaster, string> getTitle)
		{
			var items = new List<IReadOnlyDictionary<string, object>>();
			foreach (var pair in masters.OrderBy(pair => pair.Key))
			{
				var isEnabled = progress.ProgressDictionary.TryGetValue(pair.Key, out var value) && value != 0;
				if (isEnabled)
				{
					m_EnabledMasters.Add(pair.Value);
				}
				items.Add(ListMenuView.CreateItemArgs(getTitle(pair.Value), isEnabled));
			}
			GetComponent<ListMenuView>().ShowItems(items);
		}

		/// <summary>
		/// The first row when the master's row is disabled or missing.
		/// </summary>
		protected int GetIndex(TMaster master)
		{
			return Math.Max(0, m_EnabledMasters.IndexOf(master));
		}
	}
}
