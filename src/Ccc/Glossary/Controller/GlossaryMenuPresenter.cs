/*
 * Extends the progress list so that focusing a row also writes that enabled master's description
 * into the description text, and maps a master back to its row.
 */
using Ccc.Glossary.Model;
using Ccc.UserData.Controller;
using UnityEngine;
using UnityEngine.UI;

namespace Ccc.Glossary.Controller
{
	/// <summary>
	/// Shows the focused entry's description.
	/// </summary>
	public sealed class GlossaryMenuPresenter : ProgressMenuPresenter<IGlossaryMaster>
	{
		[SerializeField]
		private Text m_DescriptionText;

		public int GetMenuItemIndexFromMaster(IGlossaryMaster master)
		{
			return GetIndex(master);
		}

		public override void Focus(int focusIndex)
		{
			base.Focus(focusIndex);
			// An index past the enabled masters leaves the previous description in place.
			if (focusIndex < m_EnabledMasters.Count)
			{
				m_DescriptionText.text = m_EnabledMasters[focusIndex].Description;
			}
		}
	}
}
