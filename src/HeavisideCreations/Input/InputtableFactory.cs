using System;
using System.Collections.Generic;
using System.Linq;

namespace HeavisideCreations.Input
{
	public interface IControllableInputtable : IDisposable
	{
		bool IsInputEnabled { get; set; }
	}

	/// <summary>
	/// Input layers. A button goes to one layer: the enabled one with a handler and the highest priority (the newest
	/// on a tie), unless an enabled layer's blocking priority is above that priority. Button ids: 0 up, 1 down,
	/// 2 left, 3 right, 4 decide, 5 cancel, 9 phone.
	/// </summary>
	public static class InputtableFactory
	{
		static readonly List<Inputtable> s_Inputtables = new List<Inputtable>();

		public static IControllableInputtable CreateInputtable(int priority, int blockingPriority, Action<int> onButtonDown)
		{
			var inputtable = new Inputtable(priority, blockingPriority, onButtonDown);
			s_Inputtables.Add(inputtable);
			return inputtable;
		}

		/// <summary>
		/// Takes a button from the platform.
		/// </summary>
		public static void ButtonDown(int button)
		{
			var enabled = s_Inputtables.Where(inputtable => inputtable.IsInputEnabled).ToArray();
			var target = enabled.Where(inputtable => inputtable.m_OnButtonDown != null).OrderBy(inputtable => inputtable.m_Priority).LastOrDefault();
			if (target != null && !enabled.Any(inputtable => inputtable.m_BlockingPriority > target.m_Priority))
			{
				target.m_OnButtonDown(button);
			}
		}

		sealed class Inputtable : IControllableInputtable
		{
			public readonly int m_Priority;
			public readonly int m_BlockingPriority;
			public readonly Action<int> m_OnButtonDown;

			public Inputtable(int priority, int blockingPriority, Action<int> onButtonDown)
			{
				m_Priority = priority;
				m_BlockingPriority = blockingPriority;
				m_OnButtonDown = onButtonDown;
			}

			public bool IsInputEnabled { get; set; }

			public void Dispose()
			{
				s_Inputtables.Remove(this);
			}
		}
	}
}
