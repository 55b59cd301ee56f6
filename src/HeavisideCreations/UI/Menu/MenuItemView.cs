/*
 * Draws one menu row. Its args set the text and icon only for the keys they hold, and two flags,
 * enabled and focused, pick the background sprite.
 */
using System.Collections.Generic;
using System.Numerics;
using HeavisideCreations.Sts;
using UnityEngine;
using UnityEngine.UI;

namespace HeavisideCreations.UI.Menu
{
	/// <summary>
	/// A menu row: "Text" and "IconIndex" from its args; normal, focused and disabled shown by its Image's sprite.
	/// </summary>
	public sealed class MenuItemView : MonoBehaviour, ISink, IEnablable, IMenuFocusTarget_Old
	{
		[SerializeField]
		private Text m_Text;
		[SerializeField]
		private Image m_Image;
		[SerializeField]
		private Sprite[] m_StateSprites;
		[SerializeField]
		private Image m_Icon;
		[SerializeField]
		private Sprite[] m_Icons;

		private bool m_IsEnabled = true;
		private bool m_IsFocused;

		public Vector3 Position => transform.position;

		public void ReceiveArgs(IReadOnlyDictionary<string, object> args)
		{
			if (args.TryGetValue("Text", out var text))
			{
				m_Text.text = (string)text;
			}
			if (args.TryGetValue("IconIndex", out var iconIndex))
			{
				m_Icon.sprite = m_Icons[(int)iconIndex];
			}
		}

		public void SetEnabled(bool isEnabled)
		{
			m_IsEnabled = isEnabled;
			// Sprite 0 is enabled, 1 is enabled and focused, and 2 is disabled whatever the focus,
			// so m_StateSprites needs at least three entries.
			m_Image.sprite = m_StateSprites[m_IsEnabled ? (m_IsFocused ? 1 : 0) : 2];
		}

		public void SetFocused(bool isFocused)
		{
			m_IsFocused = isFocused;
			// Redraws through SetEnabled, so focusing a disabled row keeps sprite 2 until the row
			// is enabled again.
			SetEnabled(m_IsEnabled);
		}
	}
}
