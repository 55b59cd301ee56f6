/*
 * Hub menu presenter; all behavior comes from MenuPresenterComponent.
 */
using HeavisideCreations.UI.Menu;

namespace Ccc.SmartPhone
{
	sealed class HubMenuPresenter : MenuPresenterComponent
	{
	}
}
