/*
 * Initializes the asset's glossary presenter with the masters and their progress, titles each row
 * with the master's Title, sets select and cancel key help, and returns the presenter.
 */
using System.Collections.Generic;
using Ccc.Glossary.Model;
using Ccc.UserData.Model;
using HeavisideCreations.UI.KeyHelp;
using UnityEngine;

namespace Ccc.Glossary.Controller
{
	public static class GlossaryMenuFactory
	{
		public static GlossaryMenuPresenter CreateGlossaryMenuPresenter(IReadOnlyDictionary<int, IGlossaryMaster> masters, IProgressCollection progress, GameObject asset, IKeyHelpListView keyHelpListView)
		{
			var presenter = asset.GetComponent<GlossaryMenuPresenter>();
			presenter.Initialize(masters, progress, master => master.Title);
			presenter.SetKeyHelp(keyHelpListView, KeyHelpViewModelFactory.Create("MID_HELP_MENU_SELECT", 0, 1), KeyHelpViewModelFactory.Create("MID_HELP_MENU_CANCEL", 5));
			return presenter;
		}
	}
}
