/*
 * Base for a menu whose subclass supplies the focusable targets, the items to enable and the
 * cursor's cosine threshold; out-of-range indexes read as no target and are ignored when focusing.
 */
using System.Linq;
using System.Numerics;
using UnityEngine;

namespace HeavisideCreations.UI.Menu
{
	public abstract class MenuView_Old : MonoBehaviour
	{
		protected abstract float CursorMovableCosTheta { get; }

		protected abstract IMenuFocusTarget_Old[] GetFocusTargets();

		protected abstract IEnablable[] GetEnablables();

		public bool HasFocusTarget(int index)
		{
			return GetFocusTargets().ElementAtOrDefault(index) != null;
		}

		public void SetFocused(int index, bool isFocused)
		{
			GetFocusTargets().ElementAtOrDefault(index)?.SetFocused(isFocused);
		}

		public void SetEnabled(bool isEnabled)
		{
			foreach (var enablable in GetEnablables())
			{
				enablable.SetEnabled(isEnabled);
			}
		}

		/// <summary>
		/// The nearest target whose direction from the one at index has a cosine of at least CursorMovableCosTheta
		/// with direction, or -1 when there is none.
		/// </summary>
		public int GetNextFocusIndex(int index, Vector3 direction)
		{
			var targets = GetFocusTargets();
			var origin = targets.ElementAtOrDefault(index);
			var next = -1;
			var nearest = float.MaxValue;
			// An out-of-range index leaves origin null, so the loop never runs and -1 is returned.
			for (var i = 0; origin != null && i < targets.Length; i++)
			{
				var offset = targets[i].Position - origin.Position;
				var distance = offset.Length();
				// Equals cosine ≥ threshold when direction is unit length; e.g. offset (3,4,0),
				// direction (1,0,0): 3 ≥ 5·threshold passes when the threshold is at most 0.6.
				if (i != index && Vector3.Dot(offset, direction) >= CursorMovableCosTheta * distance && distance < nearest)
				{
					next = i;
					nearest = distance;
				}
			}
			return next;
		}
	}
}
