using System;
using System.Threading;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace HeavisideCreations.Graphics
{
	public static class AnimatorExtensions
	{
		/// <summary>
		/// Plays stateName and completes, without throwing, when that state has ended or the token is cancelled;
		/// a given nextStateName is then played, not awaited.
		/// </summary>
		public static async UniTask PlayAnimation(this Animator animator, string stateName, string nextStateName, CancellationToken cancellationToken)
		{
			var ended = new TaskCompletionSource<bool>();
			using (cancellationToken.Register(() => ended.TrySetResult(false)))
			using (animator.GetBehaviour<ObservableStateMachineTrigger>().OnStateExitAsObservable()
				.Where(info => info.StateInfo.IsName(stateName))
				.Subscribe(_ => ended.TrySetResult(true)))
			{
				animator.Play(stateName);
				if (!await ended.Task.AsUniTask())
				{
					return;
				}
			}
			if (nextStateName != null)
			{
				animator.Play(nextStateName);
			}
		}
	}
}
