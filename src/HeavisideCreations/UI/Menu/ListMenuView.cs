/*
 * Builds one row object per item under its own object, and keeps the enabled rows as the focus
 * targets its base class asks for. Each item is an argument dictionary holding Text and IsEnabled,
 * as CreateItemArgs makes it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using HeavisideCreations.Sts;
using UnityEngine;
using UnityEngine.UI;

namespace HeavisideCreations.UI.Menu
{
	/// <summary>
	/// A MenuItemView row per entry of "MenuItemList", top to bottom; only enabled rows are focus targets.
	/// </summary>
	public class ListMenuView : MenuView_Old, ISink
	{
		[SerializeField]
		private Sprite[] m_ItemStateSprites;

		private readonly List<IMenuFocusTarget_Old> m_FocusTargets = new List<IMenuFocusTarget_Old>();

		protected override float CursorMovableCosTheta => 0.9961947f;

		public static IReadOnlyDictionary<string, object> CreateItemArgs(string text, bool isEnabled = true)
		{
			return new Dictionary<string, object> { ["Text"] = text, ["IsEnabled"] = isEnabled };
		}

		public void ShowItems(IEnumerable<IReadOnlyDictionary<string, object>> items)
		{
			// ToList gives the IReadOnlyList that ReceiveArgs casts the entry to.
			ReceiveArgs(new Dictionary<string, object> { ["MenuItemList"] = items.ToList() });
		}

		public void ReceiveArgs(IReadOnlyDictionary<string, object> args)
		{
			var items = (IReadOnlyList<IReadOnlyDictionary<string, object>>)args["MenuItemList"];
			// Each call adds rows and focus targets after any from earlier calls. Rows step one
			// unit downward, so item 2 sits at y = -2.
			for (var i = 0; i < items.Count; i++)
			{
				var item = new GameObject("Item" + i);
				item.transform.SetParent(transform);
				item.transform.position = new Vector3(0f, -i, 0f);
				// The anonymous object's property names match MenuItemView's private fields, which
				// AddComponent sets before Awake.
				var view = item.AddComponent<MenuItemView>(new { m_Text = item.AddComponent<Text>(), m_Image = item.AddComponent<Image>(), m_StateSprites = m_ItemStateSprites });
				view.ReceiveArgs(items[i]);
				// IsEnabled must be a boxed bool. Only enabled rows become targets, so target
				// indices skip disabled rows: items A, B (disabled) and C give A at 0 and C at 1.
				if ((bool)items[i]["IsEnabled"])
				{
					m_FocusTargets.Add(view);
				}
				else
				{
					view.SetEnabled(false);
				}
			}
		}

		protected override IMenuFocusTarget_Old[] GetFocusTargets()
		{
			return m_FocusTargets.ToArray();
		}

		protected override IEnablable[] GetEnablables()
		{
			return new IEnablable[0];
		}
	}
}
