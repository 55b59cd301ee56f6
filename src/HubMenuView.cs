/*
 * Binds a list of item argument dictionaries onto serialized item objects by index and disables
 * the items flagged off. Only the enabled items are offered to the base menu as focus targets.
 */
using System.Collections.Generic;
using System.Linq;
using HeavisideCreations.Sts;
using HeavisideCreations.UI;
using HeavisideCreations.UI.Menu;
using UnityEngine;

namespace Ccc.SmartPhone
{
	sealed class HubMenuView : MenuView_Old, ISink
	{
		[SerializeField]
		GameObject[] m_Items;

		IMenuFocusTarget_Old[] m_MenuItems;

		/// <summary>
		/// 0.9961947 is the cosine of 5 degrees.
		/// </summary>
		protected override float CursorMovableCosTheta
		{
			get
			{
				return 0.9961947f;
			}
		}

		public void ReceiveArgs(IReadOnlyDictionary<string, object> args)
		{
			IReadOnlyList<IReadOnlyDictionary<string, object>> menuItemList = args["MenuItemList"] as IReadOnlyList<IReadOnlyDictionary<string, object>>;
			List<IMenuFocusTarget_Old> focusTargets = new List<IMenuFocusTarget_Old>();
			// Item i of the list goes to m_Items[i], so m_Items needs at least as many entries as
			// the list.
			for (int i = 0; i < menuItemList.Count; i++)
			{
				ISink sink = m_Items[i].GetComponent<ISink>();
				if (sink != null)
				{
					sink.ReceiveArgs(menuItemList[i]);
				}
				if (!(bool)menuItemList[i]["IsEnabled"])
				{
					m_Items[i].GetComponent<IEnablable>().SetEnabled(false);
				}
				else
				{
					focusTargets.Add(m_Items[i].GetComponent<IMenuFocusTarget_Old>());
				}
			}
			m_MenuItems = focusTargets.ToArray();
		}

		protected override IMenuFocusTarget_Old[] GetFocusTargets()
		{
			return m_MenuItems;
		}

		protected override IEnablable[] GetEnablables()
		{
			return new IEnablable[0];
		}
	}
}
