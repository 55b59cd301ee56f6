/*
 * Opens dialogs from the UI/Dialog asset. CreateChoiceDialog returns a subject at once, then loads
 * the asset, writes the message into its Text, adds one row per choice and routes decide and
 * cancel into the subject. CreateConfirmDialog is a one-choice dialog with the OK message whose
 * result carries no index. ExitDialog destroys the dialog held in m_Dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Cysharp.Threading.Tasks;
using HeavisideCreations.Asset;
using HeavisideCreations.Message;
using HeavisideCreations.ServiceLocator;
using HeavisideCreations.UI.Menu;
using UnityEngine.UI;

namespace Ccc.UI.Dialog
{
	public interface IDialogManager
	{
		IObservable<int> CreateChoiceDialog(string message, IReadOnlyList<string> choices, int cancelIndex);
		IObservable<Unit> CreateConfirmDialog(string message);
		void ExitDialog();
	}

	/// <summary>
	/// A dialog takes input over every menu and stays until ExitDialog.
	/// </summary>
	public sealed class DialogManager : IDialogManager
	{
		/// <summary>
		/// Holds only the latest dialog: opening a second dialog before exiting the first replaces
		/// this handle, and ExitDialog then destroys only the second.
		/// </summary>
		private AssetHandle m_Dialog;

		/// <summary>
		/// Emits the decided choice's index; cancel emits cancelIndex, the choice focused first.
		/// </summary>
		public IObservable<int> CreateChoiceDialog(string message, IReadOnlyList<string> choices, int cancelIndex)
		{
			var result = new Subject<int>();
			OpenAsync(message, choices, cancelIndex, result).Forget();
			return result;
		}

		public IObservable<Unit> CreateConfirmDialog(string message)
		{
			// Because cancelIndex is 0, cancelling also emits, so both decide and cancel confirm.
			return CreateChoiceDialog(message, new[] { ServiceLocator.Resolve<IMessageManager>().Get("MID_SYSTEM_OK") }, 0).Select(_ => Unit.Default);
		}

		public void ExitDialog()
		{
			// Valid only after the asset has loaded; before that, m_Dialog is null.
			m_Dialog.Dispose();
		}

		private async UniTask OpenAsync(string message, IReadOnlyList<string> choices, int cancelIndex, IObserver<int> result)
		{
			m_Dialog = await ServiceLocator.Resolve<IAssetLoader>().InstantiateAsync("UI/Dialog");
			m_Dialog.Asset.GetComponent<Text>().text = message;
			m_Dialog.Asset.GetComponent<ListMenuView>().ShowItems(choices.Select(choice => ListMenuView.CreateItemArgs(choice)));
			var presenter = m_Dialog.Asset.GetComponent<MenuPresenterComponent>();
			presenter.Decided.Subscribe(result.OnNext);
			presenter.Cancelled.Subscribe(_ => result.OnNext(cancelIndex));
			await presenter.Enter(cancelIndex);
		}
	}
}
