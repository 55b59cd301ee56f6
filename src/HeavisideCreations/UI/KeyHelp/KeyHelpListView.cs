/*
 * Shows key help as one line of text, and hides it by deactivating its own object.
 */
using System.Linq;
using HeavisideCreations.Message;
using UnityEngine;
using UnityEngine.UI;

namespace HeavisideCreations.UI.KeyHelp
{
	/// <summary>
	/// Writes each entry into its Text: the names of its buttons, then its message.
	/// </summary>
	public sealed class KeyHelpListView : MonoBehaviour, IKeyHelpListView
	{
		static readonly string[] s_ButtonNames = { "Up", "Down", "Left", "Right", "Decide", "Cancel", "", "", "", "Phone" };

		[SerializeField]
		private Text m_Text;

		public void ShowKeyHelpListParams(params IKeyHelpViewModel[] keyHelps)
		{
			var messageManager = ServiceLocator.ServiceLocator.Resolve<IMessageManager>();
			gameObject.SetActive(true);
			// Entries are joined by two spaces. For example, buttons 4 and 5 with message text OK
			// give "[Decide/Cancel] OK". A button number outside the name table throws.
			m_Text.text = string.Join("  ", keyHelps.Select(keyHelp => $"[{string.Join("/", keyHelp.Buttons.Select(button => s_ButtonNames[button]))}] {messageManager.Get(keyHelp.MessageId)}"));
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
