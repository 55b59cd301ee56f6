/*
 * Key help pairs a message id with button numbers; the factory wraps them in a private record, and
 * a list view shows a set or hides.
 */
namespace HeavisideCreations.UI.KeyHelp
{
	public interface IKeyHelpViewModel
	{
		string MessageId { get; }
		int[] Buttons { get; }
	}

	public interface IKeyHelpListView
	{
		void ShowKeyHelpListParams(params IKeyHelpViewModel[] keyHelps);
		void Hide();
	}

	public static class KeyHelpViewModelFactory
	{
		public static IKeyHelpViewModel Create(string messageId, params int[] buttons)
		{
			return new KeyHelpViewModel(messageId, buttons);
		}

		sealed record KeyHelpViewModel(string MessageId, int[] Buttons) : IKeyHelpViewModel;
	}
}
