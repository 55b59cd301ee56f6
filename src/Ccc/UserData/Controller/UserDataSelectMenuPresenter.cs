using System.Collections.Generic;
using System.Linq;
using Ccc.Recollection.Model;
using Ccc.UserData.Model;
using HeavisideCreations.Message;
using HeavisideCreations.ServiceLocator;
using HeavisideCreations.Sts;
using HeavisideCreations.UI.Menu;

namespace Ccc.UserData.Controller
{
	public interface IUserDataSelectMenuPresenter : IMenuPresenter
	{
		IUserMetaData GetMetaDataFromMenuItemIndex(int index);
		void SetUserMetaData(IUserMetaData userMetaData);
	}

	/// <summary>
	/// A row per save slot with the title of the chapter it was saved in, or the empty-slot text; the load page
	/// disables empty slots.
	/// </summary>
	public sealed class UserDataSelectMenuPresenter : MenuPresenterComponent, IUserDataSelectMenuPresenter
	{
		private List<IUserMetaData> m_Slots;
		private IReadOnlyDictionary<int, IRecollectionMaster> m_RecollectionMasters;
		private bool m_IsLoad;

		public void Initialize(IReadOnlyList<IUserMetaData> slots, IReadOnlyDictionary<int, IRecollectionMaster> recollectionMasters, bool isLoad)
		{
			m_Slots = slots.ToList();
			m_RecollectionMasters = recollectionMasters;
			m_IsLoad = isLoad;
			GetComponent<ListMenuView>().ShowItems(m_Slots.Select(slot => ListMenuView.CreateItemArgs(GetText(slot), IsSelectable(slot))));
		}

		public IUserMetaData GetMetaDataFromMenuItemIndex(int index)
		{
			return m_Slots.Where(IsSelectable).ElementAt(index);
		}

		/// <summary>
		/// Replaces the slot with the same SaveSlotIndex and redraws its row.
		/// </summary>
		public void SetUserMetaData(IUserMetaData userMetaData)
		{
			var row = m_Slots.FindIndex(slot => slot.SaveSlotIndex == userMetaData.SaveSlotIndex);
			m_Slots[row] = userMetaData;
			transform.GetChild(row).GetComponent<ISink>().ReceiveArgs(new Dictionary<string, object> { ["Text"] = GetText(userMetaData) });
		}

		private bool IsSelectable(IUserMetaData slot)
		{
			return !m_IsLoad || !slot.IsEmpty();
		}

		private string GetText(IUserMetaData slot)
		{
			return slot.IsEmpty() ? ServiceLocator.Resolve<IMessageManager>().Get("MID_USERDATA_EMPTY") : m_RecollectionMasters[slot.RecollectionId].Title;
		}
	}
}
