/*
 * Tests run one at a time, since the console writer and the engine's static component lists are
 * shared by all of them. Open loads a phone file's args, lets the test change them, opens the
 * phone and runs 60 frames. Clear empties the captured Screen so a test can check only the output
 * that follows.
 */
using System;
using System.IO;
using Ccc.SmartPhone;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Starts the example as its Main does, with the screen captured; each test ends by destroying every object.
	/// </summary>
	public abstract class PhoneTest : IDisposable
	{
		protected const string Page = "SmartPhoneMenu/MenuParent/";
		protected const string Hub = Page + "HubMenu/";
		protected const string KeyHelp = "SmartPhoneMenu/KeyHelp: ";

		readonly TextWriter m_Console = Console.Out;
		readonly StringWriter m_Screen = new StringWriter();

		protected PhoneTest()
		{
			Console.SetOut(m_Screen);
			Program.Start("phone.json");
		}

		protected string Screen => m_Screen.ToString();

		protected void Clear()
		{
			m_Screen.GetStringBuilder().Clear();
		}

		protected static void Type(params string[] lines)
		{
			Array.ForEach(lines, Program.Type);
		}

		protected static void Open(Action<SmartPhoneMenuArgs> change = null, string phoneFile = "phone.json")
		{
			var args = Program.Load(phoneFile);
			change?.Invoke(args);
			Program.OpenPhone(args);
			Program.RunFrames(60);
		}

		public void Dispose()
		{
			// Destroying a parent destroys its children, so the later entries for those children
			// return at once.
			foreach (var transform in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
			Console.SetOut(m_Console);
		}
	}
}
