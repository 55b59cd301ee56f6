/*
 * Fills the list view on the given asset with each view model's exposed args, attaches select and
 * cancel key help to the asset's presenter, and returns that presenter.
 */
using System.Collections.Generic;
using System.Linq;
using HeavisideCreations.Sts;
using HeavisideCreations.UI.KeyHelp;
using HeavisideCreations.UI.Menu;
using UnityEngine;

namespace Ccc.Coffee.Controller
{
	public static class SkillListMenuFactory
	{
		/// <summary>
		/// A row per view model, its args handed to the row.
		/// </summary>
		public static MenuPresenterComponent CreateSkillListMenuPresenter(IReadOnlyList<IViewModel> viewModels, GameObject asset, IKeyHelpListView keyHelpListView)
		{
			asset.GetComponent<ListMenuView>().ShowItems(viewModels.Select(viewModel => viewModel.ExposeArgs()));
			var presenter = asset.GetComponent<MenuPresenterComponent>();
			// Select help is tied to ids 0 and 1 (up and down), and cancel help to id 5.
			presenter.SetKeyHelp(keyHelpListView, KeyHelpViewModelFactory.Create("MID_HELP_MENU_SELECT", 0, 1), KeyHelpViewModelFactory.Create("MID_HELP_MENU_CANCEL", 5));
			return presenter;
		}
	}
}
