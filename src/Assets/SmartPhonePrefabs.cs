/*
 * Builds the phone's prefabs in code and registers each under its address: the menu root, the hub,
 * the list pages and the dialog. Each registration gives a callback that fills the root object
 * with child objects and components. Serialized fields are set through anonymous objects whose
 * member names match the fields. RegisterList covers every list page by adding a view with
 * item-state sprites and a presenter with page-specific fields.
 */
using System;
using System.Linq;
using System.Numerics;
using Ccc.Glossary.Controller;
using Ccc.Recollection.Controller;
using Ccc.Talk.View;
using Ccc.UserData.Controller;
using HeavisideCreations.UI.KeyHelp;
using HeavisideCreations.UI.Menu;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;

namespace Ccc.SmartPhone
{
	/// <summary>
	/// The prefabs that the phone instantiates, in their plainest working form, registered by address with the asset
	/// database. Sprites are blank placeholders.
	/// </summary>
	public static class SmartPhonePrefabs
	{
		/// <summary>
		/// Hub row labels in row order. The last entry is null; it marks the row whose text and
		/// icon come from args, and only that row gets an Icon child.
		/// </summary>
		static readonly string[] s_HubLabels = { "Chapters", "Glossary", "Coffee Skills", "Message Log", "Save", "Load", "Options", null };

		public static void Register()
		{
			Addressables.Register("Menu/SmartPhoneMenu", root =>
			{
				var menuParent = CreateChild(root, "MenuParent");
				var keyHelp = CreateChild(root, "KeyHelp");
				keyHelp.AddComponent<KeyHelpListView>(new { m_Text = keyHelp.AddComponent<Text>() });
				// The six sub-menu icons are in the same order as the first six hub labels.
				root.AddComponent<SmartPhoneMenuView>(new
				{
					m_MenuParent = menuParent.transform,
					m_BaseAnimator = CreateChild(root, "Base").AddComponent<Animator>(new { m_State = "Start", m_Behaviours = new StateMachineBehaviour[] { new ObservableStateMachineTrigger() } }),
					m_KeyHelpListViewObject = keyHelp,
					m_TransitionAnimationIconImage = CreateChild(root, "TransitionIcon").AddComponent<Image>(),
					m_SubMenuIcons = CreateSprites("RecollectionSelect", "Glossary", "CoffeeSkill", "MessageLog", "Save", "Load"),
				});
			});
			// Eight rows on a grid of four columns; the last row's text and icon come from args.
			Addressables.Register("Menu/SmartPhone/HubMenu", root =>
			{
				var items = new GameObject[s_HubLabels.Length];
				for (var i = 0; i < items.Length; i++)
				{
					items[i] = CreateChild(root, "Item" + i);
					// The column is i % 4 and the row is i / 4, counted downward: item 5 sits at
					// (1, -1) and item 7 at (3, -1).
					items[i].transform.position = new Vector3(i % 4, -(i / 4), 0f);
					var text = items[i].AddComponent<Text>();
					var image = items[i].AddComponent<Image>();
					var icon = s_HubLabels[i] == null ? CreateChild(items[i], "Icon").AddComponent<Image>() : null;
					items[i].AddComponent<MenuItemView>(new { m_Text = text, m_Image = image, m_StateSprites = CreateSprites("Normal", "Focused", "Disabled"), m_Icon = icon, m_Icons = CreateSprites("Return", "Title") });
					// Set after MenuItemView is added; the last row gets null text here.
					text.text = s_HubLabels[i];
				}
				root.AddComponent<HubMenuView>(new { m_Items = items });
				root.AddComponent<HubMenuPresenter>();
			});
			// A null from the callback passes no presenter fields.
			RegisterList<ListMenuView, RecollectionSelectMenuPresenter>("Menu/SmartPhone/RecollectionSelect", root => null);
			RegisterList<ListMenuView, GlossaryMenuPresenter>("Menu/SmartPhone/Glossary", root => new { m_DescriptionText = CreateChild(root, "Description").AddComponent<Text>() });
			RegisterList<ListMenuView, MenuPresenterComponent>("Menu/SmartPhone/CoffeeSkill", root => null);
			RegisterList<MessageLogView, MenuPresenterComponent>("Menu/SmartPhone/MessageLog", root => null);
			RegisterList<ListMenuView, UserDataSelectMenuPresenter>("Menu/SmartPhone/SaveMenu", root => null);
			RegisterList<ListMenuView, UserDataSelectMenuPresenter>("Menu/SmartPhone/LoadMenu", root => null);
			// The dialog's message is in the Text on its root; its input outranks and blocks every menu.
			RegisterList<ListMenuView, MenuPresenterComponent>("UI/Dialog", root =>
			{
				root.AddComponent<Text>();
				return new { m_Priority = 100 };
			});
		}

		/// <summary>
		/// TView must derive from ListMenuView, which lets MessageLogView share this path with the
		/// plain list pages.
		/// </summary>
		static void RegisterList<TView, TPresenter>(string address, Func<GameObject, object> getPresenterFields) where TView : ListMenuView, new() where TPresenter : MenuPresenterComponent, new()
		{
			Addressables.Register(address, root =>
			{
				root.AddComponent<TView>(new { m_ItemStateSprites = CreateSprites("Normal", "Focused", "Disabled") });
				root.AddComponent<TPresenter>(getPresenterFields(root));
			});
		}

		static GameObject CreateChild(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform);
			return child;
		}

		static Sprite[] CreateSprites(params string[] names)
		{
			// Creates one blank sprite per name, in the order given.
			return names.Select(name => new Sprite(name)).ToArray();
		}
	}
}
