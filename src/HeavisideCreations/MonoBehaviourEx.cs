/*
 * Base behaviour that gives subclasses a token cancelled in OnDestroy. An override of OnDestroy
 * must call the base method, or the token is never cancelled.
 */
using System.Threading;
using UnityEngine;

namespace HeavisideCreations
{
	public class MonoBehaviourEx : MonoBehaviour
	{
		readonly CancellationTokenSource m_DestroyCancellation = new CancellationTokenSource();

		/// <summary>
		/// Cancelled when this object is destroyed.
		/// </summary>
		public CancellationToken CancellationTokenOnDestroy => m_DestroyCancellation.Token;

		protected virtual void OnDestroy()
		{
			m_DestroyCancellation.Cancel();
		}
	}
}
