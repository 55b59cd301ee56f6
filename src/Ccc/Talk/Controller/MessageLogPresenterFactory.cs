/*
 * Takes the presenter from the message log asset and sets its select and cancel key help; it fills
 * no rows, since MessageLogView.InitializeView does that.
 */
using HeavisideCreations.UI.KeyHelp;
using HeavisideCreations.UI.Menu;
using UnityEngine;

namespace Ccc.Talk.Controller
{
	public static class MessageLogPresenterFactory
	{
		public static MenuPresenterComponent Create(GameObject asset, IKeyHelpListView keyHelpListView)
		{
			var presenter = asset.GetComponent<MenuPresenterComponent>();
			presenter.SetKeyHelp(keyHelpListView, KeyHelpViewModelFactory.Create("MID_HELP_MENU_SELECT", 0, 1), KeyHelpViewModelFactory.Create("MID_HELP_MENU_CANCEL", 5));
			return presenter;
		}
	}
}
