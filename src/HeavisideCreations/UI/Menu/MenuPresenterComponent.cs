/*
 * Turns button presses into actions on the MenuView_Old on the same object. The input handler is
 * made only in Awake, with m_Priority passed twice and OnButtonDown as its callback, so Awake must
 * come before Enter, SetEnabled or Dispose. Enter hands any args to the object's first ISink, then
 * focuses, then enables; Exit only disables. Destroying the object releases the input handler.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Threading;
using Cysharp.Threading.Tasks;
using HeavisideCreations.Input;
using HeavisideCreations.Sts;
using HeavisideCreations.UI.KeyHelp;
using UniRx;
using UnityEngine;

namespace HeavisideCreations.UI.Menu
{
	/// <summary>
	/// Drives the MenuView_Old on its object: up, down, left and right move the focus, decide emits Decided with the
	/// focused index (focus targets only), cancel emits Cancelled.
	/// </summary>
	public class MenuPresenterComponent : MonoBehaviourEx, IMenuPresenter
	{
		/// <summary>
		/// Indexed by buttons 0 to 3, in the same order as KeyHelpListView's names Up, Down, Left
		/// and Right.
		/// </summary>
		static readonly Vector3[] s_Directions = { Vector3.UnitY, -Vector3.UnitY, -Vector3.UnitX, Vector3.UnitX };

		[SerializeField]
		private int m_Priority = 30;

		private readonly Subject<Unit> m_Cancelled = new Subject<Unit>();
		private readonly Subject<int> m_Decided = new Subject<int>();
		/// <summary>
		/// Stays -1 until the first Focus.
		/// </summary>
		private readonly ReactiveProperty<int> m_FocusingIndex = new ReactiveProperty<int>(-1);
		private IControllableInputtable m_Inputtable;
		private IKeyHelpListView m_KeyHelpListView;
		private IKeyHelpViewModel[] m_KeyHelps;

		public IObservable<Unit> Cancelled => m_Cancelled;
		public IObservable<int> Decided => m_Decided;
		public IReadOnlyReactiveProperty<int> FocusingIndex => m_FocusingIndex;
		private MenuView_Old View => GetComponent<MenuView_Old>();

		private void Awake()
		{
			m_Inputtable = InputtableFactory.CreateInputtable(m_Priority, m_Priority, OnButtonDown);
		}

		public UniTask Enter(int initialFocusIndex, bool isInitialEnabled = true, IReadOnlyDictionary<string, object> args = null, CancellationToken cancellationToken = default)
		{
			if (args != null)
			{
				GetComponent<ISink>().ReceiveArgs(args);
			}
			Focus(initialFocusIndex);
			SetEnabled(isInitialEnabled);
			return UniTask.CompletedTask;
		}

		public UniTask Exit(CancellationToken cancellationToken = default)
		{
			SetEnabled(false);
			return UniTask.CompletedTask;
		}

		/// <summary>
		/// Switches the input; a key help given with SetKeyHelp shows while enabled.
		/// </summary>
		public void SetEnabled(bool isEnabled)
		{
			m_Inputtable.IsInputEnabled = isEnabled;
			View.SetEnabled(isEnabled);
			// Disabling does not hide key help that is already shown.
			if (isEnabled && m_KeyHelpListView != null)
			{
				m_KeyHelpListView.ShowKeyHelpListParams(m_KeyHelps);
			}
		}

		public void SetKeyHelp(IKeyHelpListView keyHelpListView, params IKeyHelpViewModel[] keyHelps)
		{
			m_KeyHelpListView = keyHelpListView;
			m_KeyHelps = keyHelps;
		}

		public virtual void Focus(int focusIndex)
		{
			View.SetFocused(m_FocusingIndex.Value, false);
			// Turns the old highlight off, then the new one on, then sets the property, so
			// subscribers see the view already updated. Focusing the current index ends with that
			// index focused, and FocusingIndex emits nothing because its value is unchanged.
			View.SetFocused(focusIndex, true);
			m_FocusingIndex.Value = focusIndex;
		}

		private void OnButtonDown(int button)
		{
			if (button < 4)
			{
				var next = View.GetNextFocusIndex(m_FocusingIndex.Value, s_Directions[button]);
				// A negative index from the view leaves the focus where it is.
				if (next >= 0)
				{
					Focus(next);
				}
			}
			else if (button == 4 && View.HasFocusTarget(m_FocusingIndex.Value))
			{
				// Decide emits only when the view reports a focus target at the focused index.
				// Buttons above 5 do nothing.
				m_Decided.OnNext(m_FocusingIndex.Value);
			}
			else if (button == 5)
			{
				m_Cancelled.OnNext(Unit.Default);
			}
		}

		public void Dispose()
		{
			m_Inputtable.Dispose();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Dispose();
		}
	}
}
