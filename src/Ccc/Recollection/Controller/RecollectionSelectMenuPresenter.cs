/*
 * Converts between chapter-list rows and masters, counting enabled rows only.
 */
using Ccc.Recollection.Model;
using Ccc.UserData.Controller;

namespace Ccc.Recollection.Controller
{
	public sealed class RecollectionSelectMenuPresenter : ProgressMenuPresenter<IRecollectionMaster>
	{
		public IRecollectionMaster GetMasterFromMenuItemIndex(int index)
		{
			// An index outside the enabled masters throws ArgumentOutOfRangeException.
			return m_EnabledMasters[index];
		}

		public int GetMenuItemFromMaster(IRecollectionMaster master)
		{
			return GetIndex(master);
		}
	}
}
