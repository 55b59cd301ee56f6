/*
 * Contract the menu logic uses to drive its view: an entered flag, a parent transform for menu
 * content, a key help list, and two cancellable awaitable animations.
 */
using System.Threading;
using UnityEngine;
using UniRx;
using HeavisideCreations.UI.KeyHelp;
using Cysharp.Threading.Tasks;

namespace Ccc.SmartPhone
{
	public interface ISmartPhoneMenuView
	{
		IReadOnlyReactiveProperty<bool> IsEntered { get; }
		Transform MenuParent { get; }
		IKeyHelpListView KeyHelpListView { get; }
		/// <summary>
		/// In the shown view, subMenuIndex also picks the icon shown during the transition.
		/// </summary>
		UniTask PlaySubMenuTransitionAnimation(int subMenuIndex, CancellationToken cancellationToken = default);
		UniTask PlayExitAnimation(CancellationToken cancellationToken = default);
	}
}
