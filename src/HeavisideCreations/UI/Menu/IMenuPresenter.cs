/*
 * A contract for a menu driven by input: cancel and decide arrive as streams, and the focused
 * index as a reactive property, while callers enter, exit, enable and focus it. A focus target
 * gives its System.Numerics position and turns its focus on or off.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Threading;
using Cysharp.Threading.Tasks;
using UniRx;

namespace HeavisideCreations.UI.Menu
{
	public interface IMenuPresenter : IDisposable
	{
		IObservable<Unit> Cancelled { get; }
		IObservable<int> Decided { get; }
		IReadOnlyReactiveProperty<int> FocusingIndex { get; }
		UniTask Enter(int initialFocusIndex, bool isInitialEnabled = true, IReadOnlyDictionary<string, object> args = null, CancellationToken cancellationToken = default);
		UniTask Exit(CancellationToken cancellationToken = default);
		void SetEnabled(bool isEnabled);
		void Focus(int focusIndex);
	}

	public interface IMenuFocusTarget_Old
	{
		Vector3 Position { get; }
		void SetFocused(bool isFocused);
	}
}
