/*
 * Save and load pages share one presenter type and differ only in the isLoad flag passed to
 * Initialize. The load page disables empty slots, while the save page leaves every slot
 * selectable. Both take the presenter from the asset, initialize it with the slots and the chapter
 * masters used for row titles, and return it.
 */
using System.Collections.Generic;
using Ccc.Recollection.Model;
using Ccc.UserData.Model;
using UnityEngine;

namespace Ccc.UserData.Controller
{
	public static class UserDataSelectMenuFactory
	{
		public static IUserDataSelectMenuPresenter CreateSaveMenuPresenter(IReadOnlyList<IUserMetaData> slots, GameObject asset, IReadOnlyDictionary<int, IRecollectionMaster> recollectionMasters)
		{
			return Create(slots, asset, recollectionMasters, false);
		}

		public static IUserDataSelectMenuPresenter CreateLoadMenuPresenter(IReadOnlyList<IUserMetaData> slots, GameObject asset, IReadOnlyDictionary<int, IRecollectionMaster> recollectionMasters)
		{
			return Create(slots, asset, recollectionMasters, true);
		}

		private static IUserDataSelectMenuPresenter Create(IReadOnlyList<IUserMetaData> slots, GameObject asset, IReadOnlyDictionary<int, IRecollectionMaster> recollectionMasters, bool isLoad)
		{
			var presenter = asset.GetComponent<UserDataSelectMenuPresenter>();
			presenter.Initialize(slots, recollectionMasters, isLoad);
			return presenter;
		}
	}
}
