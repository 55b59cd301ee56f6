/*
 * Initializes the asset's chapter-select presenter with the masters and their progress, titles
 * each row with the master's Title, and returns it; no key help is set here.
 */
using System.Collections.Generic;
using Ccc.Recollection.Model;
using Ccc.UserData.Model;
using UnityEngine;

namespace Ccc.Recollection.Controller
{
	public static class RecollectionSelectMenuFactory
	{
		public static RecollectionSelectMenuPresenter CreateRecollectionSelectMenuPresenter(IReadOnlyDictionary<int, IRecollectionMaster> masters, IProgressCollection progress, GameObject asset)
		{
			var presenter = asset.GetComponent<RecollectionSelectMenuPresenter>();
			presenter.Initialize(masters, progress, master => master.Title);
			return presenter;
		}
	}
}
